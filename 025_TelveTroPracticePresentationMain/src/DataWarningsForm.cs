/*
 * Shows the update data change log rows flagged as user-visible in a read-only grid, and lets the
 * user copy them to the clipboard or dismiss them all. The constructor loads rows whose
 * UserVisible is "Y" into a DataView sorted by version, then key, and binds that view to the grid.
 * The layout handler hides every column except version and change. Copy walks the view in its
 * sorted order. Dismiss sets every loaded row to "N", writes the DataSet back through the data
 * service, and closes the form only if the returned DataSet has no errors.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Main.Properties;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Main {
    internal class DataWarningsForm : JalsaLiaForm {
        /// <summary>
        /// Sorted view over the filled table, shared by the grid binding, the copy handler and the
        /// dismiss handler.
        /// </summary>
        private readonly DataView _warnings;

        private readonly IDataService _dataService;

        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
        private Button _copyButton;
        private Button _dismissButton;
        private TableLayoutPanel _tableLayoutPanelDataWarnings;
        private FlowLayoutPanel _flowLayoutPanelCopyClipboard;
        private FlowLayoutPanel _flowLayoutPanelDismissWarnings;

        public DataWarningsForm() {
            this.InitializeComponent();
            this._dataService = ServiceManager.CurrentDataService;
            UpdateDataChangeLogEntity entity = UpdateDataChangeLogEntity.Instance;
            DataSet dataSet = entity.GetEmpty();
            ICommonDataAdapter adapter = this._dataService
                .CreateDataAdapter(dataSet, entity.TableName);
            // Only rows with UserVisible "Y" are fetched, so rows that Dismiss sets to "N" are not
            // loaded next time.
            adapter.Fill(dataSet,
                         Fields.UserVisible == (Expression)"Y");
            // The empty row filter keeps every loaded row, and rows with the same version are
            // ordered by their log key.
            this._warnings = new
                DataView(dataSet.Tables[entity.TableName], string.Empty,
                         UpdateDataChangeLogEntity.Version + ", " + UpdateDataChangeLogEntity.UpdateDataChangeLogKey,
                         DataViewRowState.CurrentRows);
            // The handler is attached before DataSource is set, so it applies to the layout
            // created by that binding.
            this._grid.InitializeLayout += _grid_InitializeLayout;
            this._grid.DataSource = this._warnings;
        }

        private static void _grid_InitializeLayout(object sender,
                                                   InitializeLayoutEventArgs e) {
            e.Layout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            e.Layout.Grid.ApplyStandardEffect();
            e.Layout.Grid.ApplyReadOnlyEffect();
            string[] columns = {UpdateDataChangeLogEntity.Version, UpdateDataChangeLogEntity.Change};
            ColumnsCollection cols = e.Layout.Bands[0].Columns;
            // Only version and change stay visible, with version shown first.
            cols.HideAllBut(columns);
            cols.SetColumnVisibleOrder(columns);
        }

        private void _copyButton_Click(object sender,
                                       EventArgs e) {
            StringBuilder clipboardData = new StringBuilder();

            // Rows are read in the view's sort order, one line each; version "7" with change
            // "Added field" gives "7: Added field" followed by a newline.
            foreach(DataRowView data in this._warnings) {
                clipboardData.AppendFormat(Formatter.CurrentCulture,
                                           "{0}: {1}", data.Row.Field<string>(UpdateDataChangeLogEntity.Version),
                                           data.Row.Field<string>(UpdateDataChangeLogEntity.Change));
                clipboardData.AppendLine();
            }

            string clipboardText = clipboardData.ToString();
            // With no rows the text is empty and the clipboard is left as it was.
            if(!string.IsNullOrEmpty(clipboardText)) {
                this.SetClipboardData(clipboardText);
            }
        }

        private void _dismissButton_Click(object sender,
                                          EventArgs e) {
            DialogResult result = MessageBox
                .Show(this,
                      StringFormatter
                          .Format(MainStrings
                                      .DataWarningsForm__DismissButtonPrompt,
                                  BrandManager
                                      .GetProductName(Formatter.CurrentUICulture)),
                      BrandManager.GetProductName(Formatter.CurrentUICulture),
                      MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Any answer other than Yes leaves the data unchanged and the form open.
            if(result == DialogResult.Yes) {
                this.Dismiss();
            }
        }

        private void Dismiss() {
            // This loops over the table's rows rather than the view, so every row that was loaded
            // is marked.
            foreach(DataRow row in this._warnings.Table.Rows) {
                row[UpdateDataChangeLogEntity.UserVisible] = "N";
            }

            // The update's success is judged by HasErrors on the returned DataSet. On failure the
            // form stays open, shows the first error, and the rows keep their local "N" value.
            DataSet dataSet = this._dataService.Update(this._warnings.Table.DataSet);
            if(dataSet.HasErrors) {
                string format =
                    MainStrings.DataWarningsForm_DismissErrorPrompt;
                MessageBox.Show(this,
                                StringFormatter.Format(format,
                                                       DataSetTools
                                                           .GetFirstError(dataSet)),
                                BrandManager.GetProductName(Formatter
                                                                .CurrentUICulture),
                                MessageBoxButtons.OK);
            } else {
                this.Close();
            }
        }

        public override void PerformTranslation() {
            // The base translation runs first, then this form's own button captions and title are
            // set from MainStrings.
            base.PerformTranslation();
            this._dismissButton.Text = MainStrings.DataWarningsForm_DismissButtonText;
            this._copyButton.Text = MainStrings.DataWarningsForm_CopyButtonText;
            this.Text = MainStrings.DataWarningsForm_Title;
        }
        
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._dismissButton = new System.Windows.Forms.Button();
            this._copyButton = new System.Windows.Forms.Button();
            this._tableLayoutPanelDataWarnings = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanelDismissWarnings = new System.Windows.Forms.FlowLayoutPanel();
            this._flowLayoutPanelCopyClipboard = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._tableLayoutPanelDataWarnings.SuspendLayout();
            this._flowLayoutPanelDismissWarnings.SuspendLayout();
            this._flowLayoutPanelCopyClipboard.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._tableLayoutPanelDataWarnings.SetColumnSpan(this._grid, 2);
            this._grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(11, 11);
            this._grid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(528, 286);
            this._grid.TabIndex = 5;
            // 
            // _dismissButton
            // 
            this._dismissButton.AutoSize = true;
            this._dismissButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._dismissButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dismissButton.Location = new System.Drawing.Point(2, 2);
            this._dismissButton.Margin = new System.Windows.Forms.Padding(2, 2, 3, 3);
            this._dismissButton.MinimumSize = new System.Drawing.Size(116, 23);
            this._dismissButton.Name = "_dismissButton";
            this._dismissButton.Size = new System.Drawing.Size(116, 23);
            this._dismissButton.TabIndex = 0;
            this._dismissButton.UseVisualStyleBackColor = true;
            this._dismissButton.Click += new System.EventHandler(this._dismissButton_Click);
            // 
            // _copyButton
            // 
            this._copyButton.AutoSize = true;
            this._copyButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._copyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._copyButton.Location = new System.Drawing.Point(149, 2);
            this._copyButton.Margin = new System.Windows.Forms.Padding(3, 2, 2, 3);
            this._copyButton.MinimumSize = new System.Drawing.Size(116, 23);
            this._copyButton.Name = "_copyButton";
            this._copyButton.Size = new System.Drawing.Size(116, 23);
            this._copyButton.TabIndex = 1;
            this._copyButton.UseVisualStyleBackColor = true;
            this._copyButton.Click += new System.EventHandler(this._copyButton_Click);
            // 
            // _tableLayoutPanelDataWarnings
            // 
            this._tableLayoutPanelDataWarnings.ColumnCount = 4;
            this._tableLayoutPanelDataWarnings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelDataWarnings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelDataWarnings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelDataWarnings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelDataWarnings.Controls.Add(this._grid, 1, 1);
            this._tableLayoutPanelDataWarnings.Controls.Add(this._flowLayoutPanelDismissWarnings, 1, 3);
            this._tableLayoutPanelDataWarnings.Controls.Add(this._flowLayoutPanelCopyClipboard, 2, 3);
            this._tableLayoutPanelDataWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelDataWarnings.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelDataWarnings.Name = "_tableLayoutPanelDataWarnings";
            this._tableLayoutPanelDataWarnings.RowCount = 5;
            this._tableLayoutPanelDataWarnings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelDataWarnings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelDataWarnings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelDataWarnings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelDataWarnings.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelDataWarnings.Size = new System.Drawing.Size(551, 342);
            this._tableLayoutPanelDataWarnings.TabIndex = 7;
            // 
            // _flowLayoutPanelDismissWarnings
            // 
            this._flowLayoutPanelDismissWarnings.AutoSize = true;
            this._flowLayoutPanelDismissWarnings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelDismissWarnings.Controls.Add(this._dismissButton);
            this._flowLayoutPanelDismissWarnings.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelDismissWarnings.Location = new System.Drawing.Point(8, 306);
            this._flowLayoutPanelDismissWarnings.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelDismissWarnings.Name = "_flowLayoutPanelDismissWarnings";
            this._flowLayoutPanelDismissWarnings.Size = new System.Drawing.Size(267, 28);
            this._flowLayoutPanelDismissWarnings.TabIndex = 7;
            // 
            // _flowLayoutPanelCopyClipboard
            // 
            this._flowLayoutPanelCopyClipboard.AutoSize = true;
            this._flowLayoutPanelCopyClipboard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelCopyClipboard.Controls.Add(this._copyButton);
            this._flowLayoutPanelCopyClipboard.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelCopyClipboard.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelCopyClipboard.Location = new System.Drawing.Point(275, 306);
            this._flowLayoutPanelCopyClipboard.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelCopyClipboard.Name = "_flowLayoutPanelCopyClipboard";
            this._flowLayoutPanelCopyClipboard.Size = new System.Drawing.Size(267, 28);
            this._flowLayoutPanelCopyClipboard.TabIndex = 8;
            // 
            // DataWarningsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 342);
            this.Controls.Add(this._tableLayoutPanelDataWarnings);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(567, 380);
            this.Name = "DataWarningsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelDataWarnings, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._tableLayoutPanelDataWarnings.ResumeLayout(false);
            this._tableLayoutPanelDataWarnings.PerformLayout();
            this._flowLayoutPanelDismissWarnings.ResumeLayout(false);
            this._flowLayoutPanelDismissWarnings.PerformLayout();
            this._flowLayoutPanelCopyClipboard.ResumeLayout(false);
            this._flowLayoutPanelCopyClipboard.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
