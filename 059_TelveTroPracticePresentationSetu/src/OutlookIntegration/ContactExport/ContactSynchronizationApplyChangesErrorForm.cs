/*
 * Builds a fixed layout in the constructor: a message band, a five-column details list and a
 * bottom OK panel. The list is refilled each time Errors is assigned. Rows are built not from the
 * assigned errors directly but from the models an ApplyChangeErrorFormPresenter produces from
 * them, with one ListView row and four sub-items per model.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using TelveTro.Common.Controls;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Lists the changes that contact synchronization could not apply, one line per error, with the
    /// contact it concerns and the reason.
    /// </summary>
    internal class ContactSynchronizationApplyChangesErrorForm : JalsaLiaForm
    {
        private readonly Label _messageLabel;
        private readonly ListView _errorListView;
        private readonly Button _okButton;
        /// <summary>
        /// Keeps the list exactly as last assigned, null included. The view is rebuilt only in the
        /// Errors setter, so changing this list's contents afterwards does not update the rows.
        /// </summary>
        private IList<ContactSynchronizationApplyChangeError> _errors;

        public ContactSynchronizationApplyChangesErrorForm()
        {
            // AutoSize is off and the height is fixed, so a long message wraps inside its 40-pixel
            // band instead of resizing the label.
            _messageLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40, Padding = new Padding(8) };
            // HideSelection is false, so the chosen row stays highlighted when focus moves to the
            // OK button.
            _errorListView = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            // Column widths add up to 150 + 100 + 150 + 150 + 300 = 850 pixels, which fits inside
            // the 880-pixel client width set below.
            _errorListView.Columns.Add(SetupStrings.ContactSynchronizationApplyChangesErrorForm_Change, 150);
            _errorListView.Columns.Add(SetupStrings.ContactSynchronizationApplyChangesErrorForm_ContactType, 100);
            _errorListView.Columns.Add(SetupStrings.ContactSynchronizationApplyChangesErrorForm_FileAs, 150);
            _errorListView.Columns.Add(SetupStrings.ContactSynchronizationApplyChangesErrorForm_Company, 150);
            _errorListView.Columns.Add(SetupStrings.ContactSynchronizationApplyChangesErrorForm_Details, 300);

            _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            // The panel still has its default 200-pixel width here, so with the default 75-pixel
            // button the X position is 200 - 75 - 8 = 117. The right anchor then keeps that
            // 8-pixel gap once docking stretches the panel.
            _okButton.Location = new System.Drawing.Point(buttonPanel.Width - _okButton.Width - 8, 8);
            buttonPanel.Controls.Add(_okButton);

            Text = SetupStrings.ContactSynchronizationApplyChangesErrorForm_Title;
            _messageLabel.Text = SetupStrings.ContactSynchronizationApplyChangesErrorForm_Message;
            AcceptButton = _okButton;
            // Using OK as both the accept and the cancel button lets Enter and Escape close the
            // dialog with the same result.
            CancelButton = _okButton;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(880, 360);
            // Docking lays out the last-added control first, so the bottom panel and the label
            // claim their bands before the list view fills what remains. Changing this order
            // changes which control gets the space.
            Controls.Add(_errorListView);
            Controls.Add(_messageLabel);
            Controls.Add(buttonPanel);
        }

        /// <summary>
        /// The errors to show; setting the list fills the view again.
        /// </summary>
        public IList<ContactSynchronizationApplyChangeError> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                // Painting is suspended while the rows are cleared and refilled, and the EndUpdate
                // call below must run for the list to redraw.
                _errorListView.BeginUpdate();
                _errorListView.Items.Clear();
                // A null assignment leaves the list empty rather than failing.
                if (value != null)
                {
                    foreach (var model in new ApplyChangeErrorFormPresenter(value).Models)
                    {
                        var item = new ListViewItem(model.ChangeDisplayName);
                        item.SubItems.Add(model.ChangeContactType);
                        item.SubItems.Add(model.ChangePracticeContactFileAs);
                        item.SubItems.Add(model.ChangePracticeCompany);
                        // The last cell joins the error type and text, so a type shown as Conflict
                        // with the text Missing gives "Conflict: Missing".
                        item.SubItems.Add(model.ErrorType + ": " + model.ErrorText);
                        _errorListView.Items.Add(item);
                    }
                }
                _errorListView.EndUpdate();
            }
        }
    }
}
