/*
 * Opens a modal dialog for a receipt ledger row and returns its DialogResult, choosing the form by
 * the row's ledger entry type. A row with no type logs the current receipt-entry preference flags
 * and returns Cancel without showing anything. A Check row opens CheckSelectionForm with the row
 * set as its originating entry; every other type opens AppliedAmountsForm on the current data
 * service. Each form is disposed once ShowDialog returns.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade.ReceiptDistribution;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public static class AppliedAmountsLauncher
    {
        public static DialogResult LaunchAppliedAmountsForm([NotNull] IWin32Window target, [NotNull] DataRow ledgerEntryReceiptRow)
        {
            // Reading the key as int? and casting to a nullable enum turns a DBNull column into
            // null instead of throwing, which the next check relies on.
            var receiptType = (LedgerEntryType?)ledgerEntryReceiptRow.Field<int?>("ledger_entry_type_KEY");
            if (!receiptType.HasValue)
            {
                    // The two preference flags are written as text so the log shows the settings
                    // in force when a typeless row arrives.
                    var traceMessage = TelveTro.Common.StringFormatter.Format(
                        "Work Item 157614; UserPreferences.Instance.ReceiptEntryAutoApplyToOldest:{0};UserPreferences.Instance.ReceiptEntryDisplayAppliedAmountsScreen:{1}",
                        UserPreferences.Instance.ReceiptEntryAutoApplyToOldest ? "true" : "false",
                        UserPreferences.Instance.ReceiptEntryDisplayAppliedAmountsScreen ? "true" : "false");
                    Logger.Error(traceMessage);
                    return DialogResult.Cancel;
            }
            if (receiptType == LedgerEntryType.Check)
            {
                using (var appliedAmountsForm = new CheckSelectionForm())
                {
                    // Assigned before ShowDialog so the row is already on the screen when the
                    // dialog opens.
                    appliedAmountsForm.CheckSelectionScreen.OriginatingEntry = ledgerEntryReceiptRow;
                    return appliedAmountsForm.ShowDialog(target);
                }
            }
            try
            {
                using (var appliedAmountsForm = new AppliedAmountsForm(ServiceManager.CurrentDataService, ledgerEntryReceiptRow))
                {
                    return appliedAmountsForm.ShowDialog(target);
                }
            }
            catch (InvalidOperationException ioe)
            {
                // Exception.Data.Add throws if the key is already present, so this assumes the
                // exception has not been tagged with this key before.
                ioe.Data.Add("IT 335869", "Receipt Type: " + receiptType.ToString());
                Logger.Error(ioe);
                return DialogResult.Cancel;
            }
        }
    }
}
