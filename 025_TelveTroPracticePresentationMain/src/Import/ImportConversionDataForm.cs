/*
 * Dialog that imports conversion data from a folder the user picks or types, starting from a
 * recommended path. On OK the folder must exist, then a ConversionDataLoaderOperation runs as a
 * modal dialog and fills a shared Global object. If any records were loaded, the same Global and
 * the loader's start time go to ImportConversionDataProgressForm. Server statistics are then
 * updated and every list table is refreshed. A loader failure is logged and shown as the messages
 * of its exception chain.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;

using Infragistics.Win.UltraWinEditors;

using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;

using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal class ImportConversionDataForm : JalsaLiaForm
    {
        #region Constructors

        /// <summary>
        /// Pre-fills the location so the user can accept the recommended folder without browsing.
        /// </summary>
        public ImportConversionDataForm()
        {
            InitializeComponent();

            _locationUltraTextEditor.Text = ConversionDataImportFacade.RecommendPath();
        }

#endregion

        /// <summary>
        /// The location editor's text is the single store of the path, so a typed path and a
        /// browsed path are read the same way.
        /// </summary>
        private string Path
        {
            get => _locationUltraTextEditor.Text;
            // Rejects null and assigns only when the text differs, so an unchanged value does not
            // rewrite the editor.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                if (_locationUltraTextEditor.Text != value)
                {
                    _locationUltraTextEditor.Text = value;
                }
            }
        }

        /// <summary>
        /// The path changes only when the user confirms with OK, so cancelling the dialog keeps
        /// whatever was typed.
        /// </summary>
        private void _browseButton_Click(object sender, EventArgs e)
        {
            using (VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;
                dialog.Description = MainStrings.ImportConversionDataForm_SelectLocation;
                dialog.UseDescriptionForTitle = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Path = dialog.SelectedPath;
                }
            }
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            Import(Path);
        }

        /// <summary>
        /// The product name is read first because every message box in this method uses it as its
        /// caption.
        /// </summary>
        private void Import(string folderPath)
        {
            string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);

            if (Directory.Exists(folderPath))
            {
                var dataService = ServiceManager.CurrentDataService;
                var securityService = ServiceManager.CurrentSecurityService;

                // The same Global instance goes to the loader and to the progress form, so
                // whatever the loader collects is what the second form works on.
                Global global = new Global();

                ConversionDataLoaderOperation progressForm = new ConversionDataLoaderOperation(this, Path, global);

                // OK means loading completed, Cancel means the user stopped it, and any other
                // result is handled as a failure described by progressForm.Exception.
                DialogResult result = progressForm.StartDialog(this);

                if (result == DialogResult.OK)
                {
                    // Blocks the UI thread, polling IsFinished, so RecordCount is not read before
                    // the loader reports that it is done.
                    while (!progressForm.IsFinished)
                    {
                        //wait until finished
                    }

                    // Zero records is not an error: the user is told the folder holds no data and
                    // this dialog stays open.
                    if (global.RecordCount > 0)
                    {
                        ImportConversionDataProgressForm form = new ImportConversionDataProgressForm(Path, dataService, securityService,
                            global, progressForm.StartTime);
                        // This dialog closes with OK only if the progress form returned OK, but
                        // the statistics update and table refresh below run either way.
                        if (form.ShowDialog(this) == DialogResult.OK)
                        {
                            DialogResult = DialogResult.OK;
                        }

                        // Runs the server-side statistics update behind a modal busy indicator
                        // owned by the containing form, so the user cannot act until it finishes.
                        ThreadTools.CallWithModalBusyIndicator(_ =>
                            {
                                dataService.PerformServerOperation(ServerOperation.UpdateStatistics);
                            }, null, FindForm(), MainStrings.ImportConversionDataForm_UpdatingStatistics);

                        ListFacade.Instance.RefreshAllTables();

                        global.Dispose();
                    }
                    else
                    {
                        string message = StringFormatter.Format(MainStrings.ImportConversionDataForm_PathHasNoData, folderPath);
                        MessageBox.Show(this, message, productName, MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    // cancel was selected:
                    DialogResult = result;
                }
                else
                {
                    // Each non-empty message in the exception chain becomes its own paragraph, so
                    // an outer "Import failed" wrapping an inner "File locked" shows as two
                    // paragraphs separated by a blank line.
                    Logger.Error(progressForm.Exception);

                    StringBuilder message = new StringBuilder();
                    for (Exception current = progressForm.Exception; current != null; current = current.InnerException)
                    {
                        if (!string.IsNullOrEmpty(current.Message))
                        {
                            message.AppendLine(current.Message);
                            message.AppendLine();
                        }
                    }

                    MessageBox.Show(this, message.ToString(), productName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // A missing folder only shows a warning and leaves the dialog open so the path can
                // be corrected.
                MessageBox.Show(this, MainStrings.ImportConversionDataForm_LocationDoesNotExist,
                    productName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        #region Overrides

        /// <summary>
        /// All visible text comes from resources here, so a change of UI language updates the
        /// labels, buttons, title and browse description.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _locationLabel.Text = MainStrings.ImportConversionDataForm_SelectLocationForImportLabelText;
            _browseButton.Text = Strings.Ellipsis;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            Text = MainStrings.ImportConversionDataForm_ImportConversionDataFormText;
            _folderBrowserDialog.Description = MainStrings.ImportConversionDataForm_SelectLocation;
        }

        #endregion

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

#endregion

        #region Code Generated By Designer

        /// <summary>
        /// Four-column table with 4-pixel gutters: the editor takes the stretching column and the
        /// browse button a fixed 25-pixel column. Buttons flow right to left, so Cancel sits
        /// rightmost. Enter triggers OK and Escape triggers Cancel, whose DialogResult closes the
        /// form without code.
        /// </summary>
        private void InitializeComponent()
        {
            this._locationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._locationUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._browseButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._locationUltraTextEditor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _locationLabel
            // 
            this._locationLabel.AddColon = false;
            this._locationLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._locationLabel, 2);
            this._locationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._locationLabel.Location = new System.Drawing.Point(7, 0);
            this._locationLabel.Name = "_locationLabel";
            this._locationLabel.Size = new System.Drawing.Size(373, 40);
            this._locationLabel.TabIndex = 0;
            this._locationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _locationUltraTextEditor
            // 
            this._locationUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._locationUltraTextEditor.Location = new System.Drawing.Point(7, 43);
            this._locationUltraTextEditor.Name = "_locationUltraTextEditor";
            this._locationUltraTextEditor.Size = new System.Drawing.Size(348, 21);
            this._locationUltraTextEditor.TabIndex = 1;
            // 
            // _browseButton
            // 
            this._browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._browseButton.Location = new System.Drawing.Point(358, 43);
            this._browseButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new System.Drawing.Size(22, 22);
            this._browseButton.TabIndex = 2;
            this._browseButton.Click += new System.EventHandler(this._browseButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(220, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 3;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(301, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 4;
            // 
            // _folderBrowserDialog
            // 
            this._folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanel1.Controls.Add(this._locationLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._locationUltraTextEditor, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._browseButton, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(387, 98);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(4, 68);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(379, 30);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // ImportConversionDataForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(387, 107);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportConversionDataForm";
            this.Padding = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._locationUltraTextEditor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

#endregion

        #region fields

        /// <summary>
        /// Designer container for components; Dispose releases it when it exists.
        /// </summary>
        private System.ComponentModel.Container components;

        private TelveTro.Common.Controls.CaptionLabel _locationLabel;
        private UltraTextEditor _locationUltraTextEditor;
        private System.Windows.Forms.Button _browseButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        #endregion
    }
}
