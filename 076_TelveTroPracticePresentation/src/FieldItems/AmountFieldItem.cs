/*
 * Describes an amount field for editing several records at once. GetEditControl builds an
 * EditMultipleAmountControl that is given both the amount column and the column that flags the
 * amount as overridden.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class AmountFieldItem : FieldItem
    {
        private readonly string _amountIsOverriddenColumnName;

        public AmountFieldItem(
            string displayName,
            string amountColumnName,
            string amountIsOverriddenColumnName,
            string tableName)
            : base(displayName, amountColumnName, tableName)
        {
            _amountIsOverriddenColumnName = amountIsOverriddenColumnName;
        }

        public override Control GetEditControl()
        {
            var control = new EditMultipleAmountControl
            {
                AmountIsOverriddenColumnName = _amountIsOverriddenColumnName,
                AmountColumnName = ColumnName,
                Tag = this
            };
            // Translation runs after the column names and Tag are set, so the returned control is
            // already translated.
            control.PerformTranslation();

            return control;
        }
    }
}
