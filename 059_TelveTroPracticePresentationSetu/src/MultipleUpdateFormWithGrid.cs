// Missing project class, written from its callers (046 ClientView and ContactView edit several contacts at once):
// the multiple update dialog whose preview grid shows the records it changes. OK hands the update to the
// view's presenter, which closes the dialog (IMultipleUpdateView.CloseForm) when the update succeeds.
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    public class MultipleUpdateFormWithGrid : MultipleUpdateForm
    {
        public MultipleUpdateFormWithGrid()
        {
            Name = "MultipleUpdateFormWithGrid";
            Saving += (sender, e) =>
            {
                e.Cancel = true;
                MultipleUpdateView.Presenter?.ProcessUpdates();
            };
        }

        public IMultipleUpdateView MultipleUpdateView => MultipleUpdateWithPreview;
    }
}
