using System.Collections.Generic;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Holds the inputs for loading sheet entries; the constructor stores each argument as given,
    /// with no checks, so any of them may be null. Every property stays settable, so a caller can
    /// change the inputs after construction.
    /// </summary>
    public class LoadSheetEntryDataArguments
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadSheetEntryDataArguments"/> class.
        /// </summary>
        /// <param name="sheetEntryData">The sheet entry data.</param>
        /// <param name="activityMethod">The activity method.</param>
        /// <param name="singleFilterExpression">The single filter expression.</param>
        /// <param name="customFieldValueQueryReference">The custom field value query reference.</param>
        /// <param name="gridResultLimit">The grid result limit.</param>
        /// <param name="sortColumns">The sort columns.</param>
        /// <param name="refreshData">if set to <c>true</c> [refresh data].</param>
        public LoadSheetEntryDataArguments(DataSet sheetEntryData,
            ActivityMethod? activityMethod,
            Expression singleFilterExpression,
            CustomFieldValueQueryReference customFieldValueQueryReference,
            int? gridResultLimit,
            ICollection<SortElement> sortColumns,
            bool refreshData)
        {
            // The assignment order here differs from the parameter order and has no effect, since
            // each assignment is independent.
            SheetEntryData = sheetEntryData;
            ActivityMethod = activityMethod;
            SingleFilterExpression = singleFilterExpression;
            RefreshData = refreshData;
            GridResultLimit = gridResultLimit;
            SortColumns = sortColumns;
            CustomFieldValueQueryReference = customFieldValueQueryReference;
        }

        /// <summary>
        /// Null is kept as passed; this class does not replace a null collection with an empty one.
        /// </summary>
        public ICollection<SortElement> SortColumns { get; set; }

        /// <summary>
        /// Nullable, so no limit value is distinct from a limit of zero; the value is not range
        /// checked here.
        /// </summary>
        public int? GridResultLimit { get; set; }

        public DataSet SheetEntryData { get; set; }
        /// <summary>
        /// Nullable, so leaving the activity method unset is distinct from any enum value.
        /// </summary>
        public ActivityMethod? ActivityMethod { get; set; }
        public Expression SingleFilterExpression { get; set; }
        public CustomFieldValueQueryReference CustomFieldValueQueryReference { get; set; }
        public bool RefreshData { get; set; }
    }
}
