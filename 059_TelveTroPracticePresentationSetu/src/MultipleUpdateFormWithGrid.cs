// Missing project class, written from its callers (046 ClientView and ContactView edit several contacts at once; 037's
// time-entry presenter edits several entries, with its help topic): the multiple update dialog whose preview grid
// shows the records it changes. OK hands the update to the view's presenter, which closes the dialog
// (IMultipleUpdateView.CloseForm) when the update succeeds.
using System.Windows.Forms;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
    public class MultipleUpdateFormWithGrid : MultipleUpdateForm
    {
        private readonly string _helpTopic;

        public MultipleUpdateFormWithGrid(string helpTopic = null)
        {
            _helpTopic = helpTopic;
            Name = "MultipleUpdateFormWithGrid";
            Saving += (sender, e) =>
            {
                e.Cancel = true;
                MultipleUpdateView.Presenter?.ProcessUpdates();
            };
        }

        public IMultipleUpdateView MultipleUpdateView => MultipleUpdateWithPreview;

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (_helpTopic == null)
            {
                base.OnHelpRequested(hevent);
                return;
            }
            hevent.Handled = true;
            ZenlelixHelp.Default?.RequestHelp(_helpTopic);
        }
    }
}
