/*
 * Wraps one schedule item row held in a DataSet and exposes its fields for binding through an
 * inner ScheduleItemModel. Setting DataSourceRow looks up the row by its key, builds the inner
 * model over it, and pairs the inner model's property names with the same names on this model
 * through AddSubPropertyMap. Most properties pass straight through to the inner model. The
 * reminder properties work out the reminder time from the target start date. Static helpers copy
 * one item with its related rows between DataSets, build or complete the schema, and record row or
 * column errors; IDataErrorInfo reads those errors back through PropertyToColumn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	public abstract class ScheduleItemGroupModel : ModelBaseWithNotification, IAssignmentModel, System.ComponentModel.IDataErrorInfo
	{
		#region Member Variables

		/// <summary>
		/// Property names shared by PropertyToColumn and the BindData mappings, so a bound property
		/// name finds both its change notification and its column error.
		/// </summary>
		public const string TargetStartDateUtcPropertyName = "TargetStartDateUtc";
		public const string TargetCompleteDateUtcPropertyName = "TargetCompleteDateUtc";
		public const string ScheduleItemNotePropertyName = "ScheduleItemNote";
		public const string ScheduleItemKeyPropertyName = "ScheduleItemKey";
		public const string ScheduleItemDescriptionPropertyName = "ScheduleItemDescription";
		public const string StaffKeyPropertyName = "StaffKey";
		public const string StaffIDPropertyName = "StaffID";
		public const string StaffDescriptionPropertyName = "StaffDescription";
		public const string IsAllDayEventPropertyName = "IsAllDayEvent";
		public const string StaffQualificationsFilterDescriptionPropertyName = "StaffQualificationsFilterDescription";
		public const string StaffQualificationsFilterKeyPropertyName = "StaffQualificationsFilterKey";
		public const string ReminderDateUtcPropertyName = "ReminderDateUtc";
		public const string ReminderDateLocalPropertyName = "ReminderDateLocal";
		public const string ReminderDurationPropertyName = "ReminderDuration";
		public const string ReminderPropertyName = "Reminder";
		public const string TargetStartDateLocalPropertyName = "TargetStartDateLocal";
		public const string TargetCompleteDateExclusiveLocalPropertyName = "TargetCompleteDateExclusiveLocal";

		/// <summary>
		/// Created in BindData and released in Dispose. It is null until DataSourceRow is set, so
		/// every pass-through property needs that assignment first.
		/// </summary>
		ScheduleItemModel _scheduleItemModel;

		#endregion

		public override DataRow DataSourceRow
		{
			set
			{
				// The base row is assigned before binding. The key cast to int throws if the key
				// column holds DBNull, and the row must belong to a table inside a DataSet.
				base.DataSourceRow = value;
				BindData(value.Table.DataSet, (int)value[ScheduleItemEntity.ScheduleItemKey]);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				if (_scheduleItemModel != null)
				{
					_scheduleItemModel.Dispose();
					_scheduleItemModel = null;
				}
			}
		}

		#region Methods

		[PublicAPI]
		public static void MergeScheduleItems(DataSet sourceDataSet, object scheduleItemKey, DataSet destinationDataSet)
		{
			// One filter on ScheduleItemKey is reused for the item, assignment and entry tables,
			// so each of those tables must have a ScheduleItemKey column.
			string filter = string.Format(
				new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemEntity.ScheduleItemKey, scheduleItemKey
			);

			DataRow[] scheduleItems = sourceDataSet.Tables[ScheduleItemEntity._TableName].Select(filter);
			// With no matching item, the method returns before touching the destination, so no
			// series, assignment or entry rows are copied either.
			if (scheduleItems.Length < 1)
			{
				return;
			}

			// Single throws if more than one item row matches the key.
			int? seriesKey = scheduleItems.Single().Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey);

			DataTable seriesTable = sourceDataSet.Tables[ScheduleItemSeriesEntity._TableName];
			// The series row is merged only when the source has a series table and the item's
			// series key is not null. Standalone items skip this step.
			if (seriesTable != null && seriesKey.HasValue)
			{
				string seriesFilter = string.Format(
					new DataSetExpressionFormatter(),
					"{0:@} = {1}",
					ScheduleItemSeriesEntity.ScheduleItemSeriesKey,
					seriesKey
				);

				DataRow[] seriesRows = seriesTable.Select(seriesFilter);
				destinationDataSet.Merge(seriesRows);
			}

			// Only the series and entry tables are treated as optional. The assignment table must
			// exist in the source.
			DataRow[] scheduleItemAssignments = sourceDataSet.Tables[ScheduleItemAssignmentEntity._TableName].Select(filter);

			// The item rows are merged before their assignment rows, with the series row, if any,
			// already merged above.
			destinationDataSet.Merge(scheduleItems);
			destinationDataSet.Merge(scheduleItemAssignments);

			DataTable scheduleEntryTable = sourceDataSet.Tables[ScheduleEntryEntity._TableName];
			if (scheduleEntryTable != null)
			{
				DataRow[] scheduleEntryRows = scheduleEntryTable.Select(filter);
				// An empty selection is skipped, so no merge call is made.
				if (scheduleEntryRows.Length > 0)
				{
					destinationDataSet.Merge(scheduleEntryRows);
				}
			}
		}

		[PublicAPI]
		public static DataSet FillBaseSchema(CultureInfo languageInfo, GlossaryTerms glossaryTerms)
		{
			// The invariant locale keeps filter and sort comparisons on this schema independent of
			// the user's culture.
			DataSet scheduleSchema = new DataSet { Locale = CultureInfo.InvariantCulture };
			ScheduleItemEntity scheduleItemEntity = ScheduleItemEntity.Instance;
			ScheduleItemAssignmentEntity scheduleItemAssignmentEntity = ScheduleItemAssignmentEntity.Instance;
			scheduleItemEntity.FillSchema(scheduleSchema, false);
			scheduleItemAssignmentEntity.FillSchema(scheduleSchema, false);
			ScheduleEntryEntity.Instance.FillSchema(scheduleSchema, false);
			// Captions are set for the item and assignment tables only; the entry table keeps its
			// default captions.
			EntityExtensions.SetCaptions(languageInfo, glossaryTerms, scheduleSchema, scheduleItemEntity);
			EntityExtensions.SetCaptions(languageInfo, glossaryTerms, scheduleSchema, scheduleItemAssignmentEntity);
			return scheduleSchema;
		}

		public static void FillMissingSchema(DataSet schema)
		{
			// Each table is added only if it is absent, so calling this again on a completed
			// schema changes nothing.
			if (!schema.Tables.Contains(ScheduleItemEntity._TableName))
			{
				ScheduleItemEntity.Instance.FillSchema(schema, false);
			}
			if (!schema.Tables.Contains(ScheduleItemAssignmentEntity._TableName))
			{
				ScheduleItemAssignmentEntity.Instance.FillSchema(schema, false);
			}
			if (!schema.Tables.Contains(ScheduleEntryEntity._TableName))
			{
				ScheduleEntryEntity.Instance.FillSchema(schema, false);
			}
		}

		/// <summary>
		/// A null row is ignored. propertyName is used directly as a column name, and an empty name
		/// targets the row error instead.
		/// </summary>
		public static void WriteError(DataRow dataRow, string propertyName, string errorMessage)
		{
			if (dataRow is not null)
			{
				if (propertyName == string.Empty)
				{
					dataRow.RowError = errorMessage;
				}
				else
				{
					dataRow.SetColumnError(propertyName, errorMessage);
				}

				DataColumn[] columnsInError = dataRow.GetColumnsInError();
				// If the row error is still empty while some column has an error, the first
				// column's error is copied up, so Error reports it. Example:
				// SetColumnError("Description", "Required") on a row with no row error leaves
				// RowError set to "Required".
				if (dataRow.RowError.Length == 0 && columnsInError.Length > 0)
				{
					dataRow.RowError = dataRow.GetColumnError(columnsInError[0]);
				}
			}
		}
			
		/// <summary>
		/// DataRowCollection.Remove drops the row from its table without marking it Deleted, unlike
		/// DeleteRecord below.
		/// </summary>
		[PublicAPI]
		public virtual void RemoveModelData()
		{
			if (_scheduleItemModel != null)
			{
				_scheduleItemModel.DataSourceRow.Table.Rows.Remove(_scheduleItemModel.DataSourceRow);
			}
		}

		#endregion

		[PublicAPI]
		[System.ComponentModel.Bindable(System.ComponentModel.BindableSupport.Yes), System.ComponentModel.Browsable(false)]
		public ScheduleItemModel ScheduleItemModel => _scheduleItemModel;
		public virtual ScheduleItemType ScheduleItemType
		{
			[PublicAPI] get => _scheduleItemModel.ScheduleItemType;
			set => _scheduleItemModel.ScheduleItemType = value;
		}
		public virtual int ScheduleItemKey
		{
			[PublicAPI] get => this._scheduleItemModel.ScheduleItemKey;
			set => this._scheduleItemModel.ScheduleItemKey = value;
		}
		public const string ActivityKeyPropertyName = "ActivityKey";
		public const string ClientKeyPropertyName = "ClientKey";
		public const string EngagementKeyPropertyName = "EngagementKey";
		public const string TrackingDescriptionKeyPropertyName = "TrackingDescriptionKey";
		public virtual bool IsAllDayEvent
		{
			[PublicAPI] get => _scheduleItemModel.IsAllDayEvent;
			set => _scheduleItemModel.IsAllDayEvent = value;
		}
		public virtual DateTime? TargetStartDateUtc
		{
			[PublicAPI]get => _scheduleItemModel.TargetStartDateUtc;
			set => _scheduleItemModel.TargetStartDateUtc = value;
		}

		/// <summary>
		/// The setter keeps the gap between reminder and start unchanged. Example: start 10:00 UTC
		/// with reminder 09:45 gives a 15-minute span; moving the start to 14:00 moves the reminder
		/// to 13:45. The span is read before the start is written, because it depends on the old
		/// start. If either value was missing, the reminder is left as it was.
		/// </summary>
		public virtual DateTime? TargetStartDateLocal
		{
			[PublicAPI]
			get => _scheduleItemModel.TargetStartDateLocal;
			set
			{
				TimeSpan? originalReminderSpan = null;
				if (ReminderDateUtc.HasValue && _scheduleItemModel.TargetStartDateUtc.HasValue)
				{
					originalReminderSpan = _scheduleItemModel.TargetStartDateUtc.Value.Subtract(ReminderDateUtc.Value);
				}
				_scheduleItemModel.TargetStartDateLocal = value;
				if (originalReminderSpan.HasValue && _scheduleItemModel.TargetStartDateUtc.HasValue)
				{
					ReminderDateUtc = _scheduleItemModel.TargetStartDateUtc.Value.Subtract(originalReminderSpan.Value);
				}
			}
		}
		

		public virtual DateTime? TargetCompleteDateUtc
		{
			[PublicAPI]get => _scheduleItemModel.TargetCompleteDateUtc;
			set => _scheduleItemModel.TargetCompleteDateUtc = value;
		}
		public virtual DateTime? TargetCompleteDateExclusiveLocal
		{
			[PublicAPI]get => _scheduleItemModel.TargetCompleteDateExclusiveLocal;
			set => _scheduleItemModel.TargetCompleteDateExclusiveLocal = value;
		}

		public virtual decimal BudgetedHours
		{
			[PublicAPI]get => _scheduleItemModel.BudgetedHours;
			set => _scheduleItemModel.BudgetedHours = value;
		}

		public virtual StaffAssignmentMethod StaffAssignmentMethod
		{
			[PublicAPI]get => _scheduleItemModel.StaffAssignmentMethod;

			set => _scheduleItemModel.StaffAssignmentMethod = value;
		}

		public virtual string StaffAssignmentMethodDescription
		{
			[PublicAPI]get => _scheduleItemModel.StaffAssignmentMethodDescription;
		}

		public virtual bool IsAssignedStaffMethod
		{
			[PublicAPI]get => _scheduleItemModel.IsAssignedStaffMethod;
			set => _scheduleItemModel.IsAssignedStaffMethod = value;
		}

		public virtual bool IsWorkQueueMethod
		{
			[PublicAPI]get => _scheduleItemModel.IsWorkQueueMethod;
			set => _scheduleItemModel.IsWorkQueueMethod = value;
		}

		public virtual string ScheduleItemNote
		{
			[PublicAPI]get => _scheduleItemModel.ScheduleItemNote;
			set => _scheduleItemModel.ScheduleItemNote = value;
		}


		public virtual string Description
		{
			[PublicAPI]get => _scheduleItemModel.Description;
			set => _scheduleItemModel.Description = value;
		}

		public virtual int PriorityKey
		{
			[PublicAPI]get => _scheduleItemModel.PriorityKey;
			set => _scheduleItemModel.PriorityKey = value;
		}

		public virtual ModelList<ScheduleItemAssignmentModel> StaffAssignments => _scheduleItemModel.StaffAssignments;

		/// <summary>
		/// The getter returns the staff key of the first assignment flagged primary, or null if
		/// none is. The setter rewrites the flag on every assignment: null clears them all, and if
		/// two assignments share the key, both become primary.
		/// </summary>
		public int? PrimaryStaffAssignmentKey
		{
			[PublicAPI]get
			{
				ScheduleItemAssignmentModel staff = StaffAssignments.FirstOrDefault(model => model.IsPrimaryAssignment);
				if (staff != null)
				{
					return staff.StaffKey;
				}
				return null;
			}
			set
			{
				foreach (ScheduleItemAssignmentModel staffModel in StaffAssignments)
				{
					staffModel.IsPrimaryAssignment =
						value != null && staffModel.StaffKey == value.Value;
				}
			}
		}

		public virtual int? StaffQualificationsFilterKey
		{
			[PublicAPI]get => ScheduleItemModel.StaffQualificationsFilterKey;
			set => ScheduleItemModel.StaffQualificationsFilterKey = value;
		}

		public virtual int? ActivityKey
		{
			[PublicAPI]get => ScheduleItemModel.ActivityKey;
			set => ScheduleItemModel.ActivityKey = value;
		}

		public virtual int? ClientKey
		{
			[PublicAPI]get => ScheduleItemModel.ClientKey;
			set => ScheduleItemModel.ClientKey = value;
		}

		public virtual int? EngagementKey
		{
			[PublicAPI]get => ScheduleItemModel.EngagementKey;
			set => ScheduleItemModel.EngagementKey = value;
		}

		public virtual int? TrackingDescriptionKey
		{
			[PublicAPI]get => ScheduleItemModel.TrackingDescriptionKey;
			set => ScheduleItemModel.TrackingDescriptionKey = value;
		}

		public virtual int? ScheduleItemSeriesKey
		{
			[PublicAPI]get => _scheduleItemModel.ScheduleItemSeriesKey;
			set => _scheduleItemModel.ScheduleItemSeriesKey = value;
		}

		#region IDataErrorInfo Members

		/// <summary>
		/// Unknown property names map to an empty column name and return an empty string, as do
		/// names whose column is absent from the table.
		/// </summary>
		public virtual string this[string propertyName]
		{
			get
			{
				DataRow dataRow = _scheduleItemModel.DataSourceRow;
				string column = PropertyToColumn(propertyName);
				if (column.Length > 0 && dataRow.Table.Columns.Contains(column))
				{
					return dataRow.GetColumnError(column);
				}
				return string.Empty;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override string Error
		{
			get
			{
				string error = ScheduleItemModel.DataSourceRow.RowError;

				if (string.IsNullOrEmpty(error))
				{
					error = base.Error;
				}
				return error;
			}
		}

		#endregion

		[PublicAPI]
		public bool Reminder
		{
			get => ScheduleItemModel.ReminderDateUtc != null;
			set
			{
				if (value == false)
				{
					ScheduleItemModel.ReminderDateUtc = null;
				}
				if (value == true)
				{
					if (_scheduleItemModel.TargetStartDateLocal != null)
					{
						// Milestones, meetings and holidays get a reminder at 08:00 local time on
						// the start date. Any other type gets one 15 minutes before the start, set
						// through ReminderDuration.
						if (_scheduleItemModel.ScheduleItemType == ScheduleItemType.Milestone ||
						    _scheduleItemModel.ScheduleItemType == ScheduleItemType.Meeting ||
						    _scheduleItemModel.ScheduleItemType == ScheduleItemType.Holiday
						)
						{
							ReminderDateLocal = _scheduleItemModel.TargetStartDateLocal.Value.Date.AddHours(8);
						}
						else
						{
							ReminderDuration = new TimeSpan(0, 15, 0).Ticks;
						}
					}
				}
			}
		}
		[PublicAPI]
		public long ReminderDuration
		{
			get
			{
				if (_scheduleItemModel.TargetStartDateUtc.HasValue && _scheduleItemModel.ReminderDateUtc.HasValue)
				{
					return (_scheduleItemModel.TargetStartDateUtc.Value.Subtract(_scheduleItemModel.ReminderDateUtc.Value)).Ticks;
				}
				return 0;
			}
			set
			{
				// Without a target start, the given duration is ignored and the reminder is set to
				// midnight local time today.
				if (_scheduleItemModel.TargetStartDateUtc.HasValue)
				{
					ReminderDateUtc = _scheduleItemModel.TargetStartDateUtc.Value.Subtract(new TimeSpan(value));
				}
				else
				{
					ReminderDateLocal = DateTime.Today;
				}
			}
		}

		public DateTime? ReminderDateUtc
		{
			[PublicAPI]get => _scheduleItemModel.ReminderDateUtc;
			set => ScheduleItemModel.ReminderDateUtc = value;
		}

		/// <summary>
		/// Values are converted from and to UTC. DateTime.ToUniversalTime treats an
		/// Unspecified-kind value as local time.
		/// </summary>
		public DateTime? ReminderDateLocal
		{
			[PublicAPI]get => ReminderDateUtc?.ToLocalTime();
			set
			{
				if (value.HasValue)
				{
					ReminderDateUtc = value.Value.ToUniversalTime();
				}
				else
				{
					ReminderDateUtc = null;
				}
			}
		}

		[PublicAPI]
		public string StaffQualificationsFilterDescription
		{
			get => ScheduleItemModel.StaffQualificationsFilterDescription;
			set => ScheduleItemModel.StaffQualificationsFilterDescription = value;
		}

		/// <summary>
		/// Several properties share one column. For example, Reminder, ReminderDuration and
		/// ReminderDateUtc all report errors from the ReminderDateUtc column, and the local date
		/// properties use their UTC columns. ReminderDateLocal is not listed, so it reports no
		/// error.
		/// </summary>
		static string PropertyToColumn(string property)
		{
			switch (property)
			{
				case "ScheduleItemType":
					return ScheduleItemEntity.ScheduleItemTypeKey;
				case TargetStartDateLocalPropertyName:
				case TargetStartDateUtcPropertyName:
					return ScheduleItemEntity.TargetStartDateUtc;
				case TargetCompleteDateExclusiveLocalPropertyName:
				case TargetCompleteDateUtcPropertyName:
					return ScheduleItemEntity.TargetCompleteDateExclusiveUtc;
				case IsAllDayEventPropertyName:
					return ScheduleItemEntity.IsAllDayEvent;
				case "BudgetedHours":
					return ScheduleItemEntity.BudgetedHours;
				case "IsAssignedStaffMethod":
				case "IsWorkQueueMethod":
				case "StaffAssignmentMethod":
					return ScheduleItemEntity.StaffAssignmentMethodKey;
				case ScheduleItemNotePropertyName:
					return ScheduleItemEntity.ScheduleItemNote;
				case "Description":
					return ScheduleItemEntity.Description;
				case "PriorityKey":
					return ScheduleItemEntity.PriorityKey;
				case "ScheduleItemSeriesKey":
					return ScheduleItemEntity.ScheduleItemSeriesKey;
				case ActivityKeyPropertyName:
					return ScheduleItemEntity.ActivityKey;
				case ClientKeyPropertyName:
					return ScheduleItemEntity.ClientKey;
				case EngagementKeyPropertyName:
					return ScheduleItemEntity.EngagementKey;
				case TrackingDescriptionKeyPropertyName:
					return ScheduleItemEntity.TrackingDescriptionKey;
				case ReminderPropertyName:
				case ReminderDurationPropertyName:
				case ReminderDateUtcPropertyName:
					return ScheduleItemEntity.ReminderDateUtc;
				case StaffQualificationsFilterKeyPropertyName:
					return ScheduleItemEntity.StaffQualificationsFilterKey;
			}
			return string.Empty;
		}

		/// <summary>
		/// FindRow locates the row by key. A missing row throws instead of leaving this model
		/// half-bound.
		/// </summary>
		void BindData(DataSet sourceDataSet, int scheduleItemKey)
		{
			DataRow scheduleItem = TelveTro.Common.DataSetTools.FindRow(sourceDataSet, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey, scheduleItemKey);
			if (scheduleItem == null)
			{
				throw new InvalidOperationException(StringFormatter.Format("This model must have one matching {0} row.", ScheduleItemEntity._TableName));
			}
			// The inner model is bound to the same row object, so writes through either model
			// change the same data.
			_scheduleItemModel = new ScheduleItemModel(DataService)
			{
				DataSourceRow = scheduleItem,
				RegisterForFieldChanges = true,
				MapFromAttributes = true
			};

			// Each call pairs an inner property name with the same name on this model. The
			// reminder mapping covers only ReminderDateUtc, not the derived reminder properties.
			AddSubPropertyMap(_scheduleItemModel, TargetCompleteDateUtcPropertyName, TargetCompleteDateUtcPropertyName);
			AddSubPropertyMap(_scheduleItemModel, TargetCompleteDateExclusiveLocalPropertyName, TargetCompleteDateExclusiveLocalPropertyName);
			AddSubPropertyMap(_scheduleItemModel, TargetStartDateUtcPropertyName, TargetStartDateUtcPropertyName);
			AddSubPropertyMap(_scheduleItemModel, TargetStartDateLocalPropertyName, TargetStartDateLocalPropertyName);
			AddSubPropertyMap(_scheduleItemModel, "ScheduleItemType", "ScheduleItemType");
			AddSubPropertyMap(_scheduleItemModel, IsAllDayEventPropertyName, IsAllDayEventPropertyName);
			AddSubPropertyMap(_scheduleItemModel, "BudgetedHours", "BudgetedHours");
			AddSubPropertyMap(_scheduleItemModel, "StaffAssignmentMethod", "StaffAssignmentMethod");
			AddSubPropertyMap(_scheduleItemModel, ScheduleItemNotePropertyName, ScheduleItemNotePropertyName);
			AddSubPropertyMap(_scheduleItemModel, "Description", "Description");
			AddSubPropertyMap(_scheduleItemModel, "PriorityKey", "PriorityKey");
			AddSubPropertyMap(_scheduleItemModel, "IsAssignedStaffMethod", "IsAssignedStaffMethod");
			AddSubPropertyMap(_scheduleItemModel, "IsWorkQueueMethod", "IsWorkQueueMethod");
			AddSubPropertyMap(_scheduleItemModel, "StaffAssignment", "StaffAssignment");
			AddSubPropertyMap(_scheduleItemModel, "ScheduleItemSeriesKey", "ScheduleItemSeriesKey");
			AddSubPropertyMap(_scheduleItemModel, ActivityKeyPropertyName, ActivityKeyPropertyName);
			AddSubPropertyMap(_scheduleItemModel, ClientKeyPropertyName, ClientKeyPropertyName);
			AddSubPropertyMap(_scheduleItemModel, EngagementKeyPropertyName, EngagementKeyPropertyName);
			AddSubPropertyMap(_scheduleItemModel, TrackingDescriptionKeyPropertyName, TrackingDescriptionKeyPropertyName);
			AddSubPropertyMap(_scheduleItemModel, ReminderDateUtcPropertyName, ReminderDateUtcPropertyName);
		}

		/// <summary>
		/// The inner model's record is deleted first, and then the base record. The result reported
		/// is the base result.
		/// </summary>
		[PublicAPI]
		public override bool DeleteRecord()
		{
			_scheduleItemModel?.DeleteRecord();
			return base.DeleteRecord();
		}
	}
}
