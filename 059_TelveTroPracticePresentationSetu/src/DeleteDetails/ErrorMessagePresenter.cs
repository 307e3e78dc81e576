/*
 * Shows a modal error dialog with DisplayMessage. When the user asks for details, it opens a
 * historical related-data dialog over ErrorDataSet, owned by the message form.
 */
namespace TelveTro.Practice.Presentation.Setup.DeleteDetails {
    using System;
    using System.Data;
    using System.Windows.Forms;

    public class ErrorMessagePresenter {
        public DataSet ErrorDataSet { get; set; }
        public string DisplayMessage { get; set; }

        public void ShowErrorDialog(IWin32Window owner) {
            using (var view = new HistoricalErrorMessageForm {ErrorMessage = DisplayMessage}) {
                view.ViewDetails += _view_ViewDetails;

                view.ShowDialog(owner);
            }
        }

        private void _view_ViewDetails(object sender, EventArgs e) {
            HistoricalRelatedDataPresenter historicalPresenter = new HistoricalRelatedDataPresenter {
                ErrorDataSet = ErrorDataSet
            };

            // The sender is the message form itself, so the details dialog is parented to the
            // still-open message dialog.
            historicalPresenter.ShowRelatedDataDialog(DisplayMessage, (IWin32Window)sender, HistoricalDataForm.Mode.Historical);
        }
    }
}
