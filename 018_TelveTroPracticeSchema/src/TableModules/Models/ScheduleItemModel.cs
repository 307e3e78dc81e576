/*
 * Wraps one schedule item row: each property reads or writes a field of the row through the base
 * class's typed accessors, keyed by ScheduleItemEntity field names. Dates are stored in UTC, with
 * the complete date held as an exclusive bound. Local and inclusive views are derived from it
 * through ToLocal, ToUtc and ScheduleItemDateInfo, and all of these depend on the current
 * IsAllDayEvent flag. Staff assignments are loaded lazily from the sibling
 * "Schedule_Item_Assignment" table in the same DataSet. They are kept in step with that table
 * through its row events until RefreshStaffAssignments or Dispose detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public class ScheduleItemModel : ModelBaseWithNotification
	{
		#region Private Fields

	    /// <summary>
	    /// Cached assignment models for this item; null until StaffAssignments is first read, and
	    /// reset to null by RefreshStaffAssignments.
	    /// </summary>
	    private ModelList<ScheduleItemAssignmentModel> _scheduleItemAssignments;
		/// <summary>
		/// The table whose RowChanged and RowDeleted events were subscribed, kept so the handler
		/// can be removed from the same table later.
		/// </summary>
		private DataTable _scheduleItemAssignmentTable;
		/// <summary>
		/// Budgeted hours assigned whenever the item is switched to an all-day event.
		/// </summary>
		private const int DefaultBudgetedHours = 8;

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// No row is assigned here; StaffAssignments and AddStaffAssignment dereference
		/// DataSourceRow, so it must be set before they are used.
		/// </summary>
		public ScheduleItemModel(ICommonDataService dataService)
		{
			RegisterForFieldChanges = true;
			MapFromAttributes = true;
			DataService = dataService;
		}

		#endregion Public Constructors

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disposes the cached assignment models and detaches table_RowChanged; without
				// this the assignment table's events would keep referencing this model.
				RefreshStaffAssignments();
			}

			base.Dispose(disposing);
		}

		#endregion Protected Methods

		#region Public Properties

		[FieldPropertyMapping("schedule_item_KEY")]
		public int ScheduleItemKey
		{
			get { return GetValue_Int(ScheduleItemEntity.ScheduleItemKey); }
			set { SetValue_Int(ScheduleItemEntity.ScheduleItemKey, value); }
		}

		public const string ScheduleItemTypePropertyName = "ScheduleItemType";
		[FieldPropertyMapping("schedule_item_series_KEY")]
		public int? ScheduleItemSeriesKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.ScheduleItemSeriesKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.ScheduleItemSeriesKey, value); }
		}

		public const string ScheduleItemSeriesKeyPropertyName = "ScheduleItemSeriesKey";

		[FieldPropertyMapping("activity_KEY")]
		public int? ActivityKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.ActivityKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.ActivityKey, value); }
		}

		public const string ActivityKeyPropertyName = "ActivityKey";

		[FieldPropertyMapping("client_KEY")]
		public int? ClientKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.ClientKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.ClientKey, value); }
		}

		public const string ClientKeyPropertyName = "ClientKey";

		[FieldPropertyMapping("engagement_KEY")]
		public int? EngagementKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.EngagementKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.EngagementKey, value); }
		}

		public const string EngagementKeyPropertyName = "EngagementKey";

		[FieldPropertyMapping("tracking_description_KEY")]
		public int? TrackingDescriptionKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.TrackingDescriptionKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.TrackingDescriptionKey, value); }
		}

		public const string TrackingDescriptionKeyPropertyName = "TrackingDescriptionKey";

		[FieldPropertyMapping("reminder_date_utc")]
		public DateTime? ReminderDateUtc
		{
			get { return GetValue_NullableDateTime(ScheduleItemEntity.ReminderDateUtc); }
			set { SetValue_NullableDateTime(ScheduleItemEntity.ReminderDateUtc, value); }
		}

		public const string ReminderDateUtcKeyPropertyName = "ReminderDateUtc";

		[FieldPropertyMapping("schedule_item_type_KEY")]
		public ScheduleItemType ScheduleItemType
		{
			// ScheduleItemType.General is passed to the accessor as the fallback enum value.
			get { return GetValue_Enum(ScheduleItemEntity.ScheduleItemTypeKey, ScheduleItemType.General); }
			set { SetValue_Enum(ScheduleItemEntity.ScheduleItemTypeKey, value); }
		}

		[FieldPropertyMapping("is_all_day_event")]
		public bool IsAllDayEvent
		{
			get { return GetValue_Bool(ScheduleItemEntity.IsAllDayEvent); }
			set
			{
				// Returning early keeps an unchanged flag from rewriting the dates and recomputing
				// budgeted hours.
				if (IsAllDayEvent == value)
				{
					return;
				}

				// The local dates are read before the flag changes, because ToLocal converts
				// differently for all-day items; reading them afterwards would apply the new mode
				// to the old stored values.
				var targetStartDate = TargetStartDateLocal;
				var targetCompleteDateExclusive = TargetCompleteDateExclusiveLocal;

				if (value)
				{
					// truncate to date
					if (targetStartDate.HasValue)
					{
						targetStartDate = targetStartDate.Value.Date;
					}

					// date -> exclusive
					if (targetCompleteDateExclusive.HasValue)
					{
						// Example: an end of 14:30 on the 5th truncates to the 5th at 00:00, which
						// differs, so it becomes the 6th at 00:00; an end already at midnight on
						// the 6th stays the 6th.
						var date = targetCompleteDateExclusive.Value.Date;

						// If the time is already 00:00:00, use it.
						if (date != targetCompleteDateExclusive.Value)
						{
							// If the time is unspecified, increment the date.
							date = date.AddDays(1);
						}

						// Safety check: are the dates inverted? (If the start and end are midnight, it's possible.)
						if (targetStartDate != null && date <= targetStartDate.Value)
						{
							// Example: a start and end both at midnight on the 5th give an end of
							// the 6th, so the all-day range covers one whole day.
							date = targetStartDate.Value.AddDays(1);
						}

						targetCompleteDateExclusive = date;
					}
				}

				// The flag is stored before the dates are written back, so ToUtc uses the new mode
				// (date truncation for all-day, a time zone conversion otherwise).
				SetValue_Bool(ScheduleItemEntity.IsAllDayEvent, value);

				TargetStartDateLocal = targetStartDate;
				TargetCompleteDateExclusiveLocal = targetCompleteDateExclusive;

				if (value)
				{
					// When all-day is turned off, CalculateBudgetedHours instead derives the hours
					// from the restored start and end times.
					BudgetedHours = DefaultBudgetedHours;
				}
				else
				{
					CalculateBudgetedHours();
				}
			}
		}

		public const string IsAllDayEventPropertyName = "IsAllDayEvent";

		[FieldPropertyMapping("target_start_date_utc"), UsedImplicitly]
		public DateTime? TargetStartDateUtc
		{
			get
			{
				// SpecifyKind only stamps the Utc kind on the stored value; the clock value itself
				// is not shifted.
				DateTime? targetStartDateUtc = GetValue_NullableDateTime(ScheduleItemEntity.TargetStartDateUtc);
				return targetStartDateUtc == null
				       	? (DateTime?) null
				       	: DateTime.SpecifyKind(targetStartDateUtc.Value, DateTimeKind.Utc);
			}
			set { SetValue_NullableDateTime(ScheduleItemEntity.TargetStartDateUtc, value); }
		}

		public const string TargetStartDateUtcPropertyName = "TargetStartDateUtc";

		/// <summary>
		/// The local representation of TargetStartDateUtc.
		/// </summary>
		[FieldPropertyMapping("target_start_date_utc"), UsedImplicitly]
		public DateTime? TargetStartDateLocal
		{
			get
			{
				var value = TargetStartDateUtc;
				var result = ToLocal(value);

				DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);

				return result;
			}
			set
			{
				// Callers must pass a Local-kind value; it is converted with ToUtc, so an all-day
				// item keeps only its date.
				DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);
				TargetStartDateUtc = ToUtc(value);
			}
		}

		/// <summary>
		/// This is the local view of the inclusive complete date; TargetCompleteDateExclusiveLocal
		/// below is the local view of the stored exclusive bound.
		/// </summary>
		[FieldPropertyMapping("target_complete_date_utc"), UsedImplicitly]
		public DateTime? TargetCompleteDateLocal
		{
			get
			{
				var value = TargetCompleteDateUtc;
				var result = ToLocal(value);

				DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);

				return result;
			}
			set
			{
				DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);
				TargetCompleteDateUtc = ToUtc(value);
			}
		}

		[FieldPropertyMapping("target_complete_date_utc"), UsedImplicitly]
		public DateTime? TargetCompleteDateExclusiveLocal
		{
			get
			{
				var value = TargetCompleteDateExclusiveUtc;
				var result = ToLocal(value);

				DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);

				return result;
			}
			set
			{
				DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);
				TargetCompleteDateExclusiveUtc = ToUtc(value);
			}
		}

		public const string TargetCompleteDateUtcPropertyName = "TargetCompleteDateUtc";

		/// <summary>
		/// The UTC representation of the inclusive complete date (for all-day events, it's midnight of the date).
		/// </summary>
		[FieldPropertyMapping("target_complete_date_utc"), UsedImplicitly]
		public DateTime? TargetCompleteDateUtc
		{
			// The conversion depends on IsAllDayEvent at the moment of the call, so the same
			// stored value can read differently after the flag changes.
			get
			{
				// The stored value is exclusive, so we need to convert it to an inclusive value.
				return ScheduleItemDateInfo.ToInclusive(TargetCompleteDateExclusiveUtc, IsAllDayEvent);
			}
			set
			{
				// The given value is inclusive, so we need to convert it to an exclusive value.
				TargetCompleteDateExclusiveUtc = ScheduleItemDateInfo.ToExclusive(value, IsAllDayEvent);
			}
		}

		/// <summary>
		/// The exclusive UTC value of the target date.
		/// </summary>
		[FieldPropertyMapping("target_complete_date_utc"), UsedImplicitly]
		public DateTime? TargetCompleteDateExclusiveUtc
		{
			get
			{
				DateTime? targetStartDateUtc = GetValue_NullableDateTime(ScheduleItemEntity.TargetCompleteDateExclusiveUtc);
				return targetStartDateUtc == null
				       	? (DateTime?) null
				       	: DateTimeTools.ChangeKind(targetStartDateUtc.Value, DateTimeKind.Utc);
			}
			set
			{
				// The raw exclusive value is stored first, because the inclusive value below is
				// recomputed by reading it back through the getter.
				SetValue_NullableDateTime(ScheduleItemEntity.TargetCompleteDateExclusiveUtc, value);

				// Make sure the inclusive value also is updated.
				var @field = ScheduleItemEntity.TargetCompleteDateUtc;

				// Only set if it is *not* a view value.
				if (DataSourceRow != null && DataSourceRow.Table.Columns.Contains(@field))
				{
					// Rows from tables without the inclusive column, such as view results, skip
					// this write.
					SetValue_NullableDateTime(@field,
					                          ScheduleItemDateInfo.ToInclusive(TargetCompleteDateExclusiveUtc, IsAllDayEvent));
				}

				// RandomSequence and SequenceHead items keep their own due date. Every other type
				// copies a non-null exclusive complete date into CurrentDueDateExclusiveUtc; a
				// null value leaves the due date unchanged.
				switch (ScheduleItemType)
				{
					case ScheduleItemType.RandomSequence:
					case ScheduleItemType.SequenceHead:
						break;
					default:
						if (value != null)
						{
							CurrentDueDateExclusiveUtc = value.Value;
						}
						break;
				}
			}
		}

		[FieldPropertyMapping("budgeted_hours")]
		public decimal BudgetedHours
		{
			get { return GetValue_Decimal(ScheduleItemEntity.BudgetedHours); }
			set { SetValue_Decimal(ScheduleItemEntity.BudgetedHours, value); }
		}

		public const string BudgetedHoursPropertyName = "BudgetedHours";

		public virtual int? StaffQualificationsFilterKey
		{
			get { return GetValue_NullableInt(ScheduleItemEntity.StaffQualificationsFilterKey); }
			set { SetValue_NullableInt(ScheduleItemEntity.StaffQualificationsFilterKey, value); }
		}

		public const string StaffQualificationsFilterKeyPropertyName = "StaffQualificationsFilterKey";

		public virtual string StaffQualificationsFilterDescription
		{
			get { return GetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription); }
			set { SetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription, value); }
		}

		public const string StaffQualificationsFilterDescriptionPropertyName = "StaffQualificationsFilterDescription";

		[FieldPropertyMapping("staff_assignment_method_KEY")]
		public StaffAssignmentMethod StaffAssignmentMethod
		{
			get
			{
				return GetValue_Enum(ScheduleItemEntity.StaffAssignmentMethodKey,
									 StaffAssignmentMethod.ProjectAssignedStaff);
			}
			set
			{
				// The new method is stored before any assignments are removed.
				SetValue_Enum(ScheduleItemEntity.StaffAssignmentMethodKey, value);

				if (value == StaffAssignmentMethod.WorkQueue)
				{
					// Reading StaffAssignments loads the list if needed. The loop ends only if
					// each DeleteRecord call makes the entry leave the list, which
					// table_RowChanged does when the row-delete event arrives.
					while (StaffAssignments.Count != 0)
					{
						StaffAssignments[0].DeleteRecord();
					}
				}
			}
		}

		public const string StaffAssignmentMethodPropertyName = "StaffAssignmentMethod";

		[FieldPropertyMapping("staff_assignment_method__description")]
		public string StaffAssignmentMethodDescription
		{
			get
			{
				// Takes the enum's description in the current language, then passes it through the
				// glossary translation.
				return DataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(DataService.LanguageProvider.Language, StaffAssignmentMethod), null, null);
			}
		}

		public const string StaffAssignmentMethodDescriptionPropertyName = "StaffAssignmentMethodDescription";

		[FieldPropertyMapping("staff_assignment_method_KEY")]
		public bool IsAssignedStaffMethod
		{
			// Only ProjectAssignedStaff reads as true; any other stored method reads as false.
			get { return StaffAssignmentMethod == StaffAssignmentMethod.ProjectAssignedStaff; }
			set
			{
				// True selects ProjectAssignedStaff; false selects WorkQueue, and that setter
				// deletes every staff assignment.
				if (IsAssignedStaffMethod != value)
				{
					if (value)
					{
						StaffAssignmentMethod = StaffAssignmentMethod.ProjectAssignedStaff;
					}
					else
					{
						StaffAssignmentMethod = StaffAssignmentMethod.WorkQueue;
					}
				}
			}
		}

		[FieldPropertyMapping("is_open")]
		public bool IsOpen
		{
			get { return GetValue_Bool(ScheduleItemEntity.IsOpen); }
			set { SetValue_Bool(ScheduleItemEntity.IsOpen, value); }
		}

		[FieldPropertyMapping("staff_assignment_method_KEY")]
		public bool IsWorkQueueMethod
		{
			// The exact negation of IsAssignedStaffMethod, so every method other than
			// ProjectAssignedStaff counts as work queue, and setting true selects WorkQueue.
			get { return IsAssignedStaffMethod == false; }
			set { IsAssignedStaffMethod = value == false; }
		}

		public const string IsAssignedStaffMethodPropertyName = "IsAssignedStaffMethod";
		public const string IsWorkQueueMethodPropertyName = "IsWorkQueueMethod";

		[FieldPropertyMapping("schedule_item_note")]
		public string ScheduleItemNote
		{
			get { return GetValue_String(ScheduleItemEntity.ScheduleItemNote); }
			set { SetValue_String(ScheduleItemEntity.ScheduleItemNote, value); }
		}

		public const string ScheduleItemNotePropertyName = "ScheduleItemNote";

		[FieldPropertyMapping("current_due_date_exclusive_utc")]
		public DateTime CurrentDueDateExclusiveUtc
		{
			get
			{
				return DateTimeTools.ChangeKind(GetValue_DateTime(ScheduleItemEntity.CurrentDueDateExclusiveUtc),
								   DateTimeKind.Utc);
			}
			set
			{
				SetValue_DateTime(ScheduleItemEntity.CurrentDueDateExclusiveUtc, value);

				// Make sure the inclusive value also is updated.
				var @field = ScheduleItemEntity.CurrentDueDateUtc;

				// Only set if it is *not* a view value.
				if (DataSourceRow != null && DataSourceRow.Table.Columns.Contains(@field))
				{
					// ToInclusive returns a nullable value, and .Value is taken because the due
					// date itself is non-nullable.
					var inclusiveDate = ScheduleItemDateInfo.ToInclusive(value, IsAllDayEvent);
					SetValue_DateTime(@field, inclusiveDate.Value);
				}
			}
		}

		[FieldPropertyMapping("current_due_date_exclusive_utc")]
		public DateTime CurrentDueDateExclusiveLocal
		{
			get
			{
				var value = CurrentDueDateExclusiveUtc;
				// The due date is non-nullable, so ToLocal returns a value here and .Value is
				// taken directly.
				var result = ToLocal(value).Value;

				DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);

				return result;
			}
			set
			{
				DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);
				CurrentDueDateExclusiveUtc = ToUtc(value).Value;
			}
		}

		[FieldPropertyMapping("description")]
		public string Description
		{
			get { return GetValue_String(ScheduleItemEntity.Description); }
			set { SetValue_String(ScheduleItemEntity.Description, value); }
		}

		public const string DescriptionPropertyName = "Description";

		[FieldPropertyMapping("priority_KEY")]
		public int PriorityKey
		{
			get { return GetValue_Int(ScheduleItemEntity.PriorityKey); }
			set { SetValue_Int(ScheduleItemEntity.PriorityKey, value); }
		}

		public const string PriorityKeyPropertyName = "PriorityKey";

		#endregion Public Properties

		#region Staff Assignment Properties

		public ModelList<ScheduleItemAssignmentModel> StaffAssignments
		{
			get
			{
				if (_scheduleItemAssignments == null)
				{
                    // Builds the list on first access: the filter selects assignment rows whose
                    // schedule item key equals this item's key, so key 42 loads only rows with key
                    // 42.
                    var table = DataSourceRow.Table.DataSet.Tables["Schedule_Item_Assignment"];
				    var rows = table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.ScheduleItemKey, ScheduleItemKey));
                    _scheduleItemAssignmentTable = table;
					_scheduleItemAssignments = new ModelList<ScheduleItemAssignmentModel>();

					foreach (var row in rows)
					{
						_scheduleItemAssignments.Add(
							new ScheduleItemAssignmentModel
								{
									DataSourceRow = row,
									DataService = DataService
								});
					}

					// Subscribed once per load so that rows added or deleted later are mirrored
					// into the cached list; RefreshStaffAssignments removes both handlers.
					table.RowDeleted += table_RowChanged;
					table.RowChanged += table_RowChanged;
				}

				return _scheduleItemAssignments;
			}
		}

		/// <summary>
		/// Disposes and drops the cached models and unsubscribes from the table; the next
		/// StaffAssignments read reloads the list from the table.
		/// </summary>
		public void RefreshStaffAssignments()
		{
			if (_scheduleItemAssignments != null)
			{
				foreach (var assignment in _scheduleItemAssignments)
				{
					assignment.Dispose();
				}
			}

			_scheduleItemAssignments = null;

			var table = _scheduleItemAssignmentTable;
			if (table != null)
			{
				table.RowDeleted -= table_RowChanged;
				table.RowChanged -= table_RowChanged;
			}

			_scheduleItemAssignmentTable = null;
		}

		public ScheduleItemAssignmentModel AddStaffAssignment(int staffKey)
		{
			// The new row's key comes from DataService.AllocateUniqueIdentifier, and its item key
			// is copied from this model.
			var table = DataSourceRow.Table.DataSet.Tables["Schedule_Item_Assignment"];

			var row = table.NewRow();
			var model = new ScheduleItemAssignmentModel
			{
				DataSourceRow = row,
				DataService = DataService,
				ScheduleItemAssignmentKey = DataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance),
				ScheduleItemKey = ScheduleItemKey,
				StaffKey = staffKey
			};
			// EndEdit is called after the model's setters have filled the row, and before the row
			// is added to the table.
			row.EndEdit();

			// Adding the row raises RowChanged with Add. If the list is loaded, table_RowChanged
			// wraps the row in a new model, so the model returned here is a separate instance from
			// the one in StaffAssignments.
			table.Rows.Add(row);

			return model;
		}

		#endregion Staff Assignment Properties

		#region Public Methods

		public ScheduleItemResolvedDates ResolveDates(DateTime nowLocal)
		{
			// Passes the stored UTC dates and the open state as evaluated at nowLocal by IsOpenAt.
			return ScheduleItemDateInfo.ResolveDates(TargetStartDateUtc, TargetCompleteDateExclusiveUtc,
			                                         CurrentDueDateExclusiveUtc, IsAllDayEvent, IsOpenAt(nowLocal),
			                                         nowLocal);
		}

		public bool ValidateTargetDates()
		{
			// On failure, writes an error to the row using the captions of the start column and
			// the inclusive complete column, then returns false.
			if (!ValidateDates())
			{
				ScheduleItemGroupModel.WriteError(DataSourceRow
					, string.Empty
					, PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(DataService.LanguageProvider.Language).Format(new[]
					{
						DataSourceRow.Table.Columns[(string)ScheduleItemEntity.TargetStartDateUtc].Caption,
						DataSourceRow.Table.Columns[(string)ScheduleItemEntity.TargetCompleteDateUtc].Caption
					}));

				return false;
			}

			return true;
		}

		/// <summary>
		/// Used to check if a schedule item has overlapping items.  This method will go to the server.
		/// </summary>
		public bool CheckIfItemsOverlapEachOther()
		{
			// Returns false without querying when the assignments were never loaded, or when
			// either target date is missing.
			if (_scheduleItemAssignments != null)
			{

				if (TargetStartDateLocal == null || TargetCompleteDateLocal == null)
				{
					return false;
				}
				// Collects one staff key per loaded assignment for the In filter.
				var staffKeys = new Expression[_scheduleItemAssignments.Count];

				var x = 0;
				foreach (var scheduleItemAssignment in _scheduleItemAssignments)
				{
					staffKeys[x++] = scheduleItemAssignment.StaffKey;
				}

				var assignedStaffKeysFilter = Fields.StaffKey.In(staffKeys);

				// Only Staff, Client, Engagement and Activity items are counted as possible
				// overlaps.
				var scheduleItemFeasibleTypes =
					Fields.ScheduleItemTypeKey.In(new Expression[]
					                              {(int) ScheduleItemType.Staff,
					                               (int) ScheduleItemType.Client,
					                               (int) ScheduleItemType.Engagement,
					                               (int) ScheduleItemType.Activity});

				var now = DateTime.Now;
				// The range variable named nowLocal holds this item's start and inclusive complete
				// date, not the current time.
				var nowLocal = new DateTimeRange(TargetStartDateLocal.Value, TargetCompleteDateLocal.Value);

				// Finds items in the range that share any of these staff, excluding this item, of
				// the feasible types and open now.
				var query =
				    Entities.ScheduleItemWithinRange(now, nowLocal)
				        .Join(
				            Entities.ScheduleItemAssignment.Restrict(assignedStaffKeysFilter).DropAllBut(Fields.ScheduleItemKey,
				                                                                                         Fields.StaffKey),
				            Fields.ScheduleItemKey).Restrict(
				                Fields.ScheduleItemKey != ScheduleItemKey & scheduleItemFeasibleTypes & Fields.IsOpenNow == true);

				var table = DataService.QueryTable("Schedule_Item", query);

				// A null result or no rows both mean there is no overlap.
				return table != null && table.Rows.Count > 0;
			}

			return false;
		}
		#endregion Public Methods

		#region Internal Methods

		/// <summary>
		/// Gets whether the item is still open at the indicated time.
		/// </summary>
		/// <param name="nowLocal">The time.</param>
		/// <returns>True if still open at the given time; otherwise, false.</returns>
		internal bool IsOpenAt(DateTime nowLocal)
		{
			// nowLocal must be Local kind so it is comparable to TargetCompleteDateExclusiveLocal.
			DateTimeTools.RequireDateTimeKind(nowLocal, DateTimeKind.Local);

			var scheduleItemType = ScheduleItemType;
			var isOpen = IsOpen;
			if (isOpen && scheduleItemType.IsAutoClose())
			{
				// For auto-close types, the item is open only while the exclusive end is later
				// than nowLocal; a null end makes the lifted comparison false, so the item reads
				// as closed. Example: end the 6th at 00:00, now the 5th at 23:00, so it is open.
				isOpen = TargetCompleteDateExclusiveLocal > nowLocal;
			}

			return isOpen;
		}

		#endregion Internal Methods

		#region Private Methods

		private void table_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Only added rows belonging to this item's key are wrapped; rows of other items are
			// ignored.
			if (e.Action == DataRowAction.Add)
			{
				if (ScheduleItemKey.Equals(e.Row[(string)ScheduleItemAssignmentEntity.ScheduleItemKey]))
				{
					_scheduleItemAssignments.Add(
						new ScheduleItemAssignmentModel
						{
							DataSourceRow = e.Row,
							DataService = DataService
						});
				}
			}

			if (e.Action == DataRowAction.Delete)
			{
				// Iterates a snapshot because the list is modified inside the loop; the match is
				// by row reference.
				foreach (var assignment in _scheduleItemAssignments.ToArray())
				{
					if (ReferenceEquals(assignment.DataSourceRow, e.Row))
					{
						_scheduleItemAssignments.Remove(assignment);
						break;
					}
				}
			}

			// Raised with the name "StaffAssignment" for every event from the table, including
			// changes to other items' rows.
			OnPropertyChanged("StaffAssignment");
		}

		/// <summary>
		/// All-day values are truncated to their date and labelled Local without a time zone shift;
		/// other values are converted with ToLocalTime.
		/// </summary>
		private DateTime? ToLocal(DateTime? utc)
		{
			if (utc == null)
			{
				return null;
			}

			if (IsAllDayEvent)
			{
				return DateTimeTools.TruncateToDate(utc.Value, DateTimeKind.Local);
			}
			else
			{
				return utc.Value.ToLocalTime();
			}
		}

		/// <summary>
		/// Mirrors ToLocal: all-day values keep only their date, labelled Utc; other values are
		/// converted with ToUniversalTime.
		/// </summary>
		private DateTime? ToUtc(DateTime? local)
		{
			if (local == null)
			{
				return null;
			}

			if (IsAllDayEvent)
			{
				return DateTimeTools.TruncateToDate(local.Value, DateTimeKind.Utc);
			}
			else
			{
				return local.Value.ToUniversalTime();
			}
		}

		public void CalculateBudgetedHours()
		{
			// All day event: do not set.
			if (IsAllDayEvent)
			{
				return;
			}

			// We need both end points to calculate the budgeted hours.
			if (TargetCompleteDateExclusiveUtc == null)
			{
				return;
			}

			if (TargetStartDateUtc == null)
			{
				return;
			}

			// We do not set if the length is more than one day.
			var timeSpanDiff = TargetCompleteDateExclusiveUtc.Value - TargetStartDateUtc.Value;
			// A span of exactly 24 hours has Days equal to 1 and is skipped; negative spans have
			// negative Days and pass through.
			if (timeSpanDiff.Days >= 1)
			{
				return;
			}

			// Round to nearest hundredth (.##) rather than thousandth (.###)
			if (timeSpanDiff.Ticks > 0)
			{
				// Example: 09:00 to 13:20 gives 4.333… hours, which rounds to 4.33.
				BudgetedHours = (decimal) Math.Round(timeSpanDiff.TotalHours, 2, MidpointRounding.AwayFromZero);
			}
			else
			{
                // 0 or negative
				BudgetedHours = 0.0m;
			}
		}
		/// <summary>
		/// Compares the start with the exclusive complete date; equal dates, and a missing date on
		/// either side, both pass.
		/// </summary>
		private bool ValidateDates()
		{
			if (TargetStartDateUtc != null && TargetCompleteDateExclusiveUtc != null)
			{
				if (TargetStartDateUtc.Value.CompareTo(TargetCompleteDateExclusiveUtc.Value) > 0)
				{
					return false;
				}
			}

			return true;
		}
		#endregion Private Methods
	}
}
