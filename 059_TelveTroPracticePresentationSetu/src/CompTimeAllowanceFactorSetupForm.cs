using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Setup {
    [NoZenlelixHelp("Handled by screen")]
    public class CompTimeAllowanceFactorSetupForm : JalsaLiaForm {

        private CompTimeAllowanceFactorSetupScreen _compTimeAllowanceFactorSetupScreen;
        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent() {
            this._compTimeAllowanceFactorSetupScreen = new CompTimeAllowanceFactorSetupScreen();
            this.SuspendLayout();
            // 
            // _compTimeAllowanceFactorSetupScreen
            // 
            this._compTimeAllowanceFactorSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._compTimeAllowanceFactorSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._compTimeAllowanceFactorSetupScreen.Location = new System.Drawing.Point(8, 8);
            this._compTimeAllowanceFactorSetupScreen.Name = "_compTimeAllowanceFactorSetupScreen";
            this._compTimeAllowanceFactorSetupScreen.Size = new System.Drawing.Size(582, 314);
            this._compTimeAllowanceFactorSetupScreen.TabIndex = 0;
            this._compTimeAllowanceFactorSetupScreen.IsDirtyChanged += new System.EventHandler(this.CompTimeAllowanceFactorSetupScreen_IsDirtyChanged);
            // 
            // CompTimeAllowanceFactorSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(598, 330);
            this.Controls.Add(this._compTimeAllowanceFactorSetupScreen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompTimeAllowanceFactorSetupForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._compTimeAllowanceFactorSetupScreen, 0);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Releases the unmanaged resources used by the Form and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            
            if (disposing) {
                // The screen is disposed explicitly because it is held in a field created outside
                // any designer component container.
                this._compTimeAllowanceFactorSetupScreen.Dispose();

            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Initializes new instance of the <see cref="CompTimeAllowanceFactorSetupForm"/> class.
        /// </summary>
        public CompTimeAllowanceFactorSetupForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Returns or sets whether this forms editors should be put in a read-only mode.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly {
            get {
                return this._compTimeAllowanceFactorSetupScreen.ReadOnly;
            }
            set {
                this._compTimeAllowanceFactorSetupScreen.ReadOnly = value;
            }
        }

        /// <summary>
        /// Firm setup data showing this time allowance factor defaults.
        /// </summary>
        public FirmSetupFacade DataSource {
            get {
                return this._compTimeAllowanceFactorSetupScreen.DataSource;
            }
            set {
                // Goes through SetDataBinding rather than a plain property set, while the getter
                // reads the screen's DataSource.
                this._compTimeAllowanceFactorSetupScreen.SetDataBinding(value);
            }
        }

        #region Form events
        /// <summary>
        /// Raised when the form is closing. 
        /// </summary>
        /// <param name="e">The event argument.</param>
        /// <remarks>
        /// For more information, read: 
        /// http://www.codeproject.com/KB/cs/exitingform.aspx
        /// </remarks>
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            // Skipped when a base handler already cancelled, or when the dialog was accepted with
            // OK, so an explicit save never triggers the prompt again.
            if (!e.Cancel && this.DialogResult != DialogResult.OK) {
                if (this.IsDirty) {
                    switch (MessageBox.Show(this, SetupStrings.CompTimeAllowanceFactorSetupForm_DoYouWantToSaveChangesPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) {
                        case DialogResult.Yes:
                            // Commits the pending edit before closing. Setting DialogResult to OK
                            // tells the caller to keep the changes.
                            this._compTimeAllowanceFactorSetupScreen.EndCurrentEdit();
                            this.DialogResult = DialogResult.OK;
                            break;

                        case DialogResult.No:
                            // Discards the pending edit so that the bound data returns to its last
                            // committed values before the caller sees Cancel.
                            this._compTimeAllowanceFactorSetupScreen.CancelCurrentEdit();
                            this.DialogResult = DialogResult.Cancel;
                            break;

                        // Cancel, or closing the message box any other way, keeps the dialog open
                        // with the edits intact.
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else {
                    // Even when the form is not dirty, any edit still pending in the screen is
                    // rolled back, and the caller always gets Cancel.
                    this._compTimeAllowanceFactorSetupScreen.CancelCurrentEdit();
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Raised when the form is loaded.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnLoad(System.EventArgs e) {
            base.OnLoad(e);

            // Clears any result left over from an earlier showing, so the close check does not
            // treat a reused dialog as already accepted with OK.
            this.DialogResult = DialogResult.None;
            // Loading and binding may have raised the dirty flag. Resetting it here means only
            // changes the user makes will prompt on close.
            this.IsDirty = false;
        }

        /// <summary>
        /// Raised when the <see cref="ScreenBase"/>'s dirty status changes.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event argument.</param>
        private void CompTimeAllowanceFactorSetupScreen_IsDirtyChanged(object sender, System.EventArgs e) {
            // Mirrors the screen's flag onto the form, because the close check reads the form's
            // IsDirty and not the screen's.
            this.IsDirty = this._compTimeAllowanceFactorSetupScreen.IsDirty;
        }
        #endregion
        #region Public events
        /// <summary>
        /// Raised when the screen is saving changes.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Saving {
            add {
                // Handlers are attached directly to the screen, so the sender they receive is the
                // screen and not this form.
                this._compTimeAllowanceFactorSetupScreen.Saving += value;
            }
            remove {
                this._compTimeAllowanceFactorSetupScreen.Saving -= value;
            }
        }
        /// <summary>
        /// Raised when the screen is undoing changes.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undoing {
            add {
                this._compTimeAllowanceFactorSetupScreen.Undoing += value;
            }
            remove {
                this._compTimeAllowanceFactorSetupScreen.Undoing -= value;
            }
        }
        #endregion

        #region Translation
        /// <summary>
        /// Performs the translation for the form.
        /// </summary>
        public override void PerformTranslation() {
            base.PerformTranslation();
            this.Text = SetupStrings.CompTimeAllowanceFactorSetupForm_FormTitleText;
        }
        #endregion
    }
}
