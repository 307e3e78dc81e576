/*
 * Imports rows of exported conversion data into the practice database as a background
 * AsyncOperation, whose DoWork passes the path given to the constructor on to PerformImport. Each
 * incoming row is a DataRow whose RowError serves as a running log. The import helpers append
 * exception text to it, and the static Update writes a DataSet through the data service and then
 * replaces or trims that log depending on the result. Contact import merges the stored contact and
 * its address, category, email and phone rows into the caller's DataSet, then overwrites the
 * matching rows in place or adds new ones. Custom field and custom grouping tables are loaded
 * once, on first lookup, and kept in fields. Foreign keys are resolved through a KeyCache that
 * shares the same data service.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.ProgressDialog;
using System.Collections.Generic;
using System.Resources;
using JetBrains.Annotations;
using System.Threading;

namespace TelveTro.Practice.Presentation.Main.Import
{
	internal partial class ConversionDataImportFacade : AsyncOperation
	{
		/// <summary>
		/// Synchronizes access to this Instance because several threads may want to log to it.
		/// </summary>
		private readonly ReaderWriterLockSlim _errorsLock = new ReaderWriterLockSlim();

		private readonly Hashtable _importStatus = new Hashtable();

		/// <summary>
		/// This uses a reporter object
		/// </summary>
		[NotNull] private readonly Action<ImportStat[]> _progressReporter;

		[NotNull] private readonly string _path;
		[NotNull] private readonly IDataService _dataService;
		[NotNull] private readonly ISecurityService _securityService;
		/// <summary>
		/// Shared error log guarded by _errorsLock; readers only ever receive copies through
		/// Errors. The invariant locale keeps its formatting independent of the user's culture.
		/// </summary>
		[NotNull] private readonly DataSet _errors = new DataSet() { Locale = System.Globalization.CultureInfo.InvariantCulture };
		/// <summary>
		/// Translates ids and descriptions from the incoming rows into table keys for category and
		/// activity import; built over the same data service as every other lookup here.
		/// </summary>
		[NotNull] private readonly KeyCache _keys;
		[NotNull] private readonly Global global;
		/// <summary>
		/// First row of the first table returned for "Firm", loaded once in the constructor.
		/// </summary>
		private DataRow _firmRow;
		private DateTime _nextProgressReport = DateTime.MinValue;
		/// <summary>
		/// Read from the "ImportBatchSize" config key, with 1000 passed as the fallback value.
		/// </summary>
		private readonly int _defaultBatchSize;
		/// <summary>
		/// Built lazily by GetResult and reused after that.
		/// </summary>
		private PromptEventArgs _result;

		/// <summary>
		/// Initializes a new instance of ConversionDataImportFacade
		/// </summary>
		public ConversionDataImportFacade(ISynchronizeInvoke target, string path, IDataService dataService, ISecurityService securityService, Global global, Action<ImportStat[]> reportBatchProgress)
			: base(target)
		{
			_progressReporter = reportBatchProgress;
			this.global = global;
			_path = path;

			// The language check runs before any data-service call, so no Firm query or KeyCache
			// is ever made for a non en-US provider. Update repeats the same check for its static
			// callers.
			if (dataService.LanguageProvider.Language.Name != "en-US")
			{
				throw new ArgumentOutOfRangeException("dataService", "Conversion Import requires IDataService.LanguageProvider to be en-US.");
			}

			_dataService = dataService;
			_securityService = securityService;
			this.global = global;
			_keys = new KeyCache(_dataService);

			// Rows[0] requires at least one Firm row; an empty table makes the constructor throw
			// IndexOutOfRangeException.
			_firmRow = _dataService.Get("Firm").Tables[0].Rows[0];
			_defaultBatchSize = AppConfigFile.GetKeyData("ImportBatchSize", 1000);
		}

		/// <summary>
		/// Gets the errors that occurred while importing according to their reader bar number.
		/// </summary>
		public DataSet Errors {
			get {
				// A read lock lets several threads copy at the same time while shutting out
				// writers that hold the write lock on _errorsLock.
				_errorsLock.EnterReadLock();
				try {
					// Copy duplicates schema and data, so callers can change the returned set
					// without touching the shared log.
					return _errors.Copy();
				} finally {
					_errorsLock.ExitReadLock();
				}
			}
		}

		/// <summary>
		/// Async Work method
		/// </summary>
		protected override void DoWork()
		{
			// Runs the whole import for the path stored by the constructor.
			PerformImport(_path);
		}

		/// <summary>
		/// Recommends a file path for a visual prompt to use while Importing.
		/// </summary>
		public static string RecommendPath()
		{
			// Only a suggestion for a prompt; nothing here checks that the folder exists.
			return "C:\\WINCSI\\PSDATA\\Exported_Data\\";
		}

		/// <summary>
		/// Gets the PromptEventArgs that follow the import operation being completed.
		/// Constructs the PromptEventArgs if necessary.
		/// </summary>
		/// <returns>The prompt instance.</returns>
		public PromptEventArgs GetResult()
		{
			// The first call builds the prompt and later calls return the same instance.
			return _result ?? (_result = CreatePrompt());
		}

		private static PromptEventArgs CreatePrompt()
		{
			// The success message is formatted with the product name for the current UI culture,
			// and the Asterisk icon marks it as information.
			PromptEventArgs result = new PromptEventArgs(StringFormatter.Format(MainStrings.ConversionDataImportFacade_DataIimportedSuccessfully, BrandManager.GetProductName(Formatter.CurrentUICulture))) {
				Icon = MessageBoxIcon.Asterisk
			};
			return result;
		}

		/// <summary>
		/// Returns the first argument that is neither null nor DBNull, else DBNull.Value; with no
		/// arguments it also returns DBNull.Value. Example: Coalesce(DBNull.Value, "") returns "".
		/// The (string) casts at call sites succeed only because each passes a non-null string
		/// last; a DBNull result would throw InvalidCastException on that cast.
		/// </summary>
		private static object Coalesce(params object[] inputs)
		{
			for (int i = 0; i < inputs.Length; i = ((i) + (1)))
				if (inputs[i] != null && inputs[i] != DBNull.Value)
					return inputs[i];
			return DBNull.Value;
		}

		internal static DataSet Update(IDataService dataService, DataRow globalRow, DataSet ds)
		{
			// Passing no lock means the log row is read and written without any locking.
			return Update(dataService, globalRow, ds, null);
		}

		/// <summary>
		/// Submits ds through the data service and rewrites globalRow.RowError as the log for that
		/// row. The result set is returned, or null if dataService.Update itself threw. The
		/// optional lock guards only the RowError read and write, not the update.
		/// </summary>
		internal static DataSet Update(IDataService dataService, DataRow globalRow, DataSet ds, [CanBeNull] ReaderWriterLockSlim globalRowLock)
		{
			if (dataService.LanguageProvider.Language.Name != "en-US")
			{
				throw new ArgumentOutOfRangeException("dataService", "Conversion Import requires IDataService.LanguageProvider to be en-US.");
			}

			DataSet updateResult = null;
			string logText;

			try {
				if (globalRowLock != null) globalRowLock.EnterReadLock();
				// Snapshot of the existing log, taken under the read lock so the slow update below
				// runs without holding it.
				logText = globalRow.RowError;
			} finally {
				if (globalRowLock != null) globalRowLock.ExitReadLock();
			}

			try {
				updateResult = dataService.Update(ds);
				// On errors, each error row contributes one line for its row error, if any, plus
				// one line per column in error.
				if (updateResult.HasErrors) {
					StringBuilder sb = new StringBuilder();
					foreach (DataTable dt in updateResult.Tables) {
						foreach (DataRow row in dt.GetErrors()) {
							if (row.RowError.Length > 0) {
								sb.Append(StringFormatter.Format(MainStrings.ConversionDataImportFacade_TableError, dt.TableName, row.RowError, Environment.NewLine));
							}
							foreach (DataColumn column in row.GetColumnsInError()) {
								sb.Append(StringFormatter.Format(MainStrings.ConversionDataImportFacade_TableColumnError, dt.TableName, column.ColumnName, row.GetColumnError(column), Environment.NewLine));
							}
						}

						// sb keeps growing across tables, so after the loop logText holds the
						// errors of every table. It replaces the earlier log text rather than
						// appending to it.
						logText = sb.ToString();
					}
				} else {
					// On success, only the RowErrorNotImported text is removed from the log; any
					// other text already there stays.
					logText = logText.Replace(RowErrorNotImported, string.Empty);
				}
			} catch (Exception exc) {
				// The exception text is appended after a newline, so an earlier log survives a
				// failed update.
				logText += Environment.NewLine + exc;
			}

			try {
				if (globalRowLock != null) globalRowLock.EnterWriteLock();

				// Written under the write lock, so readers of the same row never see a
				// half-updated log.
				globalRow.RowError = logText;
			} finally {
				if (globalRowLock != null) globalRowLock.ExitWriteLock();
			}

			// Maintain original support for return update result dataset, even if empty
			return updateResult;
		}

		/// <summary>
		/// Reads seven columns prefixed with the lower-cased type, for example "home_city" for
		/// "Home". If all of them are empty, it writes nothing and returns "". Otherwise it updates
		/// the contact's address row of that type, or adds one, and returns the type key followed
		/// by ";", which ImportContactRow uses to build address_position.
		/// </summary>
		private static string ImportContactAddressRow(DataSet ds, DataRow globalRow, object existingContactKey, string addressType)
		{
			string lower_addressType = InvariantCulture.ToLower(addressType);
			string address1 = (string)Coalesce(globalRow[lower_addressType + "_address_1"], string.Empty);
			string address2 = (string)Coalesce(globalRow[lower_addressType + "_address_2"], string.Empty);
			string city = (string)Coalesce(globalRow[lower_addressType + "_city"], string.Empty);
			string state_abbr = (string)Coalesce(globalRow[lower_addressType + "_state_abbreviation"], string.Empty);
			string postal_code = (string)Coalesce(globalRow[lower_addressType + "_postal_code"], string.Empty);
			string country = (string)Coalesce(globalRow[lower_addressType + "_country"], string.Empty);
			string county = (string)Coalesce(globalRow[lower_addressType + "_county"], string.Empty);
			if (address1.Length > 0 || address2.Length > 0 || city.Length > 0 || state_abbr.Length > 0 || postal_code.Length > 0 || county.Length > 0 || country.Length > 0) {
				ContactAddressType type;

				// The parse result is ignored; an unknown name leaves type at its default value,
				// 0.
				Enum.TryParse(addressType, true, out type);

				int typeKey = (int)type;
				DataTable contactAddressTable = ds.Tables["Contact_Address"];
				// This row stays detached unless the scan below swaps in an existing row; only a
				// detached row is added to the table.
				DataRow contactAddressRow = contactAddressTable.NewRow();

				// ds can hold rows of other contacts merged earlier, so both contact key and type
				// must match to reuse a row.
				foreach (DataRow row in contactAddressTable.Rows) {
					if (row[ContactAddressEntity.ContactKey].Equals(existingContactKey) && row[ContactAddressEntity.ContactAddressTypeKey].Equals(typeKey)) {
						contactAddressRow = row;
						break;
					}
				}

				contactAddressRow[ContactAddressEntity.ContactKey] = existingContactKey;
				contactAddressRow[ContactAddressEntity.Address1] = address1;
				contactAddressRow[ContactAddressEntity.Address2] = address2;
				contactAddressRow[ContactAddressEntity.City] = city;
				contactAddressRow[ContactAddressEntity.ContactAddressTypeKey] = typeKey;
				contactAddressRow[ContactAddressEntity.Country] = country;
				contactAddressRow[ContactAddressEntity.County] = county;
				contactAddressRow[ContactAddressEntity.PostalCode] = postal_code;
				contactAddressRow[ContactAddressEntity.StateAbbreviation] = state_abbr;

				if (contactAddressRow.RowState == DataRowState.Detached) {
					contactAddressTable.Rows.Add(contactAddressRow);
				}

				return typeKey.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
			}
			return string.Empty;
		}

		private void ImportContactContactCategoryRow(DataSet ds, DataRow globalRow, object existingContactKey, int categoryBucket)
		{
			// Bucket n reads column "contact_category_id_n"; an empty id adds no link.
			string categoryId = (string)Coalesce(globalRow["contact_category_id_" + categoryBucket.ToString(System.Globalization.CultureInfo.InvariantCulture)], string.Empty);
			if (categoryId.Length > 0) {
				object categoryKey = _keys.FindKey("Contact_Category", ContactCategoryEntity.ContactCategoryId, categoryId);
				DataTable contactCategoryTable = ds.Tables["Contact_Contact_Category"];
				DataRow contactCategoryRow = contactCategoryTable.NewRow();

				foreach (DataRow row in contactCategoryTable.Rows) {
					// If two buckets name the same category, they end in one link row, because the
					// second pass finds the row the first pass added.
					if (row[ContactContactCategoryEntity.ContactKey].Equals(existingContactKey) && row[ContactContactCategoryEntity.ContactCategoryKey].Equals(categoryKey)) {
						contactCategoryRow = row;
						break;
					}
				}

				contactCategoryRow[ContactContactCategoryEntity.ContactKey] = existingContactKey;
				contactCategoryRow[ContactContactCategoryEntity.ContactCategoryKey] = categoryKey;

				if (contactCategoryRow.RowState == DataRowState.Detached) {
					contactCategoryTable.Rows.Add(contactCategoryRow);
				}
			}
		}

		private static void ImportContactEmailRow(DataSet ds, object existingContactKey, ContactEmailType emailType, string email, string displayAs)
		{
			// An empty address skips the slot; callers pass "" rather than null, so Length is
			// safe.
			if (email.Length > 0) {
				DataTable contactEmailTable = ds.Tables["Contact_Email"];
				DataRow contactEmailRow = contactEmailTable.NewRow();

				foreach (DataRow row in contactEmailTable.Rows) {
					// Matching on contact and email type gives each contact at most one row per
					// email slot; a later import overwrites it.
					if (row[ContactEmailEntity.ContactKey].Equals(existingContactKey) && row.Field<ContactEmailType>(ContactEmailEntity.ContactEmailTypeKey) == emailType) {
						contactEmailRow = row;
						break;
					}
				}

				contactEmailRow[ContactEmailEntity.ContactKey] = existingContactKey;
				contactEmailRow[ContactEmailEntity.ContactEmailTypeKey] = emailType;
				contactEmailRow[ContactEmailEntity.Email] = email;
				contactEmailRow[ContactEmailEntity.DisplayAs] = displayAs;

				if (contactEmailRow.RowState == DataRowState.Detached) {
					contactEmailTable.Rows.Add(contactEmailRow);
				}

				// DisplayAs is empty from Reader Bar, so...
				if (string.IsNullOrWhiteSpace(displayAs)) {
					// ...the ContactEmail DisplayAs field will be empty when it's COMMITED...
					ContactEmail.AutoFillDisplayName(contactEmailRow, Formatter.CurrentUICulture, Formatter.CurrentCulture); // ...so DisplayAs is auto-filled
				}
			}
		}

		private static string ImportContactPhoneRow(DataSet ds, DataRow globalRow, object existingContactKey, string phoneType)
		{
			// Reads "<type>_extension" and "<type>_phone", for example "mobile_phone"; a value in
			// either one creates or updates the row.
			string lower_phoneType = InvariantCulture.ToLower(phoneType);
			string extension = (string)Coalesce(globalRow[lower_phoneType + "_extension"], string.Empty);
			string phone = (string)Coalesce(globalRow[lower_phoneType + "_phone"], string.Empty);

			if (extension.Length > 0 || phone.Length > 0) {
				ContactPhoneType type;

				// As with addresses, an unparsable name leaves type at 0.
				Enum.TryParse(phoneType, true, out type);

				int typeKey = (int)type;
				DataTable contactPhoneTable = ds.Tables["Contact_Phone"];
				DataRow contactPhoneRow = contactPhoneTable.NewRow();

				foreach (DataRow row in contactPhoneTable.Rows) {
					if (row[ContactPhoneEntity.ContactKey].Equals(existingContactKey) && row[ContactPhoneEntity.ContactPhoneTypeKey].Equals(typeKey)) {
						contactPhoneRow = row;
						break;
					}
				}

				contactPhoneRow[ContactPhoneEntity.ContactKey] = existingContactKey;
				contactPhoneRow[ContactPhoneEntity.ContactPhoneTypeKey] = typeKey;
				contactPhoneRow[ContactPhoneEntity.Extension] = extension;
				// Only the number is normalized through ContactPhone.GetFormattedNumber; the
				// extension is stored as read.
				contactPhoneRow[ContactPhoneEntity.Phone] = ContactPhone.GetFormattedNumber(phone);

				if (contactPhoneRow.RowState == DataRowState.Detached) {
					contactPhoneTable.Rows.Add(contactPhoneRow);
				}

				// The returned "k;" entries are joined by ImportContactRow into the phone_position
				// list.
				return typeKey + ";";
			}
			return string.Empty;
		}

		/// <summary>
		/// Upserts a contact and its child rows into ds and returns the contact's key, which is
		/// newly allocated when no stored contact matches. Nothing is written to the database here;
		/// the rows stay pending in ds until it is submitted.
		/// </summary>
		private object ImportContactRow(DataSet ds, DataRow globalRow, object existingContactKey, ContactType contactType, [CanBeNull] string alternateFileAs)
		{
			if (string.IsNullOrEmpty(alternateFileAs)) alternateFileAs = MainStrings.ConversionDataImportFacade_AlternateContactFileAsValue;

			// Turns a null or DBNull key into 0 so the Get query always receives a value.
			existingContactKey = Coalesce(existingContactKey, 0);

			// Loading the child tables with the contact lets the helpers below find and overwrite
			// existing address, category, email and phone rows instead of duplicating them.
			RelatedTableInfo[] relatedTableInformation = RelatedTableInfo.BuildArray("Contact_Address", "Contact_Contact_Category", "Contact_Email", "Contact_Phone");

			ds.Merge(_dataService.Get("Contact", relatedTableInformation, NameValuePair.Build("contact_KEY", existingContactKey)));
			DataTable contactTable = ds.Tables["Contact"];
			DataRow contactRow = null;
			object contactKey = existingContactKey;

			foreach (DataRow row in contactTable.Rows) {
				// Equals compares boxed values and fails across different numeric types, so the
				// key passed in must have the column's runtime type to match.
				if (row["contact_KEY"].Equals(existingContactKey)) {
					contactRow = row;
					break;
				}
			}
			if (contactRow == null) {
				contactRow = contactTable.NewRow();

				// A new contact gets a fresh key, and all child rows below use contactKey, not the
				// key passed in.
				contactKey = _dataService.AllocateUniqueIdentifier(ContactEntity.Instance);

				contactRow["contact_KEY"] = contactKey;
			}

			ContactPhoneType primaryPhoneType;
			// A missing primary phone type defaults to "Business"; a name that does not parse
			// yields 0.
			Enum.TryParse((string)Coalesce(globalRow["primary_phone_type"], "Business"), true, out primaryPhoneType);
			int int_primaryPhoneType = (int)primaryPhoneType;

			ContactAddressType primaryAddressType;
			Enum.TryParse((string)Coalesce(globalRow["primary_address_type"], "Business"), true, out primaryAddressType);

			ContactAddressType mailingAddressType;
			Enum.TryParse((string)Coalesce(globalRow["mailing_address_type"], "Business"), true, out mailingAddressType);

			string fileAs = (string)Coalesce(globalRow["file_as"], alternateFileAs);
			// Coalesce passes an empty string through unchanged, so this second check also sends
			// an empty file_as to the alternate value.
			if (string.IsNullOrEmpty(fileAs)) fileAs = alternateFileAs;

			contactRow["company"] = Coalesce(globalRow["company"], string.Empty);
			contactRow["contact_type_KEY"] = contactType;
			contactRow["file_as"] = fileAs;
			contactRow["mailing__contact_address_type_KEY"] = (int)mailingAddressType;
			contactRow["name"] = Coalesce(globalRow["name"], string.Empty);
			contactRow["primary__contact_address_type_KEY"] = (int)primaryAddressType;
			contactRow["primary__contact_phone_type_KEY"] = int_primaryPhoneType;
			contactRow["salutation"] = Coalesce(globalRow["salutation"], string.Empty);
			contactRow["title"] = Coalesce(globalRow["title"], string.Empty);
			contactRow["url"] = Coalesce(globalRow["url"], string.Empty);

			// Optional and will be generated on Update if not supplied
			if (!globalRow.IsNull("contact_guid")) {
				contactRow["contact_guid"] = globalRow["contact_guid"];
			}

			if (contactRow.RowState == DataRowState.Detached) {
				contactTable.Rows.Add(contactRow);
			}


			// Concatenates the "k;" entries of the address types that have data, in the order
			// Business, Home, Other.
			string addressTypes = ImportContactAddressRow(ds, globalRow, contactKey, "Business") +
								  ImportContactAddressRow(ds, globalRow, contactKey, "Home") +
								  ImportContactAddressRow(ds, globalRow, contactKey, "Other");
			int int_primaryAddressType = (int)primaryAddressType;
			if (addressTypes.Length == 0) {
				addressTypes = int_primaryAddressType + ";";
			} else {
				// Moves the primary type to the front when it is present. Example: "1;3;" with
				// primary 3 becomes "3;" + "1;" = "3;1;".
				if (addressTypes.IndexOf(int_primaryAddressType.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) >= 0) {
					addressTypes = int_primaryAddressType + ";" + addressTypes.Replace(int_primaryAddressType + ";", string.Empty);
				}
			}
			// Appends each key 1 to 3 that is still missing, so the example becomes "3;1;2;". A
			// primary type absent from the list keeps its place; "2;" with primary 1 becomes
			// "2;1;3;".
			for (int i = 1; i <= 3; i = ((i) + (1))) {
				if (addressTypes.IndexOf(i.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) < 0) {
					addressTypes = addressTypes + (i.ToString(System.Globalization.CultureInfo.InvariantCulture)) + ";";
				}
			}
			// Keeps only the first two entries: "3;1;2;" is stored as "3;1;".
			addressTypes = addressTypes.Substring(0, 4);
			contactRow["address_position"] = addressTypes;

			// Three fixed email slots; an empty address leaves that slot untouched.
			ImportContactEmailRow(ds, contactKey, ContactEmailType.Email, (string)Coalesce(globalRow["email"], ""), (string)Coalesce(globalRow["email_display_as"], ""));
			ImportContactEmailRow(ds, contactKey, ContactEmailType.Email2, (string)Coalesce(globalRow["email_2"], ""), (string)Coalesce(globalRow["email_2_display_as"], ""));
			ImportContactEmailRow(ds, contactKey, ContactEmailType.Email3, (string)Coalesce(globalRow["email_3"], ""), (string)Coalesce(globalRow["email_3_display_as"], ""));

			string phoneTypes = ImportContactPhoneRow(ds, globalRow, contactKey, "Business") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Fax") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Car") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Home") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Mobile") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Pager") +
								ImportContactPhoneRow(ds, globalRow, contactKey, "Other");
			// Same ordering as the addresses, but over keys 1 to 7 and without truncation.
			// Example: "1;5;" with primary 5 becomes "5;1;" and then "5;1;2;3;4;6;7;".
			if (phoneTypes.Length == 0) {
				phoneTypes = int_primaryPhoneType + ";";
			} else {
				if (phoneTypes.IndexOf(int_primaryPhoneType.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) >= 0) {
					phoneTypes = int_primaryPhoneType + ";" + phoneTypes.Replace(int_primaryPhoneType + ";", "");
				}
			}
			for (int i = 1; i <= 7; i = ((i) + (1))) {
				if (phoneTypes.IndexOf(i.ToString(System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) < 0) {
					phoneTypes = phoneTypes + (i.ToString(System.Globalization.CultureInfo.InvariantCulture)) + ";";
				}
			}
			contactRow["phone_position"] = phoneTypes;

			// Ten category columns, numbered 1 to 10, each adding at most one link row.
			for (int i = 1; i <= 10; i = ((i) + (1)))
				ImportContactContactCategoryRow(ds, globalRow, contactKey, i);

			return contactKey;
		}

		/// <summary>
		/// Null until the first FindCustomFieldRow call loads it.
		/// </summary>
		private DataTable customFieldTable;

		private DataTable LoadCustomFields()
		{
			// Loads every custom field except those whose table information key is that of the
			// Interaction table.
			DataSet ds = _dataService.QueryTables(new[] { new TableQuery("Custom_Field", Entities.CustomField.Restrict(Fields.TableInformationKey != TableInfo.Interaction.TableInformationKey)) });
			DataTable dt = ds.Tables["Custom_Field"];
			// The key pair (table information key, description) enables Rows.Find. Setting it
			// throws if two loaded rows share the same pair.
			dt.PrimaryKey = new DataColumn[] { dt.Columns[CustomFieldEntity.TableInformationKey], dt.Columns[CustomFieldEntity.Description] };
			return dt;
		}

		private DataTable customGroupingTable;
		private SortedDictionary<int, int> _sheetEntryNumberToKeyMap;
		private DateTime? _lastLogFileCreated;

		/// <summary>
		/// Loads all groupings keyed by (custom field key, grouping id) so FindCustomGroupingRow
		/// can use Rows.Find.
		/// </summary>
		private DataTable LoadCustomGroupings()
		{
			DataSet ds = _dataService.Get("Custom_Grouping");
			DataTable dt = ds.Tables["Custom_Grouping"];
			dt.PrimaryKey = new DataColumn[] { dt.Columns[CustomGroupingEntity.CustomFieldKey], dt.Columns[CustomGroupingEntity.CustomGroupingId] };
			return dt;
		}

		private DataRow FindCustomFieldRow(TableInfo tableInfo, string description)
		{
			if (customFieldTable == null)
				customFieldTable = LoadCustomFields();
			// Rows.Find returns null when no field matches.
			return customFieldTable.Rows.Find(new object[] { tableInfo.TableInformationKey, description });
		}

		private DataRow FindCustomGroupingRow(object customFieldKey, string customGroupingId)
		{
			if (customGroupingTable == null)
				customGroupingTable = LoadCustomGroupings();
			// On a miss, a grouping is created with the id as its description and saved at once,
			// with all pending changes in the cached table's DataSet.
			DataRow result = customGroupingTable.Rows.Find(new object[] { customFieldKey, customGroupingId });
			if (result == null) {
				result = customGroupingTable.NewRow();
				result[CustomGroupingEntity.CustomGroupingKey] = _dataService.AllocateUniqueIdentifier(CustomGroupingEntity.Instance);
				result[CustomGroupingEntity.CustomFieldKey] = customFieldKey;
				result[CustomGroupingEntity.CustomGroupingId] = customGroupingId;
				result[CustomGroupingEntity.Description] = customGroupingId;
				customGroupingTable.Rows.Add(result);
				DataSet ds = _dataService.Update(customGroupingTable.DataSet);
				// After a clean save, the cache is reloaded and the lookup repeated, so the
				// returned row is the stored one. If the save reports errors, the unsaved local
				// row is returned and stays in the cache.
				if (!ds.HasErrors) {
					customGroupingTable = LoadCustomGroupings();
					return FindCustomGroupingRow(customFieldKey, customGroupingId);
				}
			}
			return result;
		}

		private void ImportActivityRow(DataRow globalRow)
		{
			try {
				// DataCage supplies the activity row for this activity id; every field below is
				// written onto activity.Row and saved by activity.Update at the end.
				DataCage activity = new DataCage(_dataService, "Activity", ActivityEntity.ActivityId, globalRow, Coalesce(globalRow[global.Activity.Columns.activity_id], string.Empty));
				activity.Row[ActivityEntity.ActivityCategoryKey] = _keys.FindKey("Activity_Category", ActivityCategoryEntity.ActivityCategoryId, globalRow[global.Activity.Columns.activity_category_id]);
				activity.Row[ActivityEntity.ActivityClassKey] = _keys.FindKey("Activity_Class", ActivityClassEntity.Description, globalRow[global.Activity.Columns.activity_class]);
				activity.Row[ActivityEntity.ActivityMethodKey] = _keys.FindKey("Activity_Method", ActivityMethodEntity.Description, globalRow[global.Activity.Columns.activity_method]);
				ActivityStatus value;
				// A missing status defaults to "Active"; an unknown name parses to 0.
				Enum.TryParse((string)Coalesce(globalRow[global.Activity.Columns.status], "Active"), true, out value);

				activity.Row[ActivityEntity.ActivityStatusKey] = (int)value;
				activity.Row[ActivityEntity.ActivitySurchargeMethodKey] = _keys.FindKey("Activity_Surcharge_Method", ActivitySurchargeMethodEntity.Description, globalRow[global.Activity.Columns.activity_surcharge_method]);
				activity.Row[ActivityEntity.BillingRateTypeKey] = _keys.FindKey("Billing_Rate_Type", BillingRateTypeEntity.Description, globalRow[global.Activity.Columns.billing_rate_type]);
				// Unlike the other lookups, the rate type falls back to the description "No Rate"
				// when the column is null.
				activity.Row[ActivityEntity.RateTypeKey] = _keys.FindKey("Rate_Type", RateTypeEntity.Description, Coalesce(globalRow[global.Activity.Columns.rate_type], "No Rate"));
				// An exact, case-sensitive match on "Y"; "y", "N" or DBNull all give false.
				activity.Row[ActivityEntity.ChargeSalesTax] = globalRow[global.Activity.Columns.charge_sales_tax].Equals("Y");
				activity.Row[ActivityEntity.ChargeServiceTax] = globalRow[global.Activity.Columns.charge_service_tax].Equals("Y");
				activity.Row[ActivityEntity.RoundExtension] = globalRow[global.Activity.Columns.round_extension].Equals("Y");
				activity.Row[ActivityEntity.ActivityId] = Coalesce(globalRow[global.Activity.Columns.activity_id], string.Empty);
				activity.Row[ActivityEntity.Description] = Coalesce(globalRow[global.Activity.Columns.description], MainStrings.ConversionDataImportFacade_NoDescription);
				activity.Row[ActivityEntity.GLAccount] = Coalesce(globalRow[global.Activity.Columns.gl_account], string.Empty);
				activity.Row[ActivityEntity.LongDescription] = Coalesce(globalRow[global.Activity.Columns.long_description], string.Empty);
				// The numeric fields fall back to 0.00m when the column is null.
				activity.Row[ActivityEntity.SurchargeRate] = Coalesce(globalRow[global.Activity.Columns.surcharge_rate], 0.00m);
				activity.Row[ActivityEntity.UnitCost] = Coalesce(globalRow[global.Activity.Columns.unit_cost], 0.00m);
				activity.Row[ActivityEntity.UnitPrice] = Coalesce(globalRow[global.Activity.Columns.unit_price], 0.00m);

				// The administrative type is set only when a value is present; otherwise the row's
				// existing value is left unchanged.
				if (globalRow[global.Activity.Columns.administrative_activity_type] != DBNull.Value) {
					activity.Row[ActivityEntity.AdministrativeActivityTypeKey] = KeyCache.FindAdministrativeActivityTypeKey(globalRow[global.Activity.Columns.administrative_activity_type]);
				}

				// Only create columns or initialize tables if there will actually be a schema-relevant change, because these operations are expensive.
				if (
					   activity.Row.RowState == DataRowState.Detached &&
					   !activity.Row.IsNull(ActivityEntity.AdministrativeActivityTypeKey) &&
					   (int)activity.Row[ActivityEntity.AdministrativeActivityTypeKey] == (int)AdministrativeActivityType.AccruableBenefit
					  ) {
					// Runs only while the row is still detached and is an accruable benefit. The
					// extra schemas let CreateAccruableBenefit add its rows to the same DataSet
					// before activity.Update.
					ActivityEntity.Instance.FillSchema(activity.DataSet, false);
					BenefitEntity.Instance.FillSchema(activity.DataSet, false);
					AccruableBenefitEntity.Instance.FillSchema(activity.DataSet, false);
					AccruableBenefitAllowanceByMonthEntity.Instance.FillSchema(activity.DataSet, false);

					ActivitySetupFacade.CreateAccruableBenefit(_dataService, activity.DataSet, activity.Row);
				}

				activity.Update();
			} catch (Exception exc) {
				// Any failure is appended to the row's log instead of being rethrown, so the
				// caller carries on with the next row.
				globalRow.RowError = globalRow.RowError + Environment.NewLine + exc;
			}
		}
	}
}
