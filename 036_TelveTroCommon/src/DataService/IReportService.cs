using System.Data;
namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Provides a basic report-preparation interface for reporting and export support.
    /// </summary>
    public interface IReportService
    {
        /// <summary>
        /// Fills the specified context table with the appropriate data for the report specified
        /// in the report information data set.
        /// </summary>
        /// <param name="reportInformation">The report information.</param>
        /// <param name="context">The context table to fill.</param>
        /// <returns>The (possibly) altered context table.</returns>
        DataSet PrepareReports(DataSet reportInformation, DataSet context);

        /// <summary>
        /// Fills the specified context table with the appropriate data for the report specified
        /// in the report information data set.
        /// </summary>
        /// <param name="updateData">The data that the user might of updated on the previous screen.</param>
        /// <param name="reportInformation">The report information.</param>
        /// <param name="context">The context table to fill.</param>
        /// <returns>The (possibly) altered context table.</returns>
        DataSet PrepareReports(DataSet updateData, DataSet reportInformation, DataSet context);
    }
}
