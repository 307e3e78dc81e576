/*
 * Describes a date field whose editor is a new DateValueControl bound to the column name, with
 * this field item stored in its Tag.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class DateFieldItem : FieldItem
    {
        public DateFieldItem(string displayName, string columnName, string tableName) : base(displayName, columnName, tableName)
        {
        }

        public override Control GetEditControl()
        {
            var control = new DateValueControl(ColumnName) { Tag = this };

            return control;
        }
    }
}
