/*
 * Sets the header text of one Infragistics grid column, chosen by the column's Key. SetCaption
 * first reads the UI culture and the singular glossary terms for client, project, staff and
 * related entities. It then runs one long else-if chain of key comparisons. The first branch that
 * matches sets Header.Caption in one of three ways: to a fixed resource string, to a resource
 * string filled with one or two glossary terms through StringFormatter.Format, or to an entity
 * caption from DesktopEntityExtensions.GetCaption. A few branches also set a column chooser
 * caption, a header tooltip or a band summary format, and a key that matches no branch keeps its
 * existing caption.
 */
using System.Globalization;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Static and without fields, so every call stands alone and reads the glossary terms afresh;
	/// calling it again for the same column rewrites the same captions as long as the terms are
	/// unchanged.
	/// </summary>
	internal static class GridColumnCaptionSetter
	{
		/// <summary>
		/// The column must not be null: a null column fails when Key is first read, after all the
		/// glossary lookups below have already run.
		/// </summary>
		public static void SetCaption(UltraGridColumn column)
		{
			// Only the GetCaption branches use this culture; it is passed with an entity name and
			// a field so the entity caption comes back in the current UI language.
			System.Globalization.CultureInfo cultureInfo = TelveTro.Common.Formatter.CurrentUICulture;
			
			// The singular term of each entity is fetched on every call, whatever the key, so
			// renaming a glossary term such as Client changes every header built from it the next
			// time this method runs.
			string clientText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
			string projectText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
			string engagementText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
			string activityText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
			string staffText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular;
			string projectAssignmentText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectAssignment).Singular;
			string officeText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Location).Singular;
			string levelText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular;
			string departmentText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular;
			string taskText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular;
			string supervisorText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Supervisor).Singular;

			// The == comparisons are ordinal and case-sensitive, so a key differing only in case
			// matches nothing; the chain stops at the first match, which makes branch order decide
			// the result for any key listed twice.
			if (column.Key == "AssignedHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_AssignedHours;
			}
			else if (column.Key == "TargetHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_TargetHours;
			}
			else if (column.Key == "AvailableHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_AvailableHours;
			}
			else if (column.Key == "Description")
			{
				// This key gets the bare staff term, with no resource wrapped around it.
				column.Header.Caption = staffText;
			}
			else if (column.Key == "StaffId")
			{
				// The GenericId resource takes one term; the same resource is reused with the
				// supervisor, department and office terms, so editing its wording changes all four
				// Id headers.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericId, staffText);
			}
			else if (column.Key == "StaffLevelId")
			{
				// Two placeholders are filled in order: the staff term first, then the level term.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_StaffLevelID, staffText, levelText);
			}
			else if (column.Key == "SupervisorId")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericId, supervisorText);
			}
			else if (column.Key == "SupervisorDescription")
			{
				// Unlike most branches, this one takes its format from SetupStrings rather than
				// Strings.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(SetupStrings.ManageStaff_AssignmentsGrid_SupervisorDescription, supervisorText);
			}
			else if (column.Key == "IsQualifiedDisplayText")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_Is_Qualified;
			}
			else if (column.Key == "StaffDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericDescription, staffText);
			}
			else if (column.Key == "StaffLevelDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_StaffLevelDescription, staffText, levelText);
			}                
			else if (column.Key == "DepartmentDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericDescription, departmentText);
			}
			else if (column.Key == "DepartmentId")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericId, departmentText);
			}
			else if (column.Key == "OfficeId")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericId, officeText);
			}
			else if (column.Key == "OfficeDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericDescription, officeText);				
			}
			else if (column.Key == "ScheduledCount")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleItemCount;
			}
			else if (column.Key == "UnscheduledCount")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_UnscheduledScheduleItemCount;
			}
			else if (column.Key == "AssignedHoursTotal")
			{
				// The GroupByGrid resource for assigned hours is filled with the project
				// assignment term.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_GroupByGrid_ProjectAssignedHours, projectAssignmentText);
			}
			else if (column.Key == "ScheduleItemType"
				|| column.Key == "ScheduleItemTypeKey"
				|| column.Key == "Image")
			{
				// The header is blanked so these icon columns show no header text, while
				// ColumnChooserCaption still gives them a readable name in the column chooser; all
				// three keys share this treatment.
				column.Header.Caption = string.Empty;
				column.ColumnChooserCaption = Strings.ManageStaff_ScheduleItemGrid_TypeIcon;
			}
			else if (column.Key == "GalsaVelscription")
			{
				// The key "GalsaVelscription" gets the generic description resource filled with
				// the client term.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericDescription, clientText);
			}
			else if (column.Key == "ScheduledHours")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_ScheduleHours;
			}
			else if (column.Key == "ScheduledWithinRangeHoursTotal")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleHours;
			}
			else if (column.Key == "ScheduleEntryStartLocal")
			{				
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_ScheduleEntryStart;
			}
			else if (column.Key == "ScheduleEntryEndLocal")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_ScheduleEntryEnd;
			}
			else if (column.Key == "ScheduledHoursTotal"
				|| column.Key == "ScheduledWithinRangeHours")
			{
				// Both keys share the single ScheduledFor caption.
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduledFor;
			}
			else if (column.Key == "GroupDescription")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_GroupDescription;
			}
			else if (column.Key == "EntryCount")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_EntryCount;
			}
			else if (column.Key == "DateRangeLowerInclusive")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_WeekStart;
			}
			else if (column.Key == "DateRangeUpperInclusive")
			{
				column.Header.Caption = Strings.ManageStaff_GroupByGrid_WeekEnd;
			}
			else if (column.Key == "Description")
			{
				column.Header.Caption = DesktopEntityExtensions.GetCaption(cultureInfo, "Schedule_Item", ScheduleItemEntity.Description);
			}
			else if (column.Key == "UserRank"
				|| column.Key == "Rank")
			{
				// Both rank keys get the entity caption of the active rank field of
				// "Schedule_Item_Assignment", looked up with the current UI culture.
				column.Header.Caption = DesktopEntityExtensions.GetCaption(cultureInfo, "Schedule_Item_Assignment", ScheduleItemAssignmentEntity.ScheduleItemAssignmentActiveRank);
			}
			else if (column.Key == "ClientId")
			{
				// The client term is looked up again here instead of using clientText, and fills a
				// SetupStrings format.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(SetupStrings.HistoricalDataExtension_ClientIDColumnHeaderCaption, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
			}
			else if (column.Key == "ClientSort")
			{
				// ClientSort is captioned from the GalsaVelscription field of the "Engagement"
				// entity, not from the client glossary term.
				column.Header.Caption = DesktopEntityExtensions.GetCaption(cultureInfo, "Engagement", EngagementEntity.GalsaVelscription);
			}
			else if (column.Key == "ClientComplexity")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ClientComplexity, clientText);
			}
			else if (column.Key == "PriorityDescription")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_Priority;
			}
			else if (column.Key == "TrackingDescription")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_Tracking;
			}
			else if (column.Key == "TargetStartDateLocal")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_TargetStart;
			}
			else if (column.Key == "TargetCompleteDateLocal")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_TargetComplete;
			}
			else if (column.Key == "ActivityId")
			{
				// The activity term is fetched afresh and fills the SetupStrings activity Id
				// format.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(SetupStrings.HistoricalDataExtension_ActivityIDColumnHeaderCaption, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular);
			}
			else if (column.Key == "ActivityDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ActivityDescription, activityText);
			}
			else if (column.Key == "schedule_item_type_description"
				|| column.Key == "ScheduleItemTypeDescription")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_TypeDescription;
			}
			else if (column.Key == "EngagementDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_EngagementDescription, engagementText);
			}
			else if (column.Key == "EngagementId")
			{
				// The engagement term is fetched afresh and fills the SetupStrings engagement Id
				// format.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(SetupStrings.HistoricalDataExtension_EngagementIDColumnHeaderCaption, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular);
			}
			else if (column.Key == "AssignedStaffList")
			{
				// Two placeholders are filled in order: the project assignment term, then the
				// staff term; the Id list branch below uses the same order.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ProjectAssignedStaffList, projectAssignmentText, staffText);
			}
			else if (column.Key == "AssignedStaffIdList")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ProjectAssignedStaffIDList, projectAssignmentText, staffText);
			}
			else if (column.Key == "Note")
			{
				// The note caption comes from the ScheduleItemNote field of the "Schedule_Item"
				// entity rather than from a ManageStaff resource.
				column.Header.Caption = DesktopEntityExtensions.GetCaption(cultureInfo, "Schedule_Item", ScheduleItemEntity.ScheduleItemNote);
			}
			else if (column.Key == "ProjectNumber")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ProjectNumber, projectText);
			}
			else if (column.Key == "ProjectDescription")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ProjectDescription, projectText);
			}
			else if (column.Key == "AssignedHoursText")
			{
				// Besides setting the caption, this branch also formats the totals summary of the
				// band the column belongs to.
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_ProjectAssignedHours, projectAssignmentText);

				// Summaries belong to the band, not to the column, so this change affects the
				// band's summary row. The loop stops at the first summary whose Key is "totals".
				// If no summary has that key, only the caption changes.
				foreach (SummarySettings summarySettings in column.Band.Summaries)
				{
					if (summarySettings.Key == "totals")
					{
						summarySettings.DisplayFormat = Strings.ManageStaff_ScheduleItemGrid_SummaryTotal;
						break;
					}
				}
			}
			else if (column.Key == "RemainingHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_RemainingHours;
				// The tooltip shows the RemainingHours tooltip resource when the pointer rests on
				// the header.
				column.Header.ToolTipText = Strings.ManageStaff_ScheduleItemGrid_RemainingHoursToolTip;
			}
			else if (column.Key == "TaskProjectNumber"
				|| column.Key == "task__project_number")
			{
				// Both the property-style and the underscored key get the same caption, filled
				// with the task term first and the project term second.
				column.Header.Caption = StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_TaskProjectNumber, taskText, projectText);
			}
			else if (column.Key == "CompletionOrder")
			{
				column.Header.Caption = StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_TaskOrder, taskText);
			}
			else if (column.Key == "ScheduledHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleHours;
			}
			else if (column.Key == "UnscheduledHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_UnScheduleHours;
			}
			else if (column.Key == "StaffId")
			{
				column.Header.Caption = TelveTro.Common.StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_GenericId, staffText);
			}
			else if (column.Key == "ScheduledHours")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleHours;
			}
			else if (column.Key == "Start"
				|| column.Key == "ScheduleEntryStartDayOfWeekAndTimeLocal")
			{
				// Both start keys share the Start caption; the end keys below do the same with
				// End.
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_Start;
			}
			else if (column.Key == "End"
				|| column.Key == "ScheduleEntryEndDayOfWeekAndTimeLocal")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_End;
			}
			else if (column.Key == "Hours")
			{
				// Hours reuses the ScheduleHours resource, so it shows the same header text as the
				// ScheduledWithinRangeHoursTotal column.
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_ScheduleHours;
			}
			else if (column.Key == "Value")
			{
				// A column keyed "Value" is captioned with the urgent reason resource.
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_UrgentBand_UrgentReason;
			}
			else if (column.Key == "InWorkQueue")
			{
				column.Header.Caption = Strings.ManageStaff_ScheduleItemGrid_InWorkQueue;
			}
			else if (column.Key == "StaffQualificationsFilterDescription")
			{
				// The staff qualifications resource is filled with the staff term, so its wording
				// follows whatever the glossary calls staff.
				column.Header.Caption = StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_StaffQualifications, staffText);
			}
		}
	}
}
