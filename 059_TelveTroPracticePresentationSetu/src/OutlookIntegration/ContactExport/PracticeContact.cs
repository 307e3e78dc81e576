/*
 * Wraps one contact row of a ContactExportDataSet, together with its address, email and phone
 * child rows, behind the IContact properties used for contact synchronization. Instances come from
 * a key or guid query, from an existing row, or from a fresh detached row with Business defaults.
 * Setters write length-truncated values into rows. The name parts are held in fields that are
 * split lazily from the name column and joined back when Name is read or Commit runs. New address
 * and email rows are created detached and cached in fields, and new phone rows are queued in a
 * list, so none of them enters the DataSet until Commit. Commit attaches the contact and its
 * non-empty child rows, builds client and engagement rows for a new client contact, writes
 * everything through the data service, and then runs a data-sharing export on the main thread.
 */
using System;
using static TelveTro.PracticeSchema.TableModules.Contact;
using static TelveTro.PracticeSchema.TableModules.Client;
using static TelveTro.PracticeSchema.TableModules.ContactAddress;
using static TelveTro.PracticeSchema.TableModules.ContactEmail;
using static TelveTro.PracticeSchema.TableModules.ContactPhone;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Exception = System.Exception;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
	/// <summary/>
	public class PracticeContact : IContact, IDisposable
	{
		#region Data
		/// <summary/>
		private readonly ContactExportDataSet _dataSet;

		/// <summary>CS client interface.</summary>
		private readonly IDataService _dataService;

		/// <summary/>
		private bool _nameFieldsInitialized;

		/// <summary/>
		private readonly IOutlookManager _outlookManager;
		#endregion

		#region Contact Row
		/// <summary>
		/// The contact row that every property reads and writes. For a new contact it stays
		/// detached from its table until Commit adds it.
		/// </summary>
		private ContactExportDataSet.ContactRow _contactRow;
		#endregion

		#region Selection
		/// <summary>
		/// Only the Selected property reads or writes this flag.
		/// </summary>
		private bool _selected;
		#endregion

		#region Address Rows
		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_AddressRow _businessAddressRow;

		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_AddressRow _homeAddressRow;

		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_AddressRow _otherAddressRow;
		#endregion

		#region Email Rows
		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_EmailRow _email1Row;

		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_EmailRow _email2Row;

		/// <b>null</b> implies a new, not-yet-in-the-DataSet row.
		private ContactExportDataSet.Contact_EmailRow _email3Row;
		#endregion

		#region Name Fields
		/// <summary>
		/// Name parts parsed from the name column by InitializeNameFields. Setters change only
		/// these fields until MigrateNameFieldsToContactDataRow joins them back into the row.
		/// </summary>
		private string _firstName;
		private string _middleName;
		private string _lastName;
		private string _suffix;
		private string _salutation;
		#endregion

		#region Telephone Rows
		/// <summary>
		/// Phone rows created by SetTelephoneNumber but not yet in the Contact_Phone table. Commit
		/// stamps each one with the contact key and adds only those with a phone or extension
		/// value.
		/// </summary>
		readonly private IList<ContactExportDataSet.Contact_PhoneRow> _rowsToAdd = new List<ContactExportDataSet.Contact_PhoneRow>();
		#endregion

		#region Constructors

		/// <summary>
		/// Splits the name column into the five fields the first time any name member is used.
		/// Later calls do nothing, so values set through the name setters are not overwritten by
		/// another split.
		/// </summary>
		private void InitializeNameFields()
		{
			if (!_nameFieldsInitialized)
			{
				MigrateContactDataRowToNameFields();
				_nameFieldsInitialized = true;
			}
		}

		/// <summary>
		/// Parses the single name column through the formatter, which also receives the Outlook
		/// manager. All five name fields are overwritten.
		/// </summary>
		private void MigrateContactDataRowToNameFields()
		{
			ContactSynchronizationFormatter.ToOutlookNameFields(
				_outlookManager,
				_contactRow.name,
				out _salutation,
				out _firstName,
				out _middleName,
				out _lastName,
				out _suffix);
		}

		/// <summary>
		/// Wraps an existing row and takes the DataSet from the row's table. The row must therefore
		/// sit in a table of a ContactExportDataSet, or _dataSet ends up null.
		/// </summary>
		internal PracticeContact(IDataService dataService, IOutlookManager outlookManager, ContactExportDataSet.ContactRow contactRow)
		{
			ContactRow = contactRow;
			// The as-cast yields null rather than throwing when the row belongs to another DataSet
			// type.
			_dataSet = contactRow.Table.DataSet as ContactExportDataSet;
			_dataService = dataService;
			_outlookManager = outlookManager;
		}

		/// <summary>
		/// Uses the current data service with a new empty DataSet, and leaves both the Outlook
		/// manager and the contact row unset.
		/// </summary>
		internal PracticeContact() : this(ServiceManager.CurrentDataService)
		{
		}

		/// <summary/>
		internal PracticeContact(ContactExportDataSet.ContactRow row) : this(ServiceManager.CurrentDataService, OutlookManager.Instance, row)
		{
		}

		/// <summary>
		/// Builds a detached new contact row in a fresh DataSet. Primary phone, primary address and
		/// mailing address types default to Business, and the given contact type is stored.
		/// </summary>
		internal PracticeContact(IDataService dataService, IOutlookManager outlookManager, ContactType contactType)
			: this(dataService, outlookManager)
		{
			// NewContactRow creates the row without adding it to the table. Its key is allocated,
			// and the row is added, in Commit.
			_contactRow = _dataSet.Contact.NewContactRow();

			_contactRow["primary__contact_phone_type_KEY"] = (int)ContactPhoneType.Business;
			_contactRow["primary__contact_address_type_KEY"] = (int)ContactAddressType.Business;
			_contactRow["mailing__contact_address_type_KEY"] = (int)ContactAddressType.Business;
			_contactRow["contact_type_KEY"] = contactType;
		}
		#endregion


		/// <summary>
		/// Starts from a new empty ContactExportDataSet bound to the given data service. The
		/// contact row is left null here.
		/// </summary>
		internal PracticeContact(IDataService dataService)
		{
			_dataSet = new ContactExportDataSet();
			_dataService = dataService;
		}

		internal PracticeContact(IDataService dataService, IOutlookManager outlookManager)
			: this(dataService)
		{
			_outlookManager = outlookManager;
		}


		#region Create From Contact ID

		/// <summary/>
		internal static PracticeContact CreateFromContactKey(int contactKey)
		{
			// Loads the contact whose key matches, or returns null when no row is found.
			return CreateFromRestriction(Fields.ContactKey == contactKey);
		}

		/// <summary>
		/// Queries the Contact table with the restriction into a fresh invariant-culture DataSet
		/// and wraps its first row, so with several matches only the first is used. For client
		/// contacts, the matching Client rows are merged in and related to Contact by contact_KEY,
		/// so the wrapped DataSet carries them on to Commit.
		/// </summary>
		private static PracticeContact CreateFromRestriction(Expression restriction)
		{
			PracticeContact toReturn = null;
			var ds = new ContactExportDataSet();
			ds.Locale = System.Globalization.CultureInfo.InvariantCulture;

			var adapter = ServiceManager.CurrentDataService.CreateDataAdapter(ds, "Contact");
			adapter.Fill(ds, restriction);

			// An empty result leaves toReturn null, and that null is returned.
			if (ds.Contact.Rows.Count > 0)
			{
				// This constructor supplies the current data service and the shared Outlook
				// manager instance.
				toReturn = new PracticeContact(ds.Contact.Rows[0] as ContactExportDataSet.ContactRow);
				if(toReturn.ContactType == (int)TelveTro.PracticeSchema.Enumerations.ContactType.Client)
				{
					ds.Merge(GetClientByContactKey(toReturn.ContactRow["contact_KEY"]));
					DataSetTools.AddRelation(ds, "Contact", "contact_KEY", "Client", "contact_KEY");
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Gets a CLient table by it's contact key
		/// </summary>
		/// <param name="contactKey">the object representing the contact key. Must be int</param>
		/// <returns>a dataset representing a client table. Will be empty if contact key is not an int</returns>
		private static DataSet GetClientByContactKey(object contactKey)
		{
			// The key arrives as an object. Any value that is not a boxed int skips the query and
			// returns an empty DataSet.
			var ds = new DataSet(){Locale = CultureInfo.InvariantCulture};
			if (contactKey is int)
			{
				// The Client schema is added before the adapter for that table is created and
				// filled with the contact's rows.
				ClientEntity.Instance.FillSchema(ds, false);
				var adapter = ServiceManager.CurrentDataService.CreateDataAdapter(ds, "Client");
				adapter.Fill(ds, new FieldReference("contact_KEY") == (int)contactKey);
			}
			return ds;


		}
		#endregion

		#region Create From Contact Guid
		internal static PracticeContact CreateFromContactGuid(Guid guid)
		{
			// Same lookup as CreateFromContactKey, but it matches on the contact guid.
			return CreateFromRestriction(Fields.ContactGuid == guid);
		}
		#endregion

		#region Fill From Fields
		/// <summary>
		/// Joins the five name fields back into one name string through the formatter and stores it
		/// in the contact row. The fields are initialized first, so calling this before any name
		/// member was used re-parses the stored name and then rebuilds it from those parts.
		/// </summary>
		private void MigrateNameFieldsToContactDataRow()
		{
			if (!_nameFieldsInitialized)
			{
				InitializeNameFields();
			}

			string practiceNameField;
			ContactSynchronizationFormatter.ToPracticeNameField(
				_outlookManager,
				_salutation,
				_firstName,
				_middleName,
				_lastName,
				_suffix,
				out practiceNameField);
			// A joined name longer than the name column is cut to the column's maximum length.
			_contactRow["name"] = ContactUtilities.Left(practiceNameField, NameColumnDescriptor.MaxLength);
		}

		/// <summary>
		/// An address row counts as empty only when all eight text columns are null or empty. Each
		/// cast to string needs the column to hold a string or null, because a DBNull value cannot
		/// be cast to string.
		/// </summary>
		private static bool AddressRowEmpty(DataRow row)
		{
			return
				string.IsNullOrEmpty((string)row[ContactAddressEntity.Address1]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.Address2]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.Address3]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.City]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.Country]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.County]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.PostalCode]) &&
				string.IsNullOrEmpty((string)row[ContactAddressEntity.StateAbbreviation]);
		}

		/// <summary>
		/// A phone row is empty when both phone and extension are null or empty. The same
		/// string-cast precondition applies.
		/// </summary>
		private static bool PhoneRowEmpty(DataRow row)
		{
			return
				string.IsNullOrEmpty((string)row[ContactPhoneEntity.Phone]) &&
				string.IsNullOrEmpty((string)row[ContactPhoneEntity.Extension]);
		}

		/// <summary>
		/// Counts the contact's phone rows in the table that hold a phone or extension. When
		/// exactly one does, its type becomes the primary phone type. With zero filled rows, or
		/// with several, the existing primary type is kept.
		/// </summary>
		private void PopulatePhonePositionAndPrimary()
		{
			DataRow[] phoneRows = _contactRow.GetContact_PhoneRows();
			IList<DataRow> containsData = new List<DataRow>();
			foreach (DataRow phoneRow in phoneRows)
			{
				if (!PhoneRowEmpty(phoneRow))
					containsData.Add(phoneRow);
			}

			int rowCount = containsData.Count;
			if(rowCount == 1)
			{
				_contactRow["primary__contact_phone_type_KEY"] = containsData[0][ContactPhoneEntity.ContactPhoneTypeKey];
			}
		}

		/// <summary>
		/// Rebuilds address_position and, when only one address is filled, the primary and mailing
		/// address types. It counts only rows already related in the table, so Commit calls it
		/// after the address rows are attached.
		/// </summary>
		private void PopulateAddressPositionAndPrimary()
		{
			DataRow[] addressRows = _contactRow.GetContact_AddressRows();
			IList<DataRow> containsData = new List<DataRow>();
			foreach (DataRow addressRow in addressRows)
			{
				if (!AddressRowEmpty(addressRow))
					containsData.Add(addressRow);
			}
			int rowCount = containsData.Count;
			// With no filled address row, address_position is left unchanged.
			if (rowCount == 0)
				return;

			// Builds a semicolon-terminated list of filled address types in fixed Business, Home,
			// Other order. It reads through the address properties, which resolve and cache a row
			// for a type that has none. For example, filled Business and Other rows give the
			// Business code, a semicolon, the Other code and a semicolon.
			var position = string.Empty;
			if (!AddressRowEmpty(BusinessAddressRow)) position += ((int)ContactAddressType.Business).ToString() + ";";
			if (!AddressRowEmpty(HomeAddressRow)) position += ((int)ContactAddressType.Home).ToString() + ";";
			if (!AddressRowEmpty(OtherAddressRow)) position += ((int)ContactAddressType.Other).ToString() + ";";

			// The list is truncated to the address_position column length.
			_contactRow["address_position"] = ContactUtilities.Left(position, AddressPositionColumnDescriptor.MaxLength);

			// A single filled address becomes both the primary and the mailing address type.
			if (rowCount == 1)
			{
				var addressRow = (ContactAddressType)containsData[0][ContactAddressEntity.ContactAddressTypeKey];
				_contactRow["primary__contact_address_type_KEY"] = addressRow;
				_contactRow["mailing__contact_address_type_KEY"] = addressRow;
			}
		}


		/// <summary>
		/// Fills the underlying <see cref="ContactRow"/> and related rows
		/// with info from this object. Commits the rows to the
		/// <see cref="IDataService"/> object.
		/// </summary>
		public ContactSynchronizationApplyChangeError Commit(ISynchronizeInvoke mainThreadInvoker)
		{
			// Fails before touching the DataSet when no Outlook manager was supplied. The name
			// formatting further down passes the manager on.
			if(_outlookManager == null)
			{
				throw new InvalidOperationException("NameSpace must be set prior to Commit().");
			}

			// The key is read before the row is attached. A negative key triggers allocation of a
			// real identifier below.
			int contactKey = _contactRow.contact_KEY;
			// Rows.Contains searches by primary key, so a row that was loaded, or added by an
			// earlier Commit, is not added a second time.
			if (!_dataSet.Contact.Rows.Contains(_contactRow.contact_KEY))
			{
				_dataSet.Contact.AddContactRow(_contactRow);
			}

			if (contactKey < 0)
			{
				// The allocated key replaces the temporary one on the attached row. contactKey is
				// refreshed so the child rows below are stamped with the real key.
				_contactRow.contact_KEY = _dataService.AllocateUniqueIdentifier(ContactEntity.Instance);
				contactKey = _contactRow.contact_KEY;

				// A new client contact also gets a Client row and default engagements. They go
				// into the same DataSet, so the single Update below writes them together with the
				// contact.
				if (ContactType == (int)TelveTro.PracticeSchema.Enumerations.ContactType.Client)
				{
					// The Client schema and its relations are added so the new client row has a
					// table and links to Contact.
					ClientEntity.Instance.FillSchema(_dataSet, false);
					ClientEntity.Instance.AddRelations(_dataSet);

					var clientRow = _dataSet.Tables["Client"].NewRow();
					var clientkey = _dataService.AllocateUniqueIdentifier(ClientEntity.Instance);
					clientRow["client_KEY"] = clientkey;
					// office_KEY is set only when the current authorization carries an office.
					if(ServiceManager.CurrentAuthorization.OfficeKey != null)
					{
						clientRow["office_KEY"] = ServiceManager.CurrentAuthorization.OfficeKey.Value;
					}

					// The new client is its own principal client. This contact becomes its main,
					// preferred and billing contact.
					clientRow["principal__client_KEY"] = clientkey;
					clientRow["contact_KEY"] = _contactRow.contact_KEY;
					clientRow["preferred__contact_KEY"] = _contactRow.contact_KEY;
					clientRow["billing__contact_KEY"] = _contactRow.contact_KEY;
					var key = ClientID;
					// An empty ClientID is replaced by a generated id.
					clientRow["client_id"] = string.IsNullOrEmpty(key) ? ContactSynchronizationChange.GenerateClientID() : key;
					// The description is truncated to the column precision. GetGalsaVelscripton
					// reads Name, which also writes the name column on the contact row.
					clientRow["description"] = ContactUtilities.Left(GetGalsaVelscripton(), ClientEntity.DescriptionColumnDescriptor.Precision);
					// Report definitions, the service-charge settings and the due-day count all
					// come from firm settings.
					clientRow["invoice__report_definition_KEY"] = FirmSettings.Instance.InvoiceReportDefinitionKey;
					clientRow["statement__report_definition_KEY"] = FirmSettings.Instance.StatementReportDefinitionKey;
					clientRow["assess_service_charge"] = FirmSettings.Instance.AssessServiceCharge;
					clientRow["service_charge_KEY"] = FirmSettings.Instance.ServiceChargeKey;
					clientRow["days_to_due_date"] = FirmSettings.Instance.DaysToDueDate;
					clientRow["client_guid"] = Guid.NewGuid();
					_dataSet.Tables["Client"].Rows.Add(clientRow);

					// add engagements
					EngagementEntity.Instance.FillSchema(_dataSet, false);
					EngagementEntity.Instance.AddRelations(_dataSet);
					// Each default template engagement is built by the facade and given a newly
					// allocated key and this client's key. It is then copied into a new row of
					// this DataSet's Engagement table, because a DataRow can be added only to the
					// table that created it.
					foreach (int key2 in EngagementClientSetupFacade.GetDefaultTemplateEngagementKeys(_dataService))
					{
						DataRow row = EngagementClientSetupFacade.CreateNewEngagementFromTemplate(_dataService, key2);
						row[EngagementEntity.EngagementKey] = _dataService.AllocateUniqueIdentifier(EngagementEntity.Instance);
						row[EngagementEntity.ClientKey] = clientRow["client_KEY"];
						DataRow newRow = _dataSet.Tables["Engagement"].NewRow();
						DataSetTools.CopyRowValues(row, newRow, null);
						_dataSet.Tables["Engagement"].Rows.Add(newRow);
					}
				}
			}

			// Rewrites the name column from the name fields before the update writes the row.
			MigrateNameFieldsToContactDataRow();

			// A cached address row is attached only when it is non-null, its address_1 is not
			// DBNull, and no row with its key is already in the table. It gets the final contact
			// key first so the parent relation holds. Home and Other below follow the same rule.
			if (_businessAddressRow != null && _businessAddressRow[ContactAddressEntity.Address1] != DBNull.Value &&
				!_dataSet.Contact_Address.Rows.Contains(_businessAddressRow.contact_address_KEY))
			{
				_businessAddressRow.contact_KEY = contactKey;
				_dataSet.Contact_Address.AddContact_AddressRow(_businessAddressRow);
			}

			if (_homeAddressRow != null && _homeAddressRow[ContactAddressEntity.Address1] != DBNull.Value &&
				!_dataSet.Contact_Address.Rows.Contains(_homeAddressRow.contact_address_KEY))
			{
				_homeAddressRow.contact_KEY = contactKey;
				_dataSet.Contact_Address.AddContact_AddressRow(_homeAddressRow);
			}

			if (_otherAddressRow != null && _otherAddressRow[ContactAddressEntity.Address1] != DBNull.Value &&
				!_dataSet.Contact_Address.Rows.Contains(_otherAddressRow.contact_address_KEY))
			{
				_otherAddressRow.contact_KEY = contactKey;
				_dataSet.Contact_Address.AddContact_AddressRow(_otherAddressRow);
			}

			// Runs after the address rows are attached, because it counts only rows related in the
			// table.
			PopulateAddressPositionAndPrimary();

			// Email rows follow the address rule, keyed on a non-DBNull email column instead of
			// address_1.
			if (_email1Row != null && _email1Row[ContactEmailEntity.Email] != DBNull.Value &&
				!_dataSet.Contact_Email.Rows.Contains(_email1Row.contact_email_KEY))
			{
				_email1Row.contact_KEY = contactKey;
				_dataSet.Contact_Email.AddContact_EmailRow(_email1Row);
			}

			if (_email2Row != null && _email2Row[ContactEmailEntity.Email] != DBNull.Value &&
				!_dataSet.Contact_Email.Rows.Contains(_email2Row.contact_email_KEY))
			{
				_email2Row.contact_KEY = contactKey;
				_dataSet.Contact_Email.AddContact_EmailRow(_email2Row);
			}

			if (_email3Row != null && _email3Row[ContactEmailEntity.Email] != DBNull.Value &&
				!_dataSet.Contact_Email.Rows.Contains(_email3Row.contact_email_KEY))
			{
				_email3Row.contact_KEY = contactKey;
				_dataSet.Contact_Email.AddContact_EmailRow(_email3Row);
			}

			// Each queued phone row gets the contact key. It is added only when phone or extension
			// is not DBNull; the others stay detached.
			foreach(var row in _rowsToAdd)
			{
				row.contact_KEY = contactKey;
				if (row[ContactPhoneEntity.Phone] != DBNull.Value || row[ContactPhoneEntity.Extension] != DBNull.Value)
					_dataSet.Contact_Phone.AddContact_PhoneRow(row);
			}

			// Runs after the queued phones are added, for the same reason as the address step.
			PopulatePhonePositionAndPrimary();

			// Removes the contact_status_KEY and contact_id columns from the Contact table before
			// the update. ClientID, which reads contact_id, was already read above for the new
			// client row.
			_dataSet.Contact.Columns.Remove(_dataSet.Contact.contact_status_KEYColumn);
			_dataSet.Contact.Columns.Remove(_dataSet.Contact.contact_idColumn);


			// Data-sharing client ids are collected from the DataSet before the update and handed
			// to the export after it.
			var clients = ClientSetupFacade.GetDatasharingClientIds(_dataSet);
			// Writes every pending row in the DataSet through the data service. Failures are
			// detected through HasErrors below.
			_dataService.Update(_dataSet);
			ContactEntity.Instance.FillSchema(_dataSet,false);
			if (!_dataSet.HasErrors)
			{
				// The export runs on the main thread through the given ISynchronizeInvoke, and
				// only when the update left no row errors.
				mainThreadInvoker.Invoke(new DataSharingExportClientsMethodInvoker(ClientSetupFacade.DatasharingExportClients), new object[] { _dataSet, clients });
			}

			// Row errors, joined in the data service's language, are logged and also returned. A
			// null return means the commit succeeded.
			if (_dataSet.HasErrors)
			{
				Logger.Warning("Could not PracticeContact.Commit(): " + DataSetTools.GetConcatenatedErrors(_dataSet, _dataService.LanguageProvider.Language));
				return new ContactSynchronizationApplyChangeError(ApplyChangeErrorType.CouldNotCommitChangeToPracticeContact, DataSetTools.GetConcatenatedErrors(_dataSet, _dataService.LanguageProvider.Language));
			}
			return null;
		}

		/// <summary>The row in the DataSet backing this object.</summary>
		public ContactExportDataSet.ContactRow ContactRow
		{
			get { return _contactRow; }
			set { _contactRow = value; }
		}
		#endregion

		/// <summary>
		/// Returns empty for a null row or a null value. Any other non-string value is converted
		/// with the current culture, so DBNull becomes an empty string and a guid becomes its text
		/// form.
		/// </summary>
		private static string GetFieldOrEmptyString(DataRow row, string stringFieldName)
		{
			if (row == null || row[stringFieldName] == null)
				return string.Empty;

			return row[stringFieldName] as string ?? Convert.ToString(row[stringFieldName], Formatter.CurrentCulture);
		}

		#region contact selection
		/// <summary>Is this contact selected in the UI?</summary>
		public bool Selected
		{
			set { _selected = value; }
			get { return _selected; }
		}
		#endregion

		#region IContact Members
		/// <summary/>
		public string ClientID
		{
			get
			{
				return _contactRow.contact_id;
			}
			set
			{
				// Values longer than the column are cut to its maximum length, as the other string
				// setters here also do.
				_contactRow.contact_id = ContactUtilities.Left(value, ClientIdColumnDescriptor.MaxLength);
			}
		}

		public int ContactType
		{
			// Read and written through the typed column, as a plain int.
			get { return ContactRow.contact_type_KEY; }
			set { ContactRow.contact_type_KEY = value; }
		}

		/// <summary/>
		public string Title
		{
			get { return GetFieldOrEmptyString(ContactRow, "title"); }
			set { ContactRow["title"] = ContactUtilities.Left(value, TitleColumnDescriptor.MaxLength); }
		}

		public string Company
		{
			get { return GetFieldOrEmptyString(ContactRow, "company"); }
			set { ContactRow["company"] = ContactUtilities.Left(value, CompanyColumnDescriptor.MaxLength); }
		}

		public string WebPage
		{
			// The url is read as stored and reformatted for the Outlook web page field. The setter
			// stores it truncated, without reformatting.
			get { return ContactSynchronizationFormatter.ToOutlookWebPageField(GetFieldOrEmptyString(ContactRow, "url")); }
			set { ContactRow["url"] = ContactUtilities.Left(value, UrlColumnDescriptor.MaxLength); }
		}

		public string FileAs
		{
			get { return GetFieldOrEmptyString(ContactRow, "file_as"); }
			set { ContactRow["file_as"] = ContactUtilities.Left(value, FileAsColumnDescriptor.MaxLength); }
		}

		public string UniqueIdentifier
		{
			get { return GetFieldOrEmptyString(ContactRow, "contact_guid"); }
			// The guid text is stored as given, with no truncation.
			set { ContactRow["contact_guid"] = value; }
		}

		/// <summary>
		/// Get a null row if did not exist in the
		/// <see cref="ContactRow"/>.
		/// Otherwise get a row that is in the DataSet or not yet in DataSet
		/// and turn into a "new" row in the DataSet by adding
		/// it to the DataSet.
		/// </summary>
		public ContactExportDataSet.Contact_AddressRow BusinessAddressRow
		{
			// Returns the cached row if there is one. Otherwise it finds this contact's Business
			// address row or creates a detached one, and the out parameter caches it, so later
			// reads return the same object.
			get
			{
				if (_businessAddressRow != null) return _businessAddressRow;
				return ResolveAddressRow(ContactAddressType.Business, out _businessAddressRow);
			}
		}

		public string BusinessAddressLine1
		{
			// Reads the address lines joined by CRLF. The setter splits the value back across the
			// line columns.
			get { return CompactAddress(BusinessAddressRow); }
			set { SetAddressLine(BusinessAddressRow, value); }
		}

		public string BusinessCity
		{
			get { return GetFieldOrEmptyString(BusinessAddressRow,ContactAddressEntity.City); }
			// City, state, postal code and country read their single column, and give an empty
			// string when the column is DBNull.
			set { SetCity(BusinessAddressRow, value); }
		}

		public string BusinessState
		{
			get { return GetFieldOrEmptyString(BusinessAddressRow, ContactAddressEntity.StateAbbreviation); }
			set { SetState(BusinessAddressRow, value); }
		}

		public string BusinessPostalCode
		{
			get { return GetFieldOrEmptyString(BusinessAddressRow, ContactAddressEntity.PostalCode); }
			set { SetPostalCode(BusinessAddressRow, value); }
		}

		public string BusinessCountry
		{
			get { return GetFieldOrEmptyString(BusinessAddressRow, ContactAddressEntity.Country); }
			set { SetCountry(BusinessAddressRow, value); }
		}

		private ContactExportDataSet.Contact_AddressRow HomeAddressRow
		{
			get
			{
				// Same caching lookup as BusinessAddressRow, for the Home type.
				if (_homeAddressRow != null) return _homeAddressRow;
				return ResolveAddressRow(ContactAddressType.Home, out _homeAddressRow);
			}
		}

		/// <returns>"line 1" + "\r\n" + "line 2" + "\r\n" + "line 3" in this order,
		/// with any nonexistant lines ommitted.</returns>
		private static string CompactAddress(ContactExportDataSet.Contact_AddressRow addressRow)
		{
			// A null row yields an empty string.
			if (addressRow == null)
				return string.Empty;
			// For example, address_1 "1 Main St", an empty address_2 and address_3 "Suite 4" give
			// "1 Main St\r\nSuite 4" under the checked brand, and just "1 Main St" under any other
			// brand.
			string returnValue = GetFieldOrEmptyString(addressRow, ContactAddressEntity.Address1);
			if (GetFieldOrEmptyString(addressRow, ContactAddressEntity.Address2).Length > 0)
				returnValue += "\r\n" + GetFieldOrEmptyString(addressRow, ContactAddressEntity.Address2);
			// The third line is shown only for one brand id, matching SetAddressLine, which writes
			// address_3 only for that brand.
			if (BrandManager.BrandId == "DPM" && GetFieldOrEmptyString(addressRow, ContactAddressEntity.Address3).Length > 0)
				returnValue += "\r\n" + GetFieldOrEmptyString(addressRow, ContactAddressEntity.Address3);
			return returnValue;
		}

		public string HomeAddressLine1
		{
			get { return CompactAddress(HomeAddressRow); }
			set { SetAddressLine(HomeAddressRow, value); }
		}

		public string HomeCity
		{
			get { return GetFieldOrEmptyString(HomeAddressRow, ContactAddressEntity.City); }
			set { SetCity(HomeAddressRow, value); }
		}

		public string HomeState
		{
			get { return GetFieldOrEmptyString(HomeAddressRow, ContactAddressEntity.StateAbbreviation); }
			set { SetState(HomeAddressRow, value); }
		}

		public string HomePostalCode
		{
			get { return GetFieldOrEmptyString(HomeAddressRow, ContactAddressEntity.PostalCode); }
			set { SetPostalCode(HomeAddressRow, value); }
		}

		public string HomeCountry
		{
			get { return GetFieldOrEmptyString(HomeAddressRow, ContactAddressEntity.Country); }
			set { SetCountry(HomeAddressRow, value); }
		}

		public ContactExportDataSet.Contact_AddressRow OtherAddressRow
		{
			get
			{
				// Same caching lookup as BusinessAddressRow, for the Other type.
				if (_otherAddressRow != null) return _otherAddressRow;
				return ResolveAddressRow(ContactAddressType.Other, out _otherAddressRow);
			}
		}

		public string OtherAddressLine1
		{
			get { return CompactAddress(OtherAddressRow); }
			set { SetAddressLine(OtherAddressRow, value); }
		}

		public string OtherCity
		{
			get { return GetFieldOrEmptyString(OtherAddressRow, ContactAddressEntity.City); }
			set { SetCity(OtherAddressRow, value); }
		}

		public string OtherState
		{
			get { return GetFieldOrEmptyString(OtherAddressRow, ContactAddressEntity.StateAbbreviation); }
			set { SetState(OtherAddressRow, value); }
		}

		public string OtherPostalCode
		{
			get { return GetFieldOrEmptyString(OtherAddressRow, ContactAddressEntity.PostalCode); }
			set { SetPostalCode(OtherAddressRow, value); }
		}

		public string OtherCountry
		{
			get { return GetFieldOrEmptyString(OtherAddressRow, ContactAddressEntity.Country); }
			set { SetCountry(OtherAddressRow, value); }
		}

		public ContactExportDataSet.Contact_AddressRow PrimaryAddressRow
		{
			get
			{
				// Maps the contact's primary address type to the matching address property, which
				// may create and cache a new detached row. Any other type returns null, and the
				// Primary address getters then return empty strings.
				switch ((ContactAddressType)_contactRow.primary__contact_address_type_KEY)
				{
					case ContactAddressType.Home: return HomeAddressRow;
					case ContactAddressType.Business: return BusinessAddressRow;
					case ContactAddressType.Other: return OtherAddressRow;
				}
				return null;
			}
		}

		/// <summary>
		/// Looks up the contact's address row of the given type. When there is none, it creates a
		/// detached row with that type set. The row is both assigned to the out field and returned,
		/// and that is how the properties cache it.
		/// </summary>
		private ContactExportDataSet.Contact_AddressRow ResolveAddressRow(ContactAddressType addressType, out ContactExportDataSet.Contact_AddressRow row)
		{
			#region See if there is an existing row.
			row = FindAddressRow(addressType);
			#endregion

			#region Create new row.
			if (row == null)
			{
				// NewContact_AddressRow does not add the row to the table. Commit attaches it only
				// if address_1 is set.
				row = _dataSet.Contact_Address.NewContact_AddressRow();
				row.contact_address_type_KEY = (int)addressType;
			}
			#endregion

			return row;
		}

		/// <summary>
		/// Scans the address rows related to this contact in the table and returns the first one of
		/// the type, or null. Detached rows are never seen here.
		/// </summary>
		private ContactExportDataSet.Contact_AddressRow FindAddressRow(ContactAddressType addressType)
		{
			foreach (ContactExportDataSet.Contact_AddressRow addressRow in _contactRow.GetContact_AddressRows())
			{
				if (addressRow.contact_address_type_KEY == (int)addressType)
				{
					return addressRow;
				}
			}
			return null;
		}

		/// <summary>Sets <see cref="ContactExportDataSet.Contact_PhoneRow.phone"/> and
		/// <see cref="ContactExportDataSet.Contact_PhoneRow.extension"/>.</summary>
		/// <remarks>Creates a new row as necessary.</remarks>
		private void SetTelephoneNumber(ContactPhoneType type, string value)
		{
			string phone;
			string extension;
			// The formatter splits the incoming text into separate phone and extension parts.
			ContactSynchronizationFormatter.ToPracticeTelephoneFields(value, out phone, out extension);
			// The lookup searches this contact's phone rows and its queued rows by type. A newly
			// created row is queued in _rowsToAdd rather than added to the table.
			var rows = new List<ContactExportDataSet.Contact_PhoneRow>(_contactRow.GetContact_PhoneRows());
			rows.AddRange(_rowsToAdd);
			rows = rows.FindAll(r => r.contact_phone_type_KEY == (int)type);
			ContactExportDataSet.Contact_PhoneRow row;
			// With no row of the type, a detached row is created and queued in _rowsToAdd. A
			// second call for the same type then finds that queued row and updates it instead of
			// queuing another.
			if(rows.Count == 0)
			{
				row = _dataSet.Contact_Phone.NewContact_PhoneRow();
				row.contact_phone_type_KEY = (int)type;
				_rowsToAdd.Add(row);
			}
			else
			{
				// When several rows match, only the first is updated.
				row = rows[0];
			}
			if (row != null)
			{
				row.phone = ContactUtilities.Left(phone, PhoneColumnDescriptor.MaxLength);
				row.extension = ContactUtilities.Left(extension, ExtensionColumnDescriptor.MaxLength);
			}
		}

		/// <summary>
		/// Empty input clears all three line columns. Otherwise the value is split on
		/// Environment.NewLine with empty entries dropped, and the parts go to address_1, address_2
		/// and, for one brand id only, address_3. Extra lines are ignored, and columns beyond the
		/// part count keep their old values. For example, "A\r\n\r\nB" gives address_1 "A" and
		/// address_2 "B".
		/// </summary>
		private static void SetAddressLine(ContactExportDataSet.Contact_AddressRow addressRow, string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				addressRow.address_1 = string.Empty;
				addressRow.address_2 = string.Empty;
				addressRow.address_3 = string.Empty;
				return;
			}
			string[] splitted = value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			if (splitted.Length >= 1)
				addressRow.address_1 = ContactUtilities.Left(splitted[0], Address1ColumnDescriptor.MaxLength);
			if (splitted.Length >= 2)
				addressRow.address_2 = ContactUtilities.Left(splitted[1], Address2ColumnDescriptor.MaxLength);
			// For other brands, a third line is dropped and address_3 is left unchanged.
			if (BrandManager.BrandId == "DPM" && splitted.Length >= 3)
				addressRow.address_3 = ContactUtilities.Left(splitted[2], Address3ColumnDescriptor.MaxLength);
		}

		private static void SetCity(ContactExportDataSet.Contact_AddressRow addressRow, string value)
		{
			// City, country, postal code and state setters each cut the value to that column's
			// maximum length. A null row would throw here, but the address properties always pass
			// a resolved row.
			addressRow.city = ContactUtilities.Left(value, CityColumnDescriptor.MaxLength);
		}

		private static void SetCountry(ContactExportDataSet.Contact_AddressRow addressRow, string value)
		{
			addressRow.country = ContactUtilities.Left(value, CountryColumnDescriptor.MaxLength);
		}

		private static void SetPostalCode(ContactExportDataSet.Contact_AddressRow addressRow, string value)
		{
			addressRow.postal_code = ContactUtilities.Left(value, PostalCodeColumnDescriptor.MaxLength);
		}

		private static void SetState(ContactExportDataSet.Contact_AddressRow addressRow, string value)
		{
			addressRow.state_abbreviation = ContactUtilities.Left(value, StateAbbreviationColumnDescriptor.MaxLength);
		}

		private static void SetEmailAddress(ContactExportDataSet.Contact_EmailRow emailRow, string value)
		{
			// Email and display-as values are cut to their column lengths in the same way.
			emailRow.email = ContactUtilities.Left(value, EmailColumnDescriptor.MaxLength);
		}

		private static void SetEmailAddressDisplayAs(ContactExportDataSet.Contact_EmailRow emailRow, string value)
		{
			emailRow.display_as = ContactUtilities.Left(value, DisplayAsColumnDescriptor.MaxLength);
		}

		/// <summary>
		/// Returns the first phone row of the type, formatted for Outlook. It returns empty when no
		/// such row exists or when the formatter reports that no number was found.
		/// </summary>
		private string GetTelephoneNumber(IEnumerable<ContactExportDataSet.Contact_PhoneRow> phoneRows, ContactPhoneType phoneType)
		{
			ContactExportDataSet.Contact_PhoneRow row = null;
			foreach (ContactExportDataSet.Contact_PhoneRow phoneRow in phoneRows)
			{
				if (phoneRow.contact_phone_type_KEY == (int)phoneType)
				{
					row = phoneRow;
					break;
				}
			}
			#region No phone type.
			if (row == null)
			{
				return string.Empty;
			}
			#endregion

			string outlookField;
			var phoneNumberFound = ContactSynchronizationFormatter.ToOutlookTelephoneField(_outlookManager, row.phone, row.extension, out outlookField);
			return phoneNumberFound ? outlookField : string.Empty;
		}

		public string BusinessTelephoneNumber
		{
			// The getters read only rows already related in the table. A number that was set but
			// not yet committed sits in _rowsToAdd and reads back as empty.
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Business); }
			set { SetTelephoneNumber(ContactPhoneType.Business, value); }
		}

		public string FaxNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Fax); }
			set { SetTelephoneNumber(ContactPhoneType.Fax, value); }
		}

		public string CarTelephoneNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Car); }
			set { SetTelephoneNumber(ContactPhoneType.Car, value); }
		}

		public string HomeTelephoneNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Home); }
			set { SetTelephoneNumber(ContactPhoneType.Home, value); }
		}

		public string MobileTelephoneNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Mobile); }
			set { SetTelephoneNumber(ContactPhoneType.Mobile, value); }
		}

		public string PagerNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Pager); }
			set { SetTelephoneNumber(ContactPhoneType.Pager, value); }
		}

		public string OtherTelephoneNumber
		{
			get { return GetTelephoneNumber(ContactRow.GetContact_PhoneRows(), ContactPhoneType.Other); }
			set { SetTelephoneNumber(ContactPhoneType.Other, value); }
		}

		public string PrimaryTelephoneNumber
		{
			get
			{
				// Unlike the typed phone properties, the primary number is built from the raw
				// columns, without the Outlook formatter.
				return GetFieldOrEmptyString(ContactRow.GetContact_PhoneRows(),
					(ContactPhoneType)ContactRow.primary__contact_phone_type_KEY);
			}
		}

		/// <summary>
		/// Returns the first row of the type as the phone alone, or as phone + " x" + extension
		/// when an extension exists. For example, phone "555-0100" with extension "12" gives
		/// "555-0100 x12". No matching row gives an empty string.
		/// </summary>
		private static string GetFieldOrEmptyString(IEnumerable<ContactExportDataSet.Contact_PhoneRow> phoneRows, ContactPhoneType phoneType)
		{
			foreach (ContactExportDataSet.Contact_PhoneRow phoneRow in phoneRows)
			{
				if (phoneRow.contact_phone_type_KEY == (int)phoneType)
				{
					return (GetFieldOrEmptyString(phoneRow, ContactPhoneEntity.Extension).Length == 0)
							? GetFieldOrEmptyString(phoneRow, ContactPhoneEntity.Phone)
							: GetFieldOrEmptyString(phoneRow, ContactPhoneEntity.Phone) + " x" + GetFieldOrEmptyString(phoneRow, ContactPhoneEntity.Extension);
				}
			}
			return string.Empty;
		}

		private string GetEmailAddress(ContactEmailType contactEmailType)
		{
			DataRow[] emailRows = ContactRow.GetContact_EmailRows();
			foreach (DataRow emailRow in emailRows)
			{
				// Equals on the boxed column value matches only when the column holds an int equal
				// to the type code. The first match's email is returned; with no match the result
				// is empty.
				if (emailRow[ContactEmailEntity.ContactEmailTypeKey].Equals((int)contactEmailType))
				{
					return GetFieldOrEmptyString(emailRow, ContactEmailEntity.Email);
				}
			}
			return string.Empty;
		}

		private string GetEmailAddressDisplayAs(ContactEmailType contactEmailType)
		{
			DataRow[] emailRows = ContactRow.GetContact_EmailRows();
			foreach (DataRow emailRow in emailRows)
			{
				// Same first-match search as GetEmailAddress, but it returns the display_as
				// column.
				if (emailRow[ContactEmailEntity.ContactEmailTypeKey].Equals((int)contactEmailType))
				{
					return GetFieldOrEmptyString(emailRow, ContactEmailEntity.DisplayAs);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Works like ResolveAddressRow: it finds the contact's email row of the type or creates a
		/// detached one, assigns it to the out field and returns it.
		/// </summary>
		private ContactExportDataSet.Contact_EmailRow ResolveEmailRow(ContactEmailType emailType, out ContactExportDataSet.Contact_EmailRow row)
		{
			#region See if there is an existing row.
			row = FindEmailRow(emailType);
			#endregion

			#region Create new row.
			if (row == null)
			{
				row = _dataSet.Contact_Email.NewContact_EmailRow();
				row.contact_email_type_KEY = (int)emailType;
			}
			#endregion

			return row;
		}

		private ContactExportDataSet.Contact_EmailRow FindEmailRow(ContactEmailType emailType)
		{
			// Only email rows already in the table and related to this contact are searched.
			foreach (ContactExportDataSet.Contact_EmailRow emailRow in _contactRow.GetContact_EmailRows())
			{
				if (emailRow.contact_email_type_KEY == (int)emailType)
				{
					return emailRow;
				}
			}
			return null;
		}

		public string PrimaryEmailAddress
		{
			// Reads the email row whose type equals the contact's primary email type. Setting this
			// property always throws.
			get { return GetEmailAddress((ContactEmailType)_contactRow.primary__contact_email_type_KEY); }
			set { throw new NotSupportedException("Implement this for Outlook Wins synchronization."); }
		}

		public string EmailAddress
		{
			get { return GetEmailAddress(ContactEmailType.Email); }
			// Unlike the display-name setters, this one does not reuse the cached field. While no
			// row of the type is in the table, each set creates a fresh detached row and replaces
			// the cached one.
			set { SetEmailAddress(ResolveEmailRow(ContactEmailType.Email, out _email1Row), value); }
		}

		public string Email2Address
		{
			get { return GetEmailAddress(ContactEmailType.Email2); }
			set { SetEmailAddress(ResolveEmailRow(ContactEmailType.Email2, out _email2Row), value); }
		}

		public string Email3Address
		{
			get { return GetEmailAddress(ContactEmailType.Email3); }
			set { SetEmailAddress(ResolveEmailRow(ContactEmailType.Email3, out _email3Row), value); }
		}

		public string Email1DisplayName
		{
			get { return GetEmailAddressDisplayAs(ContactEmailType.Email); }
			set
			{
				// Reuses the cached row when present; otherwise it resolves one and caches it.
				if (_email1Row == null)
					ResolveEmailRow(ContactEmailType.Email, out _email1Row);
				if (_email1Row == null) return;
				SetEmailAddressDisplayAs(_email1Row, value);
			}
		}

		public string Email2DisplayName
		{
			get { return GetEmailAddressDisplayAs(ContactEmailType.Email2); }
			set
			{
				if (_email2Row == null)
					ResolveEmailRow(ContactEmailType.Email2, out _email2Row);
				if (_email2Row == null) return;
				SetEmailAddressDisplayAs(_email2Row, value);
			}
		}

		public string Email3DisplayName
		{
			get { return GetEmailAddressDisplayAs(ContactEmailType.Email3); }
			set
			{
				if (_email3Row == null)
					ResolveEmailRow(ContactEmailType.Email3, out _email3Row);
				if (_email3Row == null) return;
				SetEmailAddressDisplayAs(_email3Row, value);
			}
		}

		/// <summary>
		/// No resources are held, so nothing is released.
		/// </summary>
		public void Dispose()
		{
			//empty but required
		}

		public DateTime LastModificationTime
		{
			get
			{
				// Queries the last-update view for this contact's update_date_utc and converts it
				// to local time. When the query returns null, the result is DateTime.MinValue.
				Expression expression = new PhysicalTableReference("Contact_Last_Update_Date_View")
					.Restrict(Fields.ContactKey == _contactRow.contact_KEY);
				DateTime time = DateTime.MinValue;
				object queryReturnValue = _dataService.QueryScalar(expression.DropAllBut(new FieldReference("update_date_utc")));
				if(queryReturnValue != null)
				{
					return ((DateTime)queryReturnValue).ToLocalTime();
				}
				return time;
			}
		}

		private string GetGalsaVelscripton()
		{
			// Chooses the client description in order: the built name if it is not empty, then
			// FileAs, then Company, and finally a generated client id.
			if (!string.IsNullOrEmpty(Name)) return Name;
			if (!string.IsNullOrEmpty(FileAs)) return FileAs;
			if (!string.IsNullOrEmpty(Company)) return Company;
			return ContactSynchronizationChange.GenerateClientID();
		}

		#endregion

		/// <summary>
		/// Name built from the name fields. Reading this will adjust the "NAME" of the
		/// <see cref="ContactRow"/>.
		/// </summary>
		public string Name
		{
			get
			{
				// Each read rejoins the name fields and stores them first, so the returned value
				// is the truncated column value and includes every name edit made so far.
				MigrateNameFieldsToContactDataRow();
				return _contactRow.name;
			}
		}

		public string FirstName
		{
			get
			{
				// Each name property initializes the fields on first use. Setting one part
				// therefore keeps the other parts as parsed from the stored name.
				InitializeNameFields();
				return _firstName;
			}
			set
			{
				InitializeNameFields();
				_firstName = value;
			}
		}

		public string MiddleName
		{
			get
			{
				InitializeNameFields();
				return _middleName;
			}
			set
			{
				InitializeNameFields();
				_middleName = value;
			}
		}

		public string LastName
		{
			get
			{
				InitializeNameFields();
				return _lastName;
			}
			set
			{
				InitializeNameFields();
				_lastName = value;
			}
		}

		public string Suffix
		{
			get
			{
				InitializeNameFields();
				return _suffix;
			}
			set
			{
				InitializeNameFields();
				_suffix = value;
			}
		}

		public string Salutation
		{
			get
			{
				InitializeNameFields();
				return _salutation;
			}
			set
			{
				InitializeNameFields();
				_salutation = value;
			}
		}

		public string PrimaryAddressLine1
		{
			// The primary address members follow the primary address type. PrimaryAddressLine1
			// returns the CRLF-joined lines, while PrimaryAddressLine2 returns the address_2
			// column alone.
			get { return CompactAddress(PrimaryAddressRow); }
		}

		public string PrimaryAddressLine2
		{
			get { return GetFieldOrEmptyString(PrimaryAddressRow, ContactAddressEntity.Address2); }
		}

		public string PrimaryCity
		{
			get { return GetFieldOrEmptyString(PrimaryAddressRow, ContactAddressEntity.City); }
		}

		public string PrimaryState
		{
			get { return GetFieldOrEmptyString(PrimaryAddressRow, ContactAddressEntity.StateAbbreviation); }
		}

		public string PrimaryPostalCode
		{
			get { return GetFieldOrEmptyString(PrimaryAddressRow, ContactAddressEntity.PostalCode); }
		}

		public string PrimaryCountry
		{
			get { return GetFieldOrEmptyString(PrimaryAddressRow, ContactAddressEntity.Country); }
		}

		public static string PropertyNameToDisplayName([NotNull] string propertyName)
		{
			// Maps a property name, compared case-insensitively, to its display label. Checks run
			// top to bottom and the first match wins.
			if ("FileAs".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_File_As;

			// Client id and contact type labels are filled in with the singular glossary terms,
			// and state and postal-code labels with brand strings.
			if ("ClientID".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Client_ID, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);

			if ("ContactType".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Contact_Type, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Caller).Singular);

			if ("Title".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Title;

			if ("Company".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Company;

			if ("FileAs".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_File_As;

			if ("UniqueIdentifier".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Unique_Identifier;

			if ("BusinessAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Business_Address_Line_1;

			if ("BusinessCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Business_City;

			if ("BusinessState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Business_State, BrandManager.GetString("State",Formatter.CurrentUICulture));

			if ("BusinessPostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Business_Postal_Code, BrandManager.GetString("Zip_Code",Formatter.CurrentUICulture));

			if ("BusinessCountry".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Business_Country;

			if ("HomeAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Home_Address;

			if ("HomeCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Home_City;

			if ("HomeState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Home_State, BrandManager.GetString("State", Formatter.CurrentUICulture));

			if ("HomePostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Home_Postal_Code, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));

			if ("HomeCountry".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Home_Country;

			if ("OtherAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Other_Address_Line;

			if ("OtherCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Other_City;

			if ("OtherState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Other_State, BrandManager.GetString("State", Formatter.CurrentUICulture));

			if ("OtherPostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return StringFormatter.Format(SetupStrings.ContactSync_PracticeContact_Other_Postal_Code, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture));

			if ("OtherCountry".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Other_Country;

			if ("BusinessTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Business_Telephone_Number;

			if ("FaxNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Fax_Number;

			if ("CarTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Car_Telephone_Number;

			if ("HomeTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Home_Telephone_Number;

			if ("MobileTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Mobile_Telephone_Number;

			if ("PagerNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Pager_Number;

			if ("OtherTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Other_Telephone_Number;

			if ("PrimaryEmailAddress".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_dPracticeContact_Primary_E_mail_Address;

			if ("EmailAddress".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_E_mail_Address;

			if ("Email2Address".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_E_mail_2_Address;

			if ("Email3Address".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_E_mail_3_Address;

			if ("Email1DisplayName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_E_mail_Address_1_Display_As;

			if ("Email2DisplayName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.PracticeContact_E_mail_Address_2_Display_As;

			if ("Email3DisplayName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.PracticeContact_E_mail_Address_3_Display_As;

			if ("Name".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.PracticeContact_Name;

			if ("FirstName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_First_Name;

			if ("MiddleName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Middle_Name;

			if ("LastName".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Last_Name;

			if ("Suffix".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Suffix;

			if ("Salutation".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Salutation;

			if ("WebPage".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_Web_Site;

			if ("CarTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_Car_Telephone_Number;
			if ("PrimaryTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_PrimaryPhone;
			if ("PrimaryAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_PrimaryAddress;
			if ("PrimaryCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return SetupStrings.ContactSync_PracticeContact_City;
			if ("PrimaryState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return BrandManager.GetString("State",Formatter.CurrentUICulture);
			if ("PrimaryPostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
				return BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture);

			// A name without a label is returned unchanged.
			return propertyName;
		}

		#region Delegates

		/// <summary>
		/// Exports the given clients of the data set to data sharing.
		/// </summary>
		/// <param name="dataSet"></param>
		/// <param name="clientIDs"></param>
		private delegate void DataSharingExportClientsMethodInvoker(DataSet dataSet, ArrayList clientIDs);
		#endregion

	}
}
