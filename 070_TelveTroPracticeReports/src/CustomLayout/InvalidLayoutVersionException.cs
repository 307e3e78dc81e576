using System;
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.CustomLayout
{
	/// <summary>
	/// Provides a warning that the Layout is a newer version than this program can handle.
	/// </summary>
	[Serializable]
	internal class InvalidLayoutVersionException : InvalidOperationException
	{
		#region Constructors

		internal InvalidLayoutVersionException(string layoutDescription,
			CustomReportLayout customLayout)
			: base(ReportStrings.Error_VersionOfLayoutNewerThanApplicationCanSupport)
		{
			// Attaches the layout description and layout to Exception.Data for error reporting.
			ErrorReport.AddReportInfoToExceptionData(this,
				layoutDescription, customLayout);
		} // constructor

		#endregion Constructors

	} // class InvalidLayoutVersionException

} // namespace TelveTro.Practice.Reports.CustomLayout
