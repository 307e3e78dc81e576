/*
 * Asks the user to confirm, then has the current data service rebuild the schedule item assignment
 * list cache on the server while a modal busy indicator shows, and reports either success or the
 * inconsistency message.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    internal static class CacheRebuilder
    {
        internal static void RebuildScheduleItemAssignmentListCacheTable(MainApp mainApp)
        {
            string applicationName = BrandManager.GetProductName(Formatter.CurrentUICulture);
            // The prompt is filled with the product name and the singular glossary terms for staff
            // and schedule item, so its wording follows the user's custom terminology.
            var prompt = StringFormatter.Format(MainStrings.CacheRebuilder_ConfirmationPrompt,
				applicationName,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular);
            var result = MessageBox.Show(mainApp, prompt, applicationName,
                                               MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (result.Equals(DialogResult.OK))
            {
                // Forces a repaint of the main window before the blocking server call starts.
                mainApp.Refresh();
                IDataService dataService = ServiceManager.CurrentDataService;
                try
                {
                    ThreadTools.CallWithModalBusyIndicator(() => dataService.PerformServerOperation(ServerOperation.RebuildScheduleItemAssignmentListCacheTable));
                    MessageBox.Show(mainApp, MainStrings.CacheRebuilder_SuccessPrompt, applicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (InconsistentDataException exception)
                {
                    // Only InconsistentDataException is caught and shown as an information
                    // message; any other exception propagates to the caller.
                    MessageBox.Show(mainApp, exception.Message, applicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
    }
}
