/*
 * Modal dialog that shows read-only multi-line error text, with a details button and an OK button.
 * Presenters hook these buttons through the ViewDetails and DismissDialog events, and
 * PerformTranslation sets the button captions from localized strings.
 */
namespace TelveTro.Practice.Presentation.Setup.DeleteDetails {
    using System;
    using System.Windows.Forms;
    using TelveTro.Common.Controls;
    using TelveTro.Practice.Resources;

    public partial class HistoricalErrorMessageForm : JalsaLiaForm, IDisplayHistoricalErrorMessageView {
        public HistoricalErrorMessageForm() {
            InitializeComponent();
        }

        public string ErrorMessage {
            get {
                return _messageLabel.Text;
            }

            set {
                _messageLabel.Text = value;
            }
        }

        #region Events

        public event EventHandler ViewDetails;

        public event EventHandler DismissDialog;

        #endregion Events

        #region Form Event Handlers

        /// <summary>
        /// Subscribers run synchronously, for example opening a details dialog. Only after they
        /// return does DialogResult OK close this form. With no subscriber, the click does nothing.
        /// </summary>
        private void _viewDetails_Click(object sender, EventArgs e) {
            if (this.ViewDetails != null) {
                this.ViewDetails(this, EventArgs.Empty);
                DialogResult = DialogResult.OK;
            }
        }

        public override void PerformTranslation() {
            _viewDetails.Text = Strings.HistoricalErrorMessageForm_ViewDetails;
            _okButton.Text = Strings.HistoricalErrorMessageForm_OK;
        }

        /// <summary>
        /// The designer gives this button DialogResult Cancel and makes it both accept and cancel
        /// button. A DismissDialog subscriber takes the place of the explicit Close.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e) {
            if (this.DismissDialog != null)
                this.DismissDialog(this, EventArgs.Empty);
            else
                this.Close();
        }

        #endregion Form Event Handlers
    }
}
