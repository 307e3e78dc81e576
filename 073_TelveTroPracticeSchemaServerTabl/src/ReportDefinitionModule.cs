/*
 * Serves report definition rows while filtering what each caller may see, and deletes definitions
 * together with their sub-reports. Get picks a path from the first key's name: a report definition
 * GUID is checked against a role per known journal or worksheet, a report type against a role
 * list, a definition key is loaded directly, and anything else, including no keys, needs security
 * to be off or the caller to be an administrator. Non-administrators without keys get definitions
 * matched by their staff key. Loaded definitions are then expanded depth-first by the
 * LoadSubReports pair, which merges each child tree into the same DataSet.
 */
using TelveTro.PracticeSchema.Online;
using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.Common.DataService;
using CessExpe = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using ReportDefinition = TelveTro.PracticeSchema.TableModules.ReportDefinition;

	///<summary>Provides access to the <see cref="ReportDefinition"/> table.</summary>
	internal class ReportDefinitionModule : ServerTableModuleBase
	{
		/// <summary>
		/// Constructs a new object that accesses and modifies
		/// the report definition table in <paramref name="data"/>.
		/// </summary>
		public ReportDefinitionModule(DataSet data, ServerTableModuleContext context)
			: base(new ReportDefinition(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Returns the data in the database, filtered by <paramref name="filterId"/>,
		/// <paramref name="filterCriteria"/>, <paramref name="keys"/> and
		/// specified details, as a DataSet.
		/// </summary>
		/// <param name="transaction">The transaction to run this request under.</param>
		/// <param name="primaryTable">The name of the primary table from
		/// which to load records in the DataSet.</param>
		/// <param name="relatedTables">The table relationships and information about
		/// related tables to load as part of the DataSet.</param>
		/// <param name="filterCriteria">The optional user-defined filter
		/// to restrict the results, or <see langword="null"/>.</param>
		/// <param name="filterId">The optional user-defined filter ID to restrict
		/// the results, or the negative <see cref="FilterIdType"/> value
		/// corresponding to a system filter,
		/// or <b>0</b> to not filter at all.</param>	
		/// <param name="keys">The optional series of key name-value pairs.
		/// Each name should be a simple (non-dotted) column name.</param>
		public override DataSet Get(
			DbTransaction transaction,
			string primaryTable,
			RelatedTableInfo[] relatedTables,
			FilterConfigurationDataSet filterCriteria,
			int filterId,
			NameValuePair[] keys)
		{
			// Starts from an empty dataset with the entity's structure, so any caller who fails a
			// privilege check gets empty tables rather than null.
			var result = ReportDefinitionEntity.Instance.GetEmpty();
			if (keys != null && keys.Length > 0)
			{
				var loadReport = false;
				// Only the first key picks the branch; later keys are only passed on in the GUID
				// and definition-key cases.
				switch (keys[0].Name)
				{
					case ReportDefinitionEntity.ReportDefinitionGuid:
						var reportDefinitionGuid = (Guid)keys[0].Value;
						// An empty GUID as the only key loads every row unfiltered, with no role
						// check and no sub-report expansion. An empty GUID followed by more keys
						// matches none of the known GUIDs below, so loadReport stays false and the
						// empty result is returned.
						if (Guid.Equals(reportDefinitionGuid, Guid.Empty) && keys.Length == 1)
						{
							loadReport = true;
							keys = null;
							result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
							break;
						}
						if (Guid.Equals(reportDefinitionGuid, ReportDefinition.InvoiceJournalGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing);
						}
						else if (Guid.Equals(reportDefinitionGuid, ReportDefinition.ReceiptAdjustmentJournalGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_Enter);
						}
						else if (Guid.Equals(reportDefinitionGuid, ReportDefinition.ServiceChargeJournalGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Assess);
						}
						else if (Guid.Equals(reportDefinitionGuid, ReportDefinition.TimeExpenseJournalGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE);
						}
						else if (Guid.Equals(reportDefinitionGuid, ReportDefinition.BillingWorksheetGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing) ||
										DataService.Authorization.Privileges.HasRole(Privileges.CSP_View_ClientDash_AROpenItem);
						}
						else if (Guid.Equals(reportDefinitionGuid, ReportDefinition.RoutingSheetGuid))
						{
							loadReport = DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_ManageProj) ||
										DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View);
						}
						// A GUID outside the six listed ones leaves loadReport false, so nothing
						// is loaded.
						if (loadReport)
						{
							result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
							LoadSubReports(result);
						}
						break;
					case ReportDefinitionEntity.ReportTypeKey:
						var reportType = (CessExpe::ReportType)(int)keys[0].Value;
						// Only Invoice and Statement can set loadReport; any other report type
						// returns the empty result.
						switch (reportType)
						{
							case CessExpe::ReportType.Invoice:
								loadReport =
									(DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_File_PrintInv) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_CustFormat_Invoices) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_Setup_Firm));
								break;
							case CessExpe::ReportType.Statement:
								loadReport =
									(DataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_File_PrintInv) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_CustFormat_Statements) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_Setup_Firm) ||
									DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Client_Billing));
								break;
						}
						if (loadReport)
						{
							// Loads all rows without keys, then removes the other report types
							// locally.
							result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId,
											  null);
							// For Invoice this builds a filter of the form "report type column <>
							// invoice value", so the selected rows are the ones to discard.
							var reportTypeFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1}",
																 ReportDefinitionEntity.ReportTypeKey, (int)reportType);
							foreach (var row in result.Tables[primaryTable].Select(reportTypeFilter))
							{
								row.Delete();
							}
							// AcceptChanges removes the deleted rows outright, so the caller does
							// not see them as pending deletions.
							result.Tables[primaryTable].AcceptChanges();
						}
						break;
					// Lookups by definition key skip every privilege check.
					case ReportDefinitionEntity.ReportDefinitionKey:
						result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
						break;
					default:
						if (!DataService.Authorization.SecurityEnabled || IsAdministrator)
						{
							result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
						}
						break;
				}
			}
			else
			{
				if (!DataService.Authorization.SecurityEnabled || IsAdministrator)
				{
					result = base.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
				}
				else
				{
					// Uses the request's current transaction rather than the transaction argument,
					// and filters by the caller's staff key.
					result = Gateway.Get(Context.CurrentTransaction, ReportDefinitionEntity._TableName, null,
										 NameValuePair.Build(StaffSecurityGroupEntity.StaffKey,
															 DataService.Authorization.StaffKey));
					LoadSubReports(result);
				}
			}
			return result;
		}

		public override void Update(DataSet dataSet, DataViewRowState rowState)
		{
			// Inserts and updates use the base path; only deletions are handled row by row so that
			// each definition's sub-reports go first.
			if (rowState != DataViewRowState.Deleted)
			{
				base.Update(dataSet, rowState);
				return;
			}
			var dataTable = dataSet.Tables[Entity.TableName];
			var deletedRows = dataTable.Select(string.Empty, string.Empty, DataViewRowState.Deleted);
			// The Deleted rows are selected again after each pass because DeleteReportDefinition
			// also handles deleted children, which then must not be processed twice. The loop ends
			// only once no Deleted rows remain or the table has errors, so it depends on each
			// gateway update either taking the row out of the Deleted state or flagging an error.
			while (deletedRows.Length > 0 && !dataTable.HasErrors)
			{
				DeleteReportDefinition(deletedRows[0]);
				deletedRows = dataTable.Select(string.Empty, string.Empty, DataViewRowState.Deleted);
			}
		}

		/// <summary>
		/// Sends a deleted row and, first, every deleted descendant to the database, so children
		/// are written before their parent.
		/// </summary>
		private void DeleteReportDefinition(DataRow deletedReport)
		{
			var subReports =
				deletedReport.Table.Select(
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ReportDefinitionEntity.ParentReportDefinitionKey,
								  deletedReport["report_definition_KEY", DataRowVersion.Original]), string.Empty, DataViewRowState.Deleted);
			for (int i = subReports.Length - 1; i >= 0; i--)
			{
				DeleteReportDefinition(subReports[i]);
			}
			Gateway.Update(Context.CurrentTransaction, BaseEntity, deletedReport);
		}

		/// <summary>
		/// Re-queries the database on every access and is true when the current staff key appears
		/// among the staff rows for security group key 24.
		/// </summary>
		private bool IsAdministrator
		{
			get
			{
				const int systemConfigurationGuid = 24;
				var securityGroupData = DataService.Get(StaffSecurityGroupEntity._TableName, null, NameValuePair.Build(StaffSecurityGroupEntity.SecurityGroupKey, systemConfigurationGuid));
				foreach (DataRow row in securityGroupData.Tables[StaffSecurityGroupEntity._TableName].Rows)
				{
					if ((int)row[StaffSecurityGroupEntity.StaffKey] == DataService.Authorization.StaffKey)
					{
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Counts down from the starting row count, so rows merged in during the loop land beyond
		/// the current index and are not expanded again; the recursion has already handled them.
		/// </summary>
		private void LoadSubReports(DataSet reportDefinitionData)
		{
			var rdRows = reportDefinitionData.Tables[ReportDefinitionEntity._TableName].Rows;
			for (int i = rdRows.Count - 1; i >= 0; i--)
			{
				reportDefinitionData.Merge(LoadSubReports(rdRows[i]));
			}
		}

		/// <summary>
		/// Fetches the children of one definition by parent key, recurses into each child, and
		/// returns one DataSet holding the whole subtree.
		/// </summary>
		private DataSet LoadSubReports(DataRow parentReportDefinition)
		{
			var subReportDefinition =
				Gateway.Get(Context.CurrentTransaction, ReportDefinitionEntity._TableName, null,
					NameValuePair.Build(ReportDefinitionEntity.ParentReportDefinitionKey, parentReportDefinition[ReportDefinitionEntity.ReportDefinitionKey]));
			var srRows = subReportDefinition.Tables[ReportDefinitionEntity._TableName].Rows;
			for (int i = srRows.Count - 1; i >= 0; i--)
			{
				subReportDefinition.Merge(LoadSubReports(srRows[i]));
			}
			return subReportDefinition;
		}
	}
}
