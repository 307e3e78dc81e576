/*
 * Checks that a Boolean column holds a real bool. The shared null and default rules run first;
 * only a row that passes them, is added or modified and has a non-null value gets the type check.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.TableModules
{
    public class BooleanColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
    {
        public BooleanColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique) : base(entityColumnDescriptor, defaultNotAllowed, unique)
        {
        }

        public override bool Validate(DataRow row, CultureInfo language, System.IFormatProvider format)
        {
            var isResolved = true;

            DataColumnDescriptor dataColumnDescriptor = EntityColumnDescriptor;
            isResolved = base.Validate(row, language, format);
            if (isResolved)
            {
                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    if (!row.IsNull(dataColumnDescriptor.ColumnName))
                    {
                        // The runtime type must be exactly System.Boolean, so a string such as
                        // "true" or an integer 1 fails. That failure puts the wrong-type message,
                        // naming the column caption, on the column and makes Validate return
                        // false.
                        bool isBool = (row[dataColumnDescriptor.ColumnName].GetType() == (new bool()).GetType());
                        if (!isBool)
                        {
                            var message = PracticeSchemaStrings.BooleanColumnDescriptor_WrongTypeError(language).Format(row.Table.Columns[dataColumnDescriptor.ColumnName].Caption);
                            row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                            isResolved = false;
                        }
                    }

                }
            }

            return isResolved;
        }
    }
}
