using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.License;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Help
{
	public partial class HelpAboutScreen : ApplicationScreenBase
	{
	    /// <summary>
	    /// Fetched once, in the field initializer, and cast to PracticeLicenseData. Every grid row
	    /// and the firm text read from this same object, so the screen does not reflect license
	    /// changes made after it is constructed.
	    /// </summary>
	    private readonly PracticeLicenseData _license = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();

	    private Button _licenseButton;
	    private Button _okButton;

		private Button _downloadButton;

		private Button _trialLicensesButton;

	    private CaptionLabel _appNameLabel;
	    private CaptionLabel _appCopyrightLabel;

	    private CaptionHeaderLabel _firmHeaderLabel;
		    private Infragistics.Win.UltraWinEditors.UltraTextEditor _firmUltraTextEditor;

        private CaptionHeaderLabel _licensedProductsHeaderLabel;
			private CommonAccessGrid _licensedProductsGrid;

        private CaptionHeaderLabel _separatorHeaderLabel;

		private TextBox _warningTextBox;

	    private Panel _appPanel;
        private TableLayoutPanel _tableLayoutPanelHelpAbout;

	    #region Controls

        /// <summary>
        /// Lays everything out in an 8-column by 11-row table. Row 6 is the only percent row
        /// (100%), so it takes all spare height and lets the grid grow. Columns 3 and 4 split the
        /// spare width 50/50. Rows 4 and 9 size to their content, which is why the warning box can
        /// be made taller later.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            this._licenseButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._appNameLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._appCopyrightLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._firmHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._firmUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._licensedProductsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._licensedProductsGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._separatorHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._warningTextBox = new System.Windows.Forms.TextBox();
            this._appPanel = new System.Windows.Forms.Panel();
            this._downloadButton = new System.Windows.Forms.Button();
            this._trialLicensesButton = new System.Windows.Forms.Button();
            this._tableLayoutPanelHelpAbout = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._firmUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._licensedProductsGrid)).BeginInit();
            this._tableLayoutPanelHelpAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // _licenseButton
            // 
            this._licenseButton.AutoSize = true;
            this._licenseButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._licenseButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._licenseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._licenseButton.Location = new System.Drawing.Point(302, 457);
            this._licenseButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._licenseButton.Name = "_licenseButton";
            this._licenseButton.Size = new System.Drawing.Size(112, 23);
            this._licenseButton.TabIndex = 2;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(420, 457);
            this._okButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(114, 23);
            this._okButton.TabIndex = 3;
            // 
            // _appNameLabel
            // 
            this._appNameLabel.AddColon = false;
            this._appNameLabel.AutoSize = true;
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._appNameLabel, 4);
            this._appNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._appNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._appNameLabel.Location = new System.Drawing.Point(76, 8);
            this._appNameLabel.Name = "_appNameLabel";
            this._appNameLabel.Size = new System.Drawing.Size(457, 28);
            this._appNameLabel.TabIndex = 1;
            // 
            // _appCopyrightLabel
            // 
            this._appCopyrightLabel.AddColon = false;
            this._appCopyrightLabel.AutoSize = true;
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._appCopyrightLabel, 4);
            this._appCopyrightLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._appCopyrightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._appCopyrightLabel.Location = new System.Drawing.Point(76, 36);
            this._appCopyrightLabel.Name = "_appCopyrightLabel";
            this._appCopyrightLabel.Size = new System.Drawing.Size(457, 28);
            this._appCopyrightLabel.TabIndex = 2;
            this._appCopyrightLabel.UseMnemonic = false;
            // 
            // _firmHeaderLabel
            // 
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._firmHeaderLabel, 7);
            this._firmHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmHeaderLabel.Location = new System.Drawing.Point(8, 64);
            this._firmHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._firmHeaderLabel.Name = "_firmHeaderLabel";
            this._firmHeaderLabel.Size = new System.Drawing.Size(533, 28);
            this._firmHeaderLabel.TabIndex = 3;
            // 
            // _firmUltraTextEditor
            // 
            this._firmUltraTextEditor.AcceptsReturn = true;
            appearance11.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
            this._firmUltraTextEditor.Appearance = appearance11;
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._firmUltraTextEditor, 5);
            this._firmUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmUltraTextEditor.Enabled = false;
            this._firmUltraTextEditor.Location = new System.Drawing.Point(21, 95);
            this._firmUltraTextEditor.Multiline = true;
            this._firmUltraTextEditor.Name = "_firmUltraTextEditor";
            this._firmUltraTextEditor.ReadOnly = true;
            this._firmUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._firmUltraTextEditor.Size = new System.Drawing.Size(512, 68);
            this._firmUltraTextEditor.TabIndex = 4;
            this._firmUltraTextEditor.TabStop = false;
            // 
            // _licensedProductsHeaderLabel
            // 
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._licensedProductsHeaderLabel, 7);
            this._licensedProductsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._licensedProductsHeaderLabel.Location = new System.Drawing.Point(8, 166);
            this._licensedProductsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._licensedProductsHeaderLabel.Name = "_licensedProductsHeaderLabel";
            this._licensedProductsHeaderLabel.Size = new System.Drawing.Size(533, 28);
            this._licensedProductsHeaderLabel.TabIndex = 5;
            // 
            // _licensedProductsGrid
            // 
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._licensedProductsGrid, 5);
            this._licensedProductsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this._licensedProductsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._licensedProductsGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._licensedProductsGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._licensedProductsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._licensedProductsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._licensedProductsGrid.Location = new System.Drawing.Point(21, 197);
            this._licensedProductsGrid.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._licensedProductsGrid.Name = "_licensedProductsGrid";
            this._licensedProductsGrid.ReadOnlyTemplateOnBottom = true;
            this._licensedProductsGrid.Size = new System.Drawing.Size(513, 124);
            this._licensedProductsGrid.TabIndex = 6;
            this._licensedProductsGrid.TabStop = false;
            this._licensedProductsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.LicensedProductsGrid_InitializeLayout);
            this._licensedProductsGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.LicensedProductsGrid_InitializeRow);
            // 
            // _separatorHeaderLabel
            // 
            this._separatorHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._separatorHeaderLabel, 8);
            this._separatorHeaderLabel.Location = new System.Drawing.Point(3, 355);
            this._separatorHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._separatorHeaderLabel.Name = "_separatorHeaderLabel";
            this._separatorHeaderLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this._separatorHeaderLabel.Size = new System.Drawing.Size(538, 5);
            this._separatorHeaderLabel.TabIndex = 8;
            // 
            // _warningTextBox
            // 
            this._warningTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._warningTextBox, 6);
            this._warningTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._warningTextBox.Location = new System.Drawing.Point(11, 371);
            this._warningTextBox.Margin = new System.Windows.Forms.Padding(3, 11, 3, 3);
            this._warningTextBox.Multiline = true;
            this._warningTextBox.Name = "_warningTextBox";
            this._warningTextBox.ReadOnly = true;
            this._warningTextBox.Size = new System.Drawing.Size(522, 80);
            this._warningTextBox.TabIndex = 9;
            this._warningTextBox.TabStop = false;
            // 
            // _appPanel
            // 
            this._tableLayoutPanelHelpAbout.SetColumnSpan(this._appPanel, 2);
            this._appPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._appPanel.Location = new System.Drawing.Point(11, 11);
            this._appPanel.Name = "_appPanel";
            this._tableLayoutPanelHelpAbout.SetRowSpan(this._appPanel, 2);
            this._appPanel.Size = new System.Drawing.Size(59, 50);
            this._appPanel.TabIndex = 0;
            this._appPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._appPanel_Paint);
            // 
            // _downloadButton
            // 
            this._downloadButton.AutoSize = true;
            this._downloadButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._downloadButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._downloadButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._downloadButton.Location = new System.Drawing.Point(420, 327);
            this._downloadButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._downloadButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._downloadButton.Name = "_downloadButton";
            this._downloadButton.Size = new System.Drawing.Size(114, 23);
            this._downloadButton.TabIndex = 1;
            // 
            // _trialLicensesButton
            // 
            this._trialLicensesButton.AutoSize = true;
            this._trialLicensesButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._trialLicensesButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trialLicensesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._trialLicensesButton.Location = new System.Drawing.Point(302, 327);
            this._trialLicensesButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._trialLicensesButton.Name = "_trialLicensesButton";
            this._trialLicensesButton.Size = new System.Drawing.Size(112, 23);
            this._trialLicensesButton.TabIndex = 0;
            this._trialLicensesButton.Click += new System.EventHandler(this._trialLicensesButton_Click);
            // 
            // _tableLayoutPanelHelpAbout
            // 
            this._tableLayoutPanelHelpAbout.ColumnCount = 8;
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelHelpAbout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHelpAbout.Controls.Add(this._okButton, 6, 10);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._licenseButton, 5, 10);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._downloadButton, 6, 7);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._appPanel, 1, 1);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._warningTextBox, 1, 9);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._separatorHeaderLabel, 0, 8);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._appNameLabel, 3, 1);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._appCopyrightLabel, 3, 2);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._firmHeaderLabel, 1, 3);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._licensedProductsGrid, 2, 6);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._licensedProductsHeaderLabel, 1, 5);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._firmUltraTextEditor, 2, 4);
            this._tableLayoutPanelHelpAbout.Controls.Add(this._trialLicensesButton, 5, 7);
            this._tableLayoutPanelHelpAbout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelHelpAbout.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelHelpAbout.Name = "_tableLayoutPanelHelpAbout";
            this._tableLayoutPanelHelpAbout.RowCount = 11;
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelHelpAbout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelHelpAbout.Size = new System.Drawing.Size(544, 482);
            this._tableLayoutPanelHelpAbout.TabIndex = 13;
            // 
            // HelpAboutScreen
            // 
            this.Controls.Add(this._tableLayoutPanelHelpAbout);
            this.Name = "HelpAboutScreen";
            this.Size = new System.Drawing.Size(544, 482);
            ((System.ComponentModel.ISupportInitialize)(this._firmUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._licensedProductsGrid)).EndInit();
            this._tableLayoutPanelHelpAbout.ResumeLayout(false);
            this._tableLayoutPanelHelpAbout.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

		#region Constants
		/// <summary>
		/// These strings are used as the DataTable column names and also as the grid column keys,
		/// so renaming one changes both places. TableName must match between Tables.Add and the
		/// grid's DataMember.
		/// </summary>
		private const string TableName				= "Licenses";
		private const string ProductColumn			= "Product";
		private const string VersionColumn			= "Version";
		private const string TypeColumn				= "Type";
		private const string ExpiresColumn			= "Expires";
		private const string LicenseColumn			= "License";
		private const string StaffColumn			= "Timekeepers";
		private const string NetFirmColumn			= "NetFirm CS";
		private const string IsEnabled              = "IsEnabled";
		#endregion

		/// <summary>
		/// Initializes a new instance of the HelpAboutScreen class.
		/// </summary>
		public HelpAboutScreen()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// When hosted in the designer, this returns before any brand lookup or table building.
			if (DesignMode)
				return;

			// Set the application's copyright.
			_appCopyrightLabel.Text = BrandManager.GetString("Copyright", Formatter.CurrentUICulture);

			// Load the list of licensed products into the grid.
			var table = new DataSet { Locale = CultureInfo.InvariantCulture }.Tables.Add (TableName);
			table.Columns.Add(new DataColumn(ProductColumn));
			table.Columns.Add(new DataColumn(VersionColumn));
			table.Columns.Add(new DataColumn(TypeColumn));
			table.Columns.Add(new DataColumn(ExpiresColumn));
			table.Columns.Add(new DataColumn(LicenseColumn));
			table.Columns.Add(new DataColumn(StaffColumn));
			table.Columns.Add(new DataColumn(NetFirmColumn));
		    // This is the only typed column; the others default to string. InitializeRow casts its
		    // value straight to bool.
		    table.Columns.Add(new DataColumn(IsEnabled, typeof(bool)));

			var versionText = ((ModifierKeys & Keys.Shift) != 0)
				? Application.ProductVersion
				: Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf(".", StringComparison.Ordinal));

			var row = table.NewRow();
			row[ProductColumn] = PracticeProductInformation.GetProductName(PracticeProductInformation.PracticeProductCode, Formatter.CurrentUICulture);
			row[VersionColumn] = versionText;
			row[TypeColumn] = _license.PracticeTypeString;
			// An expiring or trial license shows its expiry text; any other license shows the
			// paid-version legacy text. The later product rows follow the same rule.
			row[ExpiresColumn] = _license.IsPracticeExpiring || _license.IsPracticeTrial ? _license.PracticeExpiresString(Formatter.CurrentCulture) : _license.PracticePaidVersionLegacyString;
			row[LicenseColumn] = _license.PracticeNetworkingString;
			row[StaffColumn] = _license.PracticeStaffAllowedString;
			row[NetFirmColumn] = _license.IsPracticePortal ? HelpStrings.HelpAboutScreen_NetFirmColumn_IsLicensed_Yes : HelpStrings.HelpAboutScreen_NetFirmColumn_IsLicensed_No;
			row[IsEnabled] = true;
			table.Rows.Add(row);

			row = table.NewRow();
			row[ProductColumn] = PracticeProductInformation.GetProductName(PracticeProductInformation.ProjectManagementProductCode, Formatter.CurrentUICulture);
			row[VersionColumn] = versionText;
			row[TypeColumn] = _license.ProjectManagementTypeString;
			row[ExpiresColumn] = _license.IsProjectManagementExpiring || _license.IsProjectManagementTrial ? _license.ProjectManagementExpiresString(Formatter.CurrentCulture) : _license.ProjectManagementPaidVersionLegacyString;
			// Only the first row gets a NetFirm value. In this and the later rows that column
			// stays DBNull, so those grid cells are blank.
			row[LicenseColumn] = string.Empty;
			row[StaffColumn] = string.Empty;
			row[IsEnabled] = _license.IsProjectManagementEnabled;
			table.Rows.Add(row);

			row = table.NewRow();
			row[ProductColumn] = PracticeProductInformation.GetProductName(PracticeProductInformation.ClientManagementProductCode, Formatter.CurrentUICulture);
			row[VersionColumn] = versionText;
			row[TypeColumn] = _license.ClientManagementTypeString;
			row[ExpiresColumn] = _license.IsClientManagementExpiring || _license.IsClientManagementTrial ? _license.ClientManagementExpiresString(Formatter.CurrentCulture) : _license.ClientManagementPaidVersionLegacyString;
			row[LicenseColumn] = string.Empty;
			row[StaffColumn] = string.Empty;
			row[IsEnabled] = _license.IsClientManagementEnabled;
			table.Rows.Add(row);

			row = table.NewRow();
			row[ProductColumn] = PracticeProductInformation.GetProductName(PracticeProductInformation.StaffManagementProductCode, Formatter.CurrentUICulture);
			row[VersionColumn] = versionText;
			row[TypeColumn] = _license.StaffManagementTypeString;
			row[ExpiresColumn] = _license.IsStaffManagementExpiring || _license.IsStaffManagementTrial ? _license.StaffManagementExpiresString(Formatter.CurrentCulture) : _license.StaffManagementPaidVersionLegacyString;
			row[LicenseColumn] = string.Empty;
			row[StaffColumn] = string.Empty;
			row[IsEnabled] = _license.IsStaffManagementEnabled;
			table.Rows.Add(row);

			// The DraleRen row is added only when that module is enabled, so its IsEnabled
			// value is always true here.
			if (_license.IsDraleRenEnabled)
			{
				row = table.NewRow();
				row[ProductColumn] = PracticeProductInformation.GetProductName(PracticeProductInformation.DraleRenProductCode, Formatter.CurrentUICulture);
				row[VersionColumn] = versionText;
				row[TypeColumn] = _license.DraleRenTypeString;
				row[ExpiresColumn] = _license.IsDraleRenExpiring || PracticeLicenseData.IsDraleRenTrial ? _license.DraleRenExpiresString(Formatter.CurrentCulture) : _license.DraleRenPaidVersionLegacyString;
				row[LicenseColumn] = string.Empty;
				row[StaffColumn] = string.Empty;
				row[IsEnabled] = _license.IsDraleRenEnabled;
				table.Rows.Add(row);
			}

			// Marks the added rows as unchanged, so the bound set holds no pending edits.
			table.AcceptChanges();

			_licensedProductsGrid.DataMember = TableName;
			// The grid looks up the table inside the DataSet by DataMember.
			_licensedProductsGrid.DataSource = table.DataSet;
		}

		private void LicensedProductsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The grid's only band is the Licenses table. Each column lookup uses the same
			// constants that OnLoad used, so the keys stay in step.
			UltraGridBand band = e.Layout.Bands[0];

			band.Columns[ProductColumn].Width = 170;
			band.Columns[ProductColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_Product;

			band.Columns[VersionColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[VersionColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_Version;

			band.Columns[TypeColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[TypeColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_Type;

			band.Columns[ExpiresColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[ExpiresColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_Expires;

			band.Columns[LicenseColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[LicenseColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_License;

			band.Columns[StaffColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[StaffColumn].Header.Caption = HelpStrings.HelpAboutScreen_GridHeaderCaption_Timekeepers;

			band.Columns[NetFirmColumn].CellAppearance.TextHAlign = HAlign.Center;
			band.Columns[NetFirmColumn].Header.Caption = BrandManager.GetString("NetFirm_CS", Formatter.CurrentUICulture);

			// The flag stays in the data only so InitializeRow can decide row visibility; it is
			// never shown as a column.
			band.Columns[IsEnabled].Hidden = true;
		}

		/// <summary>
		/// Draws the owner form's icon at 48x48 in the top-left panel. Nothing is drawn when the
		/// screen is not on a form or that form has no owner.
		/// </summary>
		private void _appPanel_Paint(object sender, PaintEventArgs e)
		{
		    var form = FindForm();
		    if (form == null) return;
		    var owner = form.Owner;
		    if (owner == null) return;
		    var icon = new Icon(owner.Icon, 48, 48);
		    e.Graphics.DrawIcon(icon, 0, 0);
		}

		/// <summary>
		/// This property, and the two that follow, give outside code access to buttons that have no
		/// Click handler in this class.
		/// </summary>
		internal Button OkButton
		{
			get { return _okButton; }
		}

		internal Button LicenseButton
		{
			get { return _licenseButton; }
		}

		internal Button DownloadLicensesButton
		{
			get { return _downloadButton; }
		}

		private void _trialLicensesButton_Click(object sender, EventArgs e)
		{
			// Without a current authorization the dialog is not opened; a message box is shown
			// instead.
			if (ServiceManager.TryGetCurrentAuthorization == null)
			{
				MessageBox.Show(this, HelpStrings.HelpAboutScreen_TrialLicensesButtonClick_NoFirmOpened);
				return;
			}

			new TrialLicensesForm().ShowDialog(this);
		}

		private void LicensedProductsGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
		    // Products whose module is disabled stay in the table but are hidden from view.
		    e.Row.Hidden = !(bool)e.Row.Cells[IsEnabled].Value;
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_appNameLabel.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);

			_separatorHeaderLabel.Text = string.Empty;

			_firmHeaderLabel.Text = HelpStrings.HelpAboutScreen_FirmHeaderLabelText;
			// Environment.NewLine is passed as a format argument so the resource template can
			// place line breaks between the firm details.
			_firmUltraTextEditor.Text = StringFormatter.Format (HelpStrings.HelpAboutScreen_FirmUltratexteditorText,
				Formatter.FormatInteger(_license.FirmId, Formatter.CurrentCulture, false),
				_license.FirmName,
				_license.FirmAddress,
				_license.FirmCityAddressLine,
				_license.FirmPhoneNumber,
				Environment.NewLine
				);

			_licensedProductsHeaderLabel.Text = HelpStrings.HelpAboutScreen_LicensedProductsHeaderLabelText;

			_trialLicensesButton.Text = HelpStrings.HelpAboutScreen__TrialLicensesButtonText;
			_downloadButton.Text = HelpStrings.HelpAboutScreen__DownloadLicensesButtonText;
			_licenseButton.Text = HelpStrings.HelpAboutScreen_LicenseButtonText;
			_okButton.Text = Strings.OK;

			// Translate the Warning/Notice text
			if (BrandManager.BrandId == "DPM")
			{
				_warningTextBox.Text = StringFormatter.Format(HelpStrings.HelpAboutScreen_ContactInfo,
						BrandManager.GetString("SalesRepPhone", Formatter.CurrentUICulture),
						BrandManager.GetString("SalesRepEmail", Formatter.CurrentUICulture),
						BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture),
						BrandManager.GetString("CustomerServiceEmail", Formatter.CurrentUICulture),
						BrandManager.GetString("SalesRepFax", Formatter.CurrentUICulture))
					+ HelpStrings.CopyrightWarning;

				// Adjust the size for the additional contact information
				var additionalSpace = HelpAboutForm.ScaleValue(this, 60);
				// The screen, the table panel and the warning box all grow by the same scaled
				// amount, so the longer text fits without shrinking the other rows. For example,
				// if ScaleValue returns 60, the 80-pixel box becomes 140 pixels.
				Size = new Size(Size.Width, Size.Height + additionalSpace);
				_tableLayoutPanelHelpAbout.Size = new Size(_tableLayoutPanelHelpAbout.Size.Width,
					_tableLayoutPanelHelpAbout.Size.Height + additionalSpace);
				_warningTextBox.Size = new Size(_warningTextBox.Size.Width,
					_warningTextBox.Size.Height + additionalSpace);
			}
			else
			{
				_warningTextBox.Text = HelpStrings.CopyrightWarning;
			}
		}
    }
}
