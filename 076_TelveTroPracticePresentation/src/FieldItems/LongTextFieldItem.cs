using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.FieldItems {
    /// <summary>
    /// FieldItem for fields which take a string as their column value and is meant
    /// to display long text fields that span several lines.
    /// </summary>
    public class LongTextFieldItem : TextFieldItem {
        /// <summary>
        /// Gets a value indicating whether [allow null].
        /// </summary>
        /// <value><c>true</c> if [allow null]; otherwise, <c>false</c>.</value>
        private readonly bool allowNull = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextFieldItem"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="maxLength">Length of the max.</param>
        public LongTextFieldItem(string displayName, string columnName, string tableName, int maxLength) : base(displayName, columnName, tableName, maxLength) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextFieldItem"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="maxLength">Length of the max.</param>
        public LongTextFieldItem(string displayName, string columnName, string tableName, int maxLength, bool allowNull) : base(displayName, columnName, tableName, maxLength, allowNull) {
            // Kept locally because the base field is private to TextFieldItem; without this copy
            // the long text control would always allow null.
            this.allowNull = allowNull;
        }

        /// <summary>
        /// Gets the edit control for the field item.
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.Control GetEditControl() {
            // Uses a multi-line control in place of the base single-line TextValueControl, with
            // the same length limit and column.
            LongTextValueControl control = new LongTextValueControl(MaxLength, ColumnName);
            // AllowNull is set after construction here, unlike TextValueControl, which takes it in
            // its constructor.
            control.AllowNull = allowNull;
            control.Tag = this;
            return control;
        }
    }
}
