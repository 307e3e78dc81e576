/*
 * Grid subclass that restyles itself when its layout is initialized and again when a print preview
 * is set up. On screen, it shows row selectors, allows group-by, and uses inset borders and flat
 * mode. In print preview, it prints landscape with 50-hundredths-of-an-inch margins and solid
 * black borders. Columns are sized to their content, except the Comment and BillerNote columns,
 * which wrap. The components container is created in InitializeComponent and disposed along with
 * the control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using TelveTro.Common.Controls.Grid;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class DisconnectedExportGrid : CommonAccessGrid
    {
        private IContainer components;

        public DisconnectedExportGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers the grid with the given container so that disposing the container also
        /// disposes this grid; a null container fails here, before InitializeComponent runs.
        /// </summary>
        public DisconnectedExportGrid(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // Base layout runs first, so each assignment below overwrites whatever default the
            // base class applied.
            base.OnInitializeLayout(e);

            DisplayLayout.Override.RowSelectors = DefaultableBoolean.True;
            
            DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
            
            DisplayLayout.BorderStyle = UIElementBorderStyle.Inset;
            DisplayLayout.Appearance.BorderColor = SystemColors.ControlDark;
            // Rows and cells display IDataErrorInfo errors reported by the bound data.
            DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
            DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Default;
            DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Default;
            DisplayLayout.Appearance.BackColor = SystemColors.Control;
            UseFlatMode = DefaultableBoolean.True;
        }

        protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
        {
            e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
            e.PrintDocument.DefaultPageSettings.Landscape = true;
            e.PrintDocument.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            // With auto-fit off, columns are not squeezed to the page width; their widths come
            // from the per-column sizing in the loop below.
            e.PrintLayout.AutoFitStyle = AutoFitStyle.None;         
            e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            e.PrintLayout.Override.RowSizing = RowSizing.Free;
            e.PrintLayout.BorderStyle = UIElementBorderStyle.Solid;
            e.PrintLayout.Appearance.BorderColor = Color.Black;
            e.PrintLayout.Override.BorderStyleHeader = UIElementBorderStyle.Solid;
            e.PrintLayout.Override.HeaderAppearance.BorderColor = Color.Black;
            e.PrintLayout.Appearance.BackColor = SystemColors.ControlLightLight;
            
            // Hidden columns are left alone. Visible Comment and BillerNote columns wrap their
            // text instead of widening, and every other visible column is sized to its visible
            // rows.
            foreach (UltraGridBand band in e.PrintLayout.Bands)
            {
                foreach (UltraGridColumn col in band.Columns)
                {
                    switch (col.Key)
                    {
                        case "Comment" :
                        case "BillerNote":
                            if (col.Hidden == false)
                            {
                                col.CellMultiLine = DefaultableBoolean.True;
                            }
                            break;
                        default:
                            if (col.Hidden == false)
                            {
                                col.PerformAutoResize(PerformAutoSizeType.VisibleRows);
                            }
                            break;
                    }
                }
            }

            // The base handler runs only after the print layout has been changed, so it sees the
            // customized settings.
            base.OnInitializePrintPreview(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
