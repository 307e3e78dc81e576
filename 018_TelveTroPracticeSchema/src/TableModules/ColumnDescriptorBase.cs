/*
 * Holds one column's validation settings and applies the rules common to the descriptors here; the
 * type-specific descriptors call this Validate first and add their checks only when it returns
 * true. Only added or modified rows are checked. The first broken rule sets a column error and
 * returns false.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public abstract class ColumnDescriptorBase
    {
        private readonly DataColumnDescriptor _entityColumnDescriptor;
        private readonly bool _defaultNotAllowed;
        private readonly bool _unique;

        protected ColumnDescriptorBase(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique)
        {
            _entityColumnDescriptor = entityColumnDescriptor;
            _defaultNotAllowed = defaultNotAllowed;
            _unique = unique;
        }

        public DataColumnDescriptor EntityColumnDescriptor
        {
            get { return _entityColumnDescriptor; }
        }

        public bool DefaultNotAllowed
        {
            get { return _defaultNotAllowed; }
        }

        public bool Unique
        {
            get { return _unique; }
        }

        public virtual bool Validate(DataRow row, CultureInfo language, System.IFormatProvider format)
        {
            // The language is checked before the row state, so a null language throws even for
            // unchanged or deleted rows.
            if (language == null) { throw new ArgumentNullException("language"); }

            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                DataColumnDescriptor dataColumnDescriptor = EntityColumnDescriptor;
                DataColumn dataColumn = row.Table.Columns[dataColumnDescriptor.ColumnName];
                // Nullability comes from the entity descriptor, not from the DataColumn's own
                // AllowDBNull setting.
                if (dataColumnDescriptor.AllowDBNull == false && row.IsNull(dataColumn))
                {
                    var message = PracticeSchemaStrings.ColumnDescriptorBase_FieldNotCompletedError(language).Format(dataColumn.Caption);
                    row.SetColumnError(dataColumn, message);
                    return false;
                }

                // A non-null value equal to the column's DefaultValue is rejected; for example, 0
                // fails when the default is 0. So with DefaultNotAllowed, leaving the default in
                // place counts as a failure.
                if (DefaultNotAllowed && (row[dataColumn].Equals(dataColumn.DefaultValue)))
                {
                    var message = PracticeSchemaStrings.ColumnDescriptorBase_FieldRequiredError(language).Format(dataColumn.Caption);
                    row.SetColumnError(dataColumn, message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Default hook that reports no error and does not use the row or the table module.
        /// </summary>
        public virtual bool ResolveErrors(DataRow row, ITableModule tableModule)
        {
            return true;
        }
    }
}
