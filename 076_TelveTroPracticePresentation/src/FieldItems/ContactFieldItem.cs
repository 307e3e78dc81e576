/*
 * Builds a ContactEditMultipleControl from the stored maximum length, type table and default type.
 * It calls the supplied refresh action whenever that control's type value changes, and the item is
 * marked as always available.
 */
using TelveTro.Practice.Controls;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class ContactFieldItem : FieldItem
    {
        public int MaxLength { get; private set; }
        public int DefaultValue { get; private set; }
        public string EntityTableName { get; private set; }
        public Action RefreshColumnVisibilityAction { get; private set; }

        public ContactFieldItem(string displayName,
                                string columnName,
                                string tableName,
                                int maxLength,
                                string entityTableName,
                                int defaultValue,
                                Action refreshColumnVisibilityAction)
            : base(displayName, columnName, tableName)
        {
            MaxLength = maxLength;
            EntityTableName = entityTableName;
            DefaultValue = defaultValue;
            AlwaysAvailable = true;
            RefreshColumnVisibilityAction = refreshColumnVisibilityAction;
        }

        public override Control GetEditControl()
        {
            var control = new ContactEditMultipleControl(DisplayName, ColumnName, MaxLength, EntityTableName, DefaultValue);

            control.TypeValueChanged += new EventHandler(control_TypeValueChanged);

            // Declared as null first so the lambda can refer to itself and unsubscribe when the
            // control is disposed.
            EventHandler cleanupHandler = null;
            cleanupHandler = (sender, args) =>
            {
                // A new delegate for the same instance and method compares equal to the one added
                // above, so this removes it. Detaching on Disposed drops the control's reference
                // to this item.
                control.TypeValueChanged -= new EventHandler(control_TypeValueChanged);
                control.Disposed -= cleanupHandler;
            };

            control.Disposed += cleanupHandler;

            control.Tag = this;

            return control;
        }

        private void control_TypeValueChanged(object sender, EventArgs e)
        {
            // Throws if the action given at construction was null.
            RefreshColumnVisibilityAction.Invoke();
        }
    }
}
