/*
 * Checks a date column: once the shared null and default rules pass, a non-null value on an added
 * or modified row must be a DateTime within fixed bounds. A wrong type and an out-of-range date
 * each set one column error and return false.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.TableModules
{
    public class DateTimeColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
    {
        /// <summary>
        /// The bounds are inclusive: 1 Jan 1900 00:00 and 1 Jan 2079 00:00 are accepted, while any
        /// later time on 1 Jan 2079 is rejected.
        /// </summary>
        private readonly DateTime _minValue = new DateTime(1900, 1, 1);
        private readonly DateTime _maxValue = new DateTime(2079, 1, 1);

        public DateTimeColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique) : base(entityColumnDescriptor, defaultNotAllowed, unique)
        {
        }

        public DateTime MinValue
        {
            get { return _minValue; }
        }

        public DateTime MaxValue
        {
            get { return _maxValue; }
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
                        bool isDateTime = false;
                        var testDate = new DateTime();
                        // Only an exact DateTime passes; a DateTimeOffset or a date string gets
                        // the invalid-type message.
                        if (row[dataColumnDescriptor.ColumnName].GetType() == ((new DateTime()).GetType()))
                        {
                            isDateTime = true;
                            // The value is unboxed only after the type check, so this cast cannot
                            // fail.
                            testDate = (DateTime)row[dataColumnDescriptor.ColumnName];
                        }
                        if (!isDateTime)
                        {
                            var message = PracticeSchemaStrings.DateTimeColumnDescriptor_InvalidTypeError(language).Format(row.Table.Columns[dataColumnDescriptor.ColumnName].Caption);
                            row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                            isResolved = false;
                        }
                        else
                        {
                            if (testDate < MinValue || testDate > MaxValue)
                            {
                                // The message shows both bounds in the "D" long date pattern of
                                // the supplied format provider, not of the language culture.
                                var message = PracticeSchemaStrings.DateTimeColumnDescriptor_InvalidRangeError(language).Format(MinValue.ToString("D", format), MaxValue.ToString("D", format));
                                row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                                isResolved = false;
                            }
                        }
                    }

                }
            }

            return isResolved;
        }
    }
}
