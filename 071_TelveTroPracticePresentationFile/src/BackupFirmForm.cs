/*
 * Prompts for a backup file path and runs a backup of the current data service to that path.
 * OnLoad pre-fills the path, and the browse button replaces it with a chosen folder plus a
 * generated file name. OK checks for an existing file and runs DoBackup. On an access-denied error
 * against a local database server, it offers to grant the SQL Server service account Modify rights
 * on the target folder and then retries the backup once. The schedule link hides this form, shows
 * the scheduled-backup dialog and then closes this form as cancelled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ookii.Dialogs.WinForms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using System.Globalization;
using System.ComponentModel;
using System.Security.AccessControl;

namespace TelveTro.Practice.Presentation.File
{
    /// <summary>
    /// Represents a prompt for the backup location
    /// </summary>
    public class BackupFirmForm : JalsaLiaForm
    {
        private Button _okButton;
        private Button _cancelButton;
        private CaptionLabel _nameLabel;
        private CaptionLabel _instructionsLabel;
        private ErrorProvider _errorProvider1;
        /// <summary>
        /// Holds the single backup path that every step reads: the existence check, the backup call
        /// and the permission grant all use its text, which is capped at 260 characters.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _backupFileNameTextEditor;
        private LinkLabel _scheduledBackUpLinkLabel;
        private Button _btnBrowse;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;

        #region Private members

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The Cancel button carries DialogResult.Cancel and is the form's CancelButton, so it
        /// closes the form with no handler. The OK button has no DialogResult, so the form stays
        /// open until DoBackup sets DialogResult.OK after a backup succeeds.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._backupFileNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._errorProvider1 = new ErrorProvider(components);
            this._scheduledBackUpLinkLabel = new LinkLabel();
            this._btnBrowse = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._instructionsLabel = new CaptionLabel();
            this._nameLabel = new CaptionLabel();
            this.flowLayoutPanel2 = new FlowLayoutPanel();

            ((System.ComponentModel.ISupportInitialize)(this._backupFileNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();

            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.Click += new EventHandler(this.OkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.FlatStyle = FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            // 
            // _backupFileNameTextEditor
            // 
            this._backupFileNameTextEditor.Dock = DockStyle.Fill;
            this._backupFileNameTextEditor.Location = new System.Drawing.Point(86, 39);
            this._backupFileNameTextEditor.MaxLength = 260;
            this._backupFileNameTextEditor.Name = "_backupFileNameTextEditor";
            this._backupFileNameTextEditor.Size = new System.Drawing.Size(420, 21);
            this._backupFileNameTextEditor.TabIndex = 2;
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            // 
            // _scheduledBackUpLinkLabel
            // 
            this._scheduledBackUpLinkLabel.AutoSize = true;
            this._scheduledBackUpLinkLabel.Dock = DockStyle.Fill;
            this._scheduledBackUpLinkLabel.Location = new System.Drawing.Point(86, 64);
            this._scheduledBackUpLinkLabel.MinimumSize = new System.Drawing.Size(175, 28);
            this._scheduledBackUpLinkLabel.Name = "_scheduledBackUpLinkLabel";
            this._scheduledBackUpLinkLabel.Size = new System.Drawing.Size(420, 28);
            this._scheduledBackUpLinkLabel.TabIndex = 4;
            this._scheduledBackUpLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this._scheduledBackUpLinkLabel_LinkClicked);
            // 
            // _btnBrowse
            // 
            this._btnBrowse.Anchor = AnchorStyles.Right;
            this._btnBrowse.Location = new System.Drawing.Point(509, 38);
            this._btnBrowse.Margin = new System.Windows.Forms.Padding(0);
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Size = new System.Drawing.Size(24, 24);
            this._btnBrowse.TabIndex = 3;
            this._btnBrowse.UseVisualStyleBackColor = true;
            this._btnBrowse.Click += new EventHandler(this._btnBrowse_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this.tableLayoutPanel1.Controls.Add(this._btnBrowse, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this._instructionsLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._scheduledBackUpLinkLabel, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._nameLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._backupFileNameTextEditor, 1, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 16F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(545, 93);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AddColon = false;
            this._instructionsLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._instructionsLabel, 2);
            this._instructionsLabel.Dock = DockStyle.Fill;
            this._instructionsLabel.Location = new System.Drawing.Point(15, 11);
            this._instructionsLabel.Margin = new System.Windows.Forms.Padding(3);
            this._instructionsLabel.Name = "_instructionsLabel";
            this._instructionsLabel.Size = new System.Drawing.Size(491, 22);
            this._instructionsLabel.TabIndex = 0;
            // 
            // _nameLabel
            // 
            this._nameLabel.AutoSize = true;
            this._nameLabel.Dock = DockStyle.Fill;
            this._nameLabel.Location = new System.Drawing.Point(15, 36);
            this._nameLabel.Name = "_nameLabel";
            this._nameLabel.Size = new System.Drawing.Size(65, 28);
            this._nameLabel.TabIndex = 1;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this._cancelButton);
            this.flowLayoutPanel2.Controls.Add(this._okButton);
            this.flowLayoutPanel2.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(373, 96);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(162, 29);
            this.flowLayoutPanel2.TabIndex = 1;
            // 
            // BackupFirmForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(546, 132);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupFirmForm";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "";
            this.Controls.SetChildIndex(this.flowLayoutPanel2, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this._backupFileNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The ErrorProvider was created with this container, so disposing the container
            // disposes it too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Creates a new instance of the <see cref="BackupFirmForm"/> class.
        /// </summary>
        public BackupFirmForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Performs any necessary translations of the text in the form
        /// </summary>
        public override void PerformTranslation()
        {
            // The singular glossary term for a firm is placed into both the instruction text and
            // the window title.
            string instanceName = GlossaryTerms.Instance.GetGlossaryTerm(
                CustomTerm.Firm).Singular;

            _btnBrowse.Text = Resources.Strings.Ellipsis;
            _okButton.Text = Resources.Strings.OK;
            _cancelButton.Text = Resources.Strings.Cancel;
            _instructionsLabel.Text = StringFormatter.Format(
                Resources.Strings.BackupFirmForm_EnterPathLabel, instanceName);
            _nameLabel.Text = Resources.Strings.BackupFirmForm_BackupFilePathLabel;
            _scheduledBackUpLinkLabel.Text = Resources.Strings.BackupFirmForm_ScheduleRecurringBackup;
            this.Text = StringFormatter.Format(
                Resources.Strings.BackupFirmForm_Title, instanceName);

            // The base call runs after this form's own texts are assigned.
            base.PerformTranslation();
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                string path;
                // When an enabled scheduled task exists, the proposal goes into that task's
                // folder, so manual and scheduled backups sit side by side; otherwise the data
                // service supplies the whole path.
                if (DBBackupUtility.TaskExistsAndEnabled())
                {
                    path = Path.Combine(DBBackupUtility.ScheduledBackUpPath, ProposeFileName());
                }
                else
                {
                    path = ServiceManager.CurrentDataService.GenerateBackupFileName();
                }

                this._backupFileNameTextEditor.Text = path;
            }
            catch (Exception ex)
            {
                // A failure only logs, leaving the editor empty or unchanged, and base.OnLoad
                // still runs below so the form opens normally.
                Logger.Error(ex);
            }

            base.OnLoad(e);
        }

        #region Private methods
        /// <summary>
        /// Performs the backup process when the OK button is clicked
        /// </summary>
        /// <param name="sender">The sender of the start event</param>
        /// <param name="e">The event arguments</param>
        private void OkButtonClick(object sender, EventArgs e)
        {
            PerformBackup();
        }

        /// <summary>
        /// Runs the backup and handles failures. A non-access-denied error is shown as its own
        /// message. An access-denied error on a remote server is shown as a fixed message. On the
        /// local server, the user may grant folder permissions, after which the backup is retried
        /// once.
        /// </summary>
        private void PerformBackup()
        {
            // Check for existing files
            if (System.IO.File.Exists(this._backupFileNameTextEditor.Text))
            {
                // The warning defaults to No. No leaves the dialog open so a different path can be
                // entered, while Yes carries on with the same path.
                DialogResult newBackupNameRequest =
                    MessageBox.Show(
                    Resources.Strings.BackupFirmForm_BackupFileExists,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);

                if (newBackupNameRequest == DialogResult.No)
                {
                    // The user doesn't want to pick a different name so we back out
                    return;
                }
            }

            try
            {
                DoBackup();
            }
            catch (Exception ex)
            {
                // This text is shown at the end unless a later branch returns early or replaces
                // it.
                string exceptionMessage = ex.Message;
                // Are they using a local server? Sometimes the backup fails because of 
                // operating system integrated security. If that is the cause, give the user
                // the opportunity to resolve it.
                if (DBBackupUtility.AccessDenied(ex))
                {
                    if (!DBBackupUtility.LocalMachineIsDBServer)
                    {
                        MessageBox.Show(
                            this,
                            Resources.Strings.BackupFirmForm_AccessDenied,
                            Resources.Strings.BackupFirmForm_AccessDeniedCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        // On a local machine, sometimes backup fails because the security account 
                        // can't write to the specified folder. Offer to add permissions.
                        if (DBBackupUtility.PromptUser(
                            this,
                            StringFormatter.Format(
                            Resources.Strings.BackupFirmForm_ModifyPermissionsRequest,
                            BrandManager.GetProductName(Formatter.CurrentUICulture))))
                        {
                            // Get the SQL security account, give it access to the directory.
                            try
                            {
                                PathType pathType;
                                // Only a failed check that reports a Directory path type stops
                                // here. The out message replaces exceptionMessage and is reused if
                                // the grant below fails.
                                if (!DBBackupUtility.GetPathInfo(this._backupFileNameTextEditor.Text, out exceptionMessage, out pathType)
                                    && pathType == PathType.Directory)
                                {
                                    DBBackupUtility.ShowMessage(
                                        this,
                                        StringFormatter.Format(
                                        Resources.Strings.BackupFirmForm_PathError,
                                        exceptionMessage));
                                    return;
                                }
                                // The grant targets the containing folder, for example C:\Backups
                                // for C:\Backups\Firm.bdf.
                                string folderName = Path.GetDirectoryName(this._backupFileNameTextEditor.Text);

                                // This grants Modify to the SQL Server service account on the
                                // folder, so the server process can write the file on the retry.
                                DBBackupUtility.AddDirectorySecurity(folderName, DBBackupUtility.SQLServerServiceAccount.ToString(), FileSystemRights.Modify, AccessControlType.Allow);
                            }
                            catch (Exception sx)
                            {
                                Logger.Warning(sx);
                                DBBackupUtility.ShowMessage(
                                    this,
                                    StringFormatter.Format(
                                    Resources.Strings.BackupFirmForm_PermissionsError,
                                    exceptionMessage));
                                return;
                            }

                            // Retry the backup
                            try
                            {
                                // The single retry returns on success. On failure, the message is
                                // swapped for a fixed text and control falls through to the final
                                // message.
                                DoBackup();
                                return;
                            }
                            catch (Exception bx)
                            {
                                Logger.Warning(bx);
                                exceptionMessage = Resources.Strings.BackupFirmForm_PermissionsOKButBackupFailed;
                            }
                        }
                        else
                        {
                            // Declining the permission prompt ends quietly without a further
                            // message.
                            return;
                        }
                    }
                }
                // Reached for errors that are not access denied and for a retry that still failed.
                DBBackupUtility.ShowMessage(
                    this,
                    exceptionMessage);
            }
        }

        /// <summary>
        /// The service call runs behind a modal busy indicator. Any exception from it propagates to
        /// PerformBackup, so the completion message and DialogResult.OK, which closes the modal
        /// form, happen only after a successful call.
        /// </summary>
        private void DoBackup()
        {
            ThreadTools.CallWithModalBusyIndicator(
                delegate
                {
                    ISecurityService management = ServiceManager.CurrentSecurityService;

                    management.BackupDataService(
                        ServiceManager.CurrentAuthorization.AuthorizationString,
                        this._backupFileNameTextEditor.Text,
                        CreateBackupDescription(management));
                });
            MessageBox.Show(
                this,
                Resources.Strings.BackupFirmForm_BackupComplete,
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
            DialogResult = DialogResult.OK;
        }

        public static string CreateBackupDescription(ISecurityService securityService)
        {
            // The staff id comes from a token built from the current authorization string, and the
            // timestamp is formatted in the current culture.
            AuthorizationToken token = new AuthorizationToken(ServiceManager.CurrentAuthorization.AuthorizationString);
            string description = StringFormatter.Format(
                FileStrings.BackupFirmForm_ManualBackupCreatedMessage,
                DateTime.Now.ToString(Formatter.CurrentCulture),
                token.StaffId);

            return description;
        }
        #endregion

        /// <summary>
        /// Hides this form while the scheduled-backup dialog is up. The presenter and view are
        /// wired to each other before data is bound.
        /// </summary>
        private void _scheduledBackUpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Hide();
            using (ScheduledBackupFirmForm presentationDialog = new ScheduledBackupFirmForm())
            {
                ScheduledBackupFirmPresenter presenter = new ScheduledBackupFirmPresenter();
                presentationDialog.View.Presenter = presenter;

                presenter.View = presentationDialog.View;
                ScheduledBackupTaskModel model = new ScheduledBackupTaskModel();

                // LoadTask must succeed before the model is bound and the dialog is shown. On
                // failure, an error box appears only when the model's IDataErrorInfo.Error is
                // non-empty; otherwise nothing is reported.
                if (model.LoadTask())
                {
                    presenter.DataSource = model;
                    presenter.BindData();
                    presentationDialog.ShowDialog(this);
                }
                else
                {
                    IDataErrorInfo errorInfo = model;
                    string error = errorInfo.Error;
                    if (!string.IsNullOrEmpty(error))
                        MessageBox.Show(this,
                        StringFormatter.Format(Resources.Strings.BackupFirmForm_BackupFailure, error),
                        Resources.Strings.BackupFirmForm_BackupFailureCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            // Closes this form as cancelled whether or not the scheduling dialog was shown.
            DialogResult = DialogResult.Cancel;

        }

        /// <summary>
        /// The folder picker's title names the data source server. Choosing a folder replaces the
        /// whole path with that folder plus a freshly generated name, and cancelling leaves the
        /// text unchanged.
        /// </summary>
        private void _btnBrowse_Click(object sender, EventArgs e)
        {
            using (VistaFolderBrowserDialog dlg = new VistaFolderBrowserDialog())
            {
                dlg.Description = StringFormatter.Format(Resources.Strings.BackupFirmForm_BackupDSDB,
                    ServiceManager.CurrentSecurityService.GetDataSourceServerName(ServiceManager.CurrentAuthorization.DataSourceId));

                dlg.UseDescriptionForTitle = true;

                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    this._backupFileNameTextEditor.Text = Path.Combine(dlg.SelectedPath, ProposeFileName());
                }
            }
        }

        /// <summary>
        /// Builds the catalog name, an underscore, a 14-digit yyyyMMddHHmmss timestamp and ".bdf"
        /// in the invariant culture; a catalog named Main gives Main_ followed by the timestamp and
        /// .bdf. Two proposals within the same second produce the same name, which the existence
        /// check in PerformBackup then reports.
        /// </summary>
        private static string ProposeFileName()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}.bdf", ServiceManager.CurrentAuthorization.CatalogName,
 DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }
    }
}
