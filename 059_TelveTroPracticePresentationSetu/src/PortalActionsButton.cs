using System;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Setup {
    /// <summary>
    /// Define a class, categorized as a button, to contain the portal actions button definition
    /// </summary>
    public partial class PortalActionsButton : FilteredUltraDropDownButton, IPortalMenuView, ITranslator {
        /// <summary>
        /// Create an instance of PortalActionsButton
        /// </summary>
        public PortalActionsButton() {
            this.InitializeComponent();
        }

        /// <summary>
        /// The event signature supporting the Create Portal Click event registration
        /// </summary>
        public event EventHandler CreatePortalClick;

        /// <summary>
        /// Scoped flag: BoundTo sets it for the using block and restores the prior value
        /// afterwards.
        /// </summary>
        private readonly DynamicallyBindable<bool> _initializing = new DynamicallyBindable<bool>(false);
        private ToolHandlerMap[] _toolHandlerMap;
        private string _portalName;

        /// <summary>
        /// The event signature supporting the Enable Print Invoices Click event registration
        /// </summary>
        public event EventHandler EnablePrintInvoicesClick;

        /// <summary>
        /// The event signature supporting the Promote To Full NetClientCS Portal Click event registration
        /// </summary>
        public event EventHandler PromoteToFullNetClientCSClick;

        /// <summary>
        /// The event signature supporting the Enable Mobile CS Portal Click event registration
        /// </summary>
        public event EventHandler EnableMobileCSClick;

        /// <summary>
        /// The event signature supporting the Resend Registration Email Click event registration
        /// </summary>
        public event EventHandler ResendRegistrationEmailClick;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Construct the launcher control and define the subordinate menu options available
        /// </summary>
        protected override void OnCreateControl() {
            // Designer hosts skip this so the menu is not built against unwired events; at runtime
            // it starts with everything unchecked and an empty name until the host calls
            // Initialize again.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this)) {
                this.Initialize(false, false, string.Empty);
            }

            base.OnCreateControl();
        }

        /// <summary>
        /// Define the signatures to create the launcher control and to define the subordinate menu options available
        /// </summary>
        /// <param name="printInvoicesEnabled">A boolean indicating whether to print invoices should be enabled or not</param>
        /// <param name="mobileCSEnabled">A boolean indicating whether mobile CS portal should be enabled or not</param>
        /// <param name="forWhom">The name shown in the portal menu captions</param>
        public void Initialize(bool printInvoicesEnabled, bool mobileCSEnabled, string forWhom) {
            this._portalName = forWhom;
            // Setting a state button's Checked can raise ToolClick; while this flag is true,
            // OnToolClick swallows those clicks so setting initial state does not raise events for
            // the host.
            using (this._initializing.BoundTo(true)) {
                var findPortalButtonMenu =
                    this._toolbarsManager.Tools["FindPortalButtonMenu"] as PopupMenuTool;
                // With no popup menu the map is empty, so every click resolves to no handler and
                // nothing is raised.
                if (findPortalButtonMenu == null) {
                    this._toolHandlerMap = new ToolHandlerMap[0];
                    return;
                }

                // The map snapshots each event's current delegate, so a handler attached after
                // this call is never raised and its menu item stays hidden until Initialize runs
                // again. Item order here decides which visible item gets the group separator
                // below.
                this._toolHandlerMap = new[] {
                    new ToolHandlerMap {
                        EventHandler = this.CreatePortalClick,
                        Tool = findPortalButtonMenu.Tools["CreatePortal"],
                        InFirstGroup = true
                    },
                    new ToolHandlerMap {
                        EventHandler = this.EnablePrintInvoicesClick,
                        Tool = findPortalButtonMenu.Tools["PrintingInvoicesEnabled"],
                        InFirstGroup = false
                    },
                    new ToolHandlerMap {
                        EventHandler = this.PromoteToFullNetClientCSClick,
                        Tool = findPortalButtonMenu.Tools["PromoteToFullNetClientCSPortal"],
                        InFirstGroup = false
                    },
                    new ToolHandlerMap {
                        EventHandler = this.EnableMobileCSClick,
                        Tool = findPortalButtonMenu.Tools["MobileCSEnabled"],
                        InFirstGroup = false
                    },
                    new ToolHandlerMap {
                        EventHandler = this.ResendRegistrationEmailClick,
                        Tool = findPortalButtonMenu.Tools["ResendRegistrationEmail"],
                        InFirstGroup = false
                    }
                };

                ToolHandlerMap testMap = null;
                ToolHandlerMap firstMapInGrouping = null;
                foreach (ToolHandlerMap thm in this._toolHandlerMap) {
                    EventHandler element = thm.EventHandler;
                    bool enabled = element != null;
                    // Items without a subscriber are hidden, so the host chooses the menu contents
                    // by which events it handles.
                    thm.Tool.SharedProps.Visible = enabled;
                    if (enabled) {
                        // Delegates compare by invocation list, so two events wired to the same
                        // single method would both match and the wrong tool could be cast and
                        // checked.
                        if (Equals(element, this.EnablePrintInvoicesClick)) {
                            ((StateButtonTool) thm.Tool).Checked = printInvoicesEnabled;
                        }

                        if (Equals(element, this.EnableMobileCSClick)) {
                            ((StateButtonTool) thm.Tool).Checked = mobileCSEnabled;
                        }

                        if (testMap == null) {
                            testMap = thm;
                        }

                        // The separator goes on the first visible item outside the first group,
                        // and only when a first-group item is visible above it. For example, if
                        // CreatePortal has no handler, PrintingInvoicesEnabled becomes the top
                        // item and gets no separator.
                        if (firstMapInGrouping == null && !thm.InFirstGroup) {
                            firstMapInGrouping = thm;
                            firstMapInGrouping.Tool.InstanceProps.IsFirstInGroup = testMap.InFirstGroup;
                        }
                    }
                }

                ConstructToolBarActionsMenu();
            }
        }

        private EventHandler GetEventHandler(ToolBase tool) {
            // Matching is by tool instance; a click on a tool not in the map, or before
            // Initialize, yields null and raises nothing.
            var result = this._toolHandlerMap.Where(item => item.Tool == tool).Select(item => item.EventHandler).FirstOrDefault();

            return result;
        }

        private void OnToolClick(EventHandler handler) {
            // Don't raise the event if changing state in a binding reaction
            if (this._initializing.Value == false && handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        private void FindPortalButton_Click(object sender, EventArgs e) {
            DropDown();
        }

        private void _toolbarsManager_ToolClick(object sender, ToolClickEventArgs e) {
            this.OnToolClick(this.GetEventHandler(e.Tool));
        }

        /// <summary>
        /// The method required for the ITranslator interface and used for all UI text translations
        /// </summary>
        public void PerformTranslation() {
            this.Text = SetupStrings.PortalActionsButton_Title;
            this._toolbarsManager.Tools["FindPortalButtonMenu"].SharedProps.Caption = SetupStrings.PortalActionsButton_Title;
            this._toolbarsManager.Tools["CreatePortal"].SharedProps.Caption = SetupStrings.PortalUserView_AddPortalToolStripMenuItemText;
            ConstructToolBarActionsMenu();
        }

        /// <summary>
        /// Captions embed the portal name, so this must run after _portalName is set, both on
        /// Initialize and on retranslation.
        /// </summary>
        private void ConstructToolBarActionsMenu() {
            this._toolbarsManager.Tools["PrintingInvoicesEnabled"].SharedProps.Caption = StringFormatter.Format(
                SetupStrings.PortalActionsButton_PrintingInvoicesEnabledCaption,
                _portalName,
                BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)
            );
            this._toolbarsManager.Tools["PromoteToFullNetClientCSPortal"].SharedProps.Caption = StringFormatter.Format(
                SetupStrings.PortalActionsButton_PromoteToFullNetClientCSPortalToolbarMenuCaption,
                _portalName,
                BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)
            );
            this._toolbarsManager.Tools["MobileCSEnabled"].SharedProps.Caption = StringFormatter.Format(
                SetupStrings.PortalActionsButton_MobileCSEnabledToolbarMenuCaption,
                _portalName,
                BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture)
            );
            this._toolbarsManager.Tools["ResendRegistrationEmail"].SharedProps.Caption =
                SetupStrings.PortalUserView_ResendRegistrationEmailToolStripMenuItemText;
        }

        Form IPortalMenuView.FindForm() {
            return this.FindForm();
        }

        private class ToolHandlerMap {
            #region Properties

            public EventHandler EventHandler { get; set; }

            public bool InFirstGroup { get; set; }

            public ToolBase Tool { get; set; }
            #endregion
        }
    }
}
