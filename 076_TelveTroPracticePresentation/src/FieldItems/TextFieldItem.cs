using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.FieldItems {
    /// <summary>
    /// FieldItem for fields which take a string as their column value.
    /// </summary>
    public class TextFieldItem : FieldItem {
        /// <summary>
        /// Gets the length of the max.
        /// </summary>
        /// <value>The length of the max.</value>
        protected int MaxLength {get; set;}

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
        public TextFieldItem(string displayName, string columnName, string tableName, int maxLength) : base(displayName, columnName, tableName) {
            // This overload leaves allowNull at its default of true.
            MaxLength = maxLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextFieldItem"/> class.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="maxLength">Length of the max.</param>
        /// <param name="allowNull">True to allow null text values, false otherwise.</param>
        public TextFieldItem(string displayName, string columnName, string tableName, int maxLength, bool allowNull) : base(displayName, columnName, tableName) {
            MaxLength = maxLength;
            // Private and readonly, so subclasses that need the flag, such as LongTextFieldItem,
            // must keep their own copy.
            this.allowNull = allowNull;
        }

        /// <summary>
        /// Gets the edit control for the field item.
        /// </summary>
        /// <returns></returns>
        public override System.Windows.Forms.Control GetEditControl() {
            // MaxLength and allowNull are passed to the control, which applies them while the user
            // edits.
            TextValueControl control = new TextValueControl(MaxLength, ColumnName, allowNull);
            control.Tag = this;
            return control;
        }
    }
}
