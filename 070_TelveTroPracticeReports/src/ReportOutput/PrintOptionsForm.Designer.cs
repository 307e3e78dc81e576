namespace TelveTro.Practice.Reports.ReportOutput
{
    public partial class PrintOptionsForm : TelveTro.Common.Controls.JalsaLiaForm
    {
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand _printerDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Printers", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrinterName");
            Infragistics.Win.Appearance _printerDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataBand _ultraDataSource_Band0 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Printers");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band0_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("PrinterName");
            Infragistics.Win.UltraWinDataSource.UltraDataBand _ultraDataSource_Band1 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("ExportTypes");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band1_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("ExportType");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band1_Column1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataBand _ultraDataSource_Band2 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("FileCabinet");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band2_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Location");
            Infragistics.Win.UltraWinDataSource.UltraDataBand _ultraDataSource_Band3 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("LabelTypes");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band3_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("FormatKey");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band3_Column1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataBand _ultraDataSource_Band4 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("LetterTypes");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band4_Column0 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("FormatKey");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn _ultraDataSource_Band4_Column1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridBand _printerLabelTypeDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("LabelTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerLabelTypeDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FormatKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerLabelTypeDropDownListDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _printerLabelTypeDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLabelTypeDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLabelTypeDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand _printerLabelPrinterDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Printers", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerLabelPrinterDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrinterName");
            Infragistics.Win.Appearance _printerLabelPrinterDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLabelPrinterDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLabelPrinterDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand _printerLetterTypeDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("LetterTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerLetterTypeDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FormatKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _printerLetterTypeDropDownListDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _printerLetterTypeDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLetterTypeDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _printerLetterTypeDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _fileCabinetFileByUltraOptionSet_Appearance = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem _fileCabinetFileByUltraOptionSet_Item0 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem _fileCabinetFileByUltraOptionSet_Item1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem _fileCabinetFileByUltraOptionSet_Item2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.UltraWinGrid.UltraGridBand _goFileRoomOutputTypeDropDownDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ExportTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ExportType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _goFileRoomOutputTypeDropDownDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand _fileOutputTypeDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ExportTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _fileOutputTypeDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ExportType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _fileOutputTypeDropDownListDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _draleRenOutputTypeDropDownDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _draleRenOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _draleRenOutputTypeDropDownDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _draleRenFileByUltraOptionSet_Appearance = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem _draleRenFileByUltraOptionSet_Item0 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem _draleRenFileByUltraOptionSet_Item1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem _draleRenFileByUltraOptionSet_Item2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.UltraWinGrid.UltraGridBand _draleRenOutputTypeDropDownDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ExportTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _draleRenOutputTypeDropDownDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ExportType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _draleRenOutputTypeDropDownDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _fileOutputTypeDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _fileOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _fileOutputTypeDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand _emailOutputTypeDropDownListDisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ExportTypes", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn _emailOutputTypeDropDownListDisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ExportType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn _emailOutputTypeDropDownListDisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance _emailOutputTypeDropDownListDisplayLayout_Override_CellAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _emailOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance _emailOutputTypeDropDownListDisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();
            this._printerHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._printerOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._ultraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._printerPropertiesButton = new System.Windows.Forms.Button();
            this._printerNumberOfCopiesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._printerNumberOfCopiesNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._printerCollateUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerPageRangeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._printerPageRangeAllUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerPageRangeCurrentUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerPageRangePagesUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerPageRangePagesUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._printerPageRangePagesDescriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._printerLabelOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerLabelTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._printerLabelPrinterLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._printerLabelPrinterDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._printerLabelPrinterPropertiesButton = new System.Windows.Forms.Button();
            this._printerLetterOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._printerLetterTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._fileCabinetHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._fileCabinetOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._fileCabinetDropDownList = new TelveTro.Practice.Controls.FileCabinetDataLocationControl();
            this._fileCabinetDataFirmUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._fileCabinetDataClientUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._fileCabinetStaffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._fileCabinetClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._fileCabinetFileByLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fileCabinetFileByUltraOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this._fileCabinetCreateLinkCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._goFileRoomHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._goFileRoomOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._goFileRoomOutputTypeDropDown = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._goFileRoomCreateLinkCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._draleRenHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._draleRenOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._draleRenOutputTypeDropDown = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._draleRenDataFirmUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._draleRenDataClientUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._draleRenClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._draleRenFileByLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._draleRenFileByUltraOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this._draleRenCreateLinkCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._fileHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._fileOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._fileOutputTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._fileDestinationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fileDestinationUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._fileDestinationUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._fileCreateLinkFileCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._emailHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._emailOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._emailOutputTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._emailSaveDraftsUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._emailRecipientsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._emailRecipientsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._emailRecipientsUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._onlineBillPayHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._onlineBillPayOutputUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._folderBrowserDialog = new Ookii.Dialogs.WinForms.VistaFolderBrowserDialog();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._printerOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerNumberOfCopiesNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerCollateUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangeAllUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangeCurrentUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangePagesUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangePagesUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelPrinterDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLetterOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLetterTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetDataFirmUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetDataClientUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetStaffSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetClientSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetFileByUltraOptionSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetCreateLinkCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomOutputTypeDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomCreateLinkCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenOutputTypeDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenDataFirmUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenDataClientUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenClientSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenFileByUltraOptionSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenCreateLinkCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileOutputTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileDestinationUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCreateLinkFileCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailOutputUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailOutputTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailSaveDraftsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailRecipientsUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineBillPayOutputUltraCheckEditor)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this._buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _printerHeaderLabel
            // 
            this._printerHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._printerHeaderLabel, 9);
            this._printerHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerHeaderLabel.Location = new System.Drawing.Point(11, 6);
            this._printerHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._printerHeaderLabel.Name = "_printerHeaderLabel";
            this._printerHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._printerHeaderLabel.TabIndex = 0;
            // 
            // _printerOutputUltraCheckEditor
            // 
            this._printerOutputUltraCheckEditor.AutoSize = true;
            this._printerOutputUltraCheckEditor.Checked = true;
            this._printerOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._printerOutputUltraCheckEditor, 3);
            this._printerOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 31);
            this._printerOutputUltraCheckEditor.Name = "_printerOutputUltraCheckEditor";
            this._printerOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._printerOutputUltraCheckEditor.TabIndex = 1;
            this._printerOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToPrinter_CheckedChanged);
            // 
            // _printerDropDownList
            // 
            this._printerDropDownList.AllowPopupMenu = false;
            this._printerDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._printerDropDownList, 3);
            this._printerDropDownList.DataMember = "Data.Printers";
            this._printerDropDownList.DataSource = this._ultraDataSource;
            _printerDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _printerDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _printerDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _printerDropDownListDisplayLayout_Band0_Column0});
            this._printerDropDownList.DisplayLayout.BandsSerializer.Add(_printerDropDownListDisplayLayout_Band0);
            _printerDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._printerDropDownList.DisplayLayout.Override.CellAppearance = _printerDropDownListDisplayLayout_Override_CellAppearance;
            _printerDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._printerDropDownList.DisplayLayout.Override.RowAlternateAppearance = _printerDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _printerDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._printerDropDownList.DisplayLayout.Override.RowAppearance = _printerDropDownListDisplayLayout_Override_RowAppearance;
            this._printerDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._printerDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._printerDropDownList.DisplayMember = "PrinterName";
            this._printerDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._printerDropDownList.Location = new System.Drawing.Point(332, 31);
            this._printerDropDownList.Name = "_printerDropDownList";
            this._printerDropDownList.Size = new System.Drawing.Size(272, 22);
            this._printerDropDownList.TabIndex = 2;
            this._printerDropDownList.ValueMember = "PrinterName";
            this._printerDropDownList.ValueChanged += new System.EventHandler(this.Printer_ValueChanged);
            // 
            // _ultraDataSource
            // 
            _ultraDataSource_Band0.Columns.AddRange(new object[] {
            _ultraDataSource_Band0_Column0});
            _ultraDataSource_Band1_Column0.DataType = typeof(int);
            _ultraDataSource_Band1.Columns.AddRange(new object[] {
            _ultraDataSource_Band1_Column0,
            _ultraDataSource_Band1_Column1});
            _ultraDataSource_Band2.Columns.AddRange(new object[] {
            _ultraDataSource_Band2_Column0});
            _ultraDataSource_Band3_Column0.DataType = typeof(int);
            _ultraDataSource_Band3.Columns.AddRange(new object[] {
            _ultraDataSource_Band3_Column0,
            _ultraDataSource_Band3_Column1});
            _ultraDataSource_Band4_Column0.DataType = typeof(int);
            _ultraDataSource_Band4.Columns.AddRange(new object[] {
            _ultraDataSource_Band4_Column0,
            _ultraDataSource_Band4_Column1});
            this._ultraDataSource.Band.ChildBands.AddRange(new object[] {
            _ultraDataSource_Band0,
            _ultraDataSource_Band1,
            _ultraDataSource_Band2,
            _ultraDataSource_Band3,
            _ultraDataSource_Band4});
            this._ultraDataSource.Band.Key = "Data";
            // 
            // _printerPropertiesButton
            // 
            this._printerPropertiesButton.AutoSize = true;
            this._printerPropertiesButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this._printerPropertiesButton, 2);
            this._printerPropertiesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._printerPropertiesButton.Location = new System.Drawing.Point(610, 31);
            this._printerPropertiesButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._printerPropertiesButton.Name = "_printerPropertiesButton";
            this._printerPropertiesButton.Size = new System.Drawing.Size(75, 23);
            this._printerPropertiesButton.TabIndex = 3;
            this._printerPropertiesButton.Click += new System.EventHandler(this.PrinterProperties_Click);
            // 
            // _printerNumberOfCopiesLabel
            // 
            this._printerNumberOfCopiesLabel.AutoSize = true;
            this._printerNumberOfCopiesLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._printerNumberOfCopiesLabel.Location = new System.Drawing.Point(329, 55);
            this._printerNumberOfCopiesLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._printerNumberOfCopiesLabel.Name = "_printerNumberOfCopiesLabel";
            this._printerNumberOfCopiesLabel.Size = new System.Drawing.Size(148, 21);
            this._printerNumberOfCopiesLabel.TabIndex = 4;
            // 
            // _printerNumberOfCopiesNumericUpDown
            // 
            this._printerNumberOfCopiesNumericUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerNumberOfCopiesNumericUpDown.Location = new System.Drawing.Point(480, 55);
            this._printerNumberOfCopiesNumericUpDown.Maximum = new decimal(new int[] {
            32767,
            0,
            0,
            0});
            this._printerNumberOfCopiesNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._printerNumberOfCopiesNumericUpDown.Name = "_printerNumberOfCopiesNumericUpDown";
            this._printerNumberOfCopiesNumericUpDown.Size = new System.Drawing.Size(50, 20);
            this._printerNumberOfCopiesNumericUpDown.TabIndex = 5;
            this._printerNumberOfCopiesNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _printerCollateUltraCheckEditor
            // 
            this._printerCollateUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._printerCollateUltraCheckEditor, 3);
            this._printerCollateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerCollateUltraCheckEditor.Location = new System.Drawing.Point(551, 55);
            this._printerCollateUltraCheckEditor.Margin = new System.Windows.Forms.Padding(18, 3, 3, 3);
            this._printerCollateUltraCheckEditor.Name = "_printerCollateUltraCheckEditor";
            this._printerCollateUltraCheckEditor.Size = new System.Drawing.Size(134, 18);
            this._printerCollateUltraCheckEditor.TabIndex = 6;
            // 
            // _printerPageRangeLabel
            // 
            this._printerPageRangeLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._printerPageRangeLabel, 8);
            this._printerPageRangeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangeLabel.Location = new System.Drawing.Point(35, 76);
            this._printerPageRangeLabel.Name = "_printerPageRangeLabel";
            this._printerPageRangeLabel.Size = new System.Drawing.Size(650, 24);
            this._printerPageRangeLabel.TabIndex = 7;
            // 
            // _printerPageRangeAllUltraCheckEditor
            // 
            this._printerPageRangeAllUltraCheckEditor.AutoSize = true;
            this._printerPageRangeAllUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangeAllUltraCheckEditor.Location = new System.Drawing.Point(83, 103);
            this._printerPageRangeAllUltraCheckEditor.Name = "_printerPageRangeAllUltraCheckEditor";
            this._printerPageRangeAllUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._printerPageRangeAllUltraCheckEditor.TabIndex = 8;
            this._printerPageRangeAllUltraCheckEditor.CheckedChanged += new System.EventHandler(this.PageRange_ValueChanged);
            // 
            // _printerPageRangeCurrentUltraCheckEditor
            // 
            this._printerPageRangeCurrentUltraCheckEditor.AutoSize = true;
            this._printerPageRangeCurrentUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangeCurrentUltraCheckEditor.Location = new System.Drawing.Point(83, 127);
            this._printerPageRangeCurrentUltraCheckEditor.Name = "_printerPageRangeCurrentUltraCheckEditor";
            this._printerPageRangeCurrentUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._printerPageRangeCurrentUltraCheckEditor.TabIndex = 9;
            this._printerPageRangeCurrentUltraCheckEditor.CheckedChanged += new System.EventHandler(this.PageRange_ValueChanged);
            // 
            // _printerPageRangePagesUltraCheckEditor
            // 
            this._printerPageRangePagesUltraCheckEditor.AddColon = true;
            this._printerPageRangePagesUltraCheckEditor.AutoSize = true;
            this._printerPageRangePagesUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangePagesUltraCheckEditor.Location = new System.Drawing.Point(83, 151);
            this._printerPageRangePagesUltraCheckEditor.Name = "_printerPageRangePagesUltraCheckEditor";
            this._printerPageRangePagesUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._printerPageRangePagesUltraCheckEditor.TabIndex = 10;
            this._printerPageRangePagesUltraCheckEditor.CheckedChanged += new System.EventHandler(this.PageRange_ValueChanged);
            // 
            // _printerPageRangePagesUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._printerPageRangePagesUltraTextEditor, 2);
            this._printerPageRangePagesUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangePagesUltraTextEditor.Location = new System.Drawing.Point(332, 151);
            this._printerPageRangePagesUltraTextEditor.Name = "_printerPageRangePagesUltraTextEditor";
            this._printerPageRangePagesUltraTextEditor.Size = new System.Drawing.Size(198, 21);
            this._printerPageRangePagesUltraTextEditor.TabIndex = 11;
            this._printerPageRangePagesUltraTextEditor.ValueChanged += new System.EventHandler(this.Pages_ValueChanged);
            // 
            // _printerPageRangePagesDescriptionLabel
            // 
            this._printerPageRangePagesDescriptionLabel.AddColon = false;
            this._tableLayoutPanel.SetColumnSpan(this._printerPageRangePagesDescriptionLabel, 3);
            this._printerPageRangePagesDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerPageRangePagesDescriptionLabel.Location = new System.Drawing.Point(536, 148);
            this._printerPageRangePagesDescriptionLabel.Name = "_printerPageRangePagesDescriptionLabel";
            this._printerPageRangePagesDescriptionLabel.Size = new System.Drawing.Size(149, 24);
            this._printerPageRangePagesDescriptionLabel.TabIndex = 12;
            // 
            // _printerLabelOutputUltraCheckEditor
            // 
            this._printerLabelOutputUltraCheckEditor.AutoSize = true;
            this._printerLabelOutputUltraCheckEditor.Checked = true;
            this._printerLabelOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._printerLabelOutputUltraCheckEditor, 2);
            this._printerLabelOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLabelOutputUltraCheckEditor.Location = new System.Drawing.Point(59, 199);
            this._printerLabelOutputUltraCheckEditor.Name = "_printerLabelOutputUltraCheckEditor";
            this._printerLabelOutputUltraCheckEditor.Size = new System.Drawing.Size(267, 18);
            this._printerLabelOutputUltraCheckEditor.TabIndex = 13;
            this._printerLabelOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToLabel_CheckedChanged);
            // 
            // _printerLabelTypeDropDownList
            // 
            this._printerLabelTypeDropDownList.AllowPopupMenu = false;
            this._printerLabelTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._printerLabelTypeDropDownList, 2);
            this._printerLabelTypeDropDownList.DataMember = "Data.LabelTypes";
            this._printerLabelTypeDropDownList.DataSource = this._ultraDataSource;
            _printerLabelTypeDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _printerLabelTypeDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _printerLabelTypeDropDownListDisplayLayout_Band0_Column0.Hidden = true;
            _printerLabelTypeDropDownListDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _printerLabelTypeDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _printerLabelTypeDropDownListDisplayLayout_Band0_Column0,
            _printerLabelTypeDropDownListDisplayLayout_Band0_Column1});
            this._printerLabelTypeDropDownList.DisplayLayout.BandsSerializer.Add(_printerLabelTypeDropDownListDisplayLayout_Band0);
            _printerLabelTypeDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._printerLabelTypeDropDownList.DisplayLayout.Override.CellAppearance = _printerLabelTypeDropDownListDisplayLayout_Override_CellAppearance;
            _printerLabelTypeDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._printerLabelTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = _printerLabelTypeDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _printerLabelTypeDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._printerLabelTypeDropDownList.DisplayLayout.Override.RowAppearance = _printerLabelTypeDropDownListDisplayLayout_Override_RowAppearance;
            this._printerLabelTypeDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._printerLabelTypeDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._printerLabelTypeDropDownList.DisplayMember = "Description";
            this._printerLabelTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLabelTypeDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._printerLabelTypeDropDownList.Location = new System.Drawing.Point(332, 199);
            this._printerLabelTypeDropDownList.Name = "_printerLabelTypeDropDownList";
            this._printerLabelTypeDropDownList.Size = new System.Drawing.Size(198, 22);
            this._printerLabelTypeDropDownList.TabIndex = 14;
            this._printerLabelTypeDropDownList.ValueMember = "FormatKey";
            // 
            // _printerLabelPrinterLabel
            // 
            this._printerLabelPrinterLabel.AutoSize = true;
            this._printerLabelPrinterLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLabelPrinterLabel.Location = new System.Drawing.Point(83, 220);
            this._printerLabelPrinterLabel.Name = "_printerLabelPrinterLabel";
            this._printerLabelPrinterLabel.Size = new System.Drawing.Size(243, 24);
            this._printerLabelPrinterLabel.TabIndex = 15;
            this._printerLabelPrinterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _printerLabelPrinterDropDownList
            // 
            this._printerLabelPrinterDropDownList.AllowPopupMenu = false;
            this._printerLabelPrinterDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._printerLabelPrinterDropDownList, 3);
            this._printerLabelPrinterDropDownList.DataMember = "Data.Printers";
            this._printerLabelPrinterDropDownList.DataSource = this._ultraDataSource;
            _printerLabelPrinterDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _printerLabelPrinterDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _printerLabelPrinterDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _printerLabelPrinterDropDownListDisplayLayout_Band0_Column0});
            this._printerLabelPrinterDropDownList.DisplayLayout.BandsSerializer.Add(_printerLabelPrinterDropDownListDisplayLayout_Band0);
            _printerLabelPrinterDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._printerLabelPrinterDropDownList.DisplayLayout.Override.CellAppearance = _printerLabelPrinterDropDownListDisplayLayout_Override_CellAppearance;
            _printerLabelPrinterDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._printerLabelPrinterDropDownList.DisplayLayout.Override.RowAlternateAppearance = _printerLabelPrinterDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _printerLabelPrinterDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._printerLabelPrinterDropDownList.DisplayLayout.Override.RowAppearance = _printerLabelPrinterDropDownListDisplayLayout_Override_RowAppearance;
            this._printerLabelPrinterDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._printerLabelPrinterDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._printerLabelPrinterDropDownList.DisplayMember = "PrinterName";
            this._printerLabelPrinterDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLabelPrinterDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._printerLabelPrinterDropDownList.Location = new System.Drawing.Point(332, 223);
            this._printerLabelPrinterDropDownList.Name = "_printerLabelPrinterDropDownList";
            this._printerLabelPrinterDropDownList.Size = new System.Drawing.Size(272, 22);
            this._printerLabelPrinterDropDownList.TabIndex = 16;
            this._printerLabelPrinterDropDownList.ValueMember = "PrinterName";
            this._printerLabelPrinterDropDownList.ValueChanged += new System.EventHandler(this.LabelPrinter_ValueChanged);
            // 
            // _printerLabelPrinterPropertiesButton
            // 
            this._printerLabelPrinterPropertiesButton.AutoSize = true;
            this._printerLabelPrinterPropertiesButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this._printerLabelPrinterPropertiesButton, 2);
            this._printerLabelPrinterPropertiesButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._printerLabelPrinterPropertiesButton.Location = new System.Drawing.Point(610, 223);
            this._printerLabelPrinterPropertiesButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._printerLabelPrinterPropertiesButton.Name = "_printerLabelPrinterPropertiesButton";
            this._printerLabelPrinterPropertiesButton.Size = new System.Drawing.Size(75, 23);
            this._printerLabelPrinterPropertiesButton.TabIndex = 17;
            this._printerLabelPrinterPropertiesButton.Click += new System.EventHandler(this.LabelPrinterProperties_Click);
            // 
            // _printerLetterOutputUltraCheckEditor
            // 
            this._printerLetterOutputUltraCheckEditor.AutoSize = true;
            this._printerLetterOutputUltraCheckEditor.Checked = true;
            this._printerLetterOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._printerLetterOutputUltraCheckEditor, 2);
            this._printerLetterOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLetterOutputUltraCheckEditor.Location = new System.Drawing.Point(59, 247);
            this._printerLetterOutputUltraCheckEditor.Name = "_printerLetterOutputUltraCheckEditor";
            this._printerLetterOutputUltraCheckEditor.Size = new System.Drawing.Size(267, 18);
            this._printerLetterOutputUltraCheckEditor.TabIndex = 18;
            this._printerLetterOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToLetter_CheckedChanged);
            // 
            // _printerLetterTypeDropDownList
            // 
            this._printerLetterTypeDropDownList.AllowPopupMenu = false;
            this._printerLetterTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._printerLetterTypeDropDownList, 2);
            this._printerLetterTypeDropDownList.DataMember = "Data.LetterTypes";
            this._printerLetterTypeDropDownList.DataSource = this._ultraDataSource;
            _printerLetterTypeDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _printerLetterTypeDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _printerLetterTypeDropDownListDisplayLayout_Band0_Column0.Hidden = true;
            _printerLetterTypeDropDownListDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _printerLetterTypeDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _printerLetterTypeDropDownListDisplayLayout_Band0_Column0,
            _printerLetterTypeDropDownListDisplayLayout_Band0_Column1});
            this._printerLetterTypeDropDownList.DisplayLayout.BandsSerializer.Add(_printerLetterTypeDropDownListDisplayLayout_Band0);
            _printerLetterTypeDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._printerLetterTypeDropDownList.DisplayLayout.Override.CellAppearance = _printerLetterTypeDropDownListDisplayLayout_Override_CellAppearance;
            _printerLetterTypeDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._printerLetterTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = _printerLetterTypeDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _printerLetterTypeDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._printerLetterTypeDropDownList.DisplayLayout.Override.RowAppearance = _printerLetterTypeDropDownListDisplayLayout_Override_RowAppearance;
            this._printerLetterTypeDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._printerLetterTypeDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._printerLetterTypeDropDownList.DisplayMember = "Description";
            this._printerLetterTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._printerLetterTypeDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._printerLetterTypeDropDownList.Location = new System.Drawing.Point(332, 247);
            this._printerLetterTypeDropDownList.Name = "_printerLetterTypeDropDownList";
            this._printerLetterTypeDropDownList.Size = new System.Drawing.Size(198, 22);
            this._printerLetterTypeDropDownList.TabIndex = 19;
            this._printerLetterTypeDropDownList.ValueMember = "FormatKey";
            // 
            // _fileCabinetHeaderLabel
            // 
            this._fileCabinetHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetHeaderLabel, 9);
            this._fileCabinetHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetHeaderLabel.Location = new System.Drawing.Point(11, 286);
            this._fileCabinetHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._fileCabinetHeaderLabel.Name = "_fileCabinetHeaderLabel";
            this._fileCabinetHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._fileCabinetHeaderLabel.TabIndex = 20;
            // 
            // _fileCabinetOutputUltraCheckEditor
            // 
            this._fileCabinetOutputUltraCheckEditor.AutoSize = true;
            this._fileCabinetOutputUltraCheckEditor.Checked = true;
            this._fileCabinetOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetOutputUltraCheckEditor, 3);
            this._fileCabinetOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 311);
            this._fileCabinetOutputUltraCheckEditor.Name = "_fileCabinetOutputUltraCheckEditor";
            this._fileCabinetOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._fileCabinetOutputUltraCheckEditor.TabIndex = 21;
            this._fileCabinetOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToFileCabinet_CheckedChanged);
            // 
            // _fileCabinetDropDownList
            // 
            this._fileCabinetDropDownList.AutoSize = true;
            this._fileCabinetDropDownList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._fileCabinetDropDownList.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetDropDownList, 3);
            this._fileCabinetDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetDropDownList.LabelVisible = false;
            this._fileCabinetDropDownList.Location = new System.Drawing.Point(329, 308);
            this._fileCabinetDropDownList.Margin = new System.Windows.Forms.Padding(0);
            this._fileCabinetDropDownList.MinimumSize = new System.Drawing.Size(278, 28);
            this._fileCabinetDropDownList.Name = "_fileCabinetDropDownList";
            this._fileCabinetDropDownList.Size = new System.Drawing.Size(278, 28);
            this._fileCabinetDropDownList.TabIndex = 22;
            // 
            // _fileCabinetDataFirmUltraCheckEditor
            // 
            this._fileCabinetDataFirmUltraCheckEditor.AutoSize = true;
            this._fileCabinetDataFirmUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetDataFirmUltraCheckEditor.Location = new System.Drawing.Point(83, 335);
            this._fileCabinetDataFirmUltraCheckEditor.Name = "_fileCabinetDataFirmUltraCheckEditor";
            this._fileCabinetDataFirmUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._fileCabinetDataFirmUltraCheckEditor.TabIndex = 23;
            this._fileCabinetDataFirmUltraCheckEditor.CheckedChanged += new System.EventHandler(this.FileCabinetData_ValueChanged);
            // 
            // _fileCabinetDataClientUltraCheckEditor
            // 
            this._fileCabinetDataClientUltraCheckEditor.AutoSize = true;
            this._fileCabinetDataClientUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetDataClientUltraCheckEditor.Location = new System.Drawing.Point(83, 359);
            this._fileCabinetDataClientUltraCheckEditor.Name = "_fileCabinetDataClientUltraCheckEditor";
            this._fileCabinetDataClientUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._fileCabinetDataClientUltraCheckEditor.TabIndex = 24;
            this._fileCabinetDataClientUltraCheckEditor.CheckedChanged += new System.EventHandler(this.FileCabinetData_ValueChanged);
            // 
            // _fileCabinetStaffSearchTextBox
            // 
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetStaffSearchTextBox, 2);
            this._fileCabinetStaffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetStaffSearchTextBox.Location = new System.Drawing.Point(332, 335);
            this._fileCabinetStaffSearchTextBox.Name = "_fileCabinetStaffSearchTextBox";
            this._fileCabinetStaffSearchTextBox.Size = new System.Drawing.Size(198, 21);
            this._fileCabinetStaffSearchTextBox.TabIndex = 25;
            this._fileCabinetStaffSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // _fileCabinetClientSearchTextBox
            // 
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetClientSearchTextBox, 2);
            this._fileCabinetClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetClientSearchTextBox.Location = new System.Drawing.Point(332, 359);
            this._fileCabinetClientSearchTextBox.Name = "_fileCabinetClientSearchTextBox";
            this._fileCabinetClientSearchTextBox.Size = new System.Drawing.Size(198, 21);
            this._fileCabinetClientSearchTextBox.TabIndex = 26;
            this._fileCabinetClientSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // _fileCabinetFileByLabel
            // 
            this._fileCabinetFileByLabel.AutoSize = true;
            this._fileCabinetFileByLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetFileByLabel.Location = new System.Drawing.Point(83, 386);
            this._fileCabinetFileByLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._fileCabinetFileByLabel.Name = "_fileCabinetFileByLabel";
            this._fileCabinetFileByLabel.Size = new System.Drawing.Size(243, 18);
            this._fileCabinetFileByLabel.TabIndex = 27;
            this._fileCabinetFileByLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _fileCabinetFileByUltraOptionSet
            // 
            _fileCabinetFileByUltraOptionSet_Appearance.BackColorDisabled = System.Drawing.Color.Transparent;
            this._fileCabinetFileByUltraOptionSet.Appearance = _fileCabinetFileByUltraOptionSet_Appearance;
            this._fileCabinetFileByUltraOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetFileByUltraOptionSet, 5);
            this._fileCabinetFileByUltraOptionSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetFileByUltraOptionSet.ItemOrigin = new System.Drawing.Point(0, 2);
            _fileCabinetFileByUltraOptionSet_Item0.DataValue = 1;
            _fileCabinetFileByUltraOptionSet_Item1.DataValue = 2;
            _fileCabinetFileByUltraOptionSet_Item2.DataValue = 3;
            this._fileCabinetFileByUltraOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            _fileCabinetFileByUltraOptionSet_Item0,
            _fileCabinetFileByUltraOptionSet_Item1,
            _fileCabinetFileByUltraOptionSet_Item2});
            this._fileCabinetFileByUltraOptionSet.ItemSpacingHorizontal = 8;
            this._fileCabinetFileByUltraOptionSet.Location = new System.Drawing.Point(332, 386);
            this._fileCabinetFileByUltraOptionSet.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._fileCabinetFileByUltraOptionSet.Name = "_fileCabinetFileByUltraOptionSet";
            this._fileCabinetFileByUltraOptionSet.Size = new System.Drawing.Size(353, 15);
            this._fileCabinetFileByUltraOptionSet.TabIndex = 28;
            this._fileCabinetFileByUltraOptionSet.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            // 
            // _fileCabinetCreateLinkCheckEditor
            // 
            this._fileCabinetCreateLinkCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._fileCabinetCreateLinkCheckEditor, 7);
            this._fileCabinetCreateLinkCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetCreateLinkCheckEditor.Location = new System.Drawing.Point(59, 407);
            this._fileCabinetCreateLinkCheckEditor.Name = "_fileCabinetCreateLinkCheckEditor";
            this._fileCabinetCreateLinkCheckEditor.Size = new System.Drawing.Size(626, 18);
            this._fileCabinetCreateLinkCheckEditor.TabIndex = 29;
            // 
            // _goFileRoomHeaderLabel
            // 
            this._goFileRoomHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._goFileRoomHeaderLabel, 9);
            this._goFileRoomHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._goFileRoomHeaderLabel.Location = new System.Drawing.Point(11, 446);
            this._goFileRoomHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._goFileRoomHeaderLabel.Name = "_goFileRoomHeaderLabel";
            this._goFileRoomHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._goFileRoomHeaderLabel.TabIndex = 30;
            // 
            // _goFileRoomOutputUltraCheckEditor
            // 
            this._goFileRoomOutputUltraCheckEditor.AutoSize = true;
            this._goFileRoomOutputUltraCheckEditor.Checked = true;
            this._goFileRoomOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._goFileRoomOutputUltraCheckEditor, 3);
            this._goFileRoomOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._goFileRoomOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 471);
            this._goFileRoomOutputUltraCheckEditor.Name = "_goFileRoomOutputUltraCheckEditor";
            this._goFileRoomOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._goFileRoomOutputUltraCheckEditor.TabIndex = 31;
            this._goFileRoomOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToGoFileRoom_CheckedChanged);
            // 
            // _goFileRoomOutputTypeDropDown
            // 
            this._goFileRoomOutputTypeDropDown.AllowPopupMenu = false;
            this._goFileRoomOutputTypeDropDown.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._goFileRoomOutputTypeDropDown, 2);
            this._goFileRoomOutputTypeDropDown.DataMember = "Data.ExportTypes";
            this._goFileRoomOutputTypeDropDown.DataSource = this._ultraDataSource;
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0.ColHeadersVisible = false;
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column0.Hidden = true;
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0.Columns.AddRange(new object[] {
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column0,
            _goFileRoomOutputTypeDropDownDisplayLayout_Band0_Column1});
            this._goFileRoomOutputTypeDropDown.DisplayLayout.BandsSerializer.Add(_goFileRoomOutputTypeDropDownDisplayLayout_Band0);
            _goFileRoomOutputTypeDropDownDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._goFileRoomOutputTypeDropDown.DisplayLayout.Override.CellAppearance = _goFileRoomOutputTypeDropDownDisplayLayout_Override_CellAppearance;
            _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._goFileRoomOutputTypeDropDown.DisplayLayout.Override.RowAlternateAppearance = _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance;
            _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._goFileRoomOutputTypeDropDown.DisplayLayout.Override.RowAppearance = _goFileRoomOutputTypeDropDownDisplayLayout_Override_RowAppearance;
            this._goFileRoomOutputTypeDropDown.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._goFileRoomOutputTypeDropDown.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._goFileRoomOutputTypeDropDown.DisplayMember = "Description";
            this._goFileRoomOutputTypeDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._goFileRoomOutputTypeDropDown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._goFileRoomOutputTypeDropDown.Location = new System.Drawing.Point(332, 471);
            this._goFileRoomOutputTypeDropDown.Name = "_goFileRoomOutputTypeDropDown";
            this._goFileRoomOutputTypeDropDown.Size = new System.Drawing.Size(198, 22);
            this._goFileRoomOutputTypeDropDown.TabIndex = 32;
            this._goFileRoomOutputTypeDropDown.ValueMember = "ExportType";
            // 
            // _goFileRoomCreateLinkCheckEditor
            // 
            this._goFileRoomCreateLinkCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._goFileRoomCreateLinkCheckEditor, 7);
            this._goFileRoomCreateLinkCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._goFileRoomCreateLinkCheckEditor.Location = new System.Drawing.Point(59, 495);
            this._goFileRoomCreateLinkCheckEditor.Name = "_goFileRoomCreateLinkCheckEditor";
            this._goFileRoomCreateLinkCheckEditor.Size = new System.Drawing.Size(626, 18);
            this._goFileRoomCreateLinkCheckEditor.TabIndex = 33;
            // 
            // _draleRenHeaderLabel
            // 
            this._draleRenHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._draleRenHeaderLabel, 9);
            this._draleRenHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenHeaderLabel.Location = new System.Drawing.Point(11, 534);
            this._draleRenHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._draleRenHeaderLabel.Name = "_draleRenHeaderLabel";
            this._draleRenHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._draleRenHeaderLabel.TabIndex = 34;
            // 
            // _draleRenOutputUltraCheckEditor
            // 
            this._draleRenOutputUltraCheckEditor.AutoSize = true;
            this._draleRenOutputUltraCheckEditor.Checked = true;
            this._draleRenOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._draleRenOutputUltraCheckEditor, 3);
            this._draleRenOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 559);
            this._draleRenOutputUltraCheckEditor.Name = "_draleRenOutputUltraCheckEditor";
            this._draleRenOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._draleRenOutputUltraCheckEditor.TabIndex = 35;
            this._draleRenOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToDraleRen_CheckedChanged);
            // 
            // _draleRenOutputTypeDropDown
            // 
            this._draleRenOutputTypeDropDown.AllowPopupMenu = false;
            this._draleRenOutputTypeDropDown.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._draleRenOutputTypeDropDown, 2);
            this._draleRenOutputTypeDropDown.DataMember = "Data.ExportTypes";
            this._draleRenOutputTypeDropDown.DataSource = this._ultraDataSource;
            _draleRenOutputTypeDropDownDisplayLayout_Band0.ColHeadersVisible = false;
            _draleRenOutputTypeDropDownDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _draleRenOutputTypeDropDownDisplayLayout_Band0_Column0.Hidden = true;
            _draleRenOutputTypeDropDownDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _draleRenOutputTypeDropDownDisplayLayout_Band0.Columns.AddRange(new object[] {
            _draleRenOutputTypeDropDownDisplayLayout_Band0_Column0,
            _draleRenOutputTypeDropDownDisplayLayout_Band0_Column1});
            this._draleRenOutputTypeDropDown.DisplayLayout.BandsSerializer.Add(_draleRenOutputTypeDropDownDisplayLayout_Band0);
            _draleRenOutputTypeDropDownDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._draleRenOutputTypeDropDown.DisplayLayout.Override.CellAppearance = _draleRenOutputTypeDropDownDisplayLayout_Override_CellAppearance;
            _draleRenOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._draleRenOutputTypeDropDown.DisplayLayout.Override.RowAlternateAppearance = _draleRenOutputTypeDropDownDisplayLayout_Override_RowAlternateAppearance;
            _draleRenOutputTypeDropDownDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._draleRenOutputTypeDropDown.DisplayLayout.Override.RowAppearance = _draleRenOutputTypeDropDownDisplayLayout_Override_RowAppearance;
            this._draleRenOutputTypeDropDown.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._draleRenOutputTypeDropDown.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._draleRenOutputTypeDropDown.DisplayMember = "Description";
            this._draleRenOutputTypeDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenOutputTypeDropDown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._draleRenOutputTypeDropDown.Location = new System.Drawing.Point(332, 559);
            this._draleRenOutputTypeDropDown.Name = "_draleRenOutputTypeDropDown";
            this._draleRenOutputTypeDropDown.Size = new System.Drawing.Size(198, 22);
            this._draleRenOutputTypeDropDown.TabIndex = 36;
            this._draleRenOutputTypeDropDown.ValueMember = "ExportType";
            // 
            // _draleRenDataFirmUltraCheckEditor
            // 
            this._draleRenDataFirmUltraCheckEditor.AutoSize = true;
            this._draleRenDataFirmUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenDataFirmUltraCheckEditor.Location = new System.Drawing.Point(83, 583);
            this._draleRenDataFirmUltraCheckEditor.Name = "_draleRenDataFirmUltraCheckEditor";
            this._draleRenDataFirmUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._draleRenDataFirmUltraCheckEditor.TabIndex = 37;
            this._draleRenDataFirmUltraCheckEditor.CheckedChanged += new System.EventHandler(this.DraleRenData_ValueChanged);
            // 
            // _draleRenDataClientUltraCheckEditor
            // 
            this._draleRenDataClientUltraCheckEditor.AutoSize = true;
            this._draleRenDataClientUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenDataClientUltraCheckEditor.Location = new System.Drawing.Point(83, 607);
            this._draleRenDataClientUltraCheckEditor.Name = "_draleRenDataClientUltraCheckEditor";
            this._draleRenDataClientUltraCheckEditor.Size = new System.Drawing.Size(243, 18);
            this._draleRenDataClientUltraCheckEditor.TabIndex = 38;
            this._draleRenDataClientUltraCheckEditor.CheckedChanged += new System.EventHandler(this.DraleRenData_ValueChanged);
            // 
            // _draleRenClientSearchTextBox
            // 
            this._tableLayoutPanel.SetColumnSpan(this._draleRenClientSearchTextBox, 2);
            this._draleRenClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenClientSearchTextBox.Location = new System.Drawing.Point(332, 607);
            this._draleRenClientSearchTextBox.Name = "_draleRenClientSearchTextBox";
            this._draleRenClientSearchTextBox.Size = new System.Drawing.Size(198, 21);
            this._draleRenClientSearchTextBox.TabIndex = 39;
            this._draleRenClientSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // _draleRenFileByLabel
            // 
            this._draleRenFileByLabel.AutoSize = true;
            this._draleRenFileByLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenFileByLabel.Location = new System.Drawing.Point(83, 634);
            this._draleRenFileByLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._draleRenFileByLabel.Name = "_draleRenFileByLabel";
            this._draleRenFileByLabel.Size = new System.Drawing.Size(243, 18);
            this._draleRenFileByLabel.TabIndex = 40;
            this._draleRenFileByLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _draleRenFileByUltraOptionSet
            // 
            _draleRenFileByUltraOptionSet_Appearance.BackColorDisabled = System.Drawing.Color.Transparent;
            this._draleRenFileByUltraOptionSet.Appearance = _draleRenFileByUltraOptionSet_Appearance;
            this._draleRenFileByUltraOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this._tableLayoutPanel.SetColumnSpan(this._draleRenFileByUltraOptionSet, 5);
            this._draleRenFileByUltraOptionSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenFileByUltraOptionSet.ItemOrigin = new System.Drawing.Point(0, 2);
            _draleRenFileByUltraOptionSet_Item0.DataValue = 1;
            _draleRenFileByUltraOptionSet_Item1.DataValue = 2;
            _draleRenFileByUltraOptionSet_Item2.DataValue = 3;
            this._draleRenFileByUltraOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            _draleRenFileByUltraOptionSet_Item0,
            _draleRenFileByUltraOptionSet_Item1,
            _draleRenFileByUltraOptionSet_Item2});
            this._draleRenFileByUltraOptionSet.ItemSpacingHorizontal = 8;
            this._draleRenFileByUltraOptionSet.Location = new System.Drawing.Point(332, 634);
            this._draleRenFileByUltraOptionSet.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._draleRenFileByUltraOptionSet.Name = "_draleRenFileByUltraOptionSet";
            this._draleRenFileByUltraOptionSet.Size = new System.Drawing.Size(353, 15);
            this._draleRenFileByUltraOptionSet.TabIndex = 41;
            this._draleRenFileByUltraOptionSet.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            // 
            // _draleRenCreateLinkCheckEditor
            // 
            this._draleRenCreateLinkCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._draleRenCreateLinkCheckEditor, 7);
            this._draleRenCreateLinkCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._draleRenCreateLinkCheckEditor.Location = new System.Drawing.Point(59, 655);
            this._draleRenCreateLinkCheckEditor.Name = "_draleRenCreateLinkCheckEditor";
            this._draleRenCreateLinkCheckEditor.Size = new System.Drawing.Size(626, 18);
            this._draleRenCreateLinkCheckEditor.TabIndex = 42;
            // 
            // _fileHeaderLabel
            // 
            this._fileHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._fileHeaderLabel, 9);
            this._fileHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileHeaderLabel.Location = new System.Drawing.Point(11, 694);
            this._fileHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._fileHeaderLabel.Name = "_fileHeaderLabel";
            this._fileHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._fileHeaderLabel.TabIndex = 43;
            // 
            // _fileOutputUltraCheckEditor
            // 
            this._fileOutputUltraCheckEditor.AutoSize = true;
            this._fileOutputUltraCheckEditor.Checked = true;
            this._fileOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._fileOutputUltraCheckEditor, 3);
            this._fileOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 719);
            this._fileOutputUltraCheckEditor.Name = "_fileOutputUltraCheckEditor";
            this._fileOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._fileOutputUltraCheckEditor.TabIndex = 44;
            this._fileOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToFile_CheckedChanged);
            // 
            // _fileOutputTypeDropDownList
            // 
            this._fileOutputTypeDropDownList.AllowPopupMenu = false;
            this._fileOutputTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._fileOutputTypeDropDownList, 2);
            this._fileOutputTypeDropDownList.DataMember = "Data.ExportTypes";
            this._fileOutputTypeDropDownList.DataSource = this._ultraDataSource;
            _fileOutputTypeDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _fileOutputTypeDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _fileOutputTypeDropDownListDisplayLayout_Band0_Column0.Hidden = true;
            _fileOutputTypeDropDownListDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _fileOutputTypeDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _fileOutputTypeDropDownListDisplayLayout_Band0_Column0,
            _fileOutputTypeDropDownListDisplayLayout_Band0_Column1});
            this._fileOutputTypeDropDownList.DisplayLayout.BandsSerializer.Add(_fileOutputTypeDropDownListDisplayLayout_Band0);
            _fileOutputTypeDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._fileOutputTypeDropDownList.DisplayLayout.Override.CellAppearance = _fileOutputTypeDropDownListDisplayLayout_Override_CellAppearance;
            _fileOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._fileOutputTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = _fileOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _fileOutputTypeDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._fileOutputTypeDropDownList.DisplayLayout.Override.RowAppearance = _fileOutputTypeDropDownListDisplayLayout_Override_RowAppearance;
            this._fileOutputTypeDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._fileOutputTypeDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._fileOutputTypeDropDownList.DisplayMember = "Description";
            this._fileOutputTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileOutputTypeDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._fileOutputTypeDropDownList.Location = new System.Drawing.Point(332, 719);
            this._fileOutputTypeDropDownList.Name = "_fileOutputTypeDropDownList";
            this._fileOutputTypeDropDownList.Size = new System.Drawing.Size(198, 22);
            this._fileOutputTypeDropDownList.TabIndex = 45;
            this._fileOutputTypeDropDownList.ValueMember = "ExportType";
            this._fileOutputTypeDropDownList.TextChanged += new System.EventHandler(this.OutputType_TextChanged);
            // 
            // _fileDestinationLabel
            // 
            this._fileDestinationLabel.AutoSize = true;
            this._fileDestinationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileDestinationLabel.Location = new System.Drawing.Point(83, 740);
            this._fileDestinationLabel.Name = "_fileDestinationLabel";
            this._fileDestinationLabel.Size = new System.Drawing.Size(243, 24);
            this._fileDestinationLabel.TabIndex = 46;
            this._fileDestinationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _fileDestinationUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._fileDestinationUltraTextEditor, 4);
            this._fileDestinationUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileDestinationUltraTextEditor.Location = new System.Drawing.Point(332, 743);
            this._fileDestinationUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this._fileDestinationUltraTextEditor.Name = "_fileDestinationUltraTextEditor";
            this._fileDestinationUltraTextEditor.Size = new System.Drawing.Size(326, 21);
            this._fileDestinationUltraTextEditor.TabIndex = 47;
            // 
            // _fileDestinationUltraButton
            // 
            this._fileDestinationUltraButton.Location = new System.Drawing.Point(664, 743);
            this._fileDestinationUltraButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._fileDestinationUltraButton.Name = "_fileDestinationUltraButton";
            this._fileDestinationUltraButton.Size = new System.Drawing.Size(24, 21);
            this._fileDestinationUltraButton.TabIndex = 48;
            this._fileDestinationUltraButton.Click += new System.EventHandler(this.Destination_Click);
            // 
            // _fileCreateLinkFileCheckEditor
            // 
            this._fileCreateLinkFileCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._fileCreateLinkFileCheckEditor, 7);
            this._fileCreateLinkFileCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCreateLinkFileCheckEditor.Location = new System.Drawing.Point(59, 767);
            this._fileCreateLinkFileCheckEditor.Name = "_fileCreateLinkFileCheckEditor";
            this._fileCreateLinkFileCheckEditor.Size = new System.Drawing.Size(626, 18);
            this._fileCreateLinkFileCheckEditor.TabIndex = 49;
            // 
            // _emailHeaderLabel
            // 
            this._emailHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._emailHeaderLabel, 9);
            this._emailHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailHeaderLabel.Location = new System.Drawing.Point(11, 806);
            this._emailHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._emailHeaderLabel.Name = "_emailHeaderLabel";
            this._emailHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._emailHeaderLabel.TabIndex = 50;
            // 
            // _emailOutputUltraCheckEditor
            // 
            this._emailOutputUltraCheckEditor.AutoSize = true;
            this._emailOutputUltraCheckEditor.Checked = true;
            this._emailOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._emailOutputUltraCheckEditor, 3);
            this._emailOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 831);
            this._emailOutputUltraCheckEditor.Name = "_emailOutputUltraCheckEditor";
            this._emailOutputUltraCheckEditor.Size = new System.Drawing.Size(291, 18);
            this._emailOutputUltraCheckEditor.TabIndex = 51;
            this._emailOutputUltraCheckEditor.CheckedChanged += new System.EventHandler(this.OutputToEmail_CheckedChanged);
            // 
            // _emailOutputTypeDropDownList
            // 
            this._emailOutputTypeDropDownList.AllowPopupMenu = false;
            this._emailOutputTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._tableLayoutPanel.SetColumnSpan(this._emailOutputTypeDropDownList, 2);
            this._emailOutputTypeDropDownList.DataMember = "Data.ExportTypes";
            this._emailOutputTypeDropDownList.DataSource = this._ultraDataSource;
            _emailOutputTypeDropDownListDisplayLayout_Band0.ColHeadersVisible = false;
            _emailOutputTypeDropDownListDisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
            _emailOutputTypeDropDownListDisplayLayout_Band0_Column0.Hidden = true;
            _emailOutputTypeDropDownListDisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
            _emailOutputTypeDropDownListDisplayLayout_Band0.Columns.AddRange(new object[] {
            _emailOutputTypeDropDownListDisplayLayout_Band0_Column0,
            _emailOutputTypeDropDownListDisplayLayout_Band0_Column1});
            this._emailOutputTypeDropDownList.DisplayLayout.BandsSerializer.Add(_emailOutputTypeDropDownListDisplayLayout_Band0);
            _emailOutputTypeDropDownListDisplayLayout_Override_CellAppearance.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._emailOutputTypeDropDownList.DisplayLayout.Override.CellAppearance = _emailOutputTypeDropDownListDisplayLayout_Override_CellAppearance;
            _emailOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._emailOutputTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = _emailOutputTypeDropDownListDisplayLayout_Override_RowAlternateAppearance;
            _emailOutputTypeDropDownListDisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._emailOutputTypeDropDownList.DisplayLayout.Override.RowAppearance = _emailOutputTypeDropDownListDisplayLayout_Override_RowAppearance;
            this._emailOutputTypeDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._emailOutputTypeDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._emailOutputTypeDropDownList.DisplayMember = "Description";
            this._emailOutputTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailOutputTypeDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._emailOutputTypeDropDownList.Location = new System.Drawing.Point(332, 831);
            this._emailOutputTypeDropDownList.Name = "_emailOutputTypeDropDownList";
            this._emailOutputTypeDropDownList.Size = new System.Drawing.Size(198, 22);
            this._emailOutputTypeDropDownList.TabIndex = 52;
            this._emailOutputTypeDropDownList.ValueMember = "ExportType";
            // 
            // _emailSaveDraftsUltraCheckEditor
            // 
            this._emailSaveDraftsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._emailSaveDraftsUltraCheckEditor, 3);
            this._emailSaveDraftsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailSaveDraftsUltraCheckEditor.Location = new System.Drawing.Point(551, 831);
            this._emailSaveDraftsUltraCheckEditor.Margin = new System.Windows.Forms.Padding(18, 3, 3, 3);
            this._emailSaveDraftsUltraCheckEditor.Name = "_emailSaveDraftsUltraCheckEditor";
            this._emailSaveDraftsUltraCheckEditor.Size = new System.Drawing.Size(134, 18);
            this._emailSaveDraftsUltraCheckEditor.TabIndex = 53;
            // 
            // _emailRecipientsLabel
            // 
            this._emailRecipientsLabel.AutoSize = true;
            this._emailRecipientsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailRecipientsLabel.Location = new System.Drawing.Point(83, 852);
            this._emailRecipientsLabel.Name = "_emailRecipientsLabel";
            this._emailRecipientsLabel.Size = new System.Drawing.Size(243, 24);
            this._emailRecipientsLabel.TabIndex = 54;
            this._emailRecipientsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _emailRecipientsUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._emailRecipientsUltraTextEditor, 4);
            this._emailRecipientsUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailRecipientsUltraTextEditor.Location = new System.Drawing.Point(332, 855);
            this._emailRecipientsUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this._emailRecipientsUltraTextEditor.Name = "_emailRecipientsUltraTextEditor";
            this._emailRecipientsUltraTextEditor.Size = new System.Drawing.Size(326, 21);
            this._emailRecipientsUltraTextEditor.TabIndex = 55;
            // 
            // _emailRecipientsUltraButton
            // 
            this._emailRecipientsUltraButton.Location = new System.Drawing.Point(664, 855);
            this._emailRecipientsUltraButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._emailRecipientsUltraButton.Name = "_emailRecipientsUltraButton";
            this._emailRecipientsUltraButton.Size = new System.Drawing.Size(24, 21);
            this._emailRecipientsUltraButton.TabIndex = 56;
            this._emailRecipientsUltraButton.Click += new System.EventHandler(this.Recipients_Click);
            // 
            // _onlineBillPayHeaderLabel
            // 
            this._onlineBillPayHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._onlineBillPayHeaderLabel, 9);
            this._onlineBillPayHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._onlineBillPayHeaderLabel.Location = new System.Drawing.Point(11, 894);
            this._onlineBillPayHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 18, 3, 0);
            this._onlineBillPayHeaderLabel.Name = "_onlineBillPayHeaderLabel";
            this._onlineBillPayHeaderLabel.Size = new System.Drawing.Size(674, 22);
            this._onlineBillPayHeaderLabel.TabIndex = 57;
            // 
            // _onlineBillPayOutputUltraCheckEditor
            // 
            this._onlineBillPayOutputUltraCheckEditor.AutoSize = true;
            this._onlineBillPayOutputUltraCheckEditor.Checked = true;
            this._onlineBillPayOutputUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._tableLayoutPanel.SetColumnSpan(this._onlineBillPayOutputUltraCheckEditor, 8);
            this._onlineBillPayOutputUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._onlineBillPayOutputUltraCheckEditor.Location = new System.Drawing.Point(35, 919);
            this._onlineBillPayOutputUltraCheckEditor.Name = "_onlineBillPayOutputUltraCheckEditor";
            this._onlineBillPayOutputUltraCheckEditor.Size = new System.Drawing.Size(650, 18);
            this._onlineBillPayOutputUltraCheckEditor.TabIndex = 58;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(530, 12);
            this._okButton.Margin = new System.Windows.Forms.Padding(4);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(613, 12);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(4);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.ColumnCount = 11;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._onlineBillPayOutputUltraCheckEditor, 2, 34);
            this._tableLayoutPanel.Controls.Add(this._onlineBillPayHeaderLabel, 1, 33);
            this._tableLayoutPanel.Controls.Add(this._emailRecipientsUltraButton, 9, 32);
            this._tableLayoutPanel.Controls.Add(this._emailRecipientsUltraTextEditor, 5, 32);
            this._tableLayoutPanel.Controls.Add(this._emailRecipientsLabel, 4, 32);
            this._tableLayoutPanel.Controls.Add(this._emailSaveDraftsUltraCheckEditor, 7, 31);
            this._tableLayoutPanel.Controls.Add(this._emailOutputTypeDropDownList, 5, 31);
            this._tableLayoutPanel.Controls.Add(this._emailOutputUltraCheckEditor, 2, 31);
            this._tableLayoutPanel.Controls.Add(this._emailHeaderLabel, 1, 30);
            this._tableLayoutPanel.Controls.Add(this._fileCreateLinkFileCheckEditor, 3, 29);
            this._tableLayoutPanel.Controls.Add(this._fileDestinationUltraButton, 9, 28);
            this._tableLayoutPanel.Controls.Add(this._fileDestinationUltraTextEditor, 5, 28);
            this._tableLayoutPanel.Controls.Add(this._fileDestinationLabel, 4, 28);
            this._tableLayoutPanel.Controls.Add(this._fileOutputTypeDropDownList, 5, 27);
            this._tableLayoutPanel.Controls.Add(this._fileOutputUltraCheckEditor, 2, 27);
            this._tableLayoutPanel.Controls.Add(this._fileHeaderLabel, 1, 26);
            this._tableLayoutPanel.Controls.Add(this._draleRenCreateLinkCheckEditor, 3, 25);
            this._tableLayoutPanel.Controls.Add(this._draleRenFileByUltraOptionSet, 5, 24);
            this._tableLayoutPanel.Controls.Add(this._draleRenFileByLabel, 4, 24);
            this._tableLayoutPanel.Controls.Add(this._draleRenClientSearchTextBox, 5, 23);
            this._tableLayoutPanel.Controls.Add(this._draleRenDataClientUltraCheckEditor, 4, 23);
            this._tableLayoutPanel.Controls.Add(this._draleRenDataFirmUltraCheckEditor, 4, 22);
            this._tableLayoutPanel.Controls.Add(this._draleRenOutputTypeDropDown, 5, 21);
            this._tableLayoutPanel.Controls.Add(this._draleRenOutputUltraCheckEditor, 2, 21);
            this._tableLayoutPanel.Controls.Add(this._draleRenHeaderLabel, 1, 20);
            this._tableLayoutPanel.Controls.Add(this._goFileRoomCreateLinkCheckEditor, 3, 19);
            this._tableLayoutPanel.Controls.Add(this._goFileRoomOutputTypeDropDown, 5, 18);
            this._tableLayoutPanel.Controls.Add(this._goFileRoomOutputUltraCheckEditor, 2, 18);
            this._tableLayoutPanel.Controls.Add(this._goFileRoomHeaderLabel, 1, 17);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetCreateLinkCheckEditor, 3, 16);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetFileByUltraOptionSet, 5, 15);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetFileByLabel, 4, 15);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetClientSearchTextBox, 5, 14);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetDataClientUltraCheckEditor, 4, 14);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetStaffSearchTextBox, 5, 13);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetDataFirmUltraCheckEditor, 4, 13);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetDropDownList, 5, 12);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetOutputUltraCheckEditor, 2, 12);
            this._tableLayoutPanel.Controls.Add(this._fileCabinetHeaderLabel, 1, 11);
            this._tableLayoutPanel.Controls.Add(this._printerLetterTypeDropDownList, 5, 10);
            this._tableLayoutPanel.Controls.Add(this._printerLetterOutputUltraCheckEditor, 3, 10);
            this._tableLayoutPanel.Controls.Add(this._printerLabelPrinterPropertiesButton, 8, 9);
            this._tableLayoutPanel.Controls.Add(this._printerLabelPrinterDropDownList, 5, 9);
            this._tableLayoutPanel.Controls.Add(this._printerLabelPrinterLabel, 4, 9);
            this._tableLayoutPanel.Controls.Add(this._printerLabelOutputUltraCheckEditor, 3, 8);
            this._tableLayoutPanel.Controls.Add(this._printerLabelTypeDropDownList, 5, 8);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangePagesDescriptionLabel, 7, 6);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangePagesUltraTextEditor, 5, 6);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangePagesUltraCheckEditor, 4, 6);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangeCurrentUltraCheckEditor, 4, 5);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangeAllUltraCheckEditor, 4, 4);
            this._tableLayoutPanel.Controls.Add(this._printerPageRangeLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._printerCollateUltraCheckEditor, 7, 2);
            this._tableLayoutPanel.Controls.Add(this._printerNumberOfCopiesNumericUpDown, 6, 2);
            this._tableLayoutPanel.Controls.Add(this._printerNumberOfCopiesLabel, 5, 2);
            this._tableLayoutPanel.Controls.Add(this._printerPropertiesButton, 8, 1);
            this._tableLayoutPanel.Controls.Add(this._printerDropDownList, 5, 1);
            this._tableLayoutPanel.Controls.Add(this._printerOutputUltraCheckEditor, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._printerHeaderLabel, 1, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 35;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(700, 940);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _buttonLayoutPanel
            // 
            this._buttonLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonLayoutPanel.Controls.Add(this._okButton);
            this._buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 940);
            this._buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 8, 8, 8);
            this._buttonLayoutPanel.Size = new System.Drawing.Size(700, 44);
            this._buttonLayoutPanel.TabIndex = 1;
            // 
            // PrintOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(700, 984);
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this._buttonLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintOptionsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._printerOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerNumberOfCopiesNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerCollateUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangeAllUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangeCurrentUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangePagesUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerPageRangePagesUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLabelPrinterDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLetterOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._printerLetterTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetDataFirmUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetDataClientUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetStaffSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetClientSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetFileByUltraOptionSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCabinetCreateLinkCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomOutputTypeDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._goFileRoomCreateLinkCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenOutputTypeDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenDataFirmUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenDataClientUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenClientSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenFileByUltraOptionSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._draleRenCreateLinkCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileOutputTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileDestinationUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fileCreateLinkFileCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailOutputUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailOutputTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailSaveDraftsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailRecipientsUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineBillPayOutputUltraCheckEditor)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._buttonLayoutPanel.ResumeLayout(false);
            this._buttonLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
