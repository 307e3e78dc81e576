/*
 * Maps each ReportExportType to a file extension without a leading dot, so ExcelExport gives
 * "xls"; any value not listed in the switch yields an empty string.
 */
namespace TelveTro.Practice.AppCommon.Constants {
	public static class ReportExportTypes {
		public static string GetFileExtension(   ReportExportType exportType ) {
			switch ( exportType ) {
				case ReportExportType.PDFExport:
					return "pdf";
				case ReportExportType.HTMLExport:
					return "html";
				case ReportExportType.RTFExport:
					return "rtf";
				case ReportExportType.TextExport:
					return "txt";
				case ReportExportType.TIFFExport:
					return "tiff";
				case ReportExportType.ExcelExport:
					return "xls";
				default:
					return "";
			}
		}
	}
}
