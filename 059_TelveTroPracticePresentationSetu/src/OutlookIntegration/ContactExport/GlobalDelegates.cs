/*
 * Declares callback signatures for contact synchronization. These cover reporting percent
 * progress, computing changes from practice keys and Outlook items since an optional last sync
 * time, polling for cancellation, and showing changes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public delegate void ProgressDelegate(int percentComplete);
    internal delegate IList<ContactSynchronizationChange> CalculateChangesMethodInvoker(IList<int> practiceContactKeys, Items contactFolderItems, System.DateTime? lastSyncDateTime);
    public delegate bool CancelDelegate();
    public delegate DialogResult ShowChangesDelegate(IWin32Window parent, bool displayNoChangesMessage);
}
