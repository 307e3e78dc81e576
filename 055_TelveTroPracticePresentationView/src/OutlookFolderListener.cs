// Missing class of this part, written from its callers in 044, 055 and 059.
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Listens to the user's Outlook calendar folder and redraws the calendar when an item there is
    /// added, changed or removed. Does nothing where Outlook is not installed.
    /// </summary>
    public sealed class OutlookFolderListener : IDisposable
    {
        private readonly Control _owner;
        private readonly UltraCalendarInfo _calendarInfo;
        private Items _items;

        public OutlookFolderListener(Control owner, UltraCalendarInfo calendarInfo)
        {
            _owner = owner;
            _calendarInfo = calendarInfo;
        }

        public void RegisterMapiFolderChangeEvents()
        {
            if (_items != null || !OutlookManager.IsOutlookInstalled)
                return;
            var folder = Appointments.GetMapiCalendarFolder(string.Empty);
            if (folder == null)
                return;
            _items = folder.Items;
            _items.ItemAdd += ItemsChanged;
            _items.ItemChange += ItemsChanged;
            _items.ItemRemove += ItemRemoved;
        }

        public void UnRegisterMapiFolderChangeEvents()
        {
            if (_items == null)
                return;
            _items.ItemAdd -= ItemsChanged;
            _items.ItemChange -= ItemsChanged;
            _items.ItemRemove -= ItemRemoved;
            _items = null;
        }

        private void ItemsChanged(object sender, ItemsEventArgs e)
        {
            FolderChanged();
        }

        private void ItemRemoved(object sender, EventArgs e)
        {
            FolderChanged();
        }

        private void FolderChanged()
        {
            // Outlook raises its events on its own thread; the calendar is redrawn on the UI thread.
            if (_owner.IsDisposed || !_owner.IsHandleCreated)
                return;
            _owner.BeginInvoke((MethodInvoker)delegate { _owner.Refresh(); });
        }

        public void Dispose()
        {
            UnRegisterMapiFolderChangeEvents();
        }
    }
}
