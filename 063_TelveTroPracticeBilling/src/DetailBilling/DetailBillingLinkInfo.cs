// Stand-in for the missing DetailBillingLinkInfo, written from this program's calls (053 portlets, 071
// PrintInvoiceGridExtended): the link to DetailBillingScreen for a set of invoice keys.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class DetailBillingLinkInfo : BillingLinkInfo
    {
        /// <summary>The control that asked for the link (the screen to return to).</summary>
        public Control Source { get; }

        public DetailBillingLinkInfo(IEnumerable<int> invoiceKeys, Control source)
            : base(InvoiceInfo.CreateInvoiceInfos(invoiceKeys))
        {
            Source = source;
        }

        /// <summary>Opens the detail billing screen for the invoices; no keys, no link.</summary>
        public static void DoLink(Control control, IEnumerable<int> invoiceKeys, Form owner)
        {
            var keys = invoiceKeys?.ToList();
            if (keys == null || keys.Count == 0) return;
            ScreenContainerPanel.GetMyScreenContainer(control).DoLink(typeof(DetailBillingScreen), new DetailBillingLinkInfo(keys, owner ?? control));
        }
    }
}
