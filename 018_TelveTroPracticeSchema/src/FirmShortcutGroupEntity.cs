/*
 * Describes the Firm_Shortcut_Group table, which holds named, sortable groups that Firm_Shortcut
 * rows point to. It offers the shared instance, five column descriptors cached on first use,
 * Description as the identifier, and one RelatedTables entry for Firm_Shortcut. It reports
 * PersistChanges as true and PrimaryKeyAutoNumberOverride as false, and it checks no relation
 * names because it has no parent table.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Firm_Shortcut_Group</para>
	///</summary>
	[CLSCompliant(false)]
	public class FirmShortcutGroupEntity : EntityBase
	{
		public const string _TableName = "Firm_Shortcut_Group";

		#region Column Descriptors
		public static readonly DataColumnDescriptor FirmShortcutGroupKey = new DataColumnDescriptor("firm_shortcut_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// nvarchar with a length of 250, against the 260 used for Firm_Shortcut descriptions.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The audit columns are the only ones flagged Nullable, each with a DBNull default.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		private static readonly FirmShortcutGroupEntity _instance = new FirmShortcutGroupEntity();
		public static FirmShortcutGroupEntity Instance
		{
			get
			{
				return FirmShortcutGroupEntity._instance;
			}
		}

		private FirmShortcutGroupEntity()
		{
		}
		#endregion

		#region EntityBase members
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
				return FirmShortcutGroupKey;
			}
		}

		/// <summary>
		/// The source of the DataSet used for all read operations (View or Table)
		/// </summary>
		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}

		public override Boolean HasIdentifier
		{
			get
			{
				return true;
			}
		}

		public override String IdentifierName
		{
			get
			{
				// Description names each group, returned through the descriptor's string
				// conversion.
				return FirmShortcutGroupEntity.Description;
			}
		}

		/// <summary>
		/// The collection of tables that reference this one.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// A new collection on each read; the child column firm_shortcut_group_KEY must
				// match FirmShortcutEntity.FirmShortcutGroupKey.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry[] {
					new RelatedTableEntry("Firm_Shortcut", "firm_shortcut_group_KEY", FirmShortcutGroupEntity._TableName, FirmShortcutGroupEntity.FirmShortcutGroupKey)});
			}
		}
		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Cached in the static field; here the audit columns come last, unlike
					// Firm_Shortcut, where they follow the key.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { FirmShortcutGroupEntity.FirmShortcutGroupKey, FirmShortcutGroupEntity.Description, FirmShortcutGroupEntity.Sort, FirmShortcutGroupEntity.UpdateStaffKey, FirmShortcutGroupEntity.UpdateDateUtc });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				// True, so unlike the lookup entities with PersistChanges false, none of its
				// columns is flagged ReadOnly.
				return true;
			}
		}

		public override Nullable<Boolean> PrimaryKeyAutoNumberOverride
		{
			get 
			{
				return false;
			}
		}
		#endregion
	}
}
