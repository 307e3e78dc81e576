/*
 * Runs the interactive firm logon dialog and the static logon flow around it. Logon loads the firm
 * list once. It tries a one-click logon with remembered credentials, and if that yields nothing it
 * shows this modal form. On OK it applies the concurrent-user license check, builds the data
 * service and saves what to remember for the next start. Inside the form, _firmInfo is shared:
 * Initialize binds it, FirmDropDownList_ValueChanged swaps the staff and password controls for the
 * active firm, and OKButton_Click performs the login and sets AuthorizationToken. Logon reads
 * AuthorizationToken after ShowDialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Model;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.Common.Schema;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Server;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports;
using TelveTro.Common.Security;
using JetBrainsAnnotations = JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.OpenFirm
{
    /// <summary>
    /// Form that allows the user to select a firm and enter authentication 
    /// information for applications to log in.
    /// </summary>
    public sealed class OpenFirmForm : JalsaLiaForm, TelveTro.Common.Settings.IUserPreferencesHandler
    {
        /// <summary>
        /// Top of the remember-logon check box as placed by the designer.
        /// FirmDropDownList_ValueChanged restores it when the password row is shown and otherwise
        /// moves the box up to the password editor's top.
        /// </summary>
        private readonly int _defaultRememberLoginTop;
        private readonly System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the "Firm_List" and "User_List" tables. Initialize sets it,
        /// FirmDropDownList_ValueChanged filters its users by the selected firm's key, and the OK
        /// and change-password handlers look firm rows up in it by name.
        /// </summary>
        private System.Data.DataSet _firmInfo;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _staffIdUltraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _passwordUltraTextEditor;
        private TelveTro.Common.Controls.CaptionLabel _applicationVersionLabel;
        private TelveTro.Common.Controls.CaptionLabel _openFirmLabel;
        private TelveTro.Common.Controls.CaptionLabel _passwordLabel;
        private TelveTro.Common.Controls.CaptionLabel _staffIdLabel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _firmDropDownList;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _rememberLogonUltraCheckEditor;
        private System.Windows.Forms.Button _changePasswordButton;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _staffDropDownList;
        /// <summary>
        /// Set in Dispose's finally block; once set, PerformTranslation and HandleUserPreferences
        /// throw ObjectDisposedException.
        /// </summary>
        private bool _disposed;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel2;
        private System.Windows.Forms.PictureBox _bkImage;

        /// <summary>
        /// WarnUserOnEmailAddressMismatch compares this with the email found for a newly remembered
        /// user; a null or empty value suppresses the warning.
        /// </summary>
        public static string LastUserEmailAuthorized { get; set; }
        public static string AuthorizedUserFirstName { get; set; }
        public static string AuthorizedUserLastName { get; set; }

        /// <summary>
        /// Lifetime requested for the login ticket that RememberLogon issues when the user asks to
        /// be remembered.
        /// </summary>
        private static readonly TimeSpan LoginTicketLifetime = TimeSpan.FromDays(120d);

        /// <summary>
        /// Takes a lock on the form, disposes the container and unhooks every handler wired in
        /// InitializeComponent. Base disposal and the _disposed flag sit in finally, so both happen
        /// even if unhooking throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            lock (this) {
                try {
                    if (disposing) {
                        if (components != null) {
                            components.Dispose();
                        }

                        this._staffIdUltraTextEditor.ValueChanged -= this._staffIDUltraTextEditor_ValueChanged;
                        this._okButton.Click -= this.OKButton_Click;
                        this.VisibleChanged -= this.OpenFirm_VisibleChanged;
                        this._changePasswordButton.Click -= this._changePasswordButton_Click;
                        this._staffDropDownList.ValueChanged -= this._staffDropDownList_ValueChanged;
                        this._staffDropDownList.InitializeLayout -= this.StaffDropDownList_InitializeLayout;
                        this._firmDropDownList.ValueChanged -= this.FirmDropDownList_ValueChanged;
                        this._firmDropDownList.InitializeLayout -= this.FirmDropDownList_InitializeLayout;
                    }
                } finally {
                    base.Dispose(disposing);
                    this._disposed = true;
                }
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent() {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this._rememberLogonUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._staffIdUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._passwordUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._applicationVersionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._openFirmLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._passwordLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffIdLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._firmDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._staffDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._changePasswordButton = new System.Windows.Forms.Button();
            this._bkImage = new System.Windows.Forms.PictureBox();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._rememberLogonUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffIdUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._firmDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bkImage)).BeginInit();
            this._bkImage.SuspendLayout();
            this._tableLayoutPanel1.SuspendLayout();
            this._flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _rememberLogonUltraCheckEditor
            // 
            this._rememberLogonUltraCheckEditor.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left));
            appearance1.FontData.Name = "Tahoma";
            appearance1.FontData.SizeInPoints = 8.25F;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Top";
            this._rememberLogonUltraCheckEditor.Appearance = appearance1;
            this._rememberLogonUltraCheckEditor.AutoSize = true;
            this._rememberLogonUltraCheckEditor.BackColor = System.Drawing.Color.Transparent;
            this._rememberLogonUltraCheckEditor.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this._rememberLogonUltraCheckEditor.Location = new System.Drawing.Point(101, 99);
            this._rememberLogonUltraCheckEditor.Name = "_rememberLogonUltraCheckEditor";
            this._rememberLogonUltraCheckEditor.Size = new System.Drawing.Size(192, 33);
            this._rememberLogonUltraCheckEditor.TabIndex = 7;
            // 
            // _staffIdUltraTextEditor
            // 
            appearance2.FontData.Name = "Tahoma";
            appearance2.FontData.SizeInPoints = 8.25F;
            this._staffIdUltraTextEditor.Appearance = appearance2;
            this._staffIdUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._staffIdUltraTextEditor.Location = new System.Drawing.Point(13, 269);
            this._staffIdUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._staffIdUltraTextEditor.Name = "_staffIdUltraTextEditor";
            this._staffIdUltraTextEditor.Size = new System.Drawing.Size(241, 22);
            this._staffIdUltraTextEditor.TabIndex = 4;
            this._staffIdUltraTextEditor.Visible = false;
            this._staffIdUltraTextEditor.ValueChanged += new System.EventHandler(this._staffIDUltraTextEditor_ValueChanged);
            // 
            // _passwordUltraTextEditor
            // 
            this._passwordUltraTextEditor.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left));
            appearance3.FontData.Name = "Tahoma";
            appearance3.FontData.SizeInPoints = 8.25F;
            this._passwordUltraTextEditor.Appearance = appearance3;
            this._passwordUltraTextEditor.Location = new System.Drawing.Point(101, 71);
            this._passwordUltraTextEditor.Name = "_passwordUltraTextEditor";
            this._passwordUltraTextEditor.PasswordChar = '*';
            this._passwordUltraTextEditor.Size = new System.Drawing.Size(241, 22);
            this._passwordUltraTextEditor.TabIndex = 6;
            // 
            // _applicationVersionLabel
            // 
            this._applicationVersionLabel.AddColon = false;
            this._applicationVersionLabel.BackColor = System.Drawing.Color.Transparent;
            this._applicationVersionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._applicationVersionLabel.Location = new System.Drawing.Point(7, 293);
            this._applicationVersionLabel.Name = "_applicationVersionLabel";
            this._applicationVersionLabel.Size = new System.Drawing.Size(213, 16);
            this._applicationVersionLabel.TabIndex = 0;
            this._applicationVersionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _openFirmLabel
            // 
            this._openFirmLabel.AutoSize = true;
            this._openFirmLabel.BackColor = System.Drawing.Color.Transparent;
            this._openFirmLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._openFirmLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._openFirmLabel.Location = new System.Drawing.Point(3, 3);
            this._openFirmLabel.Margin = new System.Windows.Forms.Padding(3);
            this._openFirmLabel.Name = "_openFirmLabel";
            this._openFirmLabel.Size = new System.Drawing.Size(84, 28);
            this._openFirmLabel.TabIndex = 0;
            // 
            // _passwordLabel
            // 
            this._passwordLabel.AutoSize = true;
            this._passwordLabel.BackColor = System.Drawing.Color.Transparent;
            this._passwordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._passwordLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._passwordLabel.Location = new System.Drawing.Point(3, 71);
            this._passwordLabel.Margin = new System.Windows.Forms.Padding(3);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.Size = new System.Drawing.Size(84, 22);
            this._passwordLabel.TabIndex = 5;
            // 
            // _staffIdLabel
            // 
            this._staffIdLabel.AutoSize = true;
            this._staffIdLabel.BackColor = System.Drawing.Color.Transparent;
            this._staffIdLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffIdLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._staffIdLabel.Location = new System.Drawing.Point(3, 37);
            this._staffIdLabel.Margin = new System.Windows.Forms.Padding(3);
            this._staffIdLabel.Name = "_staffIdLabel";
            this._staffIdLabel.Size = new System.Drawing.Size(84, 28);
            this._staffIdLabel.TabIndex = 2;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            // 
            // _firmDropDownList
            // 
            this._firmDropDownList.AllowShrinkingList = false;
            this._firmDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._firmDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            this._firmDropDownList.Location = new System.Drawing.Point(101, 6);
            this._firmDropDownList.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._firmDropDownList.MinimumSize = new System.Drawing.Size(175, 0);
            this._firmDropDownList.Name = "_firmDropDownList";
            this._firmDropDownList.Size = new System.Drawing.Size(241, 22);
            this._firmDropDownList.TabIndex = 1;
            this._firmDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.FirmDropDownList_InitializeLayout);
            this._firmDropDownList.ValueChanged += new System.EventHandler(this.FirmDropDownList_ValueChanged);
            // 
            // _staffDropDownList
            // 
            this._staffDropDownList.AllowShrinkingList = false;
            this._staffDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._staffDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            this._staffDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            this._staffDropDownList.Location = new System.Drawing.Point(13, 265);
            this._staffDropDownList.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._staffDropDownList.Name = "_staffDropDownList";
            this._staffDropDownList.Size = new System.Drawing.Size(241, 22);
            this._staffDropDownList.TabIndex = 3;
            this._staffDropDownList.Visible = false;
            this._staffDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.StaffDropDownList_InitializeLayout);
            this._staffDropDownList.ValueChanged += new System.EventHandler(this._staffDropDownList_ValueChanged);
            // 
            // _changePasswordButton
            // 
            this._changePasswordButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._changePasswordButton.AutoSize = true;
            this._changePasswordButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._changePasswordButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._changePasswordButton.Location = new System.Drawing.Point(6, 321);
            this._changePasswordButton.MinimumSize = new System.Drawing.Size(120, 23);
            this._changePasswordButton.Name = "_changePasswordButton";
            this._changePasswordButton.Size = new System.Drawing.Size(120, 23);
            this._changePasswordButton.TabIndex = 2;
            this._changePasswordButton.Click += new System.EventHandler(this._changePasswordButton_Click);
            // 
            // _bkImage
            // 
            this._bkImage.Controls.Add(this._applicationVersionLabel);
            this._bkImage.Location = new System.Drawing.Point(1, 1);
            this._bkImage.Name = "_bkImage";
            this._bkImage.Size = new System.Drawing.Size(497, 314);
            this._bkImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._bkImage.TabIndex = 5;
            this._bkImage.TabStop = false;
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this._tableLayoutPanel1.ColumnCount = 3;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Controls.Add(this._rememberLogonUltraCheckEditor, 2, 3);
            this._tableLayoutPanel1.Controls.Add(this._passwordUltraTextEditor, 2, 2);
            this._tableLayoutPanel1.Controls.Add(this._passwordLabel, 0, 2);
            this._tableLayoutPanel1.Controls.Add(this._staffIdLabel, 0, 1);
            this._tableLayoutPanel1.Controls.Add(this._firmDropDownList, 2, 0);
            this._tableLayoutPanel1.Controls.Add(this._openFirmLabel, 0, 0);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(41, 128);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 4;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(448, 135);
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // _flowLayoutPanel2
            // 
            this._flowLayoutPanel2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._flowLayoutPanel2.AutoSize = true;
            this._flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel2.Controls.Add(this._cancelButton);
            this._flowLayoutPanel2.Controls.Add(this._okButton);
            this._flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel2.Location = new System.Drawing.Point(330, 318);
            this._flowLayoutPanel2.Name = "_flowLayoutPanel2";
            this._flowLayoutPanel2.Size = new System.Drawing.Size(162, 29);
            this._flowLayoutPanel2.TabIndex = 1;
            // 
            // OpenFirmForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(499, 352);
            this.Controls.Add(this._staffIdUltraTextEditor);
            this.Controls.Add(this._tableLayoutPanel1);
            this.Controls.Add(this._flowLayoutPanel2);
            this.Controls.Add(this._changePasswordButton);
            this.Controls.Add(this._bkImage);
            this.Controls.Add(this._staffDropDownList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenFirmForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.VisibleChanged += new System.EventHandler(this.OpenFirm_VisibleChanged);
            this.Controls.SetChildIndex(this._staffDropDownList, 0);
            this.Controls.SetChildIndex(this._bkImage, 0);
            this.Controls.SetChildIndex(this._changePasswordButton, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanel2, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._staffIdUltraTextEditor, 0);
            ((System.ComponentModel.ISupportInitialize)(this._rememberLogonUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffIdUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._firmDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bkImage)).EndInit();
            this._bkImage.ResumeLayout(false);
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            this._flowLayoutPanel2.ResumeLayout(false);
            this._flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Private constructor; instances are created by Logon.
        /// </summary>
        private OpenFirmForm() {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            // Replaces the '*' mask set in InitializeComponent, so it has to come after that call
            // or the designer value would win.
            this._passwordUltraTextEditor.PasswordChar = Convert.ToChar(9679); /* bullet character */
            // Read right after layout, before any ValueChanged handler has moved the check box, so
            // it records the designer position.
            this._defaultRememberLoginTop = this._rememberLogonUltraCheckEditor.Top;
        }

        protected override bool EnterAsTab => false;

        /// <summary>
        /// Loads the localized background image and fills the version label. If no data set was
        /// supplied through Initialize, it fetches one here; otherwise it re-runs the firm
        /// ValueChanged handler so the staff and password controls match the row Initialize
        /// activated.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            object logoImage = ImageManager.GetObject("OpenFirmBackground", Formatter.CurrentUICulture);
            this._bkImage.Image = (Bitmap)logoImage;
            this._bkImage.Controls["_applicationVersionLabel"].Text = TelveTro.Common.StringFormatter.Format(PresentationStrings.OpenFirmForm_ProductVersionLabelText, Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf(".", StringComparison.Ordinal)));

            //Initialize the Component with the FirmInfo fetched from the Firm Dialog
            if (this._firmInfo == null) {
                this.Initialize(GetAllFirmInfo());
            } else {
                this.FirmDropDownList_ValueChanged(this._firmDropDownList, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The form has FormBorderStyle.None, so it draws its own 1-pixel border; Width - 1 and
        /// Height - 1 keep the right and bottom edges inside the drawable area.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            //draw a gray border around the form
            e.Graphics.DrawRectangle(Pens.DarkGray, 0, 0, this.Width - 1, Height - 1);
        }

        /// <summary>
        /// Gets the authorization token associated with the logon.
        /// This can be used to create and ICommonDataService with which to access the database.
        /// </summary>
        AuthorizationToken AuthorizationToken { get; set; }

        /// <summary>
        /// Reads whichever staff control the active firm uses: the drop-down when firm security is
        /// off, and the typed staff id when it is on. Login, password change and the
        /// change-password dialog all take the user from here.
        /// </summary>
        string UserName {
            get {
                //Session Username
                var userIdString = this._staffDropDownList.Visible ? this._staffDropDownList.Text
                    : this._staffIdUltraTextEditor.Text;
                return userIdString;
            }
        }

        /// <summary>
        /// Allow the user to login interactively.
        /// </summary>
        /// <param name="allowImplicitLogon">Allow one-click logon using previous logon info.</param>
        /// <param name="owner">The window that owns the modal login dialog.</param>
        /// <returns>Returns a Tuple with a new data service and the firm name or null if the user cancels the logon.</returns>
        public static Tuple<AsyncDataService, string> Logon(
            bool allowImplicitLogon, IWin32Window owner) {
            // Fetched once and handed both to the implicit logon and to the dialog, so both see
            // the same merged list and renumbered keys.
            DataSet firmInfo = GetAllFirmInfo();
            // An empty firm list means no dialog is shown at all: the error is logged and shown,
            // and the caller gets null.
            if (firmInfo.Tables["Firm_List"].Rows.Count <= 0) {
                Logger.Warning("Database server found, but no databases were available. Reinstall Practice CS to install the demo database.");
                string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);
                MessageBox.Show(
                    owner,
                    TelveTro.Common.StringFormatter.Format(PresentationStrings.OpenFirmForm_NoDatabasesFoundErrorPrompt, productName),
                    productName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return null;
            }

            // One-click logon is tried first; a null result from it falls through to the
            // interactive dialog.
            if (allowImplicitLogon) {
                Tuple<AsyncDataService, string> dataService = LogonImplicitly(owner, firmInfo);
                if (dataService != null) {
                    return dataService;
                }
            }

            // Control values are read inside the using block because the form is disposed when it
            // ends.
            using (var openFirmForm = new OpenFirmForm()) {
                openFirmForm.Initialize(firmInfo);
                DialogResult result = openFirmForm.ShowDialog(owner);
                // Any result other than OK, including the Cancel that OpenFirm_VisibleChanged sets
                // when the form is hidden, makes Logon return null.
                if (result != DialogResult.OK) {
                    return null;
                }

                // Runs before the data service is created because it can log out and terminate the
                // process when the license seat limit is hit.
                EnforceLicensingConstraints(owner, openFirmForm.AuthorizationToken);
                AsyncDataService newDataService = CreateDataService(openFirmForm.AuthorizationToken);

                // This is the drop-down text, which for firms from the second query includes the
                // remote-entry tag; it is the same key that FirmLogonSettingsCollection is looked
                // up with.
                string firmName = openFirmForm._firmDropDownList.Text;
                bool rememberCredentials = openFirmForm._rememberLogonUltraCheckEditor.Checked;
                // The last firm and user are saved whether or not the box is checked; a login
                // ticket is issued only when it is checked.
                RememberLogon(owner, rememberCredentials, newDataService, firmName, openFirmForm.AuthorizationToken);

                return Tuple.Create(newDataService, firmName);
            }
        }

        /// <summary>
        /// Returns null without prompting when there is no last firm name, when that firm is no
        /// longer in the list, or when the firm has no saved logon settings. Any failure after that
        /// leaves the stored ticket cleared before returning null.
        /// </summary>
        static Tuple<AsyncDataService, string> LogonImplicitly(
            IWin32Window owner, DataSet firmInfo) {
            var firmName = ClientSettings.Instance.LogonSettings.LastFirmName;
            if (string.IsNullOrEmpty(firmName)) {
                return null;
            }

            // Matching is ordinal and case-sensitive, so a renamed firm or a changed tag no longer
            // matches and the dialog is used instead.
            DataRow firmRow = FindFirmRowByName(firmInfo, firmName);
            if (firmRow == null) {
                Logger.Error($"LogonImplicitly: No firmRow found for '{firmName}'");
                return null;
            }
            var logonSettings = ClientSettings.Instance.LogonSettings.FirmLogonSettingsCollection[firmName];
            if (logonSettings == null) {
                return null;
            }

            try {
                // Error messages are already shown to the user inside this call; a null token only
                // means no logon took place.
                AuthorizationToken authToken = LogonAndReportErrorsUsingRememberedCredentials(owner, firmRow, logonSettings);
                if (authToken != null) {
                    EnforceLicensingConstraints(owner, authToken);
                    AsyncDataService newDataService = CreateDataService(authToken);

                    firmName = firmRow.Field<string>("firm_name");
                    // Passes true so a fresh ticket is issued and saved in place of the one just
                    // redeemed.
                    RememberLogon(owner, true, newDataService, firmName, authToken);
                    return Tuple.Create(newDataService, firmName);
                }
            } catch (Exception exception) {
                Logger.Error($"LogonImplicitly: Failed with exception : {exception}");
                Logger.Error(exception);
            }

            // Reached on any failure: it stores the firm's last user with a null ticket and email
            // so the dialog prefills the user, and the stale ticket is not redeemed again.
            ClientSettings.Instance.SaveLastFirmLogin(firmName, logonSettings.LastUser, null, null);

            return null;
        }

        /// <summary>
        /// When remembering, it asks the server for a ticket valid for LoginTicketLifetime. The
        /// staff email is looked up only if a ticket came back, then firm, user, ticket and email
        /// are saved and the email is checked against LastUserEmailAuthorized. Otherwise only the
        /// firm and staff id are saved.
        /// </summary>
        static void RememberLogon(IWin32Window owner, bool rememberCredentials, TelveTro.Common.DataService.ICommonDataService newDataService, string firmName,
            AuthorizationToken authToken) {
            string userId = authToken.StaffId;
            if (rememberCredentials) {
                LoginTicket loginTicket = ServiceManager.CurrentSecurityService.IssueLoginTicket(authToken.AuthorizationString, LoginTicketLifetime);
                string userEmail = loginTicket == null ? null : GetUserEmail(newDataService, userId);
                ClientSettings.Instance.SaveLastLogin(firmName, userId, loginTicket, userEmail);
                WarnUserOnEmailAddressMismatch(owner, authToken.StaffId, userEmail);
            } else {
                ClientSettings.Instance.SaveLastLogin(firmName, authToken.StaffId, null, null);
            }
        }

        /// <summary>
        /// Cancel the persistent login ticket in the server and remove remembered credentials.
        /// </summary>
        /// <param name="firmName">The firm whose remembered credentials are forgotten.</param>
        public static void ForgetLastFirmLoginCredentials(string firmName) {
            // Nothing happens when no ticket is stored for the firm. Otherwise the ticket is
            // cancelled on the server if the firm is still listed, since that call needs its data
            // source and catalog. The ticket and email are then cleared locally even when the firm
            // row was not found.
            ClientSettings.Instance.GetLastFirmLogin(firmName, out string userName, out LoginTicket loginTicket, out string userEmail);
            if (loginTicket == null) {
                return;
            }

            DataSet firmInfo = GetAllFirmInfo();
            DataRow firmRow = FindFirmRowByName(firmInfo, firmName);
            if (firmRow != null) {
                ServiceManager.CurrentSecurityService.CancelLoginTicket(
                    firmRow.Field<int>("data_source_ID"),
                    firmRow.Field<string>("catalog_name"),
                    loginTicket);
            }
            ClientSettings.Instance.SaveLastFirmLogin(firmName, userName, null, null);
        }

        /// <summary>
        /// Performs translation to the language specified by Formatter.CurrentUICulture
        /// </summary>
        public override void PerformTranslation() {
            if (this._disposed) {
                throw new ObjectDisposedException(this.Name);
            }

            this._rememberLogonUltraCheckEditor.Text = PresentationStrings.OpenFirmForm_RememberLogonUltraCheckEditorText;
            this._openFirmLabel.Text = PresentationStrings.OpenFirmForm_OpenFirmLabelText;
            this._passwordLabel.Text = PresentationStrings.OpenFirmForm_PasswordLabelText;
            this._staffIdLabel.Text = PresentationStrings.OpenFirmForm_StaffIDTextLabel;
            this._okButton.Text = PresentationStrings.OpenFirmForm_OkButtonText;
            this._cancelButton.Text = PresentationStrings.OpenFirmForm_CancelButtonText;
            this._changePasswordButton.Text = PresentationStrings.OpenFirmForm_ChangePasswordButtonText;
            this.Text = PresentationStrings.OpenFirmForm_OpenFirmLabelText;
        }

        /// <summary>
        /// Applies the user preferences to the controls of the form
        /// </summary>
        public void HandleUserPreferences() {
            if (this._disposed) {
                throw new ObjectDisposedException(this.Name);
            }

            base.HandleUserPreferences();

            // Both drop-downs follow the same alternate-row-color preference.
            this._firmDropDownList.UseAlternateRowColor = TelveTro.PracticeSchema.Settings.UserPreferences.Instance.UseAlternateRowColor;
            this._staffDropDownList.UseAlternateRowColor = TelveTro.PracticeSchema.Settings.UserPreferences.Instance.UseAlternateRowColor;
        }

        /// <summary>
        /// Binds the firm list to the passed in data set
        /// </summary>
        /// <param name="firmInfo">data set containing info of each firm</param>
        void Initialize(DataSet firmInfo) {
            // Keeps the data set for later handlers and binds the firm drop-down only when the
            // firm list has rows. An empty list leaves no active row, so SetButtonsEnabled keeps
            // OK disabled. The firm whose name exactly matches the last used firm is activated, or
            // the first row when none matches or no name is saved.
            this._firmInfo = firmInfo;

            if (this._firmInfo.Tables["Firm_List"].Rows.Count > 0) {
                this._firmDropDownList.DataMember = "Firm_List";
                this._firmDropDownList.DataSource = this._firmInfo;
                this._firmDropDownList.DisplayMember = "firm_name";
                this._firmDropDownList.ValueMember = "firm_list_KEY";

                // Shows the firm names in ascending order.
                this._firmDropDownList.DisplayLayout.Bands[0].Columns[this._firmDropDownList.DisplayMember].
                    SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Ascending;
                var lastFirmName = ClientSettings.Instance.LogonSettings.LastFirmName;
                var row = this._firmDropDownList.Rows.FirstOrDefault(r=> r.Cells["firm_name"].Text == lastFirmName)
                    ?? this._firmDropDownList.Rows[0];
                // Activating the row sets the ActiveRow that the ValueChanged handler and OK click
                // read.
                row.Activate();
            }
        }

        /// <summary>
        /// Opens the change-password dialog for the current UserName with the firm's data source,
        /// firm id and catalog. It returns the new password on OK and null on any other result.
        /// </summary>
        string GetNewPasswordFromUser(bool mustChangePassword, DataRow firmRow) {
            using (var changePasswordForm = new ChangePasswordForm((int)firmRow["data_source_ID"],
                  (int)firmRow["ZENLELIX_firm_ID"], (string)firmRow["catalog_name"], this.UserName, mustChangePassword)) {
                DialogResult dialogResult = changePasswordForm.ShowDialog(this);
                return dialogResult == DialogResult.OK ? changePasswordForm.NewPassword : null;
            }
        }

        /// <summary>
        /// Gets all the firm information, including the remote entry firms
        /// </summary>
        /// <returns>The merged firm information</returns>
        static DataSet GetAllFirmInfo() {
            // Queries two firm sets, one with "CSP" and one with "CSPD", and folds the second into
            // the first. Rows in the second set get new negative keys and a tag after their names;
            // rows with a particular version string are dropped along with their users.
            ILicenseService licenseService  = PracticeLicenseService.LicenseServiceInstance;
            DataSet firmInfo                = ServiceManager.CurrentSecurityService.GetFirmInfo("CSP", licenseService.GetFirmIds());

            var starting_firm_list_key = -1;
            var firmDemoInfo            = ServiceManager.CurrentSecurityService.GetFirmInfo("CSPD", licenseService.GetFirmIds());
            // Starts the second set's keys at -(count + 1): with 3 rows in the first set the kept
            // rows get -4, -5, -6 and so on.
            starting_firm_list_key = starting_firm_list_key * firmInfo.Tables["Firm_List"].Rows.Count - 1;

            // Turning constraints off and clearing ReadOnly lets the key column be rewritten while
            // user rows still point at the old key.
            firmDemoInfo.EnforceConstraints = false;
            var firm_list               = firmDemoInfo.Tables["Firm_List"];
            firm_list.Columns["firm_list_KEY"].ReadOnly = false;
            foreach (DataRow firmRow in firm_list.Rows) {
                var firm_list_key = (int)firmRow["firm_list_KEY"];
                // User rows are selected by the old key before the firm key is rewritten, since
                // after the rewrite this lookup would find none.
                DataRow[] userRows = firmDemoInfo.Tables["User_List"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", UserListEntity.FirmListKey, firm_list_key));
                // Firm rows whose current_version equals this literal are deleted together with
                // their users instead of being renumbered.
                bool deletedSchema = (string)firmRow["current_version"] == "9999.99.100";
                if (deletedSchema) {
                    // delete from both.
                    firmRow.Delete();
                    foreach (DataRow usrRow in userRows) {
                        usrRow.Delete();
                    }
                } else {
                    // The firm row and its users get the same new key, so the staff filter in
                    // FirmDropDownList_ValueChanged still pairs them.
                    firmRow["firm_list_KEY"] = starting_firm_list_key;
                    foreach (DataRow usrRow in userRows) {
                        usrRow[(string)UserListEntity.FirmListKey] = starting_firm_list_key;
                    }
                    
                    // The tagged name is what the drop-down shows and what FindFirmRowByName and
                    // the remembered logon settings are keyed on.
                    firmRow["firm_name"] = firmRow.Field<string>("firm_name") + " " + PresentationStrings.OpenFirmForm_RemoteEntryFirmTag;
                    starting_firm_list_key--;
                }
            }
            // Commits the edits so deleted rows are removed before the merge and the surviving
            // rows carry only their new values.
            firmDemoInfo.AcceptChanges();
            firmInfo.Merge(firmDemoInfo);
            
            return firmInfo;
        }

        /// <summary>
        /// Returns the first Firm_List row whose firm_name equals firmName under an ordinal,
        /// case-sensitive comparison, or null when none does. With duplicate names the first row
        /// wins.
        /// </summary>
        static DataRow FindFirmRowByName(DataSet firmInfo, string firmName) {
            DataRow firmRow = firmInfo.Tables["Firm_List"].AsEnumerable().FirstOrDefault(
                row => string.Compare(row.Field<String>("firm_name"), firmName, StringComparison.Ordinal) == 0);
            return firmRow;
        }

        /// <summary>
        /// With no active firm, all three controls are disabled. With security on, OK needs a
        /// non-empty staff id. With security off, either a staff id or a firm text is enough.
        /// Change Password is enabled only when security is on. Example: security on and an empty
        /// staff id leaves OK, Change Password and the check box all disabled.
        /// </summary>
        void SetButtonsEnabled() {
            bool allEnabled = false;
            var securityRequired = false;
            if (this._firmDropDownList.ActiveRow != null) {
                securityRequired = Convert.ToBoolean(
                    this._firmDropDownList.ActiveRow.Cells["security_enabled"].Value, Formatter.CurrentCulture);
                if (securityRequired) {
                    allEnabled = this._staffIdUltraTextEditor.Text.Length > 0;
                } else {
                    allEnabled = this._staffIdUltraTextEditor.Text.Length > 0 || this._firmDropDownList.Text.Length > 0;
                }
            }

            this._okButton.Enabled = allEnabled;
            this._changePasswordButton.Enabled = allEnabled && securityRequired;
            this._rememberLogonUltraCheckEditor.Enabled = allEnabled;
        }

        /// <summary>
        /// The license is read first, then the check is skipped for a null token or a seat limit of
        /// zero. Otherwise it counts open sessions from other hosts against the limit. At the limit
        /// it asks whether to end enough of them. Declining, or any failure while ending them, logs
        /// this session out and terminates the whole process.
        /// </summary>
        static void EnforceLicensingConstraints(IWin32Window owner, AuthorizationToken newAuthToken) {
            ISecurityService securityService = ServiceManager.CurrentSecurityService;

            TelveTro.Common.License.CommonLicenseData license = PracticeLicenseService.LicenseServiceInstance.GetLicense();

            if (newAuthToken == null) {
                return;
            }

            int simUsersAllowed = license.UsersAllowed;
            if (simUsersAllowed == 0) {
                return;
            }

            DataSet openSessions = securityService.GetOpenSessions(newAuthToken.AuthorizationString);

            DataTable userSessionTable = openSessions.Tables["User_Session"];
            if (userSessionTable == null) {
                return;
            }

            string filterExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                "user_session_guid", newAuthToken.UserSessionGuid);
            DataRow[] newUserRows = userSessionTable.Select(filterExpression);
            // If this session's own row is not found, an empty filter selects every open session,
            // so all of them count.
            if (newUserRows.Length == 0) {
                filterExpression = string.Empty;
            } else {
                // Sessions from the new session's own host are left out, so only sessions on other
                // machines are counted.
                filterExpression = string.Format(
                    new DataSetExpressionFormatter(), "{0:@} <> {1}", "host_name",
                    newUserRows[0]["host_name"]);
            }
            DataRow[] activeUserRows = userSessionTable.Select(filterExpression);
            // Example: a limit of 2 and 2 sessions on other hosts reaches the limit and shows the
            // prompt; 1 such session returns at once.
            if (activeUserRows.Length < simUsersAllowed) {
                return;
            }

            string message = TelveTro.Common.StringFormatter.Format(
                PresentationStrings.OpenFirmForm_SingleUserLicenseLoggedInAlreadyPrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                activeUserRows[0].Field<string>("host_name"),
                BrandManager.GetString("SalesRepPhone", Formatter.CurrentUICulture));
            DialogResult result =
                MessageBox.Show(owner, message, PresentationStrings.OpenFirmForm_SingleUserLicenseLoggedInAlreadyPromptTitle, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes) {
                bool problem = false;
                try {
                    // Ends just enough sessions to make room for this one, in table order: with 3
                    // other-host sessions and a limit of 2, killRows is 2, leaving 1 plus the new
                    // session.
                    int killRows = activeUserRows.Length - simUsersAllowed + 1;
                    foreach (DataRow activeRow in activeUserRows) {
                        if (!securityService.KillUserSession(
                                newAuthToken.AuthorizationString, (Guid)activeRow["user_session_guid"])) {
                            problem = true;
                            break;
                        }
                        killRows--;
                        if (killRows <= 0) {
                            break;
                        }
                    }
                } catch (Exception) {
                    problem = true;
                }
                if (problem) {
                    MessageBox.Show(owner, PresentationStrings.OpenFirmForm_SingleUserLicenseLoggedInAlready_LogOffFailedPrompt, PresentationStrings.OpenFirmForm_SingleUserLicenseLoggedInAlreadyPromptTitle);
                    securityService.Logout(newAuthToken.AuthorizationString);
                    // The process ends here, so Logon never receives a return from this path.
                    Process.GetCurrentProcess().Kill();
                }
            } else {
                securityService.Logout(newAuthToken.AuthorizationString);
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// A stored ticket is tried first; a protected password is used only when there is no
        /// ticket; with neither, null is returned without any message. A token that requires a
        /// password change on a secured firm is logged out and null returned, so the caller falls
        /// back to a typed password.
        /// </summary>
        static AuthorizationToken LogonAndReportErrorsUsingRememberedCredentials(IWin32Window owner, DataRow firmRow, FirmLogonSettings logonSettings) {
            int dataSourceId = firmRow.Field<int>("data_source_ID");
            string catalogName = firmRow.Field<string>("catalog_name");
            string userName = logonSettings.LastUser;
            AuthorizationToken authToken = null;
            if (logonSettings.LoginTicket != null) {
                authToken = RunLogonAndReportErrors(owner, firmRow, () =>
                    ServiceManager.CurrentSecurityService.RedeemLoginTicket(dataSourceId, catalogName, userName, logonSettings.LoginTicket));
                if (authToken == null) {
                    Logger.Error($"LogonAndReportErrorsUsingRememberedCredentials: RedeemLoginTicket failed");
                }
            } else if (logonSettings.ProtectedPassword != null) {
                authToken = LogonAndReportErrors(owner, firmRow, userName, logonSettings.ProtectedPassword.ToUnprotectedString());
                if (authToken == null) {
                    Logger.Error($"LogonAndReportErrorsUsingRememberedCredentials: logonSettings.ProtectedPassword.ToUnprotectedString failed");
                }
            }

            if (authToken == null || !authToken.SecurityEnabled || !authToken.MustChangePassword) {
                return authToken;
            }

            ServiceManager.CurrentSecurityService.Logout(authToken.AuthorizationString);
            return null;
        }

        /// <summary>
        /// Logs in with the firm row's data source, firm id and catalog. The language provider
        /// reads the current UI culture when it is called, not when the provider is created.
        /// </summary>
        static AuthorizationToken LogonAndReportErrors(IWin32Window owner, DataRow firmRow,
            string userName, string password) {
            int dataSourceId = firmRow.Field<int>("data_source_ID");
            int firmId = firmRow.Field<int>("ZENLELIX_firm_ID");
            string catalogName = firmRow.Field<string>("catalog_name");
            var authToken = RunLogonAndReportErrors(owner, firmRow, () => ServiceManager.CurrentSecurityService.Login(dataSourceId, firmId, catalogName, userName, password,
                new LanguageProvider(() => Formatter.CurrentUICulture), Formatter.CurrentCulture));
            if (authToken == null) {
                Logger.Error($"LogonAndReportErrors: Login failed");
            }
            return authToken;
        }

        /// <summary>
        /// Checks the database status first, which can prompt and return null without further
        /// messages. It shows a wait cursor around the logon call and restores it in finally, even
        /// for exceptions that are not caught here. A non-null string is wrapped in an
        /// AuthorizationToken.
        /// </summary>
        static AuthorizationToken RunLogonAndReportErrors(IWin32Window owner, DataRow firmRow, Func<string> logonFunc) {
            try {
                if (!CheckDatabaseStatusAndUserResponse(owner, firmRow)) {
                    return null;
                }
                Cursor.Current = Cursors.WaitCursor;
                string authToken = logonFunc();
                if (authToken != null) {
                    return new AuthorizationToken(authToken);
                }
            } catch (LoginFailedException exception) {
                Logger.Error(exception);
                string message = exception.GetTranslatedMessage(Formatter.CurrentUICulture, Formatter.CurrentCulture);
                MessageBox.Show(owner, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } catch (DatabaseUpdateCanceledException exception) {
                Logger.Error(exception);
                MessageBox.Show(owner, exception.GetMessage(Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } catch (TelveTro.Common.DataService.DataServiceAdministrationException exception) {
                Logger.Error(exception);
                MessageBox.Show(owner, exception.GetMessage(Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } finally {
                Cursor.Current = Cursors.Default;
            }

            // Reached when logonFunc returns null and also after any of the three handled
            // exceptions, so those show their own message followed by this one.
            MessageBox.Show(owner, PresentationStrings.OpenFirmForm_InvalidUserOrPasswordErrorPrompt, 
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }

        /// <summary>
        /// A database newer than the client is refused with a message. One that needs an update
        /// asks OK/Cancel, and Cancel refuses. Every other status returns true.
        /// </summary>
        static bool CheckDatabaseStatusAndUserResponse(IWin32Window owner, DataRow firmListRow) {
            var dbStatus = (FirmListEntity.DatabaseStatus)firmListRow["status"];
            string firmName = firmListRow.Field<string>("firm_name");

            if (dbStatus == FirmListEntity.DatabaseStatus.FutureVersion) {
                string productName = BrandManager.GetProductName(Formatter.CurrentUICulture);
                MessageBox.Show(
                    owner,
                    TelveTro.Common.StringFormatter.Format(PresentationStrings.OpenFirmForm_DatabaseNewerVersionErrorPrompt, firmName, productName),
                    productName);
                return false;
            }

            if (dbStatus == FirmListEntity.DatabaseStatus.UpdateRequired) {
                if (MessageBox.Show(owner, TelveTro.Common.StringFormatter.Format(PresentationStrings.OpenFirmForm_NeedDatabaseUpdateConfirmationPrompt, firmName),
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                    DialogResult.Cancel) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Registers the desktop services, an email-sending implementation and a factory that
        /// builds AsyncDataService from the token and the license, then resolves IDataService
        /// through that factory.
        /// </summary>
        static AsyncDataService CreateDataService(AuthorizationToken authToken) {
            var serviceLocator = PracticeConfiguration.ServiceRegistration.RegisterDesktopServices(ServiceManager.CurrentSecurityService, null);
            serviceLocator.Register<IEmailSendingService>(_ => new OutlookEmailSendingService());
            var license = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();
            serviceLocator.Register<IDataService>(container => new AsyncDataService(authToken, license, container));

            return (AsyncDataService)serviceLocator.GetInstance<IDataService>();
        }

        /// <summary>
        /// Event handler for VisibleChanged
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">EventArgs</param>
        void OpenFirm_VisibleChanged(object sender, EventArgs e) {
            // Turns any hide without a chosen result into Cancel, so ShowDialog reports Cancel and
            // Logon returns null.
            if (!this.Visible && this.DialogResult == DialogResult.None) {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Event handler for InitializeLayout on firmDropDownList
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">EventArgs</param>
        void FirmDropDownList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
            // Hides the header row and every column except firm_name, which is placed first.
            if (e.Layout.Bands.Count > 0) {
                e.Layout.Bands[0].ColHeadersVisible = false;

                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn col in e.Layout.Bands[0].Columns) {
                    string columnKey = col.Key;
                    if (columnKey == "firm_name") {
                        col.Header.VisiblePosition = 0;
                    } else {
                        col.Hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for InitializeLayout on staffDropDownList
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">InitializeLayoutEvent Arg </param>
        void StaffDropDownList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
            // Only the user-name column stays visible in the staff list.
            if (e.Layout.Bands.Count > 0) {
                e.Layout.Bands[0].ColHeadersVisible = false;

                foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn col in e.Layout.Bands[0].Columns) {
                    if (col.Key != (string)UserListEntity.UserName) {
                        col.Hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for ValueChanged on firmDropDownList
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">EventArgs</param>
        void FirmDropDownList_ValueChanged(object sender, EventArgs e) {
            // Settings are looked up by the displayed firm text, tag included; the
            // null-conditional reads leave user, ticket and password null when none are saved.
            SetButtonsEnabled();

            // restore preferences for the chosen firm
            var logonSettings = ClientSettings.Instance.LogonSettings.FirmLogonSettingsCollection[this._firmDropDownList.Text];
            string selectedUser = logonSettings?.LastUser;
            LoginTicket loginTicket = logonSettings?.LoginTicket;
            ProtectedString protectedPassword = logonSettings?.ProtectedPassword;

            // No active row counts as security off and remembering not allowed.
            var isSecurityEnabled = this._firmDropDownList.ActiveRow != null && (bool)this._firmDropDownList.ActiveRow.Cells["security_enabled"].Value;
            var allowRememberLogin = this._firmDropDownList.ActiveRow != null && (bool)this._firmDropDownList.ActiveRow.Cells["remember_logon_allowed"].Value;

            this._staffDropDownList.Visible = !isSecurityEnabled;
            this._staffIdUltraTextEditor.Visible = isSecurityEnabled;
            if (isSecurityEnabled) {
                // Adding the control moves it from the form into the table's staff cell (column 2,
                // row 1), where the hidden control of the other kind may stay.
                _tableLayoutPanel1.Controls.Add(this._staffIdUltraTextEditor);
                _tableLayoutPanel1.SetCellPosition(_staffIdUltraTextEditor, new TableLayoutPanelCellPosition(2,1));
                this._staffIdUltraTextEditor.Visible = true;
            } else {
                _tableLayoutPanel1.Controls.Add(this._staffDropDownList);
                _tableLayoutPanel1.SetCellPosition(_staffDropDownList, new TableLayoutPanelCellPosition(2,1));
                this._staffDropDownList.Visible = true;
            }

            this._passwordLabel.Visible = isSecurityEnabled;
            this._passwordUltraTextEditor.Visible = isSecurityEnabled;
            this._changePasswordButton.Visible = isSecurityEnabled;
            
            if (isSecurityEnabled) {
                // Prefills the firm's last user. _staffIDUltraTextEditor_ValueChanged compares
                // this text with the saved user to decide whether the password must be typed.
                this._staffIdUltraTextEditor.Text = selectedUser;
            } else if (this._firmDropDownList.ActiveRow != null) {
                // Lists only current User_List rows whose firm-list key equals the selected firm's
                // Value, its firm_list_KEY, including the negative keys given by GetAllFirmInfo.
                var dv = new DataView(
                    this._firmInfo.Tables["User_List"],
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                        UserListEntity.FirmListKey, this._firmDropDownList.Value),
                    string.Empty, DataViewRowState.CurrentRows);
                this._staffDropDownList.DataSource = dv;
                this._staffDropDownList.DisplayMember = (string)UserListEntity.UserName;
                this._staffDropDownList.ValueMember = (string)UserListEntity.UserName;
                // With no saved user the first listed user is chosen; an empty list leaves the
                // text unchanged.
                if (string.IsNullOrEmpty(selectedUser)) {
                    if (this._staffDropDownList.Rows.Count > 0) {
                        this._staffDropDownList.Text = (string)this._staffDropDownList.Rows[0].Cells[(string)UserListEntity.UserName].Text;
                    }
                } else {
                    this._staffDropDownList.Text = selectedUser;
                }
            }

            this._rememberLogonUltraCheckEditor.Visible = allowRememberLogin;
            this._rememberLogonUltraCheckEditor.Enabled = allowRememberLogin;
            // Checked only when the firm allows remembering and a last user was saved with a
            // ticket or protected password; a saved user with neither leaves it unchecked.
            this._rememberLogonUltraCheckEditor.Checked = allowRememberLogin
                && selectedUser != null
                && (loginTicket != null || protectedPassword != null);

            // Without the password row, the check box moves up into that row so no gap is left.
            this._rememberLogonUltraCheckEditor.Top = isSecurityEnabled
                ? this._defaultRememberLoginTop
                : this._passwordUltraTextEditor.Top;
        }

        /// <summary>
        /// Tries to log in to the selected firm using the provided credentials.
        /// </summary>
        void OKButton_Click(object sender, EventArgs e) {
            // the click handler for the ok button
            if (this._firmDropDownList.ActiveRow == null) {
                return;
            }
            // The row is looked up by displayed name in _firmInfo, so the tagged names from the
            // second firm set resolve too.
            var firmName = this._firmDropDownList.ActiveRow.Cells["firm_name"].Text;
            var firmRow = FindFirmRowByName(this._firmInfo, firmName);
            if (firmRow == null) {
                Logger.Error($"OKButton_Click: Firm row not found for '{firmName}'.");
                return;
            }

            var logonSettings = ClientSettings.Instance.LogonSettings.FirmLogonSettingsCollection[firmName];
            // A disabled password editor means remembered credentials are expected. Without saved
            // settings it is re-enabled so the typed password is used.
            if (!this._passwordUltraTextEditor.Enabled && logonSettings == null) {
                this._passwordUltraTextEditor.Enabled = true;
                Logger.Error($"OKButton_Click: logon settings not found for '{firmName}'.");
            }

            // An enabled editor logs in with the typed password; a disabled one redeems the
            // remembered ticket or protected password.
            AuthorizationToken authToken = this._passwordUltraTextEditor.Enabled 
                ? LogonAndReportErrors(this, firmRow, this.UserName, this._passwordUltraTextEditor.Text)
                : LogonAndReportErrorsUsingRememberedCredentials(this, firmRow, logonSettings);
            // Re-enabling the editor lets the user type a password on the next attempt.
            if (authToken == null) {
                Logger.Error($"OKButton_Click: Login failed");
                this._passwordUltraTextEditor.Enabled = true;
                // the error was already displayed to the user
                return;
            }
            // The first token is logged out, the user must choose a new password, and a second
            // login uses it. That login calls the security service directly, so its failures are
            // not shown through RunLogonAndReportErrors.
            if (authToken.SecurityEnabled && authToken.MustChangePassword) {
                ServiceManager.CurrentSecurityService.Logout(authToken.AuthorizationString);
                string newPassword = this.GetNewPasswordFromUser(true, firmRow);
                if (newPassword == null) {
                    return;
                }
                string newAuth = ServiceManager.CurrentSecurityService.Login(firmRow.Field<int>("data_source_ID"),
                    firmRow.Field<int>("ZENLELIX_firm_ID"), firmRow.Field<string>("catalog_name"), this.UserName,
                    newPassword, new LanguageProvider(() => Formatter.CurrentUICulture), Formatter.CurrentCulture);

                if (newAuth == null) {
                    // A failed relogin closes the dialog as cancelled, so Logon returns null.
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }

                authToken = new AuthorizationToken(newAuth);
            }

            // Logon reads this token after ShowDialog returns OK.
            this.AuthorizationToken = authToken;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Joins staff to their contact, then to the contact email whose type is the contact's
        /// primary email type, filters on the staff id and keeps only Email. The scalar result is
        /// that primary email as a string.
        /// </summary>
        static string GetUserEmail(TelveTro.Common.DataService.ICommonDataService ds, string userName) {
            string email = (string)ds.QueryScalar(Entities.Staff.DropAllBut(Fields.ContactKey, Fields.StaffId)
                .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PrimaryContactEmailTypeKey), Fields.ContactKey)
                .Rename(Fields.PrimaryContactEmailTypeKey, Fields.ContactEmailTypeKey)
                .Join(Entities.ContactEmail.DropAllBut(Fields.ContactKey, Fields.ContactEmailTypeKey, Fields.Email), Fields.ContactKey,
                    Fields.ContactEmailTypeKey)
                .Restrict(Fields.StaffId == (TelveTro.Common.DataService.Expression)userName)
                .DropAllBut(Fields.Email));
            return email;
        }

        static void WarnUserOnEmailAddressMismatch(IWin32Window owner, string userName, string userEmail) {
            // Warns only for brand id "CS" outside ZenlelixVirtualOffice, when
            // LastUserEmailAuthorized is set and differs from userEmail ignoring case; a null
            // userEmail counts as different.
            if (BrandManager.BrandId == "CS" &&
                !ZenlelixEnvironment.ZenlelixVirtualOffice &&
                !string.IsNullOrEmpty(LastUserEmailAuthorized) &&
                string.Compare(LastUserEmailAuthorized, userEmail, StringComparison.OrdinalIgnoreCase) != 0) {
                var glossaryTerms = GlossaryTerms.Instance;
                // The message uses the firm's glossary wording for contact and email address.
                string contactText = glossaryTerms.GetGlossaryTerm(CustomTerm.ContactSingular).Singular;
                string emailAddressText = glossaryTerms.GetGlossaryTerm(CustomTerm.EmailAddress).Singular;
                string message = StringFormatter.Format(
                    PresentationStrings.OpenFirmForm_ShowChangePasswordForm_LoginInformationCannotBeRemembered,
                    contactText,
                    userName,
                    emailAddressText);

                MessageBox.Show(
                    owner,
                    message,
                    PracticeProductInformation.GetProductName(PracticeProductInformation.PracticeProductCode, Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Probes the server with a fixed literal password only to read MustChangePassword from a
        /// returned token, which is logged out at once. Any exception is swallowed and leaves the
        /// flag false. A password chosen in the dialog is placed in the password editor, so the
        /// next OK logs in with it.
        /// </summary>
        void _changePasswordButton_Click(object sender, EventArgs e) {
            // the click handler for the change password button
            if (this._firmDropDownList.ActiveRow == null) {
                return;
            }
            var firmRow = FindFirmRowByName(this._firmInfo, this._firmDropDownList.ActiveRow.Cells["firm_name"].Text);
            var mustChangePassword = false;
            try {
                string auth = ServiceManager.CurrentSecurityService.Login(firmRow.Field<int>("data_source_ID"),
                    firmRow.Field<int>("ZENLELIX_firm_ID"), firmRow.Field<string>("catalog_name"), this.UserName,
                    "Am_I_A_Reset_Password?", new LanguageProvider(() => Formatter.CurrentUICulture), Formatter.CurrentCulture);
                if (auth != null) {
                    mustChangePassword = new AuthorizationToken(auth).MustChangePassword;
                    ServiceManager.CurrentSecurityService.Logout(auth);
                }
            } catch (Exception) {
                // we don't really care here.
            }
            string newPassword = this.GetNewPasswordFromUser(mustChangePassword, firmRow);
            if (newPassword != null) {
                this._passwordUltraTextEditor.Text = newPassword;
            }
        }

        /// <summary>
        /// Event handler for ValueChanged on staffDropDownList
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">EventArgs</param>
        void _staffDropDownList_ValueChanged(object sender, EventArgs e) {
            // Only the enabled state changes here; the password editor stays as it was.
            this.SetButtonsEnabled();
        }

        /// <summary>
        /// Event handler for ValueChanged on ultraTextEditor
        /// </summary>
        /// <param name="sender">object that is the publisher of this event</param>
        /// <param name="e">EventArgs</param>
        void _staffIDUltraTextEditor_ValueChanged(object sender, EventArgs e) {
            // The password editor is disabled only when this firm has saved settings whose last
            // user matches the typed id, ignoring case, and a ticket or protected password is
            // stored. OK then uses the remembered credentials. Example: saved user "AB" with a
            // ticket and typed "AB" disables and clears it; typing "AC" enables it again.
            this.SetButtonsEnabled();

            // restore preferences for the chosen firm
            FirmLogonSettings logonSettings = ClientSettings.Instance.LogonSettings.FirmLogonSettingsCollection[this._firmDropDownList.Text];
            // if they aren't the same, we can-t give this information, sorry you forgot your password.
            this._passwordUltraTextEditor.Enabled = logonSettings == null || String.Compare(logonSettings.LastUser, this._staffIdUltraTextEditor.Text, StringComparison.CurrentCultureIgnoreCase) != 0
                || (logonSettings.LoginTicket == null && logonSettings.ProtectedPassword == null);
            if (!this._passwordUltraTextEditor.Enabled) {
                this._passwordUltraTextEditor.Text = "";
            }
        }
    }
}
