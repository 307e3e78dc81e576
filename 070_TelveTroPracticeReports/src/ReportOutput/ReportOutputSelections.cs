/*
 * Plain container for the chosen outputs: printer, labels, letters, file cabinet, GoFileRoom,
 * DraleRen, file, email and online bill pay. Each destination has a Selected flag followed by the
 * settings that belong to it. Nothing here checks that those settings are filled when the flag is
 * set.
 */
using System.Drawing.Printing;
using TelveTro.Practice.AppCommon.Constants;

namespace TelveTro.Practice.Reports.ReportOutput
{
	internal class ReportOutputSelections
	{
		internal bool PrinterSelected;
		internal string PrinterName;
		internal string PrinterPages;
		/// <summary>
		/// short matches the type of PrinterSettings.Copies.
		/// </summary>
		internal short PrinterCopies;
		internal bool PrinterCollate;
		internal PrinterSettings PrinterSettings;

		internal bool LabelSelected;

		internal object LabelFormatKey;
		internal string LabelPrinterName;
		internal PrinterSettings LabelPrinterSettings;

		internal bool LetterSelected;

		internal object LetterFormatKey;

		internal bool FileCabSelected;

		internal string FileCabLocation;
		internal object FileCabContactKey;
		internal ReportFileByType FileCabFileByType;
		internal bool FileCabCreateLink;

		internal bool GoFileRoomSelected;

		internal ReportExportType GoFileRoomOutputType;
		internal bool GoFileRoomCreateLink;

		internal bool DraleRenSelected;

		internal ReportExportType DraleRenOutputType;
		internal object DraleRenContactKey;
		internal ReportFileByType DraleRenFileByType;
		internal bool DraleRenCreateLink;

		internal bool FileSelected;

		internal ReportExportType FileOutputType;
		internal string FileDestination;
		internal bool FileCreateLink;

		internal bool EmailSelected;

		internal ReportExportType EmailOutputType;
		internal bool EmailSaveDrafts;
		internal string EmailRecipients;

		internal bool OnlineBillPaySelected;
	}
}
