/*
 * Shows a print invoice grid filling the middle of the base dialog, for picking one invoice. The
 * constructor sets the Invoice texts. OnLoad sets the grid up for single selection, with six named
 * columns and widths, before the base sizing runs. The selection it returns carries the chosen row
 * and no user options.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Reports.PrintScreen;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>The form used to specify which client will be printed in an invoice report preview.</summary>
    internal class PreviewSelectInvoiceForm : PreviewSelectBaseForm
    {
        private PrintInvoiceGrid _previewSelectionGrid;

        private void InitializeComponent()
        {
            this._previewSelectionGrid = new PrintInvoiceGrid();
            this.SuspendLayout();
            // 
            // _previewSelectionGrid
            // 
            this._previewSelectionGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._previewSelectionGrid.Location = new System.Drawing.Point(0, 40);
            this._previewSelectionGrid.Name = "_previewSelectionGrid";
            this._previewSelectionGrid.Size = new System.Drawing.Size(696, 496);
            this._previewSelectionGrid.TabIndex = 2;
            // 
            // PreviewSelectInvoiceForm
            // 
            this.Controls.Add(this._previewSelectionGrid);
            this.Name = "PreviewSelectInvoiceForm";
            this.Controls.SetChildIndex(this._previewSelectionGrid, 0);
            this.ResumeLayout(false);
        }

        /// <summary>Initializes a new instance of the <see cref="PreviewSelectInvoiceForm"/> class.</summary>
        internal PreviewSelectInvoiceForm()
        {
            InitializeComponent();
            // Guid.Empty is passed as the license GUID, and the same value reaches
            // GetReportTypeDescription in the window title.
            InitializeText(PracticeSchema.Enumerations.ReportType.Invoice, Guid.Empty);
        }

        /// <summary>
        /// Handles the <see cref="Form.Load"/> event, which occurs before the form is shown for the first
        /// time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (DesignMode == false)
            {
                // This setup comes before base OnLoad so that the width adjustment measures the
                // configured grid. The dictionary maps column keys to widths, for example 50 for
                // invoice_number and 100 for client__description.
                _previewSelectionGrid.InitializeForSingleSelection(this, "PreviewInvoicesGrid", new Dictionary<string, int>
                {
                    { "invoice_number", 50 },
                    { "client__client_id", 50 },
                    { "client__description", 100 },
                    { "invoice_date", 75 },
                    { "due_date", 75 },
                    { "amount", 50 }
                });
            }

            base.OnLoad(e);
        }

        protected override CommonAccessGrid PreviewSelectionGrid => _previewSelectionGrid.SelectionGrid;
        protected override System.Collections.ObjectModel.ReadOnlyCollection<System.Windows.Forms.TableLayoutPanel> TableLayoutPanels => _previewSelectionGrid.TableLayoutPanels;

        internal override void OnLoadSelectionGrid() => _previewSelectionGrid.OnLoadSelectionGrid();
        /// <summary>
        /// An invoice preview is identified by its row alone, so the user options slot is null.
        /// </summary>
        internal override PreviewSelectionInfo BuildSelectionInfo() =>
            new PreviewSelectionInfo(_previewSelectionGrid.SingleSelectedRow, null);
    }
}
