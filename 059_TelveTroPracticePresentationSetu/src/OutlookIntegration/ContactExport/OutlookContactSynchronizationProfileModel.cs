/*
 * Gives typed access to one row of the Outlook_Contact_Synchronization_Profile table: the profile
 * key, staff key, automatic import flag and import-as contact type key. It also exposes folder
 * models as a collection bound to the folder table of the same DataSet; the collection is built on
 * first access and discarded whenever a new row is assigned. Properties read and write columns
 * through ModelBase helpers, and each has a change event with a protected raise method.
 */
using System;
using System.Data;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public class OutlookContactSynchronizationProfileModel : ModelBase
    {
        /// <summary>
        /// Cache for OutlookContactSynchronizationFolder; null means that it has not been built yet
        /// or was discarded by a row change.
        /// </summary>
        private ModelCollection<OutlookContactSynchronizationFolderModel> _outlookContactSynchronizationFolderModels;

        public event EventHandler OutlookContactSynchronizationProfileKEYChanged;
        public event EventHandler StaffKEYChanged;
        public event EventHandler EnableAutomaticImportChanged;
        public event EventHandler ImportAs_contactTypeKEYChanged;

        /// <summary>
        /// Wraps an existing row; a null row is rejected with ArgumentException.
        /// </summary>
        public OutlookContactSynchronizationProfileModel(DataRow dr)
        {
            if (dr == null)
                throw new ArgumentException("Parameter: drv cannot be null!");
            DataSourceRow = dr;
        }
        
        /// <summary>
        /// Takes the first profile row when the table exists and has rows; otherwise no row is
        /// bound, and the folder collection stays empty.
        /// </summary>
        public OutlookContactSynchronizationProfileModel(DataSet ds)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");
            if (ds.Tables.Contains("Outlook_Contact_Synchronization_Profile") && ds.Tables["Outlook_Contact_Synchronization_Profile"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Outlook_Contact_Synchronization_Profile"].Rows[0];
            }
        }

        public OutlookContactSynchronizationProfileModel()
        {
            
        }

        /// <summary>
        /// Built once per bound row. With a row, the collection is bound to the
        /// Outlook_Contact_Synchronization_Folder table of that row's DataSet. With no row it stays
        /// empty, and that empty collection stays cached until DataSourceRow is set again.
        /// </summary>
        public ModelCollection<OutlookContactSynchronizationFolderModel> OutlookContactSynchronizationFolder
        {
            get
            {
                if (_outlookContactSynchronizationFolderModels == null)
                {
                    _outlookContactSynchronizationFolderModels = new ModelCollection<OutlookContactSynchronizationFolderModel>();
                    if (DataSourceRow != null) _outlookContactSynchronizationFolderModels.SetDataSource(DataSourceRow.Table.DataSet.Tables["Outlook_Contact_Synchronization_Folder"], "");
                }
                return _outlookContactSynchronizationFolderModels;
            }
        }

        public override DataRow DataSourceRow
        {
            set
            {
                // The cache is dropped before the row changes, so the next read of
                // OutlookContactSynchronizationFolder binds to the new row's DataSet; the
                // constructors also pass through here.
                _outlookContactSynchronizationFolderModels = null;
                base.DataSourceRow = value;
            }
            get
            {
                return base.DataSourceRow;
            }
        }


        public int OutlookContactSynchronizationProfileKEY
        {
            get { return GetValue_Int("outlook_contact_synchronization_profile_KEY"); }
            set { SetValue_Int("outlook_contact_synchronization_profile_KEY", value); }
        }
        public int StaffKEY
        {
            get { return GetValue_Int("staff_KEY"); }
            set { SetValue_Int("staff_KEY", value); }
        }
        public bool EnableAutomaticImport
        {
            get { return GetValue_Bool("enable_automatic_import"); }
            set { SetValue_Bool("enable_automatic_import", value); }
        }
        public int ImportAs_contactTypeKEY
        {
            get { return GetValue_Int("import_as__contact_type_KEY"); }
            set { SetValue_Int("import_as__contact_type_KEY", value); }
        }

        /// <summary>
        /// Same copy-then-test pattern as in the folder model's raise methods.
        /// </summary>
        protected virtual void OnOutlookContactSynchronizationProfileKEYChanged(EventArgs e)
        {
            EventHandler handler = OutlookContactSynchronizationProfileKEYChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnStaffKEYChanged(EventArgs e)
        {
            EventHandler handler = StaffKEYChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnEnableAutomaticImportChanged(EventArgs e)
        {
            EventHandler handler = EnableAutomaticImportChanged;
            if (handler != null) handler(this, e);
        }
        protected virtual void OnImportAs_contactTypeKEYChanged(EventArgs e)
        {
            EventHandler handler = ImportAs_contactTypeKEYChanged;
            if (handler != null) handler(this, e);
        }
    }
}
