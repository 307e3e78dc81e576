/*
 * Describes a boolean field: each GetEditControl call builds a new BooleanValueControl bound to
 * the column name and stores this field item in its Tag.
 */
using TelveTro.Practice.Controls;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class BooleanFieldItem : FieldItem
    {
        public BooleanFieldItem(string displayName, string columnName, string tableName)
            : base(displayName, columnName, tableName)
        {
        }

        public override Control GetEditControl()
        {
            var control = new BooleanValueControl(ColumnName);
            control.Tag = this;
            return control;
        }
    }
}
