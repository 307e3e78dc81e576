/*
 * Builds the main window's menu bar, toolbars and cascading pop-up menus for an Infragistics
 * toolbars manager by placing keyed tool instances into each container. ConfigureToolbars fills a
 * toolbars collection with six toolbars: five are docked in rows 0 to 4 at column 0, and one is
 * hidden and never shown in the toolbar list. ConfigurePopupMenus fills the item list of each
 * pop-up menu. It reaches each menu by key through a local helper, which requires the menus to be
 * visited in strictly ascending ordinal key order. The same tool key often appears in several
 * toolbars and menus.
 */
using System;
using System.Drawing;

using TelveTro.Common;
using TelveTro.Common.Shell;
using TelveTro.Practice.Controls;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Main
{

    public sealed partial class MainApp : MainForm, IToolBarsProvider
    {




        private partial class Tools : ToolBarBuilder<MainApp>
        {



            /// <summary>
            /// Adds the toolbars in a fixed order and sets each one's docking, visibility and tools
            /// in its own block. The locals toolbar and toolsCollection are reused for every
            /// toolbar, so each block must reassign both before adding tools; otherwise the tools
            /// land in the previous toolbar. The main menu bar is the only toolbar here not set
            /// hidden.
            /// </summary>
            private static void ConfigureToolbars(ToolbarsCollection toolbars)
            {

                // The main menu bar takes docked row 0, column 0, so the docked toolbars in rows 1
                // to 4 stack beneath it. Its settings remove the grab handle, forbid floating and
                // allow docking only at the top, which keeps it fixed above the rest.
                // IsMainMenuBar marks it as the form's menu bar.
                var toolbar = toolbars.AddToolbar("MainMenu");
                toolbar.DockedColumn = 0;
                toolbar.DockedRow = 0;
                toolbar.IsMainMenuBar = true;
                toolbar.Settings.GrabHandleStyle = GrabHandleStyle.None;
                toolbar.Settings.AllowDockBottom = DefaultableBoolean.False;
                toolbar.Settings.AllowDockLeft = DefaultableBoolean.False;
                toolbar.Settings.AllowDockRight = DefaultableBoolean.False;
                toolbar.Settings.AllowDockTop = DefaultableBoolean.True;
                toolbar.Settings.AllowFloating = DefaultableBoolean.False;
                ToolsCollection toolsCollection = toolbar.Tools;
                // These nine keys are the top-level menus. ConfigurePopupMenus looks up every one
                // of them as a PopupMenuTool and fills its items. A key added here but never
                // configured there would show as an entry with nothing beneath it.
                toolsCollection.AddTool("File");
                toolsCollection.AddTool("Edit");
                toolsCollection.AddTool("View");
                toolsCollection.AddTool("Actions");
                toolsCollection.AddTool("Format");
                toolsCollection.AddTool("Setup");
                toolsCollection.AddTool("Tools");
                toolsCollection.AddTool("Help");
                toolsCollection.AddTool("Debug");

                // The main toolbar takes row 1 and stretches across the whole row, which lets the
                // Spacer below spring into the leftover width. It is set hidden here and stays
                // hidden unless Visible is set true somewhere else.
                toolbar = toolbars.AddToolbar("MainToolBar");
                toolbar.DockedColumn = 0;
                toolbar.DockedRow = 1;
                toolbar.Settings.FillEntireRow = DefaultableBoolean.True;
                toolbar.Settings.ToolDisplayStyle = ToolDisplayStyle.ImageAndText;
                toolbar.Visible = false;
                toolsCollection = toolbar.Tools;
                // Tools appear in the order they are added, and the chained calls act on the
                // instance just added. ViewGoToBackMainToolBar and ViewGoToForwardMainToolBar are
                // keys distinct from the ViewGoToBack and ViewGoToForward items in the View menu.
                toolsCollection.AddTool("ViewGoToBackMainToolBar").FirstInGroup();
                toolsCollection.AddTool("ViewGoToForwardMainToolBar");
                toolsCollection.AddTool("ViewGoToRefresh");
                // ViewHomeDD, ViewFirmDD, ViewStaffDD, ViewClientDD and ViewGoToRefresh are also
                // items of the View pop-up menu, so the same tool keys show in both places.
                toolsCollection.AddTool("ViewHomeDD");
                toolsCollection.AddTool("ViewFirmDD");
                toolsCollection.AddTool("ViewStaffDD");
                toolsCollection.AddTool("ViewClientDD");
                toolsCollection.AddTool("ViewGoToFavoriteScreen");
                toolsCollection.AddTool("ActionsSync");
                toolsCollection.AddTool("ToolsRemoteEntryExport");
                // FileConnect is also an item of the File pop-up menu.
                toolsCollection.AddTool("FileConnect");
                toolsCollection.AddTool("ToolsFileCabinetCS");
                toolsCollection.AddTool("ActionsAdd").FirstInGroup();
                toolsCollection.AddTool("CalendarViewPrint");
                toolsCollection.AddTool("CalendarViewToday").FirstInGroup();
                toolsCollection.AddTool("CalendarViewDay").FirstInGroup();
                toolsCollection.AddTool("CalendarViewWorkWeek");
                toolsCollection.AddTool("CalendarViewWeek");
                toolsCollection.AddTool("CalendarViewMonth");
                toolsCollection.AddTool("CalendarViewTimeline");
                // The Spacer instance has Spring set, so it absorbs the spare width of the
                // full-row toolbar. This pushes HelpSearch and HelpSearchButton to the right-hand
                // end. Dropping either Spring or FillEntireRow would leave those two packed
                // directly after CalendarViewTimeline.
                toolsCollection.AddTool("Spacer").InstanceProps.Spring = DefaultableBoolean.True;
                // HelpSearch gets a fixed width of 175 through the chained Width call.
                // HelpSearchButton follows it at its own size.
                toolsCollection.AddTool("HelpSearch").Width(175);
                toolsCollection.AddTool("HelpSearchButton");

                // This toolbar is hidden, given the Hidden docked position and left out of the
                // toolbar list, so the user has no toolbar-list entry for it. Its single tool uses
                // the key NotifyIcon, which ConfigurePopupMenus also fills as a pop-up menu with
                // Timers and ActionsTimeExpenseEntry.
                toolbar = toolbars.AddToolbar("NotifyIcon");
                toolbar.ShowInToolbarList = false;
                toolbar.DockedPosition = DockedPosition.Hidden;
                // The floating location and size only take effect if the toolbar is ever floated;
                // while docked position is Hidden they do not place it anywhere.
                toolbar.FloatingLocation = new Point(562, 751);
                toolbar.FloatingSize = new Size(119, 48);
                toolbar.Visible = false;
                toolsCollection = toolbar.Tools;
                toolsCollection.AddTool("NotifyIcon");

                // The three report toolbars take rows 2, 3 and 4 in that order, and all start
                // hidden. Many of their keys also appear in the Format pop-up menu and its
                // submenus, for example the font style, justify, align, spacing and order
                // commands.
                toolbar = toolbars.AddToolbar("ReportFormatting");
                toolbar.DockedColumn = 0;
                toolbar.DockedRow = 2;
                toolbar.Visible = false;
                toolsCollection = toolbar.Tools;
                // FormatClassName and FormatFontSize get fixed widths of 72 and 40 through Width.
                // FormatFonts, between them, keeps its own size.
                toolsCollection.AddTool("FormatClassName").Width(72);
                toolsCollection.AddTool("FormatFonts");
                toolsCollection.AddTool("FormatFontSize").Width(40);
                toolsCollection.AddTool("FormatFontBold").FirstInGroup();
                toolsCollection.AddTool("FormatFontItalic");
                toolsCollection.AddTool("FormatFontUnderline");
                toolsCollection.AddTool("FormatBorder").FirstInGroup();
                toolsCollection.AddTool("FormatForeColor");
                toolsCollection.AddTool("FormatBackColor");
                toolsCollection.AddTool("FormatLineColor");
                toolsCollection.AddTool("FormatJustifyLeft").FirstInGroup();
                toolsCollection.AddTool("FormatJustifyCenter");
                toolsCollection.AddTool("FormatJustifyRight");
                toolsCollection.AddTool("FormatJustifyJustify");
                toolsCollection.AddTool("FormatRTFBullets").FirstInGroup();
                toolsCollection.AddTool("FormatRTFOutdent");
                toolsCollection.AddTool("FormatRTFIndent");

                // ReportLayout shows as flat buttons the commands that the Format menu nests under
                // FormatAlign, FormatMakeSameSize, FormatHorizontalSpacing, FormatVerticalSpacing,
                // FormatCenterInForm and FormatOrder. Within each group the order matches the
                // submenu order in ConfigurePopupMenus, so a change to one list should be mirrored
                // in the other.
                toolbar = toolbars.AddToolbar("ReportLayout");
                toolbar.DockedColumn = 0;
                toolbar.DockedRow = 3;
                toolbar.Visible = false;
                toolsCollection = toolbar.Tools;
                // FileAddDocument is also configured as a pop-up menu in ConfigurePopupMenus, with
                // its four add-document items.
                toolsCollection.AddTool("FileAddDocument");
                toolsCollection.AddTool("FileCloseFormat");
                toolsCollection.AddTool("FileSave");
                toolsCollection.AddTool("FilePrintPreview").FirstInGroup();
                toolsCollection.AddTool("FormatFormatWizard").FirstInGroup();
                toolsCollection.AddTool("FormatViewGrid").FirstInGroup();
                toolsCollection.AddTool("FormatLockControls");
                toolsCollection.AddTool("FormatAlignLefts").FirstInGroup();
                toolsCollection.AddTool("FormatAlignCenters");
                toolsCollection.AddTool("FormatAlignRights");
                toolsCollection.AddTool("FormatAlignTops").FirstInGroup();
                toolsCollection.AddTool("FormatAlignMiddles");
                toolsCollection.AddTool("FormatAlignBottoms");
                toolsCollection.AddTool("FormatAlignToGrid").FirstInGroup();
                toolsCollection.AddTool("FormatSizeToGrid");
                toolsCollection.AddTool("FormatMakeSameSizeHeight").FirstInGroup();
                toolsCollection.AddTool("FormatMakeSameSizeWidth");
                toolsCollection.AddTool("FormatMakeSameSizeBoth");
                toolsCollection.AddTool("FormatHorizontalSpacingEqual").FirstInGroup();
                toolsCollection.AddTool("FormatHorizontalSpacingIncrease");
                toolsCollection.AddTool("FormatHorizontalSpacingDecrease");
                toolsCollection.AddTool("FormatHorizontalSpacingRemove");
                toolsCollection.AddTool("FormatVerticalSpacingEqual").FirstInGroup();
                toolsCollection.AddTool("FormatVerticalSpacingIncrease");
                toolsCollection.AddTool("FormatVerticalSpacingDecrease");
                toolsCollection.AddTool("FormatVerticalSpacingRemove");
                toolsCollection.AddTool("FormatCenterInFormHorizontally").FirstInGroup();
                toolsCollection.AddTool("FormatCenterInFormVertically");
                toolsCollection.AddTool("FormatOrderBringToFront").FirstInGroup();
                toolsCollection.AddTool("FormatOrderSendToBack");

                // ReportToolbox holds eight tools in a single run with no chained calls, starting
                // with ToolboxPointer and ending with ToolboxChart.
                toolbar = toolbars.AddToolbar("ReportToolbox");
                toolbar.DockedColumn = 0;
                toolbar.DockedRow = 4;
                toolbar.Visible = false;
                toolsCollection = toolbar.Tools;
                toolsCollection.AddTool("ToolboxPointer");
                toolsCollection.AddTool("ToolboxTextBox");
                toolsCollection.AddTool("ToolboxRichText");
                toolsCollection.AddTool("ToolboxLabel");
                toolsCollection.AddTool("ToolboxLine");
                toolsCollection.AddTool("ToolboxShape");
                toolsCollection.AddTool("ToolboxPicture");
                toolsCollection.AddTool("ToolboxChart");
            }




            /// <summary>
            /// Fills the item lists of pop-up menus found by key in the tools collection passed in;
            /// it creates no menus itself. Each menu is visited once through GetPopupMenuTools, and
            /// its items are appended in display order. Only the menu keys must be sorted, not the
            /// items inside a menu. A submenu is an item of its parent (FormatAlign inside Format)
            /// and gets its own block later, in key order, so a parent and its children need not be
            /// next to each other.
            /// </summary>
            private static void ConfigurePopupMenus(ToolsCollectionBase tools)
            {
                // Holds the key of the last menu handed out by GetPopupMenuTools; the lambda
                // captures this local and updates it on every accepted call.
                var lastPopupMenuKey = string.Empty;
                // Rejects any key that is not strictly greater than the previous accepted key
                // under ordinal comparison. A menu configured twice (equal key) or out of order
                // therefore throws InvalidOperationException before the menu is touched. Ordinal
                // comparison works on UTF-16 code units, so uppercase sorts before lowercase, and
                // a key sorts right after its own prefix: Debug comes before DebugAppSize, and
                // Actions before ActionsAddMenu.
                Func<string, ToolsCollection> GetPopupMenuTools = key =>
                {
                    // Throw an exception if the PopuMenuTools are configured out-of
                    // alphabetical order.
                    if (string.CompareOrdinal(key, lastPopupMenuKey) <= 0)
                        throw new InvalidOperationException("Please configure pop-up menus in alphabetical order (" + key + " after " + lastPopupMenuKey + ".)");
                    // Updated only after the check passes, so each key is compared with the last
                    // accepted key, not with a rejected one.
                    lastPopupMenuKey = key;
                    // The tool under the key is cast to PopupMenuTool, so a key naming some other
                    // tool type fails with InvalidCastException. The returned collection is the
                    // menu's own, and items added to it change the menu in place.
                    return ((PopupMenuTool)tools[key]).Tools;
                };
                var toolsCollection = GetPopupMenuTools("Actions");
                toolsCollection.AddTool("ActionsTimeExpenseEntry");
                toolsCollection.AddTool("ActionsBilling");
                toolsCollection.AddTool("ActionsReceiptAdjustmentEntry");
                toolsCollection.AddTool("ActionsAssessServiceCharges");
                toolsCollection.AddTool("ActionsChangePeriods");
                toolsCollection.AddTool("ActionsVatPeriods");
                toolsCollection.AddTool("ActionsManageProjects");
                toolsCollection.AddTool("ActionsManageClients");
                toolsCollection.AddTool("ActionsManageStaff");

                // ActionsAddMenu passes the check right after Actions because a string sorts after
                // any of its prefixes.
                toolsCollection = GetPopupMenuTools("ActionsAddMenu");
                toolsCollection.AddTool("ActionsAddProject").FirstInGroup();
                toolsCollection.AddTool("ActionsAddNote").FirstInGroup();
                toolsCollection.AddTool("ActionsAddPhoneCall");
                toolsCollection.AddTool("ActionsAddPhoneMessage");
                toolsCollection.AddTool("ActionsAddScheduledPhoneCall").FirstInGroup();
                toolsCollection.AddTool("ActionsAddScheduledBenefit");
                toolsCollection.AddTool("ActionsAddMeeting");
                toolsCollection.AddTool("ActionsAddToDo");
                toolsCollection.AddTool("ActionsAddEducationCourse");
                toolsCollection.AddTool("ActionsAddEmail").FirstInGroup();
                toolsCollection.AddTool("ActionsAddOutlookAppointment");
                toolsCollection.AddTool("ActionsAddOutlookTask");

                toolsCollection = GetPopupMenuTools("Debug");
                toolsCollection.AddTool("DebugAppSize");
                toolsCollection.AddTool("DebugShowResourceNames");
                toolsCollection.AddTool("DebugForceColumnErrors");
                toolsCollection.AddTool("DebugForceRowErrors");
                toolsCollection.AddTool("GC");
                toolsCollection.AddTool("DebugGenerateFormAndScreenReport");

                // DebugAppSize is both an item of the Debug menu above and a menu of its own.
                // FirstInGroup is called on Debug1280X720, which sits between the first three and
                // last three size entries.
                toolsCollection = GetPopupMenuTools("DebugAppSize");
                toolsCollection.AddTool("Debug1024X768");
                toolsCollection.AddTool("Debug1280X1024");
                toolsCollection.AddTool("Debug1600X1200");
                toolsCollection.AddTool("Debug1280X720").FirstInGroup();
                toolsCollection.AddTool("Debug1366X768");
                toolsCollection.AddTool("Debug1920X1080");

                // Edit follows DebugAppSize because 'E' is above 'D'. The remaining top-level
                // menus follow in ordinal order: File, Format, Help, Setup, Tools and View, with
                // submenus slotted in between.
                toolsCollection = GetPopupMenuTools("Edit");
                toolsCollection.AddTool("EditUndo");
                toolsCollection.AddTool("EditCut");
                toolsCollection.AddTool("EditCopy");
                toolsCollection.AddTool("EditPaste");
                toolsCollection.AddTool("EditSpelling").FirstInGroup();
                toolsCollection.AddTool("EditCustomFieldview").FirstInGroup();

                toolsCollection = GetPopupMenuTools("File");
                toolsCollection.AddTool("FileNew").FirstInGroup();
                toolsCollection.AddTool("FileOpen");
                toolsCollection.AddTool("FileClose");
                toolsCollection.AddTool("FileImport").FirstInGroup();
                toolsCollection.AddTool("FileExport");
                toolsCollection.AddTool("FilePrintReports").FirstInGroup();
                toolsCollection.AddTool("FilePrintLabelsLetters");
                toolsCollection.AddTool("FilePrintInvoicesStatements");
                toolsCollection.AddTool("FilePageSetup");
                toolsCollection.AddTool("FilePrint");
                // The two file-sharing items are added only when BrandManager.BrandId differs from
                // the literal compared here. C# string != is an ordinal, case-sensitive test. When
                // the items are skipped, FileDelete follows FilePrint directly and still starts
                // its own group.
                if (BrandManager.BrandId != "DPM")
                {
                    toolsCollection.AddTool("FileSendFilesToContact").FirstInGroup();
                    toolsCollection.AddTool("FileRequestFilesFromContact");
                }
                toolsCollection.AddTool("FileDelete").FirstInGroup();
                toolsCollection.AddTool("FileBackup").FirstInGroup();
                toolsCollection.AddTool("FileRestore");
                toolsCollection.AddTool("FileConnect").FirstInGroup();
                // These four keys share the FileChangeTo prefix and carry a culture name after a
                // pipe. The first one starts a new group.
                toolsCollection.AddTool("FileChangeTo|en-US").FirstInGroup();
                toolsCollection.AddTool("FileChangeTo|fr-CA");
                toolsCollection.AddTool("FileChangeTo|he-IL");
                toolsCollection.AddTool("FileChangeTo|en-GB");
                toolsCollection.AddTool("FileExit").FirstInGroup();

                // FileNew is reached through the indexer directly, not through the helper, so it
                // skips the order check and lastPopupMenuKey stays at File. If it went through the
                // helper, FileNew would be recorded, and the next call for FileAddDocument would
                // throw because 'A' sorts before 'N'.
                toolsCollection = ((PopupMenuTool)tools["FileNew"]).Tools;
                toolsCollection.AddTool("FileNewFirm");
                toolsCollection.AddTool("FileNewRemoteTimeEntryFirm");

                // FileAddDocument is the tool placed on the ReportLayout toolbar. This fills the
                // items that tool opens.
                toolsCollection = GetPopupMenuTools("FileAddDocument");
                toolsCollection.AddTool("FileAddDocumentAddInvoice");
                toolsCollection.AddTool("FileAddDocumentAddStatement");
                toolsCollection.AddTool("FileAddDocumentAddReport");
                toolsCollection.AddTool("FileAddDocumentAddLabelLetter");

                // FileExport and FileImport are items of the File menu above. They sort after
                // FileAddDocument ('E' and 'I' above 'A') and before Format ('i' below 'o').
                toolsCollection = GetPopupMenuTools("FileExport");
                toolsCollection.AddTool("FileExportClients");
                toolsCollection.AddTool("FileExportContacts");
                toolsCollection.AddTool("FileExportCustomFormats");
                toolsCollection.AddTool("FileExportGLtoCSA");
                toolsCollection.AddTool("FileExportStaff");
                toolsCollection.AddTool("FileExportToSolbenor");
                toolsCollection.AddTool("FileExportInvoiceStatementFormats");
                toolsCollection.AddTool("FileExportRemoteTimeEntryData");

                toolsCollection = GetPopupMenuTools("FileImport");
                toolsCollection.AddTool("FileImportData");
                toolsCollection.AddTool("FileImportCustomFormats");
                toolsCollection.AddTool("FileImportTimeEntryData");

                // Format's submenu keys (FormatFont, FormatJustify, FormatAlign,
                // FormatHorizontalSpacing, FormatVerticalSpacing, FormatCenterInForm,
                // FormatMakeSameSize, FormatOrder) are each filled in a block below. Those blocks
                // run in ordinal key order, not in the order the keys are listed here.
                toolsCollection = GetPopupMenuTools("Format");
                toolsCollection.AddTool("FormatFont");
                toolsCollection.AddTool("FormatJustify");
                toolsCollection.AddTool("FormatAlign").FirstInGroup();
                toolsCollection.AddTool("FormatAlignToGrid");
                toolsCollection.AddTool("FormatSizeToGrid");
                toolsCollection.AddTool("FormatMakeSameSize");
                toolsCollection.AddTool("FormatHorizontalSpacing").FirstInGroup();
                toolsCollection.AddTool("FormatVerticalSpacing");
                toolsCollection.AddTool("FormatCenterInForm").FirstInGroup();
                toolsCollection.AddTool("FormatOrder").FirstInGroup();
                toolsCollection.AddTool("FormatLockControls").FirstInGroup();
                toolsCollection.AddTool("FormatViewGrid");
                toolsCollection.AddTool("FormatFormatWizard").FirstInGroup();

                toolsCollection = GetPopupMenuTools("FormatAlign");
                toolsCollection.AddTool("FormatAlignLefts");
                toolsCollection.AddTool("FormatAlignCenters");
                toolsCollection.AddTool("FormatAlignRights");
                toolsCollection.AddTool("FormatAlignTops").FirstInGroup();
                toolsCollection.AddTool("FormatAlignMiddles");
                toolsCollection.AddTool("FormatAlignBottoms");

                toolsCollection = GetPopupMenuTools("FormatCenterInForm");
                toolsCollection.AddTool("FormatCenterInFormHorizontally");
                toolsCollection.AddTool("FormatCenterInFormVertically");

                toolsCollection = GetPopupMenuTools("FormatFont");
                toolsCollection.AddTool("FormatFontBold");
                toolsCollection.AddTool("FormatFontItalic");
                toolsCollection.AddTool("FormatFontUnderline");

                toolsCollection = GetPopupMenuTools("FormatHorizontalSpacing");
                toolsCollection.AddTool("FormatHorizontalSpacingEqual");
                toolsCollection.AddTool("FormatHorizontalSpacingIncrease");
                toolsCollection.AddTool("FormatHorizontalSpacingDecrease");
                toolsCollection.AddTool("FormatHorizontalSpacingRemove");

                toolsCollection = GetPopupMenuTools("FormatJustify");
                toolsCollection.AddTool("FormatJustifyLeft");
                toolsCollection.AddTool("FormatJustifyCenter");
                toolsCollection.AddTool("FormatJustifyRight");
                toolsCollection.AddTool("FormatJustifyJustify");

                toolsCollection = GetPopupMenuTools("FormatMakeSameSize");
                toolsCollection.AddTool("FormatMakeSameSizeHeight");
                toolsCollection.AddTool("FormatMakeSameSizeWidth");
                toolsCollection.AddTool("FormatMakeSameSizeBoth");

                toolsCollection = GetPopupMenuTools("FormatOrder");
                toolsCollection.AddTool("FormatOrderBringToFront");
                toolsCollection.AddTool("FormatOrderSendToBack");

                toolsCollection = GetPopupMenuTools("FormatVerticalSpacing");
                toolsCollection.AddTool("FormatVerticalSpacingEqual");
                toolsCollection.AddTool("FormatVerticalSpacingIncrease");
                toolsCollection.AddTool("FormatVerticalSpacingDecrease");
                toolsCollection.AddTool("FormatVerticalSpacingRemove");

                // Help holds two submenus, HelpAdditionalResources and HelpOnTheWeb, which are
                // filled next in that order since 'A' sorts before 'O'.
                toolsCollection = GetPopupMenuTools("Help");
                toolsCollection.AddTool("HelpTopics");
                toolsCollection.AddTool("HelpEnableDefaultTerms");
                toolsCollection.AddTool("HelpAdditionalResources");
                toolsCollection.AddTool("HelpOnTheWeb");
                toolsCollection.AddTool("HelpEmailLogFiles");
                toolsCollection.AddTool("HelpBulletins");
                toolsCollection.AddTool("GenerateOfflineTemporaryPassword");
                toolsCollection.AddTool("HelpAbout");

                toolsCollection = GetPopupMenuTools("HelpAdditionalResources");
                toolsCollection.AddTool("HelpSupport");
                toolsCollection.AddTool("HelpKB");
                toolsCollection.AddTool("HelpSubmitTicket");
                toolsCollection.AddTool("HelpAskSupportViaEmail");
                toolsCollection.AddTool("HelpSoftwareUpdates");

                toolsCollection = GetPopupMenuTools("HelpOnTheWeb");
                toolsCollection.AddTool("HelpProductNews");
                toolsCollection.AddTool("HelpSendFeedback");
                toolsCollection.AddTool("HelpHomePage");
                toolsCollection.AddTool("HelpFormsCS").FirstInGroup();
                toolsCollection.AddTool("HelpAdobeReader");

                // This is the pop-up behind the NotifyIcon tool on the hidden NotifyIcon toolbar.
                // ActionsTimeExpenseEntry is the same key as the first item of the Actions menu.
                toolsCollection = GetPopupMenuTools("NotifyIcon");
                toolsCollection.AddTool("Timers");
                toolsCollection.AddTool("ActionsTimeExpenseEntry");

                // Setup mixes plain items with eight submenus that are filled below:
                // SetupCPECourse, SetupClientRetentionDescriptions, SetupCustomFields,
                // SetupDigitaIntegration, SetupGroupings, SetupSystemConfiguration, SetupTaxes and
                // SetupTemplates.
                toolsCollection = GetPopupMenuTools("Setup");
                toolsCollection.AddTool("SetupFirm");
                toolsCollection.AddTool("SetupOffices");
                toolsCollection.AddTool("SetupStaff");
                toolsCollection.AddTool("SetupActivities");
                toolsCollection.AddTool("SetupClients");
                toolsCollection.AddTool("SetupSecurityGroups").FirstInGroup();
                toolsCollection.AddTool("SetupGroupings");
                toolsCollection.AddTool("SetupCustomFields");
                toolsCollection.AddTool("SetupTemplates");
                toolsCollection.AddTool("SetupTaxes");
                toolsCollection.AddTool("SetupServiceCharges");
                toolsCollection.AddTool("SetupGroupingsStaffSkillAreas");
                toolsCollection.AddTool("SetupGroupingsStaffSkillRatings");
                toolsCollection.AddTool("SetupStaffRateDescriptions");
                toolsCollection.AddTool("SetupRecurringBillDescriptions");
                toolsCollection.AddTool("SetupTrackingDescriptions");
                toolsCollection.AddTool("SetupCPECourse");
                toolsCollection.AddTool("SetupClientRetentionDescriptions");
                toolsCollection.AddTool("SetupBankAccounts").FirstInGroup();
                toolsCollection.AddTool("SetupStandardText");
                toolsCollection.AddTool("SetupCustomFormats").FirstInGroup();
                toolsCollection.AddTool("SetupCustomPortlets").FirstInGroup();
                toolsCollection.AddTool("SetupSystemConfiguration").FirstInGroup();
                toolsCollection.AddTool("SetupDigitaIntegration");
                toolsCollection.AddTool("SetupUserPreferences");

                // SetupCPECourse must come before SetupClientRetentionDescriptions because, at the
                // first differing character, uppercase 'P' (0x50) is below lowercase 'l' (0x6C) in
                // ordinal order. Under a case-insensitive sort these two would swap.
                toolsCollection = GetPopupMenuTools("SetupCPECourse");
                toolsCollection.AddTool("SetupCPESponsors");
                toolsCollection.AddTool("SetupCPECourseAccountancies");

                toolsCollection = GetPopupMenuTools("SetupClientRetentionDescriptions");
                toolsCollection.AddTool("SetupClientRetentionReferralSources");
                toolsCollection.AddTool("SetupClientRetentionWonReasons");
                toolsCollection.AddTool("SetupClientRetentionLostReasons");
                toolsCollection.AddTool("SetupClientRetentionLostTo");

                toolsCollection = GetPopupMenuTools("SetupCustomFields");
                toolsCollection.AddTool("SetupOfficeCustomFields");
                toolsCollection.AddTool("SetupStaffCustomFields");
                toolsCollection.AddTool("SetupActivityCustomFields");
                toolsCollection.AddTool("SetupClientCustomFields");
                toolsCollection.AddTool("SetupEngagementCustomFields");
                toolsCollection.AddTool("SetupContactCustomFields");
                toolsCollection.AddTool("SetupTimeExpenseCustomFields").FirstInGroup();
                toolsCollection.AddTool("SetupInvoiceCustomFields");
                toolsCollection.AddTool("SetupReceiptAdjustmentCustomFields");
                toolsCollection.AddTool("SetupProjectCustomFields").FirstInGroup();
                toolsCollection.AddTool("SetupTaskCustomFields");
                toolsCollection.AddTool("SetupNoteCustomFields").FirstInGroup();
                toolsCollection.AddTool("SetupPhoneCallCustomFields");
                toolsCollection.AddTool("SetupPhoneMessageCustomFields");
                toolsCollection.AddTool("SetupScheduledPhoneCallCustomFields").FirstInGroup();
                toolsCollection.AddTool("SetupScheduleBenefitCustomFields");
                toolsCollection.AddTool("SetupMeetingCustomFields");
                toolsCollection.AddTool("SetupToDoCustomFields");
                toolsCollection.AddTool("SetupEducationCourseCustomFields");

                toolsCollection = GetPopupMenuTools("SetupDigitaIntegration");
                toolsCollection.AddTool("DigitaIntegrationOptions");
                toolsCollection.AddTool("DigitaIntegrationLogViewer");

                toolsCollection = GetPopupMenuTools("SetupGroupings");
                toolsCollection.AddTool("SetupGroupingsStaff");
                toolsCollection.AddTool("SetupGroupingsActivitiesCategories");
                toolsCollection.AddTool("SetupGroupingsClients");
                toolsCollection.AddTool("SetupGroupingsContactsCategories");
                toolsCollection.AddTool("SetupGroupingsCalendarCategories");

                // SetupGroupingsClients, SetupGroupingsContacts and SetupGroupingsStaff follow
                // SetupGroupings as longer keys with the same prefix. Clients precedes Contacts
                // because 'l' is below 'o'.
                toolsCollection = GetPopupMenuTools("SetupGroupingsClients");
                toolsCollection.AddTool("SetupGroupingsClientsEntities");
                toolsCollection.AddTool("SetupGroupingsEngagementsCategories");

                toolsCollection = GetPopupMenuTools("SetupGroupingsContacts");
                toolsCollection.AddTool("SetupGroupingsContactsCategories");

                toolsCollection = GetPopupMenuTools("SetupGroupingsStaff");
                toolsCollection.AddTool("SetupGroupingsStaffDepartments");
                toolsCollection.AddTool("SetupGroupingsStaffLevels");

                // SetupSystemConfiguration holds two submenus, SetupSystemConfigurationGoFileRoom
                // and SetupSystemConfigurationOutlook, which are filled right after it.
                toolsCollection = GetPopupMenuTools("SetupSystemConfiguration");
                toolsCollection.AddTool("SetupSystemConfigurationFileLocations");
                toolsCollection.AddTool("SetupSystemConfigurationGoFileRoom");
                toolsCollection.AddTool("SetupSystemConfigurationOutlook");
                toolsCollection.AddTool("SetupSystemConfigurationRemoteTimeEntry");
                toolsCollection.AddTool("SetupSystemConfigurationScheduledBackup");


                toolsCollection = GetPopupMenuTools("SetupSystemConfigurationGoFileRoom");
                toolsCollection.AddTool("SetupSystemConfigurationGoFileRoomIndexMapping");

                toolsCollection = GetPopupMenuTools("SetupSystemConfigurationOutlook");
                toolsCollection.AddTool("SetupSystemConfigurationOutlookPublicFolder");
                toolsCollection.AddTool("SetupSystemConfigurationOutlookContactSynchronization");

                toolsCollection = GetPopupMenuTools("SetupTaxes");
                toolsCollection.AddTool("SetupTaxesTaxAuthorities");
                toolsCollection.AddTool("SetupTaxesTaxAreas");

                toolsCollection = GetPopupMenuTools("SetupTemplates");
                toolsCollection.AddTool("SetupTemplatesEngagements");
                toolsCollection.AddTool("SetupTemplatesProjects");

                // SyncPopupMenu sorts after SetupTemplates ('y' above 'e') and before Tools ('S'
                // below 'T').
                toolsCollection = GetPopupMenuTools("SyncPopupMenu");
                toolsCollection.AddTool("ActionsSyncDatasharing");
                toolsCollection.AddTool("ActionsSyncOutlookContacts");

                toolsCollection = GetPopupMenuTools("Tools");
                toolsCollection.AddTool("ToolsUpdateStatistics");
                toolsCollection.AddTool("ToolsLockUnlockDatabase");
                toolsCollection.AddTool("ToolsCheckDatabase");
                toolsCollection.AddTool("ToolsRecordCount");
                toolsCollection.AddTool("ToolsSetTrainingDateOverride");
                toolsCollection.AddTool("ToolsDownloadPortalEvents");
                toolsCollection.AddTool("ToolsRebuildScheduleItemAssignmentListCacheTable").FirstInGroup();
                toolsCollection.AddTool("ToolsRecalculateDashboardAmounts");
                toolsCollection.AddTool("ToolsShowDataWarnings");
                toolsCollection.AddTool("ToolsCheckAllDatabaseConstraints");
                toolsCollection.AddTool("ToolsUpdatePortalUsers");

                // View holds three submenus filled below: ViewGoTo, ViewListPane and ViewOutlook.
                // Between them come the ViewGoToBackMenu and ViewGoToForwardMenu blocks, which
                // sort after ViewGoTo as longer keys with that prefix.
                toolsCollection = GetPopupMenuTools("View");
                toolsCollection.AddTool("ViewGoTo");
                toolsCollection.AddTool("ViewGoToRefresh");
                toolsCollection.AddTool("ViewNavigator").FirstInGroup();
                toolsCollection.AddTool("ViewListPane");
                toolsCollection.AddTool("ViewHomeDD").FirstInGroup();
                toolsCollection.AddTool("ViewFirmDD");
                toolsCollection.AddTool("ViewStaffDD");
                toolsCollection.AddTool("ViewClientDD");
                toolsCollection.AddTool("ViewFirmCalendar").FirstInGroup();
                toolsCollection.AddTool("ViewStaffCalendar");
                toolsCollection.AddTool("ViewClientCalendar");
                toolsCollection.AddTool("ViewStaffInOutBoard").FirstInGroup();
                toolsCollection.AddTool("ViewOutlook").FirstInGroup();

                // ViewGoTo lists 21 history entries: ViewGoToBack10 down to ViewGoToBack1, then
                // ViewGoToCurrent, then ViewGoToForward1 up to ViewGoToForward10. The step number
                // therefore grows with distance from the middle entry.
                toolsCollection = GetPopupMenuTools("ViewGoTo");
                toolsCollection.AddTool("ViewGoToBack").FirstInGroup();
                toolsCollection.AddTool("ViewGoToForward");
                toolsCollection.AddTool("ViewGoToFavoriteScreen").FirstInGroup();
                toolsCollection.AddTool("ViewGoToBack10").FirstInGroup();
                toolsCollection.AddTool("ViewGoToBack9");
                toolsCollection.AddTool("ViewGoToBack8");
                toolsCollection.AddTool("ViewGoToBack7");
                toolsCollection.AddTool("ViewGoToBack6");
                toolsCollection.AddTool("ViewGoToBack5");
                toolsCollection.AddTool("ViewGoToBack4");
                toolsCollection.AddTool("ViewGoToBack3");
                toolsCollection.AddTool("ViewGoToBack2");
                toolsCollection.AddTool("ViewGoToBack1");
                toolsCollection.AddTool("ViewGoToCurrent");
                toolsCollection.AddTool("ViewGoToForward1");
                toolsCollection.AddTool("ViewGoToForward2");
                toolsCollection.AddTool("ViewGoToForward3");
                toolsCollection.AddTool("ViewGoToForward4");
                toolsCollection.AddTool("ViewGoToForward5");
                toolsCollection.AddTool("ViewGoToForward6");
                toolsCollection.AddTool("ViewGoToForward7");
                toolsCollection.AddTool("ViewGoToForward8");
                toolsCollection.AddTool("ViewGoToForward9");
                toolsCollection.AddTool("ViewGoToForward10");

                // These two menus reuse the same history keys in ascending 1 to 10 order, so the
                // back entries here run opposite to their order in ViewGoTo.
                toolsCollection = GetPopupMenuTools("ViewGoToBackMenu");
                toolsCollection.AddTool("ViewGoToBack1");
                toolsCollection.AddTool("ViewGoToBack2");
                toolsCollection.AddTool("ViewGoToBack3");
                toolsCollection.AddTool("ViewGoToBack4");
                toolsCollection.AddTool("ViewGoToBack5");
                toolsCollection.AddTool("ViewGoToBack6");
                toolsCollection.AddTool("ViewGoToBack7");
                toolsCollection.AddTool("ViewGoToBack8");
                toolsCollection.AddTool("ViewGoToBack9");
                toolsCollection.AddTool("ViewGoToBack10");

                toolsCollection = GetPopupMenuTools("ViewGoToForwardMenu");
                toolsCollection.AddTool("ViewGoToForward1");
                toolsCollection.AddTool("ViewGoToForward2");
                toolsCollection.AddTool("ViewGoToForward3");
                toolsCollection.AddTool("ViewGoToForward4");
                toolsCollection.AddTool("ViewGoToForward5");
                toolsCollection.AddTool("ViewGoToForward6");
                toolsCollection.AddTool("ViewGoToForward7");
                toolsCollection.AddTool("ViewGoToForward8");
                toolsCollection.AddTool("ViewGoToForward9");
                toolsCollection.AddTool("ViewGoToForward10");

                // The four list-pane items use an underscore between the ViewListPane prefix and a
                // side name.
                toolsCollection = GetPopupMenuTools("ViewListPane");
                toolsCollection.AddTool("ViewListPane_Left");
                toolsCollection.AddTool("ViewListPane_Right");
                toolsCollection.AddTool("ViewListPane_Top");
                toolsCollection.AddTool("ViewListPane_Bottom");

                // ViewOutlook is the last key visited, so any menu block added after it must use a
                // key that sorts after ViewOutlook, or the helper throws
                // InvalidOperationException.
                toolsCollection = GetPopupMenuTools("ViewOutlook");
                toolsCollection.AddTool("ViewOutlookMail");
                toolsCollection.AddTool("ViewOutlookCalendar");
                toolsCollection.AddTool("ViewOutlookContacts");
                toolsCollection.AddTool("ViewOutlookTasks");
            }

        }






    }
}
