namespace TelveTro.Common.Controls.OptionalPromptDialog {
    /// <summary>
    /// The values that can be returned from a configurable prompt dialog that has just been closed.
    /// </summary>
    public enum ConfigurablePromptDialogResult {
        /// <summary>
        /// Unknown, dialog result has not been set.
        /// </summary>
        NoUserAction,

        /// <summary>
        /// OK response, dialog indicates the success of the operation and the data within necessary
        /// no longer exists in the dialog.
        /// </summary>
        OK,
        /// <summary>
        /// Yes response.
        /// </summary>
        Yes,
        /// <summary>
        /// No response.
        /// </summary>
        No,
        /// <summary>
        /// Continue response.
        /// </summary>
        Continue,
        /// <summary>
        /// Cancel response.
        /// </summary>
        Cancel
    };

    /// <summary>
    /// ConfigurablePromptDialogButtons
    /// </summary>
    public enum ConfigurablePromptDialogButtons {
        /// <summary>
        /// OK button
        /// </summary>
        OK,
        /// <summary>
        /// Yes or No buttons
        /// </summary>
        YesNo,
        /// <summary>
        /// OK or Cancel buttons
        /// </summary>
        OKCancel
    };
}
