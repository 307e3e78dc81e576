/*
 * Declares two report-output contracts. One is a drawer with Id, Name, Email and Tin that creates
 * further drawers from a contact key. The other is a sender that builds report requests, gets
 * update data for each request, handles errors and does post-print work.
 */
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.Integration;

namespace TelveTro.Practice.Reports.ReportOutput
{
	public interface IFileCabinetDrawer
	{
		string Id { get; set; }
		string Name { get; set; }
		string Email { get; set; }
		string Tin { get; set; }
		IFileCabinetDrawer CreateDrawer(object contactKey);
	}

	public interface IReportOutputSender
	{
		DataSet BuildReportRequests();
		DataSet GetUpdateDataForReportRequest(DataRow reportRequest);
		void HandleUpdateDataWithErrors(DataSet updateDataWithErrors, IWin32Window owner);
		void DoPostPrintProcessing(DataSet updateDataWithErrors);
	}
}
