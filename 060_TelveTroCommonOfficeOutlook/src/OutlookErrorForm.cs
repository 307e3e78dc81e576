/*
 * Shows a modal dialog about a failed Outlook call, at most one at a time, and suppresses all
 * later dialogs once the user ticks the "do not display" box. Show builds the form around an
 * OutlookComWrapperException. PerformTranslation sets the captions, fills the details text from
 * ExceptionDataSet, then shrinks the form so the details start hidden. The Details button grows or
 * shrinks the form by that same height. The table panel's Paint handler draws the alert icon
 * chosen from OutlookIsDisabled.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TelveTro.Common.Office.Outlook
{
    using System.Data;

    public partial class OutlookErrorForm : Controls.JalsaLiaForm
    {
        /// <summary>
        /// Static, so one tick of the checkbox silences the dialog for every later Show call in the
        /// process, not just this form.
        /// </summary>
        private static bool _disable;

        private readonly OutlookComWrapperException _exception;

        /// <summary>
        /// Tracks whether the details text box is currently revealed; starts false because
        /// PerformTranslation collapses the form.
        /// </summary>
        private bool _windowExpanded;

        /// <summary>
        /// Height of the details text box as measured in PerformTranslation; stays 0 until then, so
        /// the Details toggle would not resize the form before that call.
        /// </summary>
        private int _windowExpandSize;

        /// <summary>
        /// Stays null until PerformTranslation picks one, and the Paint handler draws nothing while
        /// it is null.
        /// </summary>
        private Icon _alertIcon;

        /// <summary>
        /// Static guard that keeps a second error dialog from opening while one is already shown
        /// modally.
        /// </summary>
        private static bool _isShowing;

        /// <summary>
        /// Prevents a default instance of the <see cref="OutlookErrorForm"/> class from being created.
        /// </summary>
        /// <param name="ex"> The ex. </param>
        private OutlookErrorForm(OutlookComWrapperException ex)
        {
            InitializeComponent();
            _exception = ex;
        }

        /// <summary>
        /// Instance accessor over the static flag, so setting it on any form affects every later
        /// Show call.
        /// </summary>
        public bool Disable
        {
            get
            {
                return _disable;
            }

            set
            {
                _disable = value;
            }
        }

        /// <summary>
        /// Shows the specified owner.
        /// </summary>
        /// <param name="owner"> The owner. </param>
        /// <param name="ex"> The ex. </param>
        public static void Show(IWin32Window owner, OutlookComWrapperException ex)
        {
            // Returns without showing anything when the user has disabled the dialog or another
            // one is already open.
            if (!_disable && !_isShowing)
            {
                using (OutlookErrorForm form = new OutlookErrorForm(ex))
                {
                    // The flag is set just before the blocking ShowDialog call and cleared after
                    // it returns.
                    _isShowing = true;
                    form.ShowDialog(owner);
                    _isShowing = false;
                }
            }
        }

        /// <summary>
        /// Fills the error text.
        /// </summary>
        private void FillErrorText()
        {
            DataSet exceptions = ExceptionDataSet.DataSet;

            if (_exception == null)
            {
                return;
            }

            if (exceptions.Tables[0] == null)
            {
                return;
            }

            DataRow[] myrows = ExceptionDataSet.GetExceptionData(_exception);

            if (myrows == null)
            {
                return;
            }

            StringBuilder errorText = new StringBuilder();

            // Each matching row adds four blocks: cause, resolution, the Outlook message and the
            // stack trace. The last two come from the exception itself, so they repeat once per
            // row.
            foreach (DataRow row in myrows)
            {
                string causeMessage = OfficeStrings.OutlookErrorForm_N_A;
                // A null column value falls back to the localized "N/A" text.
                if (row["cause_message"] != null)
                {
                    causeMessage = row["cause_message"].ToString();
                }
                errorText.Append(OfficeStrings.OutlookErrorForm_Cause);
                errorText.AppendLine();
                errorText.Append(causeMessage);
                errorText.AppendLine();
                errorText.AppendLine();

                string resolutionMessage = OfficeStrings.OutlookErrorForm_N_A;
                if (row["resolution_message"] != null)
                {
                    resolutionMessage = row["resolution_message"].ToString();
                }
                errorText.Append(OfficeStrings.OutlookErrorForm_Resolution);
                errorText.AppendLine();
                errorText.Append(resolutionMessage);
                errorText.AppendLine();
                errorText.AppendLine();

                errorText.Append(OfficeStrings.OutlookErrorForm_MessageFromOutlook);
                errorText.AppendLine();
                errorText.Append(_exception.OutlookMessage);
                errorText.AppendLine();
                errorText.AppendLine();

                errorText.Append(OfficeStrings.OutlookErrorForm_AdditionalInformation);
                errorText.AppendLine();
                errorText.AppendLine(_exception.StackTrace);
                errorText.AppendLine();
                errorText.AppendLine();
            }

            _outlookErrorTextBox.Text = errorText.ToString();
        }

        /// <summary>
        /// Handles the Click event of the _detailsButton control.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void _detailsButton_Click(object sender, EventArgs e)
        {
            // Expanding and collapsing adjust Height by the same amount. For example, with the
            // designer's 262-pixel text box, the form grows by 262 and later shrinks back by 262.
            if (_windowExpanded)
            {
                _detailsButton.Text = OfficeStrings.OutlookErrorForm_View_Details;
                Height -= _windowExpandSize;
                Refresh();
            }
            else
            {
                _detailsButton.Text = OfficeStrings.OutlookErrorForm_Hide_Details;
                Height += _windowExpandSize;
                Refresh();
            }

            _windowExpanded = !_windowExpanded;
        }

        /// <summary>
        /// Handles the CheckedChanged event of the _disableCheckBox control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void _disableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_disableCheckBox.Checked)
            {
                MessageBox.Show(
                    this,
                    StringFormatter.Format(
                        OfficeStrings.OutlookErrorForm_DisableWindowMessage,
                        OfficeUtil.OutlookPrettyName,
                        OfficeUtil.ProductName),
                    StringFormatter.Format(OfficeStrings.OutlookErrorForm_Title, OfficeUtil.OutlookPrettyName),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // Runs for both checking and unchecking, so clearing the box before closing turns the
            // dialog back on. The information message appears only when the box is checked.
            _disable = _disableCheckBox.Checked;
        }

        /// <summary>
        /// Handles the Paint event of the _tableLayoutPanelOutLookError control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
        private void _tableLayoutPanelOutLookError_Paint(object sender, PaintEventArgs e)
        {
            if (_alertIcon == null)
            {
                return;
            }

            // Draws at (10,10) at the error icon's own size, inside the fixed 45-pixel column to
            // the left of the labels.
            e.Graphics.DrawIconUnstretched(_alertIcon, new Rectangle(new Point(10, 10), SystemIcons.Error.Size));
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _disableCheckBox.Text = OfficeStrings.OutlookErrorForm_DoNotDisplayCheckbox;
            _detailsButton.Text = OfficeStrings.OutlookErrorForm_ViewDetails;
            _closeButton.Text = OfficeStrings.OutlookErrorForm_Close;

            // The text is filled first and the box height is read before the form shrinks. The
            // collapsed form then hides exactly the text box's height, and the Details toggle
            // restores that same amount.
            FillErrorText();
            _windowExpandSize = _outlookErrorTextBox.Height;
            Height -= _windowExpandSize;

            // The form is already collapsed at this point, so a null exception leaves it collapsed
            // with empty labels and no icon.
            if (_exception == null)
            {
                return;
            }

            // A disabled Outlook gets the error icon and "features disabled" wording. Any other
            // failure gets the exclamation icon and a "see error information" prompt.
            if (_exception.OutlookIsDisabled)
            {
                _alertIcon = SystemIcons.Error;
                _errorLabel1.Text =
                    StringFormatter.Format(OfficeStrings.OutlookErrorForm_FatalErrorMessage, OfficeUtil.OutlookPrettyName);
                _errorLabel2.Text =
                    StringFormatter.Format(
                        OfficeStrings.OutlookErrorForm_FeaturesDisabledMessage,
                        OfficeUtil.OutlookPrettyName,
                        OfficeUtil.ProductName);

                Text = OfficeStrings.OutlookErrorForm_Outlook_Error;
            }
            else
            {
                _alertIcon = SystemIcons.Exclamation;
                _errorLabel1.Text =
                    StringFormatter.Format(
                        OfficeStrings.OutlookErrorForm_UnableToProcessRequest,
                        OfficeUtil.OutlookPrettyName);
                _errorLabel2.Text = OfficeStrings.OutlookErrorForm_SeeErrorInformation;

                Text = OfficeStrings.OutlookErrorForm_Outlook_Information;
            }
        }
    }
}
