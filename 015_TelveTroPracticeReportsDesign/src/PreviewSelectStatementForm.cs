/*
 * Shows a print statement grid filling the middle of the base dialog, for picking one client. The
 * constructor sets the Statement texts. OnLoad sets the grid up for single selection with three
 * columns before the base sizing runs. The returned selection carries both the chosen row and user
 * options built by the grid.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Reports.PrintScreen;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>The form used to specify which client will be printed in a statement report preview.</summary>
    internal class PreviewSelectStatementForm : PreviewSelectBaseForm
    {
        private PrintStatementGrid _previewSelectionGrid;

        private void InitializeComponent()
        {
            this._previewSelectionGrid = new PrintStatementGrid();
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
            // PreviewSelectStatementForm
            // 
            this.Controls.Add(this._previewSelectionGrid);
            this.Name = "PreviewSelectStatementForm";
            this.Controls.SetChildIndex(this._previewSelectionGrid, 0);
            this.ResumeLayout(false);
        }

        /// <summary>Initializes a new instance of the <see cref="PreviewSelectStatementForm"/> class.</summary>
        internal PreviewSelectStatementForm()
        {
            InitializeComponent();
            // Guid.Empty is passed as the license GUID, which also feeds the report type
            // description in the title.
            InitializeText(PracticeSchema.Enumerations.ReportType.Statement, Guid.Empty);
        }

        /// <summary>
        /// Handles the <see cref="Form.Load"/> event, which occurs before the form is shown for the first
        /// time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (DesignMode == false)
            {
                // Done before base OnLoad so that the width adjustment measures the configured
                // grid. Client id and amount columns get width 50, and the description column gets
                // 100.
                _previewSelectionGrid.InitializeForSingleSelection(this, "PreviewStatementsGrid", new Dictionary<string, int>
                {
                    { "client__client_id", 50 },
                    { "client__description", 100 },
                    { "posted_open_amount", 50 }
                });
            }

            base.OnLoad(e);
        }

        protected override CommonAccessGrid PreviewSelectionGrid => _previewSelectionGrid.SelectionGrid;
        protected override System.Collections.ObjectModel.ReadOnlyCollection<System.Windows.Forms.TableLayoutPanel> TableLayoutPanels => _previewSelectionGrid.TableLayoutPanels;

        internal override void OnLoadSelectionGrid() => _previewSelectionGrid.OnLoadSelectionGrid();
        /// <summary>
        /// Unlike the invoice form, the selection here also carries the grid's user options, built
        /// with the arguments true and false.
        /// </summary>
        internal override PreviewSelectionInfo BuildSelectionInfo() =>
            new PreviewSelectionInfo(_previewSelectionGrid.SingleSelectedRow, _previewSelectionGrid.BuildUserOptions(true, false));
    }
}
