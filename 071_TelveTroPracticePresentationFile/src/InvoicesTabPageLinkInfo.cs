namespace TelveTro.Practice.Presentation.File
{
	using TelveTro.Practice.Billing;

	/// <summary>
	/// This object wraps info pertaining to a GridSelectionItemCollection
	/// object such as an Invoice Number LookupValue object; all contained within a single object.
	/// </summary>
	internal class InvoicesTabPageLinkInfo : BillingSelectionLinkInfo
	{
		/// <summary>
		/// Adds nothing to the base class; invoice tab link data gets its own type.
		/// </summary>
		public InvoicesTabPageLinkInfo()
			: base()
		{
		}
	}
}
