/*
 * Collects a user's report output choices in one dialog: printer, labels and letters, file
 * cabinet, GoFileRoom, DraleRen, file, email and online bill pay. The constructor works out a set
 * of hide flags from the report type, the user's privileges and what is available on the machine.
 * OnLoad then collapses the matching rows of _tableLayoutPanel and shrinks the form by their
 * height. Loading, saving and building the final ReportOutputSelections are handed to a
 * PrintOptionsUtility that holds this form. When the form closes with OK, OnClosing asks that
 * utility to save, and turns the result into Cancel if no output check editor is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office;
using TelveTro.Common.Windows;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Integration.SolbenorDocs;
using TelveTro.Practice.Reports.ReportViewer;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.Practice.Resources;
using Ookii.Dialogs.WinForms;
using Outlook = TelveTro.Common.Office.Outlook;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Reports.ReportOutput
{
    public partial class PrintOptionsForm : JalsaLiaForm
    {
        /// <summary>
        /// Hide flags set once in the constructor and read by HideOptionControls and the
        /// Is...SelectedByUser helpers. A true value means the matching table rows are collapsed
        /// when the form loads.
        /// </summary>
        private readonly Boolean _hidePrinterPageRangeControls;
        private readonly Boolean _hidePrinterClientMailingControls;
        private readonly Boolean _hideFileCabinetControls;
        private readonly Boolean _hideFileCabinetFirmClientControls;
        private readonly Boolean _hideGoFileRoomControls;
        private readonly Boolean _hideDraleRenControls;
        private readonly Boolean _hideDraleRenFirmClientControls;
        private readonly Boolean _hideEmailControls;
        private readonly Boolean _hideEmailRecipientsControls;
        private readonly Boolean _hideOnlineBillPayControls;
        private readonly Boolean _hideCreateLinkControls;
        private readonly Boolean _isMailingLayout;
        /// <summary>
        /// Page-range state written only by EnablePageRangeOptions. _currentPage and _pagesCount
        /// keep their default 0 until that method runs.
        /// </summary>
        private Boolean _allowPageRange;
        private Int32 _currentPage;
        private Int32 _pagesCount;
        private Boolean? _previousFileOutputCreateLinkChoice;
        /// <summary>
        /// Null until a Properties button is clicked; ShowPrinterPropertiesDialog fills them
        /// through ref. The ValueChanged handlers reset them to null, so settings never outlive the
        /// printer they were made for.
        /// </summary>
        private PrinterSettings _printerSettings;
        private PrinterSettings _labelPrinterSettings;
        /// <summary>
        /// Built in the runtime constructor with this form. It does the work behind OnLoad,
        /// OnClosing and GetReportOutputSelections.
        /// </summary>
        private readonly PrintOptionsUtility _printOptionsUtility;
        /// <summary>
        /// Group objects over related check editors. They are built at the end of the constructor,
        /// after InitializeComponent has created the editors they wrap.
        /// </summary>
        private readonly CheckEditorToRadioButtonGroupMaker _printerPageRangeRadioButtons;
        private readonly CheckEditorToRadioButtonGroupMaker _fileCabinetDataRadioButtons;
        private readonly CheckEditorToRadioButtonGroupMaker _draleRenDataRadioButtons;
        private CaptionHeaderLabel _printerHeaderLabel;
        private CaptionUltraCheckEditor _printerOutputUltraCheckEditor;
        private CommonDropDownList _printerDropDownList;
        private Button _printerPropertiesButton;
        private CaptionLabel _printerNumberOfCopiesLabel;
        private NumericUpDown _printerNumberOfCopiesNumericUpDown;
        private CaptionUltraCheckEditor _printerCollateUltraCheckEditor;
        private CaptionLabel _printerPageRangeLabel;
        private CaptionUltraCheckEditor _printerPageRangeAllUltraCheckEditor;
        private CaptionUltraCheckEditor _printerPageRangeCurrentUltraCheckEditor;
        private CaptionUltraCheckEditor _printerPageRangePagesUltraCheckEditor;
        private UltraTextEditor _printerPageRangePagesUltraTextEditor;
        private CaptionLabel _printerPageRangePagesDescriptionLabel;
        private CaptionUltraCheckEditor _printerLabelOutputUltraCheckEditor;
        private CommonDropDownList _printerLabelTypeDropDownList;
        private CaptionLabel _printerLabelPrinterLabel;
        private CommonDropDownList _printerLabelPrinterDropDownList;
        private Button _printerLabelPrinterPropertiesButton;
        private CaptionUltraCheckEditor _printerLetterOutputUltraCheckEditor;
        private CommonDropDownList _printerLetterTypeDropDownList;
        private CaptionHeaderLabel _fileCabinetHeaderLabel;
        private CaptionUltraCheckEditor _fileCabinetOutputUltraCheckEditor;
        private FileCabinetDataLocationControl _fileCabinetDropDownList;
        private CaptionUltraCheckEditor _fileCabinetDataFirmUltraCheckEditor;
        private CaptionUltraCheckEditor _fileCabinetDataClientUltraCheckEditor;
        private StaffSearchTextBox _fileCabinetStaffSearchTextBox;
        private ClientSearchTextBox _fileCabinetClientSearchTextBox;
        private CaptionLabel _fileCabinetFileByLabel;
        private UltraOptionSet _fileCabinetFileByUltraOptionSet;
        private CaptionUltraCheckEditor _fileCabinetCreateLinkCheckEditor;
        private CaptionHeaderLabel _goFileRoomHeaderLabel;
        private CaptionUltraCheckEditor _goFileRoomOutputUltraCheckEditor;
        private CommonDropDownList _goFileRoomOutputTypeDropDown;
        private CaptionUltraCheckEditor _goFileRoomCreateLinkCheckEditor;
        private CaptionHeaderLabel _draleRenHeaderLabel;
        private CaptionUltraCheckEditor _draleRenOutputUltraCheckEditor;
        private CommonDropDownList _draleRenOutputTypeDropDown;
        private CaptionUltraCheckEditor _draleRenDataFirmUltraCheckEditor;
        private CaptionUltraCheckEditor _draleRenDataClientUltraCheckEditor;
        private ClientSearchTextBox _draleRenClientSearchTextBox;
        private CaptionLabel _draleRenFileByLabel;
        private UltraOptionSet _draleRenFileByUltraOptionSet;
        private CaptionUltraCheckEditor _draleRenCreateLinkCheckEditor;
        private CaptionHeaderLabel _fileHeaderLabel;
        private CaptionUltraCheckEditor _fileOutputUltraCheckEditor;
        private CommonDropDownList _fileOutputTypeDropDownList;
        private CaptionLabel _fileDestinationLabel;
        private UltraTextEditor _fileDestinationUltraTextEditor;
        private UltraButton _fileDestinationUltraButton;
        private CaptionUltraCheckEditor _fileCreateLinkFileCheckEditor;
        private CaptionHeaderLabel _emailHeaderLabel;
        private CaptionUltraCheckEditor _emailOutputUltraCheckEditor;
        private CommonDropDownList _emailOutputTypeDropDownList;
        private CaptionUltraCheckEditor _emailSaveDraftsUltraCheckEditor;
        private CaptionLabel _emailRecipientsLabel;
        private UltraTextEditor _emailRecipientsUltraTextEditor;
        private UltraButton _emailRecipientsUltraButton;
        private CaptionHeaderLabel _onlineBillPayHeaderLabel;
        private CaptionUltraCheckEditor _onlineBillPayOutputUltraCheckEditor;
        private TableLayoutPanel _tableLayoutPanel;
        private FlowLayoutPanel _buttonLayoutPanel;
        private Button _okButton;
        private Button _cancelButton;
        private VistaFolderBrowserDialog _folderBrowserDialog;
        private UltraDataSource _ultraDataSource;
        private IContainer components;

        /// <summary>
        /// Exists only for the Windows Forms designer. At runtime it throws after building the
        /// controls, so real instances must come from the other constructor or from Create.
        /// </summary>
        [UsedImplicitly]
        private PrintOptionsForm()
        {
            InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                throw new InvalidOperationException("Default constructor is invalid at runtime.");
            }
        }

        /// <summary>
        /// isPrintSelected hides the page-range rows. reportType decides the invoice/statement and
        /// mailing-layout behaviour.
        /// </summary>
        internal PrintOptionsForm(Boolean isPrintSelected, ReportType reportType)
        {
            InitializeComponent();

            _printOptionsUtility = new PrintOptionsUtility(this);

            Boolean isInvoiceOrStatement = ReportDefinition.IsInvoiceOrStatement(reportType);
            // Online bill pay needs both the firm setting and a practice-portal license. If either
            // is off, its rows are hidden below.
            Boolean isNetClient = (FirmSettings.Instance.OnlineBillPayEnabled && ServiceManager.CurrentDataService.License.IsPracticePortal);

            _hidePrinterPageRangeControls = isPrintSelected;
            // Label and letter printing show only for invoices or statements, and only when the
            // user holds the print-label role.
            _hidePrinterClientMailingControls = !isInvoiceOrStatement || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_File_PrintLabel);
            _hideFileCabinetControls = _printOptionsUtility.HideFileCabinetControls;
            // For invoices and statements the firm/client data choice is hidden, in both the file
            // cabinet and the DraleRen sections.
            _hideFileCabinetFirmClientControls = isInvoiceOrStatement;
            _hideGoFileRoomControls = !Utilities.DisplayMenuItems;
            _hideDraleRenControls = !DraleRenSession.IsDraleRenAvailable();
            _hideDraleRenFirmClientControls = isInvoiceOrStatement;
            _hideEmailControls = !Outlook.OutlookManager.IsOutlookInstalled;
            _hideEmailRecipientsControls = isInvoiceOrStatement;
            _hideOnlineBillPayControls = !isInvoiceOrStatement || !isNetClient;
            // One flag governs every create-link row: file cabinet, GoFileRoom, DraleRen and file.
            // Those rows show only for invoices or statements when the user holds the
            // billing-links edit role.
            _hideCreateLinkControls = !isInvoiceOrStatement || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Links_Edit);
            _isMailingLayout = ReportDefinition.IsMailingLayout(reportType);

            // In the mailing layout the recipients label moves to column 2 and spans three
            // columns. PerformTranslation gives it a longer caption in that layout.
            if (_isMailingLayout)
            {
                _tableLayoutPanel.SetColumn(_emailRecipientsLabel, 2);
                _tableLayoutPanel.SetColumnSpan(_emailRecipientsLabel, 3);
            }

            // The page-range group has three members (All, Current page, Pages). The two data
            // groups each pair a firm editor with a client editor.
            _printerPageRangeRadioButtons = new CheckEditorToRadioButtonGroupMaker(_printerPageRangeAllUltraCheckEditor, _printerPageRangeCurrentUltraCheckEditor, _printerPageRangePagesUltraCheckEditor);
            _fileCabinetDataRadioButtons = new CheckEditorToRadioButtonGroupMaker(_fileCabinetDataFirmUltraCheckEditor, _fileCabinetDataClientUltraCheckEditor);
            _draleRenDataRadioButtons = new CheckEditorToRadioButtonGroupMaker(_draleRenDataFirmUltraCheckEditor, _draleRenDataClientUltraCheckEditor);
        }

        /// <summary>
        /// The folder browser dialog is disposed here explicitly, next to the designer components
        /// container, and only when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _folderBrowserDialog.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets every caption from resource strings, glossary terms and branded names. It ends by
        /// sizing the copies-label column and the form width to the table, so captions must be set
        /// before those two calls.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = ReportStrings.PrintOptionsForm_Title;

            String firmTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular;
            String netClientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.NetClient).Singular;

            String brandedFileCabinet = ReportUtility.BrandFileCabinet;
            String brandedGoFileRoom = ReportUtility.BrandGoFileRoom;
            String brandedSolbenorDocs = ReportUtility.BrandDraleRen;
            String brandedNetClient = ReportUtility.BrandNetClient;

            ValueListItemsCollection fileCabinetFileByItems = _fileCabinetFileByUltraOptionSet.Items;
            ValueListItemsCollection draleRenFileByItems = _draleRenFileByUltraOptionSet.Items;

            // The normal layout uses the plain recipients caption. The mailing layout formats a
            // caption with the singular firm term.
            String emailRecipientsText = !_isMailingLayout ? ReportStrings.PrintOptionsForm_Email_Recipients : StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_EmailLabelAndFirmLetterRecipients, firmTerm);

            // The copies label is docked left before its text is set.
            // SetColumnWidthPerControlWidth at the end of the method sizes its column from this
            // label's width.
            _printerNumberOfCopiesLabel.Dock = DockStyle.Left;
            _printerPageRangePagesDescriptionLabel.AutoSize = false;

            _printerHeaderLabel.Text = ReportStrings.PrintOptionsForm_Printer;
            _printerOutputUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_OutputToPrinter;
            _printerPropertiesButton.Text = ReportStrings.PrintOptionsForm_Printer_Properties;
            _printerNumberOfCopiesLabel.Text = ReportStrings.PrintOptionsForm_Printer_NumberOfCopies;
            _printerCollateUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_Collate;
            _printerPageRangeLabel.Text = ReportStrings.PrintOptionsForm_Printer_PageRange;
            _printerPageRangeAllUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_PageRange_All;
            _printerPageRangeCurrentUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_PageRange_CurrentPage;
            _printerPageRangePagesUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_PageRange_Pages;
            // The sample range "3,6,8-10" is passed into the localized format string as an example
            // of the syntax the Pages text box takes.
            _printerPageRangePagesDescriptionLabel.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_PrinterPageRangePagesExample, "3,6,8-10");
            _printerLabelOutputUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_PrintLabels;
            _printerLabelPrinterLabel.Text = ReportStrings.PrintOptionsForm_Printer_LabelPrinter;
            _printerLabelPrinterPropertiesButton.Text = ReportStrings.PrintOptionsForm_Printer_Properties;
            _printerLetterOutputUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Printer_PrintLetters;

            _fileCabinetHeaderLabel.Text = brandedFileCabinet;
            _fileCabinetOutputUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_OutputTo, brandedFileCabinet);
            _fileCabinetDataFirmUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_FileCabinetData, firmTerm);
            _fileCabinetDataClientUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_FileCabinetData, netClientTerm);
            _fileCabinetFileByLabel.Text = ReportStrings.PrintOptionsForm_FileCabinet_FileBy;
            // Indexes 0 to 2 assume the option set has at least three items, in this order: year
            // end, period end, report date. The DraleRen option set below uses the same order.
            fileCabinetFileByItems[0].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_CurrentYearEnd;
            fileCabinetFileByItems[1].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_CurrentPeriodEnd;
            fileCabinetFileByItems[2].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_ReportDate;
            _fileCabinetCreateLinkCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_CreateInvoiceLinkToDocument, brandedFileCabinet);

            _goFileRoomHeaderLabel.Text = brandedGoFileRoom;
            _goFileRoomOutputUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_OutputTo, brandedGoFileRoom);
            _goFileRoomCreateLinkCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_CreateInvoiceLinkToDocument, brandedGoFileRoom);

            _draleRenHeaderLabel.Text = brandedSolbenorDocs;
            _draleRenOutputUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_OutputTo, brandedSolbenorDocs);
            _draleRenDataFirmUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_FileCabinetData, firmTerm);
            _draleRenDataClientUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_FileCabinetData, netClientTerm);
            _draleRenFileByLabel.Text = ReportStrings.PrintOptionsForm_FileCabinet_FileBy;
            draleRenFileByItems[0].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_CurrentYearEnd;
            draleRenFileByItems[1].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_CurrentPeriodEnd;
            draleRenFileByItems[2].DisplayText = ReportStrings.PrintOptionsForm_FileCabinet_FileBy_ReportDate;
            _draleRenCreateLinkCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_CreateInvoiceLinkToDocument, brandedSolbenorDocs);

            _fileHeaderLabel.Text = ReportStrings.PrintOptionsForm_File;
            _fileOutputUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_File_OutputToFile;
            _fileDestinationLabel.Text = ReportStrings.PrintOptionsForm_File_Destination;
            _fileDestinationUltraButton.Text = Strings.Ellipsis;
            _fileCreateLinkFileCheckEditor.Text = ReportStrings.PrintOptionsForm_File_CreateInvoiceLinkToFile;

            _emailHeaderLabel.Text = ReportStrings.PrintOptionsForm_Email;
            _emailOutputUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Email_OutputToEmail;
            _emailSaveDraftsUltraCheckEditor.Text = ReportStrings.PrintOptionsForm_Email_SaveDrafts;
            _emailRecipientsLabel.Text = emailRecipientsText;
            _emailRecipientsUltraButton.Text = Strings.Ellipsis;

            // For the "DPM" brand the online bill pay header and check editor are hidden, and the
            // editor is unchecked. Its Checked state then cannot count as a selected output in
            // OnClosing or IsOnlineBillPaySelectedByUser.
            if (BrandManager.BrandId == "DPM")
            {
                _onlineBillPayHeaderLabel.Visible = false;
                _onlineBillPayOutputUltraCheckEditor.Checked = false;
                _onlineBillPayOutputUltraCheckEditor.Visible = false;
            }
            else
            {
                _onlineBillPayHeaderLabel.Text = brandedNetClient;
                _onlineBillPayOutputUltraCheckEditor.Text = StringFormatter.Format(ReportStrings.PrintOptionsForm_Format_OutputTo, brandedNetClient);
            }

            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;

            _folderBrowserDialog.Description = ReportStrings.PrintOptionsForm_FolderBrowserDialogDescription;
            _folderBrowserDialog.UseDescriptionForTitle = true;

            // Column sizing runs before the form width is fitted to the table, so the widened
            // column is included in the width.
            _tableLayoutPanel.SetColumnWidthPerControlWidth(_printerNumberOfCopiesLabel);
            this.AdjustWidthPerTableLayoutPanel(_tableLayoutPanel);
        }

        /// <summary>
        /// Skipped in design mode so the designer does not run privilege or service lookups.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignMode)
            {
                return;
            }

            // Rows are collapsed first, because HideTableLayoutRows reduces Height. The dimension
            // adjustment and centring that follow then work on the reduced size.
            HideOptionControls();

            this.AdjustFixedDialogDimensionsPerDisplayDevice(_tableLayoutPanel, _buttonLayoutPanel, CenterToParent);

            _emailRecipientsUltraButton.Appearance.Image = ResourceLoader.LoadImage("Email_MakeRecipientChanges");

            // The utility's load step runs last, once the layout is final and the recipients
            // button image is set.
            _printOptionsUtility.OnLoad();
        }

        /// <summary>
        /// Runs only if the base handler or another handler has not already cancelled the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (e.Cancel)
            {
                return;
            }

            if (DialogResult == DialogResult.OK)
            {
                // When saving fails, the close is cancelled and the form stays open. The no-output
                // check below still runs either way.
                if (_printOptionsUtility.SavedPrintOptions() == false)
                {
                    e.Cancel = true;
                }

                // All seven output check editors are tested here, including any in hidden rows.
                Boolean noOptionsSelected = !_printerOutputUltraCheckEditor.Checked && !_fileCabinetOutputUltraCheckEditor.Checked && !_goFileRoomOutputUltraCheckEditor.Checked && !_draleRenOutputUltraCheckEditor.Checked &&
                                            !_fileOutputUltraCheckEditor.Checked && !_emailOutputUltraCheckEditor.Checked && !_onlineBillPayOutputUltraCheckEditor.Checked;

                if (noOptionsSelected)
                {
                    // With no output chosen, an OK close is reported as Cancel, so the caller sees
                    // nothing to produce.
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Invoices and statements get the PrintInvoiceStatementOptionsForm subclass. Every other
        /// report type gets this class.
        /// </summary>
        internal static PrintOptionsForm Create(Boolean isPrintSelected, ReportType reportType)
        {
            if (ReportDefinition.IsInvoiceOrStatement(reportType))
            {
                return new PrintInvoiceStatementOptionsForm(isPrintSelected);
            }

            return new PrintOptionsForm(isPrintSelected, reportType);
        }

        /// <summary>
        /// Records the viewer's current page and total page count and sets _allowPageRange. viewer
        /// must not be null.
        /// </summary>
        internal void EnablePageRangeOptions([NotNull] MultiReportViewer viewer)
        {
            _allowPageRange = true;
            _currentPage = viewer.ReportViewer.CurrentPage;
            _pagesCount = viewer.Document.Pages.Count;
        }

        /// <summary>
        /// The selections are built by the utility from this form's controls.
        /// </summary>
        internal ReportOutputSelections GetReportOutputSelections()
        {
            return _printOptionsUtility.GetReportOutputSelections();
        }

        /// <summary>
        /// Returns true for a null value or one that is empty after trimming, so "   " counts as
        /// blank. A non-string Value would fail the cast with InvalidCastException.
        /// </summary>
        private static Boolean IsDropDownListValueNullOrBlankString(CommonDropDownList dropDownList)
        {
            return ((dropDownList.Value == null) || ((((String)dropDownList.Value).Trim()).Length == 0));
        }

        /// <summary>
        /// printerSettings is passed by ref so it can be created lazily: on the first click it is
        /// built for the selected printer name, and later clicks reuse the same object. Edits made
        /// in the dialog therefore last until the printer drop-down changes and clears the field.
        /// </summary>
        private static void ShowPrinterPropertiesDialog(IWin32Window owner, CommonDropDownList printerDropDownList, ref PrinterSettings printerSettings)
        {
            if (printerSettings == null)
            {
                printerSettings = new PrinterSettings();
                printerSettings.PrinterName = (String)printerDropDownList.Value;
            }

            try
            {
                PrinterProperties.ShowDialog(owner, printerSettings);
            }
            catch (InvalidPrinterException ex)
            {
                if (HandlePrintPermissionException(ex, owner, printerSettings) == false)
                {
                    throw;
                }
            }
            catch (Win32Exception ex)
            {
                if (HandlePrintPermissionException(ex, owner, printerSettings) == false)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns true only when ReportOutputManager produced a permission message, which is then
        /// shown as a warning. A null message means the error is not a permission case and the
        /// caller rethrows.
        /// </summary>
        private static Boolean HandlePrintPermissionException(Exception e, IWin32Window owner, PrinterSettings printerSettings)
        {
            String printPermissionMessage = ReportOutputManager.GetPrintPermissionMessage(e, printerSettings.PrinterName, ReportStrings.Error_FailedToRetrieveThePrinterProperties);

            if (printPermissionMessage != null)
            {
                ReportUtility.ShowWarningMessageBox(owner, printPermissionMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each flag maps to a fixed range of rows in _tableLayoutPanel's designer layout, and
        /// ranges are inclusive. Adding or reordering rows in the designer means these numbers must
        /// be updated. A row hidden twice removes no extra height, because its style height is
        /// already zero.
        /// </summary>
        private void HideOptionControls()
        {
            if (_hidePrinterPageRangeControls)
            {
                HideTableLayoutRows(3, 6);
            }

            if (_hidePrinterClientMailingControls)
            {
                HideTableLayoutRows(7, 10);
            }

            if (_hideFileCabinetControls)
            {
                HideTableLayoutRows(11, 16);
            }
            else
            {
                // Rows 13–14 and 16 sit inside 11–16, so they are collapsed separately only while
                // the file cabinet section stays visible.
                if (_hideFileCabinetFirmClientControls)
                {
                    HideTableLayoutRows(13, 14);
                }

                if (_hideCreateLinkControls)
                {
                    HideTableLayoutRows(16, 16);
                }
            }

            if (_hideGoFileRoomControls)
            {
                HideTableLayoutRows(17, 19);
            }
            else if (_hideCreateLinkControls)
            {
                HideTableLayoutRows(19, 19);
            }

            if (_hideDraleRenControls)
            {
                HideTableLayoutRows(20, 25);
            }
            else
            {
                if (_hideDraleRenFirmClientControls)
                {
                    HideTableLayoutRows(22, 23);
                }

                // Row 25 is always hidden while the DraleRen section is shown, whatever the
                // user's rights.
                HideTableLayoutRows(25, 25);
            }

            // Row 29 collapses on the create-link flag alone, whatever the state of the file
            // section.
            if (_hideCreateLinkControls)
            {
                HideTableLayoutRows(29, 29);
            }

            if (_hideEmailControls)
            {
                HideTableLayoutRows(30, 32);
            }
            else if (_hideEmailRecipientsControls)
            {
                HideTableLayoutRows(32, 32);
            }

            if (_hideOnlineBillPayControls)
            {
                HideTableLayoutRows(33, 34);
            }
        }

        /// <summary>
        /// rowStart and rowEnd are inclusive, and equal values hide one row. For each row, every
        /// control whose row span covers that row is hidden and its Text cleared, even if it also
        /// spans rows that stay visible. The row's style height is added to a running total and
        /// then set to zero. For example, rows 13–14 at 24 each reduce Height by 48.
        /// </summary>
        private void HideTableLayoutRows(Int32 rowStart, Int32 rowEnd)
        {
            if (rowStart > rowEnd)
            {
                throw new ArgumentException("rowStart > rowEnd");
            }

            Int32 rowHeightToRemove = 0;

            for (Int32 rowIndex = rowStart; rowIndex <= rowEnd; rowIndex++)
            {
                foreach (Control control in _tableLayoutPanel.Controls)
                {
                    Int32 controlRow = _tableLayoutPanel.GetRow(control);
                    Int32 controlRowSpan = _tableLayoutPanel.GetRowSpan(control);

                    if (rowIndex >= controlRow && rowIndex < controlRow + controlRowSpan)
                    {
                        control.Visible = false;
                        control.Text = String.Empty;
                    }
                }

                RowStyle rowStyle = _tableLayoutPanel.LayoutSettings.RowStyles[rowIndex];
                // Convert.ToInt32 rounds the float height to the nearest integer, with halves
                // going to the even value.
                rowHeightToRemove += Convert.ToInt32(rowStyle.Height);
                rowStyle.Height = 0f;
            }

            Height -= rowHeightToRemove;
        }

        /// <summary>
        /// A checked editor counts as selected only when its rows are visible, so a hidden but
        /// checked editor is ignored.
        /// </summary>
        private Boolean IsPrintLabelsSelectedByUser()
        {
            return _printerLabelOutputUltraCheckEditor.Checked && !_hidePrinterClientMailingControls;
        }

        private Boolean IsPrintLettersSelectedByUser()
        {
            // A checked editor counts as selected only when its rows are visible, so a hidden but
            // checked editor is ignored.
            return _printerLetterOutputUltraCheckEditor.Checked && !_hidePrinterClientMailingControls;
        }

        private Boolean IsOnlineBillPaySelectedByUser()
        {
            // A checked editor counts as selected only when its rows are visible, so a hidden but
            // checked editor is ignored.
            return _onlineBillPayOutputUltraCheckEditor.Checked && !_hideOnlineBillPayControls;
        }

        /// <summary>
        /// Wraps the system message in the localized folder-creation error and focuses the
        /// destination text box. It always returns false.
        /// </summary>
        private Boolean HandleCreateDirectoryFailure(String message)
        {
            message = StringFormatter.Format(ReportStrings.ErrorFormat_FailedToCreateTheDestinationFolder, message);

            return HandleInvalidOption(message, _fileDestinationUltraTextEditor);
        }

        /// <summary>
        /// Shows the warning, moves focus to the offending control and always returns false, so
        /// validation code can return its result directly.
        /// </summary>
        private Boolean HandleInvalidOption(String message, Control textEditor)
        {
            ReportUtility.ShowWarningMessageBox(this, message);
            textEditor.Focus();

            return false;
        }

        /// <summary>
        /// The warning names the branded file cabinet. Nothing is returned and focus is not moved.
        /// </summary>
        private void HandleTemporaryFileCabinetError()
        {
            ReportUtility.ShowWarningMessageBox(this, StringFormatter.Format(ReportStrings.ErrorFormat_FileCabinetIsTemporarilyUnavailable, ReportUtility.BrandFileCabinet));
        }

        #region Event handlers

        /// <summary>
        /// The Properties button is enabled only for a non-blank printer name. The cached settings
        /// are dropped so the next click builds them for the new printer.
        /// </summary>
        private void Printer_ValueChanged(Object sender, EventArgs e)
        {
            _printerPropertiesButton.Enabled = !IsDropDownListValueNullOrBlankString(_printerDropDownList);
            _printerSettings = null;
        }

        private void PrinterProperties_Click(Object sender, EventArgs e)
        {
            ShowPrinterPropertiesDialog(this, _printerDropDownList, ref _printerSettings);
        }

        /// <summary>
        /// Does the same for the label printer: enables its Properties button only for a non-blank
        /// name and drops the cached label-printer settings.
        /// </summary>
        private void LabelPrinter_ValueChanged(Object sender, EventArgs e)
        {
            _printerLabelPrinterPropertiesButton.Enabled = !IsDropDownListValueNullOrBlankString(_printerLabelPrinterDropDownList);
            _labelPrinterSettings = null;
        }

        private void LabelPrinterProperties_Click(Object sender, EventArgs e)
        {
            ShowPrinterPropertiesDialog(this, _printerLabelPrinterDropDownList, ref _labelPrinterSettings);
        }

        #endregion
    }
}
