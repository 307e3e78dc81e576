/*
 * Wires the main form to the reporting subsystem: disposal of shared resources, filtering of known
 * report-engine exceptions, registration of report factories, and resets when a firm opens or
 * closes. It also routes the File print commands to the reporting screens and to whichever screen
 * is current. Screen-change handlers move the AllowPrintingChanged subscription from the old
 * printable screen to the new one, so the Print button follows the current screen. The same screen
 * change drives UpdateReportDesignTools, which shows the report designer toolbars and tools only
 * while the custom format screen is current.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Win32;

using PCSSchema = TelveTro.PracticeSchema;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win;
using Infragistics.Win.Misc;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Shell;

using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;

using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.Practice.Reports.DrillDown;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.Practice.Reports.ReportOutput;


using StringOrdinal = TelveTro.Common.StringOrdinal;
using MessageBoxDialogResult = TelveTro.Common.Windows.MessageBoxDialogResult;
using Task = System.Threading.Tasks.Task;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Windows.CopyData;
using TelveTro.Common.Services;

namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp : MainForm, IToolBarsProvider
    {
        /// <summary>
        /// Managed resources are released only when disposing is true. The contact monitor is
        /// disposed only if Outlook is installed, and the tray icon is hidden, before the base form
        /// disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_copyDataObject != null) { _copyDataObject.Dispose(); }
                if (_sharedEmailIndexer != null) { _sharedEmailIndexer.Dispose(); }
                if (OutlookManager.IsOutlookInstalled) { ContactSynchronizationMonitor.Instance.Dispose(); }
                _notifyIcon.Visible = false;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true for three report-engine exceptions that can be ignored and false for any
        /// other exception. The cases are a FormatException from the output format dialog's custom
        /// format text box, a chart wizard failure, and a missing graph styles file.
        /// </summary>
        public static bool IgnoreActiveReportsException(Exception e)
        {
            if (e is FormatException && ReportUtility.StackTraceStartsWith(e, @"#yb.#Btb.#91b(Object expression, String style, CultureInfo culture)") && ReportUtility.StackTraceContains(e, @"DataDynamics.ActiveReports.Design.Dialogs.OutputFormatDialog.txtCustomFormat_TextChanged(Object sender, EventArgs e)", false))
                return true;

            if (ReportUtility.StackTraceContains(e, @"DataDynamics.ActiveReports.Chart.Wizard.WizardChartTypePage", false))
            {
                // Removes the forms the ChartWizard class tracks from all open forms. Exactly one
                // remaining form is taken to be the wizard that failed; if zero or several remain,
                // nothing is closed and the check falls through.
                var closingForms = Application.OpenForms.Cast<Form>().Except(ChartWizard.OpenForms).ToList();
                Form wizardForm = closingForms.Count == 1 ? closingForms[0] : null;
                if (wizardForm != null && wizardForm.GetType().FullName == "DataDynamics.ActiveReports.Chart.Wizard.WizardForm")
                {
                    // The error box is owned by the wizard form so it appears over it. The wizard
                    // is then disposed and the exception is reported as handled.
                    MessageBox.Show(wizardForm, DesignStrings.Error_ChartWizardFatalError, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    wizardForm.Dispose();
                    return true;
                }
            }

            if (e is System.IO.DirectoryNotFoundException && StringOrdinal.Contains(e.Message, "GrapeCity\\ActiveReports 6\\GraphStyles.xml"))
                return true;

            return false;
        }

        /// <summary>
        /// Registers the practice filter-control and report-class factories and the file cabinet
        /// drawer with the shared reporting engine, so later report requests use these
        /// implementations.
        /// </summary>
        private static void InitializeCommonReportEngine()
        {
            FilterControlFactories.Register(new PCSFilterControlFactory("Practice CS"));
            ReportFactories.Register(new PCSReportClassFactory());
            FileCabinetIntegration.FileCabinetDrawer = new PCSFileCabinetDrawer(null);
        }

        /// <summary>
        /// Each call returns a new task instance; nothing is cached here.
        /// </summary>
        private static CronTask GetCustomReportLayoutUpdaterCronTask()
        {
            return new CustomReportLayoutUpdaterCronTask();
        }

        /// <summary>
        /// When a firm opens, cached report security and licenses are rebuilt and the generator
        /// tester is bound to the current data service. Passing null then hides every report design
        /// tool, the same as for any screen that is not the custom format screen.
        /// </summary>
        private void Reports_HandleFirmOpened()
        {
            ReportSecurity.Reset();
            ReportLicenseManager.Reload();
            ReportGeneratorTester.Reset(ServiceManager.CurrentDataService);
            UpdateReportDesignTools(null);
        }

        private static void Reports_HandleFirmClosing()
        {
            // Lets the viewer thread manager react before the firm closes.
            ViewerThreadManager.HandleFirmClosing();
        }

        private void HandleFilePrintReports()
        {
            // Each request links with a fresh, empty link info.
            _screenContainerPanel.DoLink(typeof(ReportingScreen), new ReportingLinkInfo());
        }

        private void HandleFilePrintLabelsLetters()
        {
            _screenContainerPanel.DoLink(typeof(PrintLabelScreen), new ReportingLinkInfo());
        }

        private void HandleFilePrint()
        {
            // Does nothing when the current screen is not printable.
            IPrintableScreen currentScreen = _screenContainerPanel.CurrentScreen as IPrintableScreen;
            if (currentScreen != null)
                currentScreen.Print();
        }

        private void PrintableScreen_AllowPrintingChanged(object sender, EventArgs e)
        {
            // The event can be raised off the UI thread, so the handler re-invokes itself on the
            // form's thread before it touches toolbar tools.
            if (InvokeRequired)
            {
                Invoke(new EventHandler(PrintableScreen_AllowPrintingChanged), new object[] { sender, e });
                return;
            }

            IPrintableScreen currentScreen = _screenContainerPanel.CurrentScreen as IPrintableScreen;
            if (currentScreen != null)
            {
                ButtonTool printButton = (ButtonTool)_menuUltraToolbarsManager.Tools["FilePrint"];
                printButton.SharedProps.Visible = currentScreen.AllowPrinting;
                printButton.SharedProps.Enabled = currentScreen.AllowPrinting;
                ((PopupMenuTool)_menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["File"]).Tools["FilePrintReports"].InstanceProps
                    .IsFirstInGroup = !currentScreen.AllowPrinting;
            }
        }

        private void PrintableScreen_ScreenChange(ScreenBase previousScreen)
        {
            IPrintableScreen current = previousScreen as IPrintableScreen;
            if (current != null)
            {
                // Unsubscribes from the screen being left, so its later AllowPrintingChanged
                // events no longer change the shared Print button. The button stays hidden until
                // the next printable screen sets it.
                current.AllowPrintingChanged -= PrintableScreen_AllowPrintingChanged;

                ButtonTool printButton = (ButtonTool)_menuUltraToolbarsManager.Tools["FilePrint"];
                printButton.SharedProps.Visible = false;
                printButton.SharedProps.Enabled = false;
            }
        }

        private void PrintableScreen_ScreenChanged(ScreenBase newScreen)
        {
            IPrintableScreen newPrintableScreen = newScreen as IPrintableScreen;
            if (newPrintableScreen != null)
            {
                ButtonTool printButton = (ButtonTool)_menuUltraToolbarsManager.Tools["FilePrint"];
                printButton.SharedProps.Visible = newPrintableScreen.AllowPrinting;
                printButton.SharedProps.Enabled = newPrintableScreen.AllowPrinting;
                // Subscribes after setting the initial state, so later changes on this screen
                // update the button through PrintableScreen_AllowPrintingChanged.
                newPrintableScreen.AllowPrintingChanged += PrintableScreen_AllowPrintingChanged;
            }

            UpdateReportDesignTools(newScreen);
        }

        private void HandleSetupCustomFormats()
        {
            _screenContainerPanel.DoLink(typeof(CustomFormatScreen), new CustomFormatLinkInfo(_menuUltraToolbarsManager));
        }

        private bool CurrentScreenIsCustomFormatScreen()
        {
            return (_screenContainerPanel.CurrentScreen is CustomFormatScreen);
        }

        private void UpdateReportDesignTools(ScreenBase currentScreen)
        {
            // BeginUpdate and EndUpdate, the latter in the finally block, batch the many toolbar
            // changes. The manager is always taken out of update mode even if a lookup throws.
            _menuUltraToolbarsManager.BeginUpdate();
            try
            {
                ToolbarsCollection toolbars = _menuUltraToolbarsManager.Toolbars;
                UltraToolbar ultraReportToolboxToolbar = toolbars["ReportToolbox"];
                UltraToolbar ultraReportFormattingToolbar = toolbars["ReportFormatting"];
                UltraToolbar ultraReportLayoutToolbar = toolbars["ReportLayout"];

                CustomFormatScreen customFormatScreen = currentScreen as CustomFormatScreen;
                // Design tools appear only for a CustomFormatScreen. Any other screen, or null,
                // hides them.
                bool showReportDesignTools = (customFormatScreen != null);
                if (showReportDesignTools)
                {
                    ShowReportToolbar(ultraReportToolboxToolbar, 2, 0);
                    ShowReportToolbar(ultraReportFormattingToolbar, 2, 1);
                    ShowReportToolbar(ultraReportLayoutToolbar, 3, 0);
                }
                else
                {
                    // A visible formatting toolbar means design tools were showing, so the
                    // designer's tools are cleared only on that change.
                    if (ultraReportFormattingToolbar.Visible)
                    {
                        DesignerToolbarsManager.ClearReportDesignerTools(_menuUltraToolbarsManager);
                    }
                    ultraReportToolboxToolbar.Visible = false;
                    ultraReportFormattingToolbar.Visible = false;
                    ultraReportLayoutToolbar.Visible = false;
                }

                // Becomes true if any of the four add-document tools is enabled. For example,
                // invoice privileges true and the other three false enable FileAddDocument.
                bool showWriterButton = false;
                foreach (ToolBase tool in _menuUltraToolbarsManager.Tools)
                {
                    if (tool.SharedProps.Category == "ReportDesign")
                    {
                        // On the design screen, each add-document tool is shown and enabled by its
                        // own privilege flag. Elsewhere these keys fall to the final else and are
                        // only hidden.
                        if (tool.Key == "FileAddDocumentAddInvoice" && showReportDesignTools)
                        {
                            showWriterButton |= UpdateReportTool(tool, customFormatScreen.GotInvoicePrivileges);
                        }
                        else if (tool.Key == "FileAddDocumentAddStatement" && showReportDesignTools)
                        {
                            showWriterButton |= UpdateReportTool(tool, customFormatScreen.GotStatementPrivileges);
                        }
                        else if (tool.Key == "FileAddDocumentAddReport" && showReportDesignTools)
                        {
                            showWriterButton |= UpdateReportTool(tool, customFormatScreen.EnableAddReportMenuItem);
                        }
                        else if (tool.Key == "FileAddDocumentAddLabelLetter" && showReportDesignTools)
                        {
                            showWriterButton |= UpdateReportTool(tool, customFormatScreen.GotCustomMailingPrivileges);
                        }
                        else
                        {
                            tool.SharedProps.Visible = showReportDesignTools;
                        }
                        // Format takes its visibility from the else branch above, and its enabled
                        // state also follows whether design tools are shown.
                        if (tool.Key == "Format")
                        {
                            tool.SharedProps.Enabled = showReportDesignTools;
                        }
                    }
                }
                // FileAddDocument's enabled state changes only on the design screen; otherwise it
                // is left as it was.
                if (showReportDesignTools)
                    _menuUltraToolbarsManager.Tools["FileAddDocument"].SharedProps.Enabled = showWriterButton;
            }
            finally
            {
                _menuUltraToolbarsManager.EndUpdate();
            }
        }

        /// <summary>
        /// Sets both Visible and Enabled to the same flag and returns it, so callers can OR the
        /// results together.
        /// </summary>
        private static bool UpdateReportTool(ToolBase tool, bool enable)
        {
            tool.SharedProps.Visible = enable;
            tool.SharedProps.Enabled = enable;
            return enable;
        }

        private static void ShowReportToolbar(UltraToolbar toolbarToChange, int dockedRow, int dockedColumn)
        {
            // An already visible toolbar is left where it is, so a position the user chose is
            // kept.
            if (toolbarToChange.Visible)
                return;

            // Floating the toolbar before setting its row and column, then docking it at the top,
            // places it at the given slot. The toolbox and formatting toolbars share row 2 at
            // columns 0 and 1, and the layout toolbar goes on row 3.
            toolbarToChange.DockedPosition = DockedPosition.Floating;
            toolbarToChange.DockedRow = dockedRow;
            toolbarToChange.DockedColumn = dockedColumn;
            toolbarToChange.DockedPosition = DockedPosition.Top;
            toolbarToChange.Visible = true;
        }
        #region IToolBarActionScreens

        /// <summary>
        /// Notifies the screen only when a schedule item key was produced and the screen implements
        /// IAddScheduleItemToolBarAction. A null key sends no notification.
        /// </summary>
        private static void NotifyIToolBarActionScreens(int? scheduleItemKey, ScheduleItemType scheduleItemType, ScreenBase screenBase)
        {
            if (scheduleItemKey != null)
            {
                var iToolBarActionScreen = screenBase as IAddScheduleItemToolBarAction;
                if (iToolBarActionScreen != null)
                {
                    iToolBarActionScreen.ScheduleItemAdded(scheduleItemType);
                }
            }
        }

        #endregion IToolBarActionScreens

        /// <summary>
        /// Hides the common shell's navigation pane, toolbars, status strip and screen panel, which
        /// this form's own navigator, toolbars, status bar and screen panel take the place of.
        /// </summary>
        public void ConfigurePracticeMainAppToWorkWithCommonShellBaseClass()
        {
            NavigationPaneDockWorkspace.HideAll();
            UltraToolBarsManagerWorkspace.Visible = false;
            StatusStrip.Hide();
            ShellDeckWorkspace.Parent.Hide();
        }

        /// <summary>
        /// Adds no painting of its own; it only calls the base implementation.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
