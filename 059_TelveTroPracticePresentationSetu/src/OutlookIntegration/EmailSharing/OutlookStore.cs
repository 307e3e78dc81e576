/*
 * Maps Outlook store ID strings to rows of the Outlook_Store table, and creates a row when a store
 * is first seen. On first use, GetOrAddOutlookStoreRecord fills an in-memory dictionary from the
 * database. It then tries an exact key match, then an entry-ID comparison through OutlookManager,
 * and finally inserts a new row with a freshly allocated key. Every ID it matches or adds goes
 * into the dictionary, so later lookups for the same string hit directly.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;
using TelveTro.Common.Log;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    internal sealed class OutlookStore
    {
        private EmailIndexDataSet _isOutlookStoreStoredDataSet;
        private ICommonDataAdapter _isOutlookStoreStoredDataAdapter;

        /// <summary>
        /// An empty dictionary is treated as not yet loaded, so clearing it makes the next lookup
        /// reload every row from the database.
        /// </summary>
        private Dictionary<string, EmailIndexDataSet.Outlook_StoreRow> _storeIDCache =
            new Dictionary<string, EmailIndexDataSet.Outlook_StoreRow>();

        internal OutlookStore()
        {
            _isOutlookStoreStoredDataSet = new EmailIndexDataSet();
            _isOutlookStoreStoredDataAdapter = ServiceManager.CurrentDataService.CreateDataAdapter(
                                                    _isOutlookStoreStoredDataSet, 
                                                    "Outlook_Store"
                                                );
        }

        /// <summary>
        /// Leaves the cache alone when the closing has already been canceled.
        /// </summary>
        private void OpenFirmForm_FirmClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            // Firm is closing - clear cache.
            _storeIDCache.Clear();
        }

        public EmailIndexDataSet.Outlook_StoreRow GetOrAddOutlookStoreRecord(string storeId)
        {
            EmailIndexDataSet.Outlook_StoreRow outlookStoreRow = null;

            // Check if the cache has been initialized
            if (_storeIDCache.Count == 0)
            {
                // Fill all the outlook_store row the first time.
                _isOutlookStoreStoredDataSet.Clear();
                // The dataset is cleared first so that repeated loads don't pile up rows. Only
                // rows whose key is greater than zero are loaded.
                _isOutlookStoreStoredDataAdapter.Fill(_isOutlookStoreStoredDataSet, new FieldReference("outlook_store_KEY") > new Expression(0));
                foreach (EmailIndexDataSet.Outlook_StoreRow storeRow in _isOutlookStoreStoredDataSet.Outlook_Store.Rows)
                {
                    _storeIDCache.Add(OutlookUtilities.ToString(storeRow.store_id), storeRow);
                }
            }

            // Try to get it using a strict comparison
            if (_storeIDCache.TryGetValue(storeId, out outlookStoreRow))
            {
                return outlookStoreRow;
            }

            // Go through the cache and find one that matches the entryid
            foreach (KeyValuePair<string, EmailIndexDataSet.Outlook_StoreRow> item in _storeIDCache.AsEnumerable())
            {
                // Two different strings can name the same store, so each cached key is compared as
                // an entry ID. On a match, the new string is added as an alias for that row and
                // the method returns at once, so the enumeration never resumes after the
                // dictionary has changed.
                if (OutlookManager.Instance.CompareEntryIDs(storeId, item.Key))
                {
                    _storeIDCache.Add(storeId, item.Value);
                    return item.Value;
                }
            }

            // Still not found - have to look it up.
            outlookStoreRow = this.AddOutlookStoreRow(storeId);
            _storeIDCache.Add(storeId, outlookStoreRow);

            return outlookStoreRow;
        }

        /// <summary>
        /// Using a separate data set means Update only sends this one new row.
        /// </summary>
        private EmailIndexDataSet.Outlook_StoreRow AddOutlookStoreRow(string storeId)
        {
            EmailIndexDataSet newStoreDataSet = new EmailIndexDataSet();
            // The key is allocated from the data service before the row is built. The new row
            // lives only in its own dataset, not in the cached one.
            int keyId = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(OutlookStoreEntity.Instance);
            EmailIndexDataSet.Outlook_StoreRow newOutlook_StoreRow = newStoreDataSet.Outlook_Store.NewOutlook_StoreRow();
            newOutlook_StoreRow.outlook_store_KEY = keyId;
            newOutlook_StoreRow.store_id = OutlookUtilities.ToBytes(storeId);
            newStoreDataSet.Outlook_Store.Rows.Add(newOutlook_StoreRow);

            ServiceManager.CurrentDataService.Update(newStoreDataSet);

            return newOutlook_StoreRow;
        }
    }
}
