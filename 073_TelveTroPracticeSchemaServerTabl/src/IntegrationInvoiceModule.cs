using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for IntegrationInvoice
	/// </summary>
	internal class IntegrationInvoiceModule : ServerTableModuleBase
	{
		/// <summary>
		/// IntegrationInvoice / IntegrationInvoiceModule
		/// </summary>
		public IntegrationInvoiceModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.IntegrationInvoice(data, context.DataService), context)
		{
		}
	}
}
