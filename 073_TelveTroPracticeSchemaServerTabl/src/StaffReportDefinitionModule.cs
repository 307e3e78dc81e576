/*
 * Loads staff report definition rows. Unless their report definition is a mailing parent, it
 * removes rows whose report definition does not appear in what ReportDefinitionModule returns.
 */
using System.Data;
using System.Data.Common;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Reports.Variables;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StaffReportDefinitionModule : ServerTableModuleBase
	{
		public StaffReportDefinitionModule(DataSet data,ServerTableModuleContext context) : base(new PracticeSchema.TableModules.StaffReportDefinition(data,context.DataService),context)
		{
		}


		public override DataSet Get(DbTransaction transaction,string primaryTable,RelatedTableInfo[] relatedTables,FilterConfigurationDataSet filterCriteria,int filterId,NameValuePair[] keys)
		{
			DataSet dataSet=base.Get(transaction,primaryTable,relatedTables,filterCriteria,filterId,keys);

			DataTable   table=dataSet.Tables[primaryTable];
			if (table!=null && table.Rows.Count>0)
			{
				// Only the first row's report_definition_KEY decides the mailing-parent check for
				// the whole table.
				Expression	parentSQLClause=Entities.ReportDefinition.Restrict(Fields.ReportDefinitionKey==(Expression)(int)table.Rows[0][StaffReportDefinitionEntity.ReportDefinitionKey]);

				if (!PracticeSchema.TableModules.ReportDefinition.IsMailingParent(DataService,parentSQLClause))
				{
					ReportDefinitionModule  reportDefinitionTableModule=new ReportDefinitionModule(new DataSet()
					                                                                                {Locale=CultureInfo.InvariantCulture},Context);
					// Loaded with no related tables, filter or keys into a fresh data set that
					// uses the invariant culture.
					DataSet                 reportDefinitionDataSet=reportDefinitionTableModule.Get(transaction,"Report_Definition",null,null,0,null);
					DataTable               reportDefinitionTable=reportDefinitionDataSet.Tables["Report_Definition"];
				
					foreach (DataRow row in table.Rows)
					{
						// Builds a Select filter through DataSetExpressionFormatter; for example,
						// key 42 gives a filter matching report_definition_KEY 42.
						string      rowConstraint=string.Format(new DataSetExpressionFormatter(),"{0:@} = {1}","report_definition_KEY",row[StaffReportDefinitionEntity.ReportDefinitionKey]);
						DataRow[]   parentRows=reportDefinitionTable.Select(rowConstraint);
						if (parentRows.Length==0)
						{
							// Marked deleted here and removed for good by AcceptChanges below,
							// which also leaves the surviving rows unchanged, so no pending
							// changes are returned.
							row.Delete();
						}
					}
					table.AcceptChanges();
				}
			}

			return dataSet;
		}
	}
}
