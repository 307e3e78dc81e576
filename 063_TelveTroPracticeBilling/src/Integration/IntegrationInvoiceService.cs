using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Billing.Integration
{
	public class IntegrationInvoiceService : System.ComponentModel.Component, IIntegrationInvoiceService
	{
		#region Data Members

		private readonly DataSet _dataCache = InvariantCulture.NewDataSet();
		private readonly Dictionary<string, ClientBillingInfo> _clientBillingInfoCache = new Dictionary<string, ClientBillingInfo>();

		private ImportSession _importSession;
		private AmountAllocationInfo _amountAllocationInfo;

		#endregion //Data Members

		#region Dispose

		private bool _disposed;

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="IntegrationInvoiceService"/> and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The _disposed guard keeps a second Dispose from disposing the session and cache
			// twice.
			if (disposing)
			{
				if (!_disposed)
				{
					// call Dispose on managed resources you own here
					if (_importSession != null)
					{
						_importSession.Dispose();
					}
					_dataCache.Dispose();
					if (_clientViewByID != null)
					{
						_clientViewByID.Dispose();
					}

					_disposed = true;
				}
			}

			base.Dispose(disposing);
		}

		#endregion //Dispose

		/// <summary>
		/// This releases cached data and closes the import session without disposing the component.
		/// A later access to ImportSession opens a new one.
		/// </summary>
		public void CleanUp()
		{
			ClearCache();

			// I've added this method to workaround a problem where the ImportSession's
			// schema validation set can't be closed by the base class's Dispose method
			// for reasons unknown to me.
			if (_importSession != null)
			{
				_importSession.Close();
			}
		}

		/// <summary>
		/// Gets a new <see cref="ImportSession"/> that should be used
		/// to load input when integration data is to be processed during
		/// an invoice generator operation.
		/// </summary>
		/// <value>The import session.</value>
		public ImportSession ImportSession
		{
			get
			{
				// A closed session, such as one closed by CleanUp, is replaced rather than reused.
				if (_importSession == null || _importSession.IsClosed)
				{
					_importSession = new ImportSession();
				}

				return _importSession;
			}
		}

		/// <summary>
		/// Gets or sets the amount allocation info, which describes the billing method and template selections, if any.
		/// </summary>
		/// <value>The amount allocation info.</value>
		public AmountAllocationInfo AmountAllocationInfo
		{
			get
			{
				return _amountAllocationInfo;
			}
			set
			{
				// This must be compared against the old value before assigning. Otherwise cached
				// totals computed under different template, activity or staff filters would
				// survive the change.
				if (ClientBillingInfoInvalidated(_amountAllocationInfo, value))
				{
					ClearAmountCache();
				}

				_amountAllocationInfo = value;
			}
		}

		public string FindIntegrationApplicationDescription(int key)
		{
			// Query the cache for an Application with this ID
			DataTable table = GetDataCacheTable("Integration_Application");

			if (table == null)
			{
				throw new ApplicationException("The integration application table was not found.");
			}

			// Find relies on the primary key that GetDataCacheTable keeps on the cached table.
			DataRow row = table.Rows.Find(key);

			if (row != null)
			{
				// Found it in our cached data. Return the brand name.
                return IntegrationApplicationEntity.TranslateKeyToBrandName(row.Field<string>(IntegrationApplicationEntity.Description), Formatter.CurrentUICulture);
			}
            else if (!_integrationApplicationCached)
			{
				// Not in the cache, and the whole table has not been
				// loaded yet. Go get the data and merge.
                Expression query = Entities.IntegrationApplication.DropAllBut(Fields.IntegrationApplicationKey, Fields.Description);
                DataTable integrationApplications = ServiceManager.CurrentDataService.QueryTable(query);

                if (integrationApplications == null)
                {
                    throw new ApplicationException("Could not find the Integration Application table.");
                }

                table.Merge(integrationApplications);

				_integrationApplicationCached = true;

				// Look for the row again
				table = GetDataCacheTable("Integration_Application");

				if (table != null)
				{
					row = table.Rows.Find(key);

					if (row != null)
					{
						// Found it in our cached data. Return the brand name.
                        return IntegrationApplicationEntity.TranslateKeyToBrandName(row.Field<string>(IntegrationApplicationEntity.Description), Formatter.CurrentUICulture);
                    }
				}
			}

			// This path is reached when the key is unknown even after the full load.
			return string.Empty;
		}

        /// <summary>
        /// Determines whether or not the client with the specified ID exists.
        /// </summary>
        /// <param name="clientId">The client ID.</param>
        /// <returns><c>true</c> if the client exists; otherwise, <c>false</c>.</returns>
        public bool ClientExists(string clientId)
        {
            int position = ClientViewByID.Find(clientId);

            return (position >= 0);
        }

        /// <summary>
        /// Finds the client key for the client with the specified ID.
        /// </summary>
        /// <param name="clientId">The client ID.</param>
        /// <returns>The client key for the specified ID, or <c>null</c> if
        /// the key could not be found.</returns>
        public int? FindClientKey(string clientId)
        {
            int position = ClientViewByID.Find(clientId);

            if (position >= 0)
            {
                return (int)(ClientViewByID[position]["client_KEY"]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the client key and description for the client with the specified ID.
        /// </summary>
        /// <param name="id">The client ID.</param>
        /// <param name="key">The key, which is unassigned if the ID is not found.</param>
        /// <param name="description">The client description, which is an empty string if the ID is not found.</param>
        public void FindClientKeyAndDescription(string id, out int? key, out string description)
        {
            key = null;
            description = string.Empty;

            int position = ClientViewByID.Find(id);

            if (position < 0)
            {
                return;
            }

            DataRow data = ClientViewByID[position].Row;
            key = (int)data["client_KEY"];
            description = data.Field<string>("description");
        }

        /// <summary>
        /// Finds the principal client of the client with the specified key.
        /// </summary>
        /// <param name="clientKey">The client key.</param>
        /// <returns>The principal client key if a principal client exists; otherwise <c>null</c>.</returns>
        public int? FindClientPrincipalKey(int clientKey)
        {
            DataRow clientRow = FindClientRow(clientKey);

            if (clientRow == null)
            {
                throw new ApplicationException("Could not find the client.");
            }

            object result = clientRow["principal__client_KEY"];

            if (result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// <para>
        /// Create new engagements with the specified engagement template, assigning a new client to each.
        /// </para>
        /// <para>
        /// The operation will fail if any resulting engagement key is a duplicate of a key in the database
        /// because two engagements cannot share client and template IDs.
        /// </para>
        /// </summary>
        /// <param name="templateKey">The engagement template key.</param>
        /// <param name="clientIds">The client IDs.</param>
        public void CreateClientEngagements(int templateKey, string[] clientIds)
        {
            DataSet newData = InvariantCulture.NewDataSet();
            EngagementEntity.Instance.FillSchema(newData, false);
            DataTable newEngagementTable = newData.Tables["Engagement"];

            var engagementTemplateKeyReference = new FieldReference(EngagementEntity.EngagementTemplateKey);
            var clientKeyReference = new FieldReference(EngagementEntity.ClientKey);
            var engagementTableReference = new TableReference("Engagement");
            Expression templateEngagementCriteria = engagementTableReference.Restrict(
                Expression.And(Expression.IsNull(clientKeyReference), engagementTemplateKeyReference == templateKey));
            var dataService = ServiceManager.CurrentDataService;
            DataRow templateRow = dataService.QueryRow(templateEngagementCriteria);

            if (templateRow == null)
            {
                throw new ArgumentException("The template does not exist.", nameof(templateKey));
            }

            // Every ID is resolved before any row is built. An unknown ID still aborts the whole
            // batch before Update runs, so nothing is saved.
            int?[] clientKeys = Array.ConvertAll(clientIds, FindClientKey);

            foreach (int? clientKey in clientKeys)
            {
                if (!clientKey.HasValue)
                {
                    throw new ApplicationException(
                        StringFormatter.Format(
                            BillingStrings.IntegratedInvoices_ClientDoesNotExistPrompt,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular));
                }
                DataRow newDataRow = newEngagementTable.NewRow();
                // Each new engagement copies every template value. It then receives its own
                // allocated key and the client, which turns it from a template into a real
                // engagement.
                DataSetTools.CopyRowValues(templateRow, newDataRow, null);
                newDataRow[EngagementEntity.EngagementKey] = dataService.AllocateUniqueIdentifier(EngagementEntity.Instance);
                newDataRow[EngagementEntity.ClientKey] = clientKey.Value;
                newEngagementTable.Rows.Add(newDataRow);
            }

            // All engagements are saved in one update. A row error is reported through HasErrors
            // and the first error message rather than thrown by Update.
            newData = dataService.Update(newData);

            if (newData.HasErrors)
            {
                string errorDescription = DataSetTools.GetFirstError(newData);
                throw new ApplicationException(string.IsNullOrEmpty(errorDescription) ? BillingStrings.IntegratedInvoices_UnspecifiedDataErrorPrompt : errorDescription);
            }
        }

        /// <summary>
        /// Determines whether an engagement using the specified template 
        /// and for the specified client exists.
        /// </summary>
        /// <param name="clientId">The client ID.</param>
        /// <param name="templateKey">The template key.</param>
        /// <returns><c>true</c> if the engagement exists; otherwise, <c>false</c>.</returns>
        public bool ClientEngagementWithTemplateExists(string clientId, int templateKey)
        {
            int? clientKey = FindClientKey(clientId);

            if (!clientKey.HasValue)
            {
                throw new ApplicationException(
                    StringFormatter.Format(
                        BillingStrings.IntegratedInvoices_ClientDoesNotExistPrompt,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular));
            }

            DataRow engagementRow = FindEngagementRow(clientKey, templateKey);
            return (engagementRow != null);
        }

        /// <summary>
        /// Finds the template engagement row for the specified template key. The
        /// data row uses an independent schema and does not reference the internal
        /// data cache.
        /// </summary>
        /// <param name="templateKey">The template key.</param>
        /// <returns>The engagement row if found; otherwise <c>null</c>.</returns>
        public DataRow FindTemplateEngagementRow(int templateKey)
        {
            DataRow row = FindEngagementRow(null, templateKey);

            if (row == null)
            {
                return row;
            }

            // The found row is copied into a cloned table. Callers can then edit it without
            // changing the cache, and the copy keeps the full cached schema.
            DataTable result = row.Table.Clone();
            result.LoadDataRow(row.ItemArray, true);
            return result.Rows[0];
        }

        /// <summary>
        /// Finds the engagement template id for the specified template key.
        /// </summary>
        /// <param name="templateKey">The template key.</param>
        /// <returns>The engagement template id for the specified key, or an
        /// empty string if no engagement template could be found.</returns>
        public string FindEngagementTemplateId(int templateKey)
        {
            DataTable table = GetDataCacheTable("Engagement_Template");

            if (table == null)
            {
                throw new ApplicationException("The engagement template table cannot be found.");
            }

            DataRow row = FindRowByKey("Engagement_Template", EngagementTemplateEntity.EngagementTemplateKey, templateKey);

            return (row != null) ? row.Field<string>(EngagementTemplateEntity.EngagementTemplateId) : string.Empty;
        }

        /// <summary>
        /// Finds the engagement key with the specified client and template.
        /// </summary>
        /// <param name="clientKey">The client key.</param>
        /// <param name="templateKey">The template key.</param>
        public int? FindEngagementKey(int clientKey, int templateKey)
        {
            DataRow engagementRow = FindEngagementRow(clientKey, templateKey);

            if (engagementRow == null)
            {
                return null;
            }

            object result = engagementRow[EngagementEntity.EngagementKey];
            return (result != DBNull.Value) ? (int?)result : null;
        }

        public string FindProjectTemplateId(int templateKey)
        {
            DataTable table = GetDataCacheTable("Project_Template");

            if (table == null)
            {
                return string.Empty;
            }

            DataRow row = table.Rows.Find(templateKey);

            if (row != null)
            {
                return row.Field<string>(ProjectTemplateEntity.ProjectTemplateId);
            }

            // Query for the row individually instead of caching the whole table.
            var idReference = new FieldReference(ProjectTemplateEntity.ProjectTemplateId);
            Expression query = Entities.ProjectTemplate.
                DropAllBut(idReference, Fields.ProjectTemplateKey).
                Restrict(Fields.ProjectTemplateKey == templateKey);

            row = ServiceManager.CurrentDataService.QueryRow(query);

            if (row == null)
            {
                return string.Empty;
            }

            table.ImportRow(row);

            return row.Field<string>(ProjectTemplateEntity.ProjectTemplateId);
        }

        public bool UnappliedPaymentsExist(int clientKey, decimal amount, DateTime date)
        {
            // This looks for one open credit for the client whose original amount exactly offsets
            // the invoice amount. Credits are stored as negatives, so 100 matches an entry of
            // -100. The date argument is not used in the query.
            Expression query = Entities.LedgerEntry.
                DropAllBut(Fields.LedgerEntryKey, Fields.LedgerEntryTypeKey, Fields.ClientKey, Fields.Amount, Fields.LiveOpenAmount).
                Restrict(Fields.ClientKey == clientKey).
                Restrict(Fields.LiveOpenAmount < 0).
                Restrict(Fields.Amount == (-1 * amount)).
                Restrict(
                Fields.LedgerEntryTypeKey.In(
                    LedgerEntryType.ClientAdvance,
                    LedgerEntryType.DepositTransfer,
                    LedgerEntryType.DetailedClientAdvance,
                    LedgerEntryType.Payment)).
                Quota(1, Fields.LedgerEntryKey).
                DropAllBut(Fields.LedgerEntryKey);

            var dataService = ServiceManager.CurrentDataService;
            DataTable table = dataService.QueryTable(query);

            return table.Rows.Count > 0;
        }

        /// <summary>
        /// Determines whether the specified activity charges taxes, and the
        /// specified engagement template's tax area has at least one tax of the specified taxing authority type.
        /// </summary>
        /// <param name="clientKey">The client key.</param>
        /// <param name="engagementTemplateKey">The engagement template key.</param>
        /// <param name="activityKey">The activity key, which is required.</param>
        /// <param name="taxingAuthorityTypeKey">The tax authority type key.</param>
        /// <returns><c>true</c> if the activity charges taxes, and the specified engagement
        /// template's tax area has at least one matching tax; otherwise, <c>false</c>.</returns>
        public bool EngagementTemplateAndActivityAreTaxable(int clientKey, int engagementTemplateKey, int activityKey, int taxingAuthorityTypeKey)
        {
            int? engagementKey = FindEngagementKey(clientKey, engagementTemplateKey);

            // When the client has no engagement for the template, the template engagement's own
            // tax area decides taxability.
            if (!engagementKey.HasValue)
            {
                DataRow templateRow = FindTemplateEngagementRow(engagementTemplateKey);
                if (templateRow == null)
                {
                    throw new ApplicationException("A required engagement template could not be found.");
                }
                engagementKey = (int)templateRow[EngagementEntity.EngagementKey];
            }

            return EngagementAndActivityAreTaxable(engagementKey.Value, activityKey, taxingAuthorityTypeKey);
        }

        public void DoesClientHaveSheetEntries(int clientKey, DateTime date, out bool hasTimeEntries, out bool hasExpenseEntries)
        {
            var info = FindClientBillingInfo(clientKey, date);

            hasTimeEntries = (info.TimeLiveOpenAmount != null);
            hasExpenseEntries = (info.ExpenseLiveOpenAmount != null);
        }

        public void DoesClientHaveTaxableSheetEntries(int clientKey, DateTime date, out bool hasSalesTaxableEntries, out bool hasServiceTaxableEntries)
        {
            var info = FindClientBillingInfo(clientKey, date);

            hasSalesTaxableEntries = info.HasSalesTax;
            hasServiceTaxableEntries = info.HasServiceTax;
        }

        public void FindClientLiveOpenAmounts(int clientKey, DateTime date, out decimal? timeLiveOpenAmount, out decimal? expenseLiveOpenAmount)
        {
            ClientBillingInfo info = FindClientBillingInfo(clientKey, date);
            timeLiveOpenAmount = info.TimeLiveOpenAmount;
            expenseLiveOpenAmount = info.ExpenseLiveOpenAmount;
        }

        public void ClearAmountCache()
        {
            _clientBillingInfoCache.Clear();
        }

        private int _suspendAmountCachingCount;

        public void SuspendAmountCaching()
        {
            _suspendAmountCachingCount++;
        }

        public void ResumeAmountCaching()
        {
            // The count is clamped at zero, so an extra Resume cannot leave a negative count that
            // a later Suspend would fail to lift.
            _suspendAmountCachingCount = Math.Max(_suspendAmountCachingCount - 1, 0);
        }

        private DataView _clientViewByID;

        /// <summary>
        /// Retrieves the DataView for the Client table.
        /// View messages by client_id ASC
        ///		comp_typ: client_id
        ///		comp_crit: ALL
        ///		description: Search on ID
        ///		view: client.client_id client_id, client.client_KEY, client.description
        ///		status: Current_rows
        /// </summary>
        private DataView ClientViewByID
        {
            get
            {
                if (_clientViewByID != null)
                {
                    return _clientViewByID;
                }

                DataTable clientTable = GetDataCacheTable("Client");

                if (clientTable == null)
                {
                    throw new ApplicationException("The Client table could not be found.");
                }

                // Client rows are loaded before the view is created, so the view indexes the
                // imported clients from the start.
                if (!_clientDataCached)
                {
                    CacheClientData();
                }

                // The view is sorted by client_id so Find can look up clients by ID. Only current
                // rows are included.
                return _clientViewByID = new DataView(clientTable, "", "client_id", DataViewRowState.CurrentRows);
            }
        }

        private bool _clientDataCached;
        private bool _integrationApplicationCached;

        private bool IsAmountCachingSuspended { get { return _suspendAmountCachingCount > 0; } }

        private void ClearCache()
        {
            // The views reference tables in _dataCache, so they are dropped together with it. The
            // flags are reset so the next lookup reloads the data.
            _dataCache.Clear();
            _clientViewByID = null;
            _engagementViewByClientAndTemplate = null;
            _clientDataCached = false;
            _integrationApplicationCached = false;

            _clientBillingInfoCache.Clear();
        }

        /// <summary>
        /// Caches the clients specified in the integration input, if
        /// the client data has not already been cached.
        /// </summary>
        private void CacheClientData()
        {
            // Only clients named in the imported documents are loaded, not the whole Client table.
            // Blank IDs are skipped and duplicates removed before the IN list is built.
            IEnumerable<string> clientIds = (
                from document in ImportSession.Documents
                from row in document.Contents
                let id = row.Field<string>("ClientID")
                where !string.IsNullOrEmpty(id)
                select id).Distinct();
            DataTable table = DataSetToolsInPractice.ToDataTable(Fields.ClientId.Name, clientIds);

            // The ID comparison uses a case-insensitive collation, so an imported "abc" matches a
            // stored "ABC".
            Expression query = Entities.Client.
                DropAllBut(Fields.ClientKey, Fields.PrincipalClientKey, Fields.ClientId, Fields.Description).
                Restrict(Fields.ClientId.In(new Expression(table).Redefine(Fields.ClientId, Fields.ClientId.Collate("Latin1_General_CI_AS"))));

            try
            {
                DataTable dataCacheTable = GetDataCacheTable("Client");
                DataTable queriedClients = ServiceManager.CurrentDataService.QueryTable("Client", query);

                dataCacheTable.Merge(queriedClients);
                _clientDataCached = true;
            }
            catch
                (ConstraintException ex)
            {
                HandleConstraintException(ex);
            }
        }

        /// <summary>
        /// Finds the client row with the specified key.
        /// </summary>
        /// <param name="clientKey">The client key.</param>
        /// <returns>The client row, if found; otherwise, <c>null</c>.</returns>
        private DataRow FindClientRow(int clientKey)
        {
            if (!_clientDataCached)
            {
                CacheClientData();
            }

            return FindRowByKey("Client", "client_KEY", clientKey);
        }

        private DataView _engagementViewByClientAndTemplate;

        private DataRow FindEngagementRow(int? clientKey, int templateKey)
        {
            DataTable cachedEngagements = GetDataCacheTable("Engagement");

            if (cachedEngagements != null)
            {
                DataView engagementView = _engagementViewByClientAndTemplate;

                if (engagementView == null)
                {
                    // The view is built once and reused. It sorts by client key and then template
                    // key, matching the two-part key passed to Find below.
                    engagementView = _engagementViewByClientAndTemplate = new DataView(cachedEngagements, "",
                        EngagementEntity.ClientKey + " ASC, " +
                        EngagementEntity.EngagementTemplateKey + " ASC", DataViewRowState.CurrentRows);
                }

                // A template engagement has no client, so a null client key is looked up as DBNull
                // in the sorted view.
                object clientKeyObject = clientKey.HasValue ? clientKey.Value : DBNull.Value;
                int viewRowIndex = engagementView.Find(new object[] { clientKeyObject, templateKey });

                if (viewRowIndex != -1)
                {
                    return engagementView[viewRowIndex].Row;
                }
            }

            var templateKeyReference = new FieldReference(EngagementEntity.EngagementTemplateKey);            

            Expression query = (clientKey != null) ? GetEngagementQueryWhere(Expression.And(Fields.ClientKey == clientKey.Value, templateKeyReference == templateKey))
                : GetEngagementQueryWhere(Expression.And(Expression.IsNull(Fields.ClientKey), templateKeyReference == templateKey));

            var dataService = ServiceManager.CurrentDataService;
            DataRow row = dataService.QueryRow(query);

            if (row == null)
            {
                return null;
            }

            // A row found in the database is copied into the cache, so the next lookup for this
            // client and template is served by the view. The row returned here is the queried one,
            // not the cached copy.
            DataTable engagementTable = GetDataCacheTable("Engagement");
            engagementTable.ImportRow(row);

            return row;
        }

        private static Expression GetEngagementQueryWhere(Expression criteria)
        {
            var engagementTable = new TableReference("Engagement");

            return engagementTable.DropAllBut(
                FieldReference.ToArray(
                    EngagementEntity.EngagementKey,
                    EngagementEntity.EngagementTemplateEngagementTemplateId,
                    EngagementEntity.ClientKey,
                    EngagementEntity.EngagementTemplateKey,
                    EngagementEntity.TaxAreaKey)).Restrict(criteria);
        }

        private static void HandleConstraintException(Exception ex)
        {
            Logger.Info(ex);
        }

        /// <summary>
        /// Gets the data cache table with the specified name.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <returns>The data cache table with the specified name if
        /// cached or found in the database; otherwise <c>null</c>.</returns>
        private DataTable GetDataCacheTable(string tableName)
        {
            DataTable table = _dataCache.Tables[tableName];

            if (table == null)
            {
                var entityService = ServiceManager.CurrentDataService;
                IEntity entity;

                if (!entityService.TryGetEntity(tableName, out entity))
                {
                    return null;
                }

                DataTable mostRecentSchema = entity.GetEmpty().Tables[tableName];

                // Save primary key designation, clear constraint list, make columns
                // nullable, and restore primary key. This is needed for merging the
                // DataTable during our client merge, as certain primary key state
                // interferes with the operation and imposes unwanted constraints on
                // the code that calls us.
                DataColumn[] keyColumns = mostRecentSchema.PrimaryKey;

                mostRecentSchema.Constraints.Clear();

                foreach (DataColumn column in mostRecentSchema.Columns)
                {
                    column.AllowDBNull = true;
                }

                mostRecentSchema.PrimaryKey = keyColumns;

                // Store the empty table within the cache.
                _dataCache.Merge(mostRecentSchema);

                table = _dataCache.Tables[tableName];
            }

            return table;
        }

        /// <summary>
        /// Finds the row with the specified key in the specified table.
        /// </summary>
        /// <param name="tableName">The table name.</param>
        /// <param name="keyName">The key column name.</param>
        /// <param name="key">The key.</param>
        /// <returns>The row; otherwise <c>null</c>.</returns>
        private DataRow FindRowByKey(string tableName, string keyName, int key)
        {
            DataTable table = GetDataCacheTable(tableName);

            if (table == null)
            {
                throw new ApplicationException("The table could not be found.");
            }
            else
            {
                DataRow result = table.Rows.Find(key);

                if (result != null)
                {
                    return result;
                }
                else
                {
                    var dataService = ServiceManager.CurrentDataService;

                    table = dataService.GetByKey(tableName, keyName, key).Tables[tableName];

                    if (table.Rows.Count == 0)
                    {
                        return null;
                    }

                    var dataRow = table.Rows[0];

                    // The merge copies the row into the cached table. The row returned is the one
                    // from GetByKey, so callers do not hold a reference into the cache.
                    _dataCache.Merge(new[] { dataRow });

                    return dataRow;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified engagement exists and charges the
        /// specified tax.
        /// </summary>
        /// <param name="engagementKey">The engagement key.</param>
        /// <param name="activityKey">The activity key.</param>
        /// <param name="taxingAuthorityTypeKey">The taxing authority type key.</param>
        /// <returns><c>true</c> if the activity and the engagement's tax area charge the tax; otherwise, <c>false</c>.</returns>
        private bool EngagementAndActivityAreTaxable(int engagementKey, int activityKey, int taxingAuthorityTypeKey)
        {
            // Only 1 (checked against ChargeSalesTax) and 2 (checked against ChargeServiceTax) are
            // accepted. Any other value is rejected before any lookup.
            if (taxingAuthorityTypeKey != 1 && taxingAuthorityTypeKey != 2)
            {
                throw new ArgumentException("An invalid taxing authority type has been specified.", nameof(taxingAuthorityTypeKey));
            }

            DataRow row = FindRowByKey("Activity", ActivityEntity.ActivityKey, activityKey);

            if(row == null)
            {
                throw new ApplicationException("Could not find the activity.");
            }

            if (taxingAuthorityTypeKey == 1)
            {
                if (!(bool)row[ActivityEntity.ChargeSalesTax])
                {
                    return false;
                }
            }
            else if (taxingAuthorityTypeKey == 2)
            {
                if (!(bool)row[ActivityEntity.ChargeServiceTax])
                {
                    return false;
                }
            }

            row = FindRowByKey("Engagement", EngagementEntity.EngagementKey, engagementKey);

            if (row == null)
            {
                throw new ApplicationException("The engagement does not exist.");
            }

            // An engagement without a tax area never charges tax.
            if (row.IsNull(EngagementEntity.TaxAreaKey))
            {
                return false;
            }

            int taxAreaKey = (int)row[EngagementEntity.TaxAreaKey];

            foreach (DataRow taxAreaTaxingAuthorityRow in FindTaxAreaTaxingAuthorityRows(taxAreaKey))
            {
                int taxingAuthorityKey = (int)taxAreaTaxingAuthorityRow[TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey];

                DataRow taxingAuthorityRow = FindRowByKey("Taxing_Authority", TaxingAuthorityEntity.TaxingAuthorityKey, taxingAuthorityKey);

                // Equals compares the boxed column value with a boxed int. It is true only when
                // the column holds an int of the same value.
                if (taxingAuthorityRow != null &&
                    taxingAuthorityRow[TaxingAuthorityEntity.TaxingAuthorityTypeKey].Equals(taxingAuthorityTypeKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the 'Tax_Area_Taxing_Authority' rows with the specified tax area key.
        /// </summary>
        /// <param name="taxAreaKey">The tax area key.</param>
        /// <returns>The 'Tax_Area_Taxing_Authority' rows with the specified tax area key.</returns>
        private IEnumerable<DataRow> FindTaxAreaTaxingAuthorityRows(int taxAreaKey)
        {
            DataTable taxAreaTaxingAuthorities = GetDataCacheTable("Tax_Area_Taxing_Authority");
            DataRow[] cachedRows;

            if (taxAreaTaxingAuthorities != null)
            {
                cachedRows = taxAreaTaxingAuthorities.Select(
                    string.Format(new DataSetExpressionFormatter(),
                    "{0:@}={1}",
                    TaxAreaTaxingAuthorityEntity.TaxAreaKey, taxAreaKey));

                // An empty result from the cache is not trusted, because the cache may simply not
                // have loaded this tax area yet. The database is queried instead.
                if (cachedRows.Length > 0)
                {
                    return cachedRows;
                }
            }

            // Go query the database if we had trouble finding the rows
            taxAreaTaxingAuthorities = ServiceManager.CurrentDataService.Get(
                "Tax_Area_Taxing_Authority",
                null,
                NameValuePair.Build(TaxAreaTaxingAuthorityEntity.TaxAreaKey, taxAreaKey)).Tables["Tax_Area_Taxing_Authority"];

            // Only non-empty results are cached, so a tax area with no authorities is queried
            // again on every call.
            if (taxAreaTaxingAuthorities.Rows.Count > 0)
            {
                _dataCache.Merge(taxAreaTaxingAuthorities);
            }

            return taxAreaTaxingAuthorities.Select();
        }

        private ClientBillingInfo FindClientBillingInfo(int clientKey, DateTime date)
        {
            // The key uses the WIP date derived from the passed date, not the date itself. Two
            // dates that map to the same WIP date share one cached entry.
            DateTime wipDate = UserPreferences.Instance.GetBillingWipDate(date);
            ClientBillingInfo info;
            string infoId = ClientBillingInfo.GetId(clientKey, wipDate);

            // While caching is suspended, a fresh total is computed from the database on every
            // call and nothing is stored. Stale or half-built totals therefore never reach the
            // dictionary.
            if (IsAmountCachingSuspended)
            {
                return new ClientBillingInfo(clientKey, wipDate, _amountAllocationInfo, ServiceManager.CurrentDataService);
            }

            if (!_clientBillingInfoCache.TryGetValue(infoId, out info))
            {
                info = (_clientBillingInfoCache[infoId] = new ClientBillingInfo(clientKey, wipDate, _amountAllocationInfo, ServiceManager.CurrentDataService));
            }

            return info;
        }

        private static bool ClientBillingInfoInvalidated(AmountAllocationInfo currentInfo, AmountAllocationInfo newInfo)
        {
            if (currentInfo == null && newInfo != null)
            {
                return true;
            }

            if (newInfo == null && currentInfo != null)
            {
                return true;
            }

            // Reaching here with a null current value means both values are null, so nothing
            // changed.
            if (currentInfo == null)
            {
                return false;
            }

            if (currentInfo.MethodIsStandardBilling != newInfo.MethodIsStandardBilling)
            {
                return true;
            }

            // The individual keys only filter the query when standard billing is used, so key
            // changes under any other method leave the totals valid.
            if (newInfo.MethodIsStandardBilling)
            {
                if (newInfo.EngagementTemplateKey != currentInfo.EngagementTemplateKey ||
                    newInfo.ProjectTemplateKey != currentInfo.ProjectTemplateKey ||
                    newInfo.ActivityKey != currentInfo.ActivityKey ||
                    newInfo.StaffKey != currentInfo.StaffKey)
                {
                    return true;
                }
            }

            return false;
        }

        private class ClientBillingInfo
        {
            private decimal? _timeLiveOpenAmount;
            private decimal? _expenseLiveOpenAmount;
            private bool _hasSalesTax;
            private bool _hasServiceTax;

            public ClientBillingInfo(int clientKey, DateTime wipDate, AmountAllocationInfo amountAllocationInfo, ICommonDataService dataService)
            {
                Initialize(clientKey, wipDate, amountAllocationInfo, dataService);
            }

            public decimal? TimeLiveOpenAmount { get { return _timeLiveOpenAmount; } set { _timeLiveOpenAmount = value; } }
            public decimal? ExpenseLiveOpenAmount { get { return _expenseLiveOpenAmount; } set { _expenseLiveOpenAmount = value; } }
            public bool HasSalesTax { get { return _hasSalesTax; } set { _hasSalesTax = value; } }
            public bool HasServiceTax { get { return _hasServiceTax; } set { _hasServiceTax = value; } }

            public static string GetId(int clientKey, DateTime wipDate)
            {
                // For example, client 42 and a WIP date give "42_" followed by that date's
                // invariant-culture text. The time component is included, so entries differ if the
                // times differ.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", clientKey, wipDate);
            }

            private void Initialize(int clientKey, DateTime wipDate, AmountAllocationInfo amountAllocationInfo, ICommonDataService dataService)
            {
                Expression query = Entities.SheetEntryIntegratedInvoice.
                    Restrict(Fields.ClientKey == clientKey & Fields.EntryDate <= wipDate);

                if (amountAllocationInfo != null &&
                    amountAllocationInfo.MethodIsStandardBilling)
                {
                    if (amountAllocationInfo.EngagementTemplateKey != null)
                    {
                        query = query.Restrict(Fields.EngagementTemplateKey == amountAllocationInfo.EngagementTemplateKey.Value);
                    }
                    if (amountAllocationInfo.ProjectTemplateKey != null)
                    {
                        // The project template filter goes through the Project table because sheet
                        // entries carry a project key, not a project template key.
                        query = query.Restrict(Fields.ProjectKey.In(Entities.Project.
                            Restrict(Fields.ProjectTemplateKey == amountAllocationInfo.ProjectTemplateKey.Value).
                            DropAllBut(Fields.ProjectKey))
                            );
                    }
                    if (amountAllocationInfo.ActivityKey != null)
                    {
                        query = query.Restrict(Fields.ActivityKey == amountAllocationInfo.ActivityKey.Value);
                    }
                    if (amountAllocationInfo.StaffKey != null)
                    {
                        query = query.Restrict(Fields.StaffKey == amountAllocationInfo.StaffKey.Value);
                    }
                }

                // Only entries on engagements the current user may bill under office security are
                // summed. Totals can therefore differ between users for the same client.
                query = query.Restrict(
                    PracticeSchema.TableModules.Staff.OfficeSecurityRestriction(
                        dataService.Authorization,
                        Privileges.CSP_Data_Billing_Bill_MOSO,
                        Fields.OfficeKey,
                        officeRestriction => Fields.EngagementKey.In(
                            Entities.Engagement.
                                Restrict(officeRestriction).
                                DropAllBut(Fields.EngagementKey))));

                var expenseLiveOpenAmountField = new FieldReference("total_expense_live_open_amount");
                var timeLiveOpenAmountField = new FieldReference("total_time_live_open_amount");
                var hasSalesTaxField = new FieldReference("total_has_sales_tax");
                var hasServiceTaxField = new FieldReference("total_has_service_tax");
                query = query.SummarizeBy(
                    new[] { Fields.ClientKey },
                    expenseLiveOpenAmountField.DefinedAs(Expression.Sum(Fields.ExpenseLiveOpenAmount)),
                    timeLiveOpenAmountField.DefinedAs(Expression.Sum(Fields.TimeLiveOpenAmount)),
                    hasSalesTaxField.DefinedAs(Expression.Sum(Fields.HasSalesTax)),
                    hasServiceTaxField.DefinedAs(Expression.Sum(Fields.HasServiceTax))
                    );

                DataRow resultRow = dataService.QueryRow(query);

                // With no matching sheet entries, the summary returns no row. Both amounts then
                // stay null and both tax flags stay false, which DoesClientHaveSheetEntries reads
                // as "no entries".
                if (resultRow == null)
                {
                    return;
                }

                ExpenseLiveOpenAmount = resultRow[expenseLiveOpenAmountField.Name] as decimal?;
                TimeLiveOpenAmount = resultRow[timeLiveOpenAmountField.Name] as decimal?;
                // The tax flags are sums over entries. A value of 3 means three taxable entries,
                // and any non-zero value means true. A null sum counts as false.
                HasSalesTax = (resultRow[hasSalesTaxField.Name] as int?).GetValueOrDefault() != 0;
                HasServiceTax = (resultRow[hasServiceTaxField.Name] as int?).GetValueOrDefault() != 0;
            }
        }
    }
}
