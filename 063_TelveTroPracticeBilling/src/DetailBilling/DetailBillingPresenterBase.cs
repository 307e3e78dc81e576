/*
 * Base presenter for detail billing that keeps the invoice model as CompositeUI state and calls
 * the overridable InvoiceModelChanged hook after every assignment, null included.
 */
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class DetailBillingPresenterBase : PresenterBase
    {
        [State]
        public InvoiceModel Invoice
        {
            get { return _invoice; }
            set
            {
                _invoice = value;
                InvoiceModelChanged();
            }
        }

        protected virtual void InvoiceModelChanged()
        {
        }

        private InvoiceModel _invoice;
    }
}
