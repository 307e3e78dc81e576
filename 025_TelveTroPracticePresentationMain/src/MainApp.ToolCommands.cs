/*
 * Builds the main window's whole tool set in one pass. ConfigureTools creates buttons, state
 * buttons, popup menus, combo boxes, color pickers and the other tools as ToolBase objects, wraps
 * many of them in availability, privilege, click-action and startup-window rules, and adds the
 * finished array to the collection it is given. Captions are passed as lambdas rather than
 * strings, so glossary terms and resource strings are read whenever a caption is requested, not
 * when the tool is built. The glossary singleton is cached in _glossaryTerms before any tool is
 * created. Several click handlers look tools up again by key in the same collection, so they only
 * work after the final AddRange has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings;
using TelveTro.Common.Security;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Services;
using TelveTro.Common.Shell;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.AssessServiceCharges;
using TelveTro.Practice.Presentation.ClientManagement;
using TelveTro.Practice.Presentation.File;
using TelveTro.Practice.Presentation.File.Export.Client;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.Main.ToolActions;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.View;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation.View.CalendarView;
using TelveTro.Practice.Images;
using MainStrings = TelveTro.Practice.Presentation.Main.MainStrings;
using TelveTro.PracticeSchema.License;
using TelveTro.Practice.Billing;

namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp : TelveTro.Common.Shell.MainForm, IToolBarsProvider
    {
        private partial class Tools : ToolBarBuilder<MainApp>
        {
            /// <summary>
            /// Fills the given collection with the main window's tools; it neither clears nor
            /// inspects the collection first, so a second call on the same collection would add
            /// every entry again. The tools parameter is captured by several click lambdas below,
            /// which index it by key when clicked, so the collection passed in must be the one the
            /// tools stay in. The four FileChangeTo buttons load MainApp_ChangeLanguage through
            /// ResourceManager.GetString with an explicit CultureInfo, so each button's caption is
            /// in its own language whatever the current UI culture is.
            /// </summary>
            private void ConfigureTools(ToolsCollectionBase tools)
            {
                // Preset sizes for the FormatFontSize combo box in the ReportDesign category. The
                // items are built from strings, not numbers, in ascending order: 8 to 12 in steps
                // of one, then 14 to 28 in steps of two, then 36, 48 and 72, sixteen entries in
                // all. Only that combo box receives this list; FormatClassName is given its own
                // new, empty ValueList.
                var fontSizes = new Infragistics.Win.ValueList();
                // AddRange keeps the array order and nothing sorts the list afterwards, so the
                // dropdown shows the sizes exactly as written here, and a new size has to be
                // placed in sequence by hand. Each item's data value is a string, so code that
                // reads the selection gets text such as "14" and must parse it before using it as
                // a number.
                fontSizes.ValueListItems.AddRange(new[]
                                                      {
                                                          new Infragistics.Win.ValueListItem("8"),
                                                          new Infragistics.Win.ValueListItem("9"),
                                                          new Infragistics.Win.ValueListItem("10"),
                                                          new Infragistics.Win.ValueListItem("11"),
                                                          new Infragistics.Win.ValueListItem("12"),
                                                          new Infragistics.Win.ValueListItem("14"),
                                                          new Infragistics.Win.ValueListItem("16"),
                                                          new Infragistics.Win.ValueListItem("18"),
                                                          new Infragistics.Win.ValueListItem("20"),
                                                          new Infragistics.Win.ValueListItem("22"),
                                                          new Infragistics.Win.ValueListItem("24"),
                                                          new Infragistics.Win.ValueListItem("26"),
                                                          new Infragistics.Win.ValueListItem("28"),
                                                          new Infragistics.Win.ValueListItem("36"),
                                                          new Infragistics.Win.ValueListItem("48"),
                                                          new Infragistics.Win.ValueListItem("72")
                                                      });
                // Assigned before the array is built because most caption lambdas below read
                // _glossaryTerms, and the four language buttons call _glossaryTerms.Refresh()
                // after ChangeLanguage. The lambdas capture this, not the field's current value,
                // so they read the field again each time a caption is requested, and replacing the
                // field later would change every glossary-based caption at once. For example, if
                // the firm's Client term has the plural "Customers", SetupClients shows
                // "Customers" and SetupClientCustomFields shows "&Customers". In Windows Forms
                // captions the & marks the next letter as the access key.
                _glossaryTerms = GlossaryTerms.Instance;

                // Each entry starts with a Create...Tool call that takes the tool key, a caption
                // lambda and a category string. The result then passes through any of Available,
                // Privilege, ClickAction and StartupWindow, and through fluent setters such as
                // Shortcut, DisplayStyle and Tag. Each wrapper takes a tool and returns one:
                // HelpEnableDefaultTerms even calls Shortcut on what Available returns. Available
                // accepts either a ToolAvailability member or an inline (privileges, license)
                // predicate, so ToolsCheckDatabase can require Administrator together with
                // PracticeAppConfigFile.CheckDatabaseAllowed. The wrapping order varies:
                // ActionsBilling uses ClickAction(Privilege(...)), while SetupUserPreferences uses
                // Privilege(ClickAction(...)).
                var toolsArray = new ToolBase[]
                                     {
                                         CreatePopupMenuTool("Actions", () => { return MainStrings.MainApp_ActionsMenu; }, "Actions"),
                                         Available(ToolAvailability.AddItems, CreateControlContainerTool("ActionsAdd", () => { return MainStrings.MainApp_ActionsAddButton; }, "Actions")),
                                         Available(ToolAvailability.AddStaffManagementItems, CreateButtonTool("ActionsAddEducationCourse", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.EducationCourse).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddOutlookItems, CreateButtonTool("ActionsAddEmail", () => { return MainStrings.MainApp_ActionsAddEmailMenu; }, "Actions")),
                                         Available(ToolAvailability.AddStaffManagementItems, CreateButtonTool("ActionsAddMeeting", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Meeting).Singular; }, "Actions")),
                                         CreatePopupMenuTool("ActionsAddMenu", () => { return MainStrings.MainApp_ActionsAddButton; }, "Actions").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         Available(ToolAvailability.AddClientManagementItems, CreateButtonTool("ActionsAddNote", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ClientNote).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddOutlookItems, CreateButtonTool("ActionsAddOutlookAppointment", () => { return MainStrings.MainApp_ActionsAddOutlookAppointmentMenu; }, "Actions")),
                                         Available(ToolAvailability.AddOutlookItems, CreateButtonTool("ActionsAddOutlookTask", () => { return MainStrings.MainApp_ActionsAddOutlookTaskMenu; }, "Actions")),
                                         Available(ToolAvailability.AddClientManagementItems, CreateButtonTool("ActionsAddPhoneCall", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneCall).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddClientManagementItems, CreateButtonTool("ActionsAddPhoneMessage", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddProjectManagementItems, CreateButtonTool("ActionsAddProject", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddStaffManagementItems, CreateButtonTool("ActionsAddScheduledBenefit", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddStaffManagementItems, CreateButtonTool("ActionsAddScheduledPhoneCall", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Singular; }, "Actions")),
                                         Available(ToolAvailability.AddStaffManagementItems, CreateButtonTool("ActionsAddToDo", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ToDoItem).Singular; }, "Actions")),
                                         StartupWindow(
                                            ClickAction(
                                                (MainApp mainapp) => 
                                                        {
                                                            // A new AssessServiceChargesLinkInfo with default
                                                            // values is built on every click, so nothing from an
                                                            // earlier click is carried over in the link object.
                                                            // The button's caption fills
                                                            // MainApp_ActionsAssessServiceChargesMenu with the
                                                            // plural glossary term for WIP, so it follows the
                                                            // firm's own wording. The tool is wrapped by
                                                            // Privilege with CSP_Actions_Assess and then by
                                                            // StartupWindow, but it has no Available rule.
                                                            var input = new AssessServiceChargesLinkInfo();
                                                            // The lambda receives the MainApp as a parameter
                                                            // instead of capturing one, so it reaches
                                                            // _screenContainerPanel through whichever instance
                                                            // the click action is invoked with. Sixteen entries
                                                            // in this list call DoLink. Eleven of them pass a
                                                            // link object: Assess, Billing, ManageClients,
                                                            // ManageProjects, ManageStaff, ReceiptEntry, the two
                                                            // CPE setup screens and the three calendars. Five
                                                            // pass null: ExportTimeEntryClientScreen,
                                                            // FirmDashboardScreen, HomeDashboardScreen,
                                                            // StaffDashboardScreen and StaffInOutBoardScreen.
                                                            mainapp._screenContainerPanel.DoLink(typeof(AssessServiceChargesScreen), input);
                                                        },
                                                Privilege(
                                                        Privileges.CSP_Actions_Assess,
                                                        CreateButtonTool("ActionsAssessServiceCharges",
                                                                         () => { return StringFormatter.Format(MainStrings.MainApp_ActionsAssessServiceChargesMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.WIP).Plural); }, "Actions")))),
                                         StartupWindow(
                                            ClickAction(
                                                (MainApp mainapp) => 
                                                        {
                                                            // Follows the same pattern as the assess action,
                                                            // with a new BillingLinkInfo on every click.
                                                            // Shortcut(Shortcut.CtrlB) is called on the button
                                                            // itself, inside the Privilege and StartupWindow
                                                            // wrappers, so the key binding is set on the same
                                                            // tool object those wrappers receive.
                                                            var input = new BillingLinkInfo();
                                                            // The only condition applied to this entry is the
                                                            // CSP_Actions_Billing privilege. It has no Available
                                                            // wrapper, so unlike ActionsManageClients or
                                                            // ActionsManageProjects it has no license-based
                                                            // availability rule in this list.
                                                            mainapp._screenContainerPanel.DoLink(typeof(BillingScreen), input);
                                                        },
                                                Privilege(
                                                        Privileges.CSP_Actions_Billing,
                                                        CreateButtonTool("ActionsBilling", () => { return MainStrings.MainApp_ActionsBillingMenu; }, "Actions").Shortcut(Shortcut.CtrlB)))),
                                         Privilege(Privileges.CSP_Actions_EditPeriod, CreateButtonTool("ActionsChangePeriods", () => { return MainStrings.MainApp_ActionsChangePeriodMenu; }, "Actions")),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(ClientManagementScreen), new ManageClientsLinkInfo()),
                                                 Available(
                                                     ToolAvailability.ClientManagement,
                                                     Privilege(
                                                         Privileges.CSP_Actions_ManClients,
                                                         CreateButtonTool(
                                                             "ActionsManageClients",
                                                             () => { return StringFormatter.Format(MainStrings.MainApp_ActionsManageClientsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural); }, "Actions"))))),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(ManageProjectsScreen), new ManageProjectsLinkInfo()),
                                                 Available(
                                                     ToolAvailability.ProjectManagement,
                                                     Privilege(
                                                         Privileges.CSP_Actions_ManageProj,
                                                         CreateButtonTool("ActionsManageProjects",
                                                                          () => { return StringFormatter.Format(MainStrings.MainApp_ActionsManageProjectsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural); }, "Actions"))))),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(ManageStaffScreen), new ManageStaffLinkInfo()),
                                                 Available(
                                                     ToolAvailability.StaffManagement,
                                                     Privilege(
                                                         Privileges.CSP_Actions_ManStaff,
                                                         CreateButtonTool("ActionsManageStaff",
                                                                          () => { return StringFormatter.Format(MainStrings.MainApp_ActionsManageStaffMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural); }, "Actions"))))),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => 
                                                        {
                                                            // ReceiptEntryLinkInfo is created with default
                                                            // values on every click, as with billing. The tool
                                                            // key is ActionsReceiptAdjustmentEntry, while its
                                                            // caption comes from
                                                            // MainApp_ActionsReceiptAndAdjustmentMenu, so
                                                            // searching for one of these names does not find the
                                                            // other.
                                                            var input = new ReceiptEntryLinkInfo();
                                                            // Ctrl+R is bound to this button. The list binds
                                                            // nineteen shortcuts in all: Ctrl+B, Ctrl+R, Ctrl+T,
                                                            // Ctrl+C, Ctrl+W, Ctrl+X, Ctrl+F, Ctrl+V, F7,
                                                            // Ctrl+Z, Alt+F4, Ctrl+L, Ctrl+P, Ctrl+Shift+H,
                                                            // Ctrl+Y, Alt+Left, Alt+Right, F5 and Alt+F1. A new
                                                            // shortcut that reuses one of these would put two
                                                            // tools on the same keys.
                                                            mainapp._screenContainerPanel.DoLink(typeof(ReceiptEntryScreen), input);
                                                        },
                                                Privilege(
                                                        Privileges.CSP_Actions_Receipts,
                                                        CreateButtonTool("ActionsReceiptAdjustmentEntry", () => { return MainStrings.MainApp_ActionsReceiptAndAdjustmentMenu; }, "Actions").Shortcut(Shortcut.CtrlR)))),
                                         CreateButtonTool("ActionsStatementPrinting", () => { return MainStrings.MainApp_ActionsStatementPrinting; }, "Actions"),
                                         CreateControlContainerTool("ActionsSync", () => { return MainStrings.MainApp_ActionsSyncMenu; }, "Actions"),
                                         CreateButtonTool("ActionsSyncDatasharing", () => { return MainStrings.MainApp_ActionsSyncDataSharingMenu; }, "Actions"),
                                         CreateButtonTool("ActionsSyncOutlookContacts", () => { return MainStrings.MainApp_ActionsSyncOutlookContactsMenu; }, "Actions"),
                                         StartupWindow(Available(ToolAvailability.TimeAndExpenseEntry, CreateButtonTool("ActionsTimeExpenseEntry", () => { return MainStrings.MainApp_ActionsTimeAndExpenseMenu; }, "Actions").Shortcut(Shortcut.CtrlT))),
                                         StartupWindow(Available(ToolAvailability.DigitaVatPeriodsEntry, CreateButtonTool("ActionsVatPeriods", () => { return MainStrings.MainApp_ActionsSetupDigitaVATPeriods; }, "Actions"))),
                                         CreateStateButtonTool("CalendarViewDay", () => { return MainStrings.MainApp_CalendarViewDayMenu; }, "Calendar", "CalendarOptionSet").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreateStateButtonTool("CalendarViewMonth", () => { return MainStrings.MainApp_CalendarViewMonthMenu; }, "Calendar", "CalendarOptionSet").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreateButtonTool("CalendarViewPrint", () => { return string.Empty; }, "Calendar").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreateStateButtonTool("CalendarViewTimeline", () => { return MainStrings.MainApp_CalendarViewTimelineMenu; }, "Calendar", "CalendarOptionSet").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreateButtonTool("CalendarViewToday", () => { return MainStrings.MainApp_CalendarViewTodayMenu; }, "Calendar").DisplayStyle(ToolDisplayStyle.ImageAndText),
                                         CreateStateButtonTool("CalendarViewWeek", () => { return MainStrings.MainApp_CalendarViewWeekMenu; }, "Calendar", "CalendarOptionSet").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreateStateButtonTool("CalendarViewWorkWeek", () => { return MainStrings.MainApp_CalendarViewWorkWeekMenu; }, "Calendar", "CalendarOptionSet").DisplayStyle(ToolDisplayStyle.ImageOnlyOnToolbars),
                                         CreatePopupMenuTool("Debug", () => { return "Debug"; }, "Debug"),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1024, 768),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1024X768", () => { return "1024 X 768 (Min Supported Size 4:3)"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1280, 1024),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1280X1024", () => { return "1280 X 1024 (Standard 4:3)"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1280, 720),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1280X720", () => { return "1280 X 720 (Wide Screen 16:9)"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1366, 768),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1366X768", () => { return "1366 X 768 (Wide Screen 16:9)"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1600, 1200),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1600X1200", () => { return "1600 X 1200 (Standard 4:3)"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.SetFormSize(mainApp, 1920, 1080),
                                             Available(ToolAvailability.Debug, CreateButtonTool("Debug1920X1080", () => { return "1920 X 1080 (Wide Screen 16:9)"; }, "Debug"))),
                                         CreatePopupMenuTool("DebugAppSize", () => { return "App Size"; }, "Debug"),
                                         ClickAction(
                                             (MainApp a) => PracticeSchema.TableModules.TableModuleBase.ForceColumnError = ((StateButtonTool)tools["DebugForceColumnErrors"]).Checked,
                                             Available(ToolAvailability.Debug, CreateStateButtonTool("DebugForceColumnErrors", () => { return "Force Column Errors"; }, "Debug").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark))),
                                         ClickAction(
                                             (MainApp a) => PracticeSchema.TableModules.TableModuleBase.ForceRowError = ((StateButtonTool)tools["DebugForceRowErrors"]).Checked,
                                             Available(ToolAvailability.Debug, CreateStateButtonTool("DebugForceRowErrors", () => { return "Force Row Errors"; }, "Debug").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark))),
                                         ClickAction(
                                             FormAndScreenFinder.Analyze,
                                             Available(ToolAvailability.Debug, CreateButtonTool("DebugGenerateFormAndScreenReport", () => { return "Generate Form and Screen Report"; }, "Debug"))),
                                         ClickAction(
                                             (MainApp mainApp) => SimpleActions.ShowResourceNames((StateButtonTool)tools["DebugShowResourceNames"]),
                                             Available(ToolAvailability.Debug, CreateStateButtonTool("DebugShowResourceNames", () => { return MainStrings.MainApp_HelpShowResourceNamesMenu; }, "Debug").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark))),
                                         Available(
                                             ToolAvailability.DigitaBrand,
                                             Privilege(Privileges.CSP_Setup_Integrate_LogViewer,
                                                 ClickAction(SimpleActions.ShowGarrirelIntegrationLogViewer, CreateButtonTool("DigitaIntegrationLogViewer", () => { return MainStrings.MainApp_SetupDigitaIntegrationLogViewerMenu; }, "Setup")))),
                                         Available(
                                             ToolAvailability.DigitaBrand,
                                             Privilege(Privileges.CSP_Setup_Integrate_Options,
                                                 ClickAction(SimpleActions.ShowGarrirelIntegrationOptions, CreateButtonTool("DigitaIntegrationOptions", () => { return MainStrings.MainApp_SetupDigitaIntegrationOptionsMenu; }, "Setup")))),
                                         CreatePopupMenuTool("Edit", () => { return MainStrings.MainApp_EditMenu; }, "Edit"),
                                         CreateButtonTool("EditCopy", () => { return MainStrings.MainApp_EditCopyMenu; }, "Edit").Shortcut(Shortcut.CtrlC),
                                         CreateButtonTool("EditCustomFieldview", () => { return MainStrings.MainApp_EditCustomFieldviewMenu; }, "Edit").Shortcut(Shortcut.CtrlW),
                                         CreateButtonTool("EditCut", () => { return MainStrings.MainApp_EditCutMenu; }, "Edit").Shortcut(Shortcut.CtrlX),
                                         CreateButtonTool("EditFind", () => { return MainStrings.MainApp_EditFindMenu; }, "Edit").Shortcut(Shortcut.CtrlF),
                                         CreateButtonTool("EditPaste", () => { return MainStrings.MainApp_EditPasteMenu; }, "Edit").Shortcut(Shortcut.CtrlV),
                                         CreateButtonTool("EditSpelling", () => { return MainStrings.MainApp_EditSpellingMenu; }, "Edit").Shortcut(Shortcut.F7),
                                         CreateButtonTool("EditUndo", () => { return MainStrings.MainApp_EditUndoMenu; }, "Edit").Shortcut(Shortcut.CtrlZ),
                                         CreatePopupMenuTool("File", () => { return MainStrings.MainApp_FileMenu; }, "File"),
                                         CreatePopupMenuTool("FileAddDocument", () => { return MainStrings.MainApp_FileAddDocumentMenu; }, "ReportDesign").DisplayStyle(ToolDisplayStyle.TextOnlyInMenus),
                                         CreateButtonTool("FileAddDocumentAddInvoice", () => { return MainStrings.MainApp_FileAddInvoiceMenu; }, "ReportDesign"),
                                         CreateButtonTool("FileAddDocumentAddLabelLetter", () => { return MainStrings.MainApp_FileAddLabelLetterMenu; }, "ReportDesign"),
                                         CreateButtonTool("FileAddDocumentAddReport", () => { return MainStrings.MainApp_FileAddReportMenu; }, "ReportDesign"),
                                         CreateButtonTool("FileAddDocumentAddStatement", () => { return MainStrings.MainApp_FileAddStatementMenu; }, "ReportDesign"),
                                         Available(ToolAvailability.NotVirtualOffice, Privilege(Privileges.CSP_File_Backup, CreateButtonTool("FileBackup", () => { return MainStrings.MainApp_FileBackupMenu; }, "File"))),
                                         ClickAction((MainApp mainApp) => { mainApp.ChangeLanguage("en-GB"); _glossaryTerms.Refresh(); }, Available(ToolAvailability.LanguageSelectionAllowed, CreateButtonTool("FileChangeTo|en-GB", () => { return MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new System.Globalization.CultureInfo("en-GB")); }, "File"))),
                                         ClickAction((MainApp mainApp) => { mainApp.ChangeLanguage("en-US"); _glossaryTerms.Refresh(); }, Available(ToolAvailability.LanguageSelectionAllowed, CreateButtonTool("FileChangeTo|en-US", () => { return MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new System.Globalization.CultureInfo("en-US")); }, "File").Shortcut(Shortcut.CtrlL))),
                                         ClickAction((MainApp mainApp) => { mainApp.ChangeLanguage("fr-CA"); _glossaryTerms.Refresh(); }, Available(ToolAvailability.LanguageSelectionAllowed, CreateButtonTool("FileChangeTo|fr-CA", () => { return MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new System.Globalization.CultureInfo("fr-CA")); }, "File"))),
                                         ClickAction((MainApp mainApp) => { mainApp.ChangeLanguage("he-IL"); _glossaryTerms.Refresh(); }, Available(ToolAvailability.LanguageSelectionAllowed, CreateButtonTool("FileChangeTo|he-IL", () => { return MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new System.Globalization.CultureInfo("he-IL")); }, "File"))),
                                         CreateButtonTool("FileClose", () => { return StringFormatter.Format(MainStrings.MainApp_FileCloseFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "File"),
                                         CreateButtonTool("FileCloseFormat", () => { return MainStrings.MainApp_FileCloseMenu; }, "ReportDesign"),
                                         Available(ToolAvailability.NotVirtualOffice, Privilege(Privileges.CSP_File_ZENLELIXConnect, CreateButtonTool("FileConnect", () => { return StringFormatter.Format(MainStrings.MainApp_FileCSConnectMenu, BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture)); }, "File"))),
                                         Privilege(Privileges.CSP_File_Delete, CreateButtonTool("FileDelete", () => { return StringFormatter.Format(MainStrings.MainApp_FileDeleteFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "File")),
                                         CreateButtonTool("FileExit", () => { return MainStrings.MainApp_FileExitMenu; }, "File").Shortcut(Shortcut.AltF4),
                                         CreatePopupMenuTool("FileExport", () => { return MainStrings.MainApp_FileExportMenu; }, "File"),
                                         Privilege(Privileges.CSP_File_Export_Client, CreateButtonTool("FileExportClients", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural; }, "File")),
                                         Available(ToolAvailability.OutlookInstalled, Privilege(Privileges.CSP_File_Export_Contacts, CreateButtonTool("FileExportContacts", () => { return StringFormatter.Format(MainStrings.MainApp_FileExportContactsToOutlookMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural); }, "File"))),
                                         Privilege(Privileges.CSP_File_Export_CustFormat, CreateButtonTool("FileExportCustomFormats", () => { return MainStrings.MainApp_FileExportCustomFormatsMenu; }, "File")),
                                         Available(ToolAvailability.CSBrand, Privilege(Privileges.CSP_File_Export_GLToCSA, CreateButtonTool("FileExportGLtoCSA", () => { return MainStrings.MainApp_FileExportJournalEntriesMenu; }, "File"))),
                                         Privilege(Privileges.CSP_File_Export_Invoices, CreateButtonTool("FileExportInvoiceStatementFormats", () => { return MainStrings.MainApp_FileExportInvoiceAndStatmentFormatsMenu; }, "File")),
                                         ClickAction(
                                             (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(ExportTimeEntryClientScreen), null),
                                             Privilege(Privileges.CSP_File_Export_RemEntry,
                                                 CreateButtonTool("FileExportRemoteTimeEntryData", () => { return MainStrings.MainApp_FileExportRemoteEntryDataMenu; }, "File"))),
                                         Privilege(Privileges.CSP_File_Export_Staff, CreateButtonTool("FileExportStaff", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural; }, "File")),
                                         Available(
                                             ToolAvailability.ExportToSolbenor,
                                             Privilege(
                                                 Privileges.CSP_File_Export_To_Solbenor,
                                                 CreateButtonTool("FileExportToSolbenor", () => { return MainStrings.MainApp_FileExportToSolbenorMenu; }, "File"))),
                                         CreatePopupMenuTool("FileImport", () => { return MainStrings.MainApp_FileImportMenu; }, "File"),
                                         Privilege(Privileges.CSP_File_Import_CustFormat, CreateButtonTool("FileImportCustomFormats", () => { return MainStrings.MainApp_FileImportCustomFormatsMenu; }, "File")),
                                         Privilege(Privileges.CSP_File_Import_Data, CreateButtonTool("FileImportData", () => { return MainStrings.MainApp_FileImportConversionDataMenu; }, "File")),
                                         Available(
                                             ToolAvailability.DisconnectedAvailableAndOpen,
                                             Privilege(
                                                 Privileges.CSP_File_Import_RemEntry,
                                                 CreateButtonTool("FileImportTimeEntryData", () => { return MainStrings.MainApp_FileImportRemoteEntryDataMenu; }, "File"))),
                                         CreatePopupMenuTool("FileNew", () => { return MainStrings.MainApp_FileNewMenu; }, "File"),
                                         Privilege(Privileges.CSP_File_New_Firm, CreateButtonTool("FileNewFirm", () => { return StringFormatter.Format(MainStrings.MainApp_FileNewFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "File")),
                                         Available(
                                             ToolAvailability.DisconnectedAvailable,
                                             Privilege(
                                                 Privileges.CSP_File_New_RemEntry,
                                                 ClickAction(
                                                     MainApp.NewRemoteTimeEntryFirm, CreateButtonTool("FileNewRemoteTimeEntryFirm", () => { return StringFormatter.Format(MainStrings.MainApp_FileNewRemortEntryFirmMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "File")))),
                                         CreateButtonTool("FileOpen", () => { return StringFormatter.Format(MainStrings.MainApp_FileOpenFirm, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "File"),
                                         CreateButtonTool("FilePageSetup", () => { return MainStrings.MainApp_ReportDesignPageSetupMenu; }, "ReportDesign").Tag("ReportSettings"),
                                         CreateButtonTool("FilePrint", () => { return MainStrings.MainApp_FilePrintMenu; }, "File"),
                                         Privilege(Privileges.CSP_File_PrintInv, CreateButtonTool("FilePrintInvoicesStatements", () => { return MainStrings.MainApp_PrintInvoicesAndStatementsMenu; }, "File")),
                                         Privilege(Privileges.CSP_File_PrintLabel, CreateButtonTool("FilePrintLabelsLetters", () => { return MainStrings.MainApp_FilePrintLabelsAndLettersMenu; }, "File")),
                                         CreateButtonTool("FilePrintPreview", () => { return MainStrings.MainApp_FilePrintPreviewMenu; }, "ReportDesign"),
                                         Privilege(Privileges.CSP_File_PrintRep, CreateButtonTool("FilePrintReports", () => { return MainStrings.MainApp_FilePrintReportsMenu; }, "File").Shortcut(Shortcut.CtrlP)),
                                         Available(
                                             ToolAvailability.ClientManagementAndNetFirm,
                                             Privilege(Privileges.CSP_Data_FileTrans_Send,
                                                 ClickAction(
                                                     (MainApp mainApp) => new FileTransferSetupForm {
                                                                                                         DataSource =
                                                                                                             new FileTransferSetupFormData
                                                                                                                 {
                                                                                                                     FileTransferType = FileTransferType.FileRequest,
                                                                                                                     StaffKey = ServiceManager.CurrentDataService.Authorization.StaffKey
                                                                                                                 }
                                                                                                     }.Show(),
                                                     CreateButtonTool("FileRequestFilesFromContact", () => { return StringFormatter.Format(MainStrings.MainApp_FileRequestFilesFromContactMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular); }, "File")))),
                                         Available(ToolAvailability.NotVirtualOffice, Privilege(Privileges.CSP_File_Restore, CreateButtonTool("FileRestore", () => { return MainStrings.MainApp_FileRestoreMenu; }, "File"))),
                                         CreateButtonTool("FileSave", () => { return MainStrings.MainApp_FileSaveMenu; }, "ReportDesign"),
                                         Available(
                                             ToolAvailability.ClientManagementAndNetFirm,
                                             Privilege(Privileges.CSP_Data_FileTrans_Send,
                                                 ClickAction(
                                                     (MainApp mainApp) => new FileTransferSetupForm
                                                                              {DataSource = new FileTransferSetupFormData {FileTransferType = FileTransferType.Send, StaffKey = ServiceManager.CurrentDataService.Authorization.StaffKey}, StartPosition = FormStartPosition.CenterParent}.Show(),
                                                     CreateButtonTool("FileSendFilesToContact", () => { return StringFormatter.Format(MainStrings.MainApp_FileSentFilesToContactMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular); }, "File")))),
                                         CreatePopupMenuTool("Format", () => { return MainStrings.MainApp_FormatMenu; }, "ReportDesign"),
                                         CreatePopupMenuTool("FormatAlign", () => { return MainStrings.MainApp_FormatAlignMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatAlignBottoms", () => { return MainStrings.MainApp_FormatAlignBottomsMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignBottomsToolTip).Tag("FormatAlignBottom"),
                                         CreateButtonTool("FormatAlignCenters", () => { return MainStrings.MainApp_FormatAlignCentersMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignCentersToolTip).Tag("FormatAlignCenter"),
                                         CreateButtonTool("FormatAlignLefts", () => { return MainStrings.MainApp_FormatAlignLeftsMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignLeftsToolTip).Tag("FormatAlignLeft"),
                                         CreateButtonTool("FormatAlignMiddles", () => { return MainStrings.MainApp_FormatAlignMiddlesMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignMiddlesToolTip).Tag("FormatAlignMiddle"),
                                         CreateButtonTool("FormatAlignRights", () => { return MainStrings.MainApp_FormatAlignRightsMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignRightToolTip).Tag("FormatAlignRight"),
                                         CreateButtonTool("FormatAlignToGrid", () => { return MainStrings.MainApp_FormatAlignToGridMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignToGridToolTip).Tag("FormatAlignToGrid"),
                                         CreateButtonTool("FormatAlignTops", () => { return MainStrings.MainApp_FormatAlignTopsMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatAlignTopsTooTip).Tag("FormatAlignTop"),
                                         CreatePopupColorPickerTool("FormatBackColor", () => { return MainStrings.MainApp_FormatBackgroundColorMenu; }, "ReportDesign").Tag("FormatBackColor"),
                                         CreateButtonTool("FormatBorder", () => { return MainStrings.MainApp_FormatBorderMenu; }, "ReportDesign").Tag("FormatBorder"),
                                         CreatePopupMenuTool("FormatCenterInForm", () => { return MainStrings.MainApp_FormatCenterInFormMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatCenterInFormHorizontally", () => { return MainStrings.MainApp_FormatCenterInFormHorizontallyMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatCenterInFormHorizontallyToolTip).Tag("FormatCenterHorizontally"),
                                         CreateButtonTool("FormatCenterInFormVertically", () => { return MainStrings.MainApp_FormatCenterInFormVerticallyMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatCenterInFormVerticallyToolTip).Tag("FormatCenterVertically"),
                                         CreateComboBoxTool("FormatClassName", () => { return MainStrings.MainApp_FormatClassNameMenu; }, "ReportDesign", new Infragistics.Win.ValueList(), () => MainStrings.MainApp_FormatClassNameToolTip),
                                         CreatePopupMenuTool("FormatFont", () => { return MainStrings.MainApp_FormatFontMenu; }, "ReportDesign"),
                                         CreateStateButtonTool("FormatFontBold", () => { return MainStrings.MainApp_FormatFontBoldMenu; }, "ReportDesign").Tag("FormatFontBold"),
                                         CreateStateButtonTool("FormatFontItalic", () => { return MainStrings.MainApp_FormatFontItalicMenu; }, "ReportDesign").Tag("FormatFontItalic"),
                                         CreateComboBoxTool("FormatFontSize", () => { return MainStrings.MainApp_FormatFontSizeMenu; }, "ReportDesign", fontSizes),
                                         CreateStateButtonTool("FormatFontUnderline", () => { return MainStrings.MainApp_FormatFontUnderlizeMenu; }, "ReportDesign").Tag("FormatFontUnderline"),
                                         CreateFontListTool("FormatFonts", () => { return MainStrings.MainApp_FormatFontsMenu; }, "ReportDesign", () => MainStrings.MainApp_FormatFontsToolTip),
                                         CreatePopupColorPickerTool("FormatForeColor", () => { return MainStrings.MainApp_FormatForgroundColorMenu; }, "ReportDesign").Tag("FormatForeColor"),
                                         CreateButtonTool("FormatFormatWizard", () => { return MainStrings.MainApp_FormatFormatWizardMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatFormatWizardToolTip),
                                         CreatePopupMenuTool("FormatHorizontalSpacing", () => { return MainStrings.MainApp_FormatHorizontalSpacingMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatHorizontalSpacingDecrease", () => { return MainStrings.MainApp_FormatHorizontalSpacingDecreaseMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatHorizontalSpacingDecreaseToolTip).Tag("FormatSpaceDecreaseHorizontal"),
                                         CreateButtonTool("FormatHorizontalSpacingEqual", () => { return MainStrings.MainApp_FormatHorizontalSpacingEqualMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatHorizontalSpacingEqualToolTip).Tag("FormatSpaceEquallyHorizontal"),
                                         CreateButtonTool("FormatHorizontalSpacingIncrease", () => { return MainStrings.MainApp_FormatHorizontalSpacingIncreaseMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatHorizontalSpacingIncreaseToolTip).Tag("FormatSpaceIncreaseHorizontal"),
                                         CreateButtonTool("FormatHorizontalSpacingRemove", () => { return MainStrings.MainApp_FormatHorizontalSpacingRemoveMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatHorizontalSpacingRemoveToolTip).Tag("FormatSpaceRemoveHorizontal"),
                                         CreatePopupMenuTool("FormatJustify", () => { return MainStrings.MainApp_FormatJustifyMenu; }, "ReportDesign"),
                                         CreateStateButtonTool("FormatJustifyCenter", () => { return MainStrings.MainApp_FormatJustifyCenterMenu; }, "ReportDesign").Tag("FormatTextAlignCenter"),
                                         CreateStateButtonTool("FormatJustifyJustify", () => { return MainStrings.MainApp_FormatJustifyJustifyMenu; }, "ReportDesign").Tag("FormatTextAlignJustify"),
                                         CreateStateButtonTool("FormatJustifyLeft", () => { return MainStrings.MainApp_FormatJustifyLeftMenu; }, "ReportDesign", () => MainStrings.MainApp_FormatJustifyLeftToolTip).Tag("FormatTextAlignLeft"),
                                         CreateStateButtonTool("FormatJustifyRight", () => { return MainStrings.MainApp_FormatJustifyRightMenu; }, "ReportDesign", () => MainStrings.MainApp_FormatJustifyRightToolTip).Tag("FormatTextAlignRight"),
                                         CreatePopupColorPickerTool("FormatLineColor", () => { return MainStrings.MainApp_FormatLineColorMenu; }, "ReportDesign").Tag("FormatLineColor"),
                                         CreateStateButtonTool("FormatLockControls", () => { return MainStrings.MainApp_FormatLockControlsMenu; }, "ReportDesign"),
                                         CreatePopupMenuTool("FormatMakeSameSize", () => { return MainStrings.MainApp_FormatMakeSaveSizeMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatMakeSameSizeBoth", () => { return MainStrings.MainApp_FormatMakeSameSizeBothMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatMakeSameSizeBothToolTip).Tag("FormatSizeBoth"),
                                         CreateButtonTool("FormatMakeSameSizeHeight", () => { return MainStrings.MainApp_FormatMakeSameSizeHeightMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatMakeSameSizeHeightToolTip).Tag("FormatSizeSameHeight"),
                                         CreateButtonTool("FormatMakeSameSizeWidth", () => { return MainStrings.MainApp_FormatMakeSameSizeWidthMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatMakeSameSizeWidthToolTip).Tag("FormatSizeSameWidth"),
                                         CreatePopupMenuTool("FormatOrder", () => { return MainStrings.MainApp_FormatOrderMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatOrderBringToFront", () => { return MainStrings.MainApp_FormatOrderBringToFrontMenu; }, "ReportDesign").Tag("FormatOrderBringToFront"),
                                         CreateButtonTool("FormatOrderSendToBack", () => { return MainStrings.MainApp_FormatOrderSendToBackMenu; }, "ReportDesign").Tag("FormatOrderSendToBack"),
                                         CreateStateButtonTool("FormatRTFBullets", () => { return MainStrings.MainApp_FormatRTFBulletsMenu; }, "ReportDesign").Tag("FormatRTFBullets"),
                                         CreateButtonTool("FormatRTFIndent", () => { return MainStrings.MainApp_FormatRTFIndentMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatRTFIndentToolTip).Tag("FormatRTFIndent"),
                                         CreateButtonTool("FormatRTFOutdent", () => { return MainStrings.MainApp_FormatRTFOutdentMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatRTFOutdentToolTip).Tag("FormatRTFOutdent"),
                                         CreateButtonTool("FormatSizeToGrid", () => { return MainStrings.MainApp_FormatSizeToGridMenu; }, "ReportDesign").Tag("FormatSizeToGrid"),
                                         CreatePopupMenuTool("FormatVerticalSpacing", () => { return MainStrings.MainApp_FormatVerticalSpacingMenu; }, "ReportDesign"),
                                         CreateButtonTool("FormatVerticalSpacingDecrease", () => { return MainStrings.MainApp_FormatVerticalSpacingDecreaseMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatVerticalSpacingDecreaseToolTip).Tag("FormatSpaceDecreaseVertical"),
                                         CreateButtonTool("FormatVerticalSpacingEqual", () => { return MainStrings.MainApp_FormatVerticalSpacingEqualMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatVerticalSpacingEqualToolTip).Tag("FormatSpaceEquallyVertical"),
                                         CreateButtonTool("FormatVerticalSpacingIncrease", () => { return MainStrings.MainApp_FormatVerticalSpacingIncreaseMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatVerticalSpacingIncreaseToolTip).Tag("FormatSpaceIncreaseVertical"),
                                         CreateButtonTool("FormatVerticalSpacingRemove", () => { return MainStrings.MainApp_FormatVerticalSpacingRemoveMenu; }, "ReportDesign", null, () => MainStrings.MainApp_FormatVerticalSpacingRemoveToolTip).Tag("FormatSpaceRemoveVertical"),
                                         CreateStateButtonTool("FormatViewGrid", () => { return MainStrings.MainApp_FormatViewGridMenu; }, "ReportDesign").Tag("ViewGrid"),
                                         Available(ToolAvailability.Debug, CreateButtonTool("GC", () => "Perform Garbage Collection", "Debug").DisplayStyle(ToolDisplayStyle.ImageAndText)),
                                         CreateButtonTool("GenerateOfflineTemporaryPassword", () => { return BrandManager.GetString("GenerateOfflineTemporaryPassword", Formatter.CurrentUICulture); }, "Help"),
                                         CreatePopupMenuTool("Help", () => { return MainStrings.MainApp_HelpMenu; }, "Help"),
                                         CreateButtonTool("HelpAbout", () => { return StringFormatter.Format(MainStrings.MainApp_HelpAboutMenu, BrandManager.GetProductName(Formatter.CurrentUICulture)); }, "Help"),
                                         CreatePopupMenuTool("HelpAdditionalResources", () => { return BrandManager.GetString("HelpAdditionalResourcesMenu", Formatter.CurrentUICulture); }, "Help"),
                                         Available(ToolAvailability.NotDigitaBrand, CreateButtonTool("HelpAdobeReader", () => { return MainStrings.MainApp_HelpAdobeReaderMenu; }, "Help")),
                                         CreateButtonTool("HelpAskSupportViaEmail", () => { return BrandManager.GetString("Product_Support", Formatter.CurrentUICulture); }, "Help"),
                                         Available(ToolAvailability.NotDigitaBrand, CreateButtonTool("HelpBulletins", () => { return MainStrings.MainApp_HelpBulletinsMenu; }, "Help")),
                                         CreateButtonTool("HelpEmailLogFiles", () => { return MainStrings.MainApp_HelpEmailLogFilesMenu; }, "Help"),
                                         Available(ToolAvailability.NotDTBrand, CreateStateButtonTool("HelpEnableDefaultTerms", () => { return MainStrings.MainApp_HelpEnableDefaultTermsMenu; }, "Help")).Shortcut(Shortcut.CtrlShiftH).SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark),
                                         Available(ToolAvailability.NotDigitaBrand, CreateButtonTool("HelpFormsCS", () => { return MainStrings.MainApp_HelpFormsCSMenu; }, "Help")),
                                         CreateButtonTool("HelpHomePage", () => { return BrandManager.GetString("Home_Page", Formatter.CurrentUICulture); }, "Help"),
                                         Available(ToolAvailability.DigitaBrand, CreateButtonTool("HelpKB", () => { return BrandManager.GetString("HelpKB", Formatter.CurrentUICulture); }, "Help")),
                                         CreatePopupMenuTool("HelpOnTheWeb", () => { return BrandManager.GetString("HelpOnTheWebMenu", Formatter.CurrentUICulture); }, "Help"),
                                         Available(ToolAvailability.DigitaBrand, CreateButtonTool("HelpProductNews", () => { return BrandManager.GetString("HelpProductNews", Formatter.CurrentUICulture); }, "Help")),
                                         CreateEditBoxTool("HelpSearch", () => { return MainStrings.MainApp_HelpSearchMenu; }, "Help"),
                                         CreateButtonTool("HelpSearchButton", () => MainStrings.MainApp_HelpSearchButton, "Help", TelveTro.Common.Controls.Properties.Resources.view),
                                         Available(ToolAvailability.DigitaBrand, CreateButtonTool("HelpSendFeedback", () => { return BrandManager.GetString("HelpSendFeedback", Formatter.CurrentUICulture); }, "Help")),
                                         Available(ToolAvailability.DigitaBrand, CreateButtonTool("HelpSoftwareUpdates", () => { return BrandManager.GetString("HelpSoftwareUpdates", Formatter.CurrentUICulture); }, "Help")),
                                         Available(ToolAvailability.DigitaBrand, CreateButtonTool("HelpSubmitTicket", () => { return BrandManager.GetString("HelpSubmitTicket", Formatter.CurrentUICulture); }, "Help")),
                                         CreateButtonTool("HelpSupport", () => { return BrandManager.GetString("General_Support", Formatter.CurrentUICulture); }, "Help"),
                                         Available(ToolAvailability.NotDigitaBrand, CreateButtonTool("HelpTopics", () => { return MainStrings.MainApp_HelpTopicsMenu; }, "Help").Shortcut(Shortcut.CtrlY)),
                                         CreatePopupMenuTool("NotifyIcon", () => { return MainStrings.MainApp_NotifyIcon; }, ""),
                                         CreatePopupMenuTool("Setup", () => { return MainStrings.MainApp_SetupMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Activities, CreateButtonTool("SetupActivities", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityCode).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupActivityCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityCode).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_BankAcc, CreateButtonTool("SetupBankAccounts", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.BankAccount).Plural; }, "Setup")),
                                         CreatePopupMenuTool("SetupCPECourse", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.EducationCourse).Singular; }, "Setup"),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CPECourse_Accountanc,
                                                 ClickAction((MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(EducationAccountancySetupScreen), new SetupLinkInfo()), CreateButtonTool("SetupCPECourseAccountancies", () => { return MainStrings.MainApp_SetupCPEAccountanciesMenu; }, "Setup")))),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CPECourse_Sponsors,
                                                 ClickAction((MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(EducationSponsorSetupScreen), new SetupLinkInfo()), CreateButtonTool("SetupCPESponsors", () => { return MainStrings.MainApp_SetupCPESponsorsMenu; }, "Setup")))),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupClientCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural; }, "Setup")),
                                         CreatePopupMenuTool("SetupClientRetentionDescriptions", () => { return StringFormatter.Format(MainStrings.MainApp_SetupClientRetentionDescriptionsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular); }, "Setup"),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_Retention_LostReason, CreateButtonTool("SetupClientRetentionLostReasons", () => { return MainStrings.MainApp_SetupClientRetentionLostReasonsMenu; }, "Setup"))),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_Retention_LostTo, CreateButtonTool("SetupClientRetentionLostTo", () => { return MainStrings.MainApp_SetupClientRetentionLostToMenu; }, "Setup"))),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_Retention_Referral, CreateButtonTool("SetupClientRetentionReferralSources", () => { return MainStrings.MainApp_SetupClientRetentionReferralSourcesMenu; }, "Setup"))),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_Retention_WonReason, CreateButtonTool("SetupClientRetentionWonReasons", () => { return MainStrings.MainApp_SetupClientRetentionWonReasonsMenu; }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_Clients, CreateButtonTool("SetupClients", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupContactCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural; }, "Setup")),
                                         CreatePopupMenuTool("SetupCustomFields", () => { return MainStrings.MainApp_SetupCustomFieldsMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_CustFormat, CreateButtonTool("SetupCustomFormats", () => { return MainStrings.MainApp_SetupCustomFormatsMenu; }, "Setup")),
                                         Available(ToolAvailability.CustomPortlets, CreateButtonTool("SetupCustomPortlets", () => { return MainStrings.MainApp_SetupCustomPortletsMenu; }, "Setup")),
                                         CreatePopupMenuTool("SetupDigitaIntegration", () => { return MainStrings.MainApp_SetupDigitaIntegrationMenu; }, "Setup"),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupEducationCourseCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.EducationCourse).Plural; }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupEngagementCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Firm, CreateButtonTool("SetupFirm", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular; }, "Setup")),
                                         CreatePopupMenuTool("SetupGroupings", () => { return MainStrings.MainApp_SetupGroupingsMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsActivitiesCategories", () => { return StringFormatter.Format(MainStrings.MainApp_SetupGroupingsActivitiesCategoriesMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityCode).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityCategory).Plural); }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsCalendarCategories", () => { return MainStrings.MainApp_SetupGroupingsCalendarCategoriesMenu; }, "Setup")),
                                         CreatePopupMenuTool("SetupGroupingsClients", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Plural; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsClientsEntities", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.EntityType).Plural; }, "Setup")),
                                         CreatePopupMenuTool("SetupGroupingsContacts", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Plural; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsContactsCategories", () => { return StringFormatter.Format(MainStrings.MainApp_SetupGroupingsContactsCategoriesMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.ContactCategory).Plural); }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsEngagementsCategories", () => { return StringFormatter.Format(MainStrings.MainApp_SetupGroupingsEngagementsCategoriesMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementCategory).Plural); }, "Setup")),
                                         CreatePopupMenuTool("SetupGroupingsStaff", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsStaffDepartments", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Department).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Groupings, CreateButtonTool("SetupGroupingsStaffLevels", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.StaffLevel).Plural; }, "Setup")),
                                         Available(ToolAvailability.StaffManagement, Privilege(Privileges.CSP_Setup_SkillArea, CreateButtonTool("SetupGroupingsStaffSkillAreas", () => { return StringFormatter.Format(MainStrings.MainApp_SetupGroupingsStaffSkillAreasMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "Setup"))),
                                         Available(ToolAvailability.StaffManagement, Privilege(Privileges.CSP_Setup_SkillRate, CreateButtonTool("SetupGroupingsStaffSkillRatings", () => { return StringFormatter.Format(MainStrings.MainApp_SetupGroupingsStaffSkillRatingsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupInvoiceCustomFields", () => { return MainStrings.MainApp_SetupInvoiceCustomFieldsMenu; }, "Setup")),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupMeetingCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Meeting).Plural; }, "Setup"))),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupNoteCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ClientNote).Plural; }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupOfficeCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Offices, CreateButtonTool("SetupOffices", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Plural; }, "Setup")),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupPhoneCallCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneCall).Plural; }, "Setup"))),
                                         Available(ToolAvailability.ClientManagement, Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupPhoneMessageCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.PhoneMessage).Plural; }, "Setup"))),
                                         Available(ToolAvailability.ProjectManagement, Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupProjectCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural; }, "Setup"))),
                                         CreateButtonTool("SetupProjects", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural; }, "Setup"),
                                         CreateButtonTool("SetupRatesTaxRates", () => { return MainStrings.MainApp_SetupRatesTaxRatesMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupReceiptAdjustmentCustomFields", () => { return MainStrings.MainApp_SetupReceiptAdjustmentCustomFieldsMenu; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_RecurBill, CreateButtonTool("SetupRecurringBillDescriptions", () => { return MainStrings.MainApp_SetupRecurringBillDescriptionsMenu; }, "Setup")),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupScheduleBenefitCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Plural; }, "Setup"))),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupScheduledPhoneCallCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Plural; }, "Setup"))),
                                         Available(ToolAvailability.SecurityEnabled, Privilege(Privileges.CSP_Setup_Security, CreateButtonTool("SetupSecurityGroups", () => { return MainStrings.MainApp_SetupSecurityGroupsMenu; }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_ServCharge, CreateButtonTool("SetupServiceCharges", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.WIP).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Staff, CreateButtonTool("SetupStaff", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupStaffCustomFields", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_BillRates, CreateButtonTool("SetupStaffRateDescriptions", () => { return StringFormatter.Format(MainStrings.MainApp_SetupStaffRateDescriptionsMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_StdText, CreateButtonTool("SetupStandardText", () => { return MainStrings.MainApp_SetupStandardTextMenu; }, "Setup")),
                                         CreatePopupMenuTool("SetupSystemConfiguration", () => { return MainStrings.MainApp_SetupSystemConfigurationMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_SysConfig_FileLoc, CreateButtonTool("SetupSystemConfigurationFileLocations", () => { return MainStrings.MainApp_SetupSystemConfigurationFileLocationsMenu; }, "Setup")),
                                         CreatePopupMenuTool("SetupSystemConfigurationGoFileRoom", () => { return BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture); }, "Setup"),
                                         Available(
                                             ToolAvailability.GoFileRoom,
                                             Privilege(
                                                 Privileges.CSP_Setup_SysConfig_GoFileRoom_IndexMap,
                                                 CreateButtonTool("SetupSystemConfigurationGoFileRoomIndexMapping", () => { return MainStrings.MainApp_SetupSystemConfigurationGoFileRoomIndexMappingMenu; }, "Setup"))),
                                         CreatePopupMenuTool("SetupSystemConfigurationOutlook", () => { return MainStrings.MainApp_SetupSystemConfigurationOutlookMenu; }, "Setup"),
                                         Available(
                                             ToolAvailability.ClientManagementAndOutlook,
                                             Privilege(
                                                 Privileges.CSP_Setup_SysConfig_Outlook_ContactSyn,
                                                 CreateButtonTool("SetupSystemConfigurationOutlookContactSynchronization", () => { return StringFormatter.Format(MainStrings.MainApp_SetupSystemConfigurationOutlookContactSynchronizationMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular); }, "Setup"))),
                                         Available(ToolAvailability.OutlookInstalled, Privilege(Privileges.CSP_Setup_SysConfig_Outlook_PublicFold, CreateButtonTool("SetupSystemConfigurationOutlookPublicFolder", () => { return MainStrings.MainApp_SetupSystemConfigurationOutlookPublicFolderMenu; }, "Setup"))),
                                         Available(ToolAvailability.DisconnectedAvailable, Privilege(Privileges.CSP_Setup_SysConfig_RemEntry, CreateButtonTool("SetupSystemConfigurationRemoteTimeEntry", () => { return MainStrings.MainApp_SetupSystemConfigurationRemoteTimeEntryMenu; }, "Setup"))),
                                         Available(ToolAvailability.NotVirtualOffice, Privilege(Privileges.CSP_File_Backup, CreateButtonTool("SetupSystemConfigurationScheduledBackup", () => { return MainStrings.MainApp_SetupSystemConfigurationScheduledBackupMenu; }, "Setup"))),
                                         Available(
                                             ToolAvailability.ProjectManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupTaskCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Plural; }, "Setup"))),
                                         CreatePopupMenuTool("SetupTaxes", () => { return MainStrings.MainApp_SetupTaxesMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Taxes, CreateButtonTool("SetupTaxesTaxAreas", () => { return MainStrings.MainApp_SetupTaxesTaxAreasMenu; }, "Setup")),
                                         Privilege(Privileges.CSP_Setup_Taxes, CreateButtonTool("SetupTaxesTaxAuthorities", () => { return MainStrings.MainApp_SetupTaxesTaxAuthoritiesMenu; }, "Setup")),
                                         CreatePopupMenuTool("SetupTemplates", () => { return MainStrings.MainApp_SetupTemplatesMenu; }, "Setup"),
                                         CreateButtonTool("SetupTemplatesCPERegulatoryBoards", () => { return MainStrings.MainApp_SetupTemplatesCPERegulatoryBoardsMenu; }, "Setup"),
                                         Privilege(Privileges.CSP_Setup_Templates_TempEngage, CreateButtonTool("SetupTemplatesEngagements", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Plural; }, "Setup")),
                                         Available(
                                             ToolAvailability.ProjectManagement,
                                             Privilege(Privileges.CSP_Setup_Templates_TempProj,
                                                 CreateButtonTool("SetupTemplatesProjects", () => { return "&" + _glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural; }, "Setup"))),
                                         Privilege(Privileges.CSP_Setup_CustFields, CreateButtonTool("SetupTimeExpenseCustomFields", () => { return MainStrings.MainApp_SetupTimeExpenseCustomFieldsMenu; }, "Setup")),
                                         Available(
                                             ToolAvailability.StaffManagement,
                                             Privilege(Privileges.CSP_Setup_CustFields,
                                                 CreateButtonTool("SetupToDoCustomFields", () => { return _glossaryTerms.GetGlossaryTerm(CustomTerm.ToDoItem).Plural; }, "Setup"))),
                                         Available(ToolAvailability.ProjectManagementOrStaffManagement, Privilege(Privileges.CSP_Setup_Tracking, CreateButtonTool("SetupTrackingDescriptions", () => { return MainStrings.MainApp_SetupTrackingDescriptionsMenu; }, ""))),
                                         Privilege(Privileges.CSP_Setup_UserPref, ClickAction((MainApp mainapp) => mainapp.SetupUserPreferences(), CreateButtonTool("SetupUserPreferences", () => { return MainStrings.MainApp_SetupUserPreferencesMenu; }, "Setup"))),
                                         CreateLabelTool("Spacer", () => { return string.Empty; }, "Help").DisplayStyle(ToolDisplayStyle.ImageAndText),
                                         CreatePopupMenuTool("SyncPopupMenu", () => { return string.Empty; }, "Actions"),
                                         Privilege(Privileges.CSP_Actions_TEEntry_EnterTE, CreateButtonTool("Timers", () => { return MainStrings.MainApp_TimersButton; }, "")),
                                         CreateButtonTool("ToolboxChart", () => { return MainStrings.MainApp_ToolboxChartButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxLabel", () => { return MainStrings.MainApp_ToolboxLabelButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxLine", () => { return MainStrings.MainApp_ToolboxLineButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxPicture", () => { return MainStrings.MainApp_ToolboxPictureButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxPointer", () => { return MainStrings.MainApp_ToolboxPointerButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxRichText", () => { return MainStrings.MainApp_ToolboxRichTextBoxButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxShape", () => { return MainStrings.MainApp_ToolboxShapeButton; }, "ReportDesign"),
                                         CreateButtonTool("ToolboxTextBox", () => { return MainStrings.MainApp_ToolboxTextBoxButton; }, "ReportDesign"),
                                         CreatePopupMenuTool("Tools", () => { return MainStrings.MainApp_ToolsMenu; }, "Tools"),
                                         Available(
                                             ToolAvailability.Administrator,
                                             Privilege(Privileges.CSP_Tools,
                                                 ClickAction(SimpleActions.CheckAllDatabaseConstraints, CreateButtonTool("ToolsCheckAllDatabaseConstraints", () => { return MainStrings.MainApp_ToolsCheckAllDatabaseConstraintsMenu; }, "Tools")))),
                                         Available(
                                             (privileges, license) => ToolAvailability.Administrator(privileges, license) && PracticeAppConfigFile.CheckDatabaseAllowed,
                                             Privilege(Privileges.CSP_Tools,
                                                 ClickAction(DatabaseChecker.CheckDatabase, CreateButtonTool("ToolsCheckDatabase", () => { return MainStrings.MainApp_ToolsCheckDatabaseMenu; }, "Tools")))),
                                         Available(
                                             ToolAvailability.ClientManagementAndNetFirmAndNotDisconnectOpen,
                                             ClickAction(
                                                 (MainApp mainapp) => PortalOperationBase.PerformOperationWithProgressDialog<EventDownloadPortalOperation>(ServiceManager.CurrentDataService, mainapp, operation => operation.DownloadEventsAsync()),
                                                 CreateButtonTool("ToolsDownloadPortalEvents", () => { return MainStrings.MainApp_ToolsDownloadPortalEventsMenu; }, "Tools"))),
                                         ClickAction(
                                             SimpleActions.LaunchFileCabinet,
                                             CreateButtonTool("ToolsFileCabinetCS", () => { return BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture); }, "Tools")).DisplayStyle(ToolDisplayStyle.TextOnlyInMenus),
                                         Available(
                                             ToolAvailability.SecurityEnabledAndAdministrator,
                                             ClickAction(
                                                 (MainApp mainapp) => {
                                                                          // The dialog is shown modally with mainapp as its
                                                                          // owner, and the using block disposes it when
                                                                          // ShowDialog returns or throws. Windows Forms does
                                                                          // not dispose a form shown with ShowDialog when it
                                                                          // closes. The DialogResult is not checked, so the
                                                                          // code behaves the same whether the user confirms or
                                                                          // cancels. The file transfer entries, by contrast,
                                                                          // call Show() on a new FileTransferSetupForm with no
                                                                          // using block, and they read the StaffKey from
                                                                          // ServiceManager.CurrentDataService.Authorization at
                                                                          // click time.
                                                                          using (var lockDatabaseForm = new LockDatabaseForm()) {
                                                                              // ShowDialog blocks this click handler until the
                                                                              // lock form closes. The entry has only an Available
                                                                              // rule, SecurityEnabledAndAdministrator, and no
                                                                              // Privilege wrapper. The neighbouring administrator
                                                                              // tools such as ToolsCheckAllDatabaseConstraints and
                                                                              // ToolsShowDataWarnings also require CSP_Tools.
                                                                              lockDatabaseForm.ShowDialog(mainapp);
                                                                          }
                                                                      },
                                                 CreateButtonTool("ToolsLockUnlockDatabase", () => { return MainStrings.MainApp_ToolsLockUnlockDatabaseMenu; }, "Tools"))),
                                         Available(
                                             ToolAvailability.Administrator,
                                             Privilege(Privileges.CSP_Tools,
                                                 ClickAction(CacheRebuilder.RebuildScheduleItemAssignmentListCacheTable, CreateButtonTool("ToolsRebuildScheduleItemAssignmentListCacheTable", () => { return StringFormatter.Format(MainStrings.MainApp_ToolsRebuildScheduleItemAssignmentListCacheTableMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular, _glossaryTerms.GetGlossaryTerm(CustomTerm.OpenItem).Singular); }, "Tools")))),
                                         Available(
                                             ToolAvailability.Administrator,
                                             Privilege(Privileges.CSP_Tools,
                                                 CreateButtonTool("ToolsRecalculateDashboardAmounts", () => { return MainStrings.MainApp_ToolsRecalculateDashboardAmountsMenu; }, "Tools"))),
                                         Privilege(Privileges.CSP_Tools, ClickAction(RecordCount.Run, CreateButtonTool("ToolsRecordCount", () => { return MainStrings.MainApp_ToolsRecordCountMenu; }, "Tools"))),
                                         Available(
                                             ToolAvailability.DisconnectedAvailable,
                                             Privilege(
                                                 Privileges.CSP_File_New_RemEntry,
                                                 CreateButtonTool("ToolsRemoteEntryExport", () => { return StringFormatter.Format(MainStrings.MainApp_ToolsRemoteEntryExportMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "Tools"))),
                                         Available(
                                             ToolAvailability.ProjectManagementOrStaffManagement,
                                             ClickAction(
                                                 (MainApp mainapp) => {
                                                                          // Unlike the other dialog-opening tools, this entry
                                                                          // is a state button. Its only wrapper is
                                                                          // Available(ProjectManagementOrStaffManagement),
                                                                          // with no Privilege. The form is modal, owned by
                                                                          // mainapp, and disposed by the using block on exit,
                                                                          // including when an exception leaves the block.
                                                                          using (var trainingDateOverrideForm = new TrainingDateOverrideForm()) {
                                                                              // The DialogResult is discarded, so the next line
                                                                              // runs after every close of the form, whether the
                                                                              // user confirmed or cancelled.
                                                                              trainingDateOverrideForm.ShowDialog(mainapp);
                                                                              // This call runs after the dialog has closed but
                                                                              // before it is disposed, so any change made in the
                                                                              // dialog is already in place when
                                                                              // SetTrainingDateOverrideCheckedState runs. Moving
                                                                              // the call before ShowDialog would make it see the
                                                                              // values as they were before the user's edit.
                                                                              mainapp.SetTrainingDateOverrideCheckedState();
                                                                          }
                                                                      },
                                                 CreateStateButtonTool("ToolsSetTrainingDateOverride", () => { return MainStrings.MainApp_ToolsSetTrainingDateOverrideMenu; }, "Tools"))),
                                         Available(
                                             ToolAvailability.Administrator,
                                             Privilege(Privileges.CSP_Tools,
                                                 ClickAction(
                                                     (MainApp mainapp) => {
                                                                              // Shown only to users who pass both the
                                                                              // Administrator availability rule and the CSP_Tools
                                                                              // privilege. The form is modal and is disposed by
                                                                              // the using block when ShowDialog returns.
                                                                              using (var dataWarningsForm = new DataWarningsForm()) {
                                                                                  // mainapp is the owner and the result is ignored, as
                                                                                  // with the other modal tools in this list. The next
                                                                                  // entry, ToolsUpdatePortalUsers, runs
                                                                                  // PortalUserPortalOperation.UpdateAsync(false)
                                                                                  // through PerformOperationWithProgressDialog,
                                                                                  // passing the current data service and mainapp.
                                                                                  // ToolsDownloadPortalEvents uses the same helper
                                                                                  // with
                                                                                  // EventDownloadPortalOperation.DownloadEventsAsync.
                                                                                  dataWarningsForm.ShowDialog(mainapp);
                                                                              }
                                                                          },
                                                     CreateButtonTool("ToolsShowDataWarnings", () => { return MainStrings.MainApp_ToolsShowDataWarningsMenu; }, "Tools")))),
                                         Available(
                                             ToolAvailability.ClientManagementAndNetFirm,
                                             ClickAction((MainApp mainapp) => PortalOperationBase.PerformOperationWithProgressDialog<PortalUserPortalOperation>(ServiceManager.CurrentDataService, mainapp, operation => operation.UpdateAsync(false)), CreateButtonTool("ToolsUpdatePortalUsers", () => { return MainStrings.MainApp_ToolsUpdatePortalUsersMenu; }, "Tools"))),
                                         Available((privileges, license) => ToolAvailability.Administrator(privileges, license) && ToolAvailability.NotVirtualOffice(privileges, license), CreateButtonTool("ToolsUpdateStatistics", () => { return MainStrings.MainApp_ToolsUpdateStatisticsMenu; }, "Tools")),
                                         CreatePopupMenuTool("View", () => { return MainStrings.MainApp_ViewMenu; }, "View"),
                                         StartupWindow(
                                             Available(
                                                 ToolAvailability.ProjectManagementOrStaffManagement,
                                                 Privilege(Privileges.CSP_View_ClientCal,
                                                     ClickAction(
                                                         (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(ClientCalendarScreen), new CalendarViewLinkInfo()),
                                                         CreateButtonTool("ViewClientCalendar",
                                                                          () => { return StringFormatter.Format(MainStrings.MainApp_ViewClientCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular); }, "Actions"))))),
                                         StartupWindow(
                                             Privilege(Privileges.CSP_View_ClientDash,
                                                 ClickAction(SimpleActions.ShowClientDashboard, CreateButtonTool("ViewClientDD", () => { return "&" + StringFormatter.Format(MainStrings.MainApp_ViewClientDashboardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular); }, "View")))),
                                         StartupWindow(
                                             Available(
                                                 (PrivilegesBase privileges, PracticeLicenseData license) => OutlookManager.IsOutlookInstalled || license.IsProjectManagementEnabled || license.IsStaffManagementEnabled,
                                                 Privilege(Privileges.CSP_View_FirmCal,
                                                     ClickAction((MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(FirmCalendarScreen), new CalendarViewLinkInfo()), CreateButtonTool("ViewFirmCalendar", () => { return StringFormatter.Format(MainStrings.MainApp_ViewFirmCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, ""))))),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(FirmDashboardScreen), null),
                                                 Privilege(Privileges.CSP_View_FirmDash,
                                                     CreateButtonTool("ViewFirmDD", () => { return "&" + StringFormatter.Format(MainStrings.MainApp_ViewFirmDashboard, _glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular); }, "View")))),
                                         CreatePopupMenuTool("ViewGoTo", () => { return MainStrings.MainApp_ViewGoToMenu; }, "View"),
                                         CreateButtonTool("ViewGoToBack", () => { return MainStrings.MainApp_ViewGoToBackMenu; }, "View").Shortcut(Shortcut.AltLeftArrow),
                                         CreateButtonTool("ViewGoToBack1", null, "View"),
                                         CreateButtonTool("ViewGoToBack10", null, "View"),
                                         CreateButtonTool("ViewGoToBack2", null, "View"),
                                         CreateButtonTool("ViewGoToBack3", null, "View"),
                                         CreateButtonTool("ViewGoToBack4", null, "View"),
                                         CreateButtonTool("ViewGoToBack5", null, "View"),
                                         CreateButtonTool("ViewGoToBack6", null, "View"),
                                         CreateButtonTool("ViewGoToBack7", null, "View"),
                                         CreateButtonTool("ViewGoToBack8", null, "View"),
                                         CreateButtonTool("ViewGoToBack9", null, "View"),
                                         CreateControlContainerTool("ViewGoToBackMainToolBar", () => { return MainStrings.MainApp_ViewGoToBackMenu; }, "View"),
                                         CreatePopupMenuTool("ViewGoToBackMenu", () => { return MainStrings.MainApp_ViewGoToBackMenu; }, "View"),
                                         ClickAction(
                                             (MainApp mainApp) => {
                                                                      // The screen is refreshed first, and then the state
                                                                      // button is looked up in tools by its key and set to
                                                                      // Checked. The lookup happens at click time, so the
                                                                      // key string here must match the one passed to
                                                                      // CreateStateButtonTool. The cast holds only because
                                                                      // that tool is a state button. Setting Checked to
                                                                      // true afterwards leaves the item checked even if
                                                                      // the click itself toggled it off. This tool, like
                                                                      // ViewGoToBack1 to 10 and ViewGoToForward1 to 10, is
                                                                      // created with a null caption lambda.
                                                                      mainApp.RefreshCurrentScreen();
                                                                      ((StateButtonTool)tools["ViewGoToCurrent"]).Checked = true;
                                                                  }, CreateStateButtonTool("ViewGoToCurrent", null, "View").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark)),
                                         CreateButtonTool("ViewGoToFavoriteScreen", () => { return MainStrings.MainApp_ViewGoToFavoriteScreenMenu; }, "View"),
                                         CreateButtonTool("ViewGoToForward", () => { return MainStrings.MainApp_ViewGoToForwardMenu; }, "View").Shortcut(Shortcut.AltRightArrow),
                                         CreateButtonTool("ViewGoToForward1", null, "View"),
                                         CreateButtonTool("ViewGoToForward10", null, "View"),
                                         CreateButtonTool("ViewGoToForward2", null, "View"),
                                         CreateButtonTool("ViewGoToForward3", null, "View"),
                                         CreateButtonTool("ViewGoToForward4", null, "View"),
                                         CreateButtonTool("ViewGoToForward5", null, "View"),
                                         CreateButtonTool("ViewGoToForward6", null, "View"),
                                         CreateButtonTool("ViewGoToForward7", null, "View"),
                                         CreateButtonTool("ViewGoToForward8", null, "View"),
                                         CreateButtonTool("ViewGoToForward9", null, "View"),
                                         CreateControlContainerTool("ViewGoToForwardMainToolBar", () => { return MainStrings.MainApp_ViewGoToForwardMenu; }, "View"),
                                         CreatePopupMenuTool("ViewGoToForwardMenu", () => { return MainStrings.MainApp_ViewGoToForwardMenu; }, "View"),
                                         CreateButtonTool("ViewGoToRefresh", () => { return MainStrings.MainApp_ViewGoToRefreshMenu; }, "View").Shortcut(Shortcut.F5).DisplayStyle(ToolDisplayStyle.TextOnlyInMenus),
                                         CreateButtonTool("ViewHelpDD", () => { return MainStrings.MainApp_ViewHelpDashboardMenu; }, "View"),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(HomeDashboardScreen), null),
                                                 Privilege(Privileges.CSP_View_HomeDash,
                                                     CreateButtonTool("ViewHomeDD", () => { return MainStrings.MainApp_ViewHomeDashboardMenu; }, "View")))),
                                         CreatePopupMenuTool("ViewListPane", () => { return MainStrings.MainMenu_ViewListPaneMenu; }, "View"),
                                         CreateStateButtonTool("ViewListPane_Bottom", () => { return MainStrings.MainApp_ViewListPaneBottomMenu; }, "View").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark),
                                         CreateStateButtonTool("ViewListPane_Left", () => { return MainStrings.MainApp_ViewListPaneLeftMenu; }, "View").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark),
                                         CreateStateButtonTool("ViewListPane_Right", () => { return MainStrings.MainApp_ViewListPaneRightMenu; }, "View").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark),
                                         CreateStateButtonTool("ViewListPane_Top", () => { return MainStrings.MainApp_ViewListPaneTopMenu; }, "View").SetStateButtonMenuDisplayStyle(StateButtonMenuDisplayStyle.DisplayCheckmark),
                                         CreateStateButtonTool("ViewNavigator", () => { return MainStrings.MainApp_ViewNavigatorMenu; }, "View").Shortcut(Shortcut.AltF1),
                                         CreatePopupMenuTool("ViewOutlook", () => { return MainStrings.MainApp_ViewOutlookMenu; }, "View"),
                                         Available(ToolAvailability.OutlookInstalled, CreateButtonTool("ViewOutlookCalendar", () => { return MainStrings.MainApp_ViewOutlookCalendarMenu; }, "View")),
                                         Available(ToolAvailability.OutlookInstalled, CreateButtonTool("ViewOutlookContacts", () => { return MainStrings.MainApp_ViewOutlookContactsMenu; }, "View")),
                                         Available(ToolAvailability.OutlookInstalled, CreateButtonTool("ViewOutlookMail", () => { return MainStrings.MainApp_ViewOutlookMailMenu; }, "View")),
                                         Available(ToolAvailability.OutlookInstalled, CreateButtonTool("ViewOutlookTasks", () => { return MainStrings.MainApp_ViewOutlookTasksMenu; }, "View")),
                                         StartupWindow(
                                             Available(
                                                 (PrivilegesBase privileges, PracticeLicenseData license) => OutlookManager.IsOutlookInstalled || license.IsProjectManagementEnabled || license.IsStaffManagementEnabled,
                                                 Privilege(Privileges.CSP_View_StaffCal,
                                                     ClickAction((MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(StaffCalendarScreen), new CalendarViewLinkInfo()), CreateButtonTool("ViewStaffCalendar", () => { return StringFormatter.Format(MainStrings.MainApp_ViewStaffCalendarMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "", null))))),
                                         StartupWindow(
                                             Privilege(Privileges.CSP_View_StaffDash,
                                                 ClickAction((MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(StaffDashboardScreen), null), CreateButtonTool("ViewStaffDD", () => { return "&" + StringFormatter.Format(MainStrings.MainApp_ViewStaffDashboardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "View")))),
                                         StartupWindow(
                                             ClickAction(
                                                 (MainApp mainapp) => mainapp._screenContainerPanel.DoLink(typeof(StaffInOutBoardScreen), null),
                                                 Privilege(Privileges.CSP_View_InOutBoard,
                                                     CreateButtonTool("ViewStaffInOutBoard", () => { return StringFormatter.Format(MainStrings.MainApp_ViewStaffInOutBoardMenu, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular); }, "View")))),
                                         CreateButtonTool("ViewToDoLists", () => { return MainStrings.MainApp_ViewToDoListsMenu; }, "View")
                                     };

                // Adds the tools in array order in a single call. Only after this point can the
                // click lambdas that index tools by key find their tool: DebugForceColumnErrors,
                // DebugForceRowErrors, DebugShowResourceNames and ViewGoToCurrent. This works
                // because they run on click, not during construction. The two Debug force buttons
                // copy their Checked value into TableModuleBase.ForceColumnError and
                // TableModuleBase.ForceRowError on each click. Every key in the array appears
                // once, so a new entry needs a key that this list does not already use.
                tools.AddRange(toolsArray);
            }
        }
    }
}
