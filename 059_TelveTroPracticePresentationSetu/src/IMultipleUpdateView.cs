/*
 * Declares what a multiple-update view offers its presenter: caption and label texts, a preview
 * grid with its data source, the field items to choose from, the values entered per field,
 * busy-state brackets, a result-limit warning and message prompts. The view and the presenter
 * reference each other through the Presenter property here and IMultipleUpdatePresenter.View.
 */
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.FieldItems;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Interface for the multiple update view.
    /// </summary>
    public interface IMultipleUpdateView : IBaseView
    {
        string Caption { get; set; }
        string GridLabelText { get; set; }
        string RightLabelText { get; set; }
        bool AllowRemove { get; set; }
        object PreviewDataSource { get; set; }
        /// <summary>
        /// Points back to the presenter driving this view; IMultipleUpdatePresenter.View is the
        /// reverse link, so both are set for a working pair.
        /// </summary>
        IMultipleUpdatePresenter Presenter { get; set; }
        
        UltraGrid PreviewGrid { get; }
        MultipleUpdateControl UpdateControl { get; }

        /// <summary>
        /// Supplies the field items offered to the user together with a separate default item.
        /// </summary>
        void SetFieldItems(List<FieldItem> fieldItems, FieldItem defaultFieldItem);
        /// <summary>
        /// A non-generic Hashtable, so keys and values come back as object and need casting.
        /// </summary>
        System.Collections.Hashtable FieldUpdateValues { get; }
        void CloseForm(System.Windows.Forms.DialogResult result);
        /// <summary>
        /// Pairs with EndBusyState; long work goes between the two calls.
        /// </summary>
        void BeginBusyState();
        void EndBusyState();
        System.Windows.Forms.DialogResult DisplayUpdateConfirmation(string message);
        /// <summary>
        /// The warning is given as separate left and right text parts.
        /// </summary>
        void SetResultLimitWarningText(string leftText, string rightText);

        /// <summary>
        /// Resets the view's initialized state so that the form can be reused.
        /// </summary>
        void ResetInitialization();      

        /// <summary>
        /// Shows a message box owned by the view and returns the user's answer.
        /// </summary>
        System.Windows.Forms.DialogResult PromptMessage(string text);
        System.Windows.Forms.DialogResult PromptMessage(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon);
        System.Windows.Forms.DialogResult PromptMessage(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, System.Windows.Forms.MessageBoxDefaultButton defaultButton);
    }
}
