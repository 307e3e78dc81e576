namespace TelveTro.Practice.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {

        /// <summary>
        ///   Looks up a localized string similar to Create Tasks from Selected....
        /// </summary>
        public static string ManageTasksView_ScheduleSelectedTasksContextMenuItem {
            get {
                return ResourceManager.GetString("ManageTasksView_ScheduleSelectedTasksContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to S.
        /// </summary>
        public static string ManageTasksView_SolutionButtonColumnChooserHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_SolutionButtonColumnChooserHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Actual Start.
        /// </summary>
        public static string ManageTasksView_StartedColumnHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_StartedColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Target Complete.
        /// </summary>
        public static string ManageTasksView_TargetCompleteColumnHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_TargetCompleteColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Target Start.
        /// </summary>
        public static string ManageTasksView_TargetStartColumnHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_TargetStartColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Task #.
        /// </summary>
        public static string ManageTasksView_TaskNumberColumnHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_TaskNumberColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to T.
        /// </summary>
        public static string ManageTasksView_TrackingColumnHeader {
            get {
                return ResourceManager.GetString("ManageTasksView_TrackingColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All-day event.
        /// </summary>
        public static string MeetingScreen_All_day_event {
            get {
                return ResourceManager.GetString("MeetingScreen_All_day_event", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Assigned Staff.
        /// </summary>
        public static string MeetingScreen_Assigned_Staff {
            get {
                return ResourceManager.GetString("MeetingScreen_Assigned_Staff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Date and Time.
        /// </summary>
        public static string MeetingScreen_Date_Time {
            get {
                return ResourceManager.GetString("MeetingScreen_Date_Time", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string MeetingScreen_Description {
            get {
                return ResourceManager.GetString("MeetingScreen_Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string MeetingScreen_End {
            get {
                return ResourceManager.GetString("MeetingScreen_End", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hours.
        /// </summary>
        public static string MeetingScreen_Hours {
            get {
                return ResourceManager.GetString("MeetingScreen_Hours", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Identification.
        /// </summary>
        public static string MeetingScreen_Identification {
            get {
                return ResourceManager.GetString("MeetingScreen_Identification", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Event.
        /// </summary>
        public static string MeetingScreen_Meeting__information {
            get {
                return ResourceManager.GetString("MeetingScreen_Meeting__information", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notes.
        /// </summary>
        public static string MeetingScreen_Notes {
            get {
                return ResourceManager.GetString("MeetingScreen_Notes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Priority.
        /// </summary>
        public static string MeetingScreen_Priority {
            get {
                return ResourceManager.GetString("MeetingScreen_Priority", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reminder.
        /// </summary>
        public static string MeetingScreen_Reminder {
            get {
                return ResourceManager.GetString("MeetingScreen_Reminder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string MeetingScreen_Start {
            get {
                return ResourceManager.GetString("MeetingScreen_Start", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client Engagements.
        /// </summary>
        public static string ModifyMultipleClientEngagementsPresenter_GridLabelText {
            get {
                return ResourceManager.GetString("ModifyMultipleClientEngagementsPresenter_GridLabelText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Engagement Number.
        /// </summary>
        public static string ModifyMultipleClientEngagementsPresenter_RightGridLabel {
            get {
                return ResourceManager.GetString("ModifyMultipleClientEngagementsPresenter_RightGridLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Could not set focus on the provided control because the control is null..
        /// </summary>
        public static string MultipleUpdateControl_GotFocusArgumentException {
            get {
                return ResourceManager.GetString("MultipleUpdateControl_GotFocusArgumentException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The specified type for the dropdown is not valid for this control.
        /// </summary>
        public static string MultipleUpdateControl_NotValidForSelectedField {
            get {
                return ResourceManager.GetString("MultipleUpdateControl_NotValidForSelectedField", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rows and spacing should be a number between 0 and 50.
        /// </summary>
        public static string MultipleUpdateControl_RowSpacingSizeAlert {
            get {
                return ResourceManager.GetString("MultipleUpdateControl_RowSpacingSizeAlert", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add New Field.
        /// </summary>
        public static string MultipleUpdateFieldControl_AddNewFieldControlButton {
            get {
                return ResourceManager.GetString("MultipleUpdateFieldControl_AddNewFieldControlButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove Selected Field.
        /// </summary>
        public static string MultipleUpdateFieldControl_RemoveFieldControlButton {
            get {
                return ResourceManager.GetString("MultipleUpdateFieldControl_RemoveFieldControlButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remove Selected Entries.
        /// </summary>
        public static string MultipleUpdateWithPreview_ContextMenu_RemoveSelectedEntries {
            get {
                return ResourceManager.GetString("MultipleUpdateWithPreview_ContextMenu_RemoveSelectedEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entries With Errors.
        /// </summary>
        public static string MultipleUpdateWithPreview_EntriesWithErrors {
            get {
                return ResourceManager.GetString("MultipleUpdateWithPreview_EntriesWithErrors", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You may remove erroneous entries by selecting the entries to remove from the preview list below and either pressing F8 key or right clicking and choosing Remove option..
        /// </summary>
        public static string MultipleUpdateWithPreview_Instructions {
            get {
                return ResourceManager.GetString("MultipleUpdateWithPreview_Instructions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You must enter the name of the firm.
        /// </summary>
        public static string NewFirmForm_EnterFirmName {
            get {
                return ResourceManager.GetString("NewFirmForm_EnterFirmName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The database is ready for use. You should now configure your firm and add data to the system..
        /// </summary>
        public static string NewFirmForm_FirmCreated {
            get {
                return ResourceManager.GetString("NewFirmForm_FirmCreated", resourceCulture);
            } 
        }

        /// <summary>
        ///   Looks up a localized string similar to Creation of firm failed.
        /// </summary>
        public static string NewFirmForm_FirmCreateFailed {
            get {
                return ResourceManager.GetString("NewFirmForm_FirmCreateFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;New Firm Name:.
        /// </summary>
        public static string NewFirmForm_NewName {
            get {
                return ResourceManager.GetString("NewFirmForm_NewName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter a new firm to load or press Cancel to exit..
        /// </summary>
        public static string NewFirmForm_Title {
            get {
                return ResourceManager.GetString("NewFirmForm_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter the new firm name.
        /// </summary>
        public static string NewRemoteFirmPresenter_DialogText {
            get {
                return ResourceManager.GetString("NewRemoteFirmPresenter_DialogText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export New Firm.
        /// </summary>
        public static string NewRemoteFirmPresenter_DialogTitle {
            get {
                return ResourceManager.GetString("NewRemoteFirmPresenter_DialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notification.
        /// </summary>
        public static string NotificationPortlet_PortletName {
            get {
                return ResourceManager.GetString("NotificationPortlet_PortletName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Contact.
        /// </summary>
        public static string OfficeSetupScreen_ContactTab_Text {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_ContactTab_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Fields.
        /// </summary>
        public static string OfficeSetupScreen_CustomFieldsTab_Text {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_CustomFieldsTab_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Home Office.
        /// </summary>
        public static string OfficeSetupScreen_MainTab_HomeOfficeCheckBox_Text {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_MainTab_HomeOfficeCheckBox_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Identification.
        /// </summary>
        public static string OfficeSetupScreen_MainTab_IdentificationHeaderLabel_Text {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_MainTab_IdentificationHeaderLabel_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Main.
        /// </summary>
        public static string OfficeSetupScreen_MainTab_Text {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_MainTab_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to I do not have a default office.  Please have the administrator create an office and configure a default.
        /// </summary>
        public static string OfficeSetupScreen_Prompt_OfficeNotAvailable {
            get {
                return ResourceManager.GetString("OfficeSetupScreen_Prompt_OfficeNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;OK.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string OKWithoutAmp {
            get {
                return ResourceManager.GetString("OKWithoutAmp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Other.
        /// </summary>
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy.
        /// </summary>
        public static string OverridableControlContextMenu_Copy {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Copy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cut.
        /// </summary>
        public static string OverridableControlContextMenu_Cut {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Cut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string OverridableControlContextMenu_Delete {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Delete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Override.
        /// </summary>
        public static string OverridableControlContextMenu_Delete_Override {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Delete_Override", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Paste.
        /// </summary>
        public static string OverridableControlContextMenu_Paste {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Paste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Undo.
        /// </summary>
        public static string OverridableControlContextMenu_Undo {
            get {
                return ResourceManager.GetString("OverridableControlContextMenu_Undo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Client Transaction Activity.
        /// </summary>
        public static string PeriodHistoryPortlet_PortletName {
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_PortletName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clear Selected Messages....
        /// </summary>
        public static string PhoneMessagesPortlet_ClearSelectedMessagesContextMenuItem {
            get {
                return ResourceManager.GetString("PhoneMessagesPortlet_ClearSelectedMessagesContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clear Selected Messages....
        /// </summary>
        public static string PhoneMessagesPortlet_ClearSelectedMessagesMenuItem {
            get {
                return ResourceManager.GetString("PhoneMessagesPortlet_ClearSelectedMessagesMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deselect All.
        /// </summary>
        public static string PhoneMessagesPortlet_DeselectAllContextMenuItem {
            get {
                return ResourceManager.GetString("PhoneMessagesPortlet_DeselectAllContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to From.
        /// </summary>
        public static string PhoneMessagesPortlet_From {
            get {
                return ResourceManager.GetString("PhoneMessagesPortlet_From", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        public static string PhoneMessagesPortlet_SelectAllContextMenuItem {
            get {
                return ResourceManager.GetString("PhoneMessagesPortlet_SelectAllContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CS Practice Library.
        /// </summary>
        public static string PracticeCSLibraryPortlet_PortletName {
            get {
                return ResourceManager.GetString("PracticeCSLibraryPortlet_PortletName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Print....
        /// </summary>
        public static string PrintGrid {
            get {
                return ResourceManager.GetString("PrintGrid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invoices.
        /// </summary>
        public static string PrintInvoiceStatementScreen_Invoices {
            get {
                return ResourceManager.GetString("PrintInvoiceStatementScreen_Invoices", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preview Selected....
        /// </summary>
        public static string PrintInvoiceStatementScreen_Preview_Selected {
            get {
                return ResourceManager.GetString("PrintInvoiceStatementScreen_Preview_Selected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print Selected....
        /// </summary>
        public static string PrintInvoiceStatementScreen_Print_Selected {
            get {
                return ResourceManager.GetString("PrintInvoiceStatementScreen_Print_Selected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print Invoices / Statements.
        /// </summary>
        public static string PrintInvoiceStatementScreen_PrintInvoicesStatements {
            get {
                return ResourceManager.GetString("PrintInvoiceStatementScreen_PrintInvoicesStatements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Statements.
        /// </summary>
        public static string PrintInvoiceStatementScreen_Statements {
            get {
                return ResourceManager.GetString("PrintInvoiceStatementScreen_Statements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Prior Invoices.
        /// </summary>
        public static string PriorInvoicesPortlet_PortletName {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_PortletName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Actual.
        /// </summary>
        public static string ProjectSetupScreen_Actual {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Actual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Actual Dates.
        /// </summary>
        public static string ProjectSetupScreen_ActualDates {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_ActualDates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add S&amp;olution.
        /// </summary>
        public static string ProjectSetupScreen_AddSolution {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_AddSolution", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Amount.
        /// </summary>
        public static string ProjectSetupScreen_Amount {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Amount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Budgeted.
        /// </summary>
        public static string ProjectSetupScreen_Budgeted {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Budgeted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Budget Information.
        /// </summary>
        public static string ProjectSetupScreen_budgetInfoHeader {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_budgetInfoHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Complete.
        /// </summary>
        public static string ProjectSetupScreen_CompleteDate {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_CompleteDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Current.
        /// </summary>
        public static string ProjectSetupScreen_Current {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Current", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Due Dates.
        /// </summary>
        public static string ProjectSetupScreen_DueDates {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_DueDates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Est Remaining.
        /// </summary>
        public static string ProjectSetupScreen_EstRemaining {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_EstRemaining", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Generation.
        /// </summary>
        public static string ProjectSetupScreen_Generation {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Generation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Go File Room Workflow.
        /// </summary>
        public static string ProjectSetupScreen_GoFileRoomWorkflow {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_GoFileRoomWorkflow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groupings.
        /// </summary>
        public static string ProjectSetupScreen_Groupings {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Groupings", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hours.
        /// </summary>
        public static string ProjectSetupScreen_Hours {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Hours", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Identification.
        /// </summary>
        public static string ProjectSetupScreen_Identification {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Identification", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Main.
        /// </summary>
        public static string ProjectSetupScreen_MainTabPage {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_MainTabPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Original.
        /// </summary>
        public static string ProjectSetupScreen_Original {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_Original", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project Information.
        /// </summary>
        public static string ProjectSetupScreen_ProjectInfoHeader {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_ProjectInfoHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Received.
        /// </summary>
        public static string ProjectSetupScreen_ReceivedDate {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_ReceivedDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sc&amp;hedule.
        /// </summary>
        public static string ProjectSetupScreen_ScheduleButton {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_ScheduleButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string ProjectSetupScreen_StartDate {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_StartDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Target Dates.
        /// </summary>
        public static string ProjectSetupScreen_TargetDates {
            get {
                return ResourceManager.GetString("ProjectSetupScreen_TargetDates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add Task Template.
        /// </summary>
        public static string ProjectTemplateSetupControl__AddTaskTemplateButton {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl__AddTaskTemplateButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add...
        /// </summary>
        public static string ProjectTemplateSetupControl_AddTaskTemplateContextMenuLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_AddTaskTemplateContextMenuLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Amount.
        /// </summary>
        public static string ProjectTemplateSetupControl_AmountLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_AmountLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A project template must have at least one project schedule item series..
        /// </summary>
        public static string ProjectTemplateSetupControl_AProjectTemplateMustHaveScheduleItemSeriesError {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_AProjectTemplateMustHaveScheduleItemSeriesError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Associated Entities.
        /// </summary>
        public static string ProjectTemplateSetupControl_AssociatedEntitiesLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_AssociatedEntitiesLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to B&amp;ased on Tasks.
        /// </summary>
        public static string ProjectTemplateSetupControl_BaseOnTasksCheckbox {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_BaseOnTasksCheckbox", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Budget Information.
        /// </summary>
        public static string ProjectTemplateSetupControl_BudgetInformationHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_BudgetInformationHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Calculate Amount Automatically.
        /// </summary>
        public static string ProjectTemplateSetupControl_CalculateAmountAutomaticallyCheckbox {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CalculateAmountAutomaticallyCheckbox", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy the selected project template custom fields to the new project..
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyCustomFieldsCopyDataText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyCustomFieldsCopyDataText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy Custom Values.
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyCustomValuesContextMenuItem {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyCustomValuesContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy Links.
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyLinksContextMenuItem {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyLinksContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy the selected project template linked documents to the new project..
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyLinksCopyDataText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyLinksCopyDataText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy Main Values.
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyMainValuesContextMenuItem {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyMainValuesContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy Project Template.
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyProjectTemplateContextMenuItem {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyProjectTemplateContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy Tasks.
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyTasksContextMenuItem {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyTasksContextMenuItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copy the selected project template tasks to the new project..
        /// </summary>
        public static string ProjectTemplateSetupControl_CopyTasksCopyDataText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CopyTasksCopyDataText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Fields.
        /// </summary>
        public static string ProjectTemplateSetupControl_CustomFieldsTabText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_CustomFieldsTabText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to De&amp;lete.
        /// </summary>
        public static string ProjectTemplateSetupControl_DeleteTaskTemplateButton {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_DeleteTaskTemplateButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete &gt;&gt;.
        /// </summary>
        public static string ProjectTemplateSetupControl_DeleteTaskTemplateContextMenuLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_DeleteTaskTemplateContextMenuLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string ProjectTemplateSetupControl_DescriptionLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_DescriptionLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Task Template.
        /// </summary>
        public static string ProjectTemplateSetupControl_EditTaskTemplateButton {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_EditTaskTemplateButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit...
        /// </summary>
        public static string ProjectTemplateSetupControl_EditTaskTemplateContextMenuLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_EditTaskTemplateContextMenuLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ProjectSetup control is not properly initialized. Please inform the programming team of this error..
        /// </summary>
        public static string ProjectTemplateSetupControl_ErrorInEntities {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ErrorInEntities", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extend.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtendMessageLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtendMessageLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Days.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtensionGrid_DaysColumnHeader {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtensionGrid_DaysColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Extension.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtensionGrid_DeleteEntryContextMenu {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtensionGrid_DeleteEntryContextMenu", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtensionGrid_ExtensionNumberColumnHeader {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtensionGrid_ExtensionNumberColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Months.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtensionGrid_MonthsColumnHeader {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtensionGrid_MonthsColumnHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Extensions.
        /// </summary>
        public static string ProjectTemplateSetupControl_ExtensionsHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ExtensionsHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Generation.
        /// </summary>
        public static string ProjectTemplateSetupControl_GenerationHeaderText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_GenerationHeaderText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Groupings.
        /// </summary>
        public static string ProjectTemplateSetupControl_GroupingsHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_GroupingsHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Hours.
        /// </summary>
        public static string ProjectTemplateSetupControl_HoursLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_HoursLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Identification.
        /// </summary>
        public static string ProjectTemplateSetupControl_IdentificationHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_IdentificationHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;ID.
        /// </summary>
        public static string ProjectTemplateSetupControl_IDLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_IDLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Invoice Description.
        /// </summary>
        public static string ProjectTemplateSetupControl_InvoiceDescriptionLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_InvoiceDescriptionLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Links.
        /// </summary>
        public static string ProjectTemplateSetupControl_LinksTabText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_LinksTabText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Main.
        /// </summary>
        public static string ProjectTemplateSetupControl_MainTabText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_MainTabText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Patt&amp;ern.
        /// </summary>
        public static string ProjectTemplateSetupControl_PatternLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_PatternLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;Priority.
        /// </summary>
        public static string ProjectTemplateSetupControl_PriorityLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_PriorityLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project Information.
        /// </summary>
        public static string ProjectTemplateSetupControl_ProjectInfoHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ProjectInfoHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project Templates.
        /// </summary>
        public static string ProjectTemplateSetupControl_ProjectTemplatesImportLinkLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ProjectTemplatesImportLinkLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string ProjectTemplateSetupControl_RecurrenceTypeNone {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_RecurrenceTypeNone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to At least one Extension row must be added!.
        /// </summary>
        public static string ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarning {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project Template - Add Extension.
        /// </summary>
        public static string ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarningTitle {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_SolutionExtensionEventDropDown_YouMustAddExtensionWarning" +
                        "Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Solution.
        /// </summary>
        public static string ProjectTemplateSetupControl_SolutionHeaderLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_SolutionHeaderLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &apos;Patterns&apos;.
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_InWorkQueueColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_InWorkQueueColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &apos;#&apos;.
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_OrderColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_OrderColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Staff Qualifications.
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_StaffQualificationsColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_StaffQualificationsColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Length (Days).
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedDayColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedDayColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Length (Months).
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedMonthColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedMonthColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string ProjectTemplateSetupControl_TaskTemplateGrid_TrackingDescriptionColumn {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TaskTemplateGrid_TrackingDescriptionColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This item is not available..
        /// </summary>
        public static string ProjectTemplateSetupControl_ThisIsNoLongerAvailableErrorMessage {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_ThisIsNoLongerAvailableErrorMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tasks.
        /// </summary>
        public static string ProjectTemplateSetupControl_TitleText {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TitleText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trackin&amp;g.
        /// </summary>
        public static string ProjectTemplateSetupControl_TrackingLabel {
            get {
                return ResourceManager.GetString("ProjectTemplateSetupControl_TrackingLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data to Store.
        /// </summary>
        public static string RemoteEntrySetupForm_DataToStore {
            get {
                return ResourceManager.GetString("RemoteEntrySetupForm_DataToStore", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable &amp;Remote Entry.
        /// </summary>
        public static string RemoteEntrySetupForm_EnableRemoteEntry {
            get {
                return ResourceManager.GetString("RemoteEntrySetupForm_EnableRemoteEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The following components of data will be stored for transmission..
        /// </summary>
        public static string RemoteEntrySetupForm_InstructionsText {
            get {
                return ResourceManager.GetString("RemoteEntrySetupForm_InstructionsText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string RemoteEntrySetupForm_Title {
            get {
                return ResourceManager.GetString("RemoteEntrySetupForm_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Canceling....
        /// </summary>
        public static string RemoteEntrySetupPresenter_Canceling {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_Canceling", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exporting....
        /// </summary>
        public static string RemoteEntrySetupPresenter_ExportingStatus {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_ExportingStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Firm has been successfully updated in the remote directory that you have configured. The data will be exported once the timer has exceeded the export frequency selected within setup..
        /// </summary>
        public static string RemoteEntrySetupPresenter_FirmUpdated {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_FirmUpdated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filtering data....
        /// </summary>
        public static string RemoteEntrySetupPresenter_GettingFilteredData {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_GettingFilteredData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entries to transmit.
        /// </summary>
        public static string RemoteEntrySetupPresenter_TransmitEntries {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_TransmitEntries", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unable to perform operation due to lost connection to database server. If the problem persists restart the software..
        /// </summary>
        public static string RemoteEntrySetupPresenter_UnsableToSave {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_UnsableToSave", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Updating data set with user and security information....
        /// </summary>
        public static string RemoteEntrySetupPresenter_UpdateData {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_UpdateData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Update of the existing firm failed..
        /// </summary>
        public static string RemoteEntrySetupPresenter_UpdateFailed {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_UpdateFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Writing Transmission....
        /// </summary>
        public static string RemoteEntrySetupPresenter_WritingToDatabase {
            get {
                return ResourceManager.GetString("RemoteEntrySetupPresenter_WritingToDatabase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Create Folder.
        /// </summary>
        public static string RemoteTimeEntryExportDestinationControl_CreateDirectory {
            get {
                return ResourceManager.GetString("RemoteTimeEntryExportDestinationControl_CreateDirectory", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The directory does not site on the local machine.  Transmission can only be done to the local machine..
        /// </summary>
        public static string RemoteTimeEntryExportDestinationControl_DirDNE {
            get {
                return ResourceManager.GetString("RemoteTimeEntryExportDestinationControl_DirDNE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please name the file.
        /// </summary>
        public static string RemoteTimeEntryExportDestinationControl_EnterFileName {
            get {
                return ResourceManager.GetString("RemoteTimeEntryExportDestinationControl_EnterFileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export Setup.
        /// </summary>
        public static string RemoteTimeEntryExportDestinationControl_ExportToRemoteEntry {
            get {
                return ResourceManager.GetString("RemoteTimeEntryExportDestinationControl_ExportToRemoteEntry", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to *.cs.
        /// </summary>
        public static string RemoteTimeEntryExportDestinationControl_FileFilter {
            get {
                return ResourceManager.GetString("RemoteTimeEntryExportDestinationControl_FileFilter", resourceCulture);
            }
        }
    }
}
