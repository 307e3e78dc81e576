/*
 * Checks that a binary column holds a byte array, once the base null and default rules have
 * passed. Rows that are not added or modified, and null values, skip the type check.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ByteArrayColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
    {
        public ByteArrayColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique) : base(entityColumnDescriptor, defaultNotAllowed, unique)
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
                        bool isByteArray = false;
                        // The empty array is created only to obtain the byte[] type for the
                        // comparison below.
                        byte[] test = new byte[0];
                        // The comparison is on exact runtime type, so a string or any other object
                        // fails, even one that could be converted to bytes.
                        if (row[dataColumnDescriptor.ColumnName].GetType() == (test.GetType()))
                        {
                            isByteArray = true;
                        }
                        if (!isByteArray)
                        {
                            // The message names the column by its caption rather than its column
                            // name. It is set on that column, so the row then reports HasErrors.
                            var message = PracticeSchemaStrings.ByteArrayColumnDescriptor_WrongTypeError(language).Format(row.Table.Columns[dataColumnDescriptor.ColumnName].Caption);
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
