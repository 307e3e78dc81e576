// Stand-in for the missing class MultipleUpdateFormWithGrid: written from this part's calls
// (TimeAndExpenseBasePresenter.EditSelectedTimeAndExpenseEntries).
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Presentation.Setup;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// The multiple update dialog with a preview grid of the entries it changes. OK hands the update
    /// to the view's presenter, which closes the dialog when the update succeeds.
    /// </summary>
    public class MultipleUpdateFormWithGrid : MultipleUpdateForm
    {
        private readonly string _helpTopic;

        public MultipleUpdateFormWithGrid(string helpTopic)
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
            hevent.Handled = true;
            ZenlelixHelp.Default?.RequestHelp(_helpTopic);
        }
    }
}
