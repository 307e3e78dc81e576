/*
 * Blocks the caller until every task queued ahead of it has run, showing a cancelable modal
 * progress dialog while waiting. A marker action is queued behind the existing tasks. When the
 * marker runs, it sets a shared flag and closes any dialog that has been made visible to it. The
 * method returns true when the wait finished, or false if the user canceled.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.ProgressDialog;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class BackgroundTaskQueueWithModalWait:BackgroundTaskQueue
    {
        public bool WaitForAllTasksToComplete(IWin32Window owner, string statusMessage)
        {
            bool done = false;
            ProgressIndicatorDialog sharedDialog = null;
            // The marker sets done and closes the dialog only if one has been published through
            // sharedDialog.
            Action waitTask = () =>
                                  {
                                      done = true;
                                      var seenInDialog = sharedDialog;
                                      if(seenInDialog!=null)
                                      {
                                          seenInDialog.DialogResult = DialogResult.OK;
                                      }
                                  };
            RunIfQueueEmptyOrEnqueueTask(waitTask);
            // If the marker has already run by this point, no dialog is needed.
            if(done)
            {
                return true;
            }
            else
            {
                using (var dlg = new ProgressIndicatorDialog(TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture)))
                {
                    // This covers the marker finishing before the dialog is shown. If done is
                    // already set, the dialog closes at once with OK. Otherwise the dialog is
                    // published so the marker can close it later.
                    dlg.Activated += (sender,args) =>
                                         {
                                             if (done)
                                             {
                                                 dlg.DialogResult = DialogResult.OK;
                                             }
                                             else
                                             {
                                                 sharedDialog = dlg;
                                             }
                                         };
                    dlg.AllowCancel = true;
                    dlg.Canceled += (sender, args) => { dlg.DialogResult = DialogResult.Cancel; };
                    dlg.StatusMessage = statusMessage;
                    // Only the marker sets OK. Canceling sets Cancel, which gives false.
                    var result = dlg.ShowDialog(owner) == DialogResult.OK;
                    // Clearing the reference stops a marker that runs later from touching the
                    // disposed dialog.
                    sharedDialog = null;
                    return result;
                }
            }
        }
    }

}
