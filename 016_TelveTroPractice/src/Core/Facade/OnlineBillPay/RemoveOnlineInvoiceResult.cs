/*
 * Carries an invoice key and number, a success flag and a message, with no behaviour of its own.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
	public class RemoveOnlineInvoiceResult
	{
		public int InvoiceKey { get; set; }
		public int InvoiceNumber { get; set; }
		public bool Success { get; set; }
		public string Message { get; set; }
	}
}
