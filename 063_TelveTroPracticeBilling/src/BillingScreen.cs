/*
 * Hosts a child billing work item in a tab workspace and drives it through the screen lifecycle.
 * Loading runs the work item. Showing the screen activates it and reloads it with state kept in
 * the BillingLinkInfo. Changing screens stores the work item's saved state back into that link
 * info and cleans up. A nested subscriber work item turns broker events into links to the quick
 * and detail billing screens. A static helper goes back in the screen container and can first
 * clear grid data held in the saved state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Billing.Selection;
using TelveTro.Practice.Presentation.Setup;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Practice.Billing
{
    [Screen("Billing", typeof(BillingLinkInfo), "tbd", destroyable: false, loadOnStart: true, forceTranslationOnEveryActivation: true)]
    public class BillingScreen : ApplicationScreenBase
    {
        private readonly BillingWorkItem _workItem;
        private IContainer components = null;
        private TabWorkspace detailWorkspace;
        private Panel _outlookPanel;
        private OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel1;
        private Panel _padPanel;

        public BillingScreen()
        {
            // InitializeComponent must run first because it creates detailWorkspace, which the
            // next lines register with the work item.
            InitializeComponent();

            // The work item becomes a child of the setup control's work item under the id
            // "BillingScreen". Its views go into the workspace whose registered name matches
            // ViewsWorkSpaceName.
            _workItem = SetupControl.WorkItem.WorkItems.AddNew<BillingWorkItem>("BillingScreen");
            _workItem.Workspaces.Add(detailWorkspace, "detailWorkspace");
            _workItem.ViewsWorkSpaceName = "detailWorkspace";
            _workItem.UseSimpleViewAsOriginatingView = false;

            // The subscriber needs this Screen reference to reach the screen container when its
            // event topics arrive.
            _workItem.WorkItems.AddNew<EventSubscriber>("BillingScreenEventSubscriber").Screen = this;
        }
        
        public override void RefreshData() {
            // Refresh the BillingWorkItem
            _workItem.RefreshData();
            
            base.RefreshData();
        }

        /// <summary>
        /// Goes back in the container holding the given control; a null control does nothing. When
        /// clearSelections is set and the history entry at index 0 is a BillingScreen whose link
        /// State is a string-keyed dictionary, each stored value has its right grid data cleared
        /// first.
        /// </summary>
        public static void ShowOriginalBillingScreen([CanBeNull] Control screen, bool clearSelections)
        {
            if (screen != null)
            {
                var screenContainer = ScreenContainerPanel.GetMyScreenContainer(screen);

                if (screenContainer.BackHistory.Count > 0 && clearSelections)
                {
                    var historyItem = screenContainer.BackHistory[0];

                    if (historyItem.ScreenType == typeof (BillingScreen) )
                    {
                        var billingLinkInfo = historyItem.LinkInfo as BillingLinkInfo;

                        if (billingLinkInfo != null)
                        {
                            var dictionary = billingLinkInfo.State as Dictionary<string, object>;

                            if (dictionary != null)
                            {
                                foreach (var item in dictionary.Values)
                                {
                                    SelectionViewState.ClearRightGridDataSet(item);
                                }
                            }
                        }
                    }
                }

                // Back runs for any non-null control, whether or not anything was cleared.
                screenContainer.Back();
            }
        }        
        
        protected override void OnLoad(EventArgs e) {
            _workItem.Run();

            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e) {
            // Cleanup happens here on closing as well as on every screen change.
            _workItem.CleanUp();

            base.OnClosing(e);
        }

        protected override void OnShowScreen() {
            _workItem.Activate();

            object state = null;
            bool resetState = false;

            // On the first show of a given link info, Visited is false, so the reload uses
            // resetState true and the flag is set. When the same link info is shown again after
            // OnScreenChanging stored state into it, resetState is false and that state is
            // restored. Without a BillingLinkInfo the reload gets null and false.
            var linkInfo = LinkInfo as BillingLinkInfo;

            if (linkInfo != null)
            {
                state = linkInfo.State;                

                if (!linkInfo.Visited)
                {
                    resetState = true;
                    linkInfo.Visited = true;
                }
            }

            _workItem.ReloadData(state, resetState);

            base.OnShowScreen();
        }
        
        public override void PerformTranslation() {
            // The title goes on both the control Text and the header label before the work item
            // translates its own views.
            Text = BillingStrings.BillingScreen_BillingTitle;
            _outlookNavPaneHeaderLabel1.Text = BillingStrings.BillingScreen_BillingTitle;
            _workItem.PerformTranslation();

            base.PerformTranslation();
        }


        #region Event Subscriber Work Item

        private class EventSubscriber : WorkItem
        {
            private BillingScreen _screen;

            public BillingScreen Screen
            {
                get
                {
                    return _screen;
                }
                set
                {
                    _screen = value;
                }
            }
            
            /// <summary>
            /// Each handler passes the event's BillingLinkInfo unchanged as link data to the target
            /// screen. ShowDetailBill answers two topics.
            /// </summary>
            [EventSubscription("ShowQuickBill")]
            public void ShowQuickBill(object sender, DataEventArgs<BillingLinkInfo> e) {
                _screen.ScreenContainer.DoLink(typeof(QuickBill.QuickBillScreen), e.Data);
            }

            [EventSubscription("ShowDetailBillingScreenFromInvoiceReview")]
            [EventSubscription("ShowDetailBill")]
            public void ShowDetailBill(object sender, DataEventArgs<BillingLinkInfo> e) {
                _screen.ScreenContainer.DoLink(typeof(DetailBilling.DetailBillingScreen), e.Data);
            }
        }

        #endregion

        protected override void OnScreenVisible() {
            base.OnScreenVisible();
            
            // Focus is reset only after the base class has made the screen visible.
            _workItem.ResetFocus();
        }

        protected override void OnScreenChanging(ScreenChangingEventArgs e) {
            // A cancelled change returns before saving state, cleaning up or calling the base
            // handler.
            if (e.Cancel) {
                return;
            }

            var linkInfo = LinkInfo as BillingLinkInfo;

            if (linkInfo != null)
            {
                // This saved state is what OnShowScreen later passes to ReloadData, and what
                // ShowOriginalBillingScreen walks to clear grid data.
                linkInfo.State = _workItem.SaveState();
            }
            _workItem.CleanUp();
            
            base.OnScreenChanging(e);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The header panel is added to Controls after the fill panel. Docking therefore gives it
        /// the top 27 pixels first, and the pad panel fills the rest with 3 pixels of padding
        /// around the workspace.
        /// </summary>
        private void InitializeComponent() {
            this.detailWorkspace = new TabWorkspace();
            this._outlookPanel = new System.Windows.Forms.Panel();
            this._outlookNavPaneHeaderLabel1 = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this._padPanel = new System.Windows.Forms.Panel();
            this._outlookPanel.SuspendLayout();
            this._padPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailWorkspace
            // 
            this.detailWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailWorkspace.Location = new System.Drawing.Point(3, 3);
            this.detailWorkspace.Name = "detailWorkspace";
            this.detailWorkspace.SelectedIndex = 0;
            this.detailWorkspace.Size = new System.Drawing.Size(616, 484);
            this.detailWorkspace.TabIndex = 0;
            // 
            // _outlookPanel
            // 
            this._outlookPanel.Controls.Add(this._outlookNavPaneHeaderLabel1);
            this._outlookPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._outlookPanel.Location = new System.Drawing.Point(0, 0);
            this._outlookPanel.Name = "_outlookPanel";
            this._outlookPanel.Size = new System.Drawing.Size(620, 27);
            this._outlookPanel.TabIndex = 1;
            // 
            // _outlookNavPaneHeaderLabel1
            // 
            this._outlookNavPaneHeaderLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._outlookNavPaneHeaderLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._outlookNavPaneHeaderLabel1.ForeColor = System.Drawing.Color.White;
            this._outlookNavPaneHeaderLabel1.Location = new System.Drawing.Point(0, 0);
            this._outlookNavPaneHeaderLabel1.Name = "_outlookNavPaneHeaderLabel1";
            this._outlookNavPaneHeaderLabel1.Size = new System.Drawing.Size(620, 27);
            this._outlookNavPaneHeaderLabel1.TabIndex = 0;
            this._outlookNavPaneHeaderLabel1.TabStop = false;
            // 
            // _padPanel
            // 
            this._padPanel.Controls.Add(this.detailWorkspace);
            this._padPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._padPanel.Location = new System.Drawing.Point(0, 27);
            this._padPanel.Margin = new System.Windows.Forms.Padding(0);
            this._padPanel.Name = "_padPanel";
            this._padPanel.Padding = new System.Windows.Forms.Padding(3);
            this._padPanel.Size = new System.Drawing.Size(620, 489);
            this._padPanel.TabIndex = 2;
            // 
            // BillingScreen
            // 
            this.Controls.Add(this._padPanel);
            this.Controls.Add(this._outlookPanel);
            this.Name = "BillingScreen";
            this.Size = new System.Drawing.Size(620, 516);
            this._outlookPanel.ResumeLayout(false);
            this._padPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
