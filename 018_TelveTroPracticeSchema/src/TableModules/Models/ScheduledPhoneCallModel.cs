/*
 * Wraps one Schedule_Item row as a scheduled phone call and exposes its status and two contact
 * keys as typed properties that read and write that row. Create allocates keys and adds a schedule
 * item row and a matching assignment row to the caller's DataSet. It then binds a new model to the
 * schedule item row and fills in a half-hour slot with status Scheduled. FillSchema builds a
 * DataSet from the base schema, adds the series table and two staff text columns, then adds
 * relations. The indexer and Error report errors from the bound DataRow, using PropertyToColumn to
 * turn property names into columns.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Glossary;
using TelveTro.Common;
using TelveTro.Common.Settings;
using JetBrains.Annotations;
using System.Data;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    #region Mapped class

    /// <summary>
    /// This is a generic representation of a phone call scheduled item that can either match the
    /// row of a ScheduleItem record (for easy data binding), or is fairly declarative for use in other
    /// applications.
    /// </summary>
    public class ScheduledPhoneCallModel : ScheduleItemGroupModel
    {
        /// <summary>
        /// Each constant spells the name of a property below, and PropertyToColumn switches on
        /// them. Renaming a property without changing its constant makes the indexer skip that
        /// property's column errors and fall back to the base class.
        /// </summary>
        public const string ScheduledPhoneCallStatusKeyPropertyName = "ScheduledPhoneCallStatusKey";
        public const string WithContactKeyPropertyName = "WithContactKey";
        public const string OfContactKeyPropertyName = "OfContactKey";

        /// <summary>
        /// No row is bound here; Create assigns DataSourceRow in its object initializer right after
        /// this constructor runs.
        /// </summary>
        public ScheduledPhoneCallModel(ICommonDataService dataService)
        {
            RegisterForFieldChanges = true;
            MapFromAttributes = true;
            DataService = dataService;
        }

        /// <summary>
        /// Creates an instance of the model based on the service, assigned Staff Key.
        /// </summary>
        [NotNull]
        public static ScheduledPhoneCallModel Create([NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet, int assignedStaffKey)
        {
            // The one allocated key goes into both the schedule item row and the assignment row,
            // which is what links the two rows.
            var scheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
            // The end time is 30 minutes after this start, which matches the BudgetedHours of 0.5
            // set below.
            var startTime = DateTime.Now.NextHalfHour();

            // The DataSet must already hold both tables. DataTableCollection returns null for a
            // missing name, so NewRow would then throw a NullReferenceException.
            var scheduleItemRow = dataSet.Tables[ScheduleItemEntity._TableName].NewRow();
            scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
            scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int)Enumerations.ScheduleItemType.ScheduledPhoneCall;
            // The row is in the table before the model is built, so the setters in the initializer
            // below write into a row that already belongs to the DataSet.
            dataSet.Tables[ScheduleItemEntity._TableName].Rows.Add(scheduleItemRow);

            var scheduleItemAssignmentRow = dataSet.Tables[ScheduleItemAssignmentEntity._TableName].NewRow();
            scheduleItemAssignmentRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = scheduleItemKey;
            scheduleItemAssignmentRow[ScheduleItemAssignmentEntity.StaffKey] = assignedStaffKey;
            scheduleItemAssignmentRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
            dataSet.Tables[ScheduleItemAssignmentEntity._TableName].Rows.Add(scheduleItemAssignmentRow);

            // DataSourceRow is listed first in the initializer, so the setters after it write into
            // the new row. The status setter writes Scheduled only if that differs from the value
            // the row already holds.
            return new ScheduledPhoneCallModel(dataService)
            {
                DataSourceRow = scheduleItemRow,
                TargetStartDateLocal = startTime,
                TargetCompleteDateExclusiveLocal = startTime.AddMinutes(30),
                BudgetedHours = 0.5m,
                ScheduledPhoneCallStatusKey = (int)ScheduledPhoneCallStatus.Scheduled,
            };
        }

        [FieldPropertyMapping(ScheduleItemEntity.ScheduledPhoneCallStatusKeyName)]
        public int ScheduledPhoneCallStatusKey
        {
            get
            {
                return GetValue_Int(ScheduleItemEntity.ScheduledPhoneCallStatusKey);
            }

            set
            {
                // The comparison reads the current row value, so setting the same status again
                // writes nothing and leaves IsOpen alone.
                if (ScheduledPhoneCallStatusKey != value)
                {
                    SetValue_Int(ScheduleItemEntity.ScheduledPhoneCallStatusKey, value);

                    // Every status except Completed marks the item open. For example, setting
                    // Completed gives false, and going back to Scheduled gives true.
                    ScheduleItemModel.IsOpen = value != (int)ScheduledPhoneCallStatus.Completed;
                }
            }
        }

        [FieldPropertyMapping(ScheduleItemEntity.WithContactKeyName)]
        public int? WithContactKey
        {
            get
            {
                return GetValue_NullableInt(ScheduleItemEntity.WithContactKey);
            }

            set
            {
                SetValue_NullableInt(ScheduleItemEntity.WithContactKey, value);
            }
        }

        [FieldPropertyMapping(ScheduleItemEntity.OfContactKeyName)]
        public int? OfContactKey
        {
            get
            {
                return GetValue_NullableInt(ScheduleItemEntity.OfContactKey);
            }

            set
            {
                SetValue_NullableInt(ScheduleItemEntity.OfContactKey, value);
            }
        }

        #region Base class overrides

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }

            set
            {
                // Both tables must be in the DataSet that owns the row. A null value, or a row
                // whose table has no DataSet, throws a NullReferenceException here instead.
                var tableNames = new[]
                {
                    ScheduleItemEntity._TableName,
                    ScheduleItemAssignmentEntity._TableName,
                };
                foreach (var tableName in tableNames)
                {
                    if (value.Table.DataSet.Tables[tableName] == null)
                    {
                        // The exception is thrown before the base row is replaced, so a failed
                        // assignment leaves the previously bound row in place.
                        throw new InvalidOperationException(StringFormatter.Format("This model requires the {0} table to be present in the DataSourceRow's DataSet.", tableName));
                    }
                }

                base.DataSourceRow = value;
            }
        }

        #region Error reporting

        /// <summary>
        /// Only the three mapped properties read column errors from this row, and only when their
        /// column exists. Unmapped names return an empty string from PropertyToColumn and go to the
        /// base indexer.
        /// </summary>
        public override string this[string propertyName]
        {
            get
            {
                var row = DataSourceRow;
                var fieldName = PropertyToColumn(propertyName);
                if (fieldName.Length > 0 && row.Table.Columns.Contains(fieldName))
                {
                    return row.GetColumnError(fieldName);
                }

                return base[propertyName];
            }
        }

        public override string Error
        {
            get
            {
                // DataRow.RowError is an empty string when no error is set, so in that case the
                // base class error is returned instead.
                var result = DataSourceRow.RowError;
                if (result.Length <= 0)
                {
                    result = base.Error;
                }

                return result;
            }
        }
        #endregion

        #endregion

        #region FillSchema
        /// <summary>
        /// Gets a new dataset with columns and structures populated for all necessary tables.
        /// </summary>
        public static DataSet FillSchema(ICommonDataService dataService)
        {
            var culture = dataService.LanguageProvider.Language;
            var glossaryTerms = dataService.GetGlossaryTerms();
            // The singular glossary term for staff becomes the caption of the staff description
            // column added below.
            var staffCaption = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;

            var result = FillBaseSchema(culture, glossaryTerms);

            // Adding the following to allow schedule item plugin to update the entry correctly
            ScheduleItemSeriesEntity
                .Instance
                .FillSchema(result, false);

            #region Schedule_Item table
            // This variable holds the Schedule_Item DataTable itself, not a row.
            var scheduleItemRow = result.Tables[ScheduleItemEntity._TableName];
            // The empty-string default keeps new rows from holding DBNull in the StaffId column.
            scheduleItemRow
                .Columns
                .Add(Fields.StaffId.Name, typeof(string))
                .DefaultValue = string.Empty;
			var staffDescription = scheduleItemRow
				.Columns
				.Add(Fields.StaffDescription.Name, typeof(string));
	        staffDescription.Caption = staffCaption;
	        staffDescription.DefaultValue = string.Empty;
            #endregion

            // Relations are added last, after the series table and both extra columns are in the
            // DataSet.
            EntityTools.AddRelations(dataService, result);

            return result;
        }
        #endregion

        /// <summary>
        /// Only the three phone-call properties map to columns here. Every other name yields an
        /// empty string, which the indexer treats as "no column".
        /// </summary>
        private static string PropertyToColumn(string property)
        {
            switch (property)
            {
                case ScheduledPhoneCallStatusKeyPropertyName:
                    return ScheduleItemEntity.ScheduledPhoneCallStatusKey;

                case WithContactKeyPropertyName:
                    return ScheduleItemEntity.WithContactKey;

                case OfContactKeyPropertyName:
                    return ScheduleItemEntity.OfContactKey;

                default:
                    return string.Empty;
            }
        }
    }
    #endregion // Mapped Class
}
