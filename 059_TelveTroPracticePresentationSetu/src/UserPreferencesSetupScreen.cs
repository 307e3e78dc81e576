/*
 * Wraps the user preferences editing control with a bottom row holding a reset link and OK and
 * Cancel buttons. Button clicks are re-raised as this screen's OK and Cancel events, so saving,
 * undoing and closing are left to the subscriber, which in the hosting form saves or undoes
 * through UserPreferencesControl. StaffKey and ReadOnly pass straight through to the inner
 * control, and each change of either re-evaluates whether the reset link is shown.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// A screen for editing user preferences.
    /// </summary>
    public class UserPreferencesSetupScreen : ApplicationScreenBase
    {
        #region Fields

        private Button _cancelButton;
        private Button _okButton;
        private UserPreferencesSetupControl _userPreferencesSetupControl;
        private TableLayoutPanel _tableLayoutPanelUserPreferencesSetupScreen;
        private LinkLabel _resetLinkLabel;
        private IContainer components;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [OK].
        /// </summary>
        public event EventHandler OK;

        /// <summary>
        /// Occurs when [cancel].
        /// </summary>
        public event EventHandler Cancel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesSetupScreen" /> class.
        /// </summary>
        public UserPreferencesSetupScreen()
        {
            // Form designer generated.
            InitializeComponent();
            // The designer sets StaffKey to null on the inner control directly, bypassing this
            // class's setter, so visibility must be computed once here; with a null key the link
            // starts hidden.
            SetResetLinkLabelVisibility();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the user preferences setup control.
        /// </summary>
        /// <value>Instance of <see cref="UserPreferencesSetupControl"/>.</value>
        [Browsable(false)]
        public UserPreferencesSetupControl UserPreferencesControl
        {
            get { return _userPreferencesSetupControl; }
        }


        /// <summary>
        /// Gets or sets the current staff key.
        /// </summary>
        /// <value>The staff key.</value>
        public object StaffKey
        {
            get
            {
                return _userPreferencesSetupControl.StaffKey;
            }
            set
            {
                // The != on object compares references, so a newly boxed int equal to the current
                // key still counts as a change and is pushed to the control again.
                if (_userPreferencesSetupControl.StaffKey != value)
                {
                    _userPreferencesSetupControl.StaffKey = value;

                    // Set visibility of the reset controls
                    SetResetLinkLabelVisibility();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [read only].
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get { return _userPreferencesSetupControl.ReadOnly; }
            set 
            { 
                // Only an actual change of the flag is forwarded, so repeated assignments of the
                // same value do not touch the control or the link.
                if (_userPreferencesSetupControl.ReadOnly != value)
                {
                    _userPreferencesSetupControl.ReadOnly = value;

                    // Set visibility of the reset controls
                    SetResetLinkLabelVisibility();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs the translation necessary for this control to support localization.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            // The format string is filled with the singular glossary terms for Preference and
            // Staff, in that order, so the link text follows any custom terminology.
            _resetLinkLabel.Text = StringFormatter.Format(SetupStrings.UserPreferencesSetupScreen_ResetLinkLabelText, 
                glossaryTerms.GetGlossaryTerm(CustomTerm.Preference).Singular,
                glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular);

            // standard OK/Cancel strings.
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }



        /// <summary>
        /// Gets the size of the screen.
        /// </summary>
        /// <param name="proposedSize">Size of the proposed.</param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; the inner control's preferred size is returned, and
            // the hosting form copies this screen's preferred size into its MinimumSize when
            // translating.
            return _userPreferencesSetupControl.PreferredSize;
        }

        /// <summary>
        /// Sets the reset link label visibility.
        /// </summary>
        private void SetResetLinkLabelVisibility()
        {
            // Shown only when editable and the key is a boxed int: ReadOnly false with key 5 shows
            // it, while a null key, a non-int key, or ReadOnly true hides it.
            _resetLinkLabel.Visible = !_userPreferencesSetupControl.ReadOnly && _userPreferencesSetupControl.StaffKey is int;
        }

        /// <summary>
        /// Internal method to fire OK event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // The delegate is null when nothing has subscribed, so the check avoids a
            // NullReferenceException; the hosting form subscribes its save-and-close handler here.
            if (OK != null)
            {
                OK(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Internal method to fire the Cancel event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            // The hosting form subscribes a handler that undoes unsaved edits, sets
            // DialogResult.Cancel and closes.
            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the _resetLinkLabel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void _resetLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Defaults are applied to the inner control only; nothing is persisted until a later
            // save, such as from OK or when the hosting form closes.
            _userPreferencesSetupControl.ResetToDefaults();
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._resetLinkLabel = new System.Windows.Forms.LinkLabel();
            this._tableLayoutPanelUserPreferencesSetupScreen = new System.Windows.Forms.TableLayoutPanel();
            this._userPreferencesSetupControl = new TelveTro.Practice.Presentation.Setup.UserPreferencesSetupControl();
            this._tableLayoutPanelUserPreferencesSetupScreen.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.CausesValidation = false;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(358, 6);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 6, 7, 7);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(277, 6);
            this._okButton.Margin = new System.Windows.Forms.Padding(0, 6, 3, 7);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // _resetLinkLabel
            // 
            this._resetLinkLabel.AutoSize = true;
            this._resetLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resetLinkLabel.Location = new System.Drawing.Point(6, 0);
            this._resetLinkLabel.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this._resetLinkLabel.Name = "_resetLinkLabel";
            this._resetLinkLabel.Size = new System.Drawing.Size(271, 36);
            this._resetLinkLabel.TabIndex = 17;
            this._resetLinkLabel.TabStop = true;
            this._resetLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._resetLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._resetLinkLabel_LinkClicked);
            // 
            // _tableLayoutPanelUserPreferencesSetupScreen
            // 
            this._tableLayoutPanelUserPreferencesSetupScreen.AutoSize = true;
            this._tableLayoutPanelUserPreferencesSetupScreen.ColumnCount = 3;
            this._tableLayoutPanelUserPreferencesSetupScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelUserPreferencesSetupScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelUserPreferencesSetupScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelUserPreferencesSetupScreen.Controls.Add(this._okButton, 1, 0);
            this._tableLayoutPanelUserPreferencesSetupScreen.Controls.Add(this._resetLinkLabel, 0, 0);
            this._tableLayoutPanelUserPreferencesSetupScreen.Controls.Add(this._cancelButton, 2, 0);
            this._tableLayoutPanelUserPreferencesSetupScreen.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._tableLayoutPanelUserPreferencesSetupScreen.Location = new System.Drawing.Point(0, 563);
            this._tableLayoutPanelUserPreferencesSetupScreen.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanelUserPreferencesSetupScreen.Name = "_tableLayoutPanelUserPreferencesSetupScreen";
            this._tableLayoutPanelUserPreferencesSetupScreen.RowCount = 1;
            this._tableLayoutPanelUserPreferencesSetupScreen.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelUserPreferencesSetupScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelUserPreferencesSetupScreen.Size = new System.Drawing.Size(440, 36);
            this._tableLayoutPanelUserPreferencesSetupScreen.TabIndex = 18;
            // 
            // _userPreferencesSetupControl
            // 
            this._userPreferencesSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userPreferencesSetupControl.Location = new System.Drawing.Point(0, 0);
            this._userPreferencesSetupControl.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this._userPreferencesSetupControl.Name = "_userPreferencesSetupControl";
            this._userPreferencesSetupControl.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this._userPreferencesSetupControl.Size = new System.Drawing.Size(440, 563);
            this._userPreferencesSetupControl.StaffKey = null;
            this._userPreferencesSetupControl.TabIndex = 3;
            // 
            // UserPreferencesSetupScreen
            // 
            this.Controls.Add(this._userPreferencesSetupControl);
            this.Controls.Add(this._tableLayoutPanelUserPreferencesSetupScreen);
            this.Name = "UserPreferencesSetupScreen";
            this.Size = new System.Drawing.Size(440, 599);
            this._tableLayoutPanelUserPreferencesSetupScreen.ResumeLayout(false);
            this._tableLayoutPanelUserPreferencesSetupScreen.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container may never be created, so it is disposed only when
                // present; child controls are released by the base Dispose.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
