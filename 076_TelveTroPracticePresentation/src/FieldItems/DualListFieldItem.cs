/*
 * Builds a DualListControl for the column and list, and assigns each new control to the Control
 * property of the controller supplied at construction.
 */
using TelveTro.Practice.Controls;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class DualListFieldItem : ListFieldItem
    {
        private readonly IDualListController listController;

        public DualListFieldItem(string displayName, string columnName, string tableName, string listName, string listValueMember,
                             bool allowBlank, IDualListController controller) : base(displayName, columnName, tableName, listName, listValueMember, allowBlank)
        {
            listController = controller;
        }

        public override Control GetEditControl()
        {
            var control = new DualListControl(ColumnName, ListName);
            // When blanks are allowed, the first control's null value is DBNull.Value, matching
            // database nulls; otherwise it is null.
            control.Control1.NullValue = AllowBlank ? DBNull.Value : null;

            listController.Control = control;

            control.Tag = this;
            return control;
        }
    }
}
