namespace TelveTro.Practice.Presentation.File
{
    using System;
    using System.ComponentModel;

    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Glossary;

    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// The Restore Firm Grid.
    /// </summary>
    public class RestoreFirmGrid : CommonAccessGrid, ITranslator, IErrorProvider
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreFirmGrid"/> class.
        /// </summary>
        public RestoreFirmGrid()
        {
            // No child components are created; the container exists only so Dispose has something
            // to release.
            this.InitializeComponent();
        }

        /// <summary>
        /// Perform translation.
        /// </summary>
        public void PerformTranslation()
        {
        }

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <returns>Last error.</returns>
        public string GetLastError()
        {
            // This grid never records an error, so callers always get an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Initialize layout.
        /// </summary>
        /// <param name="e">Args to determine the Initialize Layout.</param>
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // Only restore layout if not in design mode
            if (!this.DesignMode)
            {
                // These hold the settings of the last DateTime column found. Each match overwrites
                // the one before, so only one set of values is kept for all bands. If no DateTime
                // column exists, all four stay null.
                string columnFormat = null;
                string columnMask = null;
                IFormatProvider formatInfo = null;
                Component editor = null;

                // Find the Date Time columns
                foreach (UltraGridBand band in e.Layout.Bands)
                {
                    // The settings are captured before the base layout step runs, so they can be
                    // put back once it has finished.
                    foreach (UltraGridColumn column in band.Columns)
                    {
                        if (column.DataType == typeof(System.DateTime))
                        {
                            editor = column.EditorComponent;
                            columnFormat = column.Format;
                            formatInfo = column.FormatInfo;
                            columnMask = column.MaskInput;
                        }
                    }
                }

                // Initialize old layout (order columns, etc..)
                base.OnInitializeLayout(e);

                // Restore the Date Time formating info.
                foreach (UltraGridBand band in e.Layout.Bands)
                {
                    foreach (UltraGridColumn column in band.Columns)
                    {
                        if (column.DataType == typeof(System.DateTime))
                        {
                            // Every DateTime column gets the single saved set of values, so
                            // columns that started with different formats end up sharing one.
                            column.EditorComponent = (System.Windows.Forms.Control)editor;
                            column.MaskInput = columnMask;
                            column.FormatInfo = formatInfo;
                            column.Format = columnFormat;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
