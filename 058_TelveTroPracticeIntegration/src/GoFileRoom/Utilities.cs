using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using CyvaVio.Authenticator.Desktop;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Encoding = System.Text.Encoding;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// Class that provides supporting functionality for interfacing with GoFileRoom.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Gets an enumerable collection of GoFileRoom indexes and values.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="session">The GoFileRoom session.</param>
        /// <param name="mappingTable">The index mapping table.</param>
        /// <param name="clientKeyValue">The client key value.</param>
        /// <param name="reportDate">The print date of the report/invoice.</param>
        /// <param name="reportTitle">The name of the report being printed.</param>
        /// <param name="drawerId">The chosen drawer.</param>
        public static IEnumerable<IndexMapping> GetResolvedIndexValues(IDataService dataService, IGoFileRoomSession session, DataTable mappingTable, object clientKeyValue, DateTime reportDate, string reportTitle, string drawerId)
        {
            // The guard clauses run only when the result is first enumerated, because this is an
            // iterator method.
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException("drawerId");
            }

            if (mappingTable == null)
            {
                throw new ArgumentNullException("mappingTable");
            }

            if (!mappingTable.Columns.Contains("IndexId"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "IndexId"));
            }

            if (!mappingTable.Columns.Contains("ValueType"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "ValueType"));
            }

            if (!mappingTable.Columns.Contains("Value"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "Value"));
            }

            if (!mappingTable.Columns.Contains("ChildListId"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "ChildListId"));
            }

            // Only a boxed int counts as a client key. Other numeric types or DBNull leave
            // clientKey null, and then custom field values resolve to empty.
            int? clientKey = null;
            if (clientKeyValue is int)
            {
                clientKey = (int)clientKeyValue;
            }

            // GetIndexes returns null when the index list cannot be fetched or is empty. The
            // iterator then yields nothing.
            IEnumerable<Index> indexes = GoFileRoom.Utilities.GetIndexes(session, drawerId);
            if (indexes == null)
            {
                yield break;
            }
            foreach (Index index in indexes)
            {
                // Only the first matching mapping row is used. If no row matches, the index is
                // left out of the results entirely rather than being yielded with an empty value.
                DataRow[] rows = mappingTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "IndexId", index.Id));
                if (rows.Length != 0)
                {
                    DataRow row = rows[0];

                    string valueType = row["ValueType"] as string;
                    string value = row["Value"] as string;
                    // ValueFormat is read without being checked for in the guards above. A missing
                    // column throws ArgumentException here.
                    string valueFormat = row["ValueFormat"] as string;

                    // When valueType is null or unrecognised, this default IndexValue is yielded
                    // as is.
                    IndexValue indexValue = new IndexValue();

                    if (valueType != null)
                    {
                        //  Set GoFileRoom index value based on data type in Practice...
                        if (valueType.Equals(Strings.ValueTypeTable.StaticText, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //  STATIC TEXT
                            indexValue.Value = value;
                        }

                        else if (valueType.Equals(Strings.ValueTypeTable.DynamicValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //  DYNAMIC VALUE - Use the current data service since this dialog will only appear from the 
                            //  desktop in non-BOB scenarios.
                            indexValue = DynamicValues.GetValue(value, valueFormat, ServiceManager.CurrentDataService, FirmSettings.Instance, clientKey, reportDate, reportTitle);
                            // Normalises a null result to empty so later length and required
                            // checks do not hit null.
                            indexValue.Value = string.IsNullOrEmpty(indexValue.Value) ? string.Empty : indexValue.Value;
                        }

                        else if (valueType.Equals(Strings.ValueTypeTable.CustomField, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //  CUSTOM FIELD
                            int customFieldKey;
                            if (clientKey != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out customFieldKey))
                            {
                                indexValue.Value = CustomValue.GetClientCustomFieldValue(dataService, clientKey.Value, customFieldKey, valueFormat);
                            }
                            else
                            {
                                indexValue.Value = string.Empty;
                            }
                        }
                        
                        else if (valueType.Equals(Strings.ValueTypeTable.GfrList, StringComparison.InvariantCultureIgnoreCase))
                        {
                            indexValue.Value = value;
                            // The ChildListId column is required by the guards above. DBNull
                            // becomes an empty string through ToString.
                            indexValue.ChildListId = row["ChildListId"].ToString();
                        }
                    }



                    yield return new IndexMapping(index, indexValue);
                }
            }
        }

        /// <summary>
        /// Always returns false, so callers can write "check || GenerateErrorMessage(...)" and
        /// append the message only when the check fails. Each detail is followed by a newline and a
        /// tab.
        /// </summary>
        private static bool GenerateErrorMessage(string errorMessageDetail, ref string errorMessage)
        {
            errorMessage += errorMessageDetail + Environment.NewLine + "\t";
            return false;
        }

        private static bool ValidateLength(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // A null value is treated as empty. GetResolvedIndexValues normalises dynamic and
            // custom field values to non-null.
            return (indexMapping.IndexValue.Value ?? string.Empty).Length <= indexMapping.Index.MaxLength || GenerateErrorMessage(IntegrationStrings.Utilities_IndexValueTooLong, ref errorMessage);
        }

        private static bool ValidateRequired(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            return !string.IsNullOrEmpty(indexMapping.IndexValue.Value) || GenerateErrorMessage(IntegrationStrings.Utilities_IndexValueRequired, ref errorMessage);
        }

        private static bool ValidateString(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            return true;
        }

        private static bool ValidateLookupListValue(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // This asks the session for at most one matching lookup value. The result is true when
            // the parsed response reports a match.
            return GoFileRoomXml.ParseGetLookupValues(session.GetLookupValues(drawerId, indexMapping.Index.DisplayName, indexMapping.IndexValue.Value ?? string.Empty, 1, 1)) ||
                   GenerateErrorMessage(IntegrationStrings.Utilities_LookupListInvalidSelection, ref errorMessage);
        }

        private static ListItem ResolveListIndex(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, ListItem parentIndexValue)
        {
            string data;
            if (parentIndexValue != null)
            {
                //  Look for a matching child list...
                data = session.GetIndexItemList(drawerId, indexMapping.Index.Id, parentIndexValue.ChildListId);
            }
            else
            {
                //  Look for a root list...
                data = session.GetIndexItemList(drawerId, indexMapping.Index.Id);
            }

            if (!string.IsNullOrEmpty(data))
            {
                // List items are matched on display name with an ordinal, case-sensitive
                // comparison. The first match wins.
                return FindListItem(indexMapping.IndexValue, GoFileRoomXml.ParseGetIndexItemList(data));
            }

            return null;
        }

        private static ListItem FindListItem(IndexValue indexValue, IEnumerable<ListItem> listItems)
        {
            //  NOTE: Use the default string comparison for list entries...
            if (listItems != null)
            {
                foreach (ListItem listItem in listItems)
                {
                    if (listItem.DisplayName.Equals(indexValue.Value, StringComparison.Ordinal))
                    {
                        return listItem;
                    }
                }
            }

            return null;
        }

        private static bool ValidateList(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // An empty list value skips list resolution entirely. Whether a value is required is
            // checked separately by ValidateRequired.
            if (string.IsNullOrEmpty(indexMapping.IndexValue.Value)) return true;
            
            //  NOTE: At this point indexMapping is a list index and indexesAndValues contains a collection
            //  of all GoFileRoom documents. The indexed list may be at any level in the GoFileRoom Document
            //  hierarchy. This method resolves the list value against the list index, if at any point there is a
            //  failure a validation error is returned...
            IList<IndexMapping> items = new List<IndexMapping>();
        
            //  Isolate the parent chain...
            for (IndexMapping mapping = indexMapping; mapping != null; mapping = IndexMapping.GetParent(mapping, indexesAndValues))
            {
                items.Add(mapping);
            }
        
            //  Resolue each listed index in the parent chain...
            IList<ListItem> parentListIndexes = new List<ListItem>();
            // Walk the chain from the topmost parent down to indexMapping itself, so each level is
            // resolved after the level above it. parentListIndexes[items.Count - i - 2] is the
            // item just added for the parent. For example, with three items, i = 0 reads slot 3 -
            // 0 - 2 = 1.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                //  Look for root document list, if none exists look for a child list...
                parentListIndexes.Add(ResolveListIndex(session, drawerId,
                    items[i], parentListIndexes.Count == 0 ? null : parentListIndexes[items.Count - i - 2]));
            }
        
            //  If the final element of parent list indexes is null then validation has failed...
            return parentListIndexes.Count > 0 && parentListIndexes[parentListIndexes.Count - 1] != null || GenerateErrorMessage(IntegrationStrings.Utilities_ValueNotFound, ref errorMessage);
        }

        private static bool ValidateIntegerChars(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // This checks characters only. "1-2" passes, and an empty string passes because
            // TrueForAll over no elements is true.
            return Array.TrueForAll((indexMapping.IndexValue.Value ?? string.Empty).ToCharArray(), c => char.IsDigit(c) || c == '-') || GenerateErrorMessage(IntegrationStrings.Utilities_IntegersMustBeDigits, ref errorMessage);
        }

        private static bool ValidateFloatChars(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // Character check only. "1.2.3" and "--" both pass.
            return Array.TrueForAll((indexMapping.IndexValue.Value ?? string.Empty).ToCharArray(), c => char.IsDigit(c) || c == '.' || c == '-') || GenerateErrorMessage(IntegrationStrings.Utilities_FloatsMustBeDigits, ref errorMessage);
        }

        private static bool ValidateCurrencyChars(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            // Character check only. "$", "$-" and "1$2" all pass. The value's length and format
            // are not checked here.
            return Array.TrueForAll((indexMapping.IndexValue.Value ?? string.Empty).ToCharArray(), c => char.IsDigit(c) || c == '.' || c == '-' || c == '$') || GenerateErrorMessage(IntegrationStrings.Utilities_CurrencyMustBeDigits, ref errorMessage);
        }

        private static bool ValidateDateFormat(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            return true;
        }

        private static bool ValidateDateTimeFormat(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            return true;
        }

        private delegate bool IndexValueValidator(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage);

        /// <summary>
        /// Validates that an index value is valid for a drawer given the type
        /// and other requirements of the index.
        /// </summary>
        /// <param name="session">The GoFileRoom session.</param>
        /// <param name="drawerId">The GoFileRoom drawer identifier.</param>
        /// <param name="indexMapping">The index to validate.</param>
        /// <param name="indexesAndValues">The values of the indexes as a hierarchy. This is only used when validating list indexes.</param>
        /// <param name="errorMessage">An error message.</param>
        /// <returns>True if the value is valid.</returns>
        public static bool ValidateIndexValue(IGoFileRoomSession session, string drawerId, IndexMapping indexMapping, IEnumerable<IndexMapping> indexesAndValues, ref string errorMessage)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException("drawerId");
            }

            if (indexMapping == null)
            {
                throw new ArgumentNullException("indexMapping");
            }

            Logger.Info("Validating: " + indexMapping);
            
            // Generate partial outcome messages for better troubleshooting.
            errorMessage = string.Empty;

            // The order of validators decides the order of the messages in errorMessage.
            IList<IndexValueValidator> validators = new List<IndexValueValidator>();

            // Each index may have a max length.
            validators.Add(ValidateLength);

            // Each index may require a value.
            if (indexMapping.Index.Required)
            {
                validators.Add(ValidateRequired);
            }

            if (indexMapping.Index.IsLookupType)
            {
                validators.Add(ValidateLookupListValue);
            }

            // Validate based on known types.
            if (indexMapping.Index.IsListType)
            {
                validators.Add(ValidateList);
            }

            // Type names are compared case-sensitively. Any other spelling falls to the default
            // branch and gets only the length, required, lookup and list checks.
            switch (indexMapping.Index.Type)
            {
                case "string":
                case "list":
                    validators.Add(ValidateString);
                    break;

                case "integer":
                    validators.Add(ValidateIntegerChars);
                    break;

                case "float":
                    validators.Add(ValidateFloatChars);
                    break;

                case "currency":
                    validators.Add(ValidateCurrencyChars);
                    break;

                case "date":
                    validators.Add(ValidateDateFormat);
                    break;

                case "datetime":
                    validators.Add(ValidateDateTimeFormat);
                    break;

                default:
                    Logger.Warning(StringFormatter.Format("Unknown GoFileRoom type {0} cannot be fully validated.", indexMapping.Index.Type));
                    break;
            }

            // Every validator runs even after one fails, so errorMessage collects all failures
            // rather than only the first.
            bool success = true;
            foreach (IndexValueValidator validator in validators)
            {
                if (!validator(session, drawerId, indexMapping, indexesAndValues, ref errorMessage))
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Gets the indexes belonging to a GoFileRoomDrawer.
        /// </summary>
        /// <param name="session">The GoFileRoom session.</param>
        /// <param name="drawerId">The GoFileRoom drawer identifier.</param>
        /// <returns>An enumerable of indexes.</returns>
        /// <remarks>This should never return a null value unless there is a failure parsing the underlying
        /// XML from GoFileRoom.</remarks>
        public static IEnumerable<Index> GetIndexes(IGoFileRoomSession session, string drawerId)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(drawerId))
            {
                throw new ArgumentNullException("drawerId");
            }

            string data = null;
            try
            {
                data = session.GetIndexList(drawerId);
            }
            catch (Exception e)
            {
                Logger.Warning(e);
            }

            // Fetch failures are logged and swallowed, so callers see null rather than an
            // exception.
            return !string.IsNullOrEmpty(data) ? GoFileRoomXml.ParseGetIndexList(data) : null;
        }

        /// <summary>
        /// Gets the drawer identifier and description.
        /// </summary>
        /// <param name="drawerTable">The drawers.</param>
        /// <returns>Returns the drawer identifier and description.</returns>
        public static KeyValuePair<string, string> GetDrawerInfo(DataTable drawerTable)
        {
            if (drawerTable == null)
            {
                throw new ArgumentNullException("drawerTable");
            }

            //  Validate the drawerTable...
            if (!drawerTable.Columns.Contains(Strings.DrawerTable.Id))
            {
                throw new ArgumentException(StringFormatter.Format("drawerTable must contain {0} column.", Strings.DrawerTable.Id));
            }

            if (!drawerTable.Columns.Contains(Strings.DrawerTable.Description))
            {
                throw new ArgumentException(StringFormatter.Format("drawerTable must contain {0} column.", Strings.DrawerTable.Description));
            }

            if (drawerTable.Rows.Count > 0)
            {
                // Only the first row is read. A DBNull cell becomes null through the "as string"
                // cast.
                return new KeyValuePair<string, string>(drawerTable.Rows[0][Strings.DrawerTable.Id] as string, drawerTable.Rows[0][Strings.DrawerTable.Description] as string);
            }

            // An empty table yields a pair of nulls rather than throwing.
            return new KeyValuePair<string, string>(null, null);
        }

        /// <summary>
        /// Gets the type, value and value format for a GoFileRoom index.
        /// </summary>
        /// <param name="mappingTable">The index mapping table.</param>
        /// <param name="indexId">The index identifier.</param>
        /// <param name="practiceValueType">The Practice value type.</param>
        /// <param name="practiceValue">The Practice value.</param>
        /// <param name="practiceValueFormat">The Practice value format.</param>
        /// <returns>True if the criteria was found and can be queried, false otherwise.</returns>
        public static bool TryGetIndexValue(DataTable mappingTable, string indexId, out string practiceValueType, out string practiceValue, out string practiceValueFormat)
        {
            if (mappingTable == null)
            {
                throw new ArgumentNullException("mappingTable");
            }

            //  Validate the mappingTable...
            if (!mappingTable.Columns.Contains("IndexId"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "IndexId"));
            }

            if (!mappingTable.Columns.Contains("ValueType"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "ValueType"));
            }

            if (!mappingTable.Columns.Contains("Value"))
            {
                throw new ArgumentException(StringFormatter.Format("mappingTable must contain {0} column.", "Value"));
            }

            DataRow[] rows = mappingTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "IndexId", indexId));
            if (rows.Length != 0)
            {
                // A row that has a DBNull value comes back as an empty string, not null. Only a
                // missing row gives null outputs together with false. ValueFormat is not guarded,
                // so a missing ValueFormat column throws here.
                practiceValueType = rows[0].IsNull("ValueType") ? string.Empty : (string)rows[0]["ValueType"];
                practiceValue = rows[0].IsNull("Value") ? string.Empty : (string)rows[0]["Value"];
                practiceValueFormat = rows[0].IsNull("ValueFormat") ? string.Empty : (string)rows[0]["ValueFormat"];
                return true;
            }
            
            practiceValueType = null;
            practiceValue = null;
            practiceValueFormat = null;
            return false;
        }

        /// <summary>
        /// Creates an authenticated session
        /// </summary>
        public static IGoFileRoomSession CreateAuthenticatedSession(IWin32Window owner, AsyncWebRequest.GetPercentCompleteDelegate getPercentCompleteCallback, AsyncWebRequest.CancelDelegate cancelCallback)
        {
            try
            {
                //  Get the access token and create session...
                string token = string.Empty;
                Control control = null;
                if (owner != null)
                {
                    // owner must be a Control. Any other IWin32Window makes this cast throw, and
                    // the outer catch turns that into a null return.
                    control = (Control)owner;
                    // The token is fetched on the owner's UI thread, and Invoke blocks until it
                    // finishes.
                    control.Invoke(new MethodInvoker(() => { token = Configure.GetCiamAccessToken(false); }));
                }
                else
                {
                    token = Configure.GetCiamAccessToken(false);
                }

                var session = new GoFileRoomAsyncWebRequest(AppConfigFile.GoFileRoomUrl,
                    AppConfigFile.GoFileRoomTimeoutMilliseconds, getPercentCompleteCallback, cancelCallback);

                if (session.Login(token))
                {
                    return session;
                }
                
                // With no owner, a failed login is neither logged nor shown here. It only returns
                // null.
                if (owner != null)
                {
                    control.Invoke(new MethodInvoker(() =>
                    {
                        Logger.Warning("Login to GoFileRoom failed. " + session.AuthenticationResponseMessage);
                        // The failure is logged and the message box shown on the owner's thread,
                        // because the owner's window handle belongs to that thread.
                        ShowGFRLoginFailedMessage(owner);
                    }));
                }   
                
                return null;
            }
            catch (Exception e)
            {
                Logger.Warning(e);
                return null;
            }
        }

        private static void ShowGFRLoginFailedMessage(IWin32Window owner)
        {
            // If an owner is available show the failure message.
            if (owner != null)
            {
                string title = BrandManager.GetProductName(Formatter.CurrentUICulture);
                string message = StringFormatter.Format(IntegrationStrings.Utilities_LoginToGoFileRoomFailed, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
                MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Encrypts the data. This should be used on all values saved to disk.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static string Encrypt(string data)
        {
            // Encrypt the data.
            byte[] plaintext = Encoding.Unicode.GetBytes(data);
            byte[] cyphertext;

            try
            {
                // The CurrentUser scope means only the same Windows user can decrypt the stored
                // value. Unicode is UTF-16, and Decrypt must use the same encoding.
                cyphertext = ProtectedData.Protect(plaintext, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException exception)
            {
                Logger.Warning(exception);
                // On failure this returns an empty string rather than throwing, so the stored
                // value becomes empty.
                return string.Empty;
            }
            catch (PlatformNotSupportedException exception)
            {
                Logger.Warning(exception);
                return string.Empty;
            }

            return Convert.ToBase64String(cyphertext);
        }

        /// <summary>
        /// Decrypts the data. This should be used on all values saved to disk.
        /// </summary>
        /// <param name="base64EncodedData">The base64 encoded data.</param>
        /// <returns></returns>
        public static string Decrypt(string base64EncodedData)
        {
            // Null or empty input passes through unchanged. Invalid Base64 still throws
            // FormatException, because FromBase64String is outside the try.
            if (string.IsNullOrEmpty(base64EncodedData))
            {
                return base64EncodedData;
            }

            // Decrypt the data.
            byte[] cyphertext = Convert.FromBase64String(base64EncodedData);
            byte[] plaintext;

            try
            {
                plaintext = ProtectedData.Unprotect(cyphertext, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException exception)
            {
                Logger.Warning(exception);
                // An empty string here means the value could not be unprotected, for example when
                // it was saved under another Windows user.
                return string.Empty;
            }
            catch (PlatformNotSupportedException exception)
            {
                Logger.Warning(exception);
                return string.Empty;
            }

            return Encoding.Unicode.GetString(plaintext);
        }

        /// <summary>
        /// Unpacks the mapping XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="reportsMappingXml">The reports mapping XML.</param>
        /// <param name="invoicesStatementsMappingXml">The invoices statements mapping XML.</param>
        /// <param name="alwaysDisplayGfrDialogForReports">if set to <c>true</c> [always display GFR dialog for reports].</param>
        public static void UnpackMappingXml(string xml, out string reportsMappingXml, out string invoicesStatementsMappingXml, out bool alwaysDisplayGfrDialogForReports)
        {
            reportsMappingXml = invoicesStatementsMappingXml = null; alwaysDisplayGfrDialogForReports = false;
            DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            dataSet.ReadXml(new StringReader(xml));
            // This assumes the table exists. A missing table throws NullReferenceException on
            // Rows.
            DataTable dataTable = dataSet.Tables["GoFileRoomIndexMapping"];
            // Rows with any other Context are ignored. If several rows share a context, the last
            // one wins.
            foreach(DataRow row in dataTable.Rows)
            {
                if (row["Context"].ToString() == "PrintReports")
                {
                    reportsMappingXml = row["Data"].ToString();
                    if (dataTable.Columns.Contains("AlwaysDisplayGfrDialog"))
                    {
                        // The column is checked for existence, but a DBNull cell in it would make
                        // this unboxing cast throw.
                        alwaysDisplayGfrDialogForReports = (bool) row["AlwaysDisplayGfrDialog"];
                    }
                }
                else if (row["Context"].ToString() == "PrintInvoicesAndStatements")
                {
                    invoicesStatementsMappingXml = row["Data"].ToString();
                }
            }

        }


        /// <summary>
        /// Displays the print dialog.
        /// </summary>
        public static void DisplayPrintDialog()
        {
            using (GoFileRoomPrintForm dialog = new GoFileRoomPrintForm())
            {
                dialog.ShowDialog();
            }
        }

        public static string GetClientId(int clientKey, IDataService dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            // Returns null when no client matches the key or when ClientId is not a string.
            return dataService.QueryScalar(Entities.Client.
                                            Restrict(Fields.ClientKey == clientKey)
                                            .DropAllBut(Fields.ClientId)) as string;
        }

        public static bool Exists(IEnumerable elements)
        {
            if (elements != null)
            {
                IEnumerator enumerator = elements.GetEnumerator();
                try
                {
                    // Only the first MoveNext is needed, so a lazy sequence is not fully run. The
                    // enumerator is still disposed.
                    return enumerator.MoveNext();
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [display menu items].
        /// </summary>
        public static bool DisplayMenuItems
        {
            get
            {
                return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_SysConfig_GoFileRoom)
                    && GoFileRoomInstalled;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether [go file room installed].
        /// </summary>
        /// <value><c>true</c> if [go file room installed]; otherwise, <c>false</c>.</value>
        public static bool GoFileRoomInstalled
        {
            get
            {
                // The config setting can force the menu items on even when neither executable is
                // present.
                return File.Exists(Path.Combine(ProgramFilesFolder, @"GoFileRoom\PrintToGoFileRoom\ImmPrintToGfr.exe")) ||
                       File.Exists(Path.Combine(ProgramFilesFolder, @"DMSPlatform\PrintToGoFileRoom\ImmPrintToGfr.exe")) || 
                       AppConfigFile.GoFileRoomForceDisplayMenuItems;
            }
        }

        /// <summary>
        /// Gets the 64-bit arch.
        /// </summary>
        [NotNull]
        internal static string ProgramFilesFolder
        {
            get
            {
                // On a 64-bit process, or a 32-bit process on 64-bit Windows
                // (PROCESSOR_ARCHITEW6432 is set), this reads ProgramFiles(x86). Otherwise it
                // reads ProgramFiles. An unset variable falls back to the Program Files folder.
                string folder = Environment.GetEnvironmentVariable(8 == IntPtr.Size || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")) ? "ProgramFiles(x86)" : "ProgramFiles");
                return folder ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            }
        }

        /// <summary>
        /// Create a new http request.
        /// </summary>
        /// <returns></returns>
        public static IXMLHTTPRequest CreateHttpRequest()
        {
            // This must be done because IdealTax often is loaded as 32-bit with COM...
            Type type = Type.GetTypeFromProgID("MSXML2.XMLHTTP");
            if (type != null)
            {
                object instance = null;
                try
                {
                    instance = Activator.CreateInstance(type);

                }
                catch (TargetInvocationException e)
                {
                    Logger.Warning(e);
                }
                catch (InvalidComObjectException e)
                {
                    Logger.Warning(e);
                }
                catch (COMException e)
                {
                    Logger.Warning(e);
                }

                // If creation throws, instance stays null and so the method returns null.
                return instance as IXMLHTTPRequest;
            }

            Logger.Warning("Could not GetTypeFromProgID for type MSXML2.XMLHTTP");
            return null;
        }

        /// <summary>
        /// Authenticates the http request.
        /// </summary>
        /// <param name="request">The request.</param>
        public static bool AuthenticateHttpRequest(IXMLHTTPRequest request, IWin32Window owner = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Go get credentials from the config.
            var (username, token) = GetGFRCredentials(owner);
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(token))
            {
                Logger.Warning("AuthenticateHttpRequest could not GetGFRCredentials.");
                return false;
            }

            // Setup the XML to get a session.
            string url = AppConfigFile.GoFileRoomUrl + "/printtogfr/verifylogin.asp";
            StringBuilder builder = new StringBuilder();
            XmlTextWriter writer = new XmlTextWriter(new StringWriter(builder, CultureInfo.InvariantCulture));
            // Builds <login><version>2</version><username>..</username><token>..</token></login>.
            // CDATA keeps special characters in the credentials from breaking the XML.
            writer.WriteStartElement("login");
            writer.WriteStartElement("version");
            writer.WriteString("2");
            writer.WriteEndElement();
            writer.WriteStartElement("username");
            writer.WriteCData(username);
            writer.WriteEndElement();
            writer.WriteStartElement("token");
            writer.WriteCData(token);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
            string data = builder.ToString();

            // Get the data and create a session.
            string responseText;
            try
            {
                // The third argument, false, makes open synchronous, so responseText is ready as
                // soon as send returns.
                request.open("POST", url, false, null, null);
                request.send(data);
                responseText = request.responseText;
            }
            catch (Exception e)
            {
                Logger.Warning(e);
                return false;
            }

            // Parse session id and attorney id.
            KeyValuePair<string, string> pair = GoFileRoomXml.ParseVerifyLogin(responseText);
            // Success requires both parts of the parsed verify-login pair to be non-empty.
            if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
            {
                Logger.Warning("Could not UploadFile: authentication failure.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Authenticates for use with Internet Explorer. The returned token is used by Internet Explorer to access documents.
        /// </summary>
        public static string AuthenticateInternetExplorer(IWin32Window owner = null)
        {
            IXMLHTTPRequest request = CreateHttpRequest();
            if (request == null)
            {
                Logger.Warning("Could not AuthenticateInternetExplorer: httpRequest is null.");
                return null;
            }

            if (!AuthenticateHttpRequest(request, owner))
            {
                Logger.Warning("Could not AuthenticateInternetExplorer: authentication failure.");
                return null;
            }

            //  Access GoFileRoom [no need to escape the data]
            string url = StringFormatter.Format("{0}/gfroutlook/GetToken.asp?id=1", AppConfigFile.GoFileRoomUrl);
            try
            {
                // The same request object is reused after AuthenticateHttpRequest, because that
                // call logged in on this request.
                request.open("POST", url, false, null, null);
                request.send(null);
                // The raw response text is used as the token without further parsing.
                return request.responseText;
            }
            catch (Exception e)
            {
                Logger.Warning(e);
            }

            return null;
        }

        /// <summary>
        /// Launches internet explorer using the System agnostic process rather then the hardcoded version.
        /// </summary>
        /// <param name="url"></param>
        public static void LaunchInternetExplorer(Uri url)
        {
            Process process = new Process();
            try
            {
                // UseShellExecute lets a URL be opened as a "file" by the default handler.
                process.StartInfo.UseShellExecute = true;

                //Make sure that the string is not broken.
                if (url != null && url.AbsoluteUri != null)
                {
                    string encodedUrl = Uri.EscapeDataString(url.AbsoluteUri);
                    // The absolute URI is shell-executed as it is, still escaped, so the default
                    // browser opens it.
                    process.StartInfo.FileName = url.AbsoluteUri;
                    process.Start();
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the caller is not told.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Launches a document in internet explorer.
        /// </summary>
        /// <param name="drawerId">The drawer identifier.</param>
        /// <param name="documentId">The document identifier.</param>
        public static void LaunchDocument([NotNull] string drawerId, [NotNull] string documentId)
        {
            string token = AuthenticateInternetExplorer();
            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            // Simulate the GoFileRoom outlook plugin to launch internet explorer.
            string url = StringFormatter.Format("{0}/loginpage.asp?DID={1}&docid={2}&ref=link&token={3}", AppConfigFile.GoFileRoomUrl, drawerId, documentId, token);
            LaunchInternetExplorer(new Uri(url));
        }

        /// <summary>
        /// Configures the document band.
        /// </summary>
        /// <param name="band">The band.</param>
        public static void ConfigureDocumentBand([NotNull] UltraGridBand band)
        {
            foreach (UltraGridColumn col in band.Columns)
            {
                if (col.Key == "documentId")
                {
                    col.Hidden = true;
                }
                else if (col.Key == Strings.SearchDrawerProperty.DocumentType)
                {
                    col.Hidden = false;
                    // Visible positions leave a gap, 1 and then 95–98, so other columns sort
                    // between Type and the trailing columns.
                    col.Header.VisiblePosition = 1;
                    col.Header.Caption = IntegrationStrings.GoFileRoom_DocumentGrid_Type;
                }
                else if (col.Key == Strings.SearchDrawerProperty.LastModifiedBy)
                {
                    col.Hidden = false;
                    col.Header.VisiblePosition = 95;
                    col.Header.Caption = IntegrationStrings.GoFileRoom_DocumentGrid_Last_Modified;
                }
                else if (col.Key == Strings.SearchDrawerProperty.CheckedOutBy)
                {
                    col.Hidden = false;
                    col.Header.VisiblePosition = 96;
                    col.Header.Caption = IntegrationStrings.GoFileRoom_DocumentGrid_Checked_Out;
                }
                else if (col.Key == Strings.SearchDrawerProperty.FileSize)
                {
                    col.Hidden = false;
                    col.Header.VisiblePosition = 97;
                    col.Header.Caption = IntegrationStrings.GoFileRoom_DocumentGrid_File_Size;
                }
                else if (col.Key == Strings.SearchDrawerProperty.PageCount)
                {
                    col.Hidden = false;
                    col.Header.VisiblePosition = 98;
                    col.Header.Caption = IntegrationStrings.GoFileRoom_DocumentGrid_Pages;
                }
            }
        }

        /// <summary>
        /// Configures the document grid.
        /// </summary>
        /// <param name="gridLayout">The grid layout.</param>
        public static void ConfigureDocumentGrid([NotNull] UltraGridLayout gridLayout)
        {
            gridLayout.MaxRowScrollRegions = 1;
            gridLayout.Override.AllowColMoving = AllowColMoving.WithinBand;
            gridLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            gridLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            gridLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            gridLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            gridLayout.GroupByBox.Appearance.BackColor = SystemColors.Control;
            gridLayout.GroupByBox.Appearance.BackColor2 = SystemColors.ControlDark;
            gridLayout.GroupByBox.Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            gridLayout.GroupByBox.PromptAppearance.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
        }

        /// <summary>
        /// Converts to data table type.
        /// </summary>
        /// <param name="goFileRoomIndexType">Type of the go file room index.</param>
        /// <returns></returns>
        public static Type ToDataTableType([NotNull] string goFileRoomIndexType)
        {
            // Only date and datetime index types map to DateTime, compared case-insensitively.
            // Every other type maps to string.
            if ((Strings.GfrStrings.IndexTypes.Date.Equals(goFileRoomIndexType, StringComparison.OrdinalIgnoreCase) || Strings.GfrStrings.IndexTypes.DateTime.Equals(goFileRoomIndexType, StringComparison.OrdinalIgnoreCase)))
            {                
                return typeof(DateTime);
            }

            return typeof(string);
        }

        /// <summary>
        /// Converts the specified source value using the correct culture.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        /// <param name="destinationType">Destination type.</param>
        /// <returns></returns>
        [NotNull]
        public static object ConvertValue([NotNull] string sourceValue, [NotNull] Type destinationType)
        {
            // If the type is a date, then the source string needs to use the
            // same culture as GoFileRoom. In the production environment this is
            // generally #/#/### but the config file allows conversion.
            DateTime dateTime;
            // If parsing fails, the original string is returned instead of throwing, so the result
            // may be a string even when destinationType is DateTime.
            if (destinationType == typeof(DateTime) && DateTime.TryParse(sourceValue, GetGoFileRoomCulture(), System.Globalization.DateTimeStyles.None, out dateTime))
            {                
                return dateTime;
            }

            return sourceValue;
        }

        /// <summary>
        /// Gets the GFR credentials.
        /// </summary>
        public static (string Username, string Token) GetGFRCredentials(IWin32Window owner = null)
        {
            IGoFileRoomSession session = CreateAuthenticatedSession(owner, null, null);
            if (session == null)
            {
                Logger.Warning("CreateAuthenticatedSession could not create _session.");
                return (string.Empty, string.Empty);
            }

            (string Username, string Token) credentials = session.GetGFRCredentials();
            return credentials;

        }

        /// <summary>
        /// Gets Go File Room culture.
        /// </summary>
        /// <returns></returns>
        private static CultureInfo GetGoFileRoomCulture()
        {
            // The invariant culture is cloned because the culture itself is read-only and its
            // ShortDatePattern cannot be changed.
            CultureInfo cultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();

            string dateFormat = AppConfigFile.GetKeyData("GoFileRoomDateFormat", "");
            if (!string.IsNullOrEmpty(dateFormat))
            {
                // A configured GoFileRoomDateFormat takes priority over the brand check.
                cultureInfo.DateTimeFormat.ShortDatePattern = dateFormat;
            }
            else if (BrandManager.BrandId != "CS")
            {
                // Only the "CS" brand keeps the invariant pattern when no format is configured.
                // Other brands use the current culture.
                cultureInfo = Formatter.CurrentCulture;
            }

            // Returns a read-only wrapper, so callers cannot change the shared format.
            return CultureInfo.ReadOnly(cultureInfo);
        }
    }
}
