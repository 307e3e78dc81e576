/*
 * Describes a reminder field whose editor is a new ReminderDateTimeControl bound to the column,
 * with this field item stored in its Tag.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class ReminderFieldItem : FieldItem
    {
        public ReminderFieldItem(string displayName, string columnName, string tableName) : base(displayName, columnName, tableName)
        {
        }

        public override Control GetEditControl()
        {
            var control = new ReminderDateTimeControl(ColumnName) { Tag = this };
            return control;
        }
    }
}
