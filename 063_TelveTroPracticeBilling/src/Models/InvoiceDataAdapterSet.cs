/*
 * Holds one data adapter for invoices and one for sheet entries as plain settable properties, so
 * both can be handed around together; nothing here checks either for null.
 */
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Billing.Models
{
    public class InvoiceDataAdapterSet
    {
        private ICommonDataAdapter _invoiceAdapter;
        private ICommonDataAdapter _sheetEntryAdapter;

        public ICommonDataAdapter InvoiceAdapter
        {
            get { return _invoiceAdapter; }
            set { _invoiceAdapter = value; }
        }

        public ICommonDataAdapter SheetEntryAdapter
        {
            get { return _sheetEntryAdapter; }
            set { _sheetEntryAdapter = value; }
        }
    }
}
