/*
 * Builds the editor for a budgeted amount field. The amount column comes through the base
 * ColumnName, and the column for the calculate-automatically setting is kept separately and passed
 * first to the control's constructor.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    /// <summary>
    /// Edit multiple control for budgeted amount
    /// </summary>
    public class BudgetedAmountFieldItem : FieldItem
    {
        private readonly string _calculateAutomaticallyColumnName;

        public BudgetedAmountFieldItem(string displayName, string calculateAutomaticallyColumnName, string amountColumnName, string tableName)
            : base(displayName, amountColumnName, tableName)
        {
            _calculateAutomaticallyColumnName = calculateAutomaticallyColumnName;
        }

        public override Control GetEditControl()
        {
            var control = new EditMultipleBudgetedAmountControl(_calculateAutomaticallyColumnName, ColumnName) { Tag = this };
            // Translated before being returned to the caller.
            control.PerformTranslation();
            return control;
        }
    }
}
