using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Defines the <see cref="Table.Address">Address Table</see>.
	/// Generated @12/9/2021 2:09:34 PM.
	/// </summary>
	[CLSCompliant(false)]
	public class AddressEntity : EntityBase
	{
		#region Table and Column Name Constants
		/// <summary>
		/// Defines the actual (database) table name "<c>Address</c>".
		/// </summary>
		public const String _TableName = "Address";

		/// <summary>
		/// Defines the column "<c>address_1</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Address1 = new DataColumnDescriptor("address_1", SqlDbType.NVarChar, TelveTro.Common.BrandManager.BrandId == "DPM" ? 128 : 40, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>address_2</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Address2 = new DataColumnDescriptor("address_2", SqlDbType.NVarChar, TelveTro.Common.BrandManager.BrandId == "DPM" ? 128 : 40, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>address_3</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Address3 = new DataColumnDescriptor("address_3", SqlDbType.NVarChar, 128, 0, "Latin1_General_CI_AS", String.Empty, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>address_checksum</c>".
		/// </summary>
		public static readonly DataColumnDescriptor AddressChecksum = new DataColumnDescriptor("address_checksum", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>address_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor AddressKey = new DataColumnDescriptor("address_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>city</c>".
		/// </summary>
		public static readonly DataColumnDescriptor City = new DataColumnDescriptor("city", SqlDbType.NVarChar, TelveTro.Common.BrandManager.BrandId == "DPM" ? 128 : 40, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>country</c>".
		/// </summary>
		public static readonly DataColumnDescriptor Country = new DataColumnDescriptor("country", SqlDbType.NVarChar, TelveTro.Common.BrandManager.BrandId == "DPM" ? 128 : 25, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>county</c>".
		/// </summary>
		public static readonly DataColumnDescriptor County = new DataColumnDescriptor("county", SqlDbType.NVarChar, TelveTro.Common.BrandManager.BrandId == "DPM" ? 128 : 25, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>postal_code</c>".
		/// </summary>
		public static readonly DataColumnDescriptor PostalCode = new DataColumnDescriptor("postal_code", SqlDbType.NVarChar, 10, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>state_abbreviation</c>".
		/// </summary>
		public static readonly DataColumnDescriptor StateAbbreviation = new DataColumnDescriptor("state_abbreviation", SqlDbType.NVarChar, 2, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defines the column "<c>update__staff_KEY</c>".
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadonlyColumn);

		/// <summary>
		/// Defines the column "<c>update_date_utc</c>".
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.ReadonlyColumn);

		#endregion

		#region Singleton Property and code
		/// <summary>
		/// Every column descriptor is static, so one shared instance serves all callers.
		/// </summary>
		static readonly AddressEntity _instance = new AddressEntity();

		/// <summary>
		/// Gets the single instance of the Entity metadata.
		/// </summary>
		public static AddressEntity Instance { get { return _instance; } }

		/// <summary>
		/// The constructor is private so Instance stays the only AddressEntity.
		/// </summary>
		private AddressEntity()
		{
		}

		#endregion

		#region EntityBase abstract property overrides

		/// <summary>
		/// Implements <see cref="EntityBase.TableName"/>.
		/// </summary>
		public override String TableName { get { return _TableName; } }

		/// <summary>
		/// Implements <see cref="EntityBase.PrimaryKeyName"/>.
		/// </summary>
		public override String PrimaryKeyName { get { return AddressKey; } }

		/// <summary>
		/// Implements <see cref="EntityBase.ReadSource"/>.
		/// </summary>
		public override String ReadSource { get { return _TableName; } }

		/// <summary>
		/// Implements <see cref="EntityBase.RelatedTables"/>.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is fine.")]
		public override RelatedTableEntryCollection RelatedTables { get { return new RelatedTableEntryCollection(new RelatedTableEntry[] { new RelatedTableEntry("Credit_Card", "billing__address_KEY", _TableName, AddressKey) }); } }

		/// <summary>
		/// Implements <see cref="EntityBase.ColumnDescriptors"/>.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is fine.")]
		public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { Address1, Address2, Address3, AddressChecksum, AddressKey, City, Country, County, PostalCode, StateAbbreviation, UpdateStaffKey, UpdateDateUtc})); } }

		/// <summary>
		/// Backing store for <see cref="AddressEntity.ColumnDescriptors"/>
		/// used to avoid re-building the structure over and over.
		/// </summary>
		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Implements <see cref="EntityBase.PersistChanges"/>.
		/// </summary>
		public override Boolean PersistChanges { get { return true; } }

		/// <summary>
		/// Implements <see cref="EntityBase.PrimaryKeyAutoNumberOverride"/>.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride { get { return false; } }

		#endregion
	}
}
