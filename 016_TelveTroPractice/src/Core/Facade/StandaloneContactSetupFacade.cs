using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// This class uses ContactSetupFacade to manage a single contact.
    /// </summary>
    public class StandaloneContactSetupFacade : SetupFacade
    {
        #region Fields

        private readonly ContactSetupFacade _contactSetupFacade;
        private bool _isDisposed;

        #endregion

        #region Public Members

        /// <summary>
        /// Initializes a new instance of the StandaloneContactSetupFacade class.
        /// </summary>
        public StandaloneContactSetupFacade()
        {
            // The schema comes from the client entity, so the Client table sits beside the contact
            // tables filled by ContactSetupFacade.
            ClientEntity.Instance.FillSchema(this, false);

            _contactSetupFacade = new ContactSetupFacade(this, ColumnChangedDirty, RowChangedDirty);

            // Relations are cleared after the inner facade has built its schema; OnInitialize adds
            // relations again from the data service.
            Relations.Clear();

            // Schema setup raises change events, so the facade starts out not dirty.
            SetDirty(false);
        }

        /// <summary>
        /// Saves the contact.
        /// </summary>
        /// <returns>Returns true if the contact is saved successfully.</returns>
        public override bool Save()
        {
            // Data-sharing client ids are read before saving, as the base save accepts the changes
            // these may depend on.
            var exportClientIds = ClientSetupFacade.GetDatasharingClientIds(this);
            var result = base.Save();
            if (result)
            {
                // Export only runs after a successful save.
                ClientSetupFacade.DatasharingExportClients(this, exportClientIds);
            }
            return result;
        }

        /// <summary>
        /// Loads the specified contact by primary key.
        /// </summary>
        /// <param name="primaryKey">Primary key of the contact to load.</param>
        /// <param name="preserveChanges">Indicates whether changes should be preserved.</param>
        public void Load(int primaryKey, bool preserveChanges)
        {
            // Loading merges rows that would otherwise mark the facade dirty.
            IsDirtySuspended = true;

            _contactSetupFacade.Load(primaryKey, preserveChanges, true, false);
            // Only contacts of contact type 1 carry a client id; for others the Client table is
            // left unloaded.
            var clientId = GetClientId(primaryKey);
            if (!String.IsNullOrEmpty(clientId))
            {
                var resultSet = DataService.GetByKey("Client", null, "client_id", clientId);
                Merge(resultSet);
            }

            // Not reset in a finally block, so an exception while loading leaves dirty tracking
            // suspended.
            IsDirtySuspended = false;
        }

        /// <summary>
        /// Deletes the contact identified by the specified primary key.
        /// </summary>
        /// <param name="primaryKey">A primary key.</param>
        /// <param name="target">An ISynchronizeInvoke to coordinate DS client database access on the main thread.</param>
        /// <returns>Returns boolean indicating whether the delete succeeded.</returns>
        public bool Delete(int primaryKey, ISynchronizeInvoke target = null)
        {
            // Read before deleting, because the contact row is no longer found by key afterwards.
            var clientId = GetClientId(primaryKey);
            if (_contactSetupFacade.Delete(primaryKey) && Update())
            {
                AcceptChanges();
                SetDirty(false);
                if (!string.IsNullOrEmpty(clientId))
                {
                    // The data-sharing client is removed only after the contact delete has been
                    // committed.
                    ClientSetupFacade.DeleteDatasharingClient(clientId, target);
                }
                return true;
            }

            // On failure the pending deletion is rolled back and false is returned.
            RejectChanges();
            SetDirty(false);

            return false;
        }

        private string GetClientId(int primaryKey)
        {
            string clientId = null;
            var contactRow = Tables["Contact"].Rows.Find(primaryKey);
            // Equals(1) compares a boxed value, so the column must hold an Int32 for this to
            // match.
            if (contactRow != null && contactRow["contact_type_KEY"].Equals(1))
            {
                clientId = (string) contactRow["contact_id"];
            }
            return clientId;
        }

        /// <summary>
        /// Add an additional contact to the parent contact.
        /// </summary>
        /// <param name="parentContactKey">Primary key for the contact that will have another contact added.</param>
        /// <param name="childContactKey">Primary key for the contact to add.</param>
        public void AddAdditionalContact(int parentContactKey, int childContactKey)
        {
            IsDirtySuspended = true;
            try
            {
                var additionalContactTable = Tables["Additional_Contact"];
                // A zero key is treated as no contact and nothing is added.
                if (additionalContactTable != null
                    && (parentContactKey != 0)
                    && (childContactKey != 0))
                {
                    var rows = additionalContactTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", AdditionalContactEntity.ParentContactKey, parentContactKey, AdditionalContactEntity.ChildContactKey, childContactKey));
                    // Skips an existing parent and child pair so the link is not duplicated.
                    if (rows.Length == 0)
                    {
                        // The parent contact row is merged first so the new link row has its
                        // parent present for the relations.
                        Merge(DataService.GetByKey("Contact", "contact_KEY", parentContactKey));

                        var row = additionalContactTable.NewRow();
                        row[AdditionalContactEntity.ParentContactKey] = parentContactKey;
                        row[AdditionalContactEntity.ChildContactKey] = childContactKey;
                        row.EndEdit();
                        additionalContactTable.Rows.Add(row);
                    }
                }
            }
            finally
            {
                IsDirtySuspended = false;
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Performs post initialization work and provides an extension point for subclasses.
        /// </summary>
        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, this);
            _contactSetupFacade.Initialize();
            // These tables are not covered by the inner facade's own registration, so their edits
            // are hooked up here.
            RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Interaction_Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Custom_Value"], ColumnChangedDirty, RowChangedDirty);
            base.OnInitialize();
            // Initialization can raise change events, so the dirty flag is reset afterwards.
            SetDirty(false);
        }

        /// <summary>
        /// Validates the specified dataset for contact.
        /// </summary>
        /// <param name="dataSet">The DataSet to validate.</param>
        /// <returns>Returns true if validation passed. Otherwise false.</returns>
        public override bool Validate(DataSet dataSet)
        {
            bool result = _contactSetupFacade.Validate(dataSet);
            return result;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the StandaloneContactSetupFacade and optionally releases the managed resources..
        /// </summary>
        /// <param name="disposing">If set to true, this method has been called directly or indirectly by a user's code - managed and unmanaged resources can be disposed.
        /// If false, this method has been called by the runtime from inside the finalizer and only unmanaged resources can be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against disposing the inner facade twice.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _contactSetupFacade.Dispose();
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// Clear contact data in the dataset.
        /// </summary>
        public void ClearData()
        {
            bool constraint = EnforceConstraints;
            // Constraints are turned off while tables are cleared so the clear order cannot break
            // relations between them, then restored to their earlier setting.
            EnforceConstraints = false;
            Tables["Client"].Clear();
            _contactSetupFacade.ClearData();
            Tables["Custom_Value"].Clear();
            LinksControlData.ClearData(this);
            EnforceConstraints = constraint;
        }

        #endregion
    }
}
