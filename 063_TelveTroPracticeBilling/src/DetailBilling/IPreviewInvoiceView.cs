using System;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Contract the invoice preview controller uses to drive its view.
    /// </summary>
    public interface IPreviewInvoiceView
    {
        /// <summary>
        /// Raised by the view after the previewed invoice has been printed.
        /// </summary>
        event EventHandler InvoicePrinted;

        /// <summary>
        /// The controller is informing the view to takes steps to open the preview document. 
        /// </summary>
        void OpenPreview();

        /// <summary>
        /// The controller is informing the view to takes steps to close the preview document. 
        /// </summary>
        void ClosePreview();

        /// <summary>
        /// The controller is informing the view to handle the specifed exception.
        /// </summary>
        void HandleException(Exception e);

        void ReloadData();

        void HandleNavigateEvent();

        void HandleFailedSave();

        void ShowError(string error);
    }
}
