/*
 * Describes a numeric field edited through a CalculatorValueControl. The limits, decimal digits
 * and implied-decimal mode are public settable properties that are read each time GetEditControl
 * builds a control, so changes made after construction reach later controls.
 */
using TelveTro.Common;
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class CalculatorFieldItem : FieldItem
    {
        /// <summary>
        /// Fixed at construction, false by default, and passed to the control's constructor.
        /// </summary>
        private readonly bool _canBeNull;

        public CalculatorFieldItem(string displayName, string columnName, string tableName, decimal? minValue = null, decimal? maxValue = null, bool canBeNull = false, int? decimalDigits = null, ImpliedDecimalType impliedDecimal = ImpliedDecimalType.None) : base(displayName, columnName, tableName)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            DecimalDigits = decimalDigits;
            ImpliedDecimal = impliedDecimal;
            _canBeNull = canBeNull;
        }

        public decimal? MaxValue { get; set; }

        public decimal? MinValue { get; set; }

        public int? DecimalDigits { get; set; }

        public ImpliedDecimalType ImpliedDecimal { get; set; }

        public override Control GetEditControl()
        {
            var control = new CalculatorValueControl(ColumnName, _canBeNull) { MinValue = MinValue, MaxValue = MaxValue, ImpliedDecimal = ImpliedDecimal };
            //NOTE: Guard against the caller passing null.
            if (DecimalDigits != null)
            {
                // Set only when a value was given; otherwise the control keeps its own
                // DecimalDigits value.
                control.DecimalDigits = DecimalDigits.Value;
            }

            control.Tag = this;
            return control;
        }
    }
}
