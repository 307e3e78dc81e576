/*
 * Holds the state of the print invoice and statement screen: SelectedTabIndex, which starts at -1
 * until set, and one link-info object for each of the invoices and statements tabs. Both tab
 * objects are created with the instance and can be replaced through their setters.
 */
namespace TelveTro.Practice.Presentation.File
{
    public class PrintInvoiceStatementLinkInfo
    {
        private int _selectedTabIndex = -1;
        internal int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { _selectedTabIndex = value; }
        }
        private InvoicesTabPageLinkInfo _invoicesTabPageLinkInfo = new InvoicesTabPageLinkInfo();
        internal InvoicesTabPageLinkInfo InvoicesTabPageLinkInfo
        {
            get { return _invoicesTabPageLinkInfo; }
            set { _invoicesTabPageLinkInfo = value; }
        }
        private StatementsTabPageLinkInfo _statementsTabPageLinkInfo = new StatementsTabPageLinkInfo();
        internal StatementsTabPageLinkInfo StatementsTabPageLinkInfo
        {
            get { return _statementsTabPageLinkInfo; }
            set { _statementsTabPageLinkInfo = value; }
        }
    }
}
