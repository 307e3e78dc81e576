using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.ChangePeriod {
    /// <summary>
    /// Displays the change period information.
    /// </summary>
    [NoZenlelixHelp("Handled by screen.")]
    public class ChangePeriodForm : JalsaLiaForm {
        #region Fields

        /// <summary>
        /// Stays null here since InitializeComponent creates none; Dispose checks for null before
        /// using it.
        /// </summary>
        private IContainer components;
        private ChangePeriodScreen _changePeriodScreen;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePeriodForm"/> class.
        /// </summary>
        public ChangePeriodForm() {
            InitializeComponent();
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Initializes the required designer variables.
        /// </summary>
        private void InitializeComponent() {
            this._changePeriodScreen = new TelveTro.Practice.Presentation.ChangePeriod.ChangePeriodScreen();
            this.SuspendLayout();
            // 
            // _changePeriodScreen
            // 
            this._changePeriodScreen.AutoSize = true;
            this._changePeriodScreen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._changePeriodScreen.BackColor = System.Drawing.SystemColors.Control;
            this._changePeriodScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._changePeriodScreen.Location = new System.Drawing.Point(0, 0);
            this._changePeriodScreen.Margin = new System.Windows.Forms.Padding(0);
            this._changePeriodScreen.Name = "_changePeriodScreen";
            this._changePeriodScreen.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this._changePeriodScreen.Size = new System.Drawing.Size(456, 171);
            this._changePeriodScreen.TabIndex = 0;
            this._changePeriodScreen.OK += new System.EventHandler(this.OKButton_Click);
            this._changePeriodScreen.Cancel += new System.EventHandler(this.CancelButton_Click);
            // 
            // ChangePeriodForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(456, 171);
            this.Controls.Add(this._changePeriodScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePeriodForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChangePeriodForm_Closing);
            this.Controls.SetChildIndex(this._changePeriodScreen, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles the load event of this forms.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(System.EventArgs e) {
            base.OnLoad(e);
            if(!DesignMode) {
                // Set at load and not in the designer, so the dialog stays fixed-size at run time
                // while remaining editable at design time.
                FormBorderStyle = FormBorderStyle.FixedDialog;
            }
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public override void PerformTranslation() {
            // The title is set before base translation and the size after it, so the form fits the
            // translated text.
            Text = PresentationStrings.ChangePeriodForm_ChangePeriodsTitle;
            base.PerformTranslation();
            Size = PreferredSize;
        }

        #endregion

        /// <summary>
        /// Gets the preferred size.
        /// </summary>
        /// <param name="proposedSize">Size of the proposed.</param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize) {
            // Adds the border and caption size to the screen's preferred size, for example a form
            // 472 by 210 with client area 456 by 171 adds 16 by 39.
            Size extra = Size - ClientSize;
            Size preferred = _changePeriodScreen.GetPreferredSize(proposedSize) + extra;
            return preferred;
        }

        /// <summary>
        /// Changes the period form_ closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void ChangePeriodForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Every close, including the window close box, tries to save; a failed save cancels
            // the close and keeps the dialog open.
            if(_changePeriodScreen.Save(true)) {
                // Keeps Cancel when the close came from CancelButton_Click and defaults any other
                // close to OK.
                if(DialogResult == DialogResult.None) {
                    DialogResult = DialogResult.OK;
                }
            } else {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the Click event of the OKButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, System.EventArgs e) {
            // The form stays open when the save fails.
            if(_changePeriodScreen.Save(false)) {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CancelButton_Click(object sender, System.EventArgs e) {
            // Changes are undone before closing, so the Save in the Closing handler has nothing
            // pending from this edit.
            _changePeriodScreen.Undo();
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
