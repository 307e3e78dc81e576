/*
 * Describes a month field whose editor is a MonthDropDownControl for the column, set to the
 * DropDownList style so only listed months can be chosen.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class MonthListFieldItem : FieldItem
    {
        public MonthListFieldItem(string displayName, string columnName, string tableName) : base(displayName, columnName, tableName)
        {
        }

        public override Control GetEditControl()
        {
            var control = new MonthDropDownControl(ColumnName) { Tag = this };

            control.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;

            return control;
        }
    }
}
