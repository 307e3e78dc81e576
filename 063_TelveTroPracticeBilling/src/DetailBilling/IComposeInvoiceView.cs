using System;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Responsibilities of the view:
    /// - Delegate all events to the controller
    /// Responsibilities of the controller:
    /// - Handle all events from the view
    /// - Present validation and error prompts through the view.
    /// 
    /// The interface methods are intentionally very explicit and should never be used for logic.
    /// </summary>
    public interface IComposeInvoiceView
    {
        bool ReadOnly { get; }
        /// <summary>
        /// Text currently selected in the document viewer.
        /// </summary>
        string ViewerSelectedText { get; }

        void OpenOrCreateComposedInvoice();
        void OpenComposedInvoice();
        /// <summary>
        /// Returns false when the document could not be saved.
        /// </summary>
        bool SaveComposedInvoice();
        void CloseComposedInvoice();
        void Close();
        void HandleException(Exception e);
        void ShowError(string error);
        void ReloadData();
        void HandleNavigateEvent();
        /// <summary>
        /// Called after a save fails so the view can react.
        /// </summary>
        void HandleFailedSave();
    }
}
