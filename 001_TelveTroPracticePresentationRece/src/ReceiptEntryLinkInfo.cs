/*
 * Holds navigation state for receipt entry: the selected tab, optional overview and review result
 * limits, and nested link info for the receipt/adjustment control.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public class ReceiptEntryLinkInfo
    {
        private ReceiptAdjustmentEntryControlLinkInfo _receiptAdjustmentEntryControlLinkInfo;
        /// <summary>
        /// Stays -1 until a tab index is assigned.
        /// </summary>
        private int _selectedTabIndex = -1;

        public ReceiptEntryLinkInfo()
        {
            // Created here so the nested link info is not null unless a caller sets it to null.
            this._receiptAdjustmentEntryControlLinkInfo = new ReceiptAdjustmentEntryControlLinkInfo();
        }

        public int? OverviewResultLimit { get; set; }

        public int? ReviewResultLimit { get; set; }

        public int SelectedTabIndex
        {
            get
            {
                return this._selectedTabIndex;
            }

            set
            {
                this._selectedTabIndex = value;
            }
        }

        public ReceiptAdjustmentEntryControlLinkInfo ReceiptAdjustmentEntryLinkInfo
        {
            get
            {
                return this._receiptAdjustmentEntryControlLinkInfo;
            }

            set
            {
                this._receiptAdjustmentEntryControlLinkInfo = value;
            }
        }
    }
}
