/*
 * Wraps the control that the base DelegateFieldItem produces in a ControlWithCheckboxControl whose
 * check box starts in the state given at construction.
 */
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class CheckedDelegateFieldItem : DelegateFieldItem
    {
        private readonly bool isChecked;

        public CheckedDelegateFieldItem(string displayName, string columnName, string tableName, CreateControlDelegate createControlDelegate, bool checkedValue) : base(displayName, columnName, tableName, createControlDelegate)
        {
            isChecked = checkedValue;
        }

        public override Control GetEditControl()
        {
            // The base call already sets the inner control's Tag and translates it; the wrapper's
            // Tag is then set to this item as well.
            return new ControlWithCheckboxControl(ColumnName, base.GetEditControl())
            {
                Checked = isChecked,
                Tag = this
            };
        }
    }
}
