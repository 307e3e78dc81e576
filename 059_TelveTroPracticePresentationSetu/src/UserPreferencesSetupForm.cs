using System;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Settings;
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// A general purpose form for editing user preferences.
    /// </summary>
    [NoZenlelixHelpAttribute("Handled by screen")]
    [RememberSizeAndLocationAttribute]
    public class UserPreferencesSetupForm : JalsaLiaForm
    {
        #region Fields (3)

        private UserPreferencesSetupScreen _userPreferencesSetupScreen;
        private System.ComponentModel.IContainer components;
        string _defaultTab = string.Empty;

        #endregion Fields 

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesSetupForm" /> class.
        /// </summary>
        public UserPreferencesSetupForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the default tab to be selected when initially shown
        /// </summary>
        /// <value>The name of the default tab.</value>
        public string DefaultTabName
        {
            get { return _defaultTab; }
            set { _defaultTab = value; }
        }

        /// <summary>
        /// Gets or sets the current staff key.
        /// </summary>
        /// <value>The staff key.</value>
        public object StaffKey
        {
            get { return _userPreferencesSetupScreen.StaffKey; }
            set { _userPreferencesSetupScreen.StaffKey = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [read only].
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get { return _userPreferencesSetupScreen.ReadOnly; }
            set { _userPreferencesSetupScreen.ReadOnly = value; }
        }

        /// <summary>
        /// Show user preferences dialog.  This is the recommended way to show this form.  This will also handle
        /// resizing if necessary.
        /// </summary>
        /// <param name="owner">The owner of this dialog. Warning: null is allowed, so verify that this is set.</param>
        /// <param name="staffKey">The staff the user preferences are for.</param>
        /// <param name="readOnly">if set to <c>true</c> the read-only flag is set.</param>
        /// <param name="defaultTabName">Default name of the tab.</param>
        public static void ShowUserPreferencesDialog(IWin32Window owner, object staffKey, bool readOnly, string defaultTabName)
        {
            using (UserPreferencesSetupForm form = new UserPreferencesSetupForm())
            {
                // The saved size is looked up by form.Name, which InitializeComponent has already
                // set, and applied before ShowDialog; with no saved entry the designer size stays.
                FormSettings fs = ClientSettings.Instance.CurrentStaffSettings.FormSettingsCollection[form.Name];
                if (fs != null && fs.FormSize != form.Size)
                {
                    form.Size = fs.FormSize;
                }
                form.StaffKey = staffKey;
                form.ReadOnly = readOnly;
                form.DefaultTabName = defaultTabName;
                // ShowDialog blocks until the form closes; the result is OK after a successful
                // save from the OK button or from a plain close.
                DialogResult dialogResult = form.ShowDialog(owner);
                if (dialogResult == DialogResult.OK)
                {
                    // Only an OK result refreshes the shared preferences, so a cancelled dialog
                    // leaves the cached values as they were.
                    UserPreferences.Instance.Refresh();
                }
            }
        }

        /// <summary>
        /// OnLoad override.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Call the base first so that events has priority.
            base.OnLoad(e);
            // check for design mode.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                // Select the default tab.
                _userPreferencesSetupScreen.UserPreferencesControl.SetSelectedTab(_defaultTab);
                // Hooked in OnLoad rather than the constructor, and only outside design mode, so
                // the form's dirty flag follows the control only at run time.
                _userPreferencesSetupScreen.UserPreferencesControl.IsDirtyChanged += UserPreferencesSetupControl_IsDirtyChanged;
            }
        }
        #endregion Constructor 

        #region Methods (4)

        // Private Methods (4) 

        private void UserPreferencesSetupForm_Closing(object sender, CancelEventArgs e)
        {
            // Another handler has already cancelled the close, so no save is attempted.
            if (e.Cancel)
            {
                return;
            }
            // Every close that is not already cancelled saves, including the one after OK or
            // Cancel; the true argument is passed only on this path.
            if (_userPreferencesSetupScreen.UserPreferencesControl.Save(true))
            {
                // A close by the window's own close box leaves DialogResult at None; a successful
                // save then counts as OK so the caller refreshes.
                if (DialogResult == DialogResult.None)
                {
                    DialogResult = DialogResult.OK;
                }
            }
            else
            {
                // A failed save keeps the form open so the user can correct the entries.
                e.Cancel = true;
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // The form stays open when the save fails; setting DialogResult before Close lets the
            // closing handler keep it as OK.
            if (_userPreferencesSetupScreen.UserPreferencesControl.Save(false))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }


        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Undo runs before Close so the save in the closing handler finds the original values
            // rather than the edits.
            _userPreferencesSetupScreen.UserPreferencesControl.Undo();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Handles the IsDirtyChanged event of the user preferences setup control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void UserPreferencesSetupControl_IsDirtyChanged(object sender, EventArgs e)
        {
            // Mirrors the control's dirty state onto the form each time it changes.
            IsDirty = _userPreferencesSetupScreen.UserPreferencesControl.IsDirty;
        }
        
        #endregion Methods 

        #region IPerfomsTranslation Members

        /// <summary>
        /// Event fired when its time to translate the UI to the specified culture.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // The title is set here so it follows a change of culture.
            Text = SetupStrings.UserPreferencesSetupForm_FormTitleText;

            // Make sure the size is adequate
            MinimumSize = _userPreferencesSetupScreen.PreferredSize;

        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this._userPreferencesSetupScreen = new TelveTro.Practice.Presentation.Setup.UserPreferencesSetupScreen();
            this.SuspendLayout();
            // 
            // _userPreferencesSetupScreen
            // 
            this._userPreferencesSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._userPreferencesSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userPreferencesSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._userPreferencesSetupScreen.Name = "_userPreferencesSetupScreen";
            this._userPreferencesSetupScreen.Size = new System.Drawing.Size(473, 572);
            this._userPreferencesSetupScreen.StaffKey = null;
            this._userPreferencesSetupScreen.TabIndex = 0;
            this._userPreferencesSetupScreen.OK += new System.EventHandler(this.OKButton_Click);
            this._userPreferencesSetupScreen.Cancel += new System.EventHandler(this.CancelButton_Click);
            // 
            // UserPreferencesSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 572);
            this.Controls.Add(this._userPreferencesSetupScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(489, 632);
            this.Name = "UserPreferencesSetupForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UserPreferencesSetupForm_Closing);
            this.Controls.SetChildIndex(this._userPreferencesSetupScreen, 0);
            this.ResumeLayout(false);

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
