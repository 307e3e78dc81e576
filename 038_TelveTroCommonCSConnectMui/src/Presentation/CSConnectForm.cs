/*
 * A modal dialog where the user either connects now, to retrieve updates and licenses, or applies
 * updates already on disk; callers read ApplyUpdate, ConnectNow, Updates and Licenses once it
 * closes. The constructor copies the product codes and passes the branded names to LocalCSConnect.
 * PerformTranslation sets the texts and also the table and column names that the update grid uses.
 * On Load, the default choices are set and the grid is filled with unapplied updates from a
 * CSConnectSession. Every change to the two radios and two checkboxes runs UpdateOKButton, which
 * keeps the OK button and the connect options consistent.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infragistics.Win;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Common.CSConnectMui.Presentation
{
	/// <summary>
	/// Form CSConnect form
	/// </summary>
	[ComVisible(false), RememberSizeAndLocation, ZenlelixHelp(@"Connect\csh_csconnectform.htm")]
	public class CSConnectForm : JalsaLiaForm
	{
		#region Variables
        
		/// <summary>
		/// Table and column names for the update grid, taken from the translated strings in
		/// PerformTranslation; SetUpdateListSource and AddUpdateRow rely on them being set by then.
		/// </summary>
		private string   _updatesTableName;
		private string   _productColumnName;
		private string   _versionColumnName;
        private readonly IApplicationInformation _applicationInformation;
        private readonly string _firmId;
		/// <summary>
		/// A private copy of the caller's array, so later changes to the caller's array do not
		/// affect the update filter or the setup dialog.
		/// </summary>
		private readonly string[] _productCodes;
		private readonly bool    _isTrial;
		/// <summary>
		/// Rebuilt by SetUpdateListSource on each load and bound to _grdUpdateList; its row count
		/// decides whether applying updates is offered.
		/// </summary>
		private DataTable _updates;
		#endregion
		#region Designer Variables
		private System.Windows.Forms.Button _btnConnectSetup;
		private CaptionUltraCheckEditor _chkUpdates;
		private CaptionUltraCheckEditor _chkLicense;
		private Infragistics.Win.Misc.UltraLabel _lblConnectSetup;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOK;
		private CommonAccessGrid _grdUpdateList;
		private CaptionRadioButton _radConnectNow;
		private CaptionRadioButton _radApply;
		private TextBox _tbTrialLicenseDownloadHelp;
		private TableLayoutPanel _topTableLayoutPanel;
		private CaptionHeaderLabel _connectionPurposeHeaderLabel;

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private CaptionHeaderLabel _connectOptionsheaderLabel;
		#endregion
		/// <summary>
		/// Default CSConnectForm Constructor
		/// </summary>
		public CSConnectForm(IApplicationInformation applicationInformation, string firmId, string[] productCodes, bool isTrial)
		{
			InitializeComponent();
			_applicationInformation = applicationInformation;
			_firmId = firmId;

            // A null productCodes throws here on Length; an empty array is allowed, and
            // _btnConnectSetup_Click then uses an empty product code.
            _productCodes = new string[productCodes.Length];
			productCodes.CopyTo(_productCodes, 0);
			_isTrial = isTrial;
			// Passes the branded product name and connect name to LocalCSConnect, so its dialogs
			// and labels use them.
			LocalCSConnect.OverrideProductName(BrandManager.GetProductName(Formatter.CurrentUICulture));
			LocalCSConnect.SetCSConnectName(BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture));
		}

		#region Form Properties

		/// <summary>
		/// Returns true if the user selected to apply the installed updates
		/// </summary>
		public bool ApplyUpdate => _radApply.Checked;

		/// <summary>
		/// Returns true if the user selected to connect to the CS Connect server and retrieve updates
		/// </summary>
		public bool ConnectNow => _radConnectNow.Checked;

		/// <summary>
		/// Returns true if they user selected to download updates from the CS Connect server
		/// </summary>
		public bool Updates => ConnectNow && _chkUpdates.Checked;

		/// <summary>
		/// Returns true if the user selected to download licensess from the CS Connect server
		/// </summary>
		public bool Licenses => ConnectNow && _chkLicense.Checked;
		#endregion
		#region Public Methods
		/// <summary>
		/// This method sets the translated texts of the dialog.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			// Falls back to a fixed title when the brand manager has no string for this key.
			Text = BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture) ?? "CS Connect";
			_connectOptionsheaderLabel.Text = CSConnectStrings.CSConnect_ConnectOptionsLabel;
			_connectionPurposeHeaderLabel.Text = CSConnectStrings.CSConnect_ConnectionPurposeLabel;
			_radConnectNow.Text = CSConnectStrings.CSConnectConnectNowRadioButton;
			_tbTrialLicenseDownloadHelp.Text = StringFormatter.Format(CSConnectStrings.CSConnect_TrialLicenseInfoLabel,	BrandManager.GetProductName(Formatter.CurrentUICulture));
			_chkLicense.Text = CSConnectStrings.CSConnect_RetrieveLicenseCheckBox;
			_chkUpdates.Text = CSConnectStrings.CSConnect_RetrieveUpdateCheckBox;
			UpdateApplyRadioButtonText();
			// Besides the display texts, this sets the grid's table and column names, so the grid
			// built on Load uses localized headers.
			_updatesTableName  = CSConnectStrings.CSConnect_UpdatesTableName;
			_productColumnName = CSConnectStrings.CSConnect_ProductColumn;
			_versionColumnName = CSConnectStrings.CSConnect_VersionColumn;
			_btnConnectSetup.Text = CSConnectStrings.CSConnect_ConnectSetup_Button;
			// Refreshes the connection label and OK button for the current state, because
			// translation can run after the controls have been checked.
			LabelConnectionSetup();
			UpdateOKButton();
			_btnCancel.Text = ControlStrings.Dialog_Cancel_Button;
		}

        /// <summary>
        /// Besides the layout, this connects the CheckedChanged events of _radApply,
        /// _radConnectNow, _chkUpdates and _chkLicense to UpdateOKButton, and Load to
        /// CSConnectForm_Load.
        /// </summary>
        private void InitializeComponent()
        {
				Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CSConnectForm));
            	this._radApply = new TelveTro.Common.Controls.CaptionRadioButton();
				this._radConnectNow = new TelveTro.Common.Controls.CaptionRadioButton();
				this._grdUpdateList = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
				this._btnConnectSetup = new System.Windows.Forms.Button();
				this._tbTrialLicenseDownloadHelp = new System.Windows.Forms.TextBox();
				this._chkLicense = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
				this._chkUpdates = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
				this._lblConnectSetup = new Infragistics.Win.Misc.UltraLabel();
				this._btnOK = new System.Windows.Forms.Button();
				this._btnCancel = new System.Windows.Forms.Button();
				this._connectOptionsheaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
				this._topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
				this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
				this._connectionPurposeHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
				((System.ComponentModel.ISupportInitialize)(this._grdUpdateList)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this._chkLicense)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this._chkUpdates)).BeginInit();
				this._topTableLayoutPanel.SuspendLayout();
				this.flowLayoutPanel1.SuspendLayout();
				this.SuspendLayout();
				// 
				// _radApply
				// 
				this._radApply.AutoSize = true;
				this._topTableLayoutPanel.SetColumnSpan(this._radApply, 4);
				this._radApply.Dock = System.Windows.Forms.DockStyle.Fill;
				this._radApply.Location = new System.Drawing.Point(11, 54);
				this._radApply.Name = "_radApply";
				this._radApply.Size = new System.Drawing.Size(274, 17);
				this._radApply.TabIndex = 1;
				this._radApply.CheckedChanged += new System.EventHandler(this.UpdateOKButton);
				// 
				// _radConnectNow
				// 
				this._radConnectNow.AutoSize = true;
				this._topTableLayoutPanel.SetColumnSpan(this._radConnectNow, 4);
				this._radConnectNow.Dock = System.Windows.Forms.DockStyle.Fill;
				this._radConnectNow.Location = new System.Drawing.Point(11, 31);
				this._radConnectNow.Name = "_radConnectNow";
				this._radConnectNow.Size = new System.Drawing.Size(274, 17);
				this._radConnectNow.TabIndex = 0;
				this._radConnectNow.CheckedChanged += new System.EventHandler(this.UpdateOKButton);
				// 
				// _grdUpdateList
				// 
				this._topTableLayoutPanel.SetColumnSpan(this._grdUpdateList, 3);
				this._grdUpdateList.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
				this._grdUpdateList.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
				this._grdUpdateList.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
				this._grdUpdateList.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
				this._grdUpdateList.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
				this._grdUpdateList.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
				this._grdUpdateList.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
				this._grdUpdateList.DisplayLayout.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
				this._grdUpdateList.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
				this._grdUpdateList.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
				this._grdUpdateList.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
				this._grdUpdateList.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
				this._grdUpdateList.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
				this._grdUpdateList.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
				this._grdUpdateList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
				this._grdUpdateList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
				this._grdUpdateList.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
				this._grdUpdateList.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
				this._grdUpdateList.Dock = System.Windows.Forms.DockStyle.Fill;
				this._grdUpdateList.Location = new System.Drawing.Point(31, 77);
				this._grdUpdateList.Name = "_grdUpdateList";
				this._grdUpdateList.ReadOnlyTemplateOnBottom = true;
				this._grdUpdateList.Size = new System.Drawing.Size(254, 116);
				this._grdUpdateList.TabIndex = 2;
				// 
				// _btnConnectSetup
				// 
				this._btnConnectSetup.AutoSize = true;
				this._btnConnectSetup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this._topTableLayoutPanel.SetColumnSpan(this._btnConnectSetup, 2);
				this._btnConnectSetup.Location = new System.Drawing.Point(11, 199);
				this._btnConnectSetup.MinimumSize = new System.Drawing.Size(104, 23);
				this._btnConnectSetup.Name = "_btnConnectSetup";
				this._btnConnectSetup.Size = new System.Drawing.Size(104, 23);
				this._btnConnectSetup.TabIndex = 6;
				this._btnConnectSetup.Click += new System.EventHandler(this._btnConnectSetup_Click);
				// 
				// _tbTrialLicenseDownloadHelp
				// 
				this._tbTrialLicenseDownloadHelp.BackColor = System.Drawing.SystemColors.Control;
				this._tbTrialLicenseDownloadHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this._tbTrialLicenseDownloadHelp.Dock = System.Windows.Forms.DockStyle.Fill;
				this._tbTrialLicenseDownloadHelp.Location = new System.Drawing.Point(307, 77);
				this._tbTrialLicenseDownloadHelp.Multiline = true;
				this._tbTrialLicenseDownloadHelp.Name = "_tbTrialLicenseDownloadHelp";
				this._tbTrialLicenseDownloadHelp.ReadOnly = true;
				this._tbTrialLicenseDownloadHelp.Size = new System.Drawing.Size(249, 116);
				this._tbTrialLicenseDownloadHelp.TabIndex = 5;
				this._tbTrialLicenseDownloadHelp.TabStop = false;
				this._tbTrialLicenseDownloadHelp.Visible = false;
				// 
				// _chkLicense
				// 
				this._chkLicense.AutoSize = true;
				this._chkLicense.Dock = System.Windows.Forms.DockStyle.Fill;
				this._chkLicense.Location = new System.Drawing.Point(307, 54);
				this._chkLicense.Name = "_chkLicense";
				this._chkLicense.Size = new System.Drawing.Size(249, 17);
				this._chkLicense.TabIndex = 4;
				this._chkLicense.UseMnemonics = true;
				this._chkLicense.CheckedChanged += new System.EventHandler(this.UpdateOKButton);
				// 
				// _chkUpdates
				// 
				this._chkUpdates.AutoSize = true;
				this._chkUpdates.Dock = System.Windows.Forms.DockStyle.Fill;
				this._chkUpdates.Location = new System.Drawing.Point(307, 31);
				this._chkUpdates.Name = "_chkUpdates";
				this._chkUpdates.Size = new System.Drawing.Size(249, 17);
				this._chkUpdates.TabIndex = 3;
				this._chkUpdates.UseMnemonics = true;
				this._chkUpdates.CheckedChanged += new System.EventHandler(this.UpdateOKButton);
				// 
				// _lblConnectSetup
				// 
				appearance2.TextVAlignAsString = "Middle";
				this._lblConnectSetup.Appearance = appearance2;
				this._lblConnectSetup.AutoSize = true;
				this._topTableLayoutPanel.SetColumnSpan(this._lblConnectSetup, 5);
				this._lblConnectSetup.Dock = System.Windows.Forms.DockStyle.Fill;
				this._lblConnectSetup.Location = new System.Drawing.Point(121, 199);
				this._lblConnectSetup.Name = "_lblConnectSetup";
				this._lblConnectSetup.Size = new System.Drawing.Size(435, 23);
				this._lblConnectSetup.TabIndex = 1;
				// 
				// _btnOK
				// 
				this._btnOK.AutoSize = true;
				this._btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
				this._btnOK.Location = new System.Drawing.Point(350, 3);
				this._btnOK.MinimumSize = new System.Drawing.Size(88, 23);
				this._btnOK.Name = "_btnOK";
				this._btnOK.Size = new System.Drawing.Size(88, 23);
				this._btnOK.TabIndex = 0;
				// 
				// _btnCancel
				// 
				this._btnCancel.AutoSize = true;
				this._btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this._btnCancel.Location = new System.Drawing.Point(444, 3);
				this._btnCancel.MinimumSize = new System.Drawing.Size(88, 23);
				this._btnCancel.Name = "_btnCancel";
				this._btnCancel.Size = new System.Drawing.Size(88, 23);
				this._btnCancel.TabIndex = 1;
				// 
				// _connectOptionsheaderLabel
				// 
				this._connectOptionsheaderLabel.AutoSize = true;
				this._topTableLayoutPanel.SetColumnSpan(this._connectOptionsheaderLabel, 6);
				this._connectOptionsheaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
				this._connectOptionsheaderLabel.Location = new System.Drawing.Point(3, 0);
				this._connectOptionsheaderLabel.Name = "_connectOptionsheaderLabel";
				this._connectOptionsheaderLabel.Size = new System.Drawing.Size(290, 28);
				this._connectOptionsheaderLabel.TabIndex = 0;
				// 
				// _topTableLayoutPanel
				// 

				this._topTableLayoutPanel.ColumnCount = 9;
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
				this._topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
				this._topTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 2, 5);
				this._topTableLayoutPanel.Controls.Add(this._tbTrialLicenseDownloadHelp, 7, 3);
				this._topTableLayoutPanel.Controls.Add(this._lblConnectSetup, 3, 4);
				this._topTableLayoutPanel.Controls.Add(this._btnConnectSetup, 1, 4);
				this._topTableLayoutPanel.Controls.Add(this._grdUpdateList, 2, 3);
				this._topTableLayoutPanel.Controls.Add(this._chkLicense, 7, 2);
				this._topTableLayoutPanel.Controls.Add(this._radApply, 1, 2);
				this._topTableLayoutPanel.Controls.Add(this._chkUpdates, 7, 1);
				this._topTableLayoutPanel.Controls.Add(this._connectionPurposeHeaderLabel, 6, 0);
				this._topTableLayoutPanel.Controls.Add(this._radConnectNow, 1, 1);
				this._topTableLayoutPanel.Controls.Add(this._connectOptionsheaderLabel, 0, 0);
				this._topTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				this._topTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
				this._topTableLayoutPanel.Name = "_topTableLayoutPanel";
				this._topTableLayoutPanel.RowCount = 6;
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this._topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this._topTableLayoutPanel.Size = new System.Drawing.Size(570, 262);
				this._topTableLayoutPanel.TabIndex = 1;
				// 
				// flowLayoutPanel1
				// 
				this.flowLayoutPanel1.AutoSize = true;
				this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this._topTableLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 7);
				this.flowLayoutPanel1.Controls.Add(this._btnCancel);
				this.flowLayoutPanel1.Controls.Add(this._btnOK);
				this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
				this.flowLayoutPanel1.Location = new System.Drawing.Point(31, 228);
				this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 4, 5);
				this.flowLayoutPanel1.Name = "flowLayoutPanel1";
				this.flowLayoutPanel1.Size = new System.Drawing.Size(535, 29);
				this.flowLayoutPanel1.TabIndex = 15;
				// 
				// _connectionPurposeHeaderLabel
				// 
				this._connectionPurposeHeaderLabel.AutoSize = true;
				this._topTableLayoutPanel.SetColumnSpan(this._connectionPurposeHeaderLabel, 3);
				this._connectionPurposeHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
				this._connectionPurposeHeaderLabel.Location = new System.Drawing.Point(299, 0);
				this._connectionPurposeHeaderLabel.Name = "_connectionPurposeHeaderLabel";
				this._connectionPurposeHeaderLabel.Size = new System.Drawing.Size(268, 28);
				this._connectionPurposeHeaderLabel.TabIndex = 4;
				// 
				// CSConnectForm
				// 
				this.AcceptButton = this._btnOK;
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.CancelButton = this._btnCancel;
				this.ClientSize = new System.Drawing.Size(570, 262);
				this.Controls.Add(this._topTableLayoutPanel);
				this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.MinimumSize = new System.Drawing.Size(586, 300);
				this.Name = "CSConnectForm";
				this.Load += new System.EventHandler(this.CSConnectForm_Load);
				this.Controls.SetChildIndex(this._topTableLayoutPanel, 0);
				((System.ComponentModel.ISupportInitialize)(this._grdUpdateList)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this._chkLicense)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this._chkUpdates)).EndInit();
				this._topTableLayoutPanel.ResumeLayout(false);
				this._topTableLayoutPanel.PerformLayout();
				this.flowLayoutPanel1.ResumeLayout(false);
				this.flowLayoutPanel1.PerformLayout();
				this.ResumeLayout(false);

        }
        /// <summary>
        /// Read only in CSConnectForm_Load, so it must be set before the dialog is shown to
        /// preselect applying updates.
        /// </summary>
        public bool CheckApplyRadioButton
        {
            get => _checkApplyRadioButton;
            set => _checkApplyRadioButton = value;
        }

		/// <summary>
		/// Hiding the license checkbox also switches the apply radio to the wording without
		/// licenses, through UpdateApplyRadioButtonText.
		/// </summary>
		public void HideLicenseUi()
		{
			_chkLicense.Visible = false;
			UpdateApplyRadioButtonText();
		}
		/// <summary>
		/// This method runs the CSConnectForm dialog and fills in
		/// all the data.
		/// </summary>
		/// <param name="productCodes">Checked product list</param>
		/// <param name="isTrial">jet trial</param>
		public void RunCSConnectForm(string[] productCodes, bool isTrial)
		{
			ShowDialog();
		}

		/// <summary>
		/// This method runs the CSConnectForm dialog and fills in
		/// all the data.
		/// </summary>
		/// <param name="productCodes">Checked product list</param>
		/// <param name="isTrial">jet trial</param>
		public void RunCSConnectFormHideLicenseUi(string[] productCodes, bool isTrial)
		{
			// Hides the license UI before ShowDialog, so its state is settled before Load runs.
			HideLicenseUi();
			ShowDialog();
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// This method changes the strings based on the new communication settings
		/// </summary>
		private void LabelConnectionSetup()
		{
		    string language = Connect.Language;
			// Shows the current connection method for this application and the Connect language,
			// filled into the translated label.
			_lblConnectSetup.Text = StringFormatter.Format(CSConnectStrings.CSConnect_ConnectionSetupLabel, LocalCSConnect.GetCurrentConnectionMethod(_applicationInformation, language));
		}

		/// <summary>
		/// This method sets up the Updates grid and lights up the radio
		/// button
		/// </summary>
		private void ApplyUpdatesSetup()
		{
			SetUpdateListSource();
			LoadUpdateListSource();
			// Column 1 is the version column, sized to fit the rows just loaded.
			_grdUpdateList.DisplayLayout.Bands[0].Columns[1].PerformAutoResize(PerformAutoSizeType.VisibleRows);
			// With no pending updates there is nothing to apply, so the apply radio and the grid
			// are disabled.
			if (_updates.Rows.Count == 0)
			{
				_radApply.Enabled		= false;
				_grdUpdateList.Enabled  = false;
			}
		}
		/// <summary>
		/// This method sets up the data structures for the grid
		/// </summary>
		private void SetUpdateListSource()
		{
			// The invariant culture keeps the table's comparisons and sorting independent of the
			// user's locale.
			_updates = new DataTable(_updatesTableName);
			_updates.Locale = System.Globalization.CultureInfo.InvariantCulture;
			DataColumn col1 = new DataColumn(_productColumnName, System.Type.GetType("System.String"));
			_updates.Columns.Add(col1);
			DataColumn col2 = new DataColumn(_versionColumnName, System.Type.GetType("System.String"));
			_updates.Columns.Add(col2);
			_grdUpdateList.DataSource = _updates;
			_grdUpdateList.DisplayLayout.Appearance.BackColor = BackColor;
		}
		/// <summary>
		/// This method loads the list of products with updates pending.
		/// </summary>
		private void LoadUpdateListSource()
		{
			// Keeps only the update files that the session reports as unapplied for the form's
			// product codes. The product name comes from the code parsed from the file name, and
			// the version from the same name.
			CSConnectSession session  = new CSConnectSession(_applicationInformation);
			string[]         products = session.GetUpdateFiles();
			foreach (string fileName in products)
			{
				if (session.IsUnappliedUpdate(fileName, _productCodes))
				{
					AddUpdateRow(session.GetProductName(CSConnectSession.GetProductCodeFromUpdateName(fileName)), CSConnectSession.GetVersionFromUpdateName(fileName));
				}
			}
		}
		/// <summary>
		/// This method adds a row to the update grid.
		/// </summary>
		/// <param name="product">Product Name</param>
		/// <param name="version">Version Number</param>
		private void AddUpdateRow(string product, string version)
		{
			DataRow row = _updates.NewRow();
			row[_productColumnName] = product;
			row[_versionColumnName] = version;
			_updates.Rows.Add(row);
		}

		/// <summary>
		/// Sets the enabled state of the UI elements that depend
		/// on the "Connect Now" ne being selected as a connect method.
		/// </summary>
		/// <param name="enabledState">New enabled state</param>
		private void EnableConnectionPurposes(bool enabledState)
		{
			_chkUpdates.Enabled = enabledState;
			// For a trial, the license checkbox stays disabled even when connecting, because Load
			// disabled it and this skips re-enabling it.
			if (!_isTrial)
			{
				_chkLicense.Enabled = enabledState;
			}
		} // EnableConnectionPurposes

		private void UpdateApplyRadioButtonText()
		{
			// A hidden license checkbox means the apply text does not mention licenses.
			if(_chkLicense.Visible)
				_radApply.Text = CSConnectStrings.CSConnect_ApplyRadioButtonWithLicenses;
			else
				_radApply.Text = CSConnectStrings.CSConnect_ApplyRadioButton;
		}
		#region Events
		/// <summary>
        /// This method updates the OK button to reflect the current state of the dialog.
        /// </summary>
        private void UpdateOKButton(object sender = null, EventArgs e = null)
        {
            // OK is usable only when something is chosen. For example, Connect Now selected with
            // both checkboxes cleared gives false; selecting Apply gives true whatever the
            // checkboxes hold.
            _btnOK.Enabled = _radApply.Checked || _chkUpdates.Checked || _chkLicense.Checked;
            // When applying, the connect options are disabled and OK reads as apply now; otherwise
            // they are enabled and OK reads as call now.
            if (_radApply.Checked)
            {
				EnableConnectionPurposes(false);
                _btnOK.Text = CSConnectStrings.CSConnect_ApplyNow_Button;
            }
            else
            {
				EnableConnectionPurposes(true);
				_btnOK.Text = CSConnectStrings.CSConnect_CallNow_Button;
            }
        }
		/// <summary>
		/// This method changes the connection settings for CSConnect
		/// </summary>
		private void _btnConnectSetup_Click(object sender, EventArgs e)
		{
			CSConnectSession session = new CSConnectSession(_applicationInformation);
			// The setup dialog is given the first product's name, or the name for an empty code
			// when no products were passed.
			string product = _productCodes.Length != 0 ? _productCodes[0] : string.Empty;
		    string language = Connect.Language;

			LocalCSConnect.CommunicationSetupDialog(_applicationInformation, _firmId, session.GetProductName(product), language);
			// Refreshes the label, since the setup dialog may have changed the connection method.
			LabelConnectionSetup();
		}

		private void CSConnectForm_Load(object sender, EventArgs e)
		{
			// Each of these assignments raises CheckedChanged, so UpdateOKButton reruns and OK
			// reflects the defaults.
			_radConnectNow.Checked = true;
			_chkUpdates.Checked = true;
			if (_isTrial)
			{
				_chkLicense.Checked = false;
				_chkLicense.Enabled = false;
				_tbTrialLicenseDownloadHelp.Visible = true;
			}
			// Runs after the Connect Now defaults, so a requested apply selection comes last.
			if (CheckApplyRadioButton)
			{
				_radApply.Checked = true;
			}
			// Runs last, so an empty update list can still disable the apply radio after the
			// defaults are set.
			ApplyUpdatesSetup();
		}
		private bool _checkApplyRadioButton;
		#endregion
		#endregion
	}
}
