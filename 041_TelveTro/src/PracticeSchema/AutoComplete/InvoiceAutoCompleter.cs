/*
 * Configures the base auto-completer over "Invoice_View", keyed on InvoiceKey, with InvoiceNumber
 * as its only field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class InvoiceAutoCompleter : DataAutoCompleter
	{
		public InvoiceAutoCompleter() : base("Invoice_View", InvoiceEntity.InvoiceKey, new string[] { InvoiceEntity.InvoiceNumber })
		{
		}
	}
}
