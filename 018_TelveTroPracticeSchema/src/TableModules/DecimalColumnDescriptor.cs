/*
 * Checks a decimal column against a range and a limit on decimal places taken from the column's
 * precision and scale. The constructor clamps the requested maximum to the largest value the
 * column can hold. Validate clamps again on each call and also limits the minimum to the negative
 * of that value. For percentages, the range message shows the bounds multiplied by 100.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.TableModules
{
    public class DecimalColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
    {
        private readonly decimal _minValue;
        private readonly decimal _maxValue;
        private readonly bool _isPercentage;

        public DecimalColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, decimal minValue, decimal maxValue, bool isPercentage = false)
            : base(entityColumnDescriptor, defaultNotAllowed, unique)
        {
            decimal maxFieldValue = MaxFieldValue(entityColumnDescriptor);
            _minValue = minValue;
            // For example, with precision 5 and scale 2 the field maximum is 999.99, so a
            // requested maximum of 5000 becomes 999.99; the minimum is kept as given.
            if (maxValue <= maxFieldValue) _maxValue = maxValue;
            else _maxValue = maxFieldValue;
            _isPercentage = isPercentage;
        }

        public decimal MinValue
        {
            get { return _minValue; }
        }

        public decimal MaxValue
        {
            get { return _maxValue; }
        }

        public bool IsPercentage
        {
            get { return _isPercentage; }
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
                        bool isDecimal = false;
                        var testDecimal = new decimal();
                        if (row[dataColumnDescriptor.ColumnName].GetType() == (testDecimal.GetType()))
                        {
                            isDecimal = true;
                            testDecimal = (decimal)row[dataColumnDescriptor.ColumnName];
                        }
                        int scale = dataColumnDescriptor.Scale;
                        decimal fieldMax = MaxFieldValue(dataColumnDescriptor);
                        decimal maxValue = Math.Min(fieldMax, MaxValue);
                        // For example, a fieldMax of 999.99 and a MinValue of -5000 give a lower
                        // bound of -999.99.
                        decimal minValue = Math.Max(-fieldMax, MinValue);

                        // A value of another type also fails here, and it gets the range message
                        // rather than a type message.
                        if ((!isDecimal) || (testDecimal < minValue) || (testDecimal > maxValue))
                        {
                            decimal adjust;
                            string format1;
                            if (IsPercentage)
                            {
                                adjust = 100;
                                // The percent display drops two decimal places: with scale 4 and
                                // bounds 0 and 1, the message shows "0.00" and "100.00".
                                format1 = "N" + Math.Max(scale - 2, 0);
                            }
                            else
                            {
                                adjust = 1;
                                format1 = "N" + scale;
                            }

                            var message = PracticeSchemaStrings.DecimalColumnDescriptor_InvalidRangeError(language).Format((minValue * adjust).ToString(format1, format), (maxValue * adjust).ToString( format1, format));
                            row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                            isResolved = false;
                        }
                        else
                        {
                            // Money.ForcePrecision is applied at the column's scale, and any
                            // change to the value gives the too-many-decimal-places error. Only
                            // values inside the range reach this check.
                            if (testDecimal != Money.ForcePrecision(testDecimal, scale))
                            {
                                var message = PracticeSchemaStrings.DecimalColumnDescriptor_TooManyDecimalPlacesError(language).Format();
                                row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                                isResolved = false;
                            }
                        }
                    }

                }
            }

            return isResolved;
        }
        private static decimal MaxFieldValue(DataColumnDescriptor entityColumnDescriptor)
        {
            int precision = entityColumnDescriptor.Precision;
            int scale = entityColumnDescriptor.Scale;
            // Builds the largest literal the column allows as text: precision 5 and scale 2 give
            // "999" + ".99", and scale 0 gives "99999". Parsing uses the invariant culture, so "."
            // is the separator.
            return Decimal.Parse("".PadLeft(precision - scale, '9') + (scale > 0 ? "." + "".PadLeft(scale, '9') : ""), CultureInfo.InvariantCulture);
        }
    }
}
