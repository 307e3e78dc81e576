/*
 * Describes the Firm_Shortcut table: shortcuts that each belong to a Firm_Shortcut_Group and carry
 * a target, a description, a sort value and audit columns. The first read of Instance checks the
 * single relation-name constant against DataSetTools.BuildRelationName and throws on a mismatch.
 * AddRelations adds that one parent relation to a DataSet. Description serves as the identifier,
 * and the entity reports PersistChanges true and PrimaryKeyAutoNumberOverride false.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Firm_Shortcut</para>
	///</summary>
	[CLSCompliant(false)]
	public class FirmShortcutEntity : EntityBase
	{
		public const string _TableName = "Firm_Shortcut";

		#region Column Descriptors
		public static readonly DataColumnDescriptor FirmShortcutKey = new DataColumnDescriptor("firm_shortcut_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Flagged Nullable with a DBNull default, as is the update date that follows.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		/// <summary>
		/// Foreign key to Firm_Shortcut_Group; not Nullable, and its name matches the parent's key
		/// column.
		/// </summary>
		public static readonly DataColumnDescriptor FirmShortcutGroupKey = new DataColumnDescriptor("firm_shortcut_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// nvarchar with a length of 2048, much longer than the 260 of the description.
		/// </summary>
		public static readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", SqlDbType.NVarChar, 2048, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 260, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		/// <summary>
		/// Sort is not flagged Nullable, yet its default is DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		#endregion

		/// <summary>
		/// Records that the relation-name check has run.
		/// </summary>
		private static Boolean _performedSanityCheck;
		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		/// <summary>
		/// Provides the constant string used for accessing the relation to FirmShortcutGroup
		/// </summary>
		public const string RelationToFirmShortcutGroup = "FK_Firm_Shortcut__Firm_Shortcut_Group";

		private static readonly FirmShortcutEntity _instance = new FirmShortcutEntity();
		public static FirmShortcutEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// Set before the comparison, so a mismatch throws only on the first read of
					// Instance.
					_performedSanityCheck = true;
					// Child table and key come first, then the parent entity's table and key,
					// compared ordinally with the constant.
					if (String.Compare(RelationToFirmShortcutGroup, DataSetTools.BuildRelationName(FirmShortcutEntity._TableName, FirmShortcutEntity.FirmShortcutGroupKey, FirmShortcutGroupEntity._TableName, FirmShortcutGroupEntity.FirmShortcutGroupKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToFirmShortcutGroup");
					}
				}
				return FirmShortcutEntity._instance;
			}
		}

		private FirmShortcutEntity()
		{
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Adds relation(s) with parent tables to a DataSet.
		/// </summary>
		/// <param name="ds">DataSet to receive relations.</param>
		public override void AddRelations(System.Data.DataSet ds)
		{
			// Parent table and key first, then child; this must describe the same link as
			// FirmShortcutGroupEntity.RelatedTables.
			DataSetTools.AddRelation(ds, FirmShortcutGroupEntity._TableName, FirmShortcutGroupEntity.FirmShortcutGroupKey, FirmShortcutEntity._TableName, FirmShortcutEntity.FirmShortcutGroupKey);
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
				return FirmShortcutKey;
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
				// Description is the identifier column, returned through the descriptor's string
				// conversion.
				return FirmShortcutEntity.Description;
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
					// Cached after the first read; the seven columns follow the declaration order
					// above.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { FirmShortcutEntity.FirmShortcutKey, FirmShortcutEntity.UpdateStaffKey, FirmShortcutEntity.UpdateDateUtc, FirmShortcutEntity.FirmShortcutGroupKey, FirmShortcutEntity.Target, FirmShortcutEntity.Description, FirmShortcutEntity.Sort });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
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
