/*
 * Holds one settable GridSelectionItemCollection reference and adds no behaviour of its own.
 */
using TelveTro.Practice;

namespace TelveTro.Practice.Billing {
	public class BillingSelectionLinkInfo
	{
        public BillingSelectionLinkInfo()
		{
		}

		private GridSelectionItemCollection _gridSelectionItemCollection;

		public GridSelectionItemCollection GridSelectionItemCollection
		{
			get
			{
				return _gridSelectionItemCollection;
			}
			set
			{
				_gridSelectionItemCollection = value;
			}
		}
	}
}
