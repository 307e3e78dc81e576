/*
 * Lets the user save scheduled backup settings through the hosted view. When the saved settings
 * are enabled, it immediately runs a test backup to prove the database server can write to the
 * scheduled backup folder. On OK, the view is saved first; only after a successful save does the
 * test backup run, through DoBackup, to a fixed file under DBBackupUtility.ScheduledBackUpPath. If
 * the test fails with access denied and this machine is the database server, the user may grant
 * the SQL Server service account Modify rights on that folder, and the backup is retried once.
 * Every failure path shows a message and leaves the dialog open, while a save of disabled settings
 * closes it at once.
 */
namespace TelveTro.Practice.Presentation.File
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.License;
    using TelveTro.Common.Log;
    using TelveTro.Practice.AppCommon;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;

    /// <summary>
    /// The form used for scheduling backups.
    /// </summary>
    public class ScheduledBackupFirmForm : JalsaLiaForm
    {
        /// <summary>
        /// View holder.
        /// </summary>
        private ScheduledBackupFirmView _view;

        /// <summary>
        /// Cancel button.
        /// </summary>
        private Button _btnCancel;

        /// <summary>
        /// Ok button.
        /// </summary>
        private Button _btnOk;

        /// <summary>
        /// FLowPanel for controls.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledBackupFirmForm"/> class.
        /// </summary>
        public ScheduledBackupFirmForm()
        {
            // InitializeComponent creates the hosted view with both DataSource and Presenter set
            // to null, so the caller must supply them through View before the OK button is used.
            this.InitializeComponent();
        }

        /// <summary>
        ///  Performs translation.
        /// </summary>
        public override void PerformTranslation()
        {
            // The base translation runs first; the captions below then set this form's own texts.
            base.PerformTranslation();

            this._btnCancel.Text     = Strings.Cancel;
            this._btnOk.Text         = Strings.OK;

            // The captions are set before the sizing lines because the buttons auto-size to their
            // text, so PreferredSize is only correct once all texts are in place.
            Text    = Strings.ScheduledBackupFirmForm_Caption;

            // Set the window to be the exact size of the preferred size
            this.ClientSize = this.PreferredSize;

            // None of the contols can be so small as to look silly, so set the window's min size to its actual size
            this.MinimumSize = this.Size;
        }

        /// <summary>
        /// Overrides Form.OnLoad to set up default button.
        /// </summary>
        /// <param name="e">Passed args from onLoad.</param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event before the default buttons are re-applied.
            base.OnLoad(e);

            // Get form for setting default button action.
            Form wnd = this.FindForm();
            // For a Form, FindForm returns the form itself, so this re-applies the accept and
            // cancel buttons already set in InitializeComponent.
            if (wnd != null)
            {
                wnd.CancelButton = this._btnCancel;
                wnd.AcceptButton = this._btnOk;
            }
        }

        /// <summary>
        /// Gets the view for ScheduledBackupFirmForm.
        /// </summary>
        public ScheduledBackupFirmView View
        {
            // Callers use this to attach the presenter and data source to the view this form
            // hosts.
            get { return this._view; }
        }

        /// <summary>
        /// Cancel button click event. Closes form.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event args.</param>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally; the button's own
            // DialogResult is also Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Do the backup.
        /// </summary>
        private static void DoBackup()
        {
            // The backup runs inside a modal busy indicator. Both callers wrap DoBackup in
            // try/catch to handle a failed backup.
            ThreadTools.CallWithModalBusyIndicator(
                delegate
                {
                    // Setup a new backup using current product service to backup
                    // data source.
                    TelveTro.Common.Security.ISecurityService securityservice = ServiceManager.CurrentSecurityService;
                    // The backup is written with the current authorization string to the fixed
                    // test path, using a description built by
                    // BackupFirmForm.CreateBackupDescription.
                    securityservice.BackupDataService(ServiceManager.CurrentAuthorization.AuthorizationString, GetTestBackupFilePath(), BackupFirmForm.CreateBackupDescription(securityservice));
                },
                null);
        }

        /// <summary>
        /// Test Backup File Path.
        /// </summary>
        /// <returns>The test Backup File Path.</returns>
        private static string GetTestBackupFilePath()
        {
            // The file name is always ScheduledBackupTest.bdf. For example, if ScheduledBackUpPath
            // is C:\Backups, the result is C:\Backups\ScheduledBackupTest.bdf.
            return Path.Combine(DBBackupUtility.ScheduledBackUpPath, TelveTro.Common.StringFormatter.Format("{0}.bdf", "ScheduledBackupTest"));
        }

        /// <summary>
        /// Ok button clicked. Save the model.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">Event args.</param>
        private void _btnOk_Click(object sender, EventArgs e)
        {
            // This outer try catches anything the inner handlers do not, including failures from
            // Save and from the data source cast below. The dialog then stays open.
            try
            {
                // Save the view.
                if (this._view.Save())
                {
                    // A disabled schedule has nothing to test, so the dialog closes with OK right
                    // after saving.
                    if (!this._view.DataSource.Enabled)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // The product name is fetched once here and reused in the permission
                        // request message further down.
                        string productName = TelveTro.Common.BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture);
                        // Tells the user the settings are saved and a test backup will run now.
                        MessageBox.Show(
                            this,
                            StringFormatter.Format(Strings.ScheduledBackupFirmForm_BackupSuccessRunNow, Strings.ScheduledBackupFirmForm_BackupSuccess, productName),
                            Strings.ScheduledBackupFirmForm_Caption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);

                        // Do the Test Backup.
                        try
                        {
                            // First test backup attempt; if it throws, the catch below decides
                            // between the permission path and a plain error.
                            DoBackup();
                            MessageBox.Show(
                                this,
                                Strings.ScheduledBackupFirmForm_BackupSuccess,
                                Strings.ScheduledBackupFirmForm_Caption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                            // OK is set only after the success message, so the dialog closes once
                            // the user dismisses it.
                            this.DialogResult = DialogResult.OK;
                        }
                        catch (Exception backupException)
                        {
                            // Access denied is handled specially. Every other failure goes to the
                            // else branch at the end.
                            if (DBBackupUtility.AccessDenied(backupException))
                            {
                                // When the database server is another machine, folder rights
                                // cannot be changed from here. The user only gets an error, and
                                // the saved settings remain.
                                if (!DBBackupUtility.LocalMachineIsDBServer)
                                {
                                    MessageBox.Show(
                                        this,
                                        Strings.ScheduledBackupFirmForm_SQLPermissionsError,
                                        Strings.ScheduledBackupFirmForm_Caption,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    // Returning without setting DialogResult keeps the dialog
                                    // open.
                                    return;
                                }

                                // Button2 makes No the default, so pressing Enter declines the
                                // permission change.
                                if (MessageBox.Show(
                                        this,
                                        StringFormatter.Format(Strings.ScheduledBackupFirmForm_SQLPermissionsModifyRequest, productName),
                                        Strings.ScheduledBackupFirmForm_Caption,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                {
                                    try
                                    {
                                        // Change acls of directory to allow sqlserver.exe to write to it.
                                        string directoryName = System.IO.Path.GetDirectoryName(GetTestBackupFilePath());
                                        // Modify rights are granted to the SQL Server service
                                        // account on the folder that holds the test file, which is
                                        // ScheduledBackUpPath.
                                        DBBackupUtility.AddDirectorySecurity(directoryName, DBBackupUtility.SQLServerServiceAccount.ToString(), FileSystemRights.Modify, AccessControlType.Allow);
                                    }
                                    catch (Exception changeDirectoryException)
                                    {
                                        // If the rights cannot be changed, the exception is logged
                                        // and its message shown. The method then returns without a
                                        // retry.
                                        Logger.Warning(changeDirectoryException);
                                        MessageBox.Show(
                                            this,
                                            StringFormatter.Format(Strings.ScheduledBackupFirmForm_SQLPermissionsException, changeDirectoryException.Message),
                                            Strings.ScheduledBackupFirmForm_Caption,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                                        return;
                                    }

                                    // Try another backup with changed directory permissions.
                                    try
                                    {
                                        // Single retry after the rights change. There is no
                                        // further loop if it fails.
                                        DoBackup();
                                        MessageBox.Show(
                                            this,
                                            StringFormatter.Format(Strings.ScheduledBackupFirmForm_BackupSuccessAndScheduled, Strings.ScheduledBackupFirmForm_BackupSuccess),
                                            Strings.ScheduledBackupFirmForm_Caption,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                                        // Closing with OK happens only when the retry succeeds.
                                        this.DialogResult = DialogResult.OK;
                                        return;
                                    }
                                    catch (Exception secondBackupException)
                                    {
                                        // A second failure is logged and the user is told the
                                        // permission change did not help. The dialog stays open.
                                        Logger.Warning(secondBackupException);
                                        MessageBox.Show(
                                            this,
                                            Strings.ScheduledBackupFirmForm_SQLPermissionsFailed,
                                            Strings.ScheduledBackupFirmForm_Caption,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                                        return;
                                    }
                                }

                                // Reached when the user answers No: a warning is shown, and the
                                // dialog stays open because DialogResult is never set.
                                MessageBox.Show(
                                    this,
                                    Strings.ScheduledBackupFirmForm_SQLPermissionsWarning,
                                    Strings.ScheduledBackupFirmForm_Caption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            else
                            {
                                // Failures other than access denied are logged and shown with
                                // their message text.
                                Logger.Warning(backupException);
                                MessageBox.Show(
                                    this,
                                    StringFormatter.Format(Strings.ScheduledBackupFirmForm_BackupFailedWithError, backupException.Message),
                                    Strings.ScheduledBackupFirmForm_Caption,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else
                {
                    // Show a modal error of what the problem is.
                    if (this._view.DataSource != null && ((TelveTro.Common.Models.DataRowWrapper)this._view.DataSource).HasErrors())
                    {
                        // After a failed save, the row-level error text from IDataErrorInfo is
                        // shown only when it is non-empty. Otherwise the dialog stays open with no
                        // message.
                        System.ComponentModel.IDataErrorInfo ihv = this._view.DataSource;
                        if (!string.IsNullOrEmpty(ihv.Error))
                        {
                            MessageBox.Show(
                                this,
                                ihv.Error,
                                Strings.ScheduledBackupFirmForm_Caption,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A missing data source gets its own localized text; any other exception shows its
                // own Message.
                string exceptionMessage = exception is DataSourceNotFoundException ? AppCommonStrings.ScheduledBackupFirmForm__DataSourceNotFoundError : exception.Message;
                MessageBox.Show(
                    this,
                    StringFormatter.Format(Strings.ScheduledBackupFirmForm_MiscError, exceptionMessage),
                    Strings.ScheduledBackupFirmForm_Caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Dispose flag.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the base is called. The child controls sit in Controls, which the base Form
            // disposes.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._view = new ScheduledBackupFirmView();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.AutoSize = true;
            this._btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(222, 3);
            this._btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
            this._btnCancel.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _btnOk
            // 
            this._btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOk.AutoSize = true;
            this._btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._btnOk.Location = new System.Drawing.Point(141, 3);
            this._btnOk.MinimumSize = new System.Drawing.Size(75, 23);
            this._btnOk.Name = "_btnOk";
            this._btnOk.Size = new System.Drawing.Size(75, 23);
            this._btnOk.TabIndex = 0;
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._btnCancel);
            this.flowLayoutPanel1.Controls.Add(this._btnOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 171);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(310, 29);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // _view
            // 
            this._view.AutoSize = true;
            this._view.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._view.DataSource = null;
            this._view.Dock = System.Windows.Forms.DockStyle.Fill;
            this._view.Location = new System.Drawing.Point(0, 0);
            this._view.Margin = new System.Windows.Forms.Padding(8);
            this._view.Name = "_view";
            this._view.Padding = new System.Windows.Forms.Padding(8);
            this._view.Presenter = null;
            this._view.Size = new System.Drawing.Size(310, 171);
            this._view.TabIndex = 0;
            // 
            // ScheduledBackupFirmForm
            // 
            this.AcceptButton = this._btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(310, 200);
            this.Controls.Add(this._view);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduledBackupFirmForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._view, 0);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
