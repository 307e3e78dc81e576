/*
 * Builds the mobile app's project and task lists as composed query expressions that start from
 * schema entities, narrow rows with Restrict, join lookup tables, trim columns with DropAllBut and
 * wrap the result in a named MobileCsTableQuery with a sort order. CurrentlyOpenProjects is the
 * shared base for the project-number, project and task queries, while the list-item queries filter
 * on IsOpen themselves. The methods share no state beyond the ProjectName field reference, so they
 * can be called in any order.
 */
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using Enumerations = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeMobileCs.Support
{
	public static class ProjectAndTaskQueries
	{
		/// <summary>
		/// The column that the project's description text is renamed to, so every list built here
		/// exposes the project name under one column.
		/// </summary>
		public static readonly FieldReference ProjectName = new FieldReference ("project_name");

		public static MobileCsTableQuery OpenProjectListItems ()
		{
			FieldReference projectTrackingDescriptionField = new FieldReference ("tracking_description");
			FieldReference galsaVelscritpionField = new FieldReference ("galsavelscription");
			// These names match the columns that Prefix produces below: the "staff" prefix is put
			// in front of each staff column name.
			FieldReference assignedOrResponsibleStaffkeyField = new ("staff" + Fields.StaffKey.Name);
			FieldReference assignedOrResponsibleStaffLastNameField = new ("staff" + Fields.LastName.Name);
			Expression assignedOrResponsibleStaff = MobileCsDataSource.ActiveStaffBase ()
				.Prefix (string.Empty, "staff") // rename ambiguous columns like description _before_ joining in responsible staff
				.DropAllBut (assignedOrResponsibleStaffkeyField, assignedOrResponsibleStaffLastNameField);

			// Projects with IsOpen true, with the tracking description and description renamed so
			// they cannot collide with client or staff columns.
			Expression openProjects = Entities.Project
				.Restrict (Fields.IsOpen == true)
				.Rename (Fields.TrackingDescriptionDescription, projectTrackingDescriptionField)
				.Rename (Fields.Description, ProjectName)
				;

			// Pairs each staff row with each open project and keeps a pair only when that staff
			// member is the responsible staff or has a ScheduleItemAssignment on the project's
			// schedule item, so a project with two assigned staff yields two rows.
			// EngagementClientKey becomes ClientKey so the client join can match on it. The union
			// branch adds open projects with neither responsible nor assigned staff, padding
			// StaffKey and LastName with DBNull so both branches end with the same eight columns.
			Expression ret = assignedOrResponsibleStaff
				.Join (openProjects)
				.Restrict (Fields.ResponsibleStaffKey == assignedOrResponsibleStaffkeyField
					| Expression.Exists (Entities.ScheduleItemAssignment
							.Prefix (string.Empty, "scheduleItemAssignment")
							.Restrict (new FieldReference ("scheduleItemAssignment" + Fields.ScheduleItemKey.Name) == Fields.ScheduleItemKey
							           & new FieldReference ("scheduleItemAssignment" + Fields.StaffKey.Name) == assignedOrResponsibleStaffkeyField))
				)
				.Rename (assignedOrResponsibleStaffkeyField, Fields.StaffKey)
				.Rename (assignedOrResponsibleStaffLastNameField, Fields.LastName)
				.Rename (Fields.EngagementClientKey, Fields.ClientKey)
				.Join (MobileCsDataSource.ActiveClientsBase ()
					.Rename (Fields.Description, galsaVelscritpionField)
					.DropAllBut (galsaVelscritpionField, Fields.ClientKey), Fields.ClientKey)
				.DropAllBut (
					Fields.ProjectNumber,
					ProjectName,
					galsaVelscritpionField,
					projectTrackingDescriptionField,
					Fields.CurrentDueDate,
					Fields.StaffKey,
					Fields.LastName,
					Fields.ClientKey
				)
				.Union (
					Entities.ScheduleItem
						.DropAllBut (Fields.ScheduleItemKey, Fields.ClientKey)
						.Join (MobileCsDataSource.ActiveClientsBase ()
							.Rename (Fields.Description, galsaVelscritpionField)
							.DropAllBut (Fields.ClientKey, galsaVelscritpionField), Fields.ClientKey)
						.Join (Entities.Project
								.Restrict (Fields.IsOpen == true
									& Fields.ResponsibleStaffKey.IsNull ()
									& Fields.AssignedStaffKey.IsNull ())
								.Rename (Fields.TrackingDescriptionDescription, projectTrackingDescriptionField)
								.Rename (Fields.Description, ProjectName),
							Fields.ScheduleItemKey)
						.Extend (Fields.StaffKey, System.DBNull.Value)
						.Extend (Fields.LastName, System.DBNull.Value)
						.DropAllBut (
							Fields.ProjectNumber,
							ProjectName,
							galsaVelscritpionField,
							projectTrackingDescriptionField,
							Fields.CurrentDueDate,
							Fields.StaffKey,
							Fields.LastName,
							Fields.ClientKey
						)
		);

			// Sorted by due date first, with project number breaking ties between projects due on
			// the same date.
			return new MobileCsTableQuery (
				"OpenProjectListItems",
				ret,
				new OrderingListElement[] { Fields.CurrentDueDate, Fields.ProjectNumber }
			);
		}

		/// <summary>
		/// Same columns as OpenProjectListItems minus the staff columns: one row per open project,
		/// with no staff filter.
		/// </summary>
		public static MobileCsTableQuery ClientOpenProjectListItems ()
		{
			FieldReference projectTrackingDescriptionField = new FieldReference ("tracking_description");
			FieldReference galsaVelscritpionField = new FieldReference ("galsavelscription");

			Expression openProjects = Entities.Project
				.Restrict (Fields.IsOpen == true)
				.Rename (Fields.TrackingDescriptionDescription, projectTrackingDescriptionField)
				.Rename (Fields.Description, ProjectName)
				;
			// Schedule items are first reduced to their key and client so the client join and the
			// project join each match on a single column.
			Expression ret = Entities.ScheduleItem
				.DropAllBut (Fields.ScheduleItemKey, Fields.ClientKey)
				.Join (MobileCsDataSource.ActiveClientsBase ()
					.Rename (Fields.Description, galsaVelscritpionField)
					.DropAllBut (Fields.ClientKey, galsaVelscritpionField), Fields.ClientKey)
				.Join (openProjects, Fields.ScheduleItemKey)
				.DropAllBut (
					Fields.ProjectNumber,
					ProjectName,
					galsaVelscritpionField,
					projectTrackingDescriptionField,
					Fields.CurrentDueDate,
					Fields.ClientKey
				);

			return new MobileCsTableQuery (
				"ClientOpenProjectListItems",
				ret,
				new OrderingListElement[] { Fields.CurrentDueDate, Fields.ProjectNumber }
			);
		}

		/// <summary>
		/// Only the project number of each project from CurrentlyOpenProjects, in ascending order.
		/// </summary>
		internal static MobileCsTableQuery OpenProjectNumbers ()
		{
			return new MobileCsTableQuery (
				"OpenProjectNumbers",
				CurrentlyOpenProjects ().DropAllBut (Fields.ProjectNumber),
				new OrderingListElement[] { Fields.ProjectNumber }
				);
		}

		/// <summary>
		/// Detail rows for currently open projects, each with a count of the tasks that point to
		/// it.
		/// </summary>
		internal static MobileCsTableQuery OpenProjects ()
		{
			FieldReference trackingDescriptionField = new FieldReference ("tracking_description");
			FieldReference taskCountField = new FieldReference ("task_count");
			// Temporary name for the task's ProjectKey, so the subquery's key is not confused with
			// the outer project's ProjectKey in the comparison below.
			FieldReference subProjectKeyField = new ("_temp_column_");

			// The task count is a correlated scalar subquery per project row, and Coalesce turns a
			// null scalar into 0 so the column is always a number.
			Expression ret = CurrentlyOpenProjects ()
				.Rename (Fields.TrackingDescriptionDescription, trackingDescriptionField)
				.Extend (taskCountField,
					Expression.Coalesce (
					Entities.Task
					.Rename (Fields.ProjectKey, subProjectKeyField) //avoid ambiguous subquery
					.Restrict (subProjectKeyField == Fields.ProjectKey)
					.SummarizeBy (taskCountField.DefinedAs (Expression.Count ()))
					.Scalar (), 0)
				)
				.DropAllBut (
					Fields.ProjectNumber,
					ProjectName,
					Fields.AssignedStaffStaffId,
					Fields.AssignedStaffDescription,
					Fields.ResponsibleStaffDescription,
					Fields.ReceivedDate,
					trackingDescriptionField,
					Fields.PriorityDescription,
					Fields.CurrentDueDate,
					Fields.TargetStartDate,
					Fields.TargetCompleteDate,
					taskCountField
				);
			
			return new MobileCsTableQuery (
				"OpenProjects",
				ret,
				new OrderingListElement[] { Fields.ProjectNumber }
			);
		}

		internal static MobileCsTableQuery OpenProjectTasks ()
		{
			FieldReference trackingDescriptionField = new FieldReference ("tracking_description");

			// Joining on ProjectKey keeps only tasks whose project passes CurrentlyOpenProjects
			// and brings in its ProjectName; ordered by target completion date, then task number.
			return new MobileCsTableQuery (
				"OpenProjectTasks",
				Entities.Task
					.Join (CurrentlyOpenProjects ()
						.DropAllBut (Fields.ProjectKey, ProjectName)
						, Fields.ProjectKey)
					.Rename (Fields.StaffStaffId, Fields.StaffId)
					.Rename (Fields.ProjectProjectNumber, Fields.ProjectNumber)
					.Rename (Fields.TrackingDescriptionDescription, trackingDescriptionField)
					.DropAllBut (
								Fields.TaskNumber,
								Fields.ProjectNumber,
								Fields.ActivityDescription,
								Fields.StaffKey,
								Fields.StaffId,
								Fields.TargetStartDate,
								Fields.TargetCompleteDate,
								trackingDescriptionField,
								Fields.GalsaVelscription,
						ProjectName),
				new OrderingListElement[] { Fields.TargetCompleteDate, Fields.TaskNumber }
				);
		}

		/// <summary>
		/// Projects joined to their schedule item, taking the schedule item's description as
		/// ProjectName and excluding the MustFinishByEod and MeetingDoNotDisturb tracking
		/// descriptions; it has no IsOpen restriction.
		/// </summary>
		public static Expression CurrentlyOpenProjects ()
		{
			return Entities.Project
				.Join (Entities.ScheduleItem
					.Rename (Fields.Description, ProjectName)
					.DropAllBut (Fields.ScheduleItemKey, ProjectName)
					,
					Fields.ScheduleItemKey
				)
				.Restrict (!Fields.TrackingDescriptionKey.In (
					Enumerations.TrackingDescription.MustFinishByEod,
					Enumerations.TrackingDescription.MeetingDoNotDisturb
				))
				;
		}

		/// <summary>
		/// Counts the open projects each staff member is responsible for or assigned to. Example:
		/// responsible for project A and assigned to project B gives 2, while being both
		/// responsible for and assigned to A gives 1, because each staff-project pair is one row.
		/// Staff with no such project do not appear at all, because the count is taken after the
		/// restriction.
		/// </summary>
		public static Expression AssignedOrResponsibleProjectCount ()
		{
			FieldReference projectScheduleItemKey = new ("project" + Fields.ScheduleItemKey.Name);
			FieldReference projectResponsibleStaffKey = new ("project" + Fields.ResponsibleStaffKey.Name);
			FieldReference staffKeyPref = new ("staff" + Fields.StaffKey.Name);
			FieldReference projectCountField = new ("project_count");

			// Joining on an empty field list pairs every staff key with every open project, and
			// the prefixes keep the two sides' column names apart.
			Expression ret =
				Entities.Staff.Prefix (string.Empty, "staff")
					.DropAllBut (staffKeyPref)
						.Join (Entities.Project.Restrict (Fields.IsOpen == true)
								.Prefix (string.Empty, "project")
								.DropAllBut (projectScheduleItemKey, projectResponsibleStaffKey),
							System.Array.Empty<FieldReference> ())
						.Restrict (projectResponsibleStaffKey == staffKeyPref
									| Expression.Exists (Entities.ScheduleItemAssignment
											.Restrict (Fields.ScheduleItemKey == projectScheduleItemKey
											           & Fields.StaffKey == staffKeyPref))
						)
						.SummarizeBy (new[] { staffKeyPref },
							projectCountField.DefinedAs (Expression.Count ())
						)
						.DropAllBut (staffKeyPref, projectCountField)
						.Rename (staffKeyPref, Fields.StaffKey)
				;

			return ret;
		}
	}
}
