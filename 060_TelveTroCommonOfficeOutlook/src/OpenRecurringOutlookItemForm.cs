/*
 * Builds a modal dialog that asks whether to open one occurrence of a recurring item or the whole
 * series. The constructor lays out the controls. PerformTranslation fills in every text and picks
 * the question by the type of Item, so Item should be set before it runs. Choice reads the radio
 * buttons after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Asks whether to open one occurrence of a recurring Outlook item or the whole series.
    /// OK with the occurrence chosen gives Choice Occurrence; otherwise Series.
    /// </summary>
    public class OpenRecurringOutlookItemForm : Controls.JalsaLiaForm
    {
        /// <summary>What the user chose to open.</summary>
        public enum OpenRecurringOutlookItemChoice
        {
            /// <summary>
            /// The values equal those of OpenRecurringItemChoice, so a cast between the two enums
            /// keeps the meaning.
            /// </summary>
            Occurrence = OpenRecurringItemChoice.OpenOccurrence,
            Series = OpenRecurringItemChoice.OpenSeries
        }

        /// <summary>Longer subjects are cut to this many characters in the question.</summary>
        private const int MaximumSubjectLength = 40;

        /// <summary>
        /// A height of 0 leaves the height unbounded, so long questions wrap at 320 pixels and fit
        /// inside the 350-pixel client width with its 10-pixel padding.
        /// </summary>
        private readonly Label _questionLabel = new Label { AutoSize = true, MaximumSize = new Size(320, 0) };
        /// <summary>
        /// The occurrence is preselected, and both buttons share one parent panel, so checking one
        /// clears the other.
        /// </summary>
        private readonly RadioButton _occurrenceRadioButton = new RadioButton { AutoSize = true, Checked = true };
        private readonly RadioButton _seriesRadioButton = new RadioButton { AutoSize = true };
        private readonly Button _okButton = new Button { DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new Button { DialogResult = DialogResult.Cancel };

        public OpenRecurringOutlookItemForm()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            // With right-to-left flow, the first control added sits rightmost, which puts Cancel
            // to the right of OK.
            buttons.Controls.Add(_cancelButton);
            buttons.Controls.Add(_okButton);
            // Turning wrapping off keeps the label, both options and the button row in a single
            // column.
            FlowLayoutPanel layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill, Padding = new Padding(10), WrapContents = false };
            layout.Controls.AddRange(new Control[] { _questionLabel, _occurrenceRadioButton, _seriesRadioButton, buttons });
            Controls.Add(layout);
            // Enter acts as OK and Escape as Cancel.
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ClientSize = new Size(350, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>The recurring item (appointment or task) the question is about.</summary>
        public Item Item { get; set; }

        /// <summary>
        /// Choice reflects only the radio state, not DialogResult, so after Cancel it still reports
        /// whichever option was checked.
        /// </summary>
        public OpenRecurringOutlookItemChoice Choice =>
            _occurrenceRadioButton.Checked ? OpenRecurringOutlookItemChoice.Occurrence : OpenRecurringOutlookItemChoice.Series;

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = OfficeStrings.OpenRecurringOutlookItemForm_OpenRecurringItem;
            _occurrenceRadioButton.Text = OfficeStrings.OpenRecurringOutlookItemForm_OpenOccurrence;
            _seriesRadioButton.Text = OfficeStrings.OpenRecurringOutlookItemForm_OpenSeries;
            _okButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = TelveTro.Common.Controls.ControlStrings.Dialog_Cancel_Button;
            // A null Item is not a TaskItem, so it gets the appointment wording with an empty
            // subject.
            _questionLabel.Text = StringFormatter.Format(
                Item is TaskItem ? OfficeStrings.OpenRecurringOutlookItemForm_Task : OfficeStrings.OpenRecurringOutlookItemForm_Appointment,
                AbbreviateSubject(Item == null ? string.Empty : Item.Subject));
        }

        /// <summary>The subject as it is, or cut with an ellipsis when longer than the question allows.</summary>
        internal static string AbbreviateSubject(string subject)
        {
            subject = subject ?? string.Empty;
            // A 45-character subject passes its first 40 characters to the abbreviation format,
            // while a 40-character subject is kept whole.
            return subject.Length <= MaximumSubjectLength
                ? subject
                : StringFormatter.Format(OfficeStrings.OpenRecurringOutlookItemForm_AbbreviatedSubject, subject.Substring(0, MaximumSubjectLength));
        }
    }
}
