/*
 * Saves a setup facade while a grid's painting is suspended. It refreshes dates after a successful
 * save, and on errors it rolls changes back and shows the first error, translated.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    using System;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Core.Facade;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinSchedule;

    public static class ReceiptEntryGridUtilities
    {
        internal delegate void RefreshControlDatesHandler(Month nextMonth, bool forceRefresh, bool launch);

        /// <summary>
        /// EndUpdate comes before the message box so the grid repaints before the modal dialog.
        /// refreshDates may be null and runs only when Save returns true.
        /// </summary>
        internal static void UpdateEntries(IWin32Window parentWindow, UltraControlBase gridBase, SetupFacade facade, Action refreshDates)
        {
            string errorMessage = null;
            gridBase.BeginUpdate();
            if (facade.Save())
            {
                refreshDates?.Invoke();
            }

            if (facade.HasErrors)
            {
                errorMessage = DataSetTools.GetFirstError(facade);
                facade.RejectChanges();
            }

            gridBase.EndUpdate();

            if (errorMessage != null)
            {
                MessageBox.Show(parentWindow, GlossaryTerms.Instance.Translate(errorMessage), BrandManager.GetProductName(Formatter.CurrentUICulture));
            }
        }
    }
}
