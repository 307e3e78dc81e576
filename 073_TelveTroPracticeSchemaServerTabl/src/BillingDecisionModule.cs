/*
 * Refuses to validate billing decision rows unless the same data set carries an Invoice table.
 * Without that table, each row that has no error yet gets a localized update error, and the method
 * returns false before the base checks run. With the table present, the base validation decides.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class BillingDecisionModule : ServerTableModuleBase
	{
		private DataTable _invoiceTable;

		public BillingDecisionModule(DataSet data, ServerTableModuleContext context)
			: base(new TelveTro.PracticeSchema.TableModules.BillingDecision(data, context.DataService), context) {}

		public override bool ValidateData()
		{
			_invoiceTable = Table.DataSet.Tables["Invoice"];
			if (_invoiceTable == null)
			{
				foreach (DataRow row in Table.Rows)
				{
					if (row.RowError.Length == 0)
					{
						row.RowError = ServerStrings.BillingDecisionModule_UpdateError(DataService.LanguageProvider.Language);
					}
				}
				return false;
			}
			return base.ValidateData();
		}
	}
}
