/*
 * Describes the Contact table to the data layer: one column-name constant per column for indexing
 * rows, a matching descriptor for the column list, the relations to its lookup tables, and the
 * child tables that hang off a contact. A single shared instance serves all callers, because the
 * constructor is private. AddDefaultContactRow builds a new contact row in a fixed order: it loads
 * the schema, creates the row, sets the type and an optional FileAs, allocates the key, applies
 * DefaultValues and then adds the row. GetHistory collects the contact's own history first and
 * then the history of each child table, restricted to the same contacts.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;


namespace TelveTro.PracticeSchema
{
	[CLSCompliant(false)]
	public class ContactEntity : EntityBase
	{
		/// <summary>
		/// Created by the static initializer. Instance returns this object unchanged, so every
		/// caller shares it, along with its lazily built descriptor cache.
		/// </summary>
		private static readonly ContactEntity instance = new ContactEntity();

		public const string _TableName = "Contact";

		#region Column Constants

		/// <summary>
		/// Primary key of the Contact table.
		/// </summary>
		public const string ContactKey = "contact_KEY";
		/// <summary>
		/// Most columns come as a pair: a string constant used to index DataRow objects, and a
		/// descriptor built from that constant for ColumnDescriptors. These descriptors use the
		/// overload that takes two booleans after the default value.
		/// </summary>
		public static readonly DataColumnDescriptor ContactKeyColumnDescriptor = new DataColumnDescriptor(ContactKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		/// <summary>
		/// Staff represented by the update__staff_KEY column. Links to primary key of the Staff table.
		/// </summary>
		public const string UpdateStaffKey = "update__staff_KEY";
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor(UpdateStaffKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		/// <summary>
		/// Greenwich mean time representation of the last time this row was updated.
		/// </summary>
		public const string UpdateDateUtc = "update_date_utc";
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor(UpdateDateUtc, SqlDbType.DateTime, 23, 3, DBNull.Value, true, true);
		/// <summary>
		/// Contact's name, in a form appropriate for correspondence and for other applications where a 
		/// simple free-form name is required.
		/// </summary>
		public const string Name = "name";
		public static readonly DataColumnDescriptor NameColumnDescriptor = new DataColumnDescriptor(Name, SqlDbType.NVarChar, 250, 0, "", false, true);
		/// <summary>
		/// For contacts that represent a particular person, the name of the company or organization for 
		/// which the person works.
		/// </summary>
		public const string Company = "company";
		public static readonly DataColumnDescriptor CompanyColumnDescriptor = new DataColumnDescriptor(Company, SqlDbType.NVarChar, 250, 0, "", false, true);
		/// <summary>
		/// The contact's job title. 
		/// </summary>
		public const string Title = "title";
		public static readonly DataColumnDescriptor TitleColumnDescriptor = new DataColumnDescriptor(Title, SqlDbType.NVarChar, 250, 0, "", false, true);
		public const string Salutation = "salutation";
		public static readonly DataColumnDescriptor SalutationColumnDescriptor = new DataColumnDescriptor(Salutation, SqlDbType.NVarChar, 40, 0, "", false, true);
		/// <summary>
		/// The Web site address for the contact (if any).
		/// </summary>
		public const string Url = "url";
		public static readonly DataColumnDescriptor UrlColumnDescriptor = new DataColumnDescriptor(Url, SqlDbType.NVarChar, 2048, 0, "", false, true);
		public const string PhonePosition = "phone_position";
		public static readonly DataColumnDescriptor PhonePositionColumnDescriptor = new DataColumnDescriptor(PhonePosition, SqlDbType.NVarChar, 14, 0, "", false, true);
		public const string AddressPosition = "address_position";
		public static readonly DataColumnDescriptor AddressPositionColumnDescriptor = new DataColumnDescriptor(AddressPosition, SqlDbType.NVarChar, 4, 0, "", false, true);
		public const string EmailPosition = "email_position";
		public static readonly DataColumnDescriptor EmailPositionColumnDescriptor = new DataColumnDescriptor(EmailPosition, SqlDbType.NVarChar, 6, 0, "", false, true);
		/// <summary>
		/// The contact_phone_type value of the telephone number to display as the primary telephone 
		/// number.
		/// </summary>
		public const string PrimaryContactPhoneTypeKey = "primary__contact_phone_type_KEY";
		public static readonly DataColumnDescriptor PrimaryContactPhoneTypeKeyColumnDescriptor = new DataColumnDescriptor(PrimaryContactPhoneTypeKey, SqlDbType.Int, 10, 0, 1, false, true);
		/// <summary>
		/// The contact_address_type value of the address to display as the primary address.
		/// </summary>
		public const string PrimaryContactAddressTypeKey = "primary__contact_address_type_KEY";
		public static readonly DataColumnDescriptor PrimaryContactAddressTypeKeyColumnDescriptor = new DataColumnDescriptor(PrimaryContactAddressTypeKey, SqlDbType.Int, 10, 0, 1, false, true);
		/// <summary>
		/// The contact_address_type value identifying the address to use for mailings to the contact.
		/// </summary>
		public const string MailingContactAddressTypeKey = "mailing__contact_address_type_KEY";
		public static readonly DataColumnDescriptor MailingContactAddressTypeKeyColumnDescriptor = new DataColumnDescriptor(MailingContactAddressTypeKey, SqlDbType.Int, 10, 0, 1, false, true);
		/// <summary>
		/// Contact Type Key. 
		/// </summary>
		public const string ContactTypeKey = "contact_type_KEY";
		public static readonly DataColumnDescriptor ContactTypeKeyColumnDescriptor = new DataColumnDescriptor(ContactTypeKey, SqlDbType.Int, 10, 0, 1, false, true);
		public const string ContactTypeDescription = "contact_type__description";
		public static readonly DataColumnDescriptor ContactTypeDescriptionColumnDescriptor = new DataColumnDescriptor(ContactTypeDescription, SqlDbType.NVarChar, 30, 0, "", true, false);
		/// <summary>
		/// Contact's name, adjusted for sort order (e.g. surname first).
		/// </summary>
		public const string FileAs = "file_as";
		public static readonly DataColumnDescriptor FileAsColumnDescriptor = new DataColumnDescriptor(FileAs, SqlDbType.NVarChar, 250, 0, "", false, true);
		public const string ContactId = "contact_id";
		public static readonly DataColumnDescriptor ContactIdColumnDescriptor = new DataColumnDescriptor(ContactId, SqlDbType.NVarChar, 11, 0, "", false, false);
		public const string Description = "description";
		public static readonly DataColumnDescriptor DescriptionColumnDescriptor = new DataColumnDescriptor(Description, SqlDbType.NVarChar, 50, 0, "", false, false);
		/// <summary>
		/// Contact's current status (Active, Inactive).
		/// </summary>
		public const string ContactStatusKey = "contact_status_KEY";
		public static readonly DataColumnDescriptor ContactStatusKeyColumnDescriptor = new DataColumnDescriptor(ContactStatusKey, SqlDbType.Int, 10, 0, 1, false, false);
		public const string ContactGuid = "contact_guid";
		public static readonly DataColumnDescriptor ContactGuidColumnDescriptor = new DataColumnDescriptor(ContactGuid, SqlDbType.UniqueIdentifier, 0, 0, DBNull.Value, true, true);
		/// <summary>
		/// The contact_email_type of the email address to display as the primary email address.  
		/// </summary>
		public const string PrimaryContactEmailTypeKey = "primary__contact_email_type_KEY";
		public static readonly DataColumnDescriptor PrimaryContactEmailTypeKeyColumnDescriptor = new DataColumnDescriptor(PrimaryContactEmailTypeKey, SqlDbType.Int, 10, 0, 1, false, true);
		public const string PortalUserKey = "portal_user_KEY";
		public static readonly DataColumnDescriptor PortalUserKeyColumnDescriptor = new DataColumnDescriptor(PortalUserEntity.PortalUserKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		/// <summary>
		/// These three descriptors and the ones after them have no string constant. They use the
		/// options overload, marking the column ReadOnly and AllowNullAlways.
		/// </summary>
		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.AllowNullAlways);
		public static readonly DataColumnDescriptor StaffOfficeKey = new DataColumnDescriptor("staff__office_KEY", SqlDbType.Int, 10, 0, DBNull.Value, DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.AllowNullAlways);
		public static readonly DataColumnDescriptor ClientOfficeKey = new DataColumnDescriptor("client__office_KEY", SqlDbType.Int, 10, 0, DBNull.Value, DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.AllowNullAlways);
		/// <summary>
		/// The default value is read once, when the type is initialized: it is the Name of the
		/// first entry in BrandManager.SupportedLanguages. If that sequence is empty, First throws
		/// and the type fails to initialize.
		/// </summary>
		public static readonly DataColumnDescriptor PreferredLocale = new DataColumnDescriptor("preferred_locale", SqlDbType.NVarChar, 50, 0, "Latin1_General_CI_AS", BrandManager.SupportedLanguages.First().Name, 0);
		public static readonly DataColumnDescriptor TimeZoneKey = new DataColumnDescriptor("time_zone_KEY", SqlDbType.SmallInt, 5, 0, null, 0, 0);
		public static readonly DataColumnDescriptor DigitaEntityId = new DataColumnDescriptor("digita_entityid", SqlDbType.UniqueIdentifier, 0, 0, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor DigitaMetadata = new DataColumnDescriptor("digita_metadata", SqlDbType.NVarChar, 1073741823, 0, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		#endregion

		/// <summary>
		/// Returns a row that has already been added to the dataset's Contact table. sourceRow may
		/// be null; when it is given, it must have a description column, whose value becomes the
		/// new contact's FileAs.
		/// </summary>
		public System.Data.DataRow AddDefaultContactRow(ICommonDataService dataService, System.Data.DataSet dataSetToAddTo, ContactType contactType, [CanBeNull] System.Data.DataRow sourceRow)
		{
			ContactEntity table = this;

			// FillSchema runs before the lookup because the next line fetches the table by name
			// and uses the result without a null check.
			table.FillSchema(dataSetToAddTo, false);
			DataTable dataTable = dataSetToAddTo.Tables[table.TableName];
			DataRow dataRow = dataTable.NewRow();

			// The contact type and FileAs are set before DefaultValues runs, so DefaultValues
			// overwrites FileAs only when it is still empty. For example, a source description of
			// "Smith" is kept, while a DBNull description leaves FileAs empty and the default text
			// is used.
			dataRow[ContactEntity.ContactTypeKey] = contactType;
			if (sourceRow != null)
			{
				dataRow[ContactEntity.FileAs] = sourceRow[ContactEntity.Description];
			}

			// The key comes from the data service before the row joins the table.
			// PrimaryKeyAutoNumberOverride returns false, and this allocation is where new rows
			// made here get their key.
			dataRow[ContactEntity.ContactKey] = dataService.AllocateUniqueIdentifier(table);

			// DefaultValues is called virtually on this entity, so the FileAs rule below runs
			// before the base defaults.
			table.DefaultValues(dataService, dataRow);

			// Add the row to the dataset.
			dataTable.Rows.Add(dataRow);
			return dataRow;
		}

		/// <summary>
		/// FileAs counts as empty when it is DBNull, null or an empty string: the as-cast yields
		/// null for DBNull. In that case it is filled by formatting the localized default FileAs
		/// pattern for the service's language with the singular glossary term for Contact.
		/// </summary>
		public override void DefaultValues(ICommonDataService dataService, DataRow row)
		{
			if (string.IsNullOrEmpty(row[FileAs] as string))
			{
				row[FileAs] = StringFormatter.Format(
					PracticeSchemaStrings.ContactEntity_NewContactDefaultFileAs(dataService.LanguageProvider.Language),
					dataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.Contact).Singular
				);
			}

			// The base defaults run last, so they see the FileAs value already in place.
			base.DefaultValues(dataService, row);
		}

		/// <summary>
		/// The parent argument is not used. Each child entity receives null as its parent. The
		/// child histories go into the same context after the contacts' own history.
		/// </summary>
		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
		{
			GetStandardHistory(context, restriction, row => GetHistoryIdentity(row, context));

			// Applies the same restriction to the Contact entity and keeps only the key column.
			// The result is a key set that every child restriction below tests membership against.
			var contactKey = Entities.Contact.Restrict(restriction).DropAllBut(Fields.ContactKey);
			Expression addressRestriction = Fields.ContactKey.In(contactKey);
			// Address, email, phone and category rows are selected by their contact key being in
			// the set. Each gets its own restriction expression.
			ContactAddressEntity.Instance.GetHistory(context, addressRestriction, null);

			var emailRestriction = Fields.ContactKey.In(contactKey);
			ContactEmailEntity.Instance.GetHistory(context, emailRestriction, null);

			var phoneRestriction = Fields.ContactKey.In(contactKey);
			ContactPhoneEntity.Instance.GetHistory(context, phoneRestriction, null);

			var contactContactCategoryRestriction = Fields.ContactKey.In(contactKey);
			ContactContactCategoryEntity.Instance.GetHistory(context, contactContactCategoryRestriction, null);

			// Additional contacts are selected through the parent contact key. Only links where
			// these contacts are the parent are included, not links where they are the child.
			var additionalContactRestriction = Fields.ParentContactKey.In(contactKey);
			AdditionalContactEntity.Instance.GetHistory(context, additionalContactRestriction, null);
		}

		/// <summary>
		/// The identity pairs the key, as text, with the FileAs value as a readable description.
		/// </summary>
		private HistoryIdentity GetHistoryIdentity(DataRow historyRow, HistoryContext context)
		{
			string primaryKey = null;

			if (!string.IsNullOrEmpty(PrimaryKeyName))
			{
				// The key is formatted with the data service's format provider, not the thread's
				// current culture.
				primaryKey = Convert.ToString(historyRow[PrimaryKeyName], context.DataService.GetFormatProvider());
			}

			// A DBNull FileAs yields an empty description, because DBNull's ToString returns an
			// empty string.
			string objectDescription = historyRow[FileAs].ToString();

			return new HistoryIdentity(this, primaryKey, objectDescription);
		}

		public static ContactEntity Instance
		{
			[DebuggerHidden]
			get { return instance; }
		}

		[DebuggerHidden]
		private ContactEntity()
		{
		}
		
		#region Related Tables

		/// <summary>
		/// Relation names follow FK_&lt;child&gt;__&lt;parent&gt;. A column suffix is added where
		/// Contact refers to the same parent table through more than one column, as with the two
		/// Contact_Address_Type relations.
		/// </summary>
		public const string RelationToContactAddressTypeByMailingContactAddressTypeKey = "FK_Contact__Contact_Address_Type__mailing__contact_address_type_KEY";
		public const string RelationToContactAddressTypeByPrimaryContactAddressTypeKey = "FK_Contact__Contact_Address_Type__primary__contact_address_type_KEY";
		public const string RelationToContactPhoneTypeByPrimaryContactPhoneTypeKey = "FK_Contact__Contact_Phone_Type__primary__contact_phone_type_KEY";
		public const string RelationToContactType = "FK_Contact__Contact_Type";
		public const string RelationToContactEmailTypeByPrimaryContactEmailTypeKey = "FK_Contact__Contact_Email_Type__primary__contact_email_type_KEY";
		public const string RelationToContactAddressByContactKey = "FK_Contact__Contact_Address__contact_KEY";
		public const string RelationToTimeZone = "FK_Contact__Time_Zone";
		#endregion

		/// <summary>
		/// Each call passes the lookup table, its key, this table and the referencing column.
		/// Contact_Address_Type is added twice, once for the mailing column and once for the
		/// primary column, so the dataset gets two relations to that table.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Contact_Address_Type", ContactAddressTypeEntity.ContactAddressTypeKey, _TableName, MailingContactAddressTypeKey);
			DataSetTools.AddRelation(ds, "Contact_Address_Type", ContactAddressTypeEntity.ContactAddressTypeKey, _TableName, PrimaryContactAddressTypeKey);
			DataSetTools.AddRelation(ds, "Contact_Phone_Type", ContactPhoneTypeEntity.ContactPhoneTypeKey, _TableName, PrimaryContactPhoneTypeKey);
			DataSetTools.AddRelation(ds, "Contact_Type", ContactTypeEntity.ContactTypeKey, _TableName, ContactTypeKey);
			DataSetTools.AddRelation(ds, "Contact_Email_Type", ContactEmailTypeEntity.ContactEmailTypeKey, _TableName, PrimaryContactEmailTypeKey);
		}

		/// <summary>
		/// Returns the name of the table being represented by this schema entity.
		/// </summary>
		[DebuggerHidden]
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		/// <summary>
		/// Primary key of the Contact table.
		/// </summary>
		[DebuggerHidden]
		public override string PrimaryKeyName
		{
			get
			{
				return ContactKey;
			}
		}

		/// <summary>
		/// Contacts have a separate identifier column besides the numeric key. IdentifierName names
		/// contact_id, an NVarChar of length 11.
		/// </summary>
		[DebuggerHidden]
		public override bool HasIdentifier
		{
			get
			{
				return true;
			}
		}

		[DebuggerHidden]
		public override string IdentifierName
		{
			get
			{
				return ContactId;
			}
		}

		/// <summary>
		/// A new collection is built on every call. Additional_Contact appears twice. The first
		/// entry links its parent__contact_KEY to this table's key. The second lists Contact first
		/// and Additional_Contact's child key column second, so a contact is related both as parent
		/// and as child.
		/// </summary>
		[DebuggerHidden]
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				return new RelatedTableEntryCollection
				(
					new RelatedTableEntry[]
					{
						new RelatedTableEntry("Additional_Contact", "parent__contact_KEY", _TableName, ContactKey), 
						new RelatedTableEntry(_TableName, ContactKey, "Additional_Contact", AdditionalContactEntity.ChildContactKey), 
						new RelatedTableEntry("Contact_Address", ContactKey, _TableName, ContactKey), 
						new RelatedTableEntry("Contact_Contact_Category", ContactKey, _TableName, ContactKey), 
						new RelatedTableEntry("Contact_Email", ContactKey, _TableName, ContactKey), 
						new RelatedTableEntry("Contact_Phone", ContactKey, _TableName, ContactKey)
					}
				);
			}
		}

		/// <summary>
		/// Shared by all callers once built. It is filled on the first read of ColumnDescriptors
		/// and never rebuilt.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns a description of the columns in Contact.
		/// </summary>
		[DebuggerHidden]
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built only on the first access. Later reads return the same collection object.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
						(
							new DataColumnDescriptor[]
							{
								ContactKeyColumnDescriptor, 
								UpdateStaffKeyColumnDescriptor, 
								UpdateDateUtcColumnDescriptor, 
								NameColumnDescriptor, 
								CompanyColumnDescriptor, 
								TitleColumnDescriptor, 
								SalutationColumnDescriptor, 
								UrlColumnDescriptor, 
								PhonePositionColumnDescriptor, 
								AddressPositionColumnDescriptor, 
								EmailPositionColumnDescriptor, 
								PrimaryContactPhoneTypeKeyColumnDescriptor, 
								PrimaryContactAddressTypeKeyColumnDescriptor, 
								MailingContactAddressTypeKeyColumnDescriptor, 
								ContactTypeKeyColumnDescriptor, 
								ContactTypeDescriptionColumnDescriptor, 
								FileAsColumnDescriptor, 
								ContactIdColumnDescriptor, 
								DescriptionColumnDescriptor, 
								ContactStatusKeyColumnDescriptor, 
								ContactGuidColumnDescriptor, 
								PrimaryContactEmailTypeKeyColumnDescriptor, 
								PortalUserKeyColumnDescriptor, 
								StaffKey, 
								StaffOfficeKey, 
								ClientOfficeKey, 
								PreferredLocale, 
								TimeZoneKey, 
								DigitaEntityId, 
								DigitaMetadata
							}
						);
				}

				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns true unconditionally.
		/// </summary>
		[DebuggerHidden]
		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Returns false, not null, so the nullable override is always given an explicit answer for
		/// this table.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			[DebuggerStepThrough]
			get	{return false;}
		}

	}
}
