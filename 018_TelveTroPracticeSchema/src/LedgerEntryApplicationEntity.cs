/*
 * Describes the Ledger_Entry_Application table to the EntityBase data layer: its column
 * descriptors, its key, its read source and the two relations that tie each row to a from and a to
 * Ledger_Entry row. The class is a single shared object reached through Instance. The first call
 * to Instance compares the hard-coded relation names with the names DataSetTools builds, and
 * throws on a mismatch. AddRelations and that check both use LedgerEntryEntity's table name and
 * key constants, so the two classes must stay in step.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// <para nerdxml_sectionname=""><b>Database Entity:</b> Table Ledger_Entry_Application.</para>
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryApplicationEntity : EntityBase
	{
		/// <summary>
		/// Created during static initialisation through the private constructor; callers reach it
		/// only through Instance.
		/// </summary>
		private static readonly LedgerEntryApplicationEntity _instance = new LedgerEntryApplicationEntity();
		public static LedgerEntryApplicationEntity Instance
		{
			get
			{
				// The flag is set before the comparisons run, so the check happens at most once
				// per process. If it throws, later calls skip it and return the instance.
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;
					// The comparison is ordinal, so any difference in case or characters between
					// the constant and the built name counts as a mismatch. The exception message
					// is the name of the mismatching constant.
					if
					(
						String.Compare
						(
							RelationToLedgerEntryByFromLedgerEntryKey,
							DataSetTools.BuildRelationName(_TableName, FromLedgerEntryKey, LedgerEntryEntity._TableName, LedgerEntryEntity.LedgerEntryKey),
							StringComparison.Ordinal
						)
						!= 0
					)
					{
						throw new InvalidOperationException("RelationToLedgerEntryByFromLedgerEntryKey");
					}

					if
					(
						String.Compare
						(
							RelationToLedgerEntryByToLedgerEntryKey,
							DataSetTools.BuildRelationName(_TableName, ToLedgerEntryKey, LedgerEntryEntity._TableName, LedgerEntryEntity.LedgerEntryKey),
							StringComparison.Ordinal
						)
						!= 0
					)
					{
						throw new InvalidOperationException("RelationToLedgerEntryByToLedgerEntryKey");
					}
				}
				return _instance;
			}
		}
		private LedgerEntryApplicationEntity()
		{
		}
		public const String _TableName = "Ledger_Entry_Application";
		/// <summary>
		/// Adds two relations from Ledger_Entry's key to this table, one through
		/// from__ledger_entry_KEY and one through to__ledger_entry_KEY. Both use the same parent
		/// column, so one ledger entry can sit on either side of an application row.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, LedgerEntryEntity._TableName, LedgerEntryEntity.LedgerEntryKey, _TableName, FromLedgerEntryKey);
			DataSetTools.AddRelation(ds, LedgerEntryEntity._TableName, LedgerEntryEntity.LedgerEntryKey, _TableName, ToLedgerEntryKey);
		}
		public override String TableName { get { return _TableName; } }
		public override String PrimaryKeyName { get { return LedgerEntryApplicationKey; } }
		/// <summary>
		/// Reads use this source, while TableName stays Ledger_Entry_Application.
		/// </summary>
		public override String ReadSource { get { return "Ledger_Entry_Application_View"; } }
		/// <summary>
		/// These literals must equal what DataSetTools.BuildRelationName gives for the matching
		/// table and column names, or the first Instance access throws.
		/// </summary>
		public const String RelationToLedgerEntryByFromLedgerEntryKey = "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY";
		public const String RelationToLedgerEntryByToLedgerEntryKey = "FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY";
		#region Column Descriptors
		public static readonly DataColumnDescriptor LedgerEntryApplicationKey = new DataColumnDescriptor("ledger_entry_application_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.Volatile);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Volatile);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Volatile);
		public static readonly DataColumnDescriptor FromLedgerEntryKey = new DataColumnDescriptor("from__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor ToLedgerEntryKey = new DataColumnDescriptor("to__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Decimal(17,2) allows 15 whole digits and 2 decimals, so 123456789012345.67 fits.
		/// </summary>
		public static readonly DataColumnDescriptor AppliedAmount = new DataColumnDescriptor("applied_amount", SqlDbType.Decimal, 17, 2, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The two type keys and the posted staff key carry Volatile and ReadOnly. The key, link
		/// and amount columns carry None.
		/// </summary>
		public static readonly DataColumnDescriptor FromLedgerEntryLedgerEntryTypeKey = new DataColumnDescriptor("from__ledger_entry__ledger_entry_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Volatile | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor ToLedgerEntryLedgerEntryTypeKey = new DataColumnDescriptor("to__ledger_entry__ledger_entry_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Volatile | DataColumnDescriptorOptions.ReadOnly);
		public static readonly DataColumnDescriptor ToLedgerEntryPostedStaffKey = new DataColumnDescriptor("to__ledger_entry__posted__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Volatile | DataColumnDescriptorOptions.ReadOnly);
		#endregion
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built on first access and then cached in the static field. The
				// array order sets the collection order.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							LedgerEntryApplicationKey,
							RowVersion,
							UpdateStaffKey,
							UpdateDateUtc,
							FromLedgerEntryKey,
							ToLedgerEntryKey,
							AppliedAmount,
							FromLedgerEntryLedgerEntryTypeKey,
							ToLedgerEntryLedgerEntryTypeKey,
							ToLedgerEntryPostedStaffKey
						}
					);
				}
				return _columnDescriptors;
			}
		}
		public override Boolean PersistChanges { get { return true; } }
		private static Boolean _performedSanityCheck;
	}
}
