/*
 * Runs the quick-bill screen inside a simple view. OnRunStarted shows a deck-workspace host in the
 * workspace named by ViewsWorkSpaceName, adds a presenter and adds a QuickBillView under the key
 * "ViewQuickBill". The public methods forward to that view through the same key, so
 * ViewsWorkSpaceName must be set before the run starts, and the forwarding methods need the view
 * to have been added.
 */
using System.Collections.Generic;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.AppCommon.SimpleView;
using TelveTro.Practice.AppCommon.WorkItems;
using TelveTro.Practice.Billing.Models;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Practice.Billing.QuickBill
{
    public class QuickBillWorkItem : SimpleViewWorkItem
    {
        #region Private Member Variables

        private string _viewsWorkSpaceName;
        private List<InvoiceInfo> _invoiceInfos;

        #endregion

        #region Public Properties

        public string ViewsWorkSpaceName
        {
            get { return _viewsWorkSpaceName; }
            set { _viewsWorkSpaceName = value; }
        }

        /// <summary>
        /// The base class takes its workspace name from ViewsWorkSpaceName, so setting that
        /// property also changes this one.
        /// </summary>
        public override string WorkSpaceName
        {
            get { return ViewsWorkSpaceName; }
        }

        public List<InvoiceInfo> InvoiceInfos
        {
            get { return _invoiceInfos; }
            // The list is stored here and, once the view has been added, is passed on to its
            // QuickBillData, which is what cancel or an empty load sends back to the selection
            // screen.
            set
            {
                _invoiceInfos = value;
                var quickBillView = Items.Get<QuickBillView>("ViewQuickBill");
                if (quickBillView != null)
                {
                    quickBillView.QuickBillData.InvoiceInfos = _invoiceInfos;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Activates the view so that invoice-date validation can run after its next load.
        /// </summary>
        public void PrepareForScreenShowing()
        {
            Items.Get<QuickBillView>("ViewQuickBill").RegisterForUserPrefChanges();
        }

        public void ResetFocus()
        {
            Items.Get<QuickBillView>("ViewQuickBill").ResetFocus();
        }

        public void CleanUp()
        {
            Items.Get<QuickBillView>("ViewQuickBill").CleanUp();
        }

        #endregion

        #region Overrides

        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            // The host control is keyed "QuickBillView", while the QuickBillView that the other
            // methods look up is keyed "ViewQuickBill".
            _simpleView = Items.AddNew<GenericSimpleControl<DeckWorkspace>>("QuickBillView");
            Workspaces[ViewsWorkSpaceName].Show(_simpleView,
                new SmartPartInfo(BillingStrings.QuickBillScreen_FormTitleText, ""));
            var presenter = new SimplePresenter(_simpleView, BillingStrings.QuickBillScreen_FormTitleText);
            Items.Add(presenter, "presenter");
            AddSmartPartToView<QuickBillView>("ViewQuickBill", BillingStrings.QuickBillScreen_FormTitleText, presenter);
        }
        #endregion
    }

}
