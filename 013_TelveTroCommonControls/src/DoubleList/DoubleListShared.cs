namespace TelveTro.Common.Controls.DoubleList {
    /// <summary>
    /// Location of the move buttons between the two lists.
    /// </summary>
    public enum ButtonLocationStyle {
        /// <summary>
        /// Middle is 0, so it is the value of an unset field.
        /// </summary>
        Middle,
        Bottom
    }

    public delegate void MoveItemsEventHandler(object sender, MoveItemsEventArgs e);
}
