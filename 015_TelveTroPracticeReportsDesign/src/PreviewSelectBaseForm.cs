/*
 * Provides a base dialog for choosing what a report preview prints. It lays out a caption label at
 * the top, OK and Cancel at the bottom, and leaves the middle for the control a derived form adds.
 * Each derived constructor calls InitializeText. Each derived OnLoad prepares its own control
 * before calling base OnLoad, which then widens the dialog to fit the derived form's table layout
 * panels and sizes it for the display. The virtual members either return null or throw
 * NotSupportedException, so each derived form overrides the ones its paths reach.
 * BuildTestSelectionInfo runs the invoice or statement form without showing it and returns the
 * selection for a fixed row.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>The base class for the form used to specify which client will be printed in a report preview.</summary>
    [NoZenlelixHelp("Handled by derived classes")]
    public class PreviewSelectBaseForm : JalsaLiaForm
    {
        private Panel _topPanel;
        private CaptionLabel _selectLabel;
        private System.Windows.Forms.FlowLayoutPanel _buttonLayoutPanel;
        private Button _okButton;
        private Button _cancelButton;

        /// <summary>
        /// The two SetChildIndex calls move the button panel and then the top panel to index 0.
        /// WinForms docks from the highest child index down, so both edges are claimed first. A
        /// derived form's fill control, added later at index 0, then takes only the space left
        /// between them.
        /// </summary>
        private void InitializeComponent()
        {
            this._topPanel = new Panel();
            this._selectLabel = new CaptionLabel();
            this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._topPanel.SuspendLayout();
            this._buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(_selectLabel);
            this._topPanel.Dock = DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.Padding = new Padding(4, 8, 4, 8);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(696, 40);
            this._topPanel.TabIndex = 0;
            // 
            // _selectLabel
            // 
            this._selectLabel.AddColon = false;
            this._selectLabel.Dock = DockStyle.Fill;
            this._selectLabel.Location = new System.Drawing.Point(4, 8);
            this._selectLabel.Name = "_selectLabel";
            this._selectLabel.Size = new System.Drawing.Size(688, 24);
            this._selectLabel.TabIndex = 0;
            // 
            // _buttonLayoutPanel
            // 
            this._buttonLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonLayoutPanel.Controls.Add(this._okButton);
            this._buttonLayoutPanel.Dock = DockStyle.Bottom;
            this._buttonLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 536);
            this._buttonLayoutPanel.Margin = new Padding(0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.Padding = new Padding(0, 4, 4, 4);
            this._buttonLayoutPanel.Size = new System.Drawing.Size(696, 40);
            this._buttonLayoutPanel.TabIndex = 4;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.FlatStyle = FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(530, 8);
            this._okButton.Margin = new Padding(4);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            //
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.FlatStyle = FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(613, 8);
            this._cancelButton.Margin = new Padding(4);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            // 
            // PreviewSelectBaseForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(696, 576);
            this.Controls.Add(this._topPanel);
            this.Controls.Add(this._buttonLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(416, 318);
            this.Name = "PreviewSelectBaseForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
            this.Controls.SetChildIndex(this._topPanel, 0);
            this._topPanel.ResumeLayout(false);
            this._buttonLayoutPanel.ResumeLayout(false);
            this._buttonLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>Prevents a default instance of the <see cref="PreviewSelectBaseForm"/> class from being
        /// created.</summary>
        protected PreviewSelectBaseForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the <see cref="Form.Load"/> event, which occurs before the form is shown for the first
        /// time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            // TableLayoutPanels throws in this class, so any derived form that gets past the
            // design-mode check must override it. Derived forms fill their controls before calling
            // base OnLoad, so this sizing sees the loaded content.
            this.AdjustWidthPerTableLayoutPanels(TableLayoutPanels);
            this.AdjustSizableDialogDimensionsPerDisplayDevice(CenterToParent);
        }

        /// <summary>
        /// Initializes the <see cref="Control.Text"/> property of the appropriate controls based on the
        /// specified arguments.
        /// </summary>
        protected void InitializeText(ReportType reportType, Guid licenseGuid)
        {
            Text = GetText(reportType, licenseGuid);
            // Invoice and Statement get fixed prompts. Any other report type gets the format
            // string filled with its description in lower case.
            _selectLabel.Text = reportType switch
            {
                ReportType.Invoice => DesignStrings.PreviewSelectionForm_SelectInvoice,
                ReportType.Statement => DesignStrings.PreviewSelectionForm_SelectClient,
                _ => StringFormatter.Format(DesignStrings.PreviewSelectionForm_Format_SelectOptions,
                        InvariantCulture.ToLower(reportType.GetReportTypeDescription(licenseGuid)))
            };

            _okButton.Text = Resources.Strings.OK;
            _cancelButton.Text = Resources.Strings.Cancel;
        }

        /// <summary>
        /// Appends the specified string to the <see cref="Control.Text"/> property of the <see cref="_selectLabel"/>
        /// member.
        /// </summary>
        protected void AppendInstructions(string text)
        {
            // InitializeText overwrites the label, so this must run after it or the added text is
            // lost.
            _selectLabel.Text += text;
        }

        internal static string GetText(ReportType reportType, Guid licenseGuid)
        {
            // A standard layout report gets the standard preview title format, and any other
            // report type gets the custom one. Both are filled with the same report type
            // description.
            return StringFormatter.Format(
                ReportDefinition.IsStandardLayout(reportType) ? DesignStrings.PreviewSelectionForm_Format_PreviewStandard :
                    DesignStrings.PreviewSelectionForm_Format_PreviewCustom, reportType.GetReportTypeDescription(licenseGuid));
        }

        internal static PreviewSelectionInfo BuildTestSelectionInfo(bool isInvoice)
        {
            PreviewSelectBaseForm selectBaseForm = isInvoice ? new PreviewSelectInvoiceForm() :
                new PreviewSelectStatementForm();

            CommonAccessGrid grid = selectBaseForm.PreviewSelectionGrid;
            // A null grid, which is the base default, or a call outside a test run fails here
            // before any form loading happens.
            if ((grid == null) || (ReportGeneratorTester.IsTesting == false))
            {
                throw new InvalidOperationException("previewGrid invalid for testing");
            }

            // The grid is loaded and the Load handling is run directly, in this order, without the
            // form ever being shown.
            selectBaseForm.OnLoadSelectionGrid();
            selectBaseForm.OnLoad(new EventArgs());

            // Row index 248 is checked for the invoice form and row 1 for the statement form.
            // Their cell texts must match the expected values exactly, including the formatted
            // amount, or the method throws.
            UltraGridRow row = grid.Rows[isInvoice ? 248 : 1];
            if ((row.Cells["client__client_id"].Text != "11264") ||
                (row.Cells["client__description"].Text != "Beauty Seamstress Services") ||
                (isInvoice && (row.Cells["invoice_number"].Text != "249")) ||
                ((isInvoice == false) && (row.Cells["posted_open_amount"].Text != "2,481.71")))
            {
                throw new InvalidOperationException("previewRow invalid for testing");
            }

            // Makes the checked row the grid's active row before BuildSelectionInfo reads the
            // selection.
            grid.ActiveRow = row;

            return selectBaseForm.BuildSelectionInfo();
        }

        protected virtual CommonAccessGrid PreviewSelectionGrid => null;
        protected virtual ReadOnlyCollection<TableLayoutPanel> TableLayoutPanels => throw new NotSupportedException();

        /// <summary>
        /// Only the invoice and statement forms override OnLoadSelectionGrid. The standard form
        /// overrides BuildSelectionInfo and TableLayoutPanels only, so calling this on it throws.
        /// </summary>
        internal virtual void OnLoadSelectionGrid() => throw new NotSupportedException();
        internal virtual PreviewSelectionInfo BuildSelectionInfo() => throw new NotSupportedException();
    }
}
