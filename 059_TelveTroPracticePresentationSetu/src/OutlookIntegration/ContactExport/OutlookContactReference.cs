/*
 * Remembers an Outlook contact by the entry ID, store ID and last modification time captured at
 * construction, and can fetch the live item again from those IDs.
 */
using TelveTro.Common.Office.Outlook;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public class OutlookContactReference
    {
        private readonly string _storeID;
        private readonly string _entryID;
        private readonly System.DateTime _lastModifiedDate;

        public OutlookContactReference([NotNull] ContactItem contactItem)
        {
            _entryID = contactItem.EntryID;
            _storeID = GetStoreID(contactItem);
            _lastModifiedDate = contactItem.LastModificationTime;
        }

        [NotNull]
        private static string GetStoreID([CanBeNull] ContactItem contactItem)
        {
            // Returns an empty string rather than null when there is no contact or its parent is
            // not a MAPIFolder.
            if(contactItem == null) return string.Empty;
            using(MAPIFolder folder = contactItem.Parent as MAPIFolder)
                return folder == null ? string.Empty : folder.StoreID;
        }

        [NotNull]
        public string StoreID
        {
            get { return _storeID; }
        }

        [NotNull]
        public string EntryID
        {
            get { return _entryID; }
        }

        public System.DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
        }

        public ContactItem Contact
        {
            get
            {
                // Each read asks Outlook for the item anew, so it reflects current data rather
                // than the snapshot; the cast throws if the IDs now name a non-contact item.
                return (ContactItem)OutlookManager.Instance.MapiNamespace.GetItemFromID(EntryID, StoreID);
            }
        }
    }
}
