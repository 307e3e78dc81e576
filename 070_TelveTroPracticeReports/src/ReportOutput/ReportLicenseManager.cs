/*
 * Keeps one shared instance that caches the report-to-product table and the practice license data,
 * loaded at construction and refreshed by Reload. IsReportForTrialLicense uses that cached data to
 * decide whether a custom report layout counts as a trial report.
 */
using System;
using System.Data;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports.ReportOutput
{
	public class ReportLicenseManager
	{
		private static readonly ReportLicenseManager _instance = new ReportLicenseManager();

		public static void Reload()
		{
			Instance.Load();
		}

		internal static ReportLicenseManager Instance => _instance;

		private ReportLicenseManager() => Load();

		/// <summary>
		/// Invoice, statement and mailing layouts follow the practice trial flag. Any other layout
		/// is trial only if every product row with its license guid is a trial product. A single
		/// non-trial match returns false, and a guid with no rows returns true.
		/// </summary>
		internal bool IsReportForTrialLicense(CustomReportLayout customLayout)
		{
			ReportType reportType = customLayout.ReportType;
			if (ReportDefinition.IsInvoiceOrStatement(reportType) || ReportDefinition.IsMailingLayout(reportType))
			{
				return _licenseData.IsPracticeTrial;
			}

			var guid = customLayout.LicenseReportDefinitionGuidValue;

			foreach ( DataRow row in _licenseTable.Rows )
			{
				if ( guid.Equals((Guid)row[ReportDefinitionProductEntity.ReportDefinitionGuid] ) )
				{
					var productCode = (string)row[ReportDefinitionProductEntity.ProductCode];

					if ( !_licenseData.IsProductTrial(PracticeProductInformation.GetProductCodeWithBrand(productCode) ) )
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Both fields are replaced from the current data service, so Reload picks up a changed
		/// license or product table.
		/// </summary>
		private void Load()
		{
			var dataService = ServiceManager.CurrentDataService;

			_licenseTable = dataService.QueryTable(Entities.ReportDefinitionProduct);

			_licenseData = dataService.License;
		}

		private DataTable _licenseTable;
		private PracticeLicenseData _licenseData;
	}
}
