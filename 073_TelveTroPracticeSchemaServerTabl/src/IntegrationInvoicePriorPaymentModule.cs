using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for IntegrationInvoicePriorPayment
	/// </summary>
	internal class IntegrationInvoicePriorPaymentModule : ServerTableModuleBase
	{
		/// <summary>
		/// IntegrationInvoicePriorPayment / IntegrationInvoicePriorPaymentModule
		/// </summary>
		public IntegrationInvoicePriorPaymentModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.IntegrationInvoicePriorPayment(data, context.DataService), context)
		{
		}
	}
}
