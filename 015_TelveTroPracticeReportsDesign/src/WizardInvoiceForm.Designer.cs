namespace TelveTro.Practice.Reports.Design
{
	using TelveTro.Common.Controls;
	using TelveTro.Common.Reports.Formulas;
	using TelveTro.Practice.Reports;
	using TelveTro.Practice.Reports.PrintScreen;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.UltraWinGrid;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using CommonDropDownList = TelveTro.Common.Controls.Grid.CommonDropDownList;

	internal partial class WizardInvoiceForm : WizardBaseForm
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand34 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GroupingOption", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn223 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn224 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn225 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn226 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn227 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
			Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance54 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance55 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn17 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Field");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn19 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Sort");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("InvoiceDescription");
			Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn21 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OutputFormatType");
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand35 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GroupingOption", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn228 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn229 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn230 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn231 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn232 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
			Infragistics.Win.Appearance appearance56 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance57 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance58 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand36 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GroupingOption", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn233 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn234 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn235 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn236 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn237 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
			Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance60 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance61 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand37 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GroupingOption", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn238 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn239 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn240 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn241 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn242 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
			Infragistics.Win.Appearance appearance62 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance63 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance64 = new Infragistics.Win.Appearance();
			this._wizardPanel = new System.Windows.Forms.Panel();
			this._wizardTabControl = new System.Windows.Forms.TabControl();
			this._mainTabPage = new System.Windows.Forms.TabPage();
			this._mainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._mainInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._includeTaxRegistrationNumberCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._includeNotTaxInvoiceDistinctionCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._mainPictureBox = new System.Windows.Forms.PictureBox();
			this._headingInformationTabPage = new System.Windows.Forms.TabPage();
			this._headingInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._headingInformationInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._firmInformationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._firmNameUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._firmName2UltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._firmPrimaryAddressUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._firmPrimaryPhoneNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._firmEmailUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._firmWebsiteUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._logoLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._logoUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._logoUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._logoButton = new System.Windows.Forms.Button();
			this._clientInformationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._clientIdUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._clientNameUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._clientName2UltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._clientContactNameUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._clientPrimaryAddressUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._invoiceInformationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._invoiceNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._referenceNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._invoiceDateUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._invoiceDueDateUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._dividerLineUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._leadInTextUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._headingPictureBox = new System.Windows.Forms.PictureBox();
			this._billingInformationTabPage = new System.Windows.Forms.TabPage();
			this._billingInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._billingInformationInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._groupOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._groupingOptionsUltraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
			this._groupByLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._groupBy2DropDownList = new CommonDropDownList();
			this._groupBy3DropDownList = new CommonDropDownList();
			this._groupBy4DropDownList = new CommonDropDownList();
			this._groupBy5DropDownList = new CommonDropDownList();
			this._showUnitsLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._showUnits2CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showUnits3CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showUnits4CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showUnits5CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showBilledAmountsLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._showBilledAmount2CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showBilledAmount3CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showBilledAmount4CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showBilledAmount5CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showTaxableAmountsLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._showTaxableAmount2CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showTaxableAmount3CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showTaxableAmount4CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._showTaxableAmount5CheckBox = new TelveTro.Practice.Reports.PrintScreen.CheckboxWithoutText();
			this._entryDetailFieldsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._detailSelectionListPanel = new SelectionListPanel();
			this._billingPictureBox = new System.Windows.Forms.PictureBox();
			this._arInformationTabPage = new System.Windows.Forms.TabPage();
			this._arInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._arInformationInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._arRecapUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._arLedgerUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._arAgingUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._arDunningMessagesUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._arThruDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._arThruDateComboBox = new System.Windows.Forms.ComboBox();
			this._arPictureBox = new System.Windows.Forms.PictureBox();
			this._payStubInformationTabPage = new System.Windows.Forms.TabPage();
			this._payStubInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._payStubInformationInstructionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._includePayStubUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._payStubClientIdUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubClientNameUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubClientPhoneNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubInvoiceNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubReferenceNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubInvoiceDateUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubInvoiceDueDateUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubAmountDueUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubAmountEnclosedLineUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubCreditCardPaymentUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubArTermsUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this._payStubPictureBox = new System.Windows.Forms.PictureBox();
			this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._cancelButton = new System.Windows.Forms.Button();
			this._finishButton = new System.Windows.Forms.Button();
			this._nextButton = new System.Windows.Forms.Button();
			this._backButton = new System.Windows.Forms.Button();
			this._wizardPanel.SuspendLayout();
			this._wizardTabControl.SuspendLayout();
			this._mainTabPage.SuspendLayout();
			this._mainLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._includeTaxRegistrationNumberCheckBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._includeNotTaxInvoiceDistinctionCheckBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._mainPictureBox)).BeginInit();
			this._headingInformationTabPage.SuspendLayout();
			this._headingInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._firmNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmName2UltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryAddressUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryPhoneNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmEmailUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmWebsiteUltraCheckEditor)).BeginInit();
			this._logoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientIdUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientName2UltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientContactNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientPrimaryAddressUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._referenceNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceDueDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dividerLineUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._leadInTextUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._headingPictureBox)).BeginInit();
			this._billingInformationTabPage.SuspendLayout();
			this._billingInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._groupingOptionsUltraDataSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy2DropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy3DropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy4DropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy5DropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._billingPictureBox)).BeginInit();
			this._arInformationTabPage.SuspendLayout();
			this._arInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._arRecapUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arLedgerUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arAgingUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDunningMessagesUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arPictureBox)).BeginInit();
			this._payStubInformationTabPage.SuspendLayout();
			this._payStubInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._includePayStubUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientIdUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientPhoneNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubReferenceNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceDueDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountDueUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountEnclosedLineUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubCreditCardPaymentUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubArTermsUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubPictureBox)).BeginInit();
			this._buttonLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _wizardPanel
			// 
			this._wizardPanel.Controls.Add(this._wizardTabControl);
			this._wizardPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._wizardPanel.Location = new System.Drawing.Point(0, 0);
			this._wizardPanel.Name = "_wizardPanel";
			this._wizardPanel.Padding = new System.Windows.Forms.Padding(4, 4, 2, 4);
			this._wizardPanel.Size = new System.Drawing.Size(680, 472);
			this._wizardPanel.TabIndex = 0;
			// 
			// _wizardTabControl
			// 
			this._wizardTabControl.Controls.Add(this._mainTabPage);
			this._wizardTabControl.Controls.Add(this._headingInformationTabPage);
			this._wizardTabControl.Controls.Add(this._billingInformationTabPage);
			this._wizardTabControl.Controls.Add(this._arInformationTabPage);
			this._wizardTabControl.Controls.Add(this._payStubInformationTabPage);
			this._wizardTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._wizardTabControl.Location = new System.Drawing.Point(4, 4);
			this._wizardTabControl.Name = "_wizardTabControl";
			this._wizardTabControl.SelectedIndex = 0;
			this._wizardTabControl.Size = new System.Drawing.Size(674, 464);
			this._wizardTabControl.TabIndex = 0;
			// 
			// _mainTabPage
			// 
			this._mainTabPage.Controls.Add(this._mainLayoutPanel);
			this._mainTabPage.Controls.Add(this._mainPictureBox);
			this._mainTabPage.Location = new System.Drawing.Point(4, 22);
			this._mainTabPage.Name = "_mainTabPage";
			this._mainTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._mainTabPage.Size = new System.Drawing.Size(666, 438);
			this._mainTabPage.TabIndex = 0;
			// 
			// _mainLayoutPanel
			// 
			this._mainLayoutPanel.AutoSize = true;
			this._mainLayoutPanel.ColumnCount = 1;
			this._mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._mainLayoutPanel.Controls.Add(this._mainInstructionLabel, 0, 0);
			this._mainLayoutPanel.Controls.Add(this._descriptionLabel, 0, 2);
			this._mainLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 0, 3);
			this._mainLayoutPanel.Controls.Add(this._includeTaxRegistrationNumberCheckBox, 0, 5);
			this._mainLayoutPanel.Controls.Add(this._includeNotTaxInvoiceDistinctionCheckBox, 0, 6);
			this._mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mainLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._mainLayoutPanel.Name = "_mainLayoutPanel";
			this._mainLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._mainLayoutPanel.RowCount = 8;
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._mainLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._mainLayoutPanel.TabIndex = 1;
			// 
			// _mainInstructionLabel
			// 
			this._mainInstructionLabel.AddColon = false;
			this._mainInstructionLabel.AutoSize = true;
			this._mainInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mainInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._mainInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._mainInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._mainInstructionLabel.Name = "_mainInstructionLabel";
			this._mainInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._mainInstructionLabel.TabIndex = 0;
			this._mainInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AutoSize = true;
			this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._descriptionLabel.Location = new System.Drawing.Point(16, 102);
			this._descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._descriptionLabel.Name = "_descriptionLabel";
			this._descriptionLabel.Size = new System.Drawing.Size(325, 16);
			this._descriptionLabel.TabIndex = 1;
			// 
			// _descriptionUltraTextEditor
			// 
			this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Left;
			this._descriptionUltraTextEditor.Location = new System.Drawing.Point(16, 118);
			this._descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			this._descriptionUltraTextEditor.Size = new System.Drawing.Size(320, 21);
			this._descriptionUltraTextEditor.TabIndex = 2;
			// 
			// _includeTaxRegistrationNumberCheckBox
			// 
			this._includeTaxRegistrationNumberCheckBox.AutoSize = true;
			this._includeTaxRegistrationNumberCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._includeTaxRegistrationNumberCheckBox.Location = new System.Drawing.Point(19, 215);
			this._includeTaxRegistrationNumberCheckBox.Name = "_includeTaxRegistrationNumberCheckBox";
			this._includeTaxRegistrationNumberCheckBox.Size = new System.Drawing.Size(319, 18);
			this._includeTaxRegistrationNumberCheckBox.TabIndex = 3;
			// 
			// _includeNotTaxInvoiceDistinctionCheckBox
			// 
			this._includeNotTaxInvoiceDistinctionCheckBox.AutoSize = true;
			this._includeNotTaxInvoiceDistinctionCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._includeNotTaxInvoiceDistinctionCheckBox.Location = new System.Drawing.Point(19, 239);
			this._includeNotTaxInvoiceDistinctionCheckBox.Name = "_includeNotTaxInvoiceDistinctionCheckBox";
			this._includeNotTaxInvoiceDistinctionCheckBox.Size = new System.Drawing.Size(319, 18);
			this._includeNotTaxInvoiceDistinctionCheckBox.TabIndex = 4;
			// 
			// _mainPictureBox
			// 
			this._mainPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._mainPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._mainPictureBox.Location = new System.Drawing.Point(8, 16);
			this._mainPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._mainPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._mainPictureBox.Name = "_mainPictureBox";
			this._mainPictureBox.Size = new System.Drawing.Size(309, 400);
			this._mainPictureBox.TabIndex = 0;
			this._mainPictureBox.TabStop = false;
			// 
			// _headingInformationTabPage
			// 
			this._headingInformationTabPage.Controls.Add(this._headingInfoLayoutPanel);
			this._headingInformationTabPage.Controls.Add(this._headingPictureBox);
			this._headingInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._headingInformationTabPage.Name = "_headingInformationTabPage";
			this._headingInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._headingInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._headingInformationTabPage.TabIndex = 1;
			// 
			// _headingInfoLayoutPanel
			// 
			this._headingInfoLayoutPanel.AutoSize = true;
			this._headingInfoLayoutPanel.ColumnCount = 3;
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._headingInfoLayoutPanel.Controls.Add(this._headingInformationInstructionLabel, 0, 0);
			this._headingInfoLayoutPanel.Controls.Add(this._firmInformationHeaderLabel, 0, 1);
			this._headingInfoLayoutPanel.Controls.Add(this._firmNameUltraCheckEditor, 1, 2);
			this._headingInfoLayoutPanel.Controls.Add(this._firmName2UltraCheckEditor, 1, 3);
			this._headingInfoLayoutPanel.Controls.Add(this._firmPrimaryAddressUltraCheckEditor, 1, 4);
			this._headingInfoLayoutPanel.Controls.Add(this._firmPrimaryPhoneNumberUltraCheckEditor, 2, 2);
			this._headingInfoLayoutPanel.Controls.Add(this._firmEmailUltraCheckEditor, 2, 3);
			this._headingInfoLayoutPanel.Controls.Add(this._firmWebsiteUltraCheckEditor, 2, 4);
			this._headingInfoLayoutPanel.Controls.Add(this._logoLayoutPanel, 1, 5);
			this._headingInfoLayoutPanel.Controls.Add(this._clientInformationHeaderLabel, 0, 6);
			this._headingInfoLayoutPanel.Controls.Add(this._clientIdUltraCheckEditor, 1, 7);
			this._headingInfoLayoutPanel.Controls.Add(this._clientNameUltraCheckEditor, 1, 8);
			this._headingInfoLayoutPanel.Controls.Add(this._clientName2UltraCheckEditor, 1, 9);
			this._headingInfoLayoutPanel.Controls.Add(this._clientContactNameUltraCheckEditor, 2, 7);
			this._headingInfoLayoutPanel.Controls.Add(this._clientPrimaryAddressUltraCheckEditor, 2, 8);
			this._headingInfoLayoutPanel.Controls.Add(this._invoiceInformationHeaderLabel, 0, 10);
			this._headingInfoLayoutPanel.Controls.Add(this._invoiceNumberUltraCheckEditor, 1, 11);
			this._headingInfoLayoutPanel.Controls.Add(this._referenceNumberUltraCheckEditor, 1, 12);
			this._headingInfoLayoutPanel.Controls.Add(this._invoiceDateUltraCheckEditor, 1, 13);
			this._headingInfoLayoutPanel.Controls.Add(this._invoiceDueDateUltraCheckEditor, 2, 11);
			this._headingInfoLayoutPanel.Controls.Add(this._dividerLineUltraCheckEditor, 2, 12);
			this._headingInfoLayoutPanel.Controls.Add(this._leadInTextUltraCheckEditor, 2, 13);
			this._headingInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headingInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._headingInfoLayoutPanel.Name = "_headingInfoLayoutPanel";
			this._headingInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._headingInfoLayoutPanel.RowCount = 14;
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._headingInfoLayoutPanel.TabIndex = 1;
			// 
			// _headingInformationInstructionLabel
			// 
			this._headingInformationInstructionLabel.AddColon = false;
			this._headingInformationInstructionLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._headingInformationInstructionLabel, 3);
			this._headingInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headingInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._headingInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._headingInformationInstructionLabel.Name = "_headingInformationInstructionLabel";
			this._headingInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._headingInformationInstructionLabel.TabIndex = 0;
			this._headingInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _firmInformationHeaderLabel
			// 
			this._firmInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._firmInformationHeaderLabel, 3);
			this._firmInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmInformationHeaderLabel.Location = new System.Drawing.Point(16, 36);
			this._firmInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._firmInformationHeaderLabel.Name = "_firmInformationHeaderLabel";
			this._firmInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._firmInformationHeaderLabel.TabIndex = 1;
			// 
			// _firmNameUltraCheckEditor
			// 
			this._firmNameUltraCheckEditor.AutoSize = true;
			this._firmNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmNameUltraCheckEditor.Location = new System.Drawing.Point(35, 67);
			this._firmNameUltraCheckEditor.Name = "_firmNameUltraCheckEditor";
			this._firmNameUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmNameUltraCheckEditor.TabIndex = 2;
			// 
			// _firmName2UltraCheckEditor
			// 
			this._firmName2UltraCheckEditor.AutoSize = true;
			this._firmName2UltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmName2UltraCheckEditor.Location = new System.Drawing.Point(35, 91);
			this._firmName2UltraCheckEditor.Name = "_firmName2UltraCheckEditor";
			this._firmName2UltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmName2UltraCheckEditor.TabIndex = 3;
			// 
			// _firmPrimaryAddressUltraCheckEditor
			// 
			this._firmPrimaryAddressUltraCheckEditor.AutoSize = true;
			this._firmPrimaryAddressUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmPrimaryAddressUltraCheckEditor.Location = new System.Drawing.Point(35, 115);
			this._firmPrimaryAddressUltraCheckEditor.Name = "_firmPrimaryAddressUltraCheckEditor";
			this._firmPrimaryAddressUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmPrimaryAddressUltraCheckEditor.TabIndex = 4;
			// 
			// _firmPrimaryPhoneNumberUltraCheckEditor
			// 
			this._firmPrimaryPhoneNumberUltraCheckEditor.AutoSize = true;
			this._firmPrimaryPhoneNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmPrimaryPhoneNumberUltraCheckEditor.Location = new System.Drawing.Point(189, 67);
			this._firmPrimaryPhoneNumberUltraCheckEditor.Name = "_firmPrimaryPhoneNumberUltraCheckEditor";
			this._firmPrimaryPhoneNumberUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmPrimaryPhoneNumberUltraCheckEditor.TabIndex = 5;
			// 
			// _firmEmailUltraCheckEditor
			// 
			this._firmEmailUltraCheckEditor.AutoSize = true;
			this._firmEmailUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmEmailUltraCheckEditor.Location = new System.Drawing.Point(189, 91);
			this._firmEmailUltraCheckEditor.Name = "_firmEmailUltraCheckEditor";
			this._firmEmailUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmEmailUltraCheckEditor.TabIndex = 6;
			// 
			// _firmWebsiteUltraCheckEditor
			// 
			this._firmWebsiteUltraCheckEditor.AutoSize = true;
			this._firmWebsiteUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmWebsiteUltraCheckEditor.Location = new System.Drawing.Point(189, 115);
			this._firmWebsiteUltraCheckEditor.Name = "_firmWebsiteUltraCheckEditor";
			this._firmWebsiteUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmWebsiteUltraCheckEditor.TabIndex = 7;
			// 
			// _logoLayoutPanel
			// 
			this._logoLayoutPanel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._logoLayoutPanel, 2);
			this._logoLayoutPanel.Controls.Add(this._logoUltraCheckEditor);
			this._logoLayoutPanel.Controls.Add(this._logoUltraTextEditor);
			this._logoLayoutPanel.Controls.Add(this._logoButton);
			this._logoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._logoLayoutPanel.Location = new System.Drawing.Point(32, 148);
			this._logoLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._logoLayoutPanel.Name = "_logoLayoutPanel";
			this._logoLayoutPanel.Size = new System.Drawing.Size(309, 28);
			this._logoLayoutPanel.TabIndex = 8;
			// 
			// _logoUltraCheckEditor
			// 
			this._logoUltraCheckEditor.AddColon = true;
			this._logoUltraCheckEditor.AutoSize = true;
			this._logoUltraCheckEditor.Location = new System.Drawing.Point(3, 3);
			this._logoUltraCheckEditor.Name = "_logoUltraCheckEditor";
			this._logoUltraCheckEditor.Size = new System.Drawing.Size(24, 17);
			this._logoUltraCheckEditor.TabIndex = 0;
			this._logoUltraCheckEditor.Text = ":";
			this._logoUltraCheckEditor.CheckedChanged += new System.EventHandler(this.Logo_CheckedChanged);
			// 
			// _logoUltraTextEditor
			// 
			this._logoUltraTextEditor.Location = new System.Drawing.Point(33, 0);
			this._logoUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._logoUltraTextEditor.Name = "_logoUltraTextEditor";
			this._logoUltraTextEditor.ReadOnly = true;
			this._logoUltraTextEditor.Size = new System.Drawing.Size(240, 21);
			this._logoUltraTextEditor.TabIndex = 1;
			// 
			// _logoButton
			// 
			this._logoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._logoButton.Location = new System.Drawing.Point(279, 0);
			this._logoButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._logoButton.Name = "_logoButton";
			this._logoButton.Size = new System.Drawing.Size(24, 21);
			this._logoButton.TabIndex = 2;
			this._logoButton.Click += new System.EventHandler(this.Logo_Click);
			// 
			// _clientInformationHeaderLabel
			// 
			this._clientInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._clientInformationHeaderLabel, 3);
			this._clientInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientInformationHeaderLabel.Location = new System.Drawing.Point(16, 188);
			this._clientInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._clientInformationHeaderLabel.Name = "_clientInformationHeaderLabel";
			this._clientInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._clientInformationHeaderLabel.TabIndex = 9;
			// 
			// _clientIdUltraCheckEditor
			// 
			this._clientIdUltraCheckEditor.AutoSize = true;
			this._clientIdUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientIdUltraCheckEditor.Location = new System.Drawing.Point(35, 219);
			this._clientIdUltraCheckEditor.Name = "_clientIdUltraCheckEditor";
			this._clientIdUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientIdUltraCheckEditor.TabIndex = 10;
			// 
			// _clientNameUltraCheckEditor
			// 
			this._clientNameUltraCheckEditor.AutoSize = true;
			this._clientNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientNameUltraCheckEditor.Location = new System.Drawing.Point(35, 243);
			this._clientNameUltraCheckEditor.Name = "_clientNameUltraCheckEditor";
			this._clientNameUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientNameUltraCheckEditor.TabIndex = 11;
			// 
			// _clientName2UltraCheckEditor
			// 
			this._clientName2UltraCheckEditor.AutoSize = true;
			this._clientName2UltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientName2UltraCheckEditor.Location = new System.Drawing.Point(35, 267);
			this._clientName2UltraCheckEditor.Name = "_clientName2UltraCheckEditor";
			this._clientName2UltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientName2UltraCheckEditor.TabIndex = 12;
			// 
			// _clientContactNameUltraCheckEditor
			// 
			this._clientContactNameUltraCheckEditor.AutoSize = true;
			this._clientContactNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientContactNameUltraCheckEditor.Location = new System.Drawing.Point(189, 219);
			this._clientContactNameUltraCheckEditor.Name = "_clientContactNameUltraCheckEditor";
			this._clientContactNameUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._clientContactNameUltraCheckEditor.TabIndex = 13;
			// 
			// _clientPrimaryAddressUltraCheckEditor
			// 
			this._clientPrimaryAddressUltraCheckEditor.AutoSize = true;
			this._clientPrimaryAddressUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientPrimaryAddressUltraCheckEditor.Location = new System.Drawing.Point(189, 243);
			this._clientPrimaryAddressUltraCheckEditor.Name = "_clientPrimaryAddressUltraCheckEditor";
			this._clientPrimaryAddressUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._clientPrimaryAddressUltraCheckEditor.TabIndex = 14;
			// 
			// _invoiceInformationHeaderLabel
			// 
			this._invoiceInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._invoiceInformationHeaderLabel, 3);
			this._invoiceInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._invoiceInformationHeaderLabel.Location = new System.Drawing.Point(16, 300);
			this._invoiceInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._invoiceInformationHeaderLabel.Name = "_invoiceInformationHeaderLabel";
			this._invoiceInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._invoiceInformationHeaderLabel.TabIndex = 15;
			// 
			// _invoiceNumberUltraCheckEditor
			// 
			this._invoiceNumberUltraCheckEditor.AutoSize = true;
			this._invoiceNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._invoiceNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 331);
			this._invoiceNumberUltraCheckEditor.Name = "_invoiceNumberUltraCheckEditor";
			this._invoiceNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._invoiceNumberUltraCheckEditor.TabIndex = 16;
			// 
			// _referenceNumberUltraCheckEditor
			// 
			this._referenceNumberUltraCheckEditor.AutoSize = true;
			this._referenceNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._referenceNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 355);
			this._referenceNumberUltraCheckEditor.Name = "_referenceNumberUltraCheckEditor";
			this._referenceNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._referenceNumberUltraCheckEditor.TabIndex = 17;
			// 
			// _invoiceDateUltraCheckEditor
			// 
			this._invoiceDateUltraCheckEditor.AutoSize = true;
			this._invoiceDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._invoiceDateUltraCheckEditor.Location = new System.Drawing.Point(35, 379);
			this._invoiceDateUltraCheckEditor.Name = "_invoiceDateUltraCheckEditor";
			this._invoiceDateUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._invoiceDateUltraCheckEditor.TabIndex = 18;
			// 
			// _invoiceDueDateUltraCheckEditor
			// 
			this._invoiceDueDateUltraCheckEditor.AutoSize = true;
			this._invoiceDueDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._invoiceDueDateUltraCheckEditor.Location = new System.Drawing.Point(189, 331);
			this._invoiceDueDateUltraCheckEditor.Name = "_invoiceDueDateUltraCheckEditor";
			this._invoiceDueDateUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._invoiceDueDateUltraCheckEditor.TabIndex = 19;
			// 
			// _dividerLineUltraCheckEditor
			// 
			this._dividerLineUltraCheckEditor.AutoSize = true;
			this._dividerLineUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dividerLineUltraCheckEditor.Location = new System.Drawing.Point(189, 355);
			this._dividerLineUltraCheckEditor.Name = "_dividerLineUltraCheckEditor";
			this._dividerLineUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._dividerLineUltraCheckEditor.TabIndex = 20;
			// 
			// _leadInTextUltraCheckEditor
			// 
			this._leadInTextUltraCheckEditor.AutoSize = true;
			this._leadInTextUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._leadInTextUltraCheckEditor.Location = new System.Drawing.Point(189, 379);
			this._leadInTextUltraCheckEditor.Name = "_leadInTextUltraCheckEditor";
			this._leadInTextUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._leadInTextUltraCheckEditor.TabIndex = 21;
			// 
			// _headingPictureBox
			// 
			this._headingPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._headingPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._headingPictureBox.Location = new System.Drawing.Point(8, 16);
			this._headingPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._headingPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._headingPictureBox.Name = "_headingPictureBox";
			this._headingPictureBox.Size = new System.Drawing.Size(309, 400);
			this._headingPictureBox.TabIndex = 0;
			this._headingPictureBox.TabStop = false;
			// 
			// _billingInformationTabPage
			// 
			this._billingInformationTabPage.Controls.Add(this._billingInfoLayoutPanel);
			this._billingInformationTabPage.Controls.Add(this._billingPictureBox);
			this._billingInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._billingInformationTabPage.Name = "_billingInformationTabPage";
			this._billingInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._billingInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._billingInformationTabPage.TabIndex = 2;
			// 
			// _billingInfoLayoutPanel
			// 
			this._billingInfoLayoutPanel.AutoSize = true;
			this._billingInfoLayoutPanel.ColumnCount = 5;
			this._billingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._billingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._billingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this._billingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this._billingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.Controls.Add(this._billingInformationInstructionLabel, 0, 0);
			this._billingInfoLayoutPanel.Controls.Add(this._groupOptionsHeaderLabel, 0, 1);
			this._billingInfoLayoutPanel.Controls.Add(this._groupByLabel, 1, 2);
			this._billingInfoLayoutPanel.Controls.Add(this._groupBy2DropDownList, 1, 3);
			this._billingInfoLayoutPanel.Controls.Add(this._groupBy3DropDownList, 1, 4);
			this._billingInfoLayoutPanel.Controls.Add(this._groupBy4DropDownList, 1, 5);
			this._billingInfoLayoutPanel.Controls.Add(this._groupBy5DropDownList, 1, 6);
			this._billingInfoLayoutPanel.Controls.Add(this._showUnitsLabel, 2, 2);
			this._billingInfoLayoutPanel.Controls.Add(this._showUnits2CheckBox, 2, 3);
			this._billingInfoLayoutPanel.Controls.Add(this._showUnits3CheckBox, 2, 4);
			this._billingInfoLayoutPanel.Controls.Add(this._showUnits4CheckBox, 2, 5);
			this._billingInfoLayoutPanel.Controls.Add(this._showUnits5CheckBox, 2, 6);
			this._billingInfoLayoutPanel.Controls.Add(this._showBilledAmountsLabel, 3, 2);
			this._billingInfoLayoutPanel.Controls.Add(this._showBilledAmount2CheckBox, 3, 3);
			this._billingInfoLayoutPanel.Controls.Add(this._showBilledAmount3CheckBox, 3, 4);
			this._billingInfoLayoutPanel.Controls.Add(this._showBilledAmount4CheckBox, 3, 5);
			this._billingInfoLayoutPanel.Controls.Add(this._showBilledAmount5CheckBox, 3, 6);
			this._billingInfoLayoutPanel.Controls.Add(this._showTaxableAmountsLabel, 4, 2);
			this._billingInfoLayoutPanel.Controls.Add(this._showTaxableAmount2CheckBox, 4, 3);
			this._billingInfoLayoutPanel.Controls.Add(this._showTaxableAmount3CheckBox, 4, 4);
			this._billingInfoLayoutPanel.Controls.Add(this._showTaxableAmount4CheckBox, 4, 5);
			this._billingInfoLayoutPanel.Controls.Add(this._showTaxableAmount5CheckBox, 4, 6);
			this._billingInfoLayoutPanel.Controls.Add(this._entryDetailFieldsHeaderLabel, 0, 7);
			this._billingInfoLayoutPanel.Controls.Add(this._detailSelectionListPanel, 1, 8);
			this._billingInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._billingInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._billingInfoLayoutPanel.Name = "_billingInfoLayoutPanel";
			this._billingInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._billingInfoLayoutPanel.RowCount = 9;
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._billingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._billingInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._billingInfoLayoutPanel.TabIndex = 1;
			// 
			// _billingInformationInstructionLabel
			// 
			this._billingInformationInstructionLabel.AddColon = false;
			this._billingInformationInstructionLabel.AutoSize = true;
			this._billingInfoLayoutPanel.SetColumnSpan(this._billingInformationInstructionLabel, 5);
			this._billingInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._billingInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._billingInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._billingInformationInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._billingInformationInstructionLabel.Name = "_billingInformationInstructionLabel";
			this._billingInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._billingInformationInstructionLabel.TabIndex = 0;
			this._billingInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _groupOptionsHeaderLabel
			// 
			this._groupOptionsHeaderLabel.AutoSize = true;
			this._billingInfoLayoutPanel.SetColumnSpan(this._groupOptionsHeaderLabel, 5);
			this._groupOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupOptionsHeaderLabel.Location = new System.Drawing.Point(16, 32);
			this._groupOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._groupOptionsHeaderLabel.Name = "_groupOptionsHeaderLabel";
			this._groupOptionsHeaderLabel.Size = new System.Drawing.Size(325, 16);
			this._groupOptionsHeaderLabel.TabIndex = 1;
			// 
			// ultraDataColumn21
			// 
			ultraDataColumn21.DefaultValue = "";
			// 
			// _groupingOptionsUltraDataSource
			// 
			this._groupingOptionsUltraDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn17,
            ultraDataColumn18,
            ultraDataColumn19,
            ultraDataColumn20,
            ultraDataColumn21});
			this._groupingOptionsUltraDataSource.Band.Key = "GroupingOption";
			// 
			// _groupByLabel
			// 
			this._groupByLabel.AutoSize = true;
			this._groupByLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupByLabel.Location = new System.Drawing.Point(32, 48);
			this._groupByLabel.Margin = new System.Windows.Forms.Padding(0);
			this._groupByLabel.Name = "_groupByLabel";
			this._groupByLabel.Size = new System.Drawing.Size(59, 16);
			this._groupByLabel.TabIndex = 2;
			// 
			// _groupBy2DropDownList
			// 
			this._groupBy2DropDownList.AllowPopupMenu = false;
			this._groupBy2DropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._groupBy2DropDownList.DataMember = "GroupingOption";
			this._groupBy2DropDownList.DataSource = this._groupingOptionsUltraDataSource;
			this._groupBy2DropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupBy2DropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._groupBy2DropDownList.Location = new System.Drawing.Point(32, 64);
			this._groupBy2DropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this._groupBy2DropDownList.Name = "_groupBy2DropDownList";
			this._groupBy2DropDownList.Size = new System.Drawing.Size(59, 22);
			this._groupBy2DropDownList.TabIndex = 6;
			this._groupBy2DropDownList.DisplayMember = "Description";
			this._groupBy2DropDownList.ValueMember = "Field";
			this._groupBy2DropDownList.ValueChanged += new System.EventHandler(this.GroupBy_ValueChanged);
			// 
			// ultraGridBand34
			// 
			ultraGridBand34.ColHeadersVisible = false;
			ultraGridColumn223.Header.VisiblePosition = 0;
			ultraGridColumn223.Hidden = true;
			ultraGridColumn224.Header.VisiblePosition = 1;
			ultraGridColumn225.Header.VisiblePosition = 2;
			ultraGridColumn225.Hidden = true;
			ultraGridColumn226.Header.VisiblePosition = 3;
			ultraGridColumn226.Hidden = true;
			ultraGridColumn227.Header.VisiblePosition = 4;
			ultraGridColumn227.Hidden = true;
			ultraGridBand34.Columns.AddRange(new object[] {
            ultraGridColumn223,
            ultraGridColumn224,
            ultraGridColumn225,
            ultraGridColumn226,
            ultraGridColumn227});
			this._groupBy2DropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand34);
			appearance53.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			this._groupBy2DropDownList.DisplayLayout.Override.CellAppearance = appearance53;
			appearance54.BackColor = System.Drawing.SystemColors.Control;
			this._groupBy2DropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance54;
			appearance55.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._groupBy2DropDownList.DisplayLayout.Override.RowAppearance = appearance55;
			this._groupBy2DropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._groupBy2DropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			// 
			// _groupBy3DropDownList
			// 
			this._groupBy3DropDownList.AllowPopupMenu = false;
			this._groupBy3DropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._groupBy3DropDownList.DataMember = "GroupingOption";
			this._groupBy3DropDownList.DataSource = this._groupingOptionsUltraDataSource;
			this._groupBy3DropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupBy3DropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._groupBy3DropDownList.Enabled = false;
			this._groupBy3DropDownList.Location = new System.Drawing.Point(32, 88);
			this._groupBy3DropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this._groupBy3DropDownList.Name = "_groupBy3DropDownList";
			this._groupBy3DropDownList.Size = new System.Drawing.Size(59, 22);
			this._groupBy3DropDownList.TabIndex = 10;
			this._groupBy3DropDownList.DisplayMember = "Description";
			this._groupBy3DropDownList.ValueMember = "Field";
			this._groupBy3DropDownList.ValueChanged += new System.EventHandler(this.GroupBy_ValueChanged);
			// 
			// ultraGridBand35
			// 
			ultraGridBand35.ColHeadersVisible = false;
			ultraGridColumn228.Header.VisiblePosition = 0;
			ultraGridColumn228.Hidden = true;
			ultraGridColumn229.Header.VisiblePosition = 1;
			ultraGridColumn230.Header.VisiblePosition = 2;
			ultraGridColumn230.Hidden = true;
			ultraGridColumn231.Header.VisiblePosition = 3;
			ultraGridColumn231.Hidden = true;
			ultraGridColumn232.Header.VisiblePosition = 4;
			ultraGridColumn232.Hidden = true;
			ultraGridBand35.Columns.AddRange(new object[] {
            ultraGridColumn228,
            ultraGridColumn229,
            ultraGridColumn230,
            ultraGridColumn231,
            ultraGridColumn232});
			this._groupBy3DropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand35);
			appearance56.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			this._groupBy3DropDownList.DisplayLayout.Override.CellAppearance = appearance56;
			appearance57.BackColor = System.Drawing.SystemColors.Control;
			this._groupBy3DropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance57;
			appearance58.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._groupBy3DropDownList.DisplayLayout.Override.RowAppearance = appearance58;
			this._groupBy3DropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._groupBy3DropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			// 
			// _groupBy4DropDownList
			// 
			this._groupBy4DropDownList.AllowPopupMenu = false;
			this._groupBy4DropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._groupBy4DropDownList.DataMember = "GroupingOption";
			this._groupBy4DropDownList.DataSource = this._groupingOptionsUltraDataSource;
			this._groupBy4DropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupBy4DropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._groupBy4DropDownList.Enabled = false;
			this._groupBy4DropDownList.Location = new System.Drawing.Point(32, 112);
			this._groupBy4DropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this._groupBy4DropDownList.Name = "_groupBy4DropDownList";
			this._groupBy4DropDownList.Size = new System.Drawing.Size(59, 22);
			this._groupBy4DropDownList.TabIndex = 14;
			this._groupBy4DropDownList.DisplayMember = "Description";
			this._groupBy4DropDownList.ValueMember = "Field";
			this._groupBy4DropDownList.ValueChanged += new System.EventHandler(this.GroupBy_ValueChanged);
			// 
			// ultraGridBand36
			// 
			ultraGridBand36.ColHeadersVisible = false;
			ultraGridColumn233.Header.VisiblePosition = 0;
			ultraGridColumn233.Hidden = true;
			ultraGridColumn234.Header.VisiblePosition = 1;
			ultraGridColumn235.Header.VisiblePosition = 2;
			ultraGridColumn235.Hidden = true;
			ultraGridColumn236.Header.VisiblePosition = 3;
			ultraGridColumn236.Hidden = true;
			ultraGridColumn237.Header.VisiblePosition = 4;
			ultraGridColumn237.Hidden = true;
			ultraGridBand36.Columns.AddRange(new object[] {
            ultraGridColumn233,
            ultraGridColumn234,
            ultraGridColumn235,
            ultraGridColumn236,
            ultraGridColumn237});
			this._groupBy4DropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand36);
			appearance59.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			this._groupBy4DropDownList.DisplayLayout.Override.CellAppearance = appearance59;
			appearance60.BackColor = System.Drawing.SystemColors.Control;
			this._groupBy4DropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance60;
			appearance61.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._groupBy4DropDownList.DisplayLayout.Override.RowAppearance = appearance61;
			this._groupBy4DropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._groupBy4DropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			// 
			// _groupBy5DropDownList
			// 
			this._groupBy5DropDownList.AllowPopupMenu = false;
			this._groupBy5DropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._groupBy5DropDownList.DataMember = "GroupingOption";
			this._groupBy5DropDownList.DataSource = this._groupingOptionsUltraDataSource;
			this._groupBy5DropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupBy5DropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._groupBy5DropDownList.Enabled = false;
			this._groupBy5DropDownList.Location = new System.Drawing.Point(32, 136);
			this._groupBy5DropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
			this._groupBy5DropDownList.Name = "_groupBy5DropDownList";
			this._groupBy5DropDownList.Size = new System.Drawing.Size(59, 22);
			this._groupBy5DropDownList.TabIndex = 18;
			this._groupBy5DropDownList.DisplayMember = "Description";
			this._groupBy5DropDownList.ValueMember = "Field";
			this._groupBy5DropDownList.ValueChanged += new System.EventHandler(this.GroupBy_ValueChanged);
			// 
			// ultraGridBand37
			// 
			ultraGridBand37.ColHeadersVisible = false;
			ultraGridColumn238.Header.VisiblePosition = 0;
			ultraGridColumn238.Hidden = true;
			ultraGridColumn239.Header.VisiblePosition = 1;
			ultraGridColumn240.Header.VisiblePosition = 2;
			ultraGridColumn240.Hidden = true;
			ultraGridColumn241.Header.VisiblePosition = 3;
			ultraGridColumn241.Hidden = true;
			ultraGridColumn242.Header.VisiblePosition = 4;
			ultraGridColumn242.Hidden = true;
			ultraGridBand37.Columns.AddRange(new object[] {
            ultraGridColumn238,
            ultraGridColumn239,
            ultraGridColumn240,
            ultraGridColumn241,
            ultraGridColumn242});
			this._groupBy5DropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand37);
			appearance62.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			this._groupBy5DropDownList.DisplayLayout.Override.CellAppearance = appearance62;
			appearance63.BackColor = System.Drawing.SystemColors.Control;
			this._groupBy5DropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance63;
			appearance64.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._groupBy5DropDownList.DisplayLayout.Override.RowAppearance = appearance64;
			this._groupBy5DropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._groupBy5DropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			// 
			// _showUnitsLabel
			// 
			this._showUnitsLabel.AddColon = false;
			this._showUnitsLabel.AutoSize = true;
			this._showUnitsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showUnitsLabel.Location = new System.Drawing.Point(95, 48);
			this._showUnitsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this._showUnitsLabel.Name = "_showUnitsLabel";
			this._showUnitsLabel.Size = new System.Drawing.Size(88, 16);
			this._showUnitsLabel.TabIndex = 3;
			this._showUnitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _showUnits2CheckBox
			// 
			this._showUnits2CheckBox.AutoSize = true;
			this._showUnits2CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showUnits2CheckBox.Enabled = false;
			this._showUnits2CheckBox.Location = new System.Drawing.Point(91, 64);
			this._showUnits2CheckBox.Name = "_showUnits2CheckBox";
			this._showUnits2CheckBox.Size = new System.Drawing.Size(92, 24);
			this._showUnits2CheckBox.TabIndex = 7;
			// 
			// _showUnits3CheckBox
			// 
			this._showUnits3CheckBox.AutoSize = true;
			this._showUnits3CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showUnits3CheckBox.Enabled = false;
			this._showUnits3CheckBox.Location = new System.Drawing.Point(91, 88);
			this._showUnits3CheckBox.Name = "_showUnits3CheckBox";
			this._showUnits3CheckBox.Size = new System.Drawing.Size(92, 24);
			this._showUnits3CheckBox.TabIndex = 11;
			// 
			// _showUnits4CheckBox
			// 
			this._showUnits4CheckBox.AutoSize = true;
			this._showUnits4CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showUnits4CheckBox.Enabled = false;
			this._showUnits4CheckBox.Location = new System.Drawing.Point(91, 112);
			this._showUnits4CheckBox.Name = "_showUnits4CheckBox";
			this._showUnits4CheckBox.Size = new System.Drawing.Size(92, 24);
			this._showUnits4CheckBox.TabIndex = 15;
			// 
			// _showUnits5CheckBox
			// 
			this._showUnits5CheckBox.AutoSize = true;
			this._showUnits5CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showUnits5CheckBox.Enabled = false;
			this._showUnits5CheckBox.Location = new System.Drawing.Point(91, 136);
			this._showUnits5CheckBox.Name = "_showUnits5CheckBox";
			this._showUnits5CheckBox.Size = new System.Drawing.Size(92, 24);
			this._showUnits5CheckBox.TabIndex = 19;
			// 
			// _showBilledAmountsLabel
			// 
			this._showBilledAmountsLabel.AddColon = false;
			this._showBilledAmountsLabel.AutoSize = true;
			this._showBilledAmountsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showBilledAmountsLabel.Location = new System.Drawing.Point(187, 48);
			this._showBilledAmountsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this._showBilledAmountsLabel.Name = "_showBilledAmountsLabel";
			this._showBilledAmountsLabel.Size = new System.Drawing.Size(130, 16);
			this._showBilledAmountsLabel.TabIndex = 4;
			this._showBilledAmountsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _showBilledAmount2CheckBox
			// 
			this._showBilledAmount2CheckBox.AutoSize = true;
			this._showBilledAmount2CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showBilledAmount2CheckBox.Enabled = false;
			this._showBilledAmount2CheckBox.Location = new System.Drawing.Point(183, 64);
			this._showBilledAmount2CheckBox.Name = "_showBilledAmount2CheckBox";
			this._showBilledAmount2CheckBox.Size = new System.Drawing.Size(134, 24);
			this._showBilledAmount2CheckBox.TabIndex = 8;
			// 
			// _showBilledAmount3CheckBox
			// 
			this._showBilledAmount3CheckBox.AutoSize = true;
			this._showBilledAmount3CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showBilledAmount3CheckBox.Enabled = false;
			this._showBilledAmount3CheckBox.Location = new System.Drawing.Point(183, 88);
			this._showBilledAmount3CheckBox.Name = "_showBilledAmount3CheckBox";
			this._showBilledAmount3CheckBox.Size = new System.Drawing.Size(134, 24);
			this._showBilledAmount3CheckBox.TabIndex = 12;
			// 
			// _showBilledAmount4CheckBox
			// 
			this._showBilledAmount4CheckBox.AutoSize = true;
			this._showBilledAmount4CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showBilledAmount4CheckBox.Enabled = false;
			this._showBilledAmount4CheckBox.Location = new System.Drawing.Point(183, 112);
			this._showBilledAmount4CheckBox.Name = "_showBilledAmount4CheckBox";
			this._showBilledAmount4CheckBox.Size = new System.Drawing.Size(134, 24);
			this._showBilledAmount4CheckBox.TabIndex = 16;
			// 
			// _showBilledAmount5CheckBox
			// 
			this._showBilledAmount5CheckBox.AutoSize = true;
			this._showBilledAmount5CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showBilledAmount5CheckBox.Enabled = false;
			this._showBilledAmount5CheckBox.Location = new System.Drawing.Point(183, 136);
			this._showBilledAmount5CheckBox.Name = "_showBilledAmount5CheckBox";
			this._showBilledAmount5CheckBox.Size = new System.Drawing.Size(134, 24);
			this._showBilledAmount5CheckBox.TabIndex = 20;
			// 
			// _showTaxableAmountsLabel
			// 
			this._showTaxableAmountsLabel.AddColon = false;
			this._showTaxableAmountsLabel.AutoSize = true;
			this._showTaxableAmountsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showTaxableAmountsLabel.Location = new System.Drawing.Point(321, 48);
			this._showTaxableAmountsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this._showTaxableAmountsLabel.Name = "_showTaxableAmountsLabel";
			this._showTaxableAmountsLabel.Size = new System.Drawing.Size(20, 16);
			this._showTaxableAmountsLabel.TabIndex = 5;
			this._showTaxableAmountsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _showTaxableAmount2CheckBox
			// 
			this._showTaxableAmount2CheckBox.AutoSize = true;
			this._showTaxableAmount2CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showTaxableAmount2CheckBox.Enabled = false;
			this._showTaxableAmount2CheckBox.Location = new System.Drawing.Point(317, 64);
			this._showTaxableAmount2CheckBox.Name = "_showTaxableAmount2CheckBox";
			this._showTaxableAmount2CheckBox.Size = new System.Drawing.Size(24, 24);
			this._showTaxableAmount2CheckBox.TabIndex = 9;
			// 
			// _showTaxableAmount3CheckBox
			// 
			this._showTaxableAmount3CheckBox.AutoSize = true;
			this._showTaxableAmount3CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showTaxableAmount3CheckBox.Enabled = false;
			this._showTaxableAmount3CheckBox.Location = new System.Drawing.Point(317, 88);
			this._showTaxableAmount3CheckBox.Name = "_showTaxableAmount3CheckBox";
			this._showTaxableAmount3CheckBox.Size = new System.Drawing.Size(24, 24);
			this._showTaxableAmount3CheckBox.TabIndex = 13;
			// 
			// _showTaxableAmount4CheckBox
			// 
			this._showTaxableAmount4CheckBox.AutoSize = true;
			this._showTaxableAmount4CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showTaxableAmount4CheckBox.Enabled = false;
			this._showTaxableAmount4CheckBox.Location = new System.Drawing.Point(317, 112);
			this._showTaxableAmount4CheckBox.Name = "_showTaxableAmount4CheckBox";
			this._showTaxableAmount4CheckBox.Size = new System.Drawing.Size(24, 24);
			this._showTaxableAmount4CheckBox.TabIndex = 17;
			// 
			// _showTaxableAmount5CheckBox
			// 
			this._showTaxableAmount5CheckBox.AutoSize = true;
			this._showTaxableAmount5CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._showTaxableAmount5CheckBox.Enabled = false;
			this._showTaxableAmount5CheckBox.Location = new System.Drawing.Point(317, 136);
			this._showTaxableAmount5CheckBox.Name = "_showTaxableAmount5CheckBox";
			this._showTaxableAmount5CheckBox.Size = new System.Drawing.Size(24, 24);
			this._showTaxableAmount5CheckBox.TabIndex = 21;
			// 
			// _entryDetailFieldsHeaderLabel
			// 
			this._entryDetailFieldsHeaderLabel.AutoSize = true;
			this._billingInfoLayoutPanel.SetColumnSpan(this._entryDetailFieldsHeaderLabel, 5);
			this._entryDetailFieldsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._entryDetailFieldsHeaderLabel.Location = new System.Drawing.Point(16, 168);
			this._entryDetailFieldsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._entryDetailFieldsHeaderLabel.Name = "_entryDetailFieldsHeaderLabel";
			this._entryDetailFieldsHeaderLabel.Size = new System.Drawing.Size(325, 16);
			this._entryDetailFieldsHeaderLabel.TabIndex = 22;
			// 
			// _detailSelectionListPanel
			// 
			this._detailSelectionListPanel.AutoSize = true;
			this._billingInfoLayoutPanel.SetColumnSpan(this._detailSelectionListPanel, 4);
			this._detailSelectionListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._detailSelectionListPanel.Location = new System.Drawing.Point(32, 184);
			this._detailSelectionListPanel.Margin = new System.Windows.Forms.Padding(0);
			this._detailSelectionListPanel.Name = "_detailSelectionListPanel";
			this._detailSelectionListPanel.Size = new System.Drawing.Size(309, 216);
			this._detailSelectionListPanel.TabIndex = 23;
			// 
			// _billingPictureBox
			// 
			this._billingPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._billingPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._billingPictureBox.Location = new System.Drawing.Point(8, 16);
			this._billingPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._billingPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._billingPictureBox.Name = "_billingPictureBox";
			this._billingPictureBox.Size = new System.Drawing.Size(309, 400);
			this._billingPictureBox.TabIndex = 0;
			this._billingPictureBox.TabStop = false;
			// 
			// _arInformationTabPage
			// 
			this._arInformationTabPage.Controls.Add(this._arInfoLayoutPanel);
			this._arInformationTabPage.Controls.Add(this._arPictureBox);
			this._arInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._arInformationTabPage.Name = "_arInformationTabPage";
			this._arInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._arInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._arInformationTabPage.TabIndex = 3;
			// 
			// _arInfoLayoutPanel
			// 
			this._arInfoLayoutPanel.AutoSize = true;
			this._arInfoLayoutPanel.ColumnCount = 3;
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._arInfoLayoutPanel.Controls.Add(this._arInformationInstructionLabel, 0, 0);
			this._arInfoLayoutPanel.Controls.Add(this._arRecapUltraCheckEditor, 1, 2);
			this._arInfoLayoutPanel.Controls.Add(this._arLedgerUltraCheckEditor, 1, 4);
			this._arInfoLayoutPanel.Controls.Add(this._arAgingUltraCheckEditor, 1, 6);
			this._arInfoLayoutPanel.Controls.Add(this._arDunningMessagesUltraCheckEditor, 1, 8);
			this._arInfoLayoutPanel.Controls.Add(this._arThruDateLabel, 1, 9);
			this._arInfoLayoutPanel.Controls.Add(this._arThruDateComboBox, 5, 9);
			this._arInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._arInfoLayoutPanel.Name = "_arInfoLayoutPanel";
			this._arInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._arInfoLayoutPanel.RowCount = 11;
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._arInfoLayoutPanel.TabIndex = 1;
			// 
			// _arInformationInstructionLabel
			// 
			this._arInformationInstructionLabel.AddColon = false;
			this._arInformationInstructionLabel.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arInformationInstructionLabel, 3);
			this._arInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._arInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._arInformationInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._arInformationInstructionLabel.Name = "_arInformationInstructionLabel";
			this._arInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._arInformationInstructionLabel.TabIndex = 0;
			this._arInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _arRecapUltraCheckEditor
			// 
			this._arRecapUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arRecapUltraCheckEditor, 2);
			this._arRecapUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arRecapUltraCheckEditor.Location = new System.Drawing.Point(32, 68);
			this._arRecapUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arRecapUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arRecapUltraCheckEditor.Name = "_arRecapUltraCheckEditor";
			this._arRecapUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arRecapUltraCheckEditor.TabIndex = 1;
			// 
			// _arLedgerUltraCheckEditor
			// 
			this._arLedgerUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arLedgerUltraCheckEditor, 2);
			this._arLedgerUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arLedgerUltraCheckEditor.Location = new System.Drawing.Point(32, 136);
			this._arLedgerUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arLedgerUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arLedgerUltraCheckEditor.Name = "_arLedgerUltraCheckEditor";
			this._arLedgerUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arLedgerUltraCheckEditor.TabIndex = 2;
			// 
			// _arAgingUltraCheckEditor
			// 
			this._arAgingUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arAgingUltraCheckEditor, 2);
			this._arAgingUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arAgingUltraCheckEditor.Location = new System.Drawing.Point(32, 204);
			this._arAgingUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arAgingUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arAgingUltraCheckEditor.Name = "_arAgingUltraCheckEditor";
			this._arAgingUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arAgingUltraCheckEditor.TabIndex = 3;
			// 
			// _arDunningMessagesUltraCheckEditor
			// 
			this._arDunningMessagesUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arDunningMessagesUltraCheckEditor, 2);
			this._arDunningMessagesUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDunningMessagesUltraCheckEditor.Location = new System.Drawing.Point(32, 272);
			this._arDunningMessagesUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arDunningMessagesUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDunningMessagesUltraCheckEditor.Name = "_arDunningMessagesUltraCheckEditor";
			this._arDunningMessagesUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arDunningMessagesUltraCheckEditor.TabIndex = 4;
			// 
			// _arThruDateLabel
			// 
			this._arThruDateLabel.AutoSize = true;
			this._arThruDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arThruDateLabel.Location = new System.Drawing.Point(32, 336);
			this._arThruDateLabel.Margin = new System.Windows.Forms.Padding(0, 40, 4, 4);
			this._arThruDateLabel.Name = "_arThruDateLabel";
			this._arThruDateLabel.Size = new System.Drawing.Size(93, 16);
			this._arThruDateLabel.TabIndex = 5;
			// 
			// _arThruDateComboBox
			// 
			this._arThruDateComboBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._arThruDateComboBox.Location = new System.Drawing.Point(129, 335);
			this._arThruDateComboBox.Margin = new System.Windows.Forms.Padding(0, 39, 0, 0);
			this._arThruDateComboBox.Name = "_arThruDateComboBox";
			this._arThruDateComboBox.Size = new System.Drawing.Size(144, 21);
			this._arThruDateComboBox.TabIndex = 6;
			// 
			// _arPictureBox
			// 
			this._arPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._arPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._arPictureBox.Location = new System.Drawing.Point(8, 16);
			this._arPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._arPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._arPictureBox.Name = "_arPictureBox";
			this._arPictureBox.Size = new System.Drawing.Size(309, 400);
			this._arPictureBox.TabIndex = 0;
			this._arPictureBox.TabStop = false;
			// 
			// _payStubInformationTabPage
			// 
			this._payStubInformationTabPage.Controls.Add(this._payStubInfoLayoutPanel);
			this._payStubInformationTabPage.Controls.Add(this._payStubPictureBox);
			this._payStubInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._payStubInformationTabPage.Name = "_payStubInformationTabPage";
			this._payStubInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._payStubInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._payStubInformationTabPage.TabIndex = 4;
			// 
			// _payStubInfoLayoutPanel
			// 
			this._payStubInfoLayoutPanel.AutoSize = true;
			this._payStubInfoLayoutPanel.ColumnCount = 3;
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubInformationInstructionLabel, 0, 0);
			this._payStubInfoLayoutPanel.Controls.Add(this._includePayStubUltraCheckEditor, 0, 2);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubOptionsHeaderLabel, 0, 3);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientIdUltraCheckEditor, 1, 4);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientNameUltraCheckEditor, 1, 5);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientPhoneNumberUltraCheckEditor, 1, 6);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubInvoiceNumberUltraCheckEditor, 1, 7);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubReferenceNumberUltraCheckEditor, 1, 8);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubInvoiceDateUltraCheckEditor, 1, 9);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubInvoiceDueDateUltraCheckEditor, 1, 10);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubAmountDueUltraCheckEditor, 2, 4);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubAmountEnclosedLineUltraCheckEditor, 2, 5);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubCreditCardPaymentUltraCheckEditor, 2, 6);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubArTermsUltraCheckEditor, 2, 7);
			this._payStubInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._payStubInfoLayoutPanel.Name = "_payStubInfoLayoutPanel";
			this._payStubInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._payStubInfoLayoutPanel.RowCount = 12;
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._payStubInfoLayoutPanel.TabIndex = 1;
			// 
			// _payStubInformationInstructionLabel
			// 
			this._payStubInformationInstructionLabel.AddColon = false;
			this._payStubInformationInstructionLabel.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._payStubInformationInstructionLabel, 3);
			this._payStubInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._payStubInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._payStubInformationInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._payStubInformationInstructionLabel.Name = "_payStubInformationInstructionLabel";
			this._payStubInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._payStubInformationInstructionLabel.TabIndex = 0;
			this._payStubInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _includePayStubUltraCheckEditor
			// 
			this._includePayStubUltraCheckEditor.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._includePayStubUltraCheckEditor, 3);
			this._includePayStubUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._includePayStubUltraCheckEditor.Location = new System.Drawing.Point(16, 64);
			this._includePayStubUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._includePayStubUltraCheckEditor.Name = "_includePayStubUltraCheckEditor";
			this._includePayStubUltraCheckEditor.Size = new System.Drawing.Size(325, 32);
			this._includePayStubUltraCheckEditor.TabIndex = 1;
			this._includePayStubUltraCheckEditor.CheckedChanged += new System.EventHandler(this.IncludePayStub_CheckedChanged);
			// 
			// _payStubOptionsHeaderLabel
			// 
			this._payStubOptionsHeaderLabel.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._payStubOptionsHeaderLabel, 3);
			this._payStubOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubOptionsHeaderLabel.Location = new System.Drawing.Point(16, 108);
			this._payStubOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._payStubOptionsHeaderLabel.Name = "_payStubOptionsHeaderLabel";
			this._payStubOptionsHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._payStubOptionsHeaderLabel.TabIndex = 2;
			// 
			// _payStubClientIdUltraCheckEditor
			// 
			this._payStubClientIdUltraCheckEditor.AutoSize = true;
			this._payStubClientIdUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientIdUltraCheckEditor.Enabled = false;
			this._payStubClientIdUltraCheckEditor.Location = new System.Drawing.Point(35, 139);
			this._payStubClientIdUltraCheckEditor.Name = "_payStubClientIdUltraCheckEditor";
			this._payStubClientIdUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientIdUltraCheckEditor.TabIndex = 3;
			// 
			// _payStubClientNameUltraCheckEditor
			// 
			this._payStubClientNameUltraCheckEditor.AutoSize = true;
			this._payStubClientNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientNameUltraCheckEditor.Enabled = false;
			this._payStubClientNameUltraCheckEditor.Location = new System.Drawing.Point(35, 171);
			this._payStubClientNameUltraCheckEditor.Name = "_payStubClientNameUltraCheckEditor";
			this._payStubClientNameUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientNameUltraCheckEditor.TabIndex = 4;
			// 
			// _payStubClientPhoneNumberUltraCheckEditor
			// 
			this._payStubClientPhoneNumberUltraCheckEditor.AutoSize = true;
			this._payStubClientPhoneNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientPhoneNumberUltraCheckEditor.Enabled = false;
			this._payStubClientPhoneNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 203);
			this._payStubClientPhoneNumberUltraCheckEditor.Name = "_payStubClientPhoneNumberUltraCheckEditor";
			this._payStubClientPhoneNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientPhoneNumberUltraCheckEditor.TabIndex = 5;
			// 
			// _payStubInvoiceNumberUltraCheckEditor
			// 
			this._payStubInvoiceNumberUltraCheckEditor.AutoSize = true;
			this._payStubInvoiceNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInvoiceNumberUltraCheckEditor.Enabled = false;
			this._payStubInvoiceNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 235);
			this._payStubInvoiceNumberUltraCheckEditor.Name = "_payStubInvoiceNumberUltraCheckEditor";
			this._payStubInvoiceNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubInvoiceNumberUltraCheckEditor.TabIndex = 6;
			// 
			// _payStubReferenceNumberUltraCheckEditor
			// 
			this._payStubReferenceNumberUltraCheckEditor.AutoSize = true;
			this._payStubReferenceNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubReferenceNumberUltraCheckEditor.Enabled = false;
			this._payStubReferenceNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 267);
			this._payStubReferenceNumberUltraCheckEditor.Name = "_payStubReferenceNumberUltraCheckEditor";
			this._payStubReferenceNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubReferenceNumberUltraCheckEditor.TabIndex = 7;
			// 
			// _payStubInvoiceDateUltraCheckEditor
			// 
			this._payStubInvoiceDateUltraCheckEditor.AutoSize = true;
			this._payStubInvoiceDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInvoiceDateUltraCheckEditor.Enabled = false;
			this._payStubInvoiceDateUltraCheckEditor.Location = new System.Drawing.Point(35, 299);
			this._payStubInvoiceDateUltraCheckEditor.Name = "_payStubInvoiceDateUltraCheckEditor";
			this._payStubInvoiceDateUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubInvoiceDateUltraCheckEditor.TabIndex = 8;
			// 
			// _payStubInvoiceDueDateUltraCheckEditor
			// 
			this._payStubInvoiceDueDateUltraCheckEditor.AutoSize = true;
			this._payStubInvoiceDueDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInvoiceDueDateUltraCheckEditor.Enabled = false;
			this._payStubInvoiceDueDateUltraCheckEditor.Location = new System.Drawing.Point(35, 331);
			this._payStubInvoiceDueDateUltraCheckEditor.Name = "_payStubInvoiceDueDateUltraCheckEditor";
			this._payStubInvoiceDueDateUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubInvoiceDueDateUltraCheckEditor.TabIndex = 9;
			// 
			// _payStubAmountDueUltraCheckEditor
			// 
			this._payStubAmountDueUltraCheckEditor.AutoSize = true;
			this._payStubAmountDueUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubAmountDueUltraCheckEditor.Enabled = false;
			this._payStubAmountDueUltraCheckEditor.Location = new System.Drawing.Point(189, 139);
			this._payStubAmountDueUltraCheckEditor.Name = "_payStubAmountDueUltraCheckEditor";
			this._payStubAmountDueUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubAmountDueUltraCheckEditor.TabIndex = 10;
			// 
			// _payStubAmountEnclosedLineUltraCheckEditor
			// 
			this._payStubAmountEnclosedLineUltraCheckEditor.AutoSize = true;
			this._payStubAmountEnclosedLineUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubAmountEnclosedLineUltraCheckEditor.Enabled = false;
			this._payStubAmountEnclosedLineUltraCheckEditor.Location = new System.Drawing.Point(189, 171);
			this._payStubAmountEnclosedLineUltraCheckEditor.Name = "_payStubAmountEnclosedLineUltraCheckEditor";
			this._payStubAmountEnclosedLineUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubAmountEnclosedLineUltraCheckEditor.TabIndex = 11;
			// 
			// _payStubCreditCardPaymentUltraCheckEditor
			// 
			this._payStubCreditCardPaymentUltraCheckEditor.AutoSize = true;
			this._payStubCreditCardPaymentUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubCreditCardPaymentUltraCheckEditor.Enabled = false;
			this._payStubCreditCardPaymentUltraCheckEditor.Location = new System.Drawing.Point(189, 203);
			this._payStubCreditCardPaymentUltraCheckEditor.Name = "_payStubCreditCardPaymentUltraCheckEditor";
			this._payStubCreditCardPaymentUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubCreditCardPaymentUltraCheckEditor.TabIndex = 12;
			// 
			// _payStubArTermsUltraCheckEditor
			// 
			this._payStubArTermsUltraCheckEditor.AutoSize = true;
			this._payStubArTermsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubArTermsUltraCheckEditor.Enabled = false;
			this._payStubArTermsUltraCheckEditor.Location = new System.Drawing.Point(189, 235);
			this._payStubArTermsUltraCheckEditor.Name = "_payStubArTermsUltraCheckEditor";
			this._payStubArTermsUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubArTermsUltraCheckEditor.TabIndex = 13;
			// 
			// _payStubPictureBox
			// 
			this._payStubPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._payStubPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._payStubPictureBox.Location = new System.Drawing.Point(8, 16);
			this._payStubPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.Name = "_payStubPictureBox";
			this._payStubPictureBox.Size = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.TabIndex = 0;
			this._payStubPictureBox.TabStop = false;
			// 
			// _buttonLayoutPanel
			// 
			this._buttonLayoutPanel.Controls.Add(this._cancelButton);
			this._buttonLayoutPanel.Controls.Add(this._finishButton);
			this._buttonLayoutPanel.Controls.Add(this._nextButton);
			this._buttonLayoutPanel.Controls.Add(this._backButton);
			this._buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 472);
			this._buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
			this._buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 4, 4, 4);
			this._buttonLayoutPanel.Size = new System.Drawing.Size(680, 40);
			this._buttonLayoutPanel.TabIndex = 1;
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(597, 8);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(4);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 3;
			this._cancelButton.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// _finishButton
			// 
			this._finishButton.AutoSize = true;
			this._finishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._finishButton.Location = new System.Drawing.Point(498, 8);
			this._finishButton.Margin = new System.Windows.Forms.Padding(20, 4, 20, 4);
			this._finishButton.Name = "_finishButton";
			this._finishButton.Size = new System.Drawing.Size(75, 23);
			this._finishButton.TabIndex = 2;
			this._finishButton.Click += new System.EventHandler(this.Finish_Click);
			// 
			// _nextButton
			// 
			this._nextButton.AutoSize = true;
			this._nextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._nextButton.Location = new System.Drawing.Point(399, 8);
			this._nextButton.Margin = new System.Windows.Forms.Padding(4);
			this._nextButton.Name = "_nextButton";
			this._nextButton.Size = new System.Drawing.Size(75, 23);
			this._nextButton.TabIndex = 1;
			this._nextButton.Click += new System.EventHandler(this.Next_Click);
			// 
			// _backButton
			// 
			this._backButton.AutoSize = true;
			this._backButton.Enabled = false;
			this._backButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._backButton.Location = new System.Drawing.Point(316, 8);
			this._backButton.Margin = new System.Windows.Forms.Padding(4);
			this._backButton.Name = "_backButton";
			this._backButton.Size = new System.Drawing.Size(75, 23);
			this._backButton.TabIndex = 0;
			this._backButton.Click += new System.EventHandler(this.Back_Click);
			// 
			// WizardInvoiceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._wizardPanel);
			this.Controls.Add(this._buttonLayoutPanel);
			this.Name = "WizardInvoiceForm";
			this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
			this.Controls.SetChildIndex(this._wizardPanel, 0);
			this._wizardPanel.ResumeLayout(false);
			this._wizardTabControl.ResumeLayout(false);
			this._mainTabPage.ResumeLayout(false);
			this._mainTabPage.PerformLayout();
			this._mainLayoutPanel.ResumeLayout(false);
			this._mainLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._includeTaxRegistrationNumberCheckBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._includeNotTaxInvoiceDistinctionCheckBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._mainPictureBox)).EndInit();
			this._headingInformationTabPage.ResumeLayout(false);
			this._headingInformationTabPage.PerformLayout();
			this._headingInfoLayoutPanel.ResumeLayout(false);
			this._headingInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._firmNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmName2UltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryAddressUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryPhoneNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmEmailUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmWebsiteUltraCheckEditor)).EndInit();
			this._logoLayoutPanel.ResumeLayout(false);
			this._logoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientIdUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientName2UltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientContactNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientPrimaryAddressUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._referenceNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._invoiceDueDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dividerLineUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._leadInTextUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._headingPictureBox)).EndInit();
			this._billingInformationTabPage.ResumeLayout(false);
			this._billingInformationTabPage.PerformLayout();
			this._billingInfoLayoutPanel.ResumeLayout(false);
			this._billingInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._groupingOptionsUltraDataSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy2DropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy3DropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy4DropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._groupBy5DropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._billingPictureBox)).EndInit();
			this._arInformationTabPage.ResumeLayout(false);
			this._arInformationTabPage.PerformLayout();
			this._arInfoLayoutPanel.ResumeLayout(false);
			this._arInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._arRecapUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arLedgerUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arAgingUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDunningMessagesUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arPictureBox)).EndInit();
			this._payStubInformationTabPage.ResumeLayout(false);
			this._payStubInformationTabPage.PerformLayout();
			this._payStubInfoLayoutPanel.ResumeLayout(false);
			this._payStubInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._includePayStubUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientIdUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientPhoneNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubReferenceNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubInvoiceDueDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountDueUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountEnclosedLineUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubCreditCardPaymentUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubArTermsUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubPictureBox)).EndInit();
			this._buttonLayoutPanel.ResumeLayout(false);
			this._buttonLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
