/*
 * Loads the custom-field definitions for a schedule-item type, plus this schedule item's values
 * for those fields, into the DataSet that holds the model's row. GetCustomFieldCategory turns the
 * schedule-item type into a category string. LoadCustomFields uses that category to filter both
 * queries. It sends the two queries in a single QueryTables call. The results are merged first
 * into a scratch DataSet shaped by the entity schemas, then into the model's DataSet.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public static class ScheduleItemCustomFields
    {
        #region Methods

        public static void LoadCustomFields(this ScheduleItemGroupModel model, IDataService dataService,
            ScheduleItemType scheduleItemType, int scheduleItemKey)
        {
            // The schemas filled here decide which columns each query keeps, through DropAllBut
            // with FieldReference.FromDataTable. They also shape the tables the results merge
            // into.
            var typedDataSet = new DataSet() {Locale = CultureInfo.InvariantCulture};
            CustomValueEntity.Instance.FillSchema(typedDataSet, false);
            CustomFieldEntity.Instance.FillSchema(typedDataSet, false);

            var category = GetCustomFieldCategory(scheduleItemType);
            // The & combines both conditions: a field must belong to the schedule-item table and
            // carry this category. The same filter is reused in both queries.
            var category_Lookup = (Fields.TableInformationKey == TableInfo.ScheduleItem.TableInformationKey &
                                   Fields.Category == category);

            Expression customFieldSource = Entities.CustomField.Restrict(category_Lookup)
                .DropAllBut(FieldReference.FromDataTable(typedDataSet.Tables["Custom_Field"]));
            // Joining on the filtered field keys returns only values of fields in this category.
            // The Restrict then narrows them to rows whose RowKey is this schedule item's key.
            var customValueSource = Entities.CustomValue
                .Join
                (
                    Entities.CustomField.Restrict(category_Lookup)
                        .DropAllBut(Fields.CustomFieldKey),
                    Fields.CustomFieldKey
                )
                .Restrict(
                    (Fields.TableInformationKey == TableInfo.ScheduleItem.TableInformationKey &
                     Fields.RowKey == scheduleItemKey
                    )
                )
                .DropAllBut(FieldReference.FromDataTable(typedDataSet.Tables["Custom_Value"]));
            typedDataSet.Merge(dataService.QueryTables(new TableQuery[]
            {
                new TableQuery("Custom_Field", customFieldSource),
                new TableQuery("Custom_Value", customValueSource)
            }));

            // Requires DataSourceRow to be attached to a table inside a DataSet. The loaded rows
            // end up beside the model's own data.
            model.DataSourceRow.Table.DataSet.Merge(typedDataSet);
            
        }

        /// <summary>
        /// Wraps the enum member name ("G" format) of the matching CustomTerm in angle brackets;
        /// for example, Compliance becomes "&lt;Compliance&gt;" when that member's name is
        /// Compliance. Types not handled by the switch keep string.Empty.
        /// </summary>
        public static String GetCustomFieldCategory(ScheduleItemType scheduleItemType)
        {
            String category = string.Empty;
            switch (scheduleItemType)
            {
                case ScheduleItemType.CapitalProject:
                    category = StringFormatter.Format("<{0}>", new[]{CustomTerm.Capital.ToString("G")});
                    break;
                case ScheduleItemType.Compliance:
                    category = StringFormatter.Format("<{0}>", new[]{CustomTerm.Compliance.ToString("G")});
                    break;
                case ScheduleItemType.Project:
                    category = StringFormatter.Format("<{0}>", new[]{CustomTerm.Project.ToString("G")});
                    break;
                case ScheduleItemType.RequiredServices:
                    category = StringFormatter.Format("<{0}>", new[]{CustomTerm.RequiredServices.ToString("G")});
                    break;
                case ScheduleItemType.TaskList:
                    category = StringFormatter.Format("<{0}>", new[]{CustomTerm.TaskList.ToString("G")});
                    break;
            }

            return category;
        }
        #endregion
    }
}
