/*
 * Turns integration documents into rows in this DataSet and writes them to the practice database.
 * LoadDocument routes each document by content type to a loader. The loader reads the document's
 * rows, resolves foreign keys through a private cache DataSet or the data service, and merges new
 * or changed rows into this set. It writes each staged row's key back into its source row and
 * records problems as row errors or in AdditionalErrors. Staged rows take temporary negative keys
 * from one shared counter, while new application and client status event lookup rows and client
 * complexity values are written through the data service at once. Save then sends all staged
 * changes in one update and merges the server's reply back; the client-id map, the cache and the
 * collected errors persist across loads until cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Integration.Properties;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Math = TelveTro.Common.MathTools;

namespace TelveTro.Practice.Integration
{
    /// <summary>
    /// A DataSet subclass, so the staged tables are its own Tables. Each loader adds schema for the
    /// tables it needs, and Save commits GetChanges of the whole set.
    /// </summary>
    public class IntegrationDataFacade : DataSet
    {
        /// <summary>
        /// Non-fatal problems collected during loads, such as an unknown content type, client,
        /// class or status, or a per-row constraint failure. ClearCache does not empty it.
        /// </summary>
        private readonly StringCollection _additionalErrors = new StringCollection();

        internal const string ParentTableNameColumnName = "parent_table_name";
        internal const string ParentKeyColumnName = "parent_KEY";
        internal const string KeyColumnName = "KEY";
        /// <summary>
        /// Column in each source document row that receives the key of the staged row built from
        /// it. For clients this is the key allocated by the data service; for other rows it is a
        /// temporary negative key.
        /// </summary>
        internal const string ImportKeyColumnName = "import_KEY";

        internal const string IntegrationDataNamespace = "http://integration.example/PracticeCS/IntegrationData";
        internal const string IntegrationDataRootElement = "IntegrationData";
        internal const string IntegrationDataSetName = "IntegrationDataSet";

        /// <summary>
        /// Captured once when the facade is constructed. QueryNumberExistingClients and the status
        /// event refresh in LoadClientStatusEvents read ServiceManager.CurrentDataService directly
        /// instead.
        /// </summary>
        private readonly IDataService _dataService = ServiceManager.CurrentDataService;
        /// <summary>
        /// Maps client id to client key for FindClientKey. Misses are stored as 0, so an unknown id
        /// is looked up on the server only once per cache lifetime.
        /// </summary>
        private readonly Dictionary<string, int> _clientKeysById = new Dictionary<string, int>();
        /// <summary>
        /// Source of temporary keys for staged rows: GetNextKey returns -1, then -2, -3 and so on.
        /// ClearCache does not reset it, so temporary keys stay distinct for the life of the
        /// facade.
        /// </summary>
        private int _nextKey = -1;
        /// <summary>
        /// Lookup cache kept apart from the staged tables, so rows read only to resolve keys never
        /// appear in GetChanges during Save. Its tables are added on demand by FillSchema calls
        /// guarded by Tables.Contains, or by merging rows into it.
        /// </summary>
        private readonly DataSet _cachedData;
        /// <summary>
        /// Spouse TIN shape: three, two and four digits when the brand id is not "DT", and three,
        /// three and three digits otherwise. The pattern has no anchors, so IsMatch is true
        /// whenever such a digit group appears anywhere in the value.
        /// </summary>
        private readonly Regex _validSpouseSsnPattern = BrandManager.BrandId != "DT" ? new Regex("[0-9]{3}-[0-9]{2}-[0-9]{4}", RegexOptions.CultureInvariant) : new Regex("[0-9]{3}-[0-9]{3}-[0-9]{3}", RegexOptions.CultureInvariant);

        /// <summary>
        /// Creates a new instance of <see cref="IntegrationDataFacade"/>.
        /// </summary>
        public IntegrationDataFacade()
        {
            // With an invariant locale, string comparisons in the cache's Select filters do not
            // depend on the user's culture.
            _cachedData = new DataSet { Locale = CultureInfo.InvariantCulture };
        }

        /// <summary>
        /// Callers read this after loading. LoadDocument reports an unsupported content type here
        /// instead of throwing.
        /// </summary>
        public StringCollection AdditionalErrors
        {
            get { return _additionalErrors; }
        }

        /// <summary>
        /// Drops the client-key map and resets the cache DataSet, which removes its tables as well
        /// as its rows; later lookups rebuild the schema on demand. Staged tables, AdditionalErrors
        /// and the temporary key counter are left untouched.
        /// </summary>
        public void ClearCache()
        {
            _clientKeysById.Clear();
            _cachedData.Reset();
        }

        /// <summary>
        /// The document must not be null. Loads add to what is already staged, so several documents
        /// can be loaded into one facade before a single Save.
        /// </summary>
        public void LoadDocument(IntegrationDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // The content type strings match the names listed by GetIntegrationTypeNames. An
            // unknown type adds an error and returns without loading anything.
            switch (document.ContentType)
            {
                case "SimpleClient":
                    LoadSimpleClients(document);
                    break;

                case "SimpleInvoice":
                    LoadSimpleInvoices(document);
                    break;

                case "ClientStatusEvent":
                    LoadClientStatusEvents(document);
                    break;

                case "StatusEvent":
                    LoadStatusEvents(document);
                    break;

                case "ClientNoteInteraction":
                    LoadClientNoteInteractions(document);
                    break;

                default:
                    AddError(IntegrationStrings.IntegrationDataFacade_ContentTypeNotSupported, document.ContentType);
                    break;
            }
        }

        /// <summary>
        /// Saves the changes to the remote data source.
        /// </summary>
        public bool Save()
        {
            // GetChanges returns null when nothing is staged or changed. In that case Save only
            // reports whether rows already in the set carry errors.
            DataSet dataSetErrors = GetChanges();
            if (dataSetErrors != null)
            {
                // The changed rows go to a clone of the data service. The reply, which carries
                // server-assigned values and any row errors, replaces the local reference.
                dataSetErrors = _dataService.Clone().Update(dataSetErrors);

                // Any server-side row error aborts the save: the details are logged and thrown,
                // and nothing is merged back.
                if (dataSetErrors.HasErrors)
                {
                    string message = GetErrorMessage(dataSetErrors);
                    Logger.Info(message);
                    string ex = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_CommitError, Environment.NewLine, message);
                    throw new IntegrationImportException(ex);
                }
                HelperMethods.BeginLoadDataSet(this);
                try
                {
                    // With preserveChanges false the server's values overwrite the staged ones.
                    // MissingSchemaAction.Add accepts any columns or tables in the reply that the
                    // facade lacks.
                    Merge(dataSetErrors, false, MissingSchemaAction.Add);
                    // Only when the merge left no errors are rows still marked Added dropped and
                    // the rest accepted, so a later GetChanges starts from an empty change set.
                    if (!HasErrors)
                    {
                        RemoveAddedAndDeletedRows(this);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while merging the reply is wrapped, and
                    // HelperMethods.EndLoadDataSet still runs in the finally block.
                    throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_MergeRefreshedChangesError, ex);
                }
                finally
                {
                    HelperMethods.EndLoadDataSet(this);
                }
            }

            return !HasErrors;
        }

        /// <summary>
        /// Builds a readable report of every row error in the DataSet. For each erring row it
        /// writes the row error as "Table: error" and each column error as "Table(column): error".
        /// It then lists every column's value, using the null placeholder for DBNull, followed by a
        /// blank line. Example: a Client row with an error on client_id gives "Client(client_id):
        /// &lt;text&gt;" and then the row dump. When nothing was written, the unspecified-error
        /// text is returned instead.
        /// </summary>
        private static string GetErrorMessage(DataSet dataSet)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataTable table in dataSet.Tables)
            {
                // GetErrors returns every row with a row or column error, so a row may have an
                // empty RowError and only column errors.
                foreach (DataRow row in table.GetErrors())
                {
                    string rowError = row.RowError;
                    if (rowError.Length > 0)
                    {
                        sb.Append(StringFormatter.Format("{0}: {1}{2}", table.TableName, rowError, Environment.NewLine));
                    }
                    foreach (DataColumn column in row.GetColumnsInError())
                    {
                        rowError = row.GetColumnError(column);
                        if (rowError.Length > 0)
                        {
                            sb.Append(StringFormatter.Format("{0}({1}): {2}{3}", table.TableName, column.ColumnName, rowError, Environment.NewLine));
                        }
                    }
                    StringBuilder sbRow = new StringBuilder();
                    sbRow.Append(IntegrationStrings.IntegrationDataFacade_InRow + Environment.NewLine);
                    foreach (DataColumn column in table.Columns)
                    {
                        sbRow.Append(StringFormatter.Format("{0}: '{1}'{2}", column.ColumnName, (row.IsNull(column) == false) ? row[column].ToString() : IntegrationStrings.IntegrationDataFacade_null,
                                                            Environment.NewLine));
                    }
                    sb.Append((sbRow != null ? sbRow.ToString() : null) + Environment.NewLine);
                }
            }
            string str = sb.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
            return IntegrationStrings.IntegrationDataFacade_UnspecifiedError;
        }

        /// <summary>
        /// Builds the name under which the document reader's relations are looked up, e.g.
        /// "SimpleInvoice" and "PriorPayments" give "FK_SimpleInvoice__PriorPayments".
        /// </summary>
        public static string GetDataRelationName(string parentTableName, string childTableName)
        {
            return string.Concat("FK_", parentTableName, "__", childTableName);
        }

        /// <summary>
        /// Returns StatusEvent, SimpleClient, ClientStatusEvent and ClientNoteInteraction, in that
        /// order. SimpleInvoice is left out because its Automatic flag is false.
        /// </summary>
        public static string[] GetAutomaticallyImportedTypes()
        {
            return new List<string>(GetIntegrationTypeNames(true)).ToArray();
        }

        /// <summary>
        /// Returns all five content type names in table order, with SimpleInvoice last.
        /// </summary>
        public static string[] GetAllTypes()
        {
            return new List<string>(GetIntegrationTypeNames(false)).ToArray();
        }

        /// <summary>
        /// On the disposing path the private cache DataSet is disposed along with this one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _cachedData != null)
            {
                _cachedData.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lazily yields names from a fixed table in declaration order. When automaticOnly is true,
        /// entries whose Automatic flag is false are filtered out.
        /// </summary>
        private static IEnumerable<string> GetIntegrationTypeNames(bool automaticOnly)
        {
            var integrationTypeNames = new[] {
                new { Name = "StatusEvent", Automatic = true },
                new { Name = "SimpleClient", Automatic = true },
                new { Name = "ClientStatusEvent", Automatic = true },
                new { Name = "ClientNoteInteraction", Automatic = true },
                new { Name = "SimpleInvoice", Automatic = false }
            };

            foreach (var item in integrationTypeNames)
            {
                if (!automaticOnly || item.Automatic)
                {
                    yield return item.Name;
                }
            }
        }

        /// <summary>
        /// Removes rows that have never been committed to the database.
        /// </summary>
        /// <param name="ds"></param>
        private static void RemoveAddedAndDeletedRows(DataSet ds)
        {
            // Select with DataViewRowState.Added returns an array snapshot, so removing rows
            // inside the loop does not disturb the enumeration. AcceptChanges then removes rows
            // marked Deleted and marks modified rows unchanged.
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow row in table.Select(String.Empty, String.Empty, DataViewRowState.Added))
                {
                    table.Rows.Remove(row);
                }
            }
            ds.AcceptChanges();
        }

        /// <summary>
        /// Resolves a client's contact_KEY, first from the cached Client table and then by fetching
        /// the client by key. Returns 0 for client key 0, for an unknown client and for a client
        /// whose contact_KEY is null. A cached row with a null contact_KEY still triggers a server
        /// fetch.
        /// </summary>
        private int GetClientContactKey(int clientKey)
        {
            if (clientKey == 0)
            {
                return 0;
            }

            const string clientRecord = "Client";
            const string contactKey = "contact_KEY";

            if (!_cachedData.Tables.Contains(clientRecord))
            {
                // FillSchema adds the empty Client table so the Select below has a table to
                // search.
                ClientEntity.Instance.FillSchema(_cachedData, false);
            }
            string selectString = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "client_KEY", clientKey);
            DataRow[] rows = _cachedData.Tables[clientRecord].Select(selectString);
            if (rows.Length > 0 && rows[0].IsNull(contactKey) == false)
            {
                return (int)rows[0][contactKey];
            }

            DataSet refreshedClient = _dataService.GetByKey(clientRecord, "client_KEY", clientKey);
            DataTable dataTable = refreshedClient.Tables[clientRecord];
            if (dataTable != null)
            {
                rows = dataTable.Select(selectString);
                if (rows.Length > 0 && rows[0].IsNull(contactKey) == false)
                {
                    // The fetched table is cached only when it yields a contact key, so a miss is
                    // fetched again on the next call.
                    _cachedData.Merge(dataTable);
                    return (int)rows[0][contactKey];
                }
            }

            return 0;
        }

        /// <summary>
        /// Same cache-then-server lookup as GetClientContactKey, but for the contact_KEY of a Staff
        /// row. A result of 0 means staff key 0, no row, or a null contact.
        /// </summary>
        private int GetStaffContactKey(int staffKey)
        {
            if (staffKey == 0)
            {
                return 0;
            }
            const string staffRecord = "Staff";
            const string contactKey = "contact_KEY";

            if (!_cachedData.Tables.Contains(staffRecord))
            {
                StaffEntity.Instance.FillSchema(_cachedData, false);
            }
            string selectString = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "staff_KEY", staffKey);
            DataRow[] rows = _cachedData.Tables[staffRecord].Select(selectString);
            if (rows.Length > 0 && rows[0].IsNull(contactKey) == false)
            {
                return (int)rows[0][contactKey];
            }

            DataSet refreshedStaff = _dataService.GetByKey(staffRecord, "staff_KEY", staffKey);
            DataTable dataTable = refreshedStaff.Tables[staffRecord];
            if (dataTable != null)
            {
                rows = dataTable.Select(selectString);
                if (rows.Length > 0 && rows[0].IsNull(contactKey) == false)
                {
                    _cachedData.Merge(dataTable);
                    return (int)rows[0][contactKey];
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 if no matching row exists.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="keyColumnName"></param>
        /// <param name="uniqueColumnName"></param>
        /// <param name="uniqueValue"></param>
        /// <returns></returns>
        private int GetKeyByUniqueColumn(string tableName, string keyColumnName, string uniqueColumnName, string uniqueValue)
        {
            // Looks up a key by matching one column's value. The cache is searched only if it
            // already has the table. Otherwise, or on a cache miss, the whole table is read from
            // the data service and filtered locally. Only the first matching server row is merged
            // into the cache, so hits are later served locally while each miss reads the table
            // again. The key column is cast to int.
            DataTable dataTable;
            DataRow[] rows;
            if (_cachedData.Tables.Contains(tableName))
            {
                dataTable = _cachedData.Tables[tableName];
                rows = dataTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", uniqueColumnName, uniqueValue));
                if (rows.Length > 0)
                {
                    return (int)rows[0][keyColumnName];
                }
            }

            DataSet refreshedData = _dataService.Get(tableName);
            dataTable = refreshedData.Tables[tableName];
            rows = dataTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", uniqueColumnName, uniqueValue));
            if (rows.Length > 0)
            {
                // Merging a row array adds the table to the cache if it is missing and keeps only
                // the matched row.
                _cachedData.Merge(new[] { rows[0] });
                return (int)rows[0][keyColumnName];
            }

            return 0;
        }

        /// <summary>
        /// Gets the next key value.
        /// </summary>
        /// <returns></returns>
        private int GetNextKey()
        {
            // Post-decrement: the first call returns -1 and leaves -2 for the next, so every
            // temporary key is negative and none repeats.
            return _nextKey--;
        }

        /// <summary>
        /// Gets the staff key for the given user id.
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        private int GetStaffKeyFromUserID(string userID)
        {
            DataSet data = _dataService.Get("User_Session", null, NameValuePair.Build("only_include_open_sessions", 1));

            DataTable sessionTable = data.Tables["User_Session"];
            string expression = string.Format(new DataSetExpressionFormatter(),
                                              "{0:@} = {1} OR {0:@} LIKE {2}",
                                              "windows_user_name", userID, "*\\" + userID);
            DataRow[] rows = sessionTable.Select(expression);
            if (rows.Length > 0)
            {
                return (int)rows[0]["staff_KEY"];
            }

            return 0;
        }

        /// <summary>
        /// Returns the key of the Integration_Application row whose description equals the id,
        /// creating that row on the server when none exists. Because the created row is merged into
        /// the cache, later calls for the same id find it locally.
        /// </summary>
        public int FindApplicationKey(string applicationId)
        {
            int integrationApplicationKey = GetKeyByUniqueColumn("Integration_Application",
                                                                 IntegrationApplicationEntity.IntegrationApplicationKey,
                                                                 IntegrationApplicationEntity.Description,
                                                                 applicationId);
            if (integrationApplicationKey == 0)
            {
                // The cache table must exist before it can be cloned for the new row.
                if (!_cachedData.Tables.Contains("Integration_Application"))
                {
                    IntegrationApplicationEntity.Instance.FillSchema(_cachedData, false);
                }
                // Clone copies only the schema, so the new row is alone in its table and SaveRow
                // sends just that row.
                DataRow row = AddNewIntegrationApplicationRow(_cachedData.Tables["Integration_Application"].Clone(), applicationId);
                row = SaveRow(row);
                _cachedData.Merge(new[] { row });
                // The key is read from the saved row returned by SaveRow, not from the temporary
                // key given by AddNewIntegrationApplicationRow.
                integrationApplicationKey = (int)row[IntegrationApplicationEntity.IntegrationApplicationKey];
            }

            return integrationApplicationKey;
        }

        /// <summary>
        /// Writes one row immediately and returns its stored form. The row is copied into a fresh
        /// DataSet and sent through the data service, then the fresh set is cleared and refilled
        /// from the reply. Throws IntegrationImportException when the update throws, when the reply
        /// carries errors, or when it has no rows for the row's table. Otherwise returns the first
        /// row of that table, which belongs to the private DataSet built here.
        /// </summary>
        private DataRow SaveRow(DataRow row)
        {
            DataSet savedRow = new DataSet { Locale = CultureInfo.InvariantCulture };
            savedRow.Merge(new[] { row });

            DataTable postSaveRecords;
            try
            {
                // The reply is disposed once its rows have been merged into savedRow, so the
                // returned DataRow lives in savedRow.
                using (DataSet returnData = _dataService.Update(savedRow))
                {
                    savedRow.Clear();
                    savedRow.Merge(returnData);
                }
            }
            catch (Exception ex)
            {
                throw new IntegrationImportException(
                    StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_RowSaveError, row.Table.TableName),
                    ex);
            }

            if (savedRow.HasErrors)
            {
                throw new IntegrationImportException(StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_SaveRowError, row.Table.TableName));
            }

            postSaveRecords = savedRow.Tables[row.Table.TableName];
            if (postSaveRecords == null || postSaveRecords.Rows.Count == 0)
            {
                throw new IntegrationImportException(StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_SaveRowOfTableError, row.Table.TableName));
            }
            return savedRow.Tables[row.Table.TableName].Rows[0];
        }

        /// <summary>
        /// Stages one client per document row, with its engagements, contact, phones, addresses and
        /// emails. Each client is built in the scratch DataSet data, checked there with constraints
        /// switched on, and merged into this set only if it passes, so a failing client leaves no
        /// partial rows here. Failures become row or column errors on the source row. Client,
        /// contact and engagement keys come from AllocateUniqueIdentifier rather than GetNextKey.
        /// </summary>
        private void LoadSimpleClients(IntegrationDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };
            // The scratch set and this facade get the same client tables and relations, so Merge
            // can map rows between them.
            FillClientSchema(data);
            FillClientSchema(this);
            DataTable clientsTable = data.Tables["Client"];
            DataTable engagementTable = data.Tables["Engagement"];
            DataTable contactTable = data.Tables["Contact"];
            DataTable addressTable = data.Tables["Contact_Address"];
            DataTable phoneTable = data.Tables["Contact_Phone"];
            DataTable emailTable = data.Tables["Contact_Email"];

            HelperMethods.BeginLoadDataSet(this);
            HelperMethods.BeginLoadDataSet(data);
            // Constraints on this facade stay off while clients are merged one by one, and are
            // checked once after the loop.
            EnforceConstraints = false;

            // The first Firm row supplies defaults such as days to due date, year-end date, report
            // definitions and service charge settings.
            DataRow firm = _dataService.Get("Firm").Tables["Firm"].Rows[0];
            if (firm == null)
            {
                throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_FirmNotFound);
            }

            // Each new client gets one engagement per default template. With no templates the
            // whole import is refused before any row is read.
            IEnumerable<DataRow> engagementTemplates = HelperMethods.GetDefaultEngagementTemplates(_dataService);
            if (!engagementTemplates.Any())
            {
                throw new IntegrationImportException(
                    StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_DefaultEngagementTemplateNotFoundError,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Period).Singular));
            }

            int? clientLimit = null;
            int existingClientCount = 0;

            PracticeLicenseData license = _dataService.License;
            // A ClientsAllowed of 0 means no limit, so the count query is skipped and clientLimit
            // stays null.
            if (license.ClientsAllowed != 0)
            {
                clientLimit = license.ClientsAllowed;
                existingClientCount = QueryNumberExistingClients();
            }

            string productApplicationID = document.ApplicationID;

            foreach (DataRow clientRow in document.Contents)
            {
                // The scratch set is emptied for each client. Clear keeps the schema, and
                // constraints stay off while CreateClient fills the tables in any order.
                data.Clear();
                data.EnforceConstraints = false;

                string clientID = clientRow["ClientID"].ToString();
                string clientTIN = clientRow["Tin"].ToString();
                // Checks run in order: empty id, then an id already staged here or on the server,
                // then the license limit. Only a row that passes all three is built.
                if (string.IsNullOrEmpty(clientID))
                {
                    clientRow.RowError = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_EmptyClientIdError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular);
                }
                else if (IsExistingClient(clientID))
                {
                    clientRow.SetColumnError("ClientID", StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientIdExistsError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular));
                }
                else
                {
                    if (clientLimit != null)
                    {
                        // Clients already merged in this facade count against the limit alongside
                        // those on the server. Example: with a limit of 100, 98 existing and 2
                        // staged, 100 >= 100 holds, so this row gets the limit error. The break
                        // then stops the loop, and later rows are left without keys or errors.
                        int countClientsInImport = Tables["Client"].Rows.Count;
                        int countExistingClients = countClientsInImport + existingClientCount;
                        if (countExistingClients >= clientLimit)
                        {
                            GlossaryTerm terms = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client);
                            clientRow.RowError = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientLimitError,
                                                                        Formatter.FormatInteger(clientLimit.Value, Formatter.CurrentCulture, true),
                                                                        Formatter.FormatInteger(countClientsInImport, Formatter.CurrentCulture, true),
                                                                        terms.Singular, terms.Plural);
                            break;
                        }
                    }

                    // The real client key is allocated up front so the engagement and contact rows
                    // can reference it.
                    int clientKey = _dataService.AllocateUniqueIdentifier(ClientEntity.Instance);
                    CreateClient(clientKey, clientID, clientTIN, productApplicationID, clientRow, firm, engagementTemplates, clientsTable, engagementTable, contactTable, addressTable, phoneTable, emailTable);
                    // CreateClient reports its own failures by setting errors on the source row
                    // and returning early. The scratch rows of a failed client are discarded by
                    // the next Clear.
                    if (!clientRow.HasErrors)
                    {
                        // The import key is written before the constraint check, so a row that
                        // then fails carries both the key and a row error.
                        clientRow[ImportKeyColumnName] = clientKey;
                        try
                        {
                            // Turning constraints on checks everything staged for this client and
                            // throws ConstraintException on the first violation.
                            data.EnforceConstraints = true;

                            if (data.HasErrors)
                            {
                                clientRow.RowError = DataSetTools.GetFirstError(data);
                            }
                            else
                            {
                                // With preserveChanges true and MissingSchemaAction.Ignore,
                                // scratch rows are added to this facade's matching tables and any
                                // extra scratch columns are dropped.
                                Merge(data, true, MissingSchemaAction.Ignore);
                            }
                        }
                        catch (ConstraintException ex)
                        {
                            clientRow.RowError = ex.Message;
                        }
                    }
                }
            }

            try
            {
                // Re-enabling constraints checks all merged clients together; a violation fails
                // the whole load rather than one row.
                EnforceConstraints = true;
            }
            catch (ConstraintException ex)
            {
                IntegrationImportException integrationImportException =
                    new IntegrationImportException(
                        StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientImportFailed,
                                               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular), ex);
                throw integrationImportException;
            }

            // Reached only when the constraint check above passed.
            HelperMethods.EndLoadDataSet(this);
        }

        /// <summary>
        /// Stages one Integration_Invoice row per document row, each with a temporary negative key.
        /// Each nested PriorPayment element adds one Integration_Invoice_Prior_Payment row, linked
        /// to the invoice through that key. Amounts are rounded to two decimals with Math.Round,
        /// which here is the MathTools alias. Rows go straight into this facade without a scratch
        /// set.
        /// </summary>
        private void LoadSimpleInvoices(IntegrationDocument document)
        {
            FillIntegrationInvoiceSchema(this);
            DataTable invoiceTable = Tables["Integration_Invoice"];
            DataTable priorPaymentTable = Tables["Integration_Invoice_Prior_Payment"];

            HelperMethods.BeginLoadDataSet(this);

            // Relations are found by the names GetDataRelationName builds. Prior payments sit two
            // levels down, from SimpleInvoice to PriorPayments to PriorPayment.
            DataRelation simpleInvoicePriorPayments = document.Data.Relations[GetDataRelationName("SimpleInvoice", "PriorPayments")];
            DataRelation priorPaymentPriorPayment = document.Data.Relations[GetDataRelationName("PriorPayments", "PriorPayment")];

            // May create and save an Integration_Application row at once if the document's
            // application id is new.
            int productApplicationKey = FindApplicationKey(document.ApplicationID);

            foreach (DataRow integrationInvoice in document.Contents)
            {
                string clientId = integrationInvoice["ClientID"].ToString();

                DataRow invoiceRow = invoiceTable.NewRow();
                var key = GetNextKey();
                invoiceRow["integration_invoice_KEY"] = key;
                invoiceRow["integration_application_KEY"] = productApplicationKey;
                invoiceRow["integration_date_utc"] = document.DateTimeUtc;
                invoiceRow["user_name"] = document.UserID;
                invoiceRow["client_id"] = clientId;
                invoiceRow["tin"] = integrationInvoice["TIN"];
                invoiceRow["entity"] = integrationInvoice["Entity"];
                invoiceRow["fiscal_year_end"] = integrationInvoice["FYE"];
                invoiceRow["invoice_number"] = integrationInvoice["InvoiceNumber"];
                invoiceRow["reference"] = integrationInvoice["Reference"];
                invoiceRow["invoice_date"] = integrationInvoice["InvoiceDate"];
                invoiceRow["due_date"] = integrationInvoice["DueDate"];
                invoiceRow["billed_date"] = integrationInvoice["BilledDate"];
                invoiceRow["time_amount_billed"] = Math.Round((decimal)integrationInvoice["TimeAmountBilled"], 2);
                invoiceRow["expense_amount_billed"] = Math.Round((decimal)integrationInvoice["ExpenseAmountBilled"], 2);
                invoiceRow["progress_amount_billed"] = Math.Round((decimal)integrationInvoice["ProgressAmountBilled"], 2);
                invoiceRow["total_amount_billed"] = Math.Round((decimal)integrationInvoice["TotalAmountBilled"], 2);
                invoiceRow["surcharge"] = Math.Round((decimal)integrationInvoice["Surcharge"], 2);
                invoiceRow["discount"] = Math.Round((decimal)integrationInvoice["Discount"], 2);
                invoiceRow["sales_tax"] = Math.Round((decimal)integrationInvoice["SalesTax"], 2);
                invoiceRow["service_tax"] = Math.Round((decimal)integrationInvoice["ServiceTax"], 2);
                invoiceRow["amount"] = Math.Round((decimal)integrationInvoice["InvoiceAmount"], 2);
                invoiceRow["prior_payment_amount"] = Math.Round((decimal)integrationInvoice["PriorPaymentAmount"], 2);
                invoiceRow["approved_date"] = integrationInvoice["ApprovedDate"];
                invoiceRow["posted_date"] = integrationInvoice["PostedDate"];
                invoiceRow["comments"] = integrationInvoice["Comments"];
                // invoice_KEY is set to 0 on every staged invoice.
                invoiceRow["invoice_KEY"] = 0;

                invoiceTable.Rows.Add(invoiceRow);
                integrationInvoice[ImportKeyColumnName] = key;

                // The client check comes after the row is added, so an invoice with an unknown
                // client stays staged and only its RowError marks it.
                if (FindClientKey(clientId).HasValue == false)
                {
                    invoiceRow.RowError = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientOnInvoiceNotValid, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular);
                }

                foreach (DataRow priorPayments in integrationInvoice.GetChildRows(simpleInvoicePriorPayments))
                {
                    foreach (DataRow priorPayment in priorPayments.GetChildRows(priorPaymentPriorPayment))
                    {
                        DataRow priorPaymentRow = priorPaymentTable.NewRow();
                        // Each payment takes the next temporary key and points at its invoice's
                        // temporary key.
                        priorPaymentRow["integration_invoice_prior_payment_KEY"] = GetNextKey();
                        priorPaymentRow["integration_invoice_KEY"] = key;
                        priorPaymentRow["payment_date"] = priorPayment["PaymentDate"];
                        priorPaymentRow["payment_amount"] = Math.Round((decimal)priorPayment["PaymentAmount"], 2);
                        priorPaymentRow["description"] = priorPayment["Description"];
                        priorPaymentTable.Rows.Add(priorPaymentRow);
                    }
                }
            }

            // Copies the SourceFileName extended property from the document's root table onto the
            // staged invoice table; the value is whatever the document reader stored there.
            Tables["Integration_Invoice"].ExtendedProperties["SourceFileName"] = document.Data.Tables[IntegrationDataRootElement].ExtendedProperties["SourceFileName"];

            try
            {
                // Constraints are checked here once for all staged invoices and payments, and a
                // violation fails the whole load.
                HelperMethods.EndLoadDataSet(this);
            }
            catch (ConstraintException ex)
            {
                throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_IntegrationInvoiceError, ex);
            }
        }

        /// <summary>
        /// Stages note interactions for existing clients. Each document row yields one interaction,
        /// or, in the multiple-dated-entries format, one per parsed entry not already stored for
        /// the client. Each interaction is linked to the client's contact and, when it can be
        /// found, to a staff contact. Rows whose client id is unknown are skipped without an error.
        /// Rows that fail constraints are logged, reported in AdditionalErrors and skipped.
        /// </summary>
        private void LoadClientNoteInteractions(IntegrationDocument document)
        {
            InteractionDataSet data = new InteractionDataSet { Locale = CultureInfo.InvariantCulture };
            // Merging an empty InteractionDataSet copies its typed schema into this facade, so
            // later merges of the scratch set find matching tables.
            Merge(data);

            HelperMethods.BeginLoadDataSet(this);

            int productApplicationKey = FindApplicationKey(document.ApplicationID);

            foreach (DataRow row in document.Contents)
            {
                data.Clear();
                data.EnforceConstraints = false;

                string clientId = row["ClientID"].ToString();
                // FindClientKey returns null for an unknown id, and ?? 0 maps that to the skip
                // below.
                int clientKey = FindClientKey(clientId) ?? 0;
                if (clientKey == 0)
                {
                    continue;
                }

                DateTime entryDateTime = (DateTime)row["EntryDateTime"];
                string subject = row["Subject"].ToString();
                string body = row["Body"].ToString();
                string staffId = row["StaffID"].ToString();
                string userId = row["UserID"].ToString();
                BodyContentFormat bodyFormat = GetBodyContentFormatFromDescription(row["BodyContentFormat"].ToString());

                // For the application described as CSA, the declared format is ignored and the
                // body is always split into dated entries.
                if (ApplicationIsCSA(productApplicationKey))
                {
                    bodyFormat = BodyContentFormat.MultipleDatedEntries;
                }

                List<DatedEntry> datedEntries = new List<DatedEntry>();

                if (bodyFormat == BodyContentFormat.MultipleDatedEntries)
                {
                    // Entries already stored for this client with the same date, subject and text
                    // are dropped, so importing the same body again adds only new entries.
                    datedEntries.AddRange(GetMultipleDatedEntries(clientKey, subject, body));
                }
                else
                {
                    // Single format: one interaction dated EntryDateTime, with its line endings
                    // normalized.
                    datedEntries.Add(new DatedEntry(entryDateTime, NormalizeNewLineCharacters(body)));
                }

                foreach (DatedEntry entry in datedEntries)
                {
                    // Each interaction takes a real key from the data service, not a temporary
                    // one.
                    int interactionKey = _dataService.AllocateUniqueIdentifier(InteractionEntity.Instance);

                    CreateNoteInteraction(data, interactionKey, clientKey, productApplicationKey, entry.EntryDate, subject, entry.EntryValue, staffId, userId);
                }

                try
                {
                    // Checks everything staged for this row; on failure none of the row's
                    // interactions are merged.
                    data.EnforceConstraints = true;
                }
                catch (ConstraintException ex)
                {
                    Logger.Info(ex.Message);
                    AddError(StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientNoteInteractionError, ex.Message));
                    continue;
                }

                // Default Merge: preserveChanges false and MissingSchemaAction.Add.
                Merge(data);
            }

            try
            {
                HelperMethods.EndLoadDataSet(this);
            }
            catch (ConstraintException ex)
            {
                throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_ClientNoteInteractionImportFailed, ex);
            }
        }

        /// <summary>
        /// Maps the BodyContentFormat text to the private enum, ignoring case. Null or empty gives
        /// None, which the caller handles like a single entry. An unrecognised name is logged and
        /// gives SingleEntry. Enum.Parse also accepts numeric text, so "2" yields
        /// MultipleDatedEntries.
        /// </summary>
        private static BodyContentFormat GetBodyContentFormatFromDescription(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                return BodyContentFormat.None;
            }

            try
            {
                return (BodyContentFormat)Enum.Parse(typeof(BodyContentFormat), description, true);
            }
            catch (ArgumentException ex)
            {
                Logger.Info(ex);
            }

            return BodyContentFormat.SingleEntry;
        }

        /// <summary>
        /// Rewrites every line break as Environment.NewLine and strips trailing line-break
        /// characters. StringReader.ReadLine splits on \r, \n and \r\n alike, so on Windows
        /// "a\nb\r\n\r\n" becomes the lines "a", "b" and "", and the result is "a\r\nb". Null or
        /// empty text is returned unchanged.
        /// </summary>
        private static string NormalizeNewLineCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            StringBuilder sb = new StringBuilder(text.Length);
            using (StringReader reader = new StringReader(text))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    sb.AppendLine(line);
                }
            }
            return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// True only when an Integration_Application row described as CSA exists and its key equals
        /// the given one. When that row is missing the result is false, rather than a match on key
        /// 0.
        /// </summary>
        private bool ApplicationIsCSA(int applicationKey)
        {
            int csaApplicationKey = GetKeyByUniqueColumn("Integration_Application", IntegrationApplicationEntity.IntegrationApplicationKey, IntegrationApplicationEntity.Description, "CSA");
            if (csaApplicationKey == 0)
            {
                return false;
            }

            return csaApplicationKey == applicationKey;
        }

        /// <summary>
        /// Parses the body into dated entries and removes those already stored for the client. An
        /// entry is dropped when FindByDateSubjectBody, run on the client's existing interactions,
        /// returns any row for its date, the document's subject and its text. Removal happens in a
        /// second pass because a List cannot be changed while it is being enumerated.
        /// </summary>
        private List<DatedEntry> GetMultipleDatedEntries(int clientKey, string subject, string body)
        {
            List<DatedEntry> parsedEntries = MultipleDatedEntriesParser.Parse(body);

            var interactionTable = GetInteractionTableForClient(clientKey);

            var entriesToRemove = new List<DatedEntry>();

            foreach (var entry in parsedEntries)
            {
                var existingRows = interactionTable.FindByDateSubjectBody(entry.EntryDate, subject, entry.EntryValue);
                if (existingRows.Count > 0)
                {
                    entriesToRemove.Add(entry);
                }
            }

            foreach (var entry in entriesToRemove)
            {
                parsedEntries.Remove(entry);
            }

            return parsedEntries;
        }

        /// <summary>
        /// Loads every Interaction linked to the client. The inner query keeps InteractionClient
        /// rows for the client key and projects them to interaction keys, and the outer query
        /// restricts Interaction to those keys. A ConstraintException while merging is logged and
        /// yields an empty table, so no entry counts as a duplicate. A copy of the typed table is
        /// returned.
        /// </summary>
        private InteractionDataSet.InteractionDataTable GetInteractionTableForClient(int clientKey)
        {
            var interactionIdentifierQuery = Entities.Interaction
                                                     .Restrict(Fields.InteractionKey
                                                                     .In(Entities.InteractionClient
                                                                                 .DropAllBut(Fields.InteractionKey, Fields.ClientKey)
                                                                                 .Restrict(Fields.ClientKey == clientKey)
                                                                                 .Drop(Fields.ClientKey)));

            InteractionDataSet interactionData = new InteractionDataSet { Locale = CultureInfo.InvariantCulture };
            try
            {
                interactionData.Merge(_dataService.QueryTable("Interaction", interactionIdentifierQuery));
            }
            catch (ConstraintException ex)
            {
                Logger.Info(ex.Message);
                interactionData.Clear();
            }

            return interactionData.Interaction.Copy() as InteractionDataSet.InteractionDataTable;
        }

        /// <summary>
        /// Adds one Note interaction row to the scratch set and then links contacts to it. The
        /// client's contact is linked when GetClientContactKey finds one. The staff is looked up by
        /// staff_id first and, failing that, through an open session for the user id. The staff
        /// contact is linked only when both the staff key and its contact key are non-zero, so
        /// missing contacts leave fewer links rather than an error.
        /// </summary>
        private void CreateNoteInteraction(InteractionDataSet ds, int interactionKey, int clientKey, int integrationApplicationKey, DateTime entryDate, string subject, string body, string staffId, string userId)
        {
            InteractionDataSet.InteractionRow interaction = ds.Interaction.AddInteractionRow(interactionKey, InteractionType.Note, entryDate, subject, body, 999, integrationApplicationKey, false);
            int clientContactKey = GetClientContactKey(clientKey);
            if (clientContactKey != 0)
            {
                ds.Interaction_Contact.AddInteraction_ContactRow(interaction, clientContactKey, InteractionAssociation.Contact);
            }

            int staffKey = GetKeyByUniqueColumn("Staff", "staff_KEY", "staff_id", staffId);

            if (staffKey == 0)
            {
                staffKey = GetStaffKeyFromUserID(userId);
            }

            if (staffKey != 0)
            {
                int staffContactKey = GetStaffContactKey(staffKey);
                if (staffContactKey != 0)
                {
                    ds.Interaction_Contact.AddInteraction_ContactRow(interaction, staffContactKey, InteractionAssociation.Staff);
                }
            }
        }

        /// <summary>
        /// Extracts the year from the first four characters of the application id.
        /// Returns null if they do not parse into a number.
        /// </summary>
        /// <param name="applicationId"></param>
        /// <returns></returns>
        private static int? GetProductYear(string applicationId)
        {
            if (string.IsNullOrEmpty(applicationId) || applicationId.Length < 4)
            {
                return null;
            }

            int productYear;
            // NumberStyles.Integer allows surrounding white space and a leading sign. Examples:
            // "2023 edition" gives 2023, " 202x" gives 202, and "CSA" gives null because it is
            // shorter than four characters.
            if (int.TryParse(applicationId.Substring(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture, out productYear))
            {
                return productYear;
            }

            return null;
        }

        /// <summary>
        /// Loads Status Events and Client Status events together from a read Xml document, maintaining the relationships between rows as specified in
        /// the document.
        /// </summary>
        /// <param name="document"></param>
        private void LoadClientStatusEvents(IntegrationDocument document)
        {
            // This facade receives the Client_Status_Event and financial tables. Status_Event goes
            // only into the cache, because ReadStatusEvent saves new status events at once instead
            // of staging them.
            FillClientStatusEventSchema(this);
            FillStatusEventSchema(_cachedData);
            FillFinancialDataSchema(this);

            DataSet tempDS = new DataSet { Locale = CultureInfo.InvariantCulture };
            FillClientStatusEventSchema(tempDS);
            FillFinancialDataSchema(tempDS);
            // tempRowDS is a schema-only clone of tempDS. ReadStatusEvent receives tempDS as its
            // tempRowDS parameter and tempRowDS as its tempDS parameter. So here tempDS holds one
            // event at a time, and tempRowDS gathers the events that pass.
            DataSet tempRowDS = tempDS.Clone();
            tempDS.EnforceConstraints = false;
            tempRowDS.EnforceConstraints = false;

            // ReadStatusEvent creates new client status event rows in this table of tempDS.
            DataTable clientStatusEvents = tempDS.Tables["Client_Status_Event"];

            DataRelation clientStatusEventStatusEventsRelation =
                GetRelation("ClientStatusEvent", "StatusEvents", document.Data);

            DataRelation statusEventsStatusEventRelation = GetRelation("StatusEvents", "StatusEvent", document.Data);

            DataRelation clientStatusEventFinancialDataRelation =
                GetRelation("ClientStatusEvent", "FinancialData", document.Data);

            DataRelation statusEventsFinancialDataDatumRelation = GetRelation("FinancialData", "FinancialDatum", document.Data);

            var applicationKey = FindApplicationKey(document.ApplicationID);
            // All financial data descriptions are loaded once per document, so ReadFinancialDatum
            // can match description and format locally. New descriptions are added to this set, so
            // later datums reuse them.
            var descriptionLookup = _dataService.QueryTables(new[]
            {
                new TableQuery("Client_Financial_Data_Description", Entities.ClientFinancialDataDescription, Array.Empty<OrderingListElement>())
            });
            // A primary key lets rows merged into the lookup later be matched by key.
            descriptionLookup.Tables["Client_Financial_Data_Description"].PrimaryKey = new DataColumn[] {
                descriptionLookup.Tables["Client_Financial_Data_Description"].Columns[ClientFinancialDataDescriptionEntity.Instance.PrimaryKeyName]
            };

            foreach (DataRow statusEventCollection in document.Contents)
            {
                string clientID = statusEventCollection["ClientID"].ToString();
                var foundClientKey = FindClientKey(clientID);
                int clientKey = foundClientKey ?? 0;
                // An unknown client id is reported in AdditionalErrors, and the whole collection,
                // including complexity and financial data, is skipped.
                if (clientKey == 0)
                {
                    AddError(IntegrationStrings.IntegrationDataFacade_CreateClientStatusEventRecordError, clientID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular);
                    continue;
                }
                var productYear = GetProductYear(document.ApplicationID);
                // Complexity is written straight to the server, before and independently of the
                // staged status events.
                UpdateClientComplexity(statusEventCollection, clientKey, productYear, document.DateTimeUtc);

                DataRow[] statusEventsCollection = statusEventCollection.GetChildRows(clientStatusEventStatusEventsRelation);
                // Financial data is handled inside this branch, so a collection without a
                // StatusEvents element imports neither events nor financial data.
                if (statusEventsCollection.Length > 0)
                {
                    HelperMethods.BeginLoadDataSet(tempRowDS);
                    foreach (DataRow statusEvent in statusEventsCollection[0].GetChildRows(statusEventsStatusEventRelation))
                    {
                        ReadStatusEvent(tempDS, applicationKey, statusEvent, clientKey, clientStatusEvents, tempRowDS, clientID);
                    }

                    DataRow[] financialDataCollection = statusEventCollection.GetChildRows(clientStatusEventFinancialDataRelation);
                    // Financial data needs both a product year parsed from the application id and
                    // a document timestamp; without either it is skipped.
                    if (financialDataCollection.Length > 0 && productYear.HasValue)
                    {
                        if (document.DateTimeUtc.HasValue)
                        {
                            var financialDatas = financialDataCollection[0].GetChildRows(statusEventsFinancialDataDatumRelation);
                            foreach (var xmlFinancialDatum in financialDatas)
                            {
                                var mergeSuccess = ReadFinancialDatum(xmlFinancialDatum, document.DateTimeUtc.Value, applicationKey, clientKey, descriptionLookup, productYear.Value);
                                if (!mergeSuccess) break;
                            }
                        }
                    }

                    HelperMethods.EndLoadDataSet(tempRowDS);
                    // With the HistoryStyle CompleteHistory, the imported list is authoritative:
                    // the client's existing events that are not in it are removed.
                    var historyStyle = statusEventCollection["HistoryStyle"].ToString();
                    // First merge. Events already staged in this facade that match imported ones
                    // take the imported values, and the imported copies are removed from
                    // tempRowDS. The staged table is then merged into tempRowDS, which is merged
                    // into this facade below.
                    MergeClientStatusEvents(clientKey, Tables["Client_Status_Event"], tempRowDS.Tables["Client_Status_Event"], false, historyStyle);

                    try
                    {
                        HelperMethods.BeginLoadDataSet(this);
                        Merge(tempRowDS);
                        HelperMethods.EndLoadDataSet(this);
                    }
                    catch (ConstraintException ex)
                    {
                        throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_ClientStatusEventImportFailed, ex);
                    }

                    // Refresh the client status events table so that it has the server generated key values.
                    DataSet refreshedClientStatusEvent =
                        ServiceManager.CurrentDataService.Get("Client_Status_Event", null, NameValuePair.Build(ClientStatusEventEntity.ClientKey, clientKey));

                    // Second merge, against the server's rows. Matching staged rows copy their
                    // values onto the server rows and are dropped from this facade, and those
                    // server rows are then merged in, so updates carry the real keys. With
                    // CompleteHistory, server rows missing from the import are marked Deleted, so
                    // Save removes them.
                    MergeClientStatusEvents(clientKey, refreshedClientStatusEvent.Tables["Client_Status_Event"],
                                            Tables["Client_Status_Event"], true, historyStyle);
                }
            }
        }

        /// <summary>
        /// Writes the document's Complexity onto the client row at once through the data service.
        /// Nothing happens unless the event date, the product year and the complexity are all
        /// present and the client exists. Convert.ToInt32 rounds a decimal to the nearest even
        /// integer, so 2.5 becomes 2 and 3.5 becomes 4. An update failure is only logged as a
        /// warning.
        /// </summary>
        private void UpdateClientComplexity([NotNull] DataRow integrationClientStatusEvent, int clientKey, int? eventProductYear, DateTime? eventDateUtc)
        {
            var eventComplexity = integrationClientStatusEvent.Field<decimal?>("Complexity");
            if (!eventDateUtc.HasValue || !eventProductYear.HasValue || !eventComplexity.HasValue)
            {
                return;
            }

            var dbClient = _dataService.QueryTable(
                "Client",
                Entities.Client.Restrict(Fields.ClientKey == clientKey).DropAllBut(ClientEntity.Instance.ColumnsAsFieldReferences(true))
            );
            if (dbClient.Rows.Count == 0)
            {
                return;
            }

            var clientRow = dbClient.Rows[0];
            var comp = clientRow.Field<int?>(ClientEntity.Complexity);
            var compProdYear = clientRow.Field<int?>(ClientEntity.ComplexityProductYear);
            var compTimestamp = clientRow.Field<DateTime?>(ClientEntity.ComplexityEventDateUtc);
            int complexity = Convert.ToInt32(eventComplexity, CultureInfo.InvariantCulture);

            // && binds tighter than ||, so the row is updated when the client has no complexity,
            // or when the event's product year is later. It is also updated when the years are
            // equal, the event is later and the value differs. Comparisons against a null stored
            // year or timestamp are false. Example: with 3 stored for 2022, an event of 3 for 2023
            // updates, rewriting the year and date, while the same value for 2022 with a later
            // date does not.
            bool shouldUpdateRow = comp == null || eventProductYear > compProdYear ||
                                   (eventProductYear == compProdYear && eventDateUtc > compTimestamp) && comp.Value != complexity;

            if (!shouldUpdateRow)
            {
                return;
            }

            // The fetched row is merged into an empty Client DataSet, so the update sends just
            // this one modified row.
            var newDataSet = ClientEntity.Instance.GetEmpty();
            newDataSet.Merge(clientRow.Table);

            var clientTable = newDataSet.Tables["Client"];
            var rowToUpdate = clientTable.Rows[0];

            rowToUpdate[ClientEntity.Complexity] = complexity;
            rowToUpdate[ClientEntity.ComplexityEventDateUtc] = eventDateUtc.Value;
            rowToUpdate[ClientEntity.ComplexityProductYear] = eventProductYear.Value;
            var updateResult = _dataService.Update(newDataSet);
            if (updateResult.HasErrors)
            {
                Logger.Warning("Could not update Complexity data for client_KEY " + clientKey);
            }
        }

        private static void FillFinancialDataSchema(DataSet dataSet)
        {
            ClientFinancialDataEntity.Instance.FillSchema(dataSet, false);
            ClientFinancialDataDescriptionEntity.Instance.FillSchema(dataSet, false);
        }

        /// <summary>
        /// Stages one Client_Financial_Data value for a client, description and tax year. The
        /// description row is matched on trimmed description and format in the lookup, or else
        /// created with an allocated key and added to the lookup. The server's value is kept when
        /// it already equals the new one or is newer. Otherwise the existing row is updated, or a
        /// new one created, and the rows, with any new description, are merged into this facade.
        /// </summary>
        private bool ReadFinancialDatum(DataRow xmlRow, DateTime entryDateUtc, int applicationKey, int clientKey, DataSet existingData, int sourceProductYear)
        {
            var description = xmlRow.Field<string>("Description").Trim();
            var format = xmlRow.Field<string>("Format").Trim();
            var existingDescriptionRow = existingData.Tables["Client_Financial_Data_Description"]
                                                     .Select(string.Format(new DataSetExpressionFormatter(), "{0:@}={1} AND {2:@}={3}",
                                                                           ClientFinancialDataDescriptionEntity.Description, description,
                                                                           ClientFinancialDataDescriptionEntity.FinancialValueFormat, format))
                                                     .FirstOrDefault();
            int descriptionKey;
            // descriptions starts as an empty Client_Financial_Data set. It also collects a new
            // description row, so both are merged into this facade together.
            var descriptions = ClientFinancialDataEntity.Instance.GetEmpty();
            if (existingDescriptionRow != null)
            {
                descriptionKey = existingDescriptionRow.Field<int>(ClientFinancialDataDescriptionEntity.ClientFinancialDataDescriptionKey);
            }
            else
            {
                ClientFinancialDataDescriptionEntity.Instance.FillSchema(descriptions, false);
                var descTable = descriptions.Tables["Client_Financial_Data_Description"];
                existingDescriptionRow = descTable.NewRow();
                descriptionKey = _dataService.AllocateUniqueIdentifier(ClientFinancialDataDescriptionEntity.Instance);
                existingDescriptionRow.SetField(ClientFinancialDataDescriptionEntity.ClientFinancialDataDescriptionKey, descriptionKey);
                existingDescriptionRow.SetField(ClientFinancialDataDescriptionEntity.Description, description);
                existingDescriptionRow.SetField(ClientFinancialDataDescriptionEntity.FinancialValueFormat, format);
                descTable.Rows.Add(existingDescriptionRow);

                // Adding the new description to the lookup lets later datums with the same
                // description and format reuse its key.
                existingData.Merge(new DataRow[] { existingDescriptionRow });
            }

            var loadedExisting = _dataService.QueryTable("Client_Financial_Data",
                                                         Entities.ClientFinancialData.Restrict(Fields.ClientKey == clientKey
                                                                                               & Fields.ClientFinancialDataDescriptionKey == descriptionKey
                                                                                               & Fields.TaxYear == Convert.ToInt32(xmlRow.Field<decimal>("Year"), CultureInfo.InvariantCulture)));
            // Contains is case-sensitive. A format containing "Percent" stores the value divided
            // by 100, so 12.5 becomes 0.125.
            var isPercent = existingDescriptionRow.Field<string>(ClientFinancialDataDescriptionEntity.FinancialValueFormat).Contains("Percent");
            var financialValue = isPercent
                ? xmlRow.Field<decimal>("Value") / 100m
                : xmlRow.Field<decimal>("Value");

            if (loadedExisting.Rows.Count > 0)
            {
                var loadedProductYear = loadedExisting.Rows[0].Field<int>(ClientFinancialDataEntity.IntegrationApplicationYear);

                var loadedValue = loadedExisting.Rows[0].Field<decimal>(ClientFinancialDataEntity.FinancialValue);
                if (loadedValue == financialValue)
                {
                    // No work needs to be done. Desired value is on the server.
                    return true;
                }

                // Newer means a later product year, or the same year with an entry date on or
                // after this one. Example: stored 2023 and incoming 2022 keeps the stored value,
                // and so do both 2023 with the stored entry at the same or a later time.
                var hasNewerData = loadedProductYear > sourceProductYear
                                   || (loadedProductYear == sourceProductYear && loadedExisting.Rows[0].Field<DateTime>(ClientFinancialDataEntity.EntryDateUtc) >= entryDateUtc);

                if (hasNewerData)
                {
                    return true;
                }
            }

            descriptions.Merge(loadedExisting);
            var table = descriptions.Tables["Client_Financial_Data"];
            DataRow rowToUpdate;
            if (loadedExisting.Rows.Count > 0)
            {
                var loadedRow = loadedExisting.Rows[0];
                var pkeys = new object[]
                {
                    loadedRow[ClientFinancialDataEntity.ClientKey],
                    loadedRow[ClientFinancialDataEntity.ClientFinancialDataDescriptionKey],
                    loadedRow[ClientFinancialDataEntity.TaxYear]
                };
                // Find takes client key, description key and tax year in that order, the
                // three-part key of the merged table.
                rowToUpdate = table.Rows.Find(pkeys);
            }
            else
            {
                rowToUpdate = table.NewRow();
                rowToUpdate.SetField(ClientFinancialDataEntity.ClientFinancialDataKey, _dataService.AllocateUniqueIdentifier(ClientFinancialDataEntity.Instance));
            }

            rowToUpdate.SetField(ClientFinancialDataEntity.ClientKey, clientKey);
            rowToUpdate.SetField(ClientFinancialDataEntity.ClientFinancialDataDescriptionKey, descriptionKey);
            rowToUpdate.SetField(ClientFinancialDataEntity.TaxYear, Convert.ToInt32(xmlRow.Field<decimal>("Year"), CultureInfo.InvariantCulture));
            rowToUpdate.SetField(ClientFinancialDataEntity.IntegrationApplicationKey, applicationKey);
            rowToUpdate.SetField(ClientFinancialDataEntity.IntegrationApplicationYear, sourceProductYear);
            rowToUpdate.SetField(ClientFinancialDataEntity.EntryDateUtc, entryDateUtc);
            rowToUpdate.SetField(ClientFinancialDataEntity.FinancialValue, financialValue);

            // A new row is detached until it is added here. A row found by Find is already in the
            // table and is just modified.
            if (rowToUpdate.RowState == DataRowState.Detached)
            {
                table.Rows.Add(rowToUpdate);
            }

            Merge(descriptions);

            return true;
        }

        /// <summary>
        /// Turns one StatusEvent element into a staged Client_Status_Event row. Its parameter names
        /// are the reverse of the caller's variables: tempRowDS here is cleared for each event, and
        /// tempDS gathers the events that pass the constraint check. The Status_Event row is found
        /// by type, description and application, or else saved at once and cached; if that save
        /// fails, the event is skipped and false is returned. An event already gathered for the
        /// same client, status event and UTC date is skipped.
        /// </summary>
        private bool ReadStatusEvent(DataSet tempRowDS, int applicationKey, DataRow statusEvent, int clientKey,
                              DataTable clientStatusEvents, DataSet tempDS, string clientID)
        {
            tempRowDS.Clear();
            tempRowDS.EnforceConstraints = false;

            // The description is cut to the Status_Event description column's length, so the
            // lookup and any new row use the stored form.
            string description = HelperMethods.TruncateString(statusEvent["Description"].ToString(),
                              StatusEventEntity.Description);
            string eventType = statusEvent["EventType"].ToString();
            // ToUniversalTime treats a DateTime of unspecified kind as local time and leaves a UTC
            // value unchanged.
            DateTime eventDate = ((DateTime)statusEvent["EventDateTime"]).ToUniversalTime();
            // An unknown event type yields key 0, which is used as it is.
            int statusEventTypeKey = GetKeyByUniqueColumn("Status_Event_Type", StatusEventTypeEntity.StatusEventTypeKey,
                                                          StatusEventTypeEntity.Description, eventType);
            int statusEventKey = GetStatusEventKey(statusEventTypeKey, description, applicationKey);

            if (statusEventKey == 0)
            {
                // The new row goes into a schema clone of the cached table, so SaveRow writes only
                // that row.
                DataTable addedStatusEvent = _cachedData.Tables["Status_Event"].Clone();
                DataRow newRow = AddNewStatusEventRow(addedStatusEvent, statusEventTypeKey, description, applicationKey);
                try
                {
                    newRow = SaveRow(newRow);
                    _cachedData.Merge(new[] { newRow });
                }
                catch (IntegrationImportException ex)
                {
                    Logger.Info(ex);
                    return false;
                }
                catch (ConstraintException ex)
                {
                    Logger.Info(ex);
                    return false;
                }

                statusEventKey = (int)newRow[StatusEventEntity.StatusEventKey];
            }

            string tempFilter = GetUniqueClientStatusEventFilter(clientKey, statusEventKey, eventDate);
            if (tempDS.Tables["Client_Status_Event"].Select(tempFilter).Length > 0)
            { // The status event has already been added
                return true;
            }

            DataRow clientStatusEvent = clientStatusEvents.NewRow();
            int key = GetNextKey();
            clientStatusEvent[ClientStatusEventEntity.ClientStatusEventKey] = key;
            clientStatusEvent[ClientStatusEventEntity.ClientKey] = clientKey;
            clientStatusEvent[ClientStatusEventEntity.StatusEventKey] = statusEventKey;
            clientStatusEvent[ClientStatusEventEntity.EventDateUtc] = eventDate;
            clientStatusEvent[ClientStatusEventEntity.UserName] = statusEvent["UserID"];
            clientStatusEvent[ClientStatusEventEntity.Comments] = statusEvent["Comments"];
            // Only events whose type is "User", in any case, are left unprocessed for project
            // extension; every other type is marked processed.
            clientStatusEvent[ClientStatusEventEntity.ProcessedForProjectExtension] = !string.Equals("User", eventType, StringComparison.OrdinalIgnoreCase);
            clientStatusEvents.Rows.Add(clientStatusEvent);

            // The temporary key is written back to the source element even if the constraint check
            // below fails.
            statusEvent[ImportKeyColumnName] = key;

            try
            {
                // Checks the single event in the cleared set. A ConstraintException is reported in
                // AdditionalErrors, and the event is not gathered.
                tempRowDS.EnforceConstraints = true;

                if (!tempRowDS.HasErrors)
                {
                    tempDS.Merge(tempRowDS, true, MissingSchemaAction.Ignore);
                }
            }
            catch (ConstraintException ex)
            {
                AddError(StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientStatusEvent_ClientError, clientID, ex.Message, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular));
            }

            return true;
        }

        /// <summary>
        /// Stages Status_Event rows for descriptions that do not yet exist for the document's
        /// application and event type. Existing ones, found in the cache or on the server, are left
        /// alone, so their source rows get no import key. A new one gets a temporary negative key,
        /// which is written back to its source row. Rows pass through the scratch tempDS, and
        /// constraints are checked once at the end.
        /// </summary>
        private void LoadStatusEvents(IntegrationDocument document)
        {
            FillStatusEventSchema(this);

            DataSet tempDS = new DataSet { Locale = CultureInfo.InvariantCulture };
            FillStatusEventSchema(tempDS);
            tempDS.EnforceConstraints = false;

            HelperMethods.BeginLoadDataSet(this);
            HelperMethods.BeginLoadDataSet(tempDS);

            int applicationKey = FindApplicationKey(document.ApplicationID);

            foreach (DataRow statusEvent in document.Contents)
            {
                // Clear keeps the schema; the set holds at most the one new row of this iteration.
                tempDS.Clear();

                string description = statusEvent["Description"].ToString();
                string eventType = statusEvent["EventType"].ToString();
                int statusEventTypeKey = GetKeyByUniqueColumn("Status_Event_Type", StatusEventTypeEntity.StatusEventTypeKey,
                                                              StatusEventTypeEntity.Description, eventType);
                int statusEventKey = GetStatusEventKey(statusEventTypeKey, description, applicationKey);

                if (statusEventKey == 0)
                {
                    // The new row goes into the scratch table and is merged into this facade
                    // below.
                    DataTable statusEventTable = tempDS.Tables["Status_Event"];
                    DataRow newRow = AddNewStatusEventRow(statusEventTable, statusEventTypeKey, description, applicationKey);
                    statusEventKey = (int)newRow[StatusEventEntity.StatusEventKey];
                    statusEvent[ImportKeyColumnName] = statusEventKey;
                }

                // The scratch set is merged only when it has no row errors.
                if (!tempDS.HasErrors)
                {
                    Merge(tempDS);
                }

            }
            try
            {
                HelperMethods.EndLoadDataSet(this);
            }
            catch (ConstraintException ex)
            {
                throw new IntegrationImportException(
                    IntegrationStrings.IntegrationDataFacade_StatusEventImportFailed, ex);
            }
        }

        /// <summary>
        /// Removes the client's existing status events that are not present in the new event table.
        /// </summary>
        private static void RemoveMissingClientStatusEvents(int clientKey, DataTable existingEventTable, DataTable newEventTable, bool useDeleteMethod)
        {
            // Only current, not deleted, rows of this client are considered. A row counts as
            // present when the new table has a current row with the same client, status event and
            // UTC date. With useDeleteMethod, missing rows are marked Deleted so an update removes
            // them on the server; otherwise they are passed to HelperMethods.RemoveRow.
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ClientStatusEventEntity.ClientKey, clientKey);

            // Select returns an array, so deleting or removing rows inside the loop is allowed.
            foreach (DataRow existingClientStatusEvent in existingEventTable.Select(filter, string.Empty, DataViewRowState.CurrentRows))
            {
                string existingFilter = GetUniqueClientStatusEventFilter(clientKey, (int)existingClientStatusEvent[ClientStatusEventEntity.StatusEventKey],
                                                      (DateTime)existingClientStatusEvent[ClientStatusEventEntity.EventDateUtc]);
                if (newEventTable.Select(existingFilter, string.Empty, DataViewRowState.CurrentRows).Length == 0)
                {
                    if (useDeleteMethod)
                    {
                        existingClientStatusEvent.Delete();
                    }
                    else
                    {
                        HelperMethods.RemoveRow(existingClientStatusEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Folds newEventTable into existingEventTable for one client. After the optional
        /// CompleteHistory removal, each current new row that matches an existing row on client,
        /// status event and UTC date copies its other values onto that row and is removed from
        /// newEventTable. Unmatched new rows stay. Finally existingEventTable is merged into the
        /// DataSet that owns newEventTable, which ends with the updated existing rows plus the
        /// unmatched new ones.
        /// </summary>
        private void MergeClientStatusEvents(int clientKey, DataTable existingEventTable, DataTable newEventTable, bool useDeleteMethod, string historyStyle)
        {
            if (historyStyle.Equals("CompleteHistory", StringComparison.OrdinalIgnoreCase))
            {
                RemoveMissingClientStatusEvents(clientKey, existingEventTable, newEventTable, useDeleteMethod);
            }

            // Select returns a snapshot, so removing matched rows from newEventTable inside the
            // loop is allowed.
            foreach (DataRow newEvent in newEventTable.Select(String.Empty, String.Empty, DataViewRowState.CurrentRows))
            {
                int statusEventKey = (int)newEvent[ClientStatusEventEntity.StatusEventKey];
                DateTime eventDate = (DateTime)newEvent[ClientStatusEventEntity.EventDateUtc];
                string filter = GetUniqueClientStatusEventFilter(clientKey, statusEventKey, eventDate);
                DataRow[] rows = existingEventTable.Select(filter, String.Empty, DataViewRowState.CurrentRows);

                if (rows.Length > 0)
                {
                    DataRow existingRow = rows[0];

                    // Merge all of the non-key values into the existing records.
                    foreach (DataColumn column in newEventTable.Columns)
                    {
                        // The three identity columns, ProcessedForProjectExtension and any
                        // read-only column keep the existing row's values.
                        if (!column.ColumnName.Equals(ClientStatusEventEntity.ClientKey, StringComparison.OrdinalIgnoreCase)
                            && !column.ColumnName.Equals(ClientStatusEventEntity.StatusEventKey, StringComparison.OrdinalIgnoreCase)
                            && !column.ColumnName.Equals(ClientStatusEventEntity.EventDateUtc, StringComparison.OrdinalIgnoreCase)
                            && !column.ColumnName.Equals(ClientStatusEventEntity.ProcessedForProjectExtension, StringComparison.OrdinalIgnoreCase)
                            && !column.ReadOnly)
                        {
                            // A non-null value is always copied. A null is copied only when the
                            // column allows DBNull, so a required column keeps its existing value.
                            if ((newEvent.IsNull(column.ColumnName) == false) || column.AllowDBNull)
                            {
                                existingRow[column.ColumnName] = newEvent[column.ColumnName];
                            }
                        }
                    }

                    newEventTable.Rows.Remove(newEvent);
                }
            }

            try
            {
                HelperMethods.BeginLoadDataSet(this);
                // The target is the DataSet that owns newEventTable: the scratch tempRowDS on the
                // first call from LoadClientStatusEvents, and this facade on the second.
                newEventTable.DataSet.Merge(existingEventTable);
                HelperMethods.EndLoadDataSet(this);
            }
            catch (ConstraintException ex)
            {
                throw new IntegrationImportException(IntegrationStrings.IntegrationDataFacade_ClientStatusEventsMergeFailed, ex);
            }
        }

        /// <summary>
        /// Checks its arguments and returns the relation named by GetDataRelationName. The
        /// collection indexer returns null when no relation has that name.
        /// </summary>
        private static DataRelation GetRelation(string parent, string child, DataSet inDataSet)
        {
            if (string.IsNullOrEmpty(parent))
            {
                throw new ArgumentException("The parent table name cannot be null or empty", "parent");
            }

            if (string.IsNullOrEmpty(child))
            {
                throw new ArgumentException("The child table name cannot be null or empty", "child");
            }

            if (inDataSet == null)
            {
                throw new ArgumentNullException("inDataSet");
            }

            return inDataSet.Relations[GetDataRelationName(parent, child)];
        }

        /// <summary>
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Returns null if no client with that ID exists.</returns>
        private int? FindClientKey(string id)
        {
            // Misses are cached as 0 just like hits, so a client created elsewhere after the first
            // lookup stays unknown until ClearCache.
            int foundKey;
            if (!_clientKeysById.TryGetValue(id, out foundKey))
            {
                foundKey = HelperMethods.FindClientKey(_dataService, id);
                _clientKeysById[id] = foundKey;
            }

            if (foundKey == 0)
            {
                return null;
            }

            return foundKey;
        }

        /// <summary>
        /// Returns 0 if no status event of that type/description exists.
        /// </summary>
        /// <param name="statusEventTypeKey"></param>
        /// <param name="desc"></param>
        /// <param name="integrationApplicationKey"></param>
        /// <returns></returns>
        private int GetStatusEventKey(int statusEventTypeKey, string desc, int integrationApplicationKey)
        {
            // Matches on application key, type key and description, first in the cached
            // Status_Event table and then on the server with the same three values as parameters.
            // Every row the server returns is merged into the cache, and the first row's key is
            // returned.
            if (!_cachedData.Tables.Contains("Status_Event"))
            {
                StatusEventEntity.Instance.FillSchema(_cachedData, false);
            }
            DataTable cachedStatusEvents = _cachedData.Tables["Status_Event"];
            string expectedEvent = string.Format(new DataSetExpressionFormatter(), @"{0:@} = {1} AND {2:@} = {3} AND {4:@} = {5}",
                      StatusEventEntity.IntegrationApplicationKey, integrationApplicationKey,
                      StatusEventEntity.StatusEventTypeKey, statusEventTypeKey,
                      StatusEventEntity.Description, desc);
            DataRow[] rows = cachedStatusEvents.Select(expectedEvent);
            if (rows.Length > 0)
            {
                return (int)rows[0][StatusEventEntity.StatusEventKey];
            }

            DataSet refreshedStatusEvents = _dataService.Get("Status_Event", null,
                                                             NameValuePair.Build(StatusEventEntity.IntegrationApplicationKey, integrationApplicationKey,
                                                                                 StatusEventEntity.StatusEventTypeKey, statusEventTypeKey,
                                                                                 StatusEventEntity.Description, desc));

            rows = refreshedStatusEvents.Tables["Status_Event"].Select();
            if (rows.Length > 0)
            {
                _cachedData.Merge(rows);
                return (int)rows[0][StatusEventEntity.StatusEventKey];
            }
            return 0;
        }

        /// <summary>
        /// </summary>
        /// <param name="clientID"></param>
        /// <returns>Returns false if the ClientID is null or empty.</returns>
        private bool IsExistingClient(string clientID)
        {
            // Looks in this facade's staged Client table first, so an id repeated within one
            // document is refused for its second row, and then asks the server. Unlike
            // FindClientKey, it does not use the client-key map.
            if (string.IsNullOrEmpty(clientID))
            {
                return false;
            }

            if (Tables.Contains("Client"))
            {
                DataRow[] rows = Tables["Client"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "client_id", clientID));
                if (rows.Length > 0)
                {
                    return true;
                }
            }

            if (HelperMethods.FindClientKey(_dataService, clientID) != 0)
            {
                return true;
            }

            return false;
        }

        private void AddError(string error)
        {
            // Stores the message as given.
            _additionalErrors.Add(error);
        }

        private void AddError(string format, params object[] args)
        {
            // Formats with the invariant culture before storing, so numbers and dates in the
            // message do not follow the user's culture.
            _additionalErrors.Add(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Counts all Client rows with a server-side count aggregate, and a null result gives 0. It
        /// uses the current data service rather than the facade's field.
        /// </summary>
        public static int QueryNumberExistingClients()
        {
            var query = Entities.Client.SummarizeBy(
                new FieldReference("count").DefinedAs(Expression.Count())
            );

            var result = (int?)ServiceManager.CurrentDataService.QueryScalar(query);
            return result ?? 0;
        }

        /// <summary>
        /// The new row gets a temporary key. FindApplicationKey reads the key it returns from the
        /// row that SaveRow hands back.
        /// </summary>
        private DataRow AddNewIntegrationApplicationRow(DataTable integrationApplications, string desc)
        {
            DataRow newRow = integrationApplications.NewRow();
            newRow[IntegrationApplicationEntity.IntegrationApplicationKey] = GetNextKey();
            newRow[IntegrationApplicationEntity.Description] = desc;

            integrationApplications.Rows.Add(newRow);
            return newRow;
        }

        /// <summary>
        /// Adds a Status_Event row with a temporary key. LoadStatusEvents stages it as it is, while
        /// ReadStatusEvent saves it at once and uses the key from the saved row.
        /// </summary>
        private DataRow AddNewStatusEventRow(DataTable statusEvents, int statusEventTypeKey, string desc, int integrationApplicationKey)
        {
            DataRow newRow = statusEvents.NewRow();
            newRow[StatusEventEntity.StatusEventKey] = GetNextKey();
            newRow[StatusEventEntity.Description] = desc;
            newRow[StatusEventEntity.StatusEventTypeKey] = statusEventTypeKey;
            newRow[StatusEventEntity.IntegrationApplicationKey] = integrationApplicationKey;

            statusEvents.Rows.Add(newRow);
            return newRow;
        }

        /// <summary>
        /// Filter that identifies a client status event by client key, status event key and UTC
        /// event date. It is used both for duplicate checks and for matching existing events.
        /// </summary>
        private static string GetUniqueClientStatusEventFilter(int clientKey, int statusEventKey, DateTime eventDate)
        {
            var tempFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3} AND {4:@} = {5}",
                                           ClientStatusEventEntity.ClientKey, clientKey, ClientStatusEventEntity.StatusEventKey, statusEventKey,
                                           ClientStatusEventEntity.EventDateUtc, eventDate);
            return tempFilter;
        }

        /// <summary>
        /// Builds one client in the scratch tables: engagements from each template, the Client row,
        /// then its contact with phones, addresses and emails. An engagement template problem or an
        /// invalid client id is set on the source row and ends the method early. Problems with
        /// single fields are logged or added to AdditionalErrors, and the field is left unset.
        /// Status, entity and class are looked up through GetKeyByUniqueColumn.
        /// </summary>
        private void CreateClient(int clientKey, string clientID, string clientTIN, string applicationID, DataRow simpleClient, DataRow firm, IEnumerable<DataRow> engagementTemplates,
                                  DataTable clients, DataTable engagements, DataTable contacts, DataTable contactAddresses, DataTable contactPhones, DataTable contactEmails)
        {
            int statusKey = 0;
            int engStatusKey = (int)EngagementStatus.Active;
            string status = simpleClient["Status"].ToString();

            if (!string.IsNullOrEmpty(status))
            {
                // Status is matched by description. A resulting key equal to the value of
                // ClientStatus.Inactive makes every engagement inactive; otherwise engagements are
                // active.
                statusKey = GetKeyByUniqueColumn("Client_Status", ClientStatusEntity.ClientStatusKey, ClientStatusEntity.Description, status);
                if (statusKey == (int)ClientStatus.Inactive)
                {
                    engStatusKey = (int)EngagementStatus.Inactive;
                }
            }

            // Engagements are created before the client row. If one fails, those already added
            // stay in the scratch tables until the caller clears them for the next client.
            foreach (var template in engagementTemplates)
            {
                try
                {
                    CreateClientEnagagement(clientKey, engagements, template, engStatusKey);
                }
                catch (ArgumentException ex)
                {
                    string error = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientEngagementCreateError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Period).Singular, ex.Message);
                    simpleClient.RowError = error;
                    return;
                }
            }

            DataRow newClient = clients.NewRow();
            newClient["client_KEY"] = clientKey;
            // A new client is its own principal client.
            newClient["principal__client_KEY"] = clientKey;
            newClient["client_guid"] = Guid.NewGuid();
            newClient["client_id"] = clientID;

            clients.Rows.Add(newClient);

            // The row must be in the table before it is checked. On failure the descriptor's
            // column error is copied to the source ClientID column, or a generic message when the
            // descriptor set none.
            if (PracticeSchema.TableModules.Client.ClientIdColumnDescriptor.Validate(newClient, _dataService.LanguageProvider.Language, _dataService.GetFormatProvider()) == false)
            {
                string clientIdError = newClient.GetColumnError("client_id");

                if (String.IsNullOrEmpty(clientIdError))
                {
                    clientIdError = StringFormatter.Format(IntegrationStrings.IntegrationDataFacade_ClientIdInvalid, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular);
                }

                simpleClient.SetColumnError("ClientID", clientIdError);
                return;
            }

            string galsaVelscription = simpleClient["Description"].ToString();
            // An empty description falls back to the client id.
            newClient["description"] = string.IsNullOrEmpty(galsaVelscription) ? clientID : galsaVelscription;

            // TIN handling depends on the brand id. Other than "DT", DatasharingService decides
            // validity and the applied-for text is taken in en-US. For "DT", an SsnOrEin formatter
            // using the data service's language decides, and the applied-for text is taken in that
            // language. A TIN equal to the applied-for text, ignoring case, is stored in its
            // canonical form, and any other invalid value is logged and left out.
            if (BrandManager.BrandId != "DT")
            {
                if (DatasharingService.IsValidTin(clientTIN))
                {
                    newClient["federal_tin"] = clientTIN;
                }
                else
                {
                    var en = CultureInfo.GetCultureInfo("en-US");
                    var appliedFor = SsnEinTextFormatImplementorBase.GetAppliedForString(en);
                    if (en.CompareInfo.Compare(clientTIN, appliedFor, CompareOptions.IgnoreCase) == 0)
                    {
                        newClient["federal_tin"] = appliedFor;
                    }
                    else
                    {
                        Logger.Info(StringFormatter.Format("The TIN was not imported for client {0}. The value {1} is not allowed. ", clientID, clientTIN));
                    }
                }
            }
            else
            {
                var tinFormatter = new CommonTextFormatter { Format = FormatType.SsnOrEin, LanguageProvider = new TelveTro.Common.LanguageProvider(() => _dataService.GetLanguageInfo()) };
                if (tinFormatter.IsValid(clientTIN, true))
                {
                    newClient["federal_tin"] = clientTIN;
                }
                else
                {
                    CultureInfo lang = _dataService.GetLanguageInfo();
                    var appliedFor = SsnEinTextFormatImplementorBase.GetAppliedForString(lang);
                    if (lang.CompareInfo.Compare(clientTIN, appliedFor, CompareOptions.IgnoreCase) == 0)
                    {
                        newClient["federal_tin"] = appliedFor;
                    }
                    else
                    {
                        Logger.Info(StringFormatter.Format("The TIN was not imported for client {0}. The value {1} is not allowed. ", clientID, clientTIN));
                    }
                }
            }

            // A missing or null SpouseTIN is passed as an empty string, which
            // ImportSpouseFederalTin ignores.
            ImportSpouseFederalTin(simpleClient.Field<string>("SpouseTIN") ?? string.Empty, newClient, clientID, clientTIN);

            // Entity ids are compared after trimming and upper-casing with the invariant culture,
            // so " s " becomes "S".
            string entityId = simpleClient["Entity"].ToString().Trim().ToUpper(CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(entityId) == false)
            {
                var entityKey = GetKeyByUniqueColumn("Entity", EntityEntity.EntityKey, EntityEntity.EntityId, entityId);

                if (entityKey != 0)
                {
                    newClient["entity_KEY"] = entityKey;
                }
                else
                {
                    Logger.Info(StringFormatter.Format("The Entity was not imported for client {0}. The value {1} is not an existing entity id. ", clientID, entityId));
                }
            }

            string clientClassDescription = simpleClient["Class"].ToString();
            if (string.IsNullOrEmpty(clientClassDescription) == false)
            {
                var clientClassKey = GetKeyByUniqueColumn("Client_Class", ClientClassEntity.ClientClassKey, ClientClassEntity.Description,
                                                              clientClassDescription);

                if (clientClassKey == 0)
                {
                    AddError(IntegrationStrings.IntegrationDataFacade_ClientClassDescriptionError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular, clientID, clientClassDescription);
                }
                else
                {
                    newClient["client_class_KEY"] = clientClassKey;
                }
            }

            // A status key of 0 covers both an empty Status and one that was not found. It is
            // reported in AdditionalErrors, and the client is still created without a status.
            if (statusKey == 0)
            {
                AddError(IntegrationStrings.IntegrationDataFacade_ClientStatusDescriptionError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryTerm_Client).Singular, clientID, status);
            }
            else
            {
                newClient["client_status_KEY"] = statusKey;
            }

            newClient["date_opened"] = simpleClient["DateOpened"];
            newClient["date_left"] = simpleClient["DateLeft"];
            HelperMethods.SetClientNames(simpleClient, newClient);
            newClient["individual_date_of_birth"] = simpleClient["IndividualDateOfBirth"];
            newClient["spouse_date_of_birth"] = simpleClient["SpouseDateOfBirth"];

            // Source values override the firm defaults. Only the month of the fiscal year end is
            // kept, so an FYE of 30 June gives 6.
            int firmDaysToDueDate = simpleClient.IsNull("DaysToDueDate") ? (int)firm["days_to_due_date"] : (int)simpleClient["DaysToDueDate"];
            DateTime fye = simpleClient.IsNull("FYE") ? firm.Field<DateTime>("year_end_date") : simpleClient.Field<DateTime>("FYE");
            int fiscalYearEndMonth = fye.Month;
            newClient["fiscal_year_end_month"] = fiscalYearEndMonth;
            newClient["days_to_due_date"] = firmDaysToDueDate;
            // Report definitions and service charge settings always come from the firm.
            newClient["invoice__report_definition_KEY"] = firm["invoice__report_definition_KEY"];
            newClient["statement__report_definition_KEY"] = firm["statement__report_definition_KEY"];
            newClient["assess_service_charge"] = firm["assess_service_charge"];
            newClient["service_charge_KEY"] = firm["service_charge_KEY"];
            newClient["comments"] = simpleClient["Comments"];
            newClient["billing_instructions"] = simpleClient["BillingInstructions"];

            // One contact serves as the client's main, billing and preferred contact.
            int contactKey = _dataService.AllocateUniqueIdentifier(ContactEntity.Instance);
            CreateClientContact(contactKey, clientTIN, GetClientContactFileAs(simpleClient, newClient), simpleClient, applicationID, contacts, contactPhones, contactAddresses, contactEmails);
            newClient["contact_KEY"] = contactKey;
            newClient["billing__contact_KEY"] = contactKey;
            newClient["preferred__contact_KEY"] = contactKey;

            // Rows.Find relies on the contact table's primary key. When the source gave no Name,
            // the contact name is filled from the client's resolved name and cut to the column
            // length.
            DataRow contactRow = contacts.Rows.Find(contactKey);
            if (contactRow != null && string.IsNullOrEmpty(contactRow["name"].ToString()))
            {
                var resolvedClientName = GetClientNameResolved(newClient);
                contactRow["name"] = HelperMethods.TruncateString(resolvedClientName, ContactEntity.NameColumnDescriptor);
            }

        }

        /// <summary>
        /// Picks a display name from a Client row: "First Last" when both names are present, the
        /// one present when only one is, and otherwise name_1. The as-string casts turn DBNull into
        /// null, so the result is null when all three are missing. Example: first "Ann" and last
        /// "Lee" give "Ann Lee", and only last "Lee" gives "Lee".
        /// </summary>
        public static string GetClientNameResolved(DataRow client)
        {
            var firstName = client["individual_first_name"] as string;
            var lastName = client["individual_last_name"] as string;
            var description = (client["name_1"] as string);

            string resulting;
            if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName))
            {
                resulting = description;
            }
            else if (!string.IsNullOrEmpty(firstName) && !string.IsNullOrEmpty(lastName))
            {
                resulting = firstName + " " + lastName;
            }
            else
            {
                if (string.IsNullOrEmpty(firstName))
                {
                    resulting = lastName;
                }
                else
                {
                    resulting = firstName;
                }
            }

            return resulting;
        }

        /// <summary>
        /// Stores the spouse TIN when it matches the brand's pattern, and stores "Applied For" when
        /// the value is a single hyphen. Any other value is logged and the column left unset; an
        /// empty value is ignored.
        /// </summary>
        private void ImportSpouseFederalTin(string spouseFederalTin, DataRow clientRow, string clientID, string clientTIN)
        {
            if (!string.IsNullOrEmpty(spouseFederalTin))
            {
                if (_validSpouseSsnPattern.IsMatch(spouseFederalTin))
                {
                    clientRow.SetField("spouse_federal_tin", spouseFederalTin);
                }
                else if (spouseFederalTin.Equals("-", StringComparison.OrdinalIgnoreCase))
                {
                    clientRow.SetField("spouse_federal_tin", "Applied For");
                }
                else
                {
                    Logger.Info(StringFormatter.Format("The Spouse TIN was not imported for client {0}. The value {1} is not allowed. ", clientID, clientTIN));
                }
            }
        }

        /// <summary>
        /// Copies the template's engagement row into a new Engagement row with a freshly allocated
        /// key, the given status and the client key. Every argument problem, including a missing
        /// template engagement, is thrown as ArgumentException or a subclass, which CreateClient
        /// turns into a row error.
        /// </summary>
        private void CreateClientEnagagement(int clientKey, DataTable engagementTable, DataRow template, int engagementStatusKey)
        {
            if (clientKey == 0)
            {
                throw new ArgumentException("clientKey");
            }

            if (engagementTable == null)
            {
                throw new ArgumentNullException("engagementTable");
            }

            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if (template.IsNull(EngagementTemplateEntity.EngagementTemplateKey))
            {
                throw new ArgumentException("The engagement template key cannot be null.");
            }

            int templateKey = (int)template[EngagementTemplateEntity.EngagementTemplateKey];
            DataRow templateDetails = GetEngagementByTemplateKey(templateKey);
            if (templateDetails == null)
            {
                throw new ArgumentException("The engagement template was not found. ");
            }

            DataRow newEngagement = engagementTable.NewRow();
            // Values copied from the template row are then overridden for key, status and client.
            DataSetTools.CopyRowValues(templateDetails, newEngagement, null);
            newEngagement[EngagementEntity.EngagementKey] = _dataService.AllocateUniqueIdentifier(EngagementEntity.Instance);
            newEngagement[EngagementEntity.EngagementStatusKey] = engagementStatusKey;
            newEngagement[EngagementEntity.ClientKey] = clientKey;
            engagementTable.Rows.Add(newEngagement);
        }
        /// <summary>
        /// Reads the engagement stored for the template with no client. SingleOrDefault gives null
        /// when there is none and throws InvalidOperationException when there are several.
        /// </summary>
        private DataRow GetEngagementByTemplateKey(int engagementTemplateKey)
        {
            var engagementResult = PracticeSchema.TableModules.Engagement.GetByTemplateAndClient(_dataService, engagementTemplateKey, null);
            return engagementResult.AsEnumerable().SingleOrDefault();
        }

        /// <summary>
        /// The file-as text is the source FileAs without semicolons. When that is empty it becomes
        /// "Last, First" if both names exist, or else the client description, again without
        /// semicolons and cut to the column length. Example: last "Lee" and first "Ann" give "Lee,
        /// Ann". Only the fallback is truncated.
        /// </summary>
        private static string GetClientContactFileAs(DataRow integrationClient, DataRow client)
        {
            //Contact.FileAs can contain a semicolon so remove it because it will cause problems with queries
            string fileAs = integrationClient["FileAs"].ToString().Replace(";", "");

            if (string.IsNullOrEmpty(fileAs))
            {
                string lastName = client["individual_last_name"].ToString();
                string firstName = client["individual_first_name"].ToString();

                if (!string.IsNullOrEmpty(lastName) && !string.IsNullOrEmpty(firstName))
                {
                    fileAs = lastName + ", " + firstName;
                }
                else
                {
                    fileAs = client["description"].ToString();
                }

                fileAs = HelperMethods.TruncateString(fileAs.Replace(";", ""), ContactEntity.FileAsColumnDescriptor);
            }

            return fileAs;
        }

        /// <summary>
        /// Creates a contact from a simple client.
        /// </summary>
        /// <param name="contactKey"></param>
        /// <param name="clientTIN"></param>
        /// <param name="fileAs"></param>
        /// <param name="simpleClient"></param>
        /// <param name="applicationID"></param>
        /// <param name="contacts"></param>
        /// <param name="contactPhones"></param>
        /// <param name="contactAddresses"></param>
        /// <param name="contactEmails"></param>
        private void CreateClientContact(int contactKey, string clientTIN, string fileAs, DataRow simpleClient, string applicationID, DataTable contacts,
            DataTable contactPhones, DataTable contactAddresses, DataTable contactEmails)
        {
            // The primary phone and address types come from the source or default to Business.
            // When the TIN is not an EIN and the application needs the swap, both become Home, and
            // the business phone and address are moved to home after creation. address_position
            // and email_position hold the chosen type value followed by a semicolon, e.g. "1;" for
            // a type with value 1.
            DataRow newContact = contacts.NewRow();
            newContact["contact_KEY"] = contactKey;
            newContact["name"] = simpleClient["Name"];
            newContact["title"] = simpleClient["Title"];
            newContact["company"] = simpleClient["Company"];
            newContact["salutation"] = simpleClient["Salutation"];
            newContact["file_as"] = fileAs;
            newContact["contact_type_KEY"] = (int)ContactType.Client;

            int phoneType = GetClientPrimaryPhoneType(simpleClient);
            if (!HelperMethods.IsEIN(clientTIN) && ApplicationNeedsBusinessAndHomeSwap(applicationID))
            {
                phoneType = (int)ContactPhoneType.Home;
            }

            int addressType = GetClientPrimaryAddressType(simpleClient);
            if (!HelperMethods.IsEIN(clientTIN) && ApplicationNeedsBusinessAndHomeSwap(applicationID))
            {
                addressType = (int)ContactAddressType.Home;
            }

            // The email type defaults to Email when PrimaryEmailType is empty; an unknown name
            // makes Enum.Parse throw.
            int emailType = GetClientPrimaryEmailType(simpleClient["PrimaryEmailType"].ToString());

            newContact["primary__contact_address_type_KEY"] = addressType;
            newContact["mailing__contact_address_type_KEY"] = addressType;
            newContact["address_position"] = addressType.ToString(CultureInfo.InvariantCulture) + ";";
            newContact["primary__contact_phone_type_KEY"] = phoneType;
            newContact["primary__contact_email_type_KEY"] = emailType;
            newContact["email_position"] = emailType.ToString(CultureInfo.InvariantCulture) + ";";
            newContact["url"] = simpleClient["Url"];

            contacts.Rows.Add(newContact);
            CreateClientContactPhones(contactPhones, (int)newContact["contact_KEY"], simpleClient);
            CreateClientContactAddresses(contactAddresses, (int)newContact["contact_KEY"], simpleClient);
            // The swap runs after the phone and address rows exist, so it can move the business
            // values into the empty home rows.
            if (!HelperMethods.IsEIN(clientTIN) && ApplicationNeedsBusinessAndHomeSwap(applicationID))
            {
                SwapBusinessAndHomeAddress(contactAddresses, contactKey);
                SwapBusinessAndHomePhones(contactPhones, contactKey);
            }

            // Up to three email rows are added, one per non-empty Email, Email2 and Email3 column,
            // each with a temporary key.
            string email = simpleClient["Email"].ToString();
            if (!string.IsNullOrEmpty(email))
            {
                CreateContactEmail(contactKey, contactEmails, email, ContactEmailType.Email);
            }

            email = simpleClient["Email2"].ToString();
            if (!string.IsNullOrEmpty(email))
            {
                CreateContactEmail(contactKey, contactEmails, email, ContactEmailType.Email2);
            }

            email = simpleClient["Email3"].ToString();
            if (!string.IsNullOrEmpty(email))
            {
                CreateContactEmail(contactKey, contactEmails, email, ContactEmailType.Email3);
            }
        }

        private void CreateContactEmail(int contactKey, DataTable contactEmails, string email, ContactEmailType emailType)
        {
            DataRow row = contactEmails.NewRow();
            row[ContactEmailEntity.ContactEmailKey] = GetNextKey();
            row[ContactEmailEntity.ContactKey] = contactKey;
            row[ContactEmailEntity.Email] = email;
            row[ContactEmailEntity.ContactEmailTypeKey] = (int)emailType;
            // The display name is filled from the row using the current UI culture and culture.
            ContactEmail.AutoFillDisplayName(row, Formatter.CurrentUICulture, Formatter.CurrentCulture);
            contactEmails.Rows.Add(row);
        }

        /// <summary>
        /// True when the application id starts with "2" and ends with one fixed product name,
        /// ignoring case, or equals CSA or one other fixed id. For these applications, a client
        /// whose TIN is not an EIN gets home rather than business as primary phone and address.
        /// </summary>
        private static bool ApplicationNeedsBusinessAndHomeSwap(string applicationID)
        {
            if (applicationID.StartsWith("2", StringComparison.OrdinalIgnoreCase) && applicationID.EndsWith("UltraTax CS", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (applicationID.Equals("CSA", StringComparison.OrdinalIgnoreCase) ||
                applicationID.Equals("GoSystem", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the client phone numbers based on <paramref name="intxClient"/>.
        /// </summary>
        /// <param name="contactPhones"></param>
        /// <param name="contactKey"></param>
        /// <param name="intxClient">"Expects columns to be in the format "{ContactPhoneType}PhoneNumber" for phone numbers
        /// and "{ContactPhoneType}PhoneExtension" for extensions(both as string).</param>
        private void CreateClientContactPhones(DataTable contactPhones, int contactKey, DataRow intxClient)
        {
            // Create the client's phone numbers
            foreach (int phoneType in Enum.GetValues(typeof(ContactPhoneType)).Cast<int>().Distinct())
            {
                // Distinct keeps one pass per numeric phone type even when several enum names
                // share a value. GetName gives the name used for the source columns, e.g.
                // "HomePhoneNumber" and "HomePhoneExtension". A type with no PhoneNumber column
                // gets no row.
                string phoneName = Enum.GetName(typeof(ContactPhoneType), phoneType);
                DataRow newPhone = contactPhones.NewRow();
                newPhone[ContactPhoneEntity.ContactPhoneKey] = GetNextKey();
                newPhone[ContactPhoneEntity.ContactKey] = contactKey;
                newPhone[ContactPhoneEntity.ContactPhoneTypeKey] = phoneType;
                if (!intxClient.Table.Columns.Contains(phoneName + "PhoneNumber"))
                {
                    continue;
                }

                // The number is passed through ContactPhone.GetFormattedNumber. The extension
                // column must exist whenever the number column does, because Field throws for an
                // unknown column.
                newPhone[ContactPhoneEntity.Phone] = ContactPhone.GetFormattedNumber(intxClient.Field<string>(phoneName + "PhoneNumber"));
                newPhone[ContactPhoneEntity.Extension] = intxClient.Field<string>(phoneName + "PhoneExtension");
                contactPhones.Rows.Add(newPhone);
            }
        }

        /// <summary>
        /// Creates the client addresss based on <paramref name="intxClient"/>.
        /// </summary>
        /// <param name="contactAddresses"></param>
        /// <param name="contactKey"></param>
        /// <param name="intxClient">"Expects columsn to be in the format "{ContactAddressType}Address{AddressPart}" for address columns.</param>
        private void CreateClientContactAddresses(DataTable contactAddresses, int contactKey, DataRow intxClient)
        {
            // Create the client's addresses

            foreach (int addressType in Enum.GetValues(typeof(ContactAddressType)))
            {
                // One address row is added per ContactAddressType value whose "{Name}Address1"
                // column exists in the source. The other parts are then read from
                // "{Name}Address2", "{Name}City" and so on, which must exist too.
                string addressName = Enum.GetName(typeof(ContactAddressType), addressType);
                DataRow newAddress = contactAddresses.NewRow();
                newAddress[ContactAddressEntity.ContactAddressKey] = GetNextKey();
                newAddress[ContactAddressEntity.ContactKey] = contactKey;
                newAddress[ContactAddressEntity.ContactAddressTypeKey] = addressType;

                if (!intxClient.Table.Columns.Contains(addressName + "Address1"))
                {
                    continue;
                }

                newAddress[ContactAddressEntity.Address1] = intxClient[addressName + "Address1"];
                newAddress[ContactAddressEntity.Address2] = intxClient[addressName + "Address2"];
                newAddress[ContactAddressEntity.City] = intxClient[addressName + "City"];
                // The state is kept only when StringTools.IsAlpha accepts it, and the postal code
                // only when it is alphanumeric apart from hyphens and spaces. Otherwise the
                // descriptor's default value is used.
                if (StringTools.IsAlpha(intxClient[addressName + "StateAbbreviation"].ToString()))
                {
                    newAddress[ContactAddressEntity.StateAbbreviation] = intxClient[addressName + "StateAbbreviation"];
                }
                else
                {
                    newAddress[ContactAddressEntity.StateAbbreviation] = ContactAddressEntity.StateAbbreviation.DefaultValue;
                }
                if (StringTools.IsAlphaNumeric(intxClient[addressName + "PostalCode"].ToString(), "- "))
                {
                    newAddress[ContactAddressEntity.PostalCode] = intxClient[addressName + "PostalCode"];
                }
                else
                {
                    newAddress[ContactAddressEntity.PostalCode] = ContactAddressEntity.PostalCode.DefaultValue;
                }
                newAddress[ContactAddressEntity.County] = intxClient[addressName + "County"];
                newAddress[ContactAddressEntity.Country] = intxClient[addressName + "Country"];
                contactAddresses.Rows.Add(newAddress);
            }
        }

        private static string GetSelectPhoneExpression(int contactKey, ContactPhoneType phoneType)
        {
            // Filter for one contact's phone of one type, used to find the business and home rows.
            return string.Format(new DataSetExpressionFormatter(),
                "{0:@} = {1} AND {2:@} = {3}",
                ContactAddressEntity.ContactKey,
                contactKey,
                ContactPhoneEntity.ContactPhoneTypeKey,
                (int)phoneType);
        }

        /// <summary>
        /// Moves the business phone into the home row only when both rows exist and the home phone
        /// is empty; DBNull counts as empty through ToString. The business row is then reset to the
        /// column defaults.
        /// </summary>
        private static void SwapBusinessAndHomePhones(DataTable phoneTable, int contactKey)
        {
            DataRow[] rows = phoneTable.Select(GetSelectPhoneExpression(contactKey, ContactPhoneType.Business));
            if (rows.Length == 0)
            {
                return;
            }

            DataRow businessPhone = rows[0];

            rows = phoneTable.Select(GetSelectPhoneExpression(contactKey, ContactPhoneType.Home));
            if (rows.Length == 0)
            {
                return;
            }

            DataRow homePhone = rows[0];

            if (!homePhone[ContactPhoneEntity.Phone].ToString().Equals(string.Empty))
            {
                return;
            }

            homePhone[ContactPhoneEntity.Phone] = businessPhone[ContactPhoneEntity.Phone];
            homePhone[ContactPhoneEntity.Extension] = businessPhone[ContactPhoneEntity.Extension];

            DataColumnCollection dataColumnCollection = phoneTable.Columns;
            businessPhone[ContactPhoneEntity.Phone] = dataColumnCollection[ContactPhoneEntity.Phone].DefaultValue;
            businessPhone[ContactPhoneEntity.Extension] = dataColumnCollection[ContactPhoneEntity.Extension].DefaultValue;
        }

        private static void SwapBusinessAndHomeAddress(DataTable contactAddresses, int contactKey)
        {
            // Address version of the phone swap: it runs only when both rows exist and the home
            // Address1 is empty. It moves every address part, then resets the business parts to
            // their column defaults.
            DataRow[] rows = contactAddresses.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                ContactAddressEntity.ContactKey, contactKey, ContactAddressEntity.ContactAddressTypeKey, (int)ContactAddressType.Business));
            if (rows.Length == 0)
            {
                return;
            }

            DataRow businessAddress = rows[0];
            rows = contactAddresses.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                ContactAddressEntity.ContactKey, contactKey, ContactAddressEntity.ContactAddressTypeKey, (int)ContactAddressType.Home));
            if (rows.Length == 0)
            {
                return;
            }

            DataRow homeAddress = rows[0];
            if (!homeAddress[ContactAddressEntity.Address1].ToString().Length.Equals(0))
            {
                return;
            }

            homeAddress[ContactAddressEntity.Address1] = businessAddress[ContactAddressEntity.Address1];
            homeAddress[ContactAddressEntity.Address2] = businessAddress[ContactAddressEntity.Address2];
            homeAddress[ContactAddressEntity.City] = businessAddress[ContactAddressEntity.City];
            homeAddress[ContactAddressEntity.StateAbbreviation] = businessAddress[ContactAddressEntity.StateAbbreviation];
            homeAddress[ContactAddressEntity.PostalCode] = businessAddress[ContactAddressEntity.PostalCode];
            homeAddress[ContactAddressEntity.County] = businessAddress[ContactAddressEntity.County];
            homeAddress[ContactAddressEntity.Country] = businessAddress[ContactAddressEntity.Country];

            businessAddress[ContactAddressEntity.Address1] = businessAddress.Table.Columns[ContactAddressEntity.Address1].DefaultValue;
            businessAddress[ContactAddressEntity.Address2] = businessAddress.Table.Columns[ContactAddressEntity.Address2].DefaultValue;
            businessAddress[ContactAddressEntity.City] = businessAddress.Table.Columns[ContactAddressEntity.City].DefaultValue;
            businessAddress[ContactAddressEntity.StateAbbreviation] = businessAddress.Table.Columns[ContactAddressEntity.StateAbbreviation].DefaultValue;
            businessAddress[ContactAddressEntity.PostalCode] = businessAddress.Table.Columns[ContactAddressEntity.PostalCode].DefaultValue;
            businessAddress[ContactAddressEntity.County] = businessAddress.Table.Columns[ContactAddressEntity.County].DefaultValue;
            businessAddress[ContactAddressEntity.Country] = businessAddress.Table.Columns[ContactAddressEntity.Country].DefaultValue;
        }

        /// <summary>
        /// </summary>
        /// <param name="intxClient"></param>
        /// <returns><see cref="ContactPhoneType.Business"/> if the value is missing.</returns>
        private static int GetClientPrimaryPhoneType(DataRow intxClient)
        {
            // PrimaryPhoneNumberType is parsed by name, ignoring case. A numeric string is taken
            // as the value itself, and an unknown name makes Enum.Parse throw ArgumentException.
            int phoneType = (int)ContactPhoneType.Business;
            if (intxClient["PrimaryPhoneNumberType"] != DBNull.Value)
            {
                phoneType = (int)Enum.Parse(typeof(ContactPhoneType), intxClient["PrimaryPhoneNumberType"].ToString(), true);
            }

            return phoneType;
        }

        /// <summary>
        /// </summary>
        /// <param name="intxClient"></param>
        /// <returns><see cref="ContactAddressType.Business"/> if the value is missing.</returns>
        private static int GetClientPrimaryAddressType(DataRow intxClient)
        {
            // Same rule for PrimaryAddressType: DBNull gives Business, and anything else goes
            // through case-insensitive Enum.Parse.
            int addressType = (int)ContactAddressType.Business;
            if (intxClient["PrimaryAddressType"] != DBNull.Value)
            {
                addressType = (int)Enum.Parse(typeof(ContactAddressType), intxClient["PrimaryAddressType"].ToString(), true);
            }
            return addressType;
        }

        private static int GetClientPrimaryEmailType(string emailType)
        {
            // An empty type gives Email; anything else must parse as a ContactEmailType name or
            // number.
            int integrationEmailType = (int)ContactEmailType.Email;
            if (!string.IsNullOrEmpty(emailType))
            {
                integrationEmailType = (int)Enum.Parse(typeof(ContactEmailType), emailType, true);
            }

            return integrationEmailType;
        }

        /// <summary>
        /// Adds the six client-related tables, then lets EntityTools.AddRelations add relations to
        /// the set; it is applied to both the scratch set and this facade.
        /// </summary>
        private void FillClientSchema(DataSet dataSet)
        {
            ClientEntity.Instance.FillSchema(dataSet, false);
            EngagementEntity.Instance.FillSchema(dataSet, false);
            ContactEntity.Instance.FillSchema(dataSet, false);
            ContactAddressEntity.Instance.FillSchema(dataSet, false);
            ContactPhoneEntity.Instance.FillSchema(dataSet, false);
            ContactEmailEntity.Instance.FillSchema(dataSet, false);
            EntityTools.AddRelations(_dataService, dataSet);
        }

        private void FillIntegrationInvoiceSchema(DataSet dataSet)
        {
            // Adds both invoice tables, then their relations, before LoadSimpleInvoices adds rows
            // directly.
            IntegrationInvoiceEntity.Instance.FillSchema(dataSet, false);
            IntegrationInvoicePriorPaymentEntity.Instance.FillSchema(dataSet, false);
            EntityTools.AddRelations(_dataService, dataSet);
        }

        private static void FillClientStatusEventSchema(DataSet dataSet)
        {
            ClientStatusEventEntity.Instance.FillSchema(dataSet, false);
        }

        private static void FillStatusEventSchema(DataSet dataSet)
        {
            StatusEventEntity.Instance.FillSchema(dataSet, false);
        }

        /// <summary>
        /// One dated piece of note text. The date is fixed at construction, while the text defaults
        /// to empty and can be set later, which is how the parser fills it.
        /// </summary>
        public class DatedEntry
        {
            private readonly DateTime _entryDate;
            private string _entryValue = string.Empty;

            public DatedEntry(DateTime entryDate)
            {
                _entryDate = entryDate;
            }

            public DatedEntry(DateTime entryDate, string entryValue)
                : this(entryDate)
            {
                _entryValue = entryValue;
            }

            public DateTime EntryDate
            {
                get { return _entryDate; }
            }

            public string EntryValue
            {
                get { return _entryValue; }
                set { _entryValue = value; }
            }
        }

        /// <summary>
        /// None and SingleEntry both give one interaction per row; only MultipleDatedEntries splits
        /// the body.
        /// </summary>
        private enum BodyContentFormat
        {
            None,
            SingleEntry,
            MultipleDatedEntries
        }

        /// <summary>
        /// Splits a body into dated entries line by line. A line whose first word, up to the first
        /// space or tab, parses as an invariant-culture date starts a new entry. Following lines
        /// belong to that entry until two consecutive empty lines or the next dated line. Lines
        /// before the first date, or after two blank lines closed an entry, are dropped. Example:
        /// "01/05/2023 Called\nmore\n\n\n02/01/2023 Sent" gives 5 January with "Called" and "more"
        /// on two lines, then 1 February with "Sent".
        /// </summary>
        public static class MultipleDatedEntriesParser
        {
            public static List<DatedEntry> Parse(string body)
            {
                return ParseImpl(body);
            }

            /// <summary>
            /// Holds the entry being built: its date, its text lines and the count of consecutive
            /// blank lines. _entryLoading is true from a dated line until its entry is closed.
            /// </summary>
            private class EntryBuilder
            {
                private readonly List<DatedEntry> _entries = new List<DatedEntry>();
                private DateTime _entryDate;
                private StringBuilder _entryValueBuilder;

                private int _emptyLineCount;
                private bool _entryLoading;
                /// <summary>
                /// Two consecutive empty lines end an entry, while a single one is kept as a blank
                /// line in the text.
                /// </summary>
                private const int EndEntryEmptyLineCount = 2;

                public void LoadLine(string line)
                {
                    ProcessLine(line);
                }

                /// <summary>
                /// Closes an entry still open at the end of input, so the last entry is not lost.
                /// </summary>
                public List<DatedEntry> GetEntries()
                {
                    if (_entryLoading)
                    {
                        CompleteEntry();
                    }

                    return _entries;
                }

                /// <summary>
                /// Order matters: an empty line is checked first, then a dated line, which closes
                /// any open entry. Other lines are appended only while an entry is open, and they
                /// reset the blank-line count.
                /// </summary>
                private void ProcessLine(string line)
                {
                    if (LineIsEmpty(line))
                    {
                        ProcessEmptyLine();
                        return;
                    }

                    DateTime entryDate;
                    int valueStartIndex;
                    if (LineStartsEntry(line, out entryDate, out valueStartIndex))
                    {
                        StartEntry(entryDate, line, valueStartIndex);
                        return;
                    }

                    if (_entryLoading)
                    {
                        _emptyLineCount = 0;
                        AppendEntryValue(line);
                    }
                }

                private void CompleteEntry()
                {
                    if (_entryLoading)
                    {
                        _entries.Add(CreateEntry());
                        ResetEntryState();
                    }
                }

                /// <summary>
                /// Only a truly empty line counts, so a line of spaces is treated as text.
                /// </summary>
                private static bool LineIsEmpty(string line)
                {
                    return string.IsNullOrEmpty(line);
                }

                /// <summary>
                /// Blank lines outside an entry are ignored. Inside one, the first is kept as text
                /// and the second closes the entry.
                /// </summary>
                private void ProcessEmptyLine()
                {
                    if (!_entryLoading)
                    {
                        return;
                    }

                    _emptyLineCount++;

                    if (_emptyLineCount >= EndEntryEmptyLineCount)
                    {
                        CompleteEntry();
                        return;
                    }

                    AppendEntryValue(string.Empty);
                }

                /// <summary>
                /// The date must be the whole first word, so "01/05/2023 10:30 Called" dates the
                /// entry 5 January and keeps "10:30 Called" as its text. A line starting with white
                /// space has an empty first word and never starts an entry. One separating space
                /// after the date is skipped, but a tab separator stays at the start of the text.
                /// </summary>
                private static bool LineStartsEntry(string line, out DateTime entryDate, out int valueStartIndex)
                {
                    entryDate = DateTime.MinValue;
                    valueStartIndex = 0;

                    // Get the first space or tab
                    string[] parts = line.Split(new[] { ' ', '\t' }, 2);
                    DateTime date;
                    if (parts.Length > 0 && DateTime.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                    {
                        entryDate = date;

                        // When the line is just the date, valueStartIndex equals the line length
                        // and the indexer throws. The exception is swallowed, and the entry starts
                        // with no text.
                        try
                        {
                            valueStartIndex = parts[0].Length;
                            if (line[valueStartIndex] == ' ' && parts[0].Length + 1 < line.Length)
                            {
                                valueStartIndex++;
                            }
                        }

                        catch (IndexOutOfRangeException)
                        {
                            // Its possible with the addition of skipping a space between the date and the time column
                            // that our string can be parsed into a DateTime before the index thinks to check it.
                        }
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Closes any open entry before starting the new one, and text after the date
                /// becomes the new entry's first line.
                /// </summary>
                private void StartEntry(DateTime entryDate, string line, int valueStartIndex)
                {
                    CompleteEntry();

                    _entryDate = entryDate;
                    if (valueStartIndex < line.Length)
                    {
                        AppendEntryValue(line.Substring(valueStartIndex));
                    }

                    _entryLoading = true;
                }

                /// <summary>
                /// The builder is created lazily, so an entry with no text at all yields an empty
                /// string.
                /// </summary>
                private void AppendEntryValue(string value)
                {
                    if (_entryValueBuilder == null)
                    {
                        _entryValueBuilder = new StringBuilder();
                    }

                    _entryValueBuilder.AppendLine(value);
                }

                private string GetEntryValue()
                {
                    if (_entryValueBuilder == null)
                    {
                        return string.Empty;
                    }

                    // Trims line-break characters at both ends, removing the newline that
                    // AppendLine adds and any kept blank line at the edges; inner blank lines
                    // stay.
                    return _entryValueBuilder.ToString().Trim(Environment.NewLine.ToCharArray());
                }

                private DatedEntry CreateEntry()
                {
                    return new DatedEntry(_entryDate)
                    {
                        EntryValue = GetEntryValue()
                    };
                }

                /// <summary>
                /// Clears the per-entry state once an entry has been added, so the next dated line
                /// starts fresh.
                /// </summary>
                public void ResetEntryState()
                {
                    _entryLoading = false;
                    _entryDate = DateTime.MinValue;
                    _entryValueBuilder = null;
                    _emptyLineCount = 0;
                }
            }

            /// <summary>
            /// A null or empty body gives an empty list. Otherwise every line from StringReader is
            /// fed to one EntryBuilder, and its entries are collected at the end.
            /// </summary>
            private static List<DatedEntry> ParseImpl(string body)
            {
                List<DatedEntry> result = new List<DatedEntry>();
                if (string.IsNullOrEmpty(body))
                {
                    return result;
                }

                using (StringReader reader = new StringReader(body))
                {
                    EntryBuilder entryBuilder = new EntryBuilder();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        entryBuilder.LoadLine(line);
                    }

                    result.AddRange(entryBuilder.GetEntries());
                }

                return result;
            }
        }
    }
}
