/*
 * Builds and wraps meeting and to-do schedule items whose Schedule_Item table carries six extra
 * text columns for client, activity and engagement details. FillSchema must first produce a
 * DataSet that has those columns. The DataSourceRow setter rejects a row whose DataSet lacks
 * Schedule_Item, Schedule_Item_Assignment or any of the six columns. CreateMeeting and CreateToDo
 * add a new open row with a freshly allocated key and then fill in default dates through the
 * model. The column-error indexer maps each text property to the key column it describes.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using static TelveTro.PracticeSchema.Enumerations.EnumerationExtensions;
using static TelveTro.Common.StringFormatter;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ToDoModel : ScheduleItemGroupModel
    {
        [NotNull]
        public static ToDoModel CreateMeeting([NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet)
        {
            // The table is looked up by name and must already exist, as FillSchema sets up.
            DataTable scheduleItemTable = dataSet.Tables["Schedule_Item"];

            int scheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

            DataRow dataRow = scheduleItemTable.NewRow();
            dataRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
            dataRow[ScheduleItemEntity.ScheduleItemTypeKey] = ScheduleItemType.Meeting;
            dataRow[ScheduleItemEntity.IsOpen] = true;
            // The row is completed and added to the table before the model is built, so the
            // model's setters write into a row that already belongs to the DataSet.
            dataRow.EndEdit();

            scheduleItemTable.Rows.Add(dataRow);

            // The meeting starts at the time NextHalfHour gives for the current local time and
            // runs 30 minutes, which matches its 0.5 budgeted hours.
            DateTime now = DateTime.Now.NextHalfHour();

            // DataSourceRow is assigned first in the initializer. Its setter checks the schema,
            // and the properties after it write through that row.
            return new ToDoModel(dataService)
            {
                DataSourceRow = dataRow,
                IsAllDayEvent = false,
                TargetStartDateLocal = now,
                TargetCompleteDateExclusiveLocal = now.AddMinutes(30),
                BudgetedHours = 0.5m
            };
        }

        /// <summary>
        /// Each pair gives a property name and a Schedule_Item column. The column is the one
        /// FillSchema adds and the matching string property reads and writes. The property names
        /// must equal the property declarations so that PropertyToColumn can match them.
        /// </summary>
        public const string GalsaVelscriptionPropertyName = "GalsaVelscription";
        public const string GalsaVelscriptionFieldName = "galsavelscription";
        public const string ClientIdPropertyName = "ClientId";
        public const string ClientIdFieldName = "client_id";
        public const string ActivityDescriptionPropertyName = "ActivityDescription";
        public const string ActivityDescriptionFieldName = "activity_description";
        public const string ActivityIdPropertyName = "ActivityId";
        public const string ActivityIdFieldName = "activity_id";
        public const string EngagementDescriptionPropertyName = "EngagementDescription";
        public const string EngagementDescriptionFieldName = "Engagement_description";
        public const string EngagementIdPropertyName = "EngagementId";
        public const string EngagementIdFieldName = "engagement_id";

        [NotNull]
        public static ToDoModel CreateToDo([NotNull] ICommonDataService dataService, [NotNull] DataSet dataSet)
        {
            DataTable scheduleItemTable = dataSet.Tables["Schedule_Item"];

            int scheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

            DataRow dataRow = scheduleItemTable.NewRow();
            dataRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
            dataRow[ScheduleItemEntity.ScheduleItemTypeKey] = ScheduleItemType.ToDo;
            dataRow[ScheduleItemEntity.IsOpen] = true;
            dataRow.EndEdit();

            scheduleItemTable.Rows.Add(dataRow);

            // A to-do defaults to an all-day item covering today, with an exclusive end at the
            // next midnight, and it starts in the NotStarted tracking state.
            DateTime today = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Local);

            return new ToDoModel(dataService)
            {
                DataSourceRow = dataRow,
                IsAllDayEvent = true,
                TrackingDescriptionKey = (int)Enumerations.TrackingDescription.NotStarted,
                TargetStartDateLocal = today,
                TargetCompleteDateExclusiveLocal = today.AddDays(1)
            };
        }

        public ToDoModel(ICommonDataService dataService)
        {
            RegisterForFieldChanges = true;
            MapFromAttributes = true;
            DataService = dataService;
        }

        [FieldPropertyMapping(GalsaVelscriptionFieldName)]
        public string GalsaVelscription
        {
            // The text columns live on the schedule item row. A DBNull cell makes Field<string>
            // return null, which reads here as an empty string.
            get => ScheduleItemModel.DataSourceRow.Field<string>(GalsaVelscriptionFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[GalsaVelscriptionFieldName] = value;
        }

        [FieldPropertyMapping(ClientIdFieldName)]
        public string ClientId
        {
            get => ScheduleItemModel.DataSourceRow.Field<string>(ClientIdFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[ClientIdFieldName] = value;
        }

        [FieldPropertyMapping(ActivityDescriptionFieldName)]
        public string ActivityDescription
        {
            get => ScheduleItemModel.DataSourceRow.Field<string>(ActivityDescriptionFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[ActivityDescriptionFieldName] = value;
        }

        [FieldPropertyMapping(ActivityIdFieldName)]
        public string ActivityId
        {
            get => ScheduleItemModel.DataSourceRow.Field<string>(ActivityIdFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[ActivityIdFieldName] = value;
        }

        [FieldPropertyMapping(EngagementDescriptionFieldName)]
        public string EngagementDescription
        {
            get => ScheduleItemModel.DataSourceRow.Field<string>(EngagementDescriptionFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[EngagementDescriptionFieldName] = value;
        }

        [FieldPropertyMapping(EngagementIdFieldName)]
        public string EngagementId
        {
            get => ScheduleItemModel.DataSourceRow.Field<string>(EngagementIdFieldName) ?? string.Empty;
            set => ScheduleItemModel.DataSourceRow[EngagementIdFieldName] = value;
        }

        public override DataRow DataSourceRow
        {
            set
            {
                foreach (string tableName in new[] { "Schedule_Item", "Schedule_Item_Assignment" })
                {
                    // Each required table is checked before anything is stored. A missing table
                    // throws InvalidOperationException naming it, and the base row is left as it
                    // was.
                    if (value.Table.DataSet.Tables[tableName] == null)
                        throw new InvalidOperationException(Format("This model requires the {0} table to be present in the DataSourceRow's DataSet.", tableName));
                }

                DataTable scheduleItemTable = value.Table.DataSet.Tables["Schedule_Item"];

                // The six text columns must exist on Schedule_Item, as FillSchema below ensures.
                // Any missing column throws before the base setter runs.
                foreach (string columnName in new[] { ActivityIdFieldName, ActivityDescriptionFieldName, ClientIdFieldName, GalsaVelscriptionFieldName, EngagementIdFieldName, EngagementDescriptionFieldName })
                {
                    if (!scheduleItemTable.Columns.Contains(columnName))
                        throw new InvalidOperationException(Format("This model requires the {0} column to be present in the DataSourceRow.", columnName));
                }

                base.DataSourceRow = value;
            }
        }

        public static DataSet FillSchema(ICommonDataService dataService)
        {
            // The base schema is built with the current language and glossary, and then the series
            // table is added to it.
            DataSet dataSet = FillBaseSchema(dataService.LanguageProvider.Language, dataService.GetGlossaryTerms());

            ScheduleItemSeriesEntity.Instance.FillSchema(dataSet, false);

            // Each extra column defaults to an empty string, so new rows such as those from
            // CreateMeeting start with empty text rather than DBNull.
            dataSet.Tables["Schedule_Item"].Columns.Add(ClientIdFieldName, typeof(string)).DefaultValue = string.Empty;
            dataSet.Tables["Schedule_Item"].Columns.Add(GalsaVelscriptionFieldName, typeof(string)).DefaultValue = string.Empty;
            dataSet.Tables["Schedule_Item"].Columns.Add(ActivityIdFieldName, typeof(string)).DefaultValue = string.Empty;
            dataSet.Tables["Schedule_Item"].Columns.Add(ActivityDescriptionFieldName, typeof(string)).DefaultValue = string.Empty;
            dataSet.Tables["Schedule_Item"].Columns.Add(EngagementIdFieldName, typeof(string)).DefaultValue = string.Empty;
            dataSet.Tables["Schedule_Item"].Columns.Add(EngagementDescriptionFieldName, typeof(string)).DefaultValue = string.Empty;

            // Relations are added last so that they see every table and column filled above.
            EntityTools.AddRelations(dataService, dataSet);

            return dataSet;
        }

        public virtual DataSet ExtractScheduleMeetingData()
        {
            // Returns the row's own DataSet rather than a copy, so changes made through it reach
            // this model's row.
            return DataSourceRow.Table.DataSet;
        }

        public override string this[string propertyName]
        {
            get
            {
                // Errors for the mapped properties are read from the schedule item row's key
                // column. A name that maps to nothing, or to a column the table lacks, falls
                // through to the base lookup.
                DataRow dataRow = ScheduleItemModel.DataSourceRow;
                string columnName = PropertyToColumn(propertyName);
                if (columnName.Length > 0 && dataRow.Table.Columns.Contains(columnName))
                    return dataRow.GetColumnError(columnName);

                return base[propertyName];
            }
        }

        [NotNull]
        private static string PropertyToColumn(string property)
        {
            // The description and id properties of one kind share a key column; for example,
            // ActivityId and ActivityDescription both map to the activity key. Any other name
            // gives an empty string.
            switch (property)
            {
                case ActivityDescriptionPropertyName:
                case ActivityIdPropertyName:
                    return ScheduleItemEntity.ActivityKey;

                case GalsaVelscriptionPropertyName:
                case ClientIdPropertyName:
                    return ScheduleItemEntity.ClientKey;

                case EngagementDescriptionPropertyName:
                case EngagementIdPropertyName:
                    return ScheduleItemEntity.EngagementKey;

                default:
                    return string.Empty;
            }
        }
    }
}
