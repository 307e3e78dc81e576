/*
 * Provides the Contact table module. It holds shared column descriptors for the contact table,
 * which are built on first use. Static helpers find a contact's primary or typed phone, address
 * and email, and other helpers turn a user's contact privileges into data restrictions. The
 * in-memory helpers filter the Contact_Phone and Contact_Address tables of the contact row's own
 * DataSet, while the query helpers build Expression trees and pass them to a data service.
 * Security comes in two forms: Expression restrictions by contact type and office association for
 * queries, and boolean checks for a single loaded row. Office restrictions are EXISTS or NOT
 * EXISTS subqueries over Contact_Office_Association_View, tied to a contact key field the caller
 * supplies.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
	/// <summary>
	/// Instances wrap the Contact table of a DataSet, but the descriptor caches and query helpers
	/// are static and shared by every instance.
	/// </summary>
	public class Contact : TableModuleBase
	{
		/// <summary>
		/// Binds the module to the table named Contact in data and hands the data service to the
		/// base class.
		/// </summary>
		public Contact(DataSet data, IDataService dataService)
			: base(data, "Contact", dataService)
		{
		}

		#region Column Descriptor

		/// <summary>
		/// Created on the first read of NameColumnDescriptor and then reused, so every Contact
		/// instance shares one descriptor. The descriptor properties below follow the same lazy
		/// pattern.
		/// </summary>
		private static StringColumnDescriptor _nameColumnDescriptor;
		public static StringColumnDescriptor NameColumnDescriptor
		{
			get
			{
				if (_nameColumnDescriptor == null)
				{
					// Wraps the entity's name descriptor with the settings false, false, 0, true,
					// general style and normal casing. Every string descriptor in this region
					// passes these same settings.
					_nameColumnDescriptor = new StringColumnDescriptor(ContactEntity.NameColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _nameColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _companyColumnDescriptor;
		public static StringColumnDescriptor CompanyColumnDescriptor
		{
			get
			{
				if (_companyColumnDescriptor == null)
				{
					_companyColumnDescriptor = new StringColumnDescriptor(ContactEntity.CompanyColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _companyColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _titleColumnDescriptor;
		public static StringColumnDescriptor TitleColumnDescriptor
		{
			get
			{
				if (_titleColumnDescriptor == null)
				{
					_titleColumnDescriptor = new StringColumnDescriptor(ContactEntity.TitleColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _titleColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _salutationColumnDescriptor;
		public static StringColumnDescriptor SalutationColumnDescriptor
		{
			get
			{
				if (_salutationColumnDescriptor == null)
				{
					_salutationColumnDescriptor = new StringColumnDescriptor(ContactEntity.SalutationColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _salutationColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _fileAsColumnDescriptor;
		public static StringColumnDescriptor FileAsColumnDescriptor
		{
			get
			{
				if (_fileAsColumnDescriptor == null)
				{
					_fileAsColumnDescriptor = new StringColumnDescriptor(ContactEntity.FileAsColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _fileAsColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _urlColumnDescriptor;
		public static StringColumnDescriptor UrlColumnDescriptor
		{
			get
			{
				if (_urlColumnDescriptor == null)
				{
					_urlColumnDescriptor = new StringColumnDescriptor(ContactEntity.UrlColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _urlColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _phonePositionColumnDescriptor;
		public static StringColumnDescriptor PhonePositionColumnDescriptor
		{
			get
			{
				if (_phonePositionColumnDescriptor == null)
				{
					_phonePositionColumnDescriptor = new StringColumnDescriptor(
						ContactEntity.PhonePositionColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _phonePositionColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _addressPositionColumnDescriptor;
		public static StringColumnDescriptor AddressPositionColumnDescriptor
		{
			get
			{
				if (_addressPositionColumnDescriptor == null)
				{
					_addressPositionColumnDescriptor = new StringColumnDescriptor(
						ContactEntity.AddressPositionColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _addressPositionColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _emailPositionColumnDescriptor;
		public static StringColumnDescriptor EmailPositionColumnDescriptor
		{
			get
			{
				if (_emailPositionColumnDescriptor == null)
				{
					_emailPositionColumnDescriptor = new StringColumnDescriptor(
						ContactEntity.EmailPositionColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _emailPositionColumnDescriptor;
			}
		}

		/// <summary>
		/// Key descriptors pass three false flags and a type string, here Contact_Phone_Type.
		/// </summary>
		private static KeyColumnDescriptor _primaryContactPhoneTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor PrimaryContactPhoneTypeKeyColumnDescriptor
		{
			get
			{
				if (_primaryContactPhoneTypeKeyColumnDescriptor == null)
				{
					_primaryContactPhoneTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						ContactEntity.PrimaryContactPhoneTypeKeyColumnDescriptor, false, false, false,
						"Contact_Phone_Type");
				}
				return _primaryContactPhoneTypeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _primaryContactAddressTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor PrimaryContactAddressTypeKeyColumnDescriptor
		{
			get
			{
				if (_primaryContactAddressTypeKeyColumnDescriptor == null)
				{
					_primaryContactAddressTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						ContactEntity.PrimaryContactAddressTypeKeyColumnDescriptor, false, false, false,
						"Contact_Address_Type");
				}
				return _primaryContactAddressTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Primary and mailing address keys pass the same Contact_Address_Type string.
		/// </summary>
		private static KeyColumnDescriptor _mailingContactAddressTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor MailingContactAddressTypeKeyColumnDescriptor
		{
			get
			{
				if (_mailingContactAddressTypeKeyColumnDescriptor == null)
				{
					_mailingContactAddressTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						ContactEntity.MailingContactAddressTypeKeyColumnDescriptor, false, false, false,
						"Contact_Address_Type");
				}
				return _mailingContactAddressTypeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _contactTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor ContactTypeKeyColumnDescriptor
		{
			get
			{
				if (_contactTypeKeyColumnDescriptor == null)
				{
					_contactTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						ContactEntity.ContactTypeKeyColumnDescriptor, false, false, false,
						"Contact_Type");
				}
				return _contactTypeKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _primaryContactEmailTypeKeyColumnDescriptor;
		public static KeyColumnDescriptor PrimaryContactEmailTypeKeyColumnDescriptor
		{
			get
			{
				if (_primaryContactEmailTypeKeyColumnDescriptor == null)
				{
					_primaryContactEmailTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						ContactEntity.PrimaryContactEmailTypeKeyColumnDescriptor, false, false, false,
						"Contact_Email_Type");
				}
				return _primaryContactEmailTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Built once from the fourteen descriptors above and kept in a static field.
		/// ColumnDescriptors is an instance override, but every instance returns this one
		/// collection. A new descriptor property only appears here if it is added to this list.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		public override ColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new ColumnDescriptorCollection(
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
						FileAsColumnDescriptor,
						PrimaryContactEmailTypeKeyColumnDescriptor
					);
				}
				return _columnDescriptors;
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Finds the contact's primary phone in memory. It filters the Contact_Phone table of the
		/// same DataSet to rows with this contact's key and the type stored in
		/// primary__contact_phone_type_KEY. It returns the first match, or null when nothing
		/// matches. The DataSet must contain a Contact_Phone table.
		/// </summary>
		public static DataRow PrimaryPhoneRow(DataRow contactRow)
		{
			if (contactRow == null)
			{
				throw new ArgumentNullException("contactRow");
			}
			// Only the Invalid comparison state is rejected; any other state lets the row go on to
			// the column reads below.
			if (EntityTools.EntityTableCompare(contactRow.Table, ContactEntity.Instance)==EntityTableCompareStates.Invalid)
			{
				throw new ArgumentException("PrimaryPhoneRow: contactRow is EntityTableCompareStates.Invalid.");
			}

			// Column names use the formatter's @ format, and {1} and {3} take the row's values.
			// For example, with contact_KEY 42 and primary phone type 3, the filter selects phone
			// rows with contact key 42 and phone type key 3.
			string Filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
				ContactPhoneEntity.ContactKey, contactRow["contact_KEY"],
				ContactPhoneEntity.ContactPhoneTypeKey, contactRow["primary__contact_phone_type_KEY"]);

			DataRow[] PhoneRows = contactRow.Table.DataSet.Tables["Contact_Phone"].Select(Filter);
			if (PhoneRows.Length == 0)
			{
				return null;
			}
			// When several rows match, the first one in Select order is returned.
			return PhoneRows[0];
		}

		/// <summary>
		/// Works the same way as PrimaryPhoneRow, but takes the phone type from the integer value
		/// of phoneType instead of the contact's primary type column, so any type can be looked up.
		/// </summary>
		public static DataRow GetPhoneRow(DataRow contactRow, ContactPhoneType phoneType)
		{
			if (contactRow == null)
			{
				throw new ArgumentNullException("contactRow");
			}
			if (EntityTools.EntityTableCompare(contactRow.Table, ContactEntity.Instance)==EntityTableCompareStates.Invalid)
			{
				throw new ArgumentException("GetPhoneRow: contactRow is EntityTableCompareStates.Invalid.");
			}

			string Filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
				ContactPhoneEntity.ContactKey, contactRow["contact_KEY"],
				ContactPhoneEntity.ContactPhoneTypeKey, (int)phoneType);

			DataRow[] PhoneRows = contactRow.Table.DataSet.Tables["Contact_Phone"].Select(Filter);
			if (PhoneRows.Length == 0)
			{
				return null;
			}
			return PhoneRows[0];
		}

		/// <summary>
		/// Address counterpart of PrimaryPhoneRow. It filters the Contact_Address table of the same
		/// DataSet by contact_KEY and the type in primary__contact_address_type_KEY, and returns
		/// the first match or null.
		/// </summary>
		public static DataRow PrimaryAddressRow(DataRow contactRow)
		{
			if (contactRow == null)
			{
				throw new ArgumentNullException("contactRow");
			}
			if (EntityTools.EntityTableCompare(contactRow.Table, ContactEntity.Instance) == EntityTableCompareStates.Invalid)
			{
				throw new ArgumentException("PrimaryAddressRow: contactRow is EntityTableCompareStates.Invalid.");
			}

			string Filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
				"contact_KEY", contactRow["contact_KEY"],
				ContactAddressEntity.ContactAddressTypeKey, contactRow["primary__contact_address_type_KEY"]);

			DataRow[] AddressRows = contactRow.Table.DataSet.Tables["Contact_Address"].Select(Filter);
			if (AddressRows.Length == 0)
			{
				return null;
			}
			return AddressRows[0];
		}

		/// <summary>
		/// Gets the email text of the contact's primary email type with one database query. The
		/// scalar is read with as string, so a result that is not a string, such as null or DBNull,
		/// comes back as null.
		/// </summary>
		[CanBeNull]
		public static string GetPrimaryEmailAddress([NotNull]ICommonDataService dataService, int contactKey)
		{
			// Only the key and primary type are kept before the join, so ContactEmailTypeKey from
			// ContactEmail can be compared with PrimaryContactEmailTypeKey. The second Restrict
			// then keeps only the email whose type equals the contact's primary type.
			Expression queryExpression = Entities.Contact
				.DropAllBut(
					Fields.ContactKey,
					Fields.PrimaryContactEmailTypeKey
				)
				.Join(
					Entities.ContactEmail,
					Fields.ContactKey
				)
				.Restrict(
					Fields.ContactKey == contactKey
				)
				.Restrict(
					Fields.PrimaryContactEmailTypeKey == Fields.ContactEmailTypeKey
				)
				.DropAllBut(
					Fields.Email
				);

			object value = dataService.QueryScalar(queryExpression);
			return value as string;
		}

		/// <summary>
		/// Returns one table with the name, file-as value, primary phone, extension and primary
		/// email of every contact listed in AdditionalContact as a child of primaryContactKey. The
		/// final Restrict keeps only those children.
		/// </summary>
		[NotNull]
		public static DataTable GetAdditionalContactInfo([NotNull]ICommonDataService dataService, int primaryContactKey)
		{
			// Each side table's type key is renamed to PrimaryContact...TypeKey and joined on
			// ContactKey plus that field. This matches only the phone or email whose type equals
			// the contact's primary type. Because these are left joins, a child contact with no
			// such phone or email still appears, with null in those columns.
			Expression queryExpression = Entities.Contact
				.LeftJoin(
					Entities.ContactPhone
					.Rename(
						Fields.ContactPhoneTypeKey,
						Fields.PrimaryContactPhoneTypeKey
					)
					.DropAllBut(
						Fields.ContactKey,
						Fields.Phone,
						Fields.Extension,
						Fields.PrimaryContactPhoneTypeKey
					),
					Fields.ContactKey,
					Fields.PrimaryContactPhoneTypeKey
				)
				.LeftJoin(
					Entities.ContactEmail
					.Rename(
						Fields.ContactEmailTypeKey,
						Fields.PrimaryContactEmailTypeKey
					)
					.DropAllBut(
						Fields.ContactKey,
						Fields.Email,
						Fields.PrimaryContactEmailTypeKey
					),
					Fields.ContactKey,
					Fields.PrimaryContactEmailTypeKey
				)
				.DropAllBut(
					Fields.ContactKey,
					Fields.Name,
					Fields.FileAs,
					Fields.PrimaryContactPhoneTypeKey,
					Fields.Phone,
					Fields.Extension,
					Fields.PrimaryContactEmailTypeKey,
					Fields.Email
				)
				.Restrict(
					Fields.ContactKey.In(
						Entities.AdditionalContact
							.Restrict(Fields.ParentContactKey == primaryContactKey)
							.DropAllBut(Fields.ChildContactKey)
						)
				);

			return dataService.QueryTable(queryExpression);
		}

		/// <summary>
		/// Returns the primary phone and extension as a pair. When the contact has no phone of its
		/// primary type, both items are null but the tuple itself is not, so callers can read Item1
		/// and Item2 without checking the tuple for null.
		/// </summary>
		[NotNull]
		public static Tuple<string, string> GetPrimaryPhone([NotNull]ICommonDataService dataService, int contactKey)
		{
			Expression queryExpression = Entities.Contact
			.DropAllBut(
				Fields.ContactKey,
				Fields.PrimaryContactPhoneTypeKey
			)
			.Join(
				Entities.ContactPhone,
				Fields.ContactKey
			)
			.Restrict(
				Fields.ContactKey == contactKey
			)
			.Restrict(
				Fields.PrimaryContactPhoneTypeKey == Fields.ContactPhoneTypeKey
			)
			.DropAllBut(
				Fields.Phone,
				Fields.Extension
			);
			DataRow row = dataService.QueryRow(queryExpression);			
			if (row != null)
			{
				// as string turns a DBNull column value into null for each item.
				return Tuple.Create(row[ContactPhoneEntity.Phone] as string, row[ContactPhoneEntity.Extension] as string);
			}
			return Tuple.Create((string)null, (string)null);
		}

		/// <summary>
		/// Returns the Client key only for a contact whose type is Client. contactKey must hold a
		/// boxed int, because the (int) cast is an unboxing conversion and throws
		/// InvalidCastException for any other type, long included.
		/// </summary>
		[CanBeNull]
		public static object GetClientKey([NotNull]ICommonDataService dataService, [NotNull]object contactKey)
		{			
			Expression queryExpression = Entities.Contact
			.Restrict(Fields.ContactKey == (int)contactKey)
			.Restrict(Fields.ContactTypeKey == ContactType.Client)
			.DropAllBut(Fields.ContactKey)
			.Join(Entities.Client, Fields.ContactKey)
			.DropAllBut(Fields.ClientKey);
			return dataService.QueryScalar(queryExpression);
		}

		/// <summary>
		/// The client, staff and office lookups differ only in the table and key field they pass to
		/// GetContactKey.
		/// </summary>
		[CanBeNull]
		public static object GetClientContactKey([NotNull]ICommonDataService dataService, [NotNull]object clientKey)
		{
			return GetContactKey(dataService, Entities.Client, Fields.ClientKey, clientKey);
		}

		[CanBeNull]
		public static object GetStaffContactKey([NotNull]ICommonDataService dataService, [NotNull]object staffKey)
		{
			return GetContactKey(dataService, Entities.Staff, Fields.StaffKey, staffKey);
		}

		[CanBeNull]
		public static object GetOfficeContactKey([NotNull]ICommonDataService dataService, [NotNull]object officeKey)
		{
			return GetContactKey(dataService, Entities.Office, Fields.OfficeKey, officeKey);
		}

		/// <summary>
		/// Reverse lookup. It restricts tableReference to the row whose fieldReference equals
		/// dataKey and returns that row's ContactKey as a scalar. For example, Entities.Staff with
		/// StaffKey 5 yields the contact key stored on staff 5.
		/// </summary>
		[CanBeNull]
		private static object GetContactKey([NotNull]ICommonDataService dataService, Expression tableReference,
			Expression fieldReference, [NotNull]object dataKey)
		{
			// Both checks run before the (int) unboxing, so a null key raises
			// ArgumentNullException naming dataKey instead of failing in the cast. When both
			// arguments are null, dataService is the one named.
			if (dataService == null || dataKey == null)
			{
				throw new ArgumentNullException((dataService == null) ? "dataService" : "dataKey");
			}
			Expression query = tableReference
				.Restrict(fieldReference == (int)dataKey)
				.DropAllBut(Fields.ContactKey);
			return dataService.QueryScalar(query);		
		}

		/// <summary>
		/// Passes the eight view privileges to GetMultiOfficeRestriction in its parameter order,
		/// from client through standalone.
		/// </summary>
		public static Expression GetMultipleOfficeViewRestriction(IDataService dataService)
		{
			return Contact.GetMultiOfficeRestriction(
				dataService,
				Privileges.CSP_Data_Contact_Client_View,
				Privileges.CSP_Data_Contact_Client_View_MOSO,
				Privileges.CSP_Data_Contact_Staff_View,
				Privileges.CSP_Data_Contact_Staff_View_ForSelf,
				Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSS,
				Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSO,
				Privileges.CSP_Data_Contact_Office_View,
				Privileges.CSP_Data_Contact_Standalone_View);
		}

		/// <summary>
		/// Edit counterpart of GetMultipleOfficeViewRestriction, with the matching Edit privileges
		/// in the same positions.
		/// </summary>
		public static Expression GetMultipleOfficeEditRestriction(IDataService dataService)
		{
			return Contact.GetMultiOfficeRestriction(
				dataService,
				Privileges.CSP_Data_Contact_Client_Edit,
				Privileges.CSP_Data_Contact_Client_Edit_MOSO,
				Privileges.CSP_Data_Contact_Staff_Edit,
				Privileges.CSP_Data_Contact_Staff_Edit_ForSelf,
				Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSS,
				Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSO,
				Privileges.CSP_Data_Contact_Office_Edit,
				Privileges.CSP_Data_Contact_Standalone_Edit);
		}

		/// <summary>
		/// Turns eight privileges into one query restriction. Holding all of them returns null,
		/// holding none returns false, and any other mix gives each contact type its own term.
		/// Because &amp; binds tighter than | in C#, the result reads: (Client AND client term) OR
		/// (Staff AND staff term) OR office term OR standalone term.
		/// </summary>
		private static Expression GetMultiOfficeRestriction(IDataService dataService,
			Privilege contactClientPrivilege, Privilege contactClientMosoPrivilege, Privilege contactStaffPrivilege, Privilege contactStaffForSelfPrivilege,
			Privilege contactStaffForOthersMossPrivilege, Privilege contactStaffForOthersMosoPrivilege, Privilege contactOfficePrivilege, Privilege contactStandalonePrivilege)
		{
			var Privileges = dataService.Authorization.Privileges;
			var AllRelatedPrivileges = new[] {
				contactClientPrivilege, contactClientMosoPrivilege, contactStaffPrivilege, contactStaffForSelfPrivilege,
				contactStaffForOthersMossPrivilege, contactStaffForOthersMosoPrivilege,
				contactOfficePrivilege, contactStandalonePrivilege
			};
			// With all eight privileges the result is null, which the overloads below also return
			// when they allow all records.
			if (Privileges.HasAllRoles(AllRelatedPrivileges))
			{
				return null;
			}
			// With none of the privileges the result is false, so no contact passes.
			if (!Privileges.HasAnyRoles(AllRelatedPrivileges))
			{
				return false;
			}

			// Without the plain client privilege the client term is false, so no client contact
			// passes through it. With that privilege, Staff.OfficeSecurityRestriction narrows
			// clients using the MOSO privilege and ClientOfficeKey. The staff term combines the
			// self privilege on StaffKey with the MOSS and MOSO privileges on StaffOfficeKey. The
			// office and standalone terms are null when their privilege is missing.
			return Expression.Constant(Fields.ContactTypeKey == ContactType.Client) &
			(Privileges.HasRole(contactClientPrivilege)
				? Staff.OfficeSecurityRestriction(
					dataService,
					contactClientMosoPrivilege,
					Fields.ClientOfficeKey, null
				)
				: (Expression)false)
			|
			Expression.Constant(Fields.ContactTypeKey == ContactType.Staff) &
			Staff.OfficeSecurityForSelfAndOthersRestriction(
				dataService,
				contactStaffForSelfPrivilege,
				Fields.StaffKey,
				contactStaffForOthersMossPrivilege,
				contactStaffForOthersMosoPrivilege,
				Fields.StaffOfficeKey) |
			(Privileges.HasRole(contactOfficePrivilege)
				? Fields.ContactTypeKey == ContactType.Office
				: null) |
			(Privileges.HasRole(contactStandalonePrivilege)
				? Fields.ContactTypeKey == ContactType.Standalone
				: null);
		}

		/// <summary>
		/// Per-row counterpart of the view restriction, for a contact that is already loaded. It
		/// takes the client MOSS privilege in the first slot and adds the plain staff ForOthers
		/// privilege, which the restriction does not use.
		/// </summary>
		public static bool HasOfficeViewRights(IDataService dataService, DataRow contactRow)
		{
			return HasOfficeRights(dataService, contactRow,
				Privileges.CSP_Data_Contact_Client_View_MOSS,
				Privileges.CSP_Data_Contact_Client_View_MOSO,
				Privileges.CSP_Data_Contact_Staff_View_ForSelf,
				Privileges.CSP_Data_Contact_Staff_View_ForOthers,
				Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSS,
				Privileges.CSP_Data_Contact_Staff_View_ForOthers_MOSO,
				Privileges.CSP_Data_Contact_Office_View,
				Privileges.CSP_Data_Contact_Standalone_View);
		}

		/// <summary>
		/// Edit counterpart of HasOfficeViewRights, with the Edit privileges in the same slots.
		/// </summary>
		public static bool HasOfficeEditRights(IDataService dataService, DataRow contactRow)
		{
			return HasOfficeRights(dataService, contactRow,
				Privileges.CSP_Data_Contact_Client_Edit_MOSS,
				Privileges.CSP_Data_Contact_Client_Edit_MOSO,
				Privileges.CSP_Data_Contact_Staff_Edit_ForSelf,
				Privileges.CSP_Data_Contact_Staff_Edit_ForOthers,
				Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSS,
				Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSO,
				Privileges.CSP_Data_Contact_Office_Edit,
				Privileges.CSP_Data_Contact_Standalone_Edit);
		}

		/// <summary>
		/// Branches on the row's contact_type_KEY. Client and staff rows are checked against their
		/// office through Staff.HasOfficeRights, office and standalone rows need only their one
		/// privilege, and any other type value gets false.
		/// </summary>
		private static bool HasOfficeRights(IDataService dataService, DataRow contactRow,
			Privilege contactClientMossPrivilege, Privilege contactClientMosoPrivilege, Privilege contactStaffForSelfPrivilege,
			Privilege contactStaffForOthersPrivilege, Privilege contactStaffForOthersMossPrivilege, Privilege contactStaffForOthersMosoPrivilege,
			Privilege contactOfficePrivilege, Privilege contactStandalonePrivilege)
		{
			var Authorization = dataService.Authorization;
			var Privileges = Authorization.Privileges;
			// Field<ContactType> reads the stored key as the enum, and a value that matches none
			// of the cases below falls to default and returns false.
			var ContactType = contactRow.Field<TelveTro.PracticeSchema.Enumerations.ContactType>("contact_type_KEY");
			switch (ContactType)
			{
				case TelveTro.PracticeSchema.Enumerations.ContactType.Client:
					// The office key is passed as a delegate, so ClientOfficeKey is read only if
					// Staff.HasOfficeRights invokes it; a missing office arrives as a null int?.
					return Staff.HasOfficeRights(Authorization,
						contactClientMossPrivilege,
						contactClientMosoPrivilege,
						() => contactRow.Field<int?>(ContactEntity.ClientOfficeKey));

				case TelveTro.PracticeSchema.Enumerations.ContactType.Staff:
					// A user who holds the self privilege but not ForOthers is matched by staff
					// key alone, with no office check. For example, Authorization.StaffKey 12
					// passes only the row whose StaffKey is 12.
					if (Privileges.HasRole(contactStaffForSelfPrivilege) && !Privileges.HasRole(contactStaffForOthersPrivilege))
					{
						// Has for self only (no others)
						return object.Equals(Authorization.StaffKey, contactRow.Field<int?>(ContactEntity.StaffKey));
					}
					// Users who hold ForOthers, with or without the self privilege, reach this
					// office check on StaffOfficeKey with the ForOthers MOSS and MOSO privileges.
					return Staff.HasOfficeRights(Authorization,
						contactStaffForOthersMossPrivilege,
						contactStaffForOthersMosoPrivilege,
						() => contactRow.Field<int?>(ContactEntity.StaffOfficeKey));

				case TelveTro.PracticeSchema.Enumerations.ContactType.Office:
					return Privileges.HasRole(contactOfficePrivilege);

				case TelveTro.PracticeSchema.Enumerations.ContactType.Standalone:
					return Privileges.HasRole(contactStandalonePrivilege);

				default:
					return false;
			}
		}

		/// <summary>
		/// Single-office query restriction. It returns null when the user holds
		/// otherOfficePrivilege or has no office key. Otherwise it returns the association subquery
		/// from the int overload, wrapped by expressionBuilder when one is given.
		/// </summary>
		public static Expression OfficeSecurityRestriction(
			[NotNull]AuthorizationToken authorizationToken,
			[NotNull]Privilege otherOfficePrivilege,
			[NotNull]Expression contactKeyFieldReference,
			[CanBeNull]Func<Expression, Expression> expressionBuilder)
		{
			if (authorizationToken == null)
			{
				throw new ArgumentNullException("authorizationToken");
			}
			if (otherOfficePrivilege == null)
			{
				throw new ArgumentNullException("otherOfficePrivilege");
			}
			if (authorizationToken.Privileges.HasRole(otherOfficePrivilege))
			{
				return null;
			}
			var OfficeKey = authorizationToken.OfficeKey;
			if (OfficeKey == null)
			{
				// No security - allow all records
				return null;
			}
			// This has to be a single office security since otherwise the above branches are taken
			return Contact.OfficeSecurityRestriction(OfficeKey.Value, contactKeyFieldReference, expressionBuilder);
		}

		/// <summary>
		/// Combines three privileges into an office restriction on contactKeyFieldReference.
		/// Example: same and no-office held, other not, office 7. The result keeps contacts with an
		/// association row at office 7 or with a null office, OR contacts with no association row
		/// at all.
		/// </summary>
		public static Expression OfficeSecurityRestriction(
			[NotNull]AuthorizationToken authorizationToken,
			[NotNull]Privilege sameOfficePrivilege,
			[NotNull]Privilege otherOfficePrivilege,
			[NotNull]Privilege noOfficePrivilege,
			[NotNull]Expression contactKeyFieldReference)
		{
			if (authorizationToken == null)
			{
				throw new ArgumentNullException("authorizationToken");
			}
			if (otherOfficePrivilege == null)
			{
				throw new ArgumentNullException("otherOfficePrivilege");
			}
			if (noOfficePrivilege == null)
			{
				throw new ArgumentNullException("noOfficePrivilege");
			}

			var hasSameOfficePrivilege = authorizationToken.Privileges.HasRole(sameOfficePrivilege);
			var hasOtherOfficePrivilege = authorizationToken.Privileges.HasRole(otherOfficePrivilege);
			var hasNoOfficePrivilege = authorizationToken.Privileges.HasRole(noOfficePrivilege);
			// With none of the three privileges the result is false, so no contact passes; with
			// all three it is null, so there is no restriction.
			if (!hasSameOfficePrivilege && !hasOtherOfficePrivilege && !hasNoOfficePrivilege)
			{
				return false;
			}
			if (hasSameOfficePrivilege && hasOtherOfficePrivilege && hasNoOfficePrivilege)
			{
				return null;
			}
			var OfficeKey = authorizationToken.OfficeKey;
			// A user without an office who holds both the same-office and no-office privileges
			// gets no restriction.
			if (OfficeKey == null && hasSameOfficePrivilege && hasNoOfficePrivilege)
			{
				return null;
			}

			// The subqueries in this file rename their ContactKey to this one field name, so the
			// last Restrict can compare it with contactKeyFieldReference from the enclosing query.
			var OfficeKeyFieldReference = new FieldReference("BCE29D3105144093A65C22AAC4D53E3E");
			var AssociationTable = new TableReference("Contact_Office_Association_View");
			// With an office key, the subquery keeps association rows at that office or with a
			// null office; without one, Restrict receives null instead of an office condition.
			Expression SingleOfficeRestriction = Expression.Exists(
				AssociationTable
				.Restrict(OfficeKey != null
					? Fields.OfficeKey.IsNull() | Fields.OfficeKey == OfficeKey.Value
					: null)
				.DropAllBut(Fields.ContactKey)
				.Rename(Fields.ContactKey, OfficeKeyFieldReference)
				.Restrict(contactKeyFieldReference == OfficeKeyFieldReference));
			// AnyOfficeRestriction keeps contacts with at least one association row at any office.
			// NullOfficeRestriction keeps contacts with no association row.
			Expression AnyOfficeRestriction = Expression.Exists(
				AssociationTable
				.DropAllBut(Fields.ContactKey)
				.Rename(Fields.ContactKey, OfficeKeyFieldReference)
				.Restrict(contactKeyFieldReference == OfficeKeyFieldReference));
			Expression NullOfficeRestriction = Expression.NotExists(
				AssociationTable
				.DropAllBut(Fields.ContactKey)
				.Rename(Fields.ContactKey, OfficeKeyFieldReference)
				.Restrict(contactKeyFieldReference == OfficeKeyFieldReference));

			Expression OfficeRestriction = null;
			// Same plus other office selects any associated contact, and same alone selects the
			// user's office. Other without same throws, because other-office rights are required
			// to come with same-office rights.
			if (hasOtherOfficePrivilege && hasSameOfficePrivilege)
			{
				OfficeRestriction = AnyOfficeRestriction;
			}
			else if (hasSameOfficePrivilege)
			{
				OfficeRestriction = SingleOfficeRestriction;
			}
			else if (hasOtherOfficePrivilege)
			{
				throw new InvalidOperationException("Other implies same");
			}

			// The no-office privilege ORs contacts without association rows onto the office term
			// chosen above.
			if (hasNoOfficePrivilege)
			{
				OfficeRestriction |= NullOfficeRestriction;
			}
			return OfficeRestriction;
		}

		/// <summary>
		/// Keeps contacts that have an association with staffOffice or with a null office.
		/// expressionBuilder, when given, wraps the result, for example to attach it to an outer
		/// query.
		/// </summary>
		[CanBeNull]
		public static Expression OfficeSecurityRestriction(int staffOffice, Expression contactKeyFieldReference,
			Func<Expression, Expression> expressionBuilder)
		{
			// Correlated EXISTS on the association view, using the same renamed key as the
			// three-privilege overload. An association row with a null office matches any
			// staffOffice value.
			var OfficeKeyFieldReference = new FieldReference("BCE29D3105144093A65C22AAC4D53E3E");
			Expression ContactExpression = Expression.Exists(
				new TableReference("Contact_Office_Association_View")
				.Restrict(
					Fields.OfficeKey.IsNull() |
					Fields.OfficeKey == staffOffice)
				.DropAllBut(Fields.ContactKey)
				.Rename(Fields.ContactKey, OfficeKeyFieldReference)
				.Restrict(contactKeyFieldReference == OfficeKeyFieldReference));
			if (expressionBuilder == null)
			{
				return ContactExpression;
			}
			return expressionBuilder(ContactExpression);
		}

		/// <summary>
		/// Returns null, meaning no restriction, when the user holds nullOfficePrivilege or has no
		/// office key. Otherwise it returns the NOT EXISTS association subquery from the overload
		/// below, passed through expressionBuilder when one is given.
		/// </summary>
		public static Expression NullOfficeSecurityRestriction(
			[NotNull]AuthorizationToken authorizationToken,
			[NotNull]Privilege nullOfficePrivilege,
			[NotNull]Expression contactKeyFieldReference,
			[CanBeNull]Func<Expression, Expression> expressionBuilder)
		{
			if (authorizationToken == null)
			{
				throw new ArgumentNullException("authorizationToken");
			}
			if (nullOfficePrivilege == null)
			{
				throw new ArgumentNullException("nullOfficePrivilege");
			}
			if (authorizationToken.Privileges.HasRole(nullOfficePrivilege))
			{
				return null;
			}
			if (authorizationToken.OfficeKey == null)
			{
				return null;
			}
			return NullOfficeSecurityRestriction(contactKeyFieldReference, expressionBuilder);
		}

		/// <summary>
		/// Matches contacts with no row in Contact_Office_Association_View for
		/// contactKeyFieldReference, using the same renamed key as the other subqueries.
		/// </summary>
		[CanBeNull]
		public static Expression NullOfficeSecurityRestriction(Expression contactKeyFieldReference,
			Func<Expression, Expression> expressionBuilder)
		{
			var OfficeKeyFieldReference = new FieldReference("BCE29D3105144093A65C22AAC4D53E3E");
			Expression ContactExpression = Expression.NotExists(
				new TableReference("Contact_Office_Association_View")
				.DropAllBut(Fields.ContactKey)
				.Rename(Fields.ContactKey, OfficeKeyFieldReference)
				.Restrict(contactKeyFieldReference == OfficeKeyFieldReference));
			if (expressionBuilder == null)
			{
				return ContactExpression;
			}
			return expressionBuilder(ContactExpression);
		}

		/// <summary>
		/// Picks a localized format by contact type and row state. Added and Deleted each have
		/// their own text, and every other state, including Modified and Unchanged, uses the
		/// Modified text. The default branch covers Office and any other type value.
		/// </summary>
		public static string GetErrorMessage([NotNull]CultureInfo cultureInfo,
			TelveTro.PracticeSchema.Enumerations.ContactType contactType, DataRowState rowState)
		{
			string Format;
			switch (contactType)
			{
				case TelveTro.PracticeSchema.Enumerations.ContactType.Client:
					switch (rowState)
					{
						case DataRowState.Added:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_ClientAdded(cultureInfo);
							break;
						case DataRowState.Deleted:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_GalsaVelleted(cultureInfo);
							break;
						default:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_ClientModified(cultureInfo);
							break;
					}
					// The formats are filled with literal bracketed tokens: three for client,
					// staff and office, and two for standalone.
					return StringFormatter.Format(Format, "<Client>", "<Contacts>", "<Offices>");

				case TelveTro.PracticeSchema.Enumerations.ContactType.Staff:
					switch (rowState)
					{
						case DataRowState.Added:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StaffAdded(cultureInfo);
							break;
						case DataRowState.Deleted:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StaffDeleted(cultureInfo);
							break;
						default:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StaffModified(cultureInfo);
							break;
					}
					return StringFormatter.Format(Format, "<Staff>", "<Contacts>", "<Offices>");

				case TelveTro.PracticeSchema.Enumerations.ContactType.Standalone:
					switch (rowState)
					{
						case DataRowState.Added:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StandaloneAdded(cultureInfo);
							break;
						case DataRowState.Deleted:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StandaloneDeleted(cultureInfo);
							break;
						default:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_StandaloneModified(cultureInfo);
							break;
					}
					return StringFormatter.Format(Format, "<Contacts>", "<Offices>");

				default:
					switch (rowState)
					{
						case DataRowState.Added:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_OfficeAdded(cultureInfo);
							break;
						case DataRowState.Deleted:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_OfficeDeleted(cultureInfo);
							break;
						default:
							Format = PracticeSchemaStrings.ContactSecurityConstraints_OfficeModified(cultureInfo);
							break;
					}
					return StringFormatter.Format(Format, "<Office>", "<Contacts>", "<Offices>");
			}
		}

		/// <summary>
		/// Checks a changed PreferredLocale against BrandManager.SupportedLanguages by exact Name.
		/// An unmatched locale sets a column error and returns false without running base
		/// validation. Deleted rows are skipped because their current values cannot be read.
		/// </summary>
		public override bool DataValidation(DataRow row)
		{
			if (row.RowState != DataRowState.Deleted && DataSetTools.IsModified(row, ContactEntity.PreferredLocale))
			{
				string locale = row.Field<string>(ContactEntity.PreferredLocale);
				// string == compares ordinally and is case-sensitive, so en-us does not match
				// en-US.
				if (!BrandManager.SupportedLanguages.Any(culture => culture.Name == locale))
				{
					// The message is formatted with the data service's language info, and the
					// rejected locale is the format argument.
					row.SetColumnError(ContactEntity.PreferredLocale, string.Format(DataService.GetLanguageInfo(),
						PracticeSchemaStrings.Contact_LocaleNotSupported(DataService.GetLanguageInfo()), locale));
					return false;
				}
			}

			return base.DataValidation(row);
		}
		#endregion
	}
}
