// Missing project class, written from its callers (EditMultipleTaskPresenter, 063 EditMultipleInvoicePresenter):
// the dialog that hosts a MultipleUpdateWithPreview; OK raises Saving, and the dialog closes with OK only
// when no handler cancels it.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    public class MultipleUpdateForm : JalsaLiaForm
    {
        /// <summary>
        /// Exposed through the MultipleUpdateWithPreview property so callers can fill the field
        /// rows and the preview before showing the dialog.
        /// </summary>
        private readonly MultipleUpdateWithPreview _multipleUpdateWithPreview = new MultipleUpdateWithPreview { Dock = DockStyle.Fill, Name = "_multipleUpdateWithPreview" };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        /// <summary>
        /// Only Cancel carries a DialogResult, so it closes the dialog with Cancel without any
        /// code. OK has none, so the dialog stays open until OkButton_Click decides.
        /// </summary>
        private readonly Button _cancelButton = new Button { AutoSize = true, DialogResult = DialogResult.Cancel };
        private readonly Button _okButton = new Button { AutoSize = true };

        public MultipleUpdateForm()
        {
            Name = "MultipleUpdateForm";
            Width = 760;
            Height = 560;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // With right-to-left flow the first control added sits rightmost, so Cancel is on the
            // far right and OK is to its left.
            _buttonPanel.Controls.AddRange(new Control[] { _cancelButton, _okButton });
            Controls.Add(_multipleUpdateWithPreview);
            // The bottom panel is added last. WinForms docks from the end of the collection first,
            // so the panel takes its strip and the Fill control gets the rest.
            Controls.Add(_buttonPanel);
            // Enter goes through the same click handler, so Saving is raised for it too.
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            _okButton.Click += OkButton_Click;
            PerformTranslation();
        }

        /// <summary>Raised by OK; setting Cancel keeps the dialog open.</summary>
        public event CancelEventHandler Saving;

        public MultipleUpdateWithPreview MultipleUpdateWithPreview => _multipleUpdateWithPreview;

        public override void PerformTranslation()
        {
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            _multipleUpdateWithPreview.PerformTranslation();
        }

        /// <summary>
        /// With no handler, or none setting Cancel, the dialog closes with OK.
        /// MultipleUpdateFormWithGrid always sets Cancel, so its dialog stays open here and is
        /// closed later by the presenter.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            var args = new CancelEventArgs();
            Saving?.Invoke(this, args);
            if (!args.Cancel)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
