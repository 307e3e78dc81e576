/*
 * Describes an engagement surcharge type field. Its editor is an
 * EngagementSurChargeTypeDropDownControl for the column, set to the DropDownList style so values
 * can only be picked, not typed.
 */
using TelveTro.Practice.Controls;
using Infragistics.Win;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class EngagementSurChargeTypeFieldItem : FieldItem
    {
        public EngagementSurChargeTypeFieldItem(string displayName, string columnName, string tableName) : base(displayName, columnName, tableName)
        {
        }

        public override Control GetEditControl()
        {
            var control = new EngagementSurChargeTypeDropDownControl(ColumnName) { Tag = this };

            control.DropDownStyle = DropDownStyle.DropDownList;

            return control;
        }
    }
}
