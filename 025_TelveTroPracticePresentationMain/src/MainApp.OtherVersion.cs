/*
 * Builds the menus and toolbar items of the main MDI window and wires up how its workspace
 * behaves. The nested Tools builder overrides each registration hook and calls the base version
 * first. It then registers items whose captions are lambdas and whose handlers receive the MainApp
 * instance. Most handlers open a screen through _screenContainerPanel.DoLink, start printing, or
 * call a MainApp method. The constructor finishes the designer setup, adds the logo panel, hooks
 * mouse and paint events on the workspace panels and sets tooltip text. Toolbar clicks toggle the
 * side panels and full screen mode, and RefreshWorkSpace relays the workspace under suspended
 * layout.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Shell;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Main.ToolActions;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using ProgressDialog = TelveTro.Common.ProgressDialog.ProgressDialog;

#endregion


namespace TelveTro.Practice.Presentation.Main

{
    /// <summary>
    /// Main Mdi container form
    /// </summary>
    public sealed partial class MainApp : MainForm, IToolBarsProvider
    {
        
        private partial class Tools : ToolBarBuilder<MainApp>
        {
            #region IToolBarsProvider Implementation

            /// <summary>
            /// Adds the Actions menu as a link menu once the base builder has registered its own
            /// link menus. Every override in this builder follows the same pattern of calling base
            /// before adding its own entries, so the inherited registrations always run first.
            /// </summary>
            protected override void AddLinkMenu(LinkMenu<MainApp> MenuLink)
            {
                base.AddLinkMenu(MenuLink);

                // The caption is passed as a lambda rather than a string. It is therefore read
                // from MainStrings whenever the builder evaluates it, not when this method runs,
                // so a later culture change can be reflected in the text.
                MenuLink(() => MainStrings.MainApp_ActionsMenu);
            }

            /// <summary>
            /// Registers the Add button on top of whatever buttons the base builder supplies.
            /// Clicking it hands control to MainApp.AddActionOnClick on the instance the builder
            /// passes to the handler.
            /// </summary>
            protected override void AddButton(ToolbarTool<MainApp> tool)
            {
                base.AddButton(tool);

                // The handler receives the MainApp instance as its argument instead of capturing a
                // form. The same registration can therefore be bound to whichever MainApp the
                // builder is building for.
                tool(() => MainStrings.MainApp_ActionsAddButton,
                     ToolKind.Button,
                     delegate(MainApp mainApp)
                     {
                         mainApp.AddActionOnClick();
                     }, PracticeImages.Create);
            }

            /// <summary>
            /// Links the Add entry into the Actions menu as a MenuTool, so the item registered as a
            /// button in AddButton also appears under that menu.
            /// </summary>
            protected override void AddLinkMenus(LinkMenus<MainApp> menus)
            {
                base.AddLinkMenus(menus);

                menus(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsAddButton,
                      ToolKind.MenuTool);
            }

            /// <summary>
            /// Registers three Add entries for email, appointment and task under the Add caption.
            /// Each is paired with a ToolInstanceSettings that carries only an InstanceId, and the
            /// model argument handed to each factory is not read.
            /// </summary>
            protected override void AddTools(MultiTool<MainApp> tool)
            {
                base.AddTools(tool);

                // Each caption lambda is followed by the factory for its own settings. Reordering
                // the arguments would pair a caption with the wrong InstanceId, for example the
                // email caption with ADDNEWOFFICETASK.
                tool(()=> MainStrings.MainApp_ActionsAddEmailMenu,
                     model => new ToolInstanceSettings(InstanceId: "ADDNEWEMAIL"),
                     ()=> MainStrings.MainApp_ActionsAddOutlookAppointmentMenu,
                     model => new ToolInstanceSettings(InstanceId: "ADDNEWOFFICEAPPOINTMENT"),
                     ()=> MainStrings.MainApp_ActionsAddOutlookTaskMenu,
                     model => new ToolInstanceSettings(InstanceId: "ADDNEWOFFICETASK"),
                     () => MainStrings.MainApp_ActionsAddButton,
                     ToolKind.MenuTool);
            }

            /// <summary>
            /// The main menu definition. Each call adds an item under a top-level menu caption,
            /// usually with a ToolKind, a handler and an image. Entries go in after the base
            /// entries and in the order written here, including the calendar entries inserted part
            /// way through by DefineCalendarToolsMenu.
            /// </summary>
            protected override void AddTools(MenuTools<MainApp> tools)
            {
                base.AddTools(tools);

                // These three calls use the integer overload with the Actions menu and the Add
                // caption. The only thing that differs between them is the integer passed, 4, 5
                // and 6.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsAddButton, 4);

                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsAddButton, 5);

                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsAddButton, 6);

                // Opens the assess service charges screen by passing the screen type and a fresh
                // link info to the container panel's DoLink. A new link info object is built on
                // every click, so no state carries over from an earlier click.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                      () => MainStrings.MainApp_ActionsAssessServiceChargesMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.AssessServiceCharges.AssessServiceChargesScreen),
                                  new TelveTro.Practice.Presentation.AssessServiceCharges.AssessServiceChargesLinkInfo());
                          }, PracticeImages.AssessServiceCharges_24);
                
                // Opens the billing screen in the same way, with a new BillingLinkInfo created
                // each time the item is clicked.
                tools(() => MainStrings.MainApp_ActionsMenu, ()=> MainStrings.MainApp_ActionsBillingMenu, ToolKind.ToolMenu, 
                    delegate(MainApp mainApp)
                        {
                            mainApp._screenContainerPanel.DoLink(
                                typeof(TelveTro.Practice.Billing.BillingScreen), new TelveTro.Practice.Billing.BillingLinkInfo());
                        }, PracticeImages.Billing_Statements_24);

                // Calls Form_Load_ActionAfter directly and does not use the mainApp argument.
                // Unlike the neighbouring entries it does not go through DoLink.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsChangePeriodMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              Form_Load_ActionAfter();
                          }, PracticeImages.ChangePeriod_24);

                // Opens the client management screen. The link info type it passes comes from the
                // Setup.ManageClients namespace, while the screen type comes from
                // ClientManagement.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsManageClientsMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.ClientManagement.ClientManagementScreen),
                                  new TelveTro.Practice.Presentation.Setup.ManageClients.ManageClientsLinkInfo());
                          }
                          , PracticeImages.ManageClients_24);

                // Opens the manage projects screen with a new link info for each click.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                    ()=>MainStrings.MainApp_ActionsManageProjectsMenu, 
                    ToolKind.ToolMenu, 
                    delegate(MainApp mainApp)
                    {
                        mainApp._screenContainerPanel.DoLink(
                    typeof(TelveTro.Practice.Presentation.Setup.ManageProjects.ManageProjectsScreen),
                    new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageProjectsLinkInfo());
                    },PracticeImages.ManageProjects_24);

                // Opens the manage staff screen. Both the screen type and its link info are nested
                // under the ManageStaffScreen namespace.
                tools(() => MainStrings.MainApp_ActionsMenu,
                    () => MainStrings.MainApp_ActionsManageStaffMenu,
                    ToolKind.ToolMenu,
                    delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(
                          typeof (TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ManageStaffScreen),
                          new TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ManageStaffLinkInfo());
                      },PracticeImages.ManageStaff_24);

                // Opens receipt entry. This entry uses the ReceiptEntryScreen and
                // ReceiptEntryLinkInfo types that are imported at the top of the file.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                    ()=> MainStrings.MainApp_ActionsReceiptAndAdjustmentMenu, 
                    ToolKind.ToolMenu, 
                    delegate(MainApp mainApp)
                    {
                        mainApp._screenContainerPanel.DoLink(
                            typeof(ReceiptEntryScreen), new ReceiptEntryLinkInfo());
                    }, PracticeImages.Receipt_24);
                  
                // Starts printing with PrintType.Invoice. It is the same call that the File menu's
                // invoices and statements item makes, so both entries reach the same print path.
                tools(()=> MainStrings.MainApp_ActionsMenu,
                    ()=>MainStrings.MainApp_ActionsStatementPrinting,
                    ToolKind.ToolMenu,
                    delegate(MainApp mainApp)
                    {
                        mainApp.PrintStart_NEXT(Enumerations.PrintType.Invoice);
                    }, PracticeImages.StatementPrinting_24);

                // A caption-only entry with no kind, handler or image. The data sharing and
                // Outlook contacts items follow it.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                      () => MainStrings.MainApp_ActionsSyncMenu);

                // Hands data sharing upload and download to the MainApp method of that name, so
                // the whole sync flow runs on the form instance.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsSyncDataSharingMenu, ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                      {
                          mainApp.UploadDownloadSyncDataSharingFromMainMenu();
                      }, PracticeImages.DataSharing_24);
                
                // Exports contacts through the MainApp method of that name.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                      () => MainStrings.MainApp_ActionsSyncOutlookContactsMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          
                          mainApp.ExportContactsToOutlook();
                          
                      }, PracticeImages.ExportToOutlook_24);

          
                // Routes time and expense entry as a command string rather than as a typed DoLink.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      ()=> MainStrings.MainApp_ActionsTimeAndExpenseMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                        {
                            // Goes through Globals.CurrentMainApp and not the mainApp argument.
                            // The command reaches this form only while the global refers to the
                            // same instance.
                            Globals.CurrentMainApp._screenContainerPanel.DoCommand("TIMEANDEXPENSEENT");
                        }
                        , PracticeImages.TimeAndExpenseEntry_24);

                // Calls a static utility to update the VAT periods. The mainApp argument is not
                // used, so the update does not depend on which form raised the click.
                tools(() => MainStrings.MainApp_ActionsMenu, 
                      () => MainStrings.MainApp_ActionsSetupGarrirelVATPeriods, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      { 
                          GarrirelVatPeriodsUtilities.UpdateGarrirelVATPeriods();
                      }, PracticeImages.UpdateGarrirelVATPeriods_24);


                // Inserts the Calendars menu entries at this point, between the Actions entries
                // above and the App Size entry below.
                DefineCalendarToolsMenu(tools);

                // Registers the App Size entry under the Format menu with the integer overload.
                // DefineDebugMenu later attaches its size choices under the same literal caption,
                // so both must spell "App Size" the same way.
                tools(()=> MainStrings.MainApp_FormatMenu, 
                      ()=> "App Size", 5);

                tools(() => MainStrings.MainApp_ActionsMenu, 
                      () => string.Empty );

                // The Edit entries from Undo to Find pass only the menu and item captions. No
                // handler is attached to any of them here.
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditUndoMenu);
                
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditCutMenu);
                
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditCopyMenu);

                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditPasteMenu);
                
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditSpellingMenu);
                
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditFindMenu);

                tools(() => MainStrings.MainApp_EditMenu, 
                      () => string.Empty);

                // Opens the custom field view screen with a new link info object.
                tools(() => MainStrings.MainApp_EditMenu, 
                      () => MainStrings.MainApp_EditCustomFieldviewMenu, ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (CustomFieldviewScreen), new CustomFieldviewScreenLinkInfo());
                          }, PracticeImages.CustomFieldview_16);

                // File New and File Close are caption-only entries with no handler attached here.
                tools(() => MainStrings.MainApp_FileMenu, ()=> MainStrings.MainApp_FileNewMenu);
                
                tools(() => MainStrings.MainApp_FileMenu, ()=>MainStrings.MainApp_FileCloseMenu);
                
                tools(() => MainStrings.MainApp_FileMenu, () => string.Empty);
                
                // This item and the next two use a factory that builds a ToolInstanceSettings with
                // a second argument naming the instance, instead of a handler. The model argument
                // passed to the factory is not read.
                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileAddLabelLetterMenu, 
                    ToolKind.ToolMenu, 
                    model =>
                    new ToolInstanceSettings(null, "NEWLABELANDLETTER", null, null),
                    PracticeImages.AddLabelsAndLetters_16);

                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileAddStatementMenu,
                    ToolKind.ToolMenu, 
                    model => new ToolInstanceSettings(null, "NEWSTATEMENTSANDINVOICES", null, null),
                    PracticeImages.AddInvoices_16);

                // Opens StatementViewerForm through the three-argument DoLink, with null in the
                // middle and a link info set to StatementType.Statement.
                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileAddInvoiceMenu, 
                    ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (StatementViewerForm), null, new StatementViewerFormLinkInfo(StatementType.Statement));
                          }, PracticeImages.AddInvoices_16);

                // Uses named arguments to pass null for both descriptor and parameters alongside
                // the REPORTDESIGN name.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileAddReportMenu, 
                      ToolKind.ToolMenu, 
                    model => new ToolInstanceSettings(null, "REPORTDESIGN", descriptor: null, parameters: null), 
                    PracticeImages.AddReports_16);

                // Opens the manage reports screen. The icon is the same AddReports image that the
                // report entry above uses.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileAddDocumentMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (Presentation.Setup.ManageReports.ManageReportsScreen.ManageReportsScreen),
                                  new Presentation.Setup.ManageReports.ManageReportsScreen.ManageReportsLinkInfo());
                          }, PracticeImages.AddReports_16);

                tools(() => MainStrings.MainApp_FileMenu, () => string.Empty);
                
                // Each language entry reads its caption with ResourceManager.GetString for a fixed
                // culture. The en-GB entry therefore shows its en-GB text whatever the current UI
                // culture is. This call form passes no ToolKind.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage",new CultureInfo("en-GB")), 
                      delegate(MainApp mainApp)
                      {
                          mainApp.ChangeLanguage("en-GB");
                          // The cache is written only after ChangeLanguage has returned, so
                          // currentLanguage is recorded once the switch has run. If ChangeLanguage
                          // throws, the cache is not updated.
                          Globals.DataCache.AddItem("currentLanguage", "en-GB");
                      }, PracticeImages.Change_language_24);
                // Same pattern for en-US: the caption is read in that culture, then the
                // application switches and the culture name is stored under the currentLanguage
                // key.
                tools(() => MainStrings.MainApp_FileMenu,
               () => MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new CultureInfo("en-US")),
               delegate(MainApp mainApp)
               {
                   mainApp.ChangeLanguage("en-US");
                   Globals.DataCache.AddItem("currentLanguage", "en-US");

               }, PracticeImages.Change_language_24);
                // Same pattern for fr-CA. The string passed to ChangeLanguage and the string
                // cached must match for the stored value to name the language actually applied.
                tools(() => MainStrings.MainApp_FileMenu,
               () => MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new CultureInfo("fr-CA")),
               delegate(MainApp mainApp)
               {
                   mainApp.ChangeLanguage("fr-CA");
                   Globals.DataCache.AddItem("currentLanguage", "fr-CA");

               }, PracticeImages.Change_language_24);
                // Same pattern for he-IL, which is the fourth and last language entry.
                tools(() => MainStrings.MainApp_FileMenu,
               () => MainStrings.ResourceManager.GetString("MainApp_ChangeLanguage", new CultureInfo("he-IL")),
               delegate(MainApp mainApp)
               {
                   mainApp.ChangeLanguage("he-IL");
                   Globals.DataCache.AddItem("currentLanguage", "he-IL");

               }, PracticeImages.Change_language_24);

                tools(() => MainStrings.MainApp_FileMenu, () => string.Empty);

                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileExportMenu);

                // Opens the journal entry export screen. The second DoLink argument is null, so no
                // link info is supplied.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileExportJournalEntriesMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.File.Export.Clarity.ExportJournalEntryScreen), null);
                          }, PracticeImages.ExportJournalEntries_24);

                // Opens the time entry client export screen, again with no link info.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileExportRemoteEntryDataMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.File.Export.Client.ExportTimeEntryClientScreen), null);

                          }, PracticeImages.Export_24);

                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileExportCustomFormatsMenu, ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.File.Custom.ExportCustomFormatScreen), null);
                          }, PracticeImages.CustomFormat_24);

                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileExportInvoiceAndStatmentFormatsMenu, ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (Presentation.File.Custom.ExportInvoiceAndStatementFormatScreen), null);
                          }, PracticeImages.InvoiceStatementFormat_24);

                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileImportMenu);

                // Opens the conversion data import screen. Unlike the custom format and remote
                // entry imports that follow, it passes a link info object.
                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileImportConversionDataMenu, 
                    ToolKind.ToolMenu, 
                    delegate(MainApp mainApp)
                        {
                            mainApp._screenContainerPanel.DoLink(
                                typeof (TelveTro.Practice.Presentation.File.Import.ImportConversionDataScreen),
                                new TelveTro.Practice.Presentation.File.Import.ImportConversionDataLinkInfo());
                        }, 
                    PracticeImages.ConversionData_24);

                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileImportCustomFormatsMenu, ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (TelveTro.Practice.Presentation.File.Custom.ImportCustomFormatScreen), null);
                          }, PracticeImages.CustomFormat_24);

                tools(() => MainStrings.MainApp_FileMenu, 
                    () => MainStrings.MainApp_FileImportRemoteEntryDataMenu, 
                    ToolKind.ToolMenu, 
                    delegate(MainApp mainApp)
                        {
                            mainApp._screenContainerPanel.DoLink(
                                typeof (TelveTro.Practice.Presentation.File.Import.Client.ImportClientResultsScreen),
                                null);

                        }, PracticeImages.Import_24);

                tools(() => MainStrings.MainApp_FileMenu, () => string.Empty);

               

                // Opens the page setup screen with a new link info each time.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_ReportDesignPageSetupMenu, ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (Presentation.Setup.ManageReports.PageSetupScreen.PageSetupScreen),
                                  new Presentation.Setup.ManageReports.PageSetupScreen.PageSetupLinkInfo());
                          }, PracticeImages.PrintPreviewSetup_24);

                // These print entries differ only in the PrintType they pass: Invoice, then
                // Letter, then Report.
                tools(() => MainStrings.MainApp_FileMenu,
                      () => MainStrings.MainApp_PrintInvoicesAndStatementsMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                          {
                              mainApp.PrintStart_NEXT(Enumerations.PrintType.Invoice);
                          }, PracticeImages.DirectPrintInvoices_24);
                
                tools(() => MainStrings.MainApp_FileMenu,
                      () => MainStrings.MainApp_FilePrintLabelsAndLettersMenu,
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp.PrintStart_NEXT(Enumerations.PrintType.Letter);
                          }, PracticeImages.DirectPrintLabelsAndLetters_24);

                tools(() => MainStrings.MainApp_FileMenu,
                      () => MainStrings.MainApp_FilePrintReportsMenu,
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp.PrintStart_NEXT(Enumerations.PrintType.Report);
                          }, PracticeImages.DirectPrint_24);

                // The only print entry that passes a second argument. PrintActionType.Preview is
                // sent along with the Report type, and it is registered as a Button rather than a
                // ToolMenu.
                tools(() => MainStrings.MainApp_FileMenu, () => MainStrings.MainApp_FilePrintPreviewMenu,
                      ToolKind.Button,
                      delegate(MainApp mainApp)
                          {
                              mainApp.PrintStart_NEXT(Enumerations.PrintType.Report, PrintActionType.Preview);
                          }, PracticeImages.PrintReportPreview_24);

                // Starts a database backup with the drop-down field view as the callback.
                tools(() => MainStrings.MainApp_FileMenu,  
                      ()=> MainStrings.MainApp_FileBackupMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                      {
                          // The "as" cast gives null when _DataBaseDropDownListFieldView does not
                          // implement IBackupDatabaseDataCallBack, and in that case null is what
                          // BackupDatabaseDataCallBack receives.
                          DataServiceUtilities.BackupDatabaseDataCallBack(
                              mainApp._DataBaseDropDownListFieldView as DataServiceUtilities.IBackupDatabaseDataCallBack);
                      }, PracticeImages.Backup_24);

                // Opens the file transfer setup form in Export mode for the staff member of the
                // current authorization.
                tools(() => MainStrings.MainApp_FileMenu,
                    () => MainStrings.MainApp_FileFileTransferSetupMenu,
                    ToolKind.ToolMenu,
                    delegate(MainApp mainApp)
                    {
                        // The cast to ICommonDataService throws InvalidCastException when the
                        // current data service is of another type, and the form is never shown.
                        // The object initializer sets DataSource before Show is called.
                        FileTransferSetupForm transferForm = new FileTransferSetupForm
                        {
                            DataSource = new FileTransferSetupFormData
                            {
                                FileTransferType = FileTransferType.Export,
                                StaffKey = ((ICommonDataService) ServiceManager.CurrentDataService).Authorization.StaffKey
                            }
                        };

                        // Show is modeless, so the click handler returns while the form stays
                        // open. Every click builds and shows a new form.
                        transferForm.Show();
                    }, PracticeImages.FileTransfer_24);

                // Opens the restore view, passing the same "as" cast callback that the backup
                // entry uses. The callback may therefore be null here too.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileRestoreMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                      {
                          DataServiceUtilities.LaunchRestoreDatabaseView(
                              mainApp._DataBaseDropDownListFieldView as DataServiceUtilities.IBackupDatabaseDataCallBack);
                      }, PracticeImages.Restore_24);

                // Builds the same form in Import mode. Unlike the export entry it also sets
                // StartPosition to CenterParent. It reuses the Save icon.
                tools(() => MainStrings.MainApp_FileMenu,
                    () => MainStrings.MainApp_FileFileSaveLogonScriptMenu, ToolKind.ToolMenu,
                    delegate(MainApp mainApp)
                    {
                        FileTransferSetupForm transferForm = new FileTransferSetupForm
                        {
                            DataSource = new FileTransferSetupFormData
                            {
                                FileTransferType = FileTransferType.Import,
                                StaffKey = ((ICommonDataService) ServiceManager.CurrentDataService).Authorization.StaffKey
                            },
                            StartPosition = FormStartPosition.CenterParent
                        };

                        transferForm.Show();
                    }, PracticeImages.Save_24);

                // Persists the form's state through SaveState and is registered as a Button.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileSaveMenu, 
                      ToolKind.Button, 
                      delegate(MainApp mainApp)
                      {
                          mainApp.SaveState();
                      }, PracticeImages.Save_24);

                tools(() => MainStrings.MainApp_FileMenu, () => string.Empty);
                
                // Closes the main form. This is the only entry registered with ToolKind.Menu.
                tools(() => MainStrings.MainApp_FileMenu, 
                      () => MainStrings.MainApp_FileExitMenu, ToolKind.Menu, 
                      delegate(MainApp mainApp)
                          {
                              mainApp.Close();
                          }, PracticeImages.Exit_24);

                // From here the Format menu entries use the integer overload for group captions
                // (Order, Align, Make Same Size, Horizontal and Vertical Spacing), followed by
                // their buttons.
                tools(() => MainStrings.MainApp_FormatMenu, () => MainStrings.MainApp_FormatOrderMenu, 3);

                // Each Format button forwards straight to a MainApp method of the matching name.
                // All layout work happens in those methods, not in this builder.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatOrderBringToFrontMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolBringToFrontClick();
                        }, PracticeImages.FormatOrderBringToFront_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatOrderSendToBackMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolSendToBackClick();
                        }, PracticeImages.FormatOrderSendToBack_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatSizeToGridMenu, 2);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatCenterInFormMenu, 2);




                tools(() => MainStrings.MainApp_FormatMenu, () => MainStrings.MainApp_FormatAlignMenu, 4);

                // The six Align buttons each call their own MainApp handler. The centers and
                // middles entries use the vertical and horizontal centering images respectively.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignBottomsMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignBottomsClick();
                        }, PracticeImages.FormatAlignBottoms_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignCentersMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignCentersClick();
                        }, PracticeImages.FormatAlignVerticalCenters_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignLeftsMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignLeftsClick();
                        }, PracticeImages.FormatAlignLefts_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignMiddlesMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignMiddlesClick();
                        }, PracticeImages.FormatAlignHorizontalCenters_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignRightsMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignRightsClick();
                        }, PracticeImages.FormatAlignRights_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignToGridMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignToGridClick();
                        }, PracticeImages.AlignToGrid_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatAlignTopsMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolAlignTopsClick();
                        }, PracticeImages.FormatAlignTopsToolTip_24);

                tools(() => MainStrings.MainApp_FormatMenu, () => MainStrings.MainApp_FormatMakeSaveSizeMenu, 3);

                // The Make Same Size group has Both, Width and Height, each forwarding to
                // ToolBothClick, ToolWidthClick and ToolHeightClick.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatMakeSameSizeBothMenu, 
                    ToolKind.Button,
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolBothClick();
                        }, PracticeImages.FormatMakeSameSize_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatMakeSameSizeWidthMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolWidthClick();
                        }, PracticeImages.FormatMakeSameSizeWidth_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatMakeSameSizeHeightMenu,
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolHeightClick();
                        }, PracticeImages.FormatMakeSameSizeHeight_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatHorizontalSpacingMenu, 
                    4);

                // The horizontal spacing buttons call the Tool...Click methods, and the vertical
                // ones below call the ToolV... versions of the same four actions.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatHorizontalSpacingDecreaseMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolSpacingDecreaseClick();
                        }, PracticeImages.HorizontalSpacingDecrease_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatHorizontalSpacingEqualMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolSpacingEqualClick();
                        }, PracticeImages.HorizontalSpaceEvently_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatHorizontalSpacingIncreaseMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolSpacingIncreaseClick();
                        }, PracticeImages.HorizontalSpacingIncrease_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatHorizontalSpacingRemoveMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolSpacingRemoveClick();
                        }, PracticeImages.HorizonatalSpacingRemove_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatVerticalSpacingMenu, 
                    4);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatVerticalSpacingDecreaseMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolVSpacingDecreaseClick();
                        }, PracticeImages.VertSpacingDecrease_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatVerticalSpacingEqualMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolVSpacingEqualClick();
                        }, PracticeImages.VerticalSpaceEvently_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatVerticalSpacingIncreaseMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolVSpacingIncreaseClick();
                        }, PracticeImages.VertSpacingIncrease_24);

                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatVerticalSpacingRemoveMenu, 
                    ToolKind.Button, 
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolVSpacingRemoveClick();
                        }, PracticeImages.VertSpacingRemove_24);

                tools(() => MainStrings.MainApp_FormatMenu, () => string.Empty);
                
                // Opens the format wizard through ToolFormatWizard.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatFormatWizardMenu, 
                    ToolKind.Button,
                    delegate(MainApp mainApp)
                        {
                            mainApp.ToolFormatWizard();
                        }, PracticeImages.FormatWizard_24);

                // The Lock Controls entry calls SecurityOverride.Show and does not use the mainApp
                // argument.
                tools(() => MainStrings.MainApp_FormatMenu, 
                    () => MainStrings.MainApp_FormatLockControlsMenu, 
                    ToolKind.Button,
                    delegate(MainApp mainApp)
                      {
                          CyvaVio.Authenticator.Desktop.SecurityOverride.Show();
                      }, PracticeImages.SecurityChecker_24);

                // Shows the sizing tool through the parameterless SimpleActions call, unlike the
                // two-argument call made at the end of the constructor.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_ActionsSizingTool,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp) { SimpleActions.ShowSizingToolForm(); },
                      PracticeImages.Sizingtool_24);

                // The anonymous method has no parameter list, which C# allows to fit any delegate
                // signature, so it ignores the MainApp argument.
                tools(() => MainStrings.MainApp_HelpMenu,
                      ()=> MainStrings.MainApp_HelpCheckForUpdateMenu,
                      ToolKind.ToolMenu,
                      delegate
                      {
                           // Passes MenuCheckForUpdates_Click as a method group to Runnable.Run
                           // instead of calling it directly.
                           Runnable.Run(MenuCheckForUpdates_Click);
                      }, PracticeImages.CheckForupdates_24);
            }

            /// <summary>
            /// Registers entries that take three caption lambdas, then adds the debug entries. Base
            /// entries again come first.
            /// </summary>
            protected override void AddTools(DelimitedToolNames<MainApp> tools)
            {
                base.AddTools(tools);
                // Opens the integration options screen. Three captions are passed, the last being
                // the log viewer caption, and the image is null.
                tools(() => MainStrings.MainApp_ActionsMenu,
                      () => MainStrings.MainApp_SetupGarrirelIntegrationOptionsMenu,
                      () => MainStrings.MainApp_SetupGarrirelIntegrationLogViewerMenu,
                      ToolKind.ToolMenu,
                      delegate(MainApp mainApp)
                          {
                              mainApp._screenContainerPanel.DoLink(
                                  typeof (Presentation.Setup.GarrirelIntegrationOptions.GarrirelIntegrationOptionsScreen),
                                  new Presentation.Setup.GarrirelIntegrationOptions.GarrirelIntegrationOptionsLinkInfo());
                          },
                      null);

                // Called after the Garrirel entry, so the debug entries follow it in registration
                // order.
                DefineDebugMenu(tools);
            }

            /// <summary>
            /// Adds the size presets and test actions under the Format menu's literal App Size
            /// caption. Each entry uses the three-caption form, and all of them pass a null image.
            /// </summary>
            private void DefineDebugMenu(DelimitedToolNames<MainApp> tools)
            {
                // The Debug entry calls SetFormSize with 1024 by 768, the same size as the entry
                // after it.
                tools(()=>  MainStrings.MainApp_FormatMenu, 
                      () => "App Size", 
                      ()=> "Debug", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1024,768);

                        }, null);
                // Each size entry passes a fixed width and height to SetFormSize. For example, the
                // 1366 X 768 item calls SetFormSize(mainApp, 1366, 768), and the caption text is
                // not parsed.
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "App Size", 
                      () => "1024 X 768 (Min Supported Size 4:3)", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1024,768);

                        }, null);
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "App Size", 
                      () => "1280 X 1024 (Standard 4:3)", 
                      ToolKind.ToolMenu, 
                      delegate (MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1280,1024);
                        },null);
                
                tools(() => MainStrings.MainApp_FormatMenu,
                      () => "App Size", 
                      () => "1280 X 720 (Wide Screen 16:9)", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1280,720);
                        }, null);
                
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "App Size", 
                      () => "1366 X 768 (Wide Screen 16:9)", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1366,768);

                        },null);
                
                tools(()=>MainStrings.MainApp_FormatMenu, 
                      ()=> "App Size", 
                      ()=> "1600 X 1200 (Standard 4:3)", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1600,1200);

                        },null);
                
                tools(() => MainStrings.MainApp_FormatMenu,
                      () => "App Size",
                      () => "1920 X 1080 (Wide Screen 16:9)", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            SimpleActions.SetFormSize(mainApp,1920,1080);

                        },null);

                // The test entries from here on pass a two-caption list, while the size entries
                // use three captions.
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "Force Column Errors", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            // The work is queued on a thread-pool thread, so the click returns at
                            // once and the UI thread stays free during the 2000 ms pause.
                            ThreadPool.QueueUserWorkItem(delegate
                                                           {
                                                               Thread.Sleep(2000L);
                                                               // The exception is thrown inside the delegate handed
                                                               // to Runnable.Run, not on the pool thread itself.
                                                               Runnable.Run(null,delegate
                                                                                     {
                                                                                         throw new Exception(
                                                                                             "Column Error Forced for testing");
                                                                                     });
                                                           });
                        }, null);
                // Same shape with a 5000 ms pause. The throwing delegate goes to
                // InvokeSynchronously with a null first argument.
                tools(() => MainStrings.MainApp_FormatMenu, 
                      ()=> "Force Row Errors", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            ThreadPool.QueueUserWorkItem(delegate
                                                           {
                                                               Thread.Sleep(5000L);
                                                               // The exception message names row errors so it can
                                                               // be told apart from the column test above.
                                                               UltraWinGridUtilities.InvokeSynchronously(null,
                                                                                                         delegate
                                                                                                           {
                                                                                                               throw new
                                                                                                                   Exception
                                                                                                                   ("Row Error Forced for testing");
                                                                                                           });
                                                           });
                        }, null);
                // GenerateFormReport runs on a thread-pool thread, not on the UI thread that
                // handled the click.
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "Generate Form and Screen Report", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                        {
                            ThreadPool.QueueUserWorkItem(delegate
                                                           {
                                                               GenerateFormReport(mainApp);
                                                           });
                        },null);
                
                // Forces a full garbage collection on the UI thread when clicked.
                tools(() => MainStrings.MainApp_FormatMenu, 
                      () => "Perform Garbage Collection", 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                            GC.Collect();
                          }, null);
            }

            /// <summary>
            /// Fills the Calendars menu. Every view entry opens CalendarScreen with a
            /// CalendarLinkInfo, and only the CalendarView value passed differs.
            /// </summary>
            private void DefineCalendarToolsMenu(MenuTools<MainApp> tools)
            {
                // For example, the Day entry links CalendarScreen with CalendarView.Day, and the
                // WorkWeek, Week and Month entries below pass their own values.
                tools(() => MainStrings.MainApp_CalendarsMenu, 
                      () => MainStrings.MainApp_CalendarViewDayMenu,
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                          {
                             mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.Day));
                          },
                      PracticeImages.DayView_16);

                tools(()=> MainStrings.MainApp_CalendarsMenu,
                      ()=> MainStrings.MainApp_CalendarViewWorkWeekMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.WorkWeek));
                      }, 
                      PracticeImages.WorkWeekView_16);

                tools(() => MainStrings.MainApp_CalendarsMenu,
                      () => MainStrings.MainApp_CalendarViewWeekMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.Week));
                      },
                      PracticeImages.WeekView_16);

                tools(() => MainStrings.MainApp_CalendarsMenu,
                      () => MainStrings.MainApp_CalendarViewMonthMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.Month));
                      },
                      PracticeImages.MonthView_16);

                tools(() => MainStrings.MainApp_CalendarsMenu,
                      () => string.Empty);

                // The Today entry passes CalendarView.Current. It is registered after the
                // caption-only entry that follows the Month item.
                tools(() => MainStrings.MainApp_CalendarsMenu,
                      () => MainStrings.MainApp_CalendarViewTodayMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.Current));
                      },
                      PracticeImages.TodayView_16);

                tools(() => MainStrings.MainApp_CalendarsMenu,
                      () => MainStrings.MainApp_CalendarViewTimelineMenu, 
                      ToolKind.ToolMenu, 
                      delegate(MainApp mainApp)
                      {
                          mainApp._screenContainerPanel.DoLink(typeof(TelveTro.Practice.Presentation.Calendar.CalendarScreen), new TelveTro.Practice.Presentation.Calendar.CalendarLinkInfo(TelveTro.PracticeSchema.Enumerations.CalendarView.Timeline));
                      }, 
                      PracticeImages.TimelineView_16);

                tools(() => MainStrings.MainApp_CalendarsMenu, 
                    () => string.Empty);
            }
            
            #endregion
        }

        #region Constants

        private const int _AGENDA_PANEL_WIDTH = 174;
        private const int _YEAR_PANEL_WIDTH = 174;

        #endregion

        #region Instance Variables

        private readonly MainAppState _mainAppState;
        /// <summary>
        /// Last pointer position seen over the workspace panel. It starts at (0,0), so a first move
        /// reported at (0,0) does not trigger a refresh.
        /// </summary>
        private Point _dockMdiPoint = new Point();
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// InitializeComponent must run first, because every later step reads designer fields such
        /// as _topPanel, _WorkSpaceLayoutPanel and the toolbar tools.
        /// </summary>
        public MainApp()
        {
            InitializeComponent();

            // The print button is created, named for persistence, given a tooltip and then hidden,
            // so it exists but is not visible at start.
            _PrintButton = CreateHelpToolbarButton();
            _PrintButton.PersistenceName = "PrintButton";
            _PrintButton.TooltipText = "Print";
            _PrintButton.Visible = false;


            // Store small display mode Menu items
            _smallDisplayMenuList = InitializeChangePeriodMenu(this._ChangePeriodMenuTool);

            // Create parent for Global Resource Manager and add Job Indicator panel

            Panel topRightPanel = new Panel();
            // The top right panel is 135 wide and docked right inside _topPanel. It holds a
            // resource flow panel and the 35 by 24 logo, both docked right.
            FlowLayoutPanel resourcePanel = new FlowLayoutPanel();

            topRightPanel.Dock = DockStyle.Right;
            topRightPanel.Width = 135;

            _MainLogoPictureBox.Dock = DockStyle.Right;
            _MainLogoPictureBox.Size = new Size(35, 24);

            resourcePanel.Dock = DockStyle.Right;

            _sysInfoButtonsPanel.BackColor = Color.White;
            
            // Add components to screen
            topRightPanel.Controls.Add(resourcePanel);
            // WinForms docks the control added last first, so the logo takes the panel's right
            // edge and the resource panel sits to its left.
            topRightPanel.Controls.Add(this._MainLogoPictureBox);

            _topPanel.Controls.Add(topRightPanel);

            // The status bar is hidden at start.
            _statusBar.Visible = false;

            // Relayouts the workspace only when the pointer position actually changes. For
            // example, a move from (10,20) to (10,20) does nothing, while a move to (11,20) stores
            // the new point and calls RefreshWorkSpace.
            _WorkSpaceLayoutPanel.MouseMove += delegate(object sender, MouseEventArgs e)
                    {
                        // Comparing with the stored point filters out repeated MouseMove events at
                        // the same position, which would otherwise relayout for no reason.
                        if ((e.X != _dockMdiPoint.X ) || (e.Y != _dockMdiPoint.Y))
                        {
                            _dockMdiPoint.X = e.X;
                            _dockMdiPoint.Y = e.Y;
                            RefreshWorkSpace();
                        }

                    };
            // Paints the workspace background with the gradient drawn in
            // _WorkSpaceLayoutPanel_Paint.
            _WorkSpaceLayoutPanel.Paint += _WorkSpaceLayoutPanel_Paint;

            // When the pointer leaves the container panel, the workspace is refreshed unless the
            // panel is maximized.
            _screenContainerPanel.MouseLeave += delegate
                                        {
                                            if (_screenContainerPanel.WindowState != FormWindowState.Maximized)
                                            {
                                                RefreshWorkSpace();
                                            }
                                        };
            
            _screenContainerPanel.Paint += _ScreenContainerPanel_Paint;
            // The dock manager's client area, caption buttons and splitters all use rounded
            // borders, and toolbar buttons use the default style.
            _mainDockManager.ClientAreaStyle = Infragistics.Win.AppStyling.UIElementBorderStyle.Rounded;
            _mainDockManager.CaptionButtonStyle = Infragistics.Win.AppStyling.UIElementBorderStyle.Rounded;
            _mainDockManager.SplitterStyle = Infragistics.Win.AppStyling.UIElementBorderStyle.Rounded;
            _mainToolbarsManager.ButtonStyle = Infragistics.Win.UIElementBorderStyle.Default;
            
            // Tooltips are read from MainStrings at construction, so they take the culture that is
            // current when the form is built.
            this._shortcutButtonTool.TooltipText = MainStrings.MainApp_ActionsAssessServiceChargesMenu;
            this._billingButtonTool.TooltipText = MainStrings.MainApp_ActionsBillingMenu;
            this._changePeriodButtonTool.TooltipText = MainStrings.MainApp_ActionsChangePeriodMenu;
            this._liveUpdateButtonTool.TooltipText = MainStrings.MainApp_ActionsManageProjectsMenu;
            this._manageClientsButtonTool.TooltipText = MainStrings.MainApp_ActionsManageClientsMenu;
            this._manageStaffButtonTool.TooltipText = MainStrings.MainApp_ActionsManageStaffMenu;
            // The receipt tip is assigned to the data sync button here.
            this._garrirelDataSyncButtonTool.TooltipText = MainStrings.MainApp_ReceiptAndAdjustmentButtonTip;
            this._printStatementsButtonTool.TooltipText = MainStrings.MainApp_ActionsStatementPrinting;
            this._timeAndExpenseButtonTool.TooltipText = MainStrings.MainApp_TimeAndExpenseButtonTip;
            this._export2XLSXButtonTool.TooltipText = MainStrings.MainApp_ActionsDataSharingMenu;
            this._exportContactstoOutlookButtonTool.TooltipText = MainStrings.MainApp_ActionsDataSharingMenu;
            // This assignment comes after the receipt tip above on the same tool, so the data
            // sharing text is what the button keeps.
            this._garrirelDataSyncButtonTool.TooltipText = MainStrings.MainApp_ActionsDataSharingMenu;
            this._UpdateGarrirelVATPeriodsButtonTool.TooltipText = MainStrings.MainApp_ActionsSetupGarrirelVATPeriods;
            
            this._addNewEmailButtonTool.TooltipText = MainStrings.MainApp_ActionsAddEmailMenu;
            this._addNewOutlookAppointmentButtonTool.TooltipText = MainStrings.MainApp_ActionsAddOutlookAppointmentMenu;
            this._addNewOutlookTaskButtonTool.TooltipText = MainStrings.MainApp_ActionsAddOutlookTaskMenu;

            // Runs last, after every control and event above has been set up.
            Main.ToolActions.SimpleActions.ShowSizingToolForm(float.MinValue, false);
        }

        #endregion

        #region Toolbar Events

        /// <summary>
        /// Handles two tool keys and ignores every other key.
        /// </summary>
        private void _mainToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                // One key serves two toggles, chosen by the tool's shortcut. Ctrl1 toggles the
                // agenda panel and Ctrl2 the year panel, and any other shortcut does nothing.
                case CONSTRESOURCE_HIDEAGENDAVIEW:
                    // For example, when the left panel is hidden, bShowing becomes true, the panel
                    // is shown, and the caption switches to the hide agenda text so the menu
                    // offers the opposite action next time.
                    if (e.Tool.SharedProps.Shortcut == Shortcut.Ctrl1)
                    {
                        bool bShowing = !_LeftPanel.Visible;

                        _LeftPanel.Visible = bShowing;
                        // The caption follows the new visibility rather than the old one, so the
                        // label always names the action the next click will take.
                        e.Tool.SharedProps.Caption = bShowing
                                                         ? MainStrings.MainApp_ViewHideAgendaPanelMenu
                                                         : MainStrings.MainApp_ViewShowAgendaPanelMenu;
                    }
                    else if (e.Tool.SharedProps.Shortcut == Shortcut.Ctrl2)
                    {
                        bool bShowing = !_YearPanel.Visible;

                        _YearPanel.Visible = bShowing;
                        e.Tool.SharedProps.Caption = bShowing
                                                         ? MainStrings.MainApp_ViewHideYearPanelMenu
                                                         : MainStrings.MainApp_ViewShowYearPanelMenu;
                    }
                    break;
                // Flips full screen mode and keeps the menu check mark in step with it, so the
                // mark always shows the current mode.
                case CONSTRESOURCE_FULLSCREEN:
                    _FullScreenMode = !_FullScreenMode;
                    _FullScreenMenuTool.Checked = _FullScreenMode;
                    break;
            }
        }

        /// <summary>
        /// Extends the toolbar list dropdown only when its first key is the standard context menus
        /// ribbon. For any other first key the list is left unchanged.
        /// </summary>
        public void _mainToolbarsManager_BeforeToolbarListDropdown(object sender, BeforeToolbarListDropdownEventArgs e)
        {
            if (e.ToolbarKeys[0] == _StandardContextMenusRibbon.Name)
            {
                if (e.Source is ToolBase)
                {
                    // The "as" cast gives null when the owner popup is not a ToolbarBase, and then
                    // no keys are added.
                    Infragistics.Win.UltraWinToolbars.ToolbarBase hookToolbar =
                        ((ToolBase) e.Source).OwnerTool.OwnerPopup as Infragistics.Win.UltraWinToolbars.ToolbarBase;

                    if (hookToolbar != null)
                    {
                        // Adds the ribbon name and the logged-in user panel name to the dropdown's
                        // new keys.
                        e.NewKeys.AddRange(new[] {_StandardContextMenusRibbon.Name, _userLoggedInPanel.Name});
                    }
                }
                else if (e.Source is EmbeddableUIElement
                         && ((EmbeddableUIElement) e.Source).ParentElement is OLEButtonUIElement)
                {
                    // Adds the same two names when the source is an embeddable element whose
                    // parent is an OLE button element.
                    e.NewKeys.AddRange(new[]
                                           {
                                               _StandardContextMenusRibbon.Name, 
                                               _userLoggedInPanel.Name
                                           });
                }
            }
        }

        #endregion

        /// <summary>
        /// Passes a record change to the active MDI child when that child is a ScreenForm. Changes
        /// of any other shape are dropped.
        /// </summary>
        private void DoRecordChanged(ActionType actionType, params object[] actionKeys)
        {
            // Passing null explicitly for the params array gives a null actionKeys. That case, and
            // any Delete action, returns before anything is forwarded.
            if (actionKeys == null || actionType == ActionType.Delete)
            {
                return;
            }

            // Only a single key is forwarded. For example, a non-Delete action with one key 42
            // reaches OnExternalRecordChanged with 42, while zero keys or two keys such as (1, 2)
            // are ignored.
            if (actionKeys.Length == 1)
            {
                Form activeForm = ActiveMdiChild;

                if (activeForm != null)
                {
                    // The change is forwarded only when the active child is a ScreenForm. With no
                    // active child, or a child of another form type, nothing happens.
                    var activeScreen = activeForm as ScreenForm;

                    if (activeScreen != null)
                    {
                        activeScreen.OnExternalRecordChanged(
                            ScreenEventType.RecordChanged, actionType, actionKeys[0]);
                    }
                }
            }
        }

        #region Sizing helper methods

        /// <summary>
        /// Wraps the worker in a progress dialog that cannot be cancelled and is centered on its
        /// parent.
        /// </summary>
        public ProgressDialog ShowDialog(BackgroundWorker backgroundWorker)
        {
            ProgressDialog dialog = new ProgressDialog(backgroundWorker);
            dialog.AllowCancel = false;
            dialog.StartPosition = FormStartPosition.CenterParent;
            // ShowDialog is modal, so this method returns only after the dialog closes, and the
            // caller receives the closed dialog.
            dialog.ShowDialog();
            return dialog;
        }

        /// <summary>
        /// Applies the same no-cancel, centered-on-parent settings to a dialog the caller built,
        /// then shows it modally and returns it once closed.
        /// </summary>
        public ProgressDialog ShowDialog(ProgressDialog dialog)
        {
            dialog.AllowCancel = false;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.ShowDialog();
            return dialog;
        }

        /// <summary>
        /// Relays the workspace unless the only MDI child of the panel is a ScreenForm. For
        /// example, zero children, two ScreenForms or a single non-screen form all go on to the
        /// layout steps.
        /// </summary>
        private void RefreshWorkSpace()
        {
            // The early return applies only when exactly one child is open, because a lone screen
            // keeps its default size.
            if (this._WorkSpaceLayoutPanel.MdiChildren.Length == 1)
            {
                ScreenForm screenForm = this._WorkSpaceLayoutPanel.MdiChildren[0] as ScreenForm;

                if (screenForm != null)
                {
                    //Screens are given a default size that we don't want to change under these circumstances
                    return;
                }
            }

            // Layout is suspended outer panel first and resumed inner panel first. The outer panel
            // therefore lays out once, against the final state of the inner one.
            this._screenContainerPanel.SuspendLayout();

            this._WorkSpaceLayoutPanel.SuspendLayout();

            // The inner panel's own RefreshWorkSpace runs while both panels' layouts are
            // suspended.
            this._WorkSpaceLayoutPanel.RefreshWorkSpace();

            this._WorkSpaceLayoutPanel.ResumeLayout();

            // Passing true performs any layout that was held back during the suspension.
            this._screenContainerPanel.ResumeLayout(true);
        }

        #endregion
        

        
        /// <summary>
        /// Fills only the invalidated clip area with a 45 degree gradient from light sky blue to
        /// dark slate gray.
        /// </summary>
        private void _WorkSpaceLayoutPanel_Paint(object sender, PaintEventArgs e)
        {
            // The gradient is defined over a 1000 by 65 rectangle, and TileFlipXY mirrors each
            // tile, so areas wider or taller than that repeat the pattern with matching edges
            // instead of hard seams. For example, a 2000 wide clip shows the gradient and then its
            // mirror image.
            using (LinearGradientBrush brushPrimary = new LinearGradientBrush(new Rectangle(0, 0, 1000, 65),
                Color.LightSkyBlue, Color.DarkSlateGray, 45)
            {
                WrapMode = WrapMode.TileFlipXY
            })
            {
                // The using block disposes the brush after each paint.
                e.Graphics.FillRectangle(brushPrimary, e.ClipRectangle);
            }            
        }
        #region Printing Managed by Next

        /// <summary>
        /// Subscribed to the container panel's Paint in the constructor. Its body is empty, so the
        /// panel keeps its own default drawing.
        /// </summary>
        private void _ScreenContainerPanel_Paint(object sender, PaintEventArgs e)
        {
        }

        private void rotatingCubePictureBox1_Click(object sender, EventArgs e)
        {

        }
    }

    #endregion
}
