/*
 * Builds a user control around a single panel of type TPanel, which InitializeComponent creates,
 * docks to fill and adds, and which the constructor links back to this control. On Load the panel
 * is sent to the back of the z-order and, outside the designer, initialized and configured with
 * the shared glossary terms. Setting UserPrivileges hands the privileges to the nearest
 * privilege-provider descendants, then walks the control tree so consumers and grid editing combos
 * apply them; OnLoad repeats that walk. It also offers message box wrappers and a recursive
 * transparent-background helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;

namespace TelveTro.Common.Controls.SmartControls.UserControl {
    public class SmartUserControlBase<TPanel> : System.Windows.Forms.UserControl, ISmartUserControlBase, IUserPrivilegeProvider, ISmartUserControl, ISmartUserControlTransparentBackground where TPanel : SmartPanel, new() {
        private PrivilegesBase _userPrivileges;

        private IContainer components;

        /// <summary>
        /// Holds the panel created in InitializeComponent; it stays null until that call runs.
        /// </summary>
        public TPanel smartPanelControl;

        /// <summary>
        /// Static, so it only affects instances constructed after it is set; existing instances
        /// keep their panel settings.
        /// </summary>
        public static bool DefaultAutoScrollingAndDoubleBuffering { get; set; } = false;

        public SmartUserControlBase() {
            // Must run first, because the SmartPanel property reads smartPanelControl, which is
            // null until InitializeComponent creates it.
            this.InitializeComponent();

            SmartPanel.SmartUserControl = this;

            if( DefaultAutoScrollingAndDoubleBuffering ) { 
                SmartPanel.AutoScroll = true;
                SmartPanel.EnableDoubleBuffering();
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public virtual PresenterBase Presenter { get; set; }

        [Browsable(true)]
        [Description( "Allow products to show smart grids as disabled instead of read only when not in edit mode.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool ShowSmartGridsDisabledNonEditMode { get; set; }

        public SmartPanel SmartPanel => smartPanelControl;

        public virtual void HandleUserPreferencesChanged( object sender, EventArgs e ) { }

        public virtual void HandleGlossaryTermsChanged( object sender, GlossaryTermsChangedEventArgs e ) { }

        /// <summary>
        /// The base implementation handles nothing and returns false; derived controls override
        /// these to take over state changes.
        /// </summary>
        public virtual bool HandleControlState( bool enable ) {
            return false;
        }

        public virtual bool HandleControlState( Control control, bool enable ) {
            return false;
        }

        public void SetBackColorToTransparent() {
            SetBackColorToTransparent(this);
        }

        private static void SetBackColorToTransparent( Control mainControl ) {
            // Only panels and controls marked for transparent backgrounds are changed, but
            // children of every control are still visited; this control implements the marker
            // interface, so it turns transparent too.
            if( mainControl is SmartPanel || mainControl is ISmartUserControlTransparentBackground ) {
                mainControl.BackColor = Color.Transparent;
            }

            foreach( Control childControl in mainControl.Controls ) {
                SetBackColorToTransparent( childControl );
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public PrivilegesBase UserPrivileges {
            get => _userPrivileges;
            set {
                _userPrivileges = value;

                // Controls is enumerated as object, hence the cast to Control.
                foreach( var control in Controls ) {
                    DistributeUserPrivilegesRecursively( (Control)control, _userPrivileges );
                }

                // After distribution, the whole tree is walked so consumers apply the new
                // privileges right away, not only at load.
                ApplySecurityRecursively(this, UserPrivileges);
            }
        }

        /// <summary>
        /// Descends only until it meets a provider; that provider takes over its own subtree. For
        /// example, a nested SmartUserControlBase receives the value and its own setter continues
        /// the distribution below it.
        /// </summary>
        private static void DistributeUserPrivilegesRecursively( Control control, PrivilegesBase privileges ) {
            if( control is IUserPrivilegeProvider iup ) {
                iup.UserPrivileges = privileges;
            } else {
                foreach( var childControl in control.Controls ) {
                    DistributeUserPrivilegesRecursively( (Control) childControl, privileges );
                }
            }
        }

        #region Messagebox convenience methods

        public virtual DialogResult PromptMessage(string text) {
            return MessageBox.Show(this, text);
        }

        public virtual DialogResult PromptMessage(string text, string caption) {
            return MessageBox.Show(this, text, caption);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons) {
            return MessageBox.Show(this, text, caption, buttons);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) {
            return MessageBox.Show(this, text, caption, buttons, icon);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) {
            return MessageBox.Show(this, text, caption, buttons, icon, defaultButton);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options) {
            return MessageBox.Show(this, text, caption, buttons, icon, defaultButton, options);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options, bool displayHelpButton) {
            // Unlike the overloads above, these two pass no owner window to MessageBox.Show.
            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options, displayHelpButton);
        }

        public virtual DialogResult PromptMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options, string helpFilePath) {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton, options, helpFilePath);
        }

        #endregion

        protected override void Dispose( bool disposing ) {
            // Disposes the designer container when present; base.Dispose then disposes the child
            // controls, including the panel.
            if( disposing && components != null ) {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Event Handling

        private void SmartUserControl_Load(object sender, EventArgs e) {
            // Index Count - 1 moves the panel to the back of the z-order, so controls that derived
            // classes add draw over it.
            Controls.SetChildIndex(smartPanelControl, (Controls.Count - 1));

            // Skipped in the designer so the panel initialization and glossary configuration run
            // only at runtime.
            if( !DesignEnvironment.InDevStudio ) {
                PerformLoadRelatedInitialization();
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad( e );
            // base.OnLoad raises Load first, so SmartUserControl_Load has already run when
            // security is applied.
            ApplySecurityRecursively(this, UserPrivileges);
        }

        private static void ApplySecurityRecursively( Control control, PrivilegesBase privileges ) {
            foreach( Control childControl in control.Controls ) {
                // A nested smart user control is skipped together with its whole subtree, since it
                // applies privileges through its own setter and OnLoad.
                if( childControl is ISmartUserControlBase ) {
                    continue;
                }

                if( childControl is IUserPrivilegeConsumer iupc) { 
                    iupc.ApplyPrivileges(privileges); 
                } else {
                    // Combos that a grid uses for editing are not reached through Controls, so
                    // they are read from the grid's dictionaries; either combo of a pair may be
                    // null and is then skipped.
                    if( childControl is SmartGridBase smartGridControl ) {
                        // Get any smart combos used for editting from a grid.
                        foreach( Dictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>> primaryKeyColumnAndValue in smartGridControl.SecondaryCombosUsedForEditting.Values ) {
                            foreach( KeyValuePair<SmartComboBase, SmartComboBase> comboPair in primaryKeyColumnAndValue.Values ) {
                                if( comboPair.Key != null ) {
                                    comboPair.Key.ApplyPrivileges(privileges);
                                }

                                if( comboPair.Value != null ) {
                                    comboPair.Value.ApplyPrivileges(privileges);
                                }
                            }
                        }
                    }
                }

                ApplySecurityRecursively(childControl, privileges);
            }
        }

        #endregion

        #region Interface

        /// <summary>
        ///     Common code to execute when the user control is instantiated.
        /// </summary>
        private void PerformLoadRelatedInitialization() {
            // Instance properties are initialized before ConfigureSmartControls runs with all
            // actions.
            SmartPanel.InitializeInstanceProperties();
            var glossaryTerms = GlossaryTerms.Instance;
            SmartPanel.ConfigureSmartControls(glossaryTerms, SmartPanel.SmartControlActions.All);
        }

        #endregion

        /// <summary>
        /// The new() constraint on TPanel lets the panel be created here; the Load handler wired
        /// here drives the runtime initialization.
        /// </summary>
        private void InitializeComponent() {
            smartPanelControl = new TPanel();
            SuspendLayout();

            smartPanelControl.Dock = DockStyle.Fill;
            smartPanelControl.Location = new Point(0, 0);
            smartPanelControl.Name = "smartPanelControl";
            smartPanelControl.Size = new Size(150, 150);
            smartPanelControl.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(smartPanelControl);
            Name = "SmartUserControl";
            Load += SmartUserControl_Load;

            ResumeLayout(false);
        }
    }
}
