/*
 * Holds the separator and the typed field list that lay out an invoice reference number.
 */
using System.Collections.Generic;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Settings
{
	public class InvoiceReferenceNumberLayout
	{
		public string Separator { get; set; }

		public IEnumerable<KeyValuePair<InvoiceReferenceNumberType, string>> LayoutFields { get; set; }
	}
}
