namespace TelveTro.Practice.Resources {
    public partial class Strings {
        
        public static string LinksControl_Delete_Group {
            get {
                return ResourceManager.GetString("LinksControl_Delete_Group", resourceCulture);
            }
        }
        
        public static string LinksControl_Delete_Link {
            get {
                return ResourceManager.GetString("LinksControl_Delete_Link", resourceCulture);
            }
        }
        
        public static string LinksControl_delete_link_group_confirmation {
            get {
                return ResourceManager.GetString("LinksControl_delete_link_group_confirmation", resourceCulture);
            }
        }
        
        public static string LinksControl_Expand_Groups {
            get {
                return ResourceManager.GetString("LinksControl_Expand_Groups", resourceCulture);
            }
        }
        
        public static string LinksControl_interaction {
            get {
                return ResourceManager.GetString("LinksControl_interaction", resourceCulture);
            }
        }
        
        public static string LinksControl_Links {
            get {
                return ResourceManager.GetString("LinksControl_Links", resourceCulture);
            }
        }
        
        public static string LinksControl_No_more_than_100_solutions_can_be_added {
            get {
                return ResourceManager.GetString("LinksControl_No_more_than_100_solutions_can_be_added", resourceCulture);
            }
        }
        
        public static string LinksControl_Rename_Group {
            get {
                return ResourceManager.GetString("LinksControl_Rename_Group", resourceCulture);
            }
        }
        
        public static string LinksControl_Rename_Link {
            get {
                return ResourceManager.GetString("LinksControl_Rename_Link", resourceCulture);
            }
        }
        
        public static string LinksControl_Select_files {
            get {
                return ResourceManager.GetString("LinksControl_Select_files", resourceCulture);
            }
        }
        
        public static string LinksControl_Select_Folder {
            get {
                return ResourceManager.GetString("LinksControl_Select_Folder", resourceCulture);
            }
        }
        
        public static string LinksControl_selected_interaction_is_no_longer_available {
            get {
                return ResourceManager.GetString("LinksControl_selected_interaction_is_no_longer_available", resourceCulture);
            }
        }
        
        public static string LinksControl_SetDataSource_A_row_key_can_only_be_provided_with_a_DataSet {
            get {
                return ResourceManager.GetString("LinksControl_SetDataSource_A_row_key_can_only_be_provided_with_a_DataSet", resourceCulture);
            }
        }
        
        public static string LinksControl_SetDataSource_LinkedTableName_error_message {
            get {
                return ResourceManager.GetString("LinksControl_SetDataSource_LinkedTableName_error_message", resourceCulture);
            }
        }
        
        public static string LinksControl_Solutions_Portlet_portlet_name {
            get {
                return ResourceManager.GetString("LinksControl_Solutions_Portlet_portlet_name", resourceCulture);
            }
        }
        
        public static string LinksControll_Add_FileCabinet_CS_Document {
            get {
                return ResourceManager.GetString("LinksControll_Add_FileCabinet_CS_Document", resourceCulture);
            }
        }
        
        public static string ManageProjectsScreen_ManageProjectsHeader {
            get {
                return ResourceManager.GetString("ManageProjectsScreen_ManageProjectsHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ActualAmountColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ActualAmountColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ActualHoursColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ActualHoursColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_AddProjectMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_AddProjectMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_AddProjectToMultipleClientsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_AddProjectToMultipleClientsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_AssignedIdColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_AssignedIdColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_BudgetedAmountColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_BudgetedAmountColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_BudgetedAmountVarianceColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_BudgetedAmountVarianceColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_BudgetedHoursColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_BudgetedHoursColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_BudgetedHoursVarianceColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_BudgetedHoursVarianceColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ChangeTrackingMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_ChangeTrackingMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ClientComplexityColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ClientComplexityColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ClientIdColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ClientIdColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ClientName1ColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ClientName1ColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_CompletedColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_CompletedColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_CompleteSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_CompleteSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_DeleteSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_DeleteSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_DueColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_DueColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_EditSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_EditSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ExtensionColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ExtensionColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GenerateNextProjectMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_GenerateNextProjectMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowClientNameColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowClientNameColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowClientNumberColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowClientNumberColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowDescriptionColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowDescriptionColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowEngagementColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowEngagementColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowPeriodEndColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowPeriodEndColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowPersonInCharge {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowPersonInCharge", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowServiceTypeColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowServiceTypeColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_GoFileRoomWorkflowYearColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_GoFileRoomWorkflowYearColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_HasTaskColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_HasTaskColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_HasTimeWithoutTasksColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_HasTimeWithoutTasksColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_HasTimeWithoutTaskToolTip {
            get {
                return ResourceManager.GetString("ManageProjectsView_HasTimeWithoutTaskToolTip", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_IsOverBudgetedAmountColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_IsOverBudgetedAmountColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_IsOverBudgetedHoursColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_IsOverBudgetedHoursColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_NotesColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_NotesColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_OpenProjectsOnlyCheckBox {
            get {
                return ResourceManager.GetString("ManageProjectsView_OpenProjectsOnlyCheckBox", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ParentClientColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ParentClientColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PercentCompleteColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_PercentCompleteColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PreviewRoutingSheetsForSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_PreviewRoutingSheetsForSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PrimaryAssignedColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_PrimaryAssignedColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PrimaryAssignedIdColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_PrimaryAssignedIdColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PrintGridMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_PrintGridMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_PriorityColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_PriorityColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ProjectDescriptionColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ProjectDescriptionColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ProjectNumberColumnChooserCaption {
            get {
                return ResourceManager.GetString("ManageProjectsView_ProjectNumberColumnChooserCaption", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ProjectNumberColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ProjectNumberColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ReceivedColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_ReceivedColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ReceiveSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_ReceiveSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_RemainingHoursColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_RemainingHoursColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_ScheduleSelectedProjectsMenuItem {
            get {
                return ResourceManager.GetString("ManageProjectsView_ScheduleSelectedProjectsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_SolutionColumnChooserCaption {
            get {
                return ResourceManager.GetString("ManageProjectsView_SolutionColumnChooserCaption", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_StartedColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_StartedColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_TargetCompleteColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_TargetCompleteColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_TargetStartColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_TargetStartColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageProjectsView_TrackingColumnHeader {
            get {
                return ResourceManager.GetString("ManageProjectsView_TrackingColumnHeader", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignedHoursText {
            get {
                return ResourceManager.GetString("ManageStaff_AssignedHoursText", resourceCulture);
            }
        }
        
        public static string ManageStaff_Assignments_ScheduleThroughDropDown_FourWeeks {
            get {
                return ResourceManager.GetString("ManageStaff_Assignments_ScheduleThroughDropDown_FourWeeks", resourceCulture);
            }
        }
        
        public static string ManageStaff_Assignments_ScheduleThroughDropDown_NextWeek {
            get {
                return ResourceManager.GetString("ManageStaff_Assignments_ScheduleThroughDropDown_NextWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_Assignments_ScheduleThroughDropDown_ThisWeek {
            get {
                return ResourceManager.GetString("ManageStaff_Assignments_ScheduleThroughDropDown_ThisWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_Assignments_ScheduleThroughDropDown_ThreeWeeks {
            get {
                return ResourceManager.GetString("ManageStaff_Assignments_ScheduleThroughDropDown_ThreeWeeks", resourceCulture);
            }
        }
        
        public static string ManageStaff_Assignments_ScheduleThroughDropDown_TwoWeeks {
            get {
                return ResourceManager.GetString("ManageStaff_Assignments_ScheduleThroughDropDown_TwoWeeks", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsContextMenu_ViewGrid {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsContextMenu_ViewGrid", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsContextMenu_ViewTiles {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsContextMenu_ViewTiles", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsGrid_StaffDescription {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsGrid_StaffDescription", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsTab_GroupByWeekGrid_NotQualifiedLabelText {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsTab_GroupByWeekGrid_NotQualifiedLabelText", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_AssignmentMultipleDeleteError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_AssignmentMultipleDeleteError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_AssignmentReassignError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_AssignmentReassignError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_AssignmentUnassignError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_AssignmentUnassignError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_AssignmentUnassignNoItemSelectedError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_AssignmentUnassignNoItemSelectedError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_AssignmentUnscheduleError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_AssignmentUnscheduleError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_DateRangeSurroundedWithParenthesis {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_DateRangeSurroundedWithParenthesis", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_DeleteAndUnassigneScheduleEntryError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_DeleteAndUnassigneScheduleEntryError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_ModifyRankError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_ModifyRankError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_OptionsControl_DatesLabel {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_OptionsControl_DatesLabel", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_OptionsControl_ScheduleThroughLabel {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_OptionsControl_ScheduleThroughLabel", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_OptionsControl_ViewLabel {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_OptionsControl_ViewLabel", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_ScheduleEntryRescheduleError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_ScheduleEntryRescheduleError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_ScheduleEntryUpdateError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_ScheduleEntryUpdateError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_ScheduleItemReassignError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_ScheduleItemReassignError", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_TileModeMaxStaffErrorMessage {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_TileModeMaxStaffErrorMessage", resourceCulture);
            }
        }
        
        public static string ManageStaff_AssignmentsView_UnassignAssignmentError {
            get {
                return ResourceManager.GetString("ManageStaff_AssignmentsView_UnassignAssignmentError", resourceCulture);
            }
        }
        
        public static string ManageStaff_BottomPanelText {
            get {
                return ResourceManager.GetString("ManageStaff_BottomPanelText", resourceCulture);
            }
        }
        
        public static string ManageStaff_ComboBoxDataBinder_ConstructorArgumentException {
            get {
                return ResourceManager.GetString("ManageStaff_ComboBoxDataBinder_ConstructorArgumentException", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenu_AssignToWorkQueueError {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenu_AssignToWorkQueueError", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenu_UpdateError {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenu_UpdateError", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_AssignToWorkQueue {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_AssignToWorkQueue", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeek_AddAssignmentTo {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeek_AddAssignmentTo", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeek_ReassignTo {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeek_ReassignTo", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekAddCalendarEntry {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekAddCalendarEntry", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekAssignTo {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekAssignTo", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekEditCalendarEntry {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekEditCalendarEntry", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekEditScheduleItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekEditScheduleItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekPrintGrid {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekPrintGrid", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleFourWeeksAway {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleFourWeeksAway", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleNextWeek {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleNextWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleThisWeek {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleThisWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleThreeWeeksAway {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleThreeWeeksAway", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleTwoWeeksAway {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleTwoWeeksAway", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekRecheduleUnknownWeek {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekRecheduleUnknownWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekReschedule {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekReschedule", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekReschedule_EntireWeek {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekReschedule_EntireWeek", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekSchedule {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekSchedule", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekStaffName {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekStaffName", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekUnassign {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekUnassign", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekUnschedule {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekUnschedule", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_GroupByWeekUnscheduled {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_GroupByWeekUnscheduled", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_InfoTip {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_InfoTip", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_InfoTipInstant {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_InfoTipInstant", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_InfoTipLongDelay {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_InfoTipLongDelay", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_InfoTipNone {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_InfoTipNone", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_InfoTipShortDelay {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_InfoTipShortDelay", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_OptionsMenuItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_OptionsMenuItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankClear {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankClear", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankClearRowNotFoundError {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankClearRowNotFoundError", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankHigher {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankHigher", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankHighest {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankHighest", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankLower {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankLower", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_RankLowest {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_RankLowest", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_ScheduleItemGrid_AddItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_ScheduleItemGrid_AddItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_ScheduleItemGrid_DeleteItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_ScheduleItemGrid_DeleteItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_ScheduleItemGrid_EditItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_ScheduleItemGrid_EditItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_ScheduleItemGrid_GenerateNextItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_ScheduleItemGrid_GenerateNextItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_ScheduleItemGrid_ScheduleItem {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_ScheduleItemGrid_ScheduleItem", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TileAnimation {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TileAnimation", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TileAnimationDisabled {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TileAnimationDisabled", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TileAnimationEnabled {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TileAnimationEnabled", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TilesDecreasePanelWidth {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TilesDecreasePanelWidth", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TilesIncreasePanelWidth {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TilesIncreasePanelWidth", resourceCulture);
            }
        }
        
        public static string ManageStaff_ContextMenuItem_TilesMaxNumber {
            get {
                return ResourceManager.GetString("ManageStaff_ContextMenuItem_TilesMaxNumber", resourceCulture);
            }
        }
    }
}
