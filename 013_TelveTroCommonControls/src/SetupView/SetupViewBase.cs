/*
 * A WinForms base control for setup screens that arranges a list pane, a search filter, a top
 * panel and a detail area. Subclasses supply the real panels and workspaces by overriding virtual
 * properties that return null here. Queries such as the dirty flag, the done-button visibility or
 * the current selection create a request args object, raise a global CAB event and read back Data,
 * falling back to a default when nobody subscribes. Two private flags record whether the search
 * filter or text label has been hidden, so later height-change notifications leave the top panel
 * alone. Theme colours are applied on Load and again on every XP theme change until Dispose
 * unhooks that handler. PageUp, PageDown, Return and Escape are routed to the enter/cancel model
 * or view stored in the WorkItem under fixed topic keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.Services;
using Infragistics.Win;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Common.Controls.SetupView {

    [SmartPart]
    public partial class SetupViewBase : UserControl, IOnTheFlyControl, ISaveableView, ISetupView, ISingleFilterControlUser {
        #region Common members
        #region Public properties
        /// <summary>
        /// Injected by CAB; the key handlers read its State, SmartParts and Services, and Dispose
        /// sets it back to null.
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }
        /// <summary>
        /// If there are multiple filters add them to the filter panel and adjust control sizes
        /// </summary>
        /// <param name="filterSingleLine"></param>
        public void AddCustomFilter(FilterSingleLine filterSingleLine) {
            // Both flags are set before any layout change, so later OnSearchFilterHeightChanged
            // calls no longer resize the top panel and the custom filter line keeps its height.
            _hidingTextLabel = true;
            _hidingSearchFilter = true;
            if (TopPanel != null)
            {
                TopPanel.Show();
                this.SearchFilterWorkspace.Hide();
                this.ViewDockTextLabel.Hide();
                TopPanel.Controls.Add(filterSingleLine);
                TopPanel.Height = filterSingleLine.Height;
            }
            if (Splitter != null) {
                Splitter.Margin = new Padding(Splitter.Margin.Left, Splitter.Margin.Top, Splitter.Margin.Right, Splitter.Margin.Bottom);                    
            }
        }
        /// <summary>
        /// Publishes the current splitter distance as the pair's Key and the top panel width as its
        /// Value, but only when a subscriber exists and both controls are supplied.
        /// </summary>
        public virtual void RestoreSplitterSettings(string viewName) {
            if (null != CabSearchFilterRepositionControls && null != Splitter && null != TopPanel) {
                CabSearchFilterRepositionControls(this, new DataEventArgs<KeyValuePair<int, int>>(new KeyValuePair<int, int>(Splitter.SplitterDistance, TopPanel.Width)));
            }
        }
        #endregion

        #region Public events
        /// <summary>
        /// Request events hand subscribers an args object whose Data they fill in; the publishing
        /// member reads Data back after the call returns.
        /// </summary>
        [EventPublication("Should we handle this page up/down request", PublicationScope.Global)]
        public event EventHandler<DataRequestEventArgs<bool>> CabShouldHandlePageUpDown;
        [EventPublication("Main view loaded", PublicationScope.Global)]
        public event EventHandler CabMainViewLoad;
        [EventPublication("Save request", PublicationScope.Global)]
        public event EventHandler<TelveTro.Common.Model.SetupView.SaveRequestEventArgs> CabEnterCancelSaveRequest;
        [EventPublication("Get dirty flag", PublicationScope.Global)]
        public event EventHandler<DataRequestEventArgs<bool>> CabGetDirtyFlag;
        [EventPublication("Set done button visible", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<bool>> CabEnterCancelSetDoneButtonVisible;
        [EventPublication("Get done button visible", PublicationScope.Global)]
        public event EventHandler<DataRequestEventArgs<bool>> CabEnterCancelGetDoneButtonVisible;
        [EventPublication("Search results get current selection key", PublicationScope.Global)]
        public event EventHandler<DataRequestEventArgs<object>> CabSearchResultsGetCurrentSelectionKey;
        /// <summary>
        /// The pair carries the splitter distance as Key and the top panel width as Value.
        /// </summary>
        [EventPublication("Search filter reposition controls", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<KeyValuePair<int, int>>> CabSearchFilterRepositionControls;
        [EventPublication("Prepare for on the fly operation", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<Object>> CabPrepareForOnTheFlyOperation;
        #endregion

        #region Public subscriptions
        [EventSubscription("Search filter, height changed")]
        public void OnSearchFilterHeightChanged(object sender, DataEventArgs<int> e) {
            // The label height is added only while the label is shown; for example, a 40-pixel
            // filter and a 22-pixel label give a 62-pixel top panel.
            int labelHeight = 0;
            if (!_hidingTextLabel && ViewDockTextLabel != null)
            {
                labelHeight = ViewDockTextLabel.Height;
            }
            // Once AddCustomFilter or HideSearchPanels has set the flag, filter height changes are
            // ignored.
            if (!_hidingSearchFilter && TopPanel != null)
            {
                TopPanel.Height = e.Data + labelHeight;
            }
        }
        [EventSubscription("Done clicked")]
        public void CabEnterCancelDone(object sender, EventArgs e) {
            // The "Done clicked" broadcast closes the view by raising Close through OnClose.
            OnClose(e);
        }
        #endregion

        #region Public virtual properties
        /// <summary>
        /// Grows or shrinks the control by the gap between the largest detail item and the detail
        /// workspace. For example, a 482x512 control with a 300x200 workspace and a 350x260 item
        /// gives 532x572. DetailWorkspace must be supplied by a subclass.
        /// </summary>
        public virtual Size CalculateDesiredSizeBasedOnDetailItem(Size largestItemSize) {
            Size toReturn = Size;
            toReturn.Height = Size.Height + (largestItemSize.Height - DetailWorkspace.Size.Height);
            toReturn.Width = Size.Width + (largestItemSize.Width - DetailWorkspace.Size.Width);
            return toReturn;
        }
        public virtual void SetTextLabel(string label) {
            if (ViewDockTextLabel != null)
            {
                ViewDockTextLabel.Text = label;
            }
        }
        public void HideSearchPanels(bool hideLabel) {
            // When true, the whole top panel disappears. When false, only the filter workspace is
            // hidden and the top panel shrinks to the label height. In both cases the list panel
            // is hidden and the splitter's first panel collapses.
            if (hideLabel)
            {
                if (TopPanel != null) {
                    this.TopPanel.Hide();
                }
            }
            else
            {
                // Stops later filter height notifications from growing the top panel back.
                _hidingSearchFilter = true;
                this.SearchFilterWorkspace.Hide();
                if (ViewDockTextLabel != null && TopPanel != null)
                {
                    TopPanel.Height = ViewDockTextLabel.Height;
                }
                if(Splitter != null) {
                    // Adds 3 pixels of top margin to the splitter each time this branch runs.
                    Splitter.Margin = new Padding(Splitter.Margin.Left, (Splitter.Margin.Top+3), Splitter.Margin.Right, Splitter.Margin.Bottom);                    
                }
            }
            // ListPanel is used without a null check, so callers need a subclass that supplies it.
            ListPanel.Hide();
            if (Splitter != null) {
                Splitter.Panel1Collapsed = true;
            }
        }
        #endregion



        #region Public virtual protected properties
        /// <summary>
        /// Null means the subclass has no such control. RefreshColors, DetailViewUsesTabWorkspace,
        /// HideSearchPanels and HasList dereference several of these members directly, so
        /// subclasses must return real controls for them.
        /// </summary>
        public virtual OutlookNavPaneHeaderLabel ViewDockTextLabel {
            get {
                return null;
            }
        }
        public virtual SplitContainer Splitter {
            get {
                return null;
            }
        }
        public virtual Panel TopPanel {
            get {
                return null;
            }
        }
        public virtual Panel ListPanel
        {
            get
            {
                return null;
            }
        }
        public virtual Panel ListBottomPanel {
            get {
                return null;
            }
        }
        public virtual Panel ListBorderPanel
        {
            get
            {
                return null;
            }
        }
        public virtual Panel DetailBorderPanel
        {
            get
            {
                return null;
            }
        }
        public virtual Panel DetailPanel
        {
            get
            {
                return null;
            }
        }
        public virtual Panel DetailCenterPanel
        {
            get
            {
                return null;
            }
        }
        public virtual Panel DetailBottomPanel
        {
            get
            {
                return null;
            }
        }
        public virtual CommonDeckWorkspace AddEditDeleteWorkspace {
            get {
                return null;
            }
        }
        public virtual CommonDeckWorkspace EnterCancelWorkspace {
            get {
                return null;
            }
        }
        public virtual CommonDeckWorkspace SearchResultsWorkspace
        {
            get
            {
                return null;
            }
        }
        public virtual CommonDeckWorkspace SearchFilterWorkspace
        {
            get
            {
                return null;
            }
        }
        public virtual CommonDeckWorkspace DetailWorkspace
        {
            get
            {
                return null;
            }
        }
        #endregion
        #endregion
        #region Private members
        #region Fields
        private bool _hidingSearchFilter;
        private bool _hidingTextLabel;
        /// <summary>
        /// Makes Dispose run its cleanup once, even if it is called repeatedly.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Starts as DockStyle.None and is updated only by DockListPaneAtNewPosition with a
        /// non-None style.
        /// </summary>
        private DockStyle _lastDockPosition;
        private System.ComponentModel.IContainer components;
        #endregion
        #region Ctor/Dtor
        public SetupViewBase() {
            InitializeComponent();
            // ThemeChanged is static, so it keeps this control referenced until Dispose removes
            // the handler.
            XPThemes.ThemeChanged += XPThemes_ThemeChanged;
        }

        #region Dispose
        protected override void Dispose(bool disposing) {
            // The lock and the flag keep cleanup to one pass; the finally block runs base disposal
            // and sets the flag even if cleanup throws.
            lock (this) {
                if (_disposed)
                    return;

                try {
                    if (disposing) {
						if (components != null) {
							components.Dispose();
						}

                        // Without this unsubscribe, the static event would keep calling
                        // RefreshColors on a disposed control.
                        XPThemes.ThemeChanged -= XPThemes_ThemeChanged;

                        WorkItem = null;
                        SingleFilterControlAction = null;
                    }
                }
                finally {
                    base.Dispose(disposing);
                    _disposed = true;
                }
            }
        }
        #endregion
        #endregion
        #endregion
        #region Events handlers
        private void SetupView_Load(object sender, EventArgs e) {
            // Colours are skipped in the designer, where subclass panels may not exist; the Load
            // broadcast is raised in both cases.
            if (!DesignMode) {
                RefreshColors();
            }
            if (CabMainViewLoad != null) {
                CabMainViewLoad(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Sets a deck's BackColor property and applies the same background color to the workspace's smart panel (if the smart part has one)
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="c"></param>
        private static void SetWorkspaceBackColor(DeckWorkspace workspace, Color c) {
            workspace.BackColor = c;
            // Only the deck's active smart part gets the colour; other smart parts in the deck
            // keep theirs until they are active during a later refresh.
            var part = workspace.ActiveSmartPart as ISmartUserControlBase;
            if (null != part) {
                part.SmartPanel.BackColor = c;
            }
        }
        protected virtual void RefreshColors() {
            // The menu bar gradient colour serves as the theme colour for the container and the
            // workspaces, while border panels get the navigation pane border colour.
            Color outlookThemeColor = Infragistics.Win.Office2003Colors.MainMenuBarGradientLight;
            //the menu background color is also our theme color
            if (null != this.Splitter) {
                this.Splitter.BackColor = outlookThemeColor;
            }
            DetailPanel.BackColor = outlookThemeColor;
            if (null != this.ListPanel) {
                this.ListPanel.BackColor = outlookThemeColor;
            }
            if (null != this.TopPanel)
            {
                TopPanel.BackColor = outlookThemeColor;
            }
            SetWorkspaceBackColor(AddEditDeleteWorkspace, outlookThemeColor);
            SetWorkspaceBackColor(EnterCancelWorkspace, outlookThemeColor);
            SetWorkspaceBackColor(SearchFilterWorkspace, outlookThemeColor);
            this.BackColor = outlookThemeColor;

            // A tabbed detail view or an inactive app theme gives the centre panel the Control
            // colour; otherwise it uses the Window colour.
            if (DetailViewUsesTabWorkspace() || !XPThemes.IsAppThemeActive) {
                DetailCenterPanel.BackColor = Color.FromKnownColor(KnownColor.Control);
            } else {
                DetailCenterPanel.BackColor = Color.FromKnownColor(KnownColor.Window);
            }

            //Set all panels which have a border to the proper color
            ListBorderPanel.BackColor = Infragistics.Win.Office2003Colors.OutlookNavPaneBorder;
            DetailBorderPanel.BackColor = Infragistics.Win.Office2003Colors.OutlookNavPaneBorder;
        }
        #region Window key handling
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // PageUp and PageDown are consumed only when a model is returned; otherwise normal key
            // processing continues.
            if (keyData == Keys.PageUp) {
                //Check if page up should be handled
                IEnterCancelModel entercancelModel = GetEnterCancelModelForPageUpDown();
                if (null != entercancelModel) {
                    entercancelModel.PageUp();
                    return true;
                }
            }
            if (keyData == Keys.PageDown) {
                //Check if page down should be handled
                IEnterCancelModel entercancelModel = GetEnterCancelModelForPageUpDown();
                if (null != entercancelModel) {
                    entercancelModel.PageDown();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private IEnterCancelModel GetEnterCancelModelForPageUpDown() {
            // With no subscriber, Data stays false and no model is used. When a subscriber answers
            // true, WorkItem must already be set.
            var shouldHandlePageUpDown = new DataRequestEventArgs<bool>();
            if (null != CabShouldHandlePageUpDown) {
                CabShouldHandlePageUpDown(this, shouldHandlePageUpDown);
            }
            if (shouldHandlePageUpDown.Data) {
                return WorkItem.State["topic://SearchResultsControl/entercancelmodel"] as IEnterCancelModel;
            }
            return null;
        }

        protected override bool ProcessDialogKey(Keys keyData) {
            // Return is swallowed whenever EnterAsTab is off, even if no model is stored. With
            // EnterAsTab on, or with no preferences service, the key goes to base processing.
            if (keyData == Keys.Return && WorkItem != null) {
                var service = WorkItem.Services.Get<IUserPreferencesService>();
                if (service != null && !service.EnterAsTab) {
                    var entercancelModel = WorkItem.State["topic://SearchResultsControl/entercancelmodel"] as IEnterCancelModel;
                    if (null != entercancelModel) {
                        entercancelModel.Enter();
                    }
                    return true;
                }
            } else if (keyData == Keys.Escape) {
                // Escape clicks the cancel button of the enter/cancel view registered among the
                // WorkItem's smart parts and consumes the key only when that view exists.
                var entercancelView = WorkItem.SmartParts["topic://SearchResultsControl/entercancelview"] as IEnterCancelView;
                if (null != entercancelView) {
                    entercancelView.ClickCancelButton();
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }
        #endregion
        /// <summary>
        /// Some views may choose to put their detail view individual control member of a tabbed workspace, as in member maintenance
        /// This method will detect that case and return true when the control set satisfies the condition tested[ie single container)
        /// </summary>
        /// <returns></returns>
        protected bool DetailViewUsesTabWorkspace() {
            //if there are no controls or more than one control in the detail center panel reutun false
            if (DetailCenterPanel.Controls.Count != 1 || !(DetailCenterPanel.Controls[0] is CommonDeckWorkspace)) {
                return false;
            }

            // The method accepts only this chain, with exactly one child at each level: a deck
            // workspace in the centre panel, its single child, a SmartPanel, another deck
            // workspace and finally a CommonTabWorkspace. Any other shape returns false.
            var dwork = DetailCenterPanel.Controls[0];
            // if there are multiple controls in the workspace, return false
            if (dwork.Controls.Count != 1) {
                return false;
            }
            var smartPartPanel = dwork.Controls[0];
            if ((smartPartPanel.Controls.Count != 1 || !(smartPartPanel.Controls[0] is SmartPanel))) {
                return false;
            }
            var smartPanel = smartPartPanel.Controls[0];
            // a smart panel has a single control
            if ((smartPanel.Controls.Count != 1 || !(smartPanel.Controls[0] is CommonDeckWorkspace))) {
                return false;
            }
            var activeWorkspace = smartPanel.Controls[0];
            // if the decorker workspace has more than one smart  part, return false
            if (activeWorkspace.Controls.Count != 1 || !(activeWorkspace.Controls[0] is CommonTabWorkspace)) {
                return false;
            }

            return true;
        }


        private void XPThemes_ThemeChanged(object sender, EventArgs e) {
            // Recolours the control whenever the Windows theme changes.
            RefreshColors();
        }
        #region ISaveableView Members

        public bool Save(bool showConfirmationPrompt) {
            // With no subscriber there is nothing to save, so the method reports success.
            // Otherwise the subscriber's SaveSucceeded decides the result.
            if (null != this.CabEnterCancelSaveRequest) {
                TelveTro.Common.Model.SetupView.SaveRequestEventArgs savePreview = new TelveTro.Common.Model.SetupView.SaveRequestEventArgs() { ShowConfirmationPrompt = showConfirmationPrompt };
                CabEnterCancelSaveRequest(this, savePreview);
                return savePreview.SaveSucceeded;
            }
            return true;
        }

        #endregion

        #region ISetupView Members

        public bool LoadItem(string primaryKeyColumn, int primaryKey) {
            // First republishes the splitter layout, then passes the boxed primaryKey to prepare
            // the on-the-fly operation. The result is always true.
            if (null != CabSearchFilterRepositionControls && null != this.Splitter && null != TopPanel) {
                CabSearchFilterRepositionControls(this, new DataEventArgs<KeyValuePair<int, int>>(new KeyValuePair<int, int>(this.Splitter.SplitterDistance, TopPanel.Width)));
            }
            if (null != CabPrepareForOnTheFlyOperation) {
                CabPrepareForOnTheFlyOperation(this, new DataEventArgs<object>(primaryKey));
            }
            return true;
        }

        public object GetCurrentValueFromList(string columnName) {
            // Returns whatever the selection subscriber puts in Data, or null when nobody
            // subscribes.
            if (null != CabSearchResultsGetCurrentSelectionKey) {
                var getCurrentValueFromList = new DataRequestEventArgs<object>();
                CabSearchResultsGetCurrentSelectionKey(this, getCurrentValueFromList);
                return getCurrentValueFromList.Data;
            }
            return null;
        }

        #endregion

        #region IOnTheFlyControl Members

        public bool SetData(IAddOnTheFlyData addDataProvider) {
            return false;
        }
        public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize) {
            //Get our current size
            int currentWidth = ListPanel.DisplayRectangle.Width;
            int currentHeight = ListPanel.DisplayRectangle.Height;
            ListPanel.Dock = newPosition;
            if (newPosition != DockStyle.None) {
                if (Splitter != null) {
                    Splitter.Dock = newPosition;
                }
            }
            // Moving from a side dock to top or bottom, or forcing a resize, sets the list height
            // to a fraction of the old height when the new height is not smaller. For example, an
            // old height of 600 becomes 300 when forced and 200 otherwise.
            if (bForceResize || _lastDockPosition == DockStyle.Left || _lastDockPosition == DockStyle.Right) {
                if (newPosition == DockStyle.Top || newPosition == DockStyle.Bottom) {
                    if (currentHeight <= ListPanel.DisplayRectangle.Height) {
                        if (bForceResize) {
                            ListPanel.ClientSize = new Size(ListPanel.DisplayRectangle.Width, currentHeight / 2);
                        } else {
                            ListPanel.ClientSize = new Size(ListPanel.DisplayRectangle.Width, currentHeight / 3);
                        }
                    }
                }
            }

            // Moving from top or bottom to a side sets the width to a quarter of the old width,
            // for example from 800 to 200, when the new width is not smaller.
            if (_lastDockPosition == DockStyle.Top || _lastDockPosition == DockStyle.Bottom) {
                if (newPosition == DockStyle.Left || newPosition == DockStyle.Right) {
                    if (currentWidth <= ListPanel.DisplayRectangle.Width) {
                        ListPanel.ClientSize = new Size(currentWidth / 4, ListPanel.DisplayRectangle.Height);
                    }
                }
            }
            // None is not recorded, so the next call still compares against the last real docking
            // side.
            if (newPosition != DockStyle.None) {
                _lastDockPosition = newPosition;
            }
        }

        #endregion

        #region ISetupView Members


        /// <summary>
        /// Reads false when nobody answers; setting the value does nothing without a subscriber.
        /// </summary>
        public bool DoneButtonVisible {
            get {
                if (null != CabEnterCancelGetDoneButtonVisible) {
                    DataRequestEventArgs<bool> eventArgs = new DataRequestEventArgs<bool>();
                    CabEnterCancelGetDoneButtonVisible(this, eventArgs);
                    return eventArgs.Data;
                }
                return false;
            }
            set {
                if (null != CabEnterCancelSetDoneButtonVisible) {
                    CabEnterCancelSetDoneButtonVisible(this, new DataEventArgs<bool>(value));
                }
            }
        }

        /// <summary>
        /// Reads false when no subscriber reports the dirty flag.
        /// </summary>
        public bool IsDirty {
            get {
                if (null != CabGetDirtyFlag) {
                    DataRequestEventArgs<bool> eventArgs = new DataRequestEventArgs<bool>();
                    CabGetDirtyFlag(this, eventArgs);
                    return eventArgs.Data;
                }
                return false;
            }
        }

        public bool HasList {
            get {
                // Follows the list panel's Visible state, which is false after HideSearchPanels
                // and also while a parent is hidden.
                return ListPanel.Visible;
            }
        }
        #endregion
        #region IOnTheFlyControl Members


        /// <summary>
        /// Raised only through OnClose, which the "Done clicked" subscription calls.
        /// </summary>
        public event EventHandler Close;

        protected virtual void OnClose(EventArgs e) {
            if (Close != null) {
                Close(this, e);
            }
        }
        #endregion
        #region ISaveableView Members

        public bool SaveRecord() {
            // Always asks subscribers to show the confirmation prompt.
            return Save(true);
        }

        #endregion

        #region ISingleFilterControlUser Members

        /// <summary>
        /// Stored for ISingleFilterControlUser and cleared on Dispose.
        /// </summary>
        public Action<System.Windows.Forms.Control> SingleFilterControlAction {
            get;
            set;
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Sets the default 482x512 size and wires Load, which applies colours and publishes the
        /// main-view-loaded event.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "SetupViewBase";
            this.Size = new Size(482, 512);
            this.Load += new EventHandler(this.SetupView_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
