// Stand-in for the missing DetailBillingScreen, written from this program's calls (BillingScreen ShowDetailBill,
// 019 DrillDownToInvoice, 053 portlets, TimeExpenseView): hosts DetailBillingWorkItem for the linked invoices.
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Practice.Presentation.Setup;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Registered as the target for BillingLinkInfo links; it is loaded on first use rather than at
    /// start, kept when left, and translated on every activation.
    /// </summary>
    [Screen("Detail Billing", typeof(BillingLinkInfo), "tbd", destroyable: false, loadOnStart: false, forceTranslationOnEveryActivation: true)]
    public class DetailBillingScreen : ApplicationScreenBase
    {
        private readonly DetailBillingWorkItem _workItem;
        private readonly TabWorkspace _detailWorkspace = new TabWorkspace { Dock = DockStyle.Fill, Name = "detailWorkspace" };
        private readonly OutlookNavPaneHeaderLabel _header = new OutlookNavPaneHeaderLabel { Dock = DockStyle.Top, Height = 27 };

        public DetailBillingScreen()
        {
            // The header is added after the filling workspace, so WinForms docks it first along
            // the top edge and the workspace fills the rest.
            Controls.Add(_detailWorkspace);
            Controls.Add(_header);
            // The work item is created under the setup work item with a fixed id, and the
            // workspace is registered and named as its view workspace under the same
            // "detailWorkspace" name.
            _workItem = SetupControl.WorkItem.WorkItems.AddNew<DetailBillingWorkItem>("DetailBillingScreen");
            _workItem.Workspaces.Add(_detailWorkspace, "detailWorkspace");
            _workItem.ViewsWorkSpaceName = "detailWorkspace";
        }

        /// <summary>
        /// Asks whether to save the dirty invoice: Yes saves (true when the save worked), No goes on
        /// without saving (true), Cancel stays (false).
        /// </summary>
        public static bool Saving(Control owner, DetailBillingWorkItem workItem)
        {
            // Any answer other than Yes or No, including closing the box, counts as Cancel and
            // returns false.
            switch (MessageBox.Show(owner, BillingStrings.DetailBillingScreen_SaveInvoiceChangesPrompt, BillingStrings.DetailBillingScreen_OutlookNavPanelHeaderLabelText,
                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes: return workItem.SaveInvoice();
                case DialogResult.No: return true;
                default: return false;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // The work item runs before the base Load handlers, so it is ready when they fire.
            _workItem.Run();
            base.OnLoad(e);
        }

        protected override void OnShowScreen()
        {
            // The invoice list is replaced only when the link carries BillingLinkInfo; otherwise
            // the earlier list stays.
            var linkInfo = LinkInfo as BillingLinkInfo;
            if (linkInfo != null)
                _workItem.InvoiceInfos = linkInfo.InvoiceInfos.ToList();
            _workItem.ShowProperStartupTab();
            base.OnShowScreen();
        }

        protected override void OnScreenVisible()
        {
            base.OnScreenVisible();
            // Focus is set only once the screen is visible.
            _workItem.SetDefaultFocus(false);
        }

        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            // A change another handler has already cancelled is left alone without a prompt;
            // otherwise the save question is asked on each screen change.
            if (e.Cancel) return;
            // Leaving with unsaved changes asks first; Cancel keeps the user on the invoice.
            if (!Saving(this, _workItem)) { e.Cancel = true; return; }
            base.OnScreenChanging(e);
        }

        public override void PerformTranslation()
        {
            // The window text and the header show the same translated title.
            Text = _header.Text = BillingStrings.DetailBillingScreen_OutlookNavPanelHeaderLabelText;
            _workItem.PerformTranslation();
            base.PerformTranslation();
        }
    }
}
