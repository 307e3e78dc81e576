using System.Data;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Carries a loaded data set together with the custom field value query reference that belongs
    /// with it.
    /// </summary>
    public class LoadResults
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadResults"/> class.
        /// </summary>
        /// <param name="sheetEntryData">The data set.</param>
        /// <param name="customFieldValueQuery">The custom field value query.</param>
        public LoadResults(DataSet sheetEntryData, CustomFieldValueQueryReference customFieldValueQuery)
        {
            DataSet = sheetEntryData;
            CustomFieldValueQueryReference = customFieldValueQuery;
        }

        /// <summary>
        /// Set only by the constructor, so the data set and query reference always arrive together
        /// and are not reassigned afterwards.
        /// </summary>
        public DataSet DataSet { get; private set; }
        /// <summary>
        /// Gets the custom field value query reference.
        /// </summary>
        /// <value>The custom field value query reference.</value>
        public CustomFieldValueQueryReference CustomFieldValueQueryReference { get; private set; }
    }
}
