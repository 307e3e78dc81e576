/*
 * Gives typed access to one row of the Outlook_Contact_Synchronization_Folder table: the enabled
 * and confirm flags, a folder entry ID with its checksum, and the store, filter and profile keys.
 * Each property reads or writes a named column through ModelBase helpers, so the model keeps no
 * values of its own apart from the row. Every property has a matching change event with a
 * protected raise method.
 */
using System;
using System.Data;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public class OutlookContactSynchronizationFolderModel : ModelBase
    {
        public event EventHandler OutlookContactSynchronizationFolderKEYChanged;
        public event EventHandler OutlookContactSynchronizationProfileKEYChanged;
        public event EventHandler EnabledChanged;
        public event EventHandler ConfirmChangesChanged;
        public event EventHandler EntryIdChanged;
        public event EventHandler EntryIdChecksumChanged;
        public event EventHandler OutlookStoreKEYChanged;
        public event EventHandler FilterKEYChanged;

        /// <summary>
        /// Wraps an existing row; a null row is rejected with ArgumentException.
        /// </summary>
        public OutlookContactSynchronizationFolderModel(DataRow dr)
        {
            if (dr == null)
                throw new ArgumentException("Parameter: drv cannot be null!");
            DataSourceRow = dr;
        }
        
        /// <summary>
        /// Binds to the first row of the folder table if the data set has that table with at least
        /// one row; otherwise DataSourceRow is left unset.
        /// </summary>
        public OutlookContactSynchronizationFolderModel(DataSet ds)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");
            if (ds.Tables.Contains("Outlook_Contact_Synchronization_Folder") && ds.Tables["Outlook_Contact_Synchronization_Folder"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Outlook_Contact_Synchronization_Folder"].Rows[0];
            }
        }

        /// <summary>
        /// Creates a model with no row; DataSourceRow can be assigned later.
        /// </summary>
        public OutlookContactSynchronizationFolderModel()
        {
            
        }

        public int OutlookContactSynchronizationFolderKEY
        {
            get { return GetValue_Int("outlook_contact_synchronization_folder_KEY"); }
            set { SetValue_Int("outlook_contact_synchronization_folder_KEY", value); }
        }
        public int OutlookContactSynchronizationProfileKEY
        {
            get { return GetValue_Int("outlook_contact_synchronization_profile_KEY"); }
            set { SetValue_Int("outlook_contact_synchronization_profile_KEY", value); }
        }
        public bool Enabled
        {
            get { return GetValue_Bool("enabled"); }
            set { SetValue_Bool("enabled", value); }
        }
        public bool ConfirmChanges
        {
            get { return GetValue_Bool("confirm_changes"); }
            set { SetValue_Bool("confirm_changes", value); }
        }
        /// <summary>
        /// Stored as a raw byte array column; the getter passes null as its default value.
        /// </summary>
        public byte[] EntryId
        {
            get { return GetValue_Enum<byte[]>("entry_id", null); }
            set { SetValue_Enum<byte[]>("entry_id", value); }
        }
        /// <summary>
        /// Read and written as a nullable int, unlike the other key columns, so null can be stored.
        /// </summary>
        public int? EntryIdChecksum
        {
            get { return GetValue_NullableInt("entry_id_checksum"); }
            set { SetValue_NullableInt("entry_id_checksum", value); }
        }
        public int OutlookStoreKEY
        {
            get { return GetValue_Int("outlook_store_KEY"); }
            set { SetValue_Int("outlook_store_KEY", value); }
        }
        public int FilterKEY
        {
            get { return GetValue_Int("filter_KEY"); }
            set { SetValue_Int("filter_KEY", value); }
        }

        /// <summary>
        /// Copies the delegate to a local before testing it, so a handler removed on another thread
        /// between the test and the call cannot cause a null invocation; every raise method below
        /// follows the same pattern.
        /// </summary>
        protected virtual void OnOutlookContactSynchronizationFolderKEYChanged(EventArgs e)
        {
            EventHandler handler = OutlookContactSynchronizationFolderKEYChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnOutlookContactSynchronizationProfileKEYChanged(EventArgs e)
        {
            EventHandler handler = OutlookContactSynchronizationProfileKEYChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            EventHandler handler = EnabledChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnConfirmChangesChanged(EventArgs e)
        {
            EventHandler handler = ConfirmChangesChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnEntryIdChanged(EventArgs e)
        {
            EventHandler handler = EntryIdChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnEntryIdChecksumChanged(EventArgs e)
        {
            EventHandler handler = EntryIdChecksumChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnOutlookStoreKEYChanged(EventArgs e)
        {
            EventHandler handler = OutlookStoreKEYChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnFilterKEYChanged(EventArgs e)
        {
            EventHandler handler = FilterKEYChanged;
            if (handler != null) handler(this, e);
        }
    }
}
