namespace TelveTro.Practice.Infolets
{
	using System.Diagnostics.CodeAnalysis;

	using TelveTro.Common;
	using TelveTro.PracticeSchema;

	using TelveTro.Practice.Controls.Grid;
	using TelveTro.Practice.Presentation.Setup.ScheduleItems;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using TelveTro.PracticeSchema.TableModules.Models;

	using Infragistics.Win;
	using Infragistics.Win.UltraWinGrid;

	using JetBrains.Annotations;

	using static TelveTro.PracticeSchema.Fields;


	/// <summary>
	/// Column names for schedule item tables; the string constants are fixed names, and the read
	/// only fields take their names from schema field definitions.
	/// </summary>
	public static class ScheduleItemsDataConstants 
	{
		/// <summary>
		/// The name of the data table
		/// </summary>
		public const string TableName = "ScheduleItemData";

		/// <summary>
		/// The description of the item
		/// </summary>
		public const string ItemDescription = "ItemDescription";

		/// <summary>
		/// The list of people assigned to the activity or appointment
		/// </summary>
		public const string AssignedStaffList = "AssignedStaffList";

		/// <summary>
		/// The start date/time of the schedule item
		/// </summary>
		public const string StartDateUtc = "StartDateUtc";

		/// <summary>
		/// The local time for the start time of the schedule item
		/// </summary>
		public const string StartDateLocal = "StartDateLocal";

		/// <summary>
		/// The complete date/time of the schedule item
		/// </summary>
		public const string CompleteDateUtc = "CompleteDateUtc";

		/// <summary>
		/// The local time for the complete time of the schedule item
		/// </summary>
		public const string CompleteDateLocal = "CompleteDateLocal";

		/// <summary>
		/// The PrioritySort column for sorting on schedule item priorities when displayed in the grid
		/// </summary>
		public const string PrioritySort = "PrioritySort";

		/// <summary>
		/// The TrackingDescription column for layered table layout
		/// </summary>
		public const string TrackingDescription = "TrackingDescription";

		/// <summary>
		/// The name of the column containing the schedule item key
		/// </summary>
		public static readonly string ScheduleItemKey = ScheduleItemEntity.ScheduleItemKey.ColumnName;

		/// <summary>
		/// The name of the column containing the schedule item type key
		/// </summary>
		public static readonly string ScheduleItemTypeKey = Fields.ScheduleItemTypeKey.Name;

		/// <summary>
		/// The name of the column containing client info
		/// </summary>
		public static readonly string GalsaVelscription = Fields.GalsaVelscription.Name;

		/// <summary>
		/// The name of the column containing ClientId info
		/// </summary>
		public static readonly string ClientId = Fields.ClientId.Name;

		/// <summary>
		/// The name of the column containing ClientKey info
		/// </summary>
		public static readonly string ClientKey = Fields.ClientKey.Name;

		/// <summary>
		/// The name of the column containing the all day event flag
		/// </summary>
		public static readonly string IsAllDayEvent = Fields.IsAllDayEvent.Name;

		/// <summary>
		/// The note text for the client note schedule item
		/// </summary>
		public static readonly string Note = ScheduleItemNote.Name;

		/// <summary>
		/// activity id column
		/// </summary>
		public static readonly string ActivityId = Fields.ActivityId.Name;

		/// <summary>
		/// activity description column
		/// </summary>
		public static readonly string ActivityDescription = Fields.ActivityDescription.Name;

		/// <summary>
		/// engagement Id column
		/// </summary>
		public static readonly string EngagementId = Fields.EngagementId.Name;

		/// <summary>
		/// EngagementDescription column
		/// </summary>
		public static readonly string EngagementDescription = Fields.EngagementDescription.Name;

		/// <summary>
		/// ScheduleItemAssignmentActiveRank column
		/// </summary>
		public static readonly string ScheduleItemAssignmentActiveRank = Fields.ScheduleItemAssignmentActiveRank.Name;

		/// <summary>
		/// RemainingHours column
		/// </summary>
		public static readonly string RemainingHours = Fields.RemainingHours.Name;
	}
}
