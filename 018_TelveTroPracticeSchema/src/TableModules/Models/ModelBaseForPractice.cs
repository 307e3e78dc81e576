/*
 * Lets a model react to column changes in the table that holds its source row, by forwarding that
 * table's ColumnChanged events to the overridable OnFieldChanged. The handler is attached only
 * while RegisterForFieldChanges is true and a source row is set. Replacing the row moves the
 * handler to the new row's table, toggling the flag adds or removes it, and Dispose removes it.
 * The event is table-wide, so OnFieldChanged also sees changes to other rows of the same table.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ModelBaseForPractice : ModelBase
    {
        private bool _disposed;
        private bool _registerForFieldChanges;

        public ModelBaseForPractice(ICommonDataService service) : base(service)
        {
        }

        public ModelBaseForPractice()
        {
        }
        
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override DataRow DataSourceRow
        {
            set
            {
                // The old table's handler is removed before the row is replaced, otherwise that
                // table would keep calling this model. Removing a handler that was never added has
                // no effect, so this is done whatever the flag is.
                DataRow old = DataSourceRow;
                if (old != null)
                {
                    old.Table.ColumnChanged -= FieldChanged;
                }
                base.DataSourceRow = value;
                if ((value != null) && _registerForFieldChanges)
                {
                    value.Table.ColumnChanged += FieldChanged;
                }
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool RegisterForFieldChanges
        {
            get
            {
                return _registerForFieldChanges;
            }
            set
            {
                // Acting only when the value actually flips keeps the handler from being added
                // twice.
                if (_registerForFieldChanges != value)
                {
                    _registerForFieldChanges = value;
                    DataRow row = DataSourceRow;
                    if (row != null)
                    {
                        if (value)
                        {
                            row.Table.ColumnChanged += FieldChanged;
                        }
                        else
                        {
                            row.Table.ColumnChanged -= FieldChanged;
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The handler is removed only on an explicit dispose and only the first time.
                // base.Dispose is still called on every call.
                if (disposing && (DataSourceRow != null))
                {
                    DataSourceRow.Table.ColumnChanged -= FieldChanged;
                }
            }
            base.Dispose(disposing);
            _disposed = true;
        }

        private void FieldChanged(object sender, DataColumnChangeEventArgs e)
        {
            OnFieldChanged(e);
        }

        /// <summary>
        /// Derived models override this. The base version ignores the change.
        /// </summary>
        protected virtual void OnFieldChanged(DataColumnChangeEventArgs e)
        {
        }
    }
}
