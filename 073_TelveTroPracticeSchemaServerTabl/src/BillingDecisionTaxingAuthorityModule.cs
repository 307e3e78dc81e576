/*
 * Validates taxing authority rows against the billing decisions in the same data set. ValidateData
 * must run first: it stores the Billing_Decision table, or marks each row that has no error and
 * returns false when that table is missing. ValidateDataRow then requires each row's billing
 * decision key to match a current or deleted billing decision row.
 */
using System;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class BillingDecisionTaxingAuthorityModule : ServerTableModuleBase
	{
		private DataTable _billingDecisionTable;

		public BillingDecisionTaxingAuthorityModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.BillingDecisionTaxingAuthority(data, context.DataService), context) {}

		public override bool ValidateData()
		{
			_billingDecisionTable = Table.DataSet.Tables["Billing_Decision"];
			if (_billingDecisionTable == null)
			{
				foreach (DataRow row in Table.Rows)
				{
					if (string.IsNullOrEmpty(row.RowError))
					{
						row.RowError = ServerStrings.BillingDecisionTaxingAuthorityModule_UpdateError(DataService.LanguageProvider.Language);
					}
				}
				return false;
			}
			return base.ValidateData();
		}

		public override bool ValidateDataRow(DataRow row)
		{
			if (_billingDecisionTable == null)
			{
				throw new InvalidOperationException("ValidateData() must be called before ValidateDataRow(DataRow).");
			}

			int billingDecisionKey = row.GetMostRecentValue<int>(BillingDecisionTaxingAuthorityEntity.BillingDecisionKey);
			// Find looks up by the table's primary key. A key found only among deleted rows still
			// passes, so a row whose parent is deleted in the same update is not flagged; for
			// example, key 7 with only a deleted row 7 gets no error.
			if (_billingDecisionTable.Rows.Find(billingDecisionKey) == null)
			{
				if (_billingDecisionTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, billingDecisionKey), "", DataViewRowState.Deleted).Length == 0)
				{
					row.RowError = ServerStrings.BillingDecisionTaxingAuthorityModule_UpdateError(DataService.LanguageProvider.Language);
				}
			}
			// Any error already on the row, whether set here or earlier, returns false without
			// running the base row validation.
			return (!row.HasErrors && base.ValidateDataRow(row));
		}
	}
}
