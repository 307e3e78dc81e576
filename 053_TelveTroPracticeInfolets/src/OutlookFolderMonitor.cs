using System;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Watches one default Outlook folder and raises <see cref="FolderItemsChanged"/> when an item in
    /// it is added, changed or removed. The event may come on a thread other than the UI thread.
    /// </summary>
    internal sealed class OutlookFolderMonitor : IDisposable
    {
        private MAPIFolder _folder;
        private Items _items;

        /// <summary>
        /// Raised when an item of the monitored folder is added, changed or removed.
        /// </summary>
        public event EventHandler FolderItemsChanged;

        /// <summary>
        /// Starts watching the given default folder instead of the one watched so far.
        /// </summary>
        public void SetFolderToMonitor(OlDefaultFolders folder)
        {
            StopMonitoring();
            _folder = OutlookManager.Instance.MapiNamespace.GetDefaultFolder(folder);
            _items = _folder.Items;
            _items.ItemAdd += ItemsChanged;
            _items.ItemChange += ItemsChanged;
            _items.ItemRemove += ItemRemoved;
        }

        private void ItemsChanged(object sender, ItemsEventArgs e)
        {
            OnFolderItemsChanged();
        }

        private void ItemRemoved(object sender, EventArgs e)
        {
            OnFolderItemsChanged();
        }

        private void OnFolderItemsChanged()
        {
            FolderItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void StopMonitoring()
        {
            if (_items != null)
            {
                _items.ItemAdd -= ItemsChanged;
                _items.ItemChange -= ItemsChanged;
                _items.ItemRemove -= ItemRemoved;
                _items.Dispose();
                _items = null;
            }

            if (_folder != null)
            {
                _folder.Dispose();
                _folder = null;
            }
        }

        public void Dispose()
        {
            StopMonitoring();
        }
    }
}
