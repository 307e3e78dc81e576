/*
 * Loads the links between a report profile and its report definitions, then drops links to
 * definitions the caller may not see. The check uses the report profile of the first loaded row.
 * Unless that profile is a mailing parent, report definitions are fetched through
 * ReportDefinitionModule with no keys, which applies that module's visibility rules. Any link
 * whose definition key is missing from that result is removed.
 */
using TelveTro.PracticeSchema.Online;
using System.Data;
using System.Data.Common;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.TypedDataSets;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using ReportDefinition = TelveTro.PracticeSchema.TableModules.ReportDefinition;
	using ReportProfileReportDefinition = TelveTro.PracticeSchema.TableModules.ReportProfileReportDefinition;

	/// <summary>Provides access to the <see cref="ReportProfileReportDefinition"/> table,
	/// allowing querying, inserting, updating, and deleting records.</summary>
	internal class ReportProfileReportDefinitionModule : ServerTableModuleBase, IServerTableModule
	{
		public ReportProfileReportDefinitionModule(DataSet data, ServerTableModuleContext context)
			: base(new ReportProfileReportDefinition(data, context.DataService), context)
		{
		}

		public override DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
		{
			var data = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);

			var reportProfileReportDefTable = data.Tables[primaryTable];
			// An empty result skips the check, which also avoids reading Rows[0] from an empty
			// table.
			if (reportProfileReportDefTable != null && reportProfileReportDefTable.Rows.Count > 0)
			{
				var reportProfileExpression =
					Entities.ReportProfile.Restrict(
						Fields.ReportProfileKey == (int)reportProfileReportDefTable.Rows[0][ReportProfileReportDefinitionEntity.ReportProfileKey]);

				if (!ReportDefinition.IsMailingParent(DataService, reportProfileExpression))
				{
					// Keyless Get returns all definitions when security is off or the caller is an
					// administrator, and otherwise only those matched by the caller's staff key,
					// plus their sub-reports.
					var reportDefinitionModule = new ReportDefinitionModule(new DataSet{Locale = System.Globalization.CultureInfo.InvariantCulture}, Context);
					var reportDefData = reportDefinitionModule.Get(transaction, ReportDefinitionEntity._TableName, null, null, 0, null);

					var reportDefTable = reportDefData.Tables[ReportDefinitionEntity._TableName];

					foreach (DataRow reportProfReportDef in reportProfileReportDefTable.Rows)
					{
						var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
												   ReportDefinitionEntity.ReportDefinitionKey,
												   reportProfReportDef[ReportProfileReportDefinitionEntity.ReportDefinitionKey]);
						var foundReportDefinition = reportDefTable.Select(filter);
						if (foundReportDefinition.Length == 0)
						{
							// Marks the link as Deleted during the foreach; AcceptChanges below
							// then removes it from the table.
							reportProfReportDef.Delete();
						}
					}

					// Accepting the changes drops the deleted links outright, so they reach the
					// caller as absent rows and not as pending deletions.
					reportProfileReportDefTable.AcceptChanges();
				}
			}

			return data;
		}
	}
}
