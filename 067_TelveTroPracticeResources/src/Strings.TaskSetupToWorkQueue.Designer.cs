namespace TelveTro.Practice.Resources {
    public partial class Strings {
        public static string TaskSetupScreen_EstRemaining {
            get {
                return ResourceManager.GetString("TaskSetupScreen_EstRemaining", resourceCulture);
            }
        }
        public static string TaskSetupScreen_Hours {
            get {
                return ResourceManager.GetString("TaskSetupScreen_Hours", resourceCulture);
            }
        }
        public static string TaskSetupScreen_Identification {
            get {
                return ResourceManager.GetString("TaskSetupScreen_Identification", resourceCulture);
            }
        }
        public static string TaskSetupScreen_MainTabPage {
            get {
                return ResourceManager.GetString("TaskSetupScreen_MainTabPage", resourceCulture);
            }
        }
        public static string TaskSetupScreen_ScheduleButton {
            get {
                return ResourceManager.GetString("TaskSetupScreen_ScheduleButton", resourceCulture);
            }
        }
        public static string TaskSetupScreen_StartDate {
            get {
                return ResourceManager.GetString("TaskSetupScreen_StartDate", resourceCulture);
            }
        }
        public static string TaskSetupScreen_TargetDates {
            get {
                return ResourceManager.GetString("TaskSetupScreen_TargetDates", resourceCulture);
            }
        }
        public static string TaskSetupScreen_TaskInfoHeader {
            get {
                return ResourceManager.GetString("TaskSetupScreen_TaskInfoHeader", resourceCulture);
            }
        }
        public static string TaskSummary_PortletName {
            get {
                return ResourceManager.GetString("TaskSummary_PortletName", resourceCulture);
            }
        }
        public static string TaxAreaControl_Delete_Entry {
            get {
                return ResourceManager.GetString("TaxAreaControl_Delete_Entry", resourceCulture);
            }
        }
        public static string TaxAreaControl_Identification {
            get {
                return ResourceManager.GetString("TaxAreaControl_Identification", resourceCulture);
            }
        }
        public static string TaxAreaControl_TaxAreas {
            get {
                return ResourceManager.GetString("TaxAreaControl_TaxAreas", resourceCulture);
            }
        }
        public static string TaxAreaControl_TaxingAuthorityinformation {
            get {
                return ResourceManager.GetString("TaxAreaControl_TaxingAuthorityinformation", resourceCulture);
            }
        }
        public static string TaxAuthorityControl_Identification {
            get {
                return ResourceManager.GetString("TaxAuthorityControl_Identification", resourceCulture);
            }
        }
        public static string TaxAuthorityControl_TaxingAuthorityinformation {
            get {
                return ResourceManager.GetString("TaxAuthorityControl_TaxingAuthorityinformation", resourceCulture);
            }
        }
        public static string TextWithSurroundingParenthesis {
            get {
                return ResourceManager.GetString("TextWithSurroundingParenthesis", resourceCulture);
            }
        }
        public static string TimeByActivityPortlet_PortletName {
            get {
                return ResourceManager.GetString("TimeByActivityPortlet_PortletName", resourceCulture);
            }
        }
        public static string TimeRecap_PortletName {
            get {
                return ResourceManager.GetString("TimeRecap_PortletName", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_CreateEntriesForAllTimersMenuItem {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_CreateEntriesForAllTimersMenuItem", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_DeleteConfirmationMessage {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_DeleteConfirmationMessage", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_DeleteTimerMenuItem {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_DeleteTimerMenuItem", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_NoTimeToExportErrorMessage {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_NoTimeToExportErrorMessage", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_TimerFormText {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_TimerFormText", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_TimerGridElapsedColumnCaption {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_TimerGridElapsedColumnCaption", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_TimerGridStartColumnCaption {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_TimerGridStartColumnCaption", resourceCulture);
            }
        }
        public static string TimerPopupDetailForm_TimerGridTotalTimeColumnCaption {
            get {
                return ResourceManager.GetString("TimerPopupDetailForm_TimerGridTotalTimeColumnCaption", resourceCulture);
            }
        }
        public static string TimerPopupForm_TimerTitle {
            get {
                return ResourceManager.GetString("TimerPopupForm_TimerTitle", resourceCulture);
            }
        }
        public static string ToDoScreen_Complete {
            get {
                return ResourceManager.GetString("ToDoScreen_Complete", resourceCulture);
            }
        }
        public static string ToDoScreen_Dates {
            get {
                return ResourceManager.GetString("ToDoScreen_Dates", resourceCulture);
            }
        }
        public static string ToDoScreen_Description {
            get {
                return ResourceManager.GetString("ToDoScreen_Description", resourceCulture);
            }
        }
        public static string ToDoScreen_Hours {
            get {
                return ResourceManager.GetString("ToDoScreen_Hours", resourceCulture);
            }
        }
        public static string ToDoScreen_Notes {
            get {
                return ResourceManager.GetString("ToDoScreen_Notes", resourceCulture);
            }
        }
        public static string ToDoScreen_PerformTranslation_Identification {
            get {
                return ResourceManager.GetString("ToDoScreen_PerformTranslation_Identification", resourceCulture);
            }
        }
        public static string ToDoScreen_PerformTranslation_Start {
            get {
                return ResourceManager.GetString("ToDoScreen_PerformTranslation_Start", resourceCulture);
            }
        }
        public static string ToDoScreen_Priority {
            get {
                return ResourceManager.GetString("ToDoScreen_Priority", resourceCulture);
            }
        }
        public static string ToDoScreen_Reminder {
            get {
                return ResourceManager.GetString("ToDoScreen_Reminder", resourceCulture);
            }
        }
        public static string ToDoScreen_ToDo_information {
            get {
                return ResourceManager.GetString("ToDoScreen_ToDo_information", resourceCulture);
            }
        }
        public static string ToDoScreen_Tracking {
            get {
                return ResourceManager.GetString("ToDoScreen_Tracking", resourceCulture);
            }
        }
        public static string UltraGrid_SummaryTotalText {
            get {
                return ResourceManager.GetString("UltraGrid_SummaryTotalText", resourceCulture);
            }
        }
        public static string UltraTaxFinancialHistoryPortlet_PortletName {
            get {
                return ResourceManager.GetString("UltraTaxFinancialHistoryPortlet_PortletName", resourceCulture);
            }
        }
        public static string UserName {
            get {
                return ResourceManager.GetString("UserName", resourceCulture);
            }
        }
        public static string VariableTexEditorControl_InsertVariableDateTooltip {
            get {
                return ResourceManager.GetString("VariableTexEditorControl_InsertVariableDateTooltip", resourceCulture);
            }
        }
        public static string WipDetailsPortlet_PortletName {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_PortletName", resourceCulture);
            }
        }
        public static string WipRecapInfolet_PortletName {
            get {
                return ResourceManager.GetString("WipRecapInfolet_PortletName", resourceCulture);
            }
        }
        public static string WorkQueuePortlet_PortletName {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_PortletName", resourceCulture);
            }
        }
    }
}
