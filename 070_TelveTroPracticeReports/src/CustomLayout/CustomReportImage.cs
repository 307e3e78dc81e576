using System;
using System.IO;
using TelveTro.Common;

namespace TelveTro.Practice.Reports.CustomLayout
{
	/// <summary>
	/// Contains utilities for custom layout report images.
	/// </summary>
	public static class CustomReportImage
	{
		/// <summary>
		/// Returns the <see cref="ReportControl.ImagePath"/> if file exists and is a valid
		/// non report_image key. Otherwise returns an empty string.
		/// </summary>
		public static string GetValidImagePath(ReportControl reportControl)
		{
			// Detect path to an image file in the image element of ReportControl.
			string imagePath = reportControl.ImagePath;
			// Stored report_image references are not file paths, so they are never returned even
			// if a file of that name exists.
			return (imagePath.Length > 0 && !IsReportImageKeyInImagePath(reportControl)
				&& File.Exists(imagePath))
				? imagePath
				: string.Empty;
		} // method GetValidImagePath

		#region Key for report_image_KEY Prefix code

		internal static bool IsReportImageKeyInImagePath(ReportControl reportControl)
		{
			// Preserve report_image references in layout.
			return StringOrdinal.StartsWith(reportControl.ImagePath, _dbo_Report_Image_KEY_);
		} // method IsReportImageKeyInImagePath

		internal static int GetReportImageKeyFromImagePath(ReportControl reportControl)
		{
			if (IsReportImageKeyInImagePath(reportControl))
			{
				int prefixLength = _dbo_Report_Image_KEY_.Length;
				if (prefixLength > 0)
				{
					string path = reportControl.ImagePath;
					// The text after the prefix must be an integer, e.g. prefix + "42" gives 42.
					string indexString = path.Substring(prefixLength, path.Length - prefixLength);
					return InvariantCulture.ToInt32(indexString);
				} // if
			} // if
			// 0 means the path holds no report_image reference.
			return 0;
		} // method GetReportImageKeyFromImagePath

		internal static string FormatReportImageKeyForImagePath(int report_image_KEY)
		{
			return FormatStringAndKeyForImagePath(_dbo_Report_Image_KEY_, report_image_KEY);
		} // method FormatReportImageKeyForImagePath

		private static string FormatStringAndKeyForImagePath(string prefix, int key)
		{
			return InvariantCulture.Format("{0}{1}", prefix, key);
		} // method FormatStringAndKeyForImagePath

		private const string _dbo_Report_Image_KEY_ = "dbo.Report_Image.report_image_KEY=";

		#endregion Key for report_image_KEY Prefix code

	} // class CustomReportImage

} // namespace TelveTro.Practice.Reports.CustomLayout
