/*
 * Declares the Contact_Address table as one shared entity object and builds readable history
 * labels for its rows. Instance verifies once that the two foreign-key name constants match
 * DataSetTools.BuildRelationName, and AddRelations links rows to Contact and Contact_Address_Type.
 * GetHistory hands GetStandardHistory a callback that turns each history row into a
 * HistoryIdentity. That identity's name is the address type followed by the address, assembled by
 * BuildAddress and flattened onto one line. Several text column widths are chosen at type
 * initialization from BrandManager.BrandId.
 */
using System; // Guid
using System.ComponentModel; // AsyncCompletedEventArgs
using System.Collections.Generic; // IDictionary<,>
using System.Data; // DataSet
using System.Diagnostics; // DebuggerNonUserCode
using System.Diagnostics.CodeAnalysis; // SuppressMessage
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Stores the addresses for a contact
	/// </summary>
	[System.CLSCompliant(false)]
	public class ContactAddressEntity : EntityBase
	{
		#region Singleton
		private static readonly ContactAddressEntity _instance = new ContactAddressEntity();

		public static ContactAddressEntity Instance
			{
			get
				{
				if (!_performedSanityCheck)
					{
					// Set before checking, so a mismatch throws only on the first access; later
					// accesses return the instance without checking.
					_performedSanityCheck = true;

					// Any rename of the table or key column must be mirrored in RelationToContact,
					// or this ordinal comparison fails and an InvalidOperationException named
					// after the constant is raised.
					if (0 != string.CompareOrdinal(RelationToContact, DataSetTools.BuildRelationName(_TableName, ContactKey, "Contact", "contact_KEY")))
						{
						throw new System.InvalidOperationException("RelationToContact");
						}

					if (0 != string.CompareOrdinal(RelationToContactAddressType, DataSetTools.BuildRelationName(_TableName, ContactAddressTypeKey, "Contact_Address_Type", ContactAddressTypeEntity.ContactAddressTypeKey)))
						{
						throw new System.InvalidOperationException("RelationToContactAddressType");
						}
					}
				return _instance;
				}
			}

		private ContactAddressEntity()
			{
			}
		#endregion

		public override void AddRelations(DataSet ds)
			{
			// Add parent(-s) relation
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, ContactKey);
			DataSetTools.AddRelation(ds, "Contact_Address_Type", ContactAddressTypeEntity.ContactAddressTypeKey, _TableName, ContactAddressTypeKey);
			}

		/// <summary>
		/// Width is fixed once when the type is initialized: 128 characters when
		/// BrandManager.BrandId equals "DPM", otherwise 40; City follows the same rule, while
		/// County and Country fall back to 25.
		/// </summary>
		public static readonly DataColumnDescriptor Address1 = new DataColumnDescriptor("address_1", System.Data.SqlDbType.NVarChar, BrandManager.BrandId == "DPM" ? 128 : 40, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor Address2 = new DataColumnDescriptor("address_2", System.Data.SqlDbType.NVarChar, BrandManager.BrandId == "DPM" ? 128 : 40, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor City = new DataColumnDescriptor("city", System.Data.SqlDbType.NVarChar, BrandManager.BrandId == "DPM" ? 128 : 40, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor County = new DataColumnDescriptor("county", System.Data.SqlDbType.NVarChar, BrandManager.BrandId == "DPM" ? 128 : 25, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor Country = new DataColumnDescriptor("country", System.Data.SqlDbType.NVarChar, BrandManager.BrandId == "DPM" ? 128 : 25, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		// Channelize to BVT (TFS# 9780)
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ContactAddressKey = new DataColumnDescriptor("contact_address_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Flagged IsAutoPopulated, as is UpdateDateUtc, while every other column here uses None.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.IsAutoPopulated);	
		
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.IsAutoPopulated);	
		
		public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor("contact_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor ContactAddressTypeKey = new DataColumnDescriptor("contact_address_type_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);	
		
		public static readonly DataColumnDescriptor Address3 = new DataColumnDescriptor("address_3", System.Data.SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Holds two characters only, so a full state name does not fit.
		/// </summary>
		public static readonly DataColumnDescriptor StateAbbreviation = new DataColumnDescriptor("state_abbreviation", System.Data.SqlDbType.NVarChar, 2, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);	
		
		/// <summary>
		/// Uses the case-sensitive Latin1_General_CS_AS collation, unlike the case-insensitive text
		/// columns, so postal codes differing only in letter case compare as different.
		/// </summary>
		public static readonly DataColumnDescriptor PostalCode = new DataColumnDescriptor("postal_code", System.Data.SqlDbType.NVarChar, 10, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None);	
		
		private static bool _performedSanityCheck = false;
		public const string _TableName = "Contact_Address";
		public const string RelationToContact = "FK_Contact_Address__Contact";
		public const string RelationToContactAddressType = "FK_Contact_Address__Contact_Address_Type";
		
		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
		{
			// The lambda captures context, so the callback GetStandardHistory receives needs only
			// the row.
			Func<DataRow, HistoryIdentity> getHistoryIdentity = (row) => GetHistoryIdentity(context, row);

			GetStandardHistory(context, restriction, getHistoryIdentity);
		}
		
		private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow)
		{
			string historyIdentifier = null;

			// PrimaryKeyName is ContactAddressKey here, so the identifier is that key value
			// formatted with the data service's format provider; an empty name would leave it
			// null.
			if (!string.IsNullOrEmpty(this.PrimaryKeyName))
				{
				historyIdentifier = Convert.ToString(historyRow[this.PrimaryKeyName], context.DataService.GetFormatProvider());
				}

			// The boxed column value is unboxed straight to the enum, which needs a boxed value of
			// the enum's underlying type; DBNull here throws InvalidCastException.
			var addressType = (ContactAddressType)historyRow[ContactAddressTypeKey];
			// The enum prints as its member name, and the line breaks BuildAddress inserts are
			// swapped for the localized separator: type X with lines "1 Main St" and "Springfield
			// IL 62701" gives "X: 1 Main St", the separator, then "Springfield IL 62701".
			var historyName = addressType + ": " + BuildAddress(historyRow, context.DataService).Replace(Environment.NewLine, PracticeSchemaStrings.ContactAddressEntity_AddressLineSeparator(context.DataService.LanguageProvider.Language));

			return new HistoryIdentity(this, historyIdentifier, historyName);
		}

		private static string BuildAddress(DataRow row, IDataService dataService)
		{
			// Address1 seeds the text; the other parts follow in a fixed order: Address2, the
			// city-state-zip line, County, then Country.
			var address = new System.Text.StringBuilder(row.Field<string>(Address1));

			// Skips empty lines and writes the separator only when text is already present, so an
			// empty Address1 with Address2 "Suite 4" yields "Suite 4" with no leading line break.
			var addAddressLine = new Action<string, string>((seperator, line) => { if (line.Length > 0) { if (address.Length > 0) { address.Append(seperator); } address.Append(line); } });

			// City, state abbreviation and postal code are passed in that order to
			// StringFormatter.Format with a format string chosen for the data service's language.
			var cityStateZip = StringFormatter.Format(PracticeSchemaStrings.ContactAddressEntity_CityStateZipAddressFormat(dataService.LanguageProvider.Language), row.Field<string>(City), row.Field<string>(StateAbbreviation), row.Field<string>(PostalCode));

			addAddressLine(Environment.NewLine, row.Field<string>(Address2));
			addAddressLine(Environment.NewLine, cityStateZip);
			addAddressLine(Environment.NewLine, row.Field<string>(County));
			addAddressLine(Environment.NewLine, row.Field<string>(Country));

			return address.ToString();
		}
		
		public override string TableName
			{
			get
				{
				return _TableName;
				}
			}

		public override string PrimaryKeyName
			{
			get
				{
				return ContactAddressKey;
				}
			}

		public override string ReadSource
			{
			get
				{
				return _TableName;
				}
			}

		private static DataColumnDescriptorCollection _columnDescriptors = null;
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if (null == _columnDescriptors)
					{
					// Built once on the first read and then shared; the collection keeps this
					// order, key and audit columns first, not the order the fields are declared
					// in.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
						{
						ContactAddressKey,
						UpdateStaffKey,
						UpdateDateUtc,
						ContactKey,
						ContactAddressTypeKey,
						Address1,
						Address2,
						Address3,
						City,
						StateAbbreviation,
						PostalCode,
						County,
						Country,
						CreateChangesetKey,
						UpdateChangesetKey
						});
					}
				return _columnDescriptors;
				}
			}

		public override bool PersistChanges
			{
			get
				{
				return true;
				}
			}
		}
}
