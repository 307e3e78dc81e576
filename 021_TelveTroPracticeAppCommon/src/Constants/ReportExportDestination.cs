/*
 * Lists the formats a report can be exported to and the destinations an exported report can be
 * sent to.
 */
namespace TelveTro.Practice.AppCommon.Constants
{
    public enum ReportExportType
    {
        /// <summary>
        /// No member has the value 0, so a default ReportExportType matches no format.
        /// </summary>
        PDFExport = 1,
        HTMLExport = 2,
        RTFExport = 3,
        TextExport = 4,
        TIFFExport = 5,
        ExcelExport = 6,
        Object = 7,
        EmailPdfPortfolio = 8,
        EmailPdfPortfolioWithDetails = 9
    }
    public enum ReportExportDestination
    {
        GoFileRoom = 0,
        DraleRen,
        File,
        Email,
        OnlineBillPay
    }
}
