namespace TelveTro.Practice.Presentation.Setup.DeleteDetails {
    using System;
    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// Represents a column to be rendered on the UI
    /// </summary>
    public class ColumnEntry {
        /// <summary>
        /// Gets or sets the column key.
        /// </summary>
        /// <value>The column key.</value>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the column caption.
        /// </summary>
        /// <value>The column caption.</value>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets a delegate for column customization.
        /// </summary>
        /// <value>The column customization delegate.</value>
        public Action<UltraGridColumn> InitializeColumn { get; set; }
    }
}
