/*
 * Hosts one ClientStaffGroupingHistoryScreen filling a fixed-size dialog, copies the screen's
 * dirty state onto the form, and builds its title from the glossary's singular client and staff
 * terms. On closing, unless the close was already cancelled or the dialog ended with OK, it either
 * discards the screen's edits or, when there are unsaved changes, asks Yes/No/Cancel. Yes closes
 * with OK only if the screen saves, No undoes and closes with Cancel, and any other answer keeps
 * the form open.
 */
namespace TelveTro.Practice.Presentation.Setup {
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;

    /// <summary>
    /// Form used to view/edit client staff groupings.
    /// </summary>
    [NoZenlelixHelp("Handled by screen.")]
    public class ClientStaffGroupingHistoryForm : JalsaLiaForm {
        /// <summary>
        /// Created in InitializeComponent; OnClosing calls its Save and Undo, and the constructor
        /// listens to its IsDirtyChanged event.
        /// </summary>
        private ClientStaffGroupingHistoryScreen _screen;

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="ClientStaffGroupingHistoryScreen"/> embedded by this
        /// form.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientStaffGroupingHistoryScreen Screen {
            get { return _screen; }
        }

        #endregion

        #region Base Overrides

        /// <summary>
        /// Closing override that asks the user if they want to save or 
        /// cancel their changes if they're attempting to exit the form
        /// with unsaved data.
        /// </summary>
        /// <param name="e">
        /// CancelEventArgs instance.
        /// </param>
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            // base.OnClosing runs first, so a cancellation set by other Closing handlers is kept
            // and no prompt is shown.
            if (e.Cancel) {
                return;
            }

            // An OK result means the data was already accepted, so nothing is undone and no prompt
            // appears.
            if (DialogResult == DialogResult.OK) {
                return;
            }

            if (IsDirty) {
                GlossaryTerms gt = GlossaryTerms.Instance;

                string formatString = Strings.ClientStaffGroupingHistoryForm_OnClosingMessage;
                string clientNounSingular = gt.GetGlossaryTerm(CustomTerm.Client).Singular;
                string staffNounSingular = gt.GetGlossaryTerm(CustomTerm.Staff).Singular;
                string msg = StringFormatter.Format(
                    formatString,
                    clientNounSingular,
                    staffNounSingular);

                DialogResult res = MessageBox.Show(
                    this,
                    msg,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                switch (res) {
                    case DialogResult.Yes: {
                        // If Save returns false, the close is cancelled so the user keeps the
                        // unsaved edits and can correct them.
                        if (_screen.Save()) {
                            DialogResult = DialogResult.OK;
                        }
                        else {
                            e.Cancel = true;
                        }
                        break;
                    }
                    case DialogResult.No: {
                        _screen.Undo();

                        // Cleared explicitly so the form's dirty flag matches the discarded edits,
                        // whether or not Undo raises IsDirtyChanged.
                        IsDirty = false;
                        DialogResult = DialogResult.Cancel;
                        break;
                    }
                    // Cancel, or any other result from the message box, keeps the form open with
                    // the edits intact.
                    default: {
                        e.Cancel = true;
                        break;
                    }
                }
            }
            else {
                // Even with no unsaved changes the screen is undone, and the result is forced to
                // Cancel.
                _screen.Undo();

                DialogResult = DialogResult.Cancel;
            }
        }

        #endregion

        private static string GetTitle() {
            GlossaryTerms gt = GlossaryTerms.Instance;

            string formatString = Strings.ClientStaffGroupingHistoryForm_FormTitle;
            string clientNounSingular = gt.GetGlossaryTerm(CustomTerm.Client).Singular;
            string staffNounSingular = gt.GetGlossaryTerm(CustomTerm.Staff).Singular;

            return StringFormatter.Format(formatString, clientNounSingular, staffNounSingular);
        }

        #region JalsaLiaForm Event Handlers

        /// <summary>
        /// Updates the captions for all labels.
        /// </summary>
        public override void PerformTranslation() {
            // The title is rebuilt on each translation, so a change in glossary terms or UI
            // culture is shown.
            Text = GetTitle();

            base.PerformTranslation();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new <see cref="ClientStaffGroupingHistoryForm"/> instance.
        /// </summary>
        public ClientStaffGroupingHistoryForm() {
            InitializeComponent();
            // Subscribed only after InitializeComponent creates the screen; OnClosing relies on
            // this mirrored IsDirty.
            this._screen.IsDirtyChanged += (sender, e) => IsDirty = this._screen.IsDirty;
        }

        private void InitializeComponent() {
            this._screen = new ClientStaffGroupingHistoryScreen();
            this.SuspendLayout();
            // 
            // _screen
            // 
            this._screen.BackColor = System.Drawing.SystemColors.Control;
            this._screen.Dock = DockStyle.Fill;
            this._screen.Location = new System.Drawing.Point(8, 8);
            this._screen.Name = "_screen";
            this._screen.Size = new System.Drawing.Size(446, 276);
            this._screen.TabIndex = 0;
            // 
            // ClientStaffGroupingHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(462, 292);
            this.Controls.Add(this._screen);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ClientStaffGroupingHistoryForm";
            this.Padding = new Padding(8);
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._screen, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
