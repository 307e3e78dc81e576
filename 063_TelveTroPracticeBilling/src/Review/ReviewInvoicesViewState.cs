/*
 * Holds review-invoice view values, namely a first key, selected keys and a result limit, with no
 * logic.
 */
namespace TelveTro.Practice.Billing.Review
{
    internal class ReviewInvoicesViewState
    {
        internal object FirstKey { get; set; }

        internal int[] SelectedKeys { get; set; }

        internal int ResultLimit { get; set; }

        public ReviewInvoicesViewState()
        {
        }
    }
}
