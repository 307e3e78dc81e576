/*
 * Mirrors one contact DataRow into bindable properties. Setting DataSource moves a RowChanged
 * subscription from the old row's table to the new row's table and then calls Refresh, which
 * copies contact_KEY into Id and file_as into Name. Later edits to that row call Refresh again
 * through Table_RowChanged. Each setter raises PropertyChanged only when its value differs.
 * IsPrimary, IsBilling and IsPreferred are not read from the row here, so only callers set them.
 */
using System.ComponentModel;
using System.Data;

namespace TelveTro.Practice.Integration.Digita
{
    public class ClientContact : INotifyPropertyChanged
    {
        private DataRow _DataSource;
        public DataRow DataSource
        {
            get => _DataSource;
            set
            {
                // Rows are compared by reference, so assigning the same row again does nothing and
                // does not refresh.
                if (_DataSource != value)
                {
                    // The subscription is on the whole table, so the old table's handler is
                    // removed first; otherwise that table's edits would keep refreshing this
                    // object.
                    if (_DataSource != null)
                        _DataSource.Table.RowChanged -= Table_RowChanged;

                    _DataSource = value;
                    NotifyPropertyChanged(nameof(DataSource));

                    if (_DataSource != null)
                        _DataSource.Table.RowChanged += Table_RowChanged;

                    // Refresh runs after the DataSource notification, so listeners see the new row
                    // first and then one notification each for Id and Name, but only if those
                    // values differ.
                    Refresh();
                }
            }
        }

        private int _Id;
        public int Id
        {
            get => _Id;
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    NotifyPropertyChanged(nameof(Id));
                }
            }
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        private bool _IsPrimary;
        public bool IsPrimary
        {
            get => _IsPrimary;
            set
            {
                if (_IsPrimary != value)
                {
                    _IsPrimary = value;
                    NotifyPropertyChanged(nameof(IsPrimary));
                }
            }
        }

        private bool _IsBilling;
        public bool IsBilling
        {
            get => _IsBilling;
            set
            {
                if (_IsBilling != value)
                {
                    _IsBilling = value;
                    NotifyPropertyChanged(nameof(IsBilling));
                }
            }
        }

        private bool _IsPreferred;
        public bool IsPreferred
        {
            get => _IsPreferred;
            set
            {
                if (_IsPreferred != value)
                {
                    _IsPreferred = value;
                    NotifyPropertyChanged(nameof(IsPreferred));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only Name differs from its field default, going from null to empty, so it alone raises
        /// PropertyChanged; the other assignments match their defaults and do nothing.
        /// </summary>
        public ClientContact()
        {
            DataSource = null;
            Id = 0;
            Name = string.Empty;
            IsPrimary = false;
            IsBilling = false;
            IsPreferred = false;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Every row change in the table arrives here, so changes to other rows are filtered out.
        /// </summary>
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Delete is skipped because the row's current values are about to go.
            if (e.Action == DataRowAction.Delete || e.Row != DataSource)
                return;

            Refresh();
        }

        public void Refresh()
        {
            // A deleted row throws when its current values are read, so this returns early for it
            // and for a detached or missing row, leaving Id and Name as they were.
            if (DataSource == null || DataSource.RowState == DataRowState.Detached || DataSource.RowState == DataRowState.Deleted)
                return;

            // The casts throw if either column holds DBNull or a value of another type.
            Id = (int)DataSource["contact_KEY"];
            Name = (string)DataSource["file_as"];
        }
    }
}
