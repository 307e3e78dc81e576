/*
 * Exports clients in three ways, all fed by client keys. Integration export builds one
 * SimpleClient row per key in a cached typed dataset, pulling client, contact, phone, address and
 * e-mail data, then writes the dataset out. File-cabinet export creates a drawer named from the
 * client's people or company names, and time-entry export passes all keys to the data service at
 * once. GetClientRecords separately queries clients joined to their primary e-mail, optionally
 * limited by a saved filter. The cached dataset is emptied by ClearCache and released once by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    public class ExportClientService : ExportServiceBase, IExportClientService
    {
        /// <summary>
        /// Holds the integration rows between calls; the header must be filled before any client
        /// row is added, because each row is parented to IntegrationData[0].
        /// </summary>
        private readonly SimpleClientDataSet _simpleClientDataSet = new SimpleClientDataSet();

        /// <summary>
        /// Runs lazily as an iterator: nothing is queried until enumeration starts. Every item is
        /// the same reader positioned on the next row, so a caller must read each record before
        /// advancing; the table and reader are disposed when enumeration ends or the enumerator is
        /// disposed.
        /// </summary>
        public IEnumerable<IDataRecord> GetClientRecords(FilterConfigurationDataSet.FilterRow filterRow)
        {
            Expression expression = Entities.Client.DropAllBut(new[]
                {
                	Fields.ClientKey,
                    Fields.ClientId,
                    Fields.Description,
                    Fields.Name1,
                    Fields.IndividualLastName,
                    Fields.IndividualFirstName,
                    Fields.ContactKey
                }).LeftJoin(
                    Entities.Contact.DropAllBut(new[]
                    	{
                        	Fields.ContactKey,
                            Fields.PrimaryContactEmailTypeKey
                        })
                    .Rename(Fields.PrimaryContactEmailTypeKey, Fields.ContactEmailTypeKey)
                    .LeftJoin(
                        Entities.ContactEmail.DropAllBut(new[]
                        	{
                            	Fields.ContactKey,
                                Fields.ContactEmailTypeKey,
                                Fields.Email
                            }), Fields.ContactKey,
                        Fields.ContactEmailTypeKey)
                    .Drop(Fields.ContactEmailTypeKey), Fields.ContactKey).Drop(Fields.ContactKey);

            if (filterRow != null)
            {
                // Restricts to clients whose key appears in the filter's result set; with no
                // filter row every client is returned.
                Expression filterExp = DataService.FilterToExpression(filterRow);
                expression = expression.Restrict(Fields.ClientKey.In(filterExp));
            }

            using (DataTable table = DataService.QueryTable(expression))
            using (IDataReader reader = table.CreateDataReader())
            {
                while (reader.Read())
                {
                    yield return reader;
                }
            }
        }

        private bool _disposed;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The flag keeps a second Dispose(true) from disposing the dataset again; the base
                // class is disposed on every call.
                if (!_disposed)
                {
                    _simpleClientDataSet.Dispose();
                    _disposed = true;
                }
            }
            base.Dispose(disposing);
        }

        protected override void ClearCache()
        {
            // Empties the cached integration rows so a new export does not carry over clients from
            // an earlier one.
            _simpleClientDataSet.Clear();
            base.ClearCache();
        }

        protected override void ExportIntegrationData()
        {
            // With no keys, neither the header nor the integration file is produced.
            if (KeysForIntegrationExport.Count == 0)
            {
                return;
            }

            FillIntegrationHeader(_simpleClientDataSet);
            foreach (int key in KeysForIntegrationExport)
            {
                // Cancelling returns before WriteIntegrationData, so no file is written for a
                // partly built dataset.
                if (CancellationPending)
                {
                    return;
                }

                CreateIntegrationClient(key, _simpleClientDataSet);
            }

            WriteIntegrationData(_simpleClientDataSet, "SimpleClient");
        }

        protected override bool ExportTimeEntryData(ExportDestination destination)
        {
            // All keys go in a single call, and success is reported regardless of what the data
            // service does.
            DataService.CreateRemoteTimeEntryDataByClient(KeysForIntegrationExport.ToArray(), destination.Path);
            return true;
        }

        protected override bool ExportToFileCabinet(int key, ExportDestination destination)
        {
            // A key with no matching client row reports failure for that key instead of throwing.
            DataRow clientRow = FindRowByKey(tableName: "Client", keyName: "client_KEY", key: key);
            if (clientRow == null)
            {
                return false;
            }

            string email = PracticeSchema.TableModules.Contact.GetPrimaryEmailAddress(PracticeSchema.ServiceManager.CurrentDataService, (int)clientRow["contact_KEY"]);
            // The as-cast turns a null TIN (DBNull) into null rather than throwing.
            CreateFileCabinetDrawer(clientRow["client_id"].ToString(), GetFileCabinetDrawerName(clientRow), clientRow["federal_tin"] as string, email, destination.Path, destination.CreatApplicationFolder);
            return true;
        }

        /// <summary>
        /// Picks the first non-empty name in a fixed order; DBNull fields read as empty strings.
        /// Example: last "Smith", first "Ann" gives "Smith, Ann"; only a last name falls through to
        /// name_1, then description, then client_id.
        /// </summary>
        private static string GetFileCabinetDrawerName(DataRow client)
        {
            string last = client["individual_last_name"].ToString();
            string first = client["individual_first_name"].ToString();
            string name1 = client["name_1"].ToString();

            if (!string.IsNullOrEmpty(last) && !string.IsNullOrEmpty(first))
            {
                return last + ", " + first;
            }

            if (!string.IsNullOrEmpty(name1))
            {
                return name1;
            }

            string description = client["description"].ToString();
            return string.IsNullOrEmpty(description) ? client["client_id"].ToString() : description;
        }

        private void CreateIntegrationClient(int key, SimpleClientDataSet inxnDS)
        {
            if (null == inxnDS)
            {
                throw new ArgumentNullException("inxnDS");
            }
            // A key with no client row adds nothing, so the output can hold fewer clients than
            // keys.
            DataSet ds = DataService.GetByKey("Client", null, "client_KEY", key);
            DataTable clientTable = ds.Tables["Client"];
            if (clientTable.Rows.Count == 0)
            {
                return;
            }
            DataRow ec = clientTable.Rows[0];

            SimpleClientDataSet.SimpleClientRow sr = inxnDS.SimpleClient.NewSimpleClientRow();
            sr.ClientID = ec["client_id"].ToString();
            sr.Description = ec["description"].ToString();
            sr.TIN = ec["federal_tin"].ToString();
            sr.Class = GetClientClassDescription(ec["client_class_KEY"]);
            sr.Status = GetClientStatusDescription(ec["client_status_KEY"]);
            sr.IndividualFirstName = ec["individual_first_name"].ToString();
            sr.IndividualLastName = ec["individual_last_name"].ToString();
            sr.SpouseFirstName = ec["spouse_first_name"].ToString();
            sr.SpouseLastName = ec["spouse_last_name"].ToString();
            sr.Name1 = ec["name_1"].ToString();
            sr.Name2 = ec["name_2"].ToString();
            // The int casts here and for fiscal_year_end_month and contact_KEY throw if the column
            // is DBNull, so these fields must be set.
            sr.DaysToDueDate = (int)ec["days_to_due_date"];
            sr.BillingInstructions = ec["billing_instructions"].ToString();
            sr.Comments = ec["comments"].ToString();

            int fiscalYEMonth = (int)ec["fiscal_year_end_month"];
            // Gives the last day of the fiscal year-end month in the current year: month 6 goes
            // June 1, July 1, then June 30; month 12 goes December 1, January 1 of next year, then
            // December 31.
            DateTime fye = new DateTime(DateTime.Today.Year, fiscalYEMonth, 1);
            fye = fye.AddMonths(1);
            fye = fye.AddDays(-1);
            sr.FYE = fye;

            // Nullable dates are only assigned when present, leaving the typed column null
            // otherwise.
            if (!ec.IsNull("date_opened"))
            {
                sr.DateOpened = (DateTime)ec["date_opened"];
            }
            if (!ec.IsNull("date_left"))
            {
                sr.DateLeft = (DateTime)ec["date_left"];
            }
            if (!ec.IsNull("individual_date_of_birth"))
            {
                sr.IndividualDateOfBirth = (DateTime)ec["individual_date_of_birth"];
            }
            if (!ec.IsNull("spouse_date_of_birth"))
            {
                sr.SpouseDateOfBirth = (DateTime)ec["spouse_date_of_birth"];
            }
            DataSet cds = DataService.GetByKey("Contact", "contact_KEY", (int)ec["contact_KEY"]);
            DataTable cTable = cds.Tables["Contact"];
            // Without a contact row the contact, phone, address and e-mail fields stay unset.
            if (cTable.Rows.Count > 0)
            {
                FillContactValues(sr, cTable.Rows[0]);
            }

            // Depends on FillIntegrationHeader having run first so that IntegrationData has a row
            // at index 0.
            sr.SetParentRow(inxnDS.IntegrationData[0]);
            inxnDS.SimpleClient.AddSimpleClientRow(sr);
        }

        private void FillContactValues(SimpleClientDataSet.SimpleClientRow sc, DataRow ec)
        {
            if (null == sc)
            {
                throw new ArgumentNullException("sc");
            }
            if (null == ec)
            {
                throw new ArgumentNullException("ec");
            }

            // Needs sc.TIN already set, since IsEin below reads it to choose default types.
            sc.Name = ec["name"].ToString();
            sc.Title = ec["title"].ToString();
            sc.Company = ec["company"].ToString();
            sc.Salutation = ec["salutation"].ToString();
            sc.FileAs = ec["file_as"].ToString();
            sc.Url = ec["url"].ToString();
            sc.PrimaryAddressType = GetAddressDescription(ec["primary__contact_address_type_KEY"]);
            sc.PrimaryEmailType = GetEmailDescription(ec["primary__contact_email_type_KEY"]);
            sc.PrimaryPhoneNumberType = GetPhoneDescription(ec["primary__contact_phone_type_KEY"]);

            bool isEin = IsEin(sc.TIN);
            // Missing type keys default by TIN shape: an EIN-style TIN gives "Business", anything
            // else "Home".
            if (string.IsNullOrEmpty(sc.PrimaryAddressType))
            {
                sc.PrimaryAddressType = isEin ? "Business" : "Home";
            }
            if (string.IsNullOrEmpty(sc.PrimaryPhoneNumberType))
            {
                sc.PrimaryPhoneNumberType = isEin ? "Business" : "Home";
            }

            FillPhoneValues(sc, ec);
            FillAddressValues(sc, ec);
            FillEmailValues(sc, ec);
        }

        private void FillPhoneValues(SimpleClientDataSet.SimpleClientRow sc, DataRow contact)
        {
            if (null == sc)
            {
                throw new ArgumentNullException("sc");
            }
            if (null == contact)
            {
                throw new ArgumentNullException("contact");
            }

            DataSet phDs = DataService.Get("Contact_Phone", null, NameValuePair.Build(ContactPhoneEntity.ContactKey, (int)contact["contact_KEY"]));
            DataTable phTable = phDs.Tables["Contact_Phone"];
            DataRow[] phRows = phTable.Select();
            // The type name prefixes the target column, e.g. "HomePhoneNumber"; rows whose prefix
            // has no such column are skipped, and a later row of the same type overwrites an
            // earlier one.
            foreach (DataRow row in phRows)
            {
                string PhoneType = GetPhoneDescription(row[ContactPhoneEntity.ContactPhoneTypeKey]);
                if (sc.Table.Columns.Contains(PhoneType + "PhoneNumber"))
                {
                    sc[PhoneType + "PhoneNumber"] = row[ContactPhoneEntity.Phone];
                    sc[PhoneType + "PhoneExtension"] = row[ContactPhoneEntity.Extension];
                }
            }
        }

        private void FillAddressValues(SimpleClientDataSet.SimpleClientRow sc, DataRow contact)
        {
            if (null == sc)
            {
                throw new ArgumentNullException("sc");
            }
            if (null == contact)
            {
                throw new ArgumentNullException("contact");
            }

            DataSet addDs = DataService.Get("Contact_Address", null, NameValuePair.Build(ContactAddressEntity.ContactKey, (int)contact["contact_KEY"]));
            DataTable ddTable = addDs.Tables["Contact_Address"];
            DataRow[] addRows = ddTable.Select();
            foreach (DataRow row in addRows)
            {
                string AddressType = GetAddressDescription(row[ContactAddressEntity.ContactAddressTypeKey]);
                // Only Address1 is checked, so any prefix with an Address1 column must also have
                // the other six columns or the indexer throws; a later row of the same type
                // overwrites an earlier one.
                if (sc.Table.Columns.Contains(AddressType + "Address1"))
                {
                    sc[AddressType + "Address1"] = row[ContactAddressEntity.Address1];
                    sc[AddressType + "Address2"] = row[ContactAddressEntity.Address2];
                    sc[AddressType + "City"] = row[ContactAddressEntity.City];
                    sc[AddressType + "StateAbbreviation"] = row[ContactAddressEntity.StateAbbreviation];
                    sc[AddressType + "PostalCode"] = row[ContactAddressEntity.PostalCode];
                    sc[AddressType + "County"] = row[ContactAddressEntity.County];
                    sc[AddressType + "Country"] = row[ContactAddressEntity.Country];
                }
            }
        }

        /// <summary>
        /// E-mail types map to fixed slots: Email to Email, Email2 to Email2, Email3 to Email3.
        /// Other types are ignored. The cast throws if the type key is null.
        /// </summary>
        private void FillEmailValues(SimpleClientDataSet.SimpleClientRow sc, DataRow contact)
        {
            if (null == sc)
            {
                throw new ArgumentNullException("sc");
            }
            if (null == contact)
            {
                throw new ArgumentNullException("contact");
            }

            DataSet emDs = DataService.Get("Contact_Email", null, NameValuePair.Build(ContactEmailEntity.ContactKey, (int)contact["contact_KEY"]));
            DataTable emTable = emDs.Tables["Contact_Email"];
            DataRow[] emRows = emTable.Select();
            // A later row of the same e-mail type overwrites an earlier one.
            foreach (DataRow row in emRows)
            {
                var typeKey = (int)row[ContactEmailEntity.ContactEmailTypeKey];
                switch ((ContactEmailType)typeKey)
                {
                    case ContactEmailType.Email:
                        sc.Email = row[ContactEmailEntity.Email].ToString();
                        break;
                    case ContactEmailType.Email2:
                        sc.Email2 = row[ContactEmailEntity.Email].ToString();
                        break;
                    case ContactEmailType.Email3:
                        sc.Email3 = row[ContactEmailEntity.Email].ToString();
                        break;
                }
            }
        }

        private static string GetClientClassDescription(object clientClassKey)
        {
            if (null == clientClassKey)
            {
                throw new ArgumentNullException("clientClassKey");
            }

            // Both DBNull and 0 mean no class was set and fall back to the translated New
            // description.
            if (clientClassKey.Equals(DBNull.Value))
            {
                return TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(ClientClass.New);
            }
            var key = (int)clientClassKey;

            if (key == 0)
            {
                return TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(ClientClass.New);
            }
            var clientClass = (ClientClass)key;
            return TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(clientClass);
        }

        private static string GetClientStatusDescription(object clientStatusKey)
        {
            if (null == clientStatusKey)
            {
                throw new ArgumentNullException("clientStatusKey");
            }

            // DBNull returns the translated Inactive description, while 0 and other keys return
            // the raw enum member name from Enum.GetName, which is null for an undefined value.
            if (clientStatusKey.Equals(DBNull.Value))
            {
                return TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(ClientStatus.Inactive);
            }
            var key = (int)clientStatusKey;

            if (key == 0)
            {
                return Enum.GetName(typeof(ClientStatus), ClientStatus.Inactive);
            }
            var clientClass = (ClientStatus)clientStatusKey;
            return Enum.GetName(typeof(ClientStatus), clientClass);
        }

        private static string GetPhoneDescription(object phoneKey)
        {
            if (null == phoneKey)
            {
                throw new ArgumentNullException("phoneKey");
            }

            // DBNull and 0 both give an empty string, which makes FillContactValues apply its
            // Business/Home default and leaves the column prefix empty in FillPhoneValues.
            if (phoneKey.Equals(DBNull.Value))
            {
                return string.Empty;
            }
            var key = (int)phoneKey;

            if (key == 0)
            {
                return string.Empty;
            }
            var phone = (ContactPhoneType)key;
            return Enum.GetName(typeof(ContactPhoneType), phone);
        }

        private static string GetAddressDescription(object addressKey)
        {
            if (null == addressKey)
            {
                throw new ArgumentNullException("addressKey");
            }

            // DBNull and 0 give an empty string; FillAddressValues then looks for a plain
            // "Address1" column.
            if (addressKey.Equals(DBNull.Value))
            {
                return string.Empty;
            }
            var key = (int)addressKey;

            if (key == 0)
            {
                return string.Empty;
            }
            var address = (ContactAddressType)key;
            return Enum.GetName(typeof(ContactAddressType), address);
        }

        private static string GetEmailDescription(object emailKey)
        {
            if (null == emailKey)
            {
                throw new ArgumentNullException("emailKey");
            }

            // DBNull and 0 give an empty string for an unset primary e-mail type.
            if (emailKey.Equals(DBNull.Value))
            {
                return string.Empty;
            }
            var key = (int)emailKey;

            if (key == 0)
            {
                return string.Empty;
            }
            var emailType = (ContactEmailType)key;
            return Enum.GetName(typeof(ContactEmailType), emailType);
        }

        private static bool IsEin(string tin)
        {
            // Limiting to three parts separates the shapes: "12-3456789" splits into two parts
            // with a two-character first part and counts as EIN, while "123-45-6789" gives three
            // parts and a TIN without a dash gives one, both false.
            string[] parts = tin.Split(new[] { '-' }, 3);
            return parts.Length == 2 && parts[0].Length == 2;
        }
    }
}
