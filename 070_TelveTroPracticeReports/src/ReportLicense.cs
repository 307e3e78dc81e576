using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports
{
	/// <summary>
	///     Provides methods for licensing, and enforcing licensing restrictions on, reports.
	/// </summary>
	/// <remarks>
	///     The classes, ReportLicense and ReportLicenseProvider, cleave along report use lines -- ReportLicenseProvider exists
	///     exclusively only in support of TelveTro.Practice.ReportDesigner.RecordGenerator.
	///     aside, ... ReportLicenseProvider was created in 2006 because the desire to maintain a separation of concerns;
	///     the RecordGenerator migrated from TelveTro.PracticeSchema into Reports and the desire to continue
	///     that separation of concerns unto and through this classes at issue...
	///     Candidly, the case may be made that what is now ReportLicense and ReportLicenseProvider are not necessary
	///     or only necessary to support ancient backwards compatability...
	///     aside, Responsibilities moved from TelveTro.PracticeSchema.TableModules.ReportDefinition.
	/// </remarks>
	internal class ReportLicense
	{
		/// <summary>
		/// Limits custom-report queries to the licensed report definitions.
		/// </summary>
		private readonly IDataService _dataService;
		/// <summary>
		/// Loaded on first use and cached for the life of this instance, so later licence changes
		/// are not seen.
		/// </summary>
		private Expression _licensedReportDefinitions;

		internal ReportLicense(IDataService dataService)
		{
			_dataService = dataService;
		}

		/// <summary>
		/// Only custom reports are narrowed, by keeping definitions whose key is among the licensed
		/// keys; other report types are left unchanged.
		/// </summary>
		internal void FilterLicensedReportDefinitions(ref Expression reportDefinitions, ReportType reportType)
		{
			if (reportType == ReportType.CustomReport) {
				if (_licensedReportDefinitions is null) {
					_licensedReportDefinitions = ReportDefinition.GetLicensedReportDefinitions(_dataService);
				}
				reportDefinitions = reportDefinitions.Restrict(Fields.ReportDefinitionKey.In(_licensedReportDefinitions.DropAllBut(Fields.ReportDefinitionKey)));
			}
		}
	}
}
