/*
 * Describes the Firm_Dashboard_Layout table, which links a firm to a dashboard layout type and an
 * optional dashboard layout. The first read of Instance checks two relation-name constants against
 * DataSetTools.BuildRelationName and throws if either differs. AddRelations adds the same two
 * parent relations to a DataSet. The Dashboard_Layout_Type parent is named through its entity
 * class, while the Firm parent is named only by string literals.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Firm_Dashboard_Layout</para>
	///</summary>
	[CLSCompliant(false)]
	public class FirmDashboardLayoutEntity : EntityBase
	{
		public const string _TableName = "Firm_Dashboard_Layout";

		#region Column Descriptors
		public static readonly DataColumnDescriptor FirmDashboardLayoutKey = new DataColumnDescriptor("firm_dashboard_layout_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Foreign key to the Firm table, which this file names only by the literals "Firm" and
		/// "firm_KEY" rather than through an entity class.
		/// </summary>
		public static readonly DataColumnDescriptor FirmKey = new DataColumnDescriptor("firm_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor DashboardLayoutTypeKey = new DataColumnDescriptor("dashboard_layout_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Flagged Nullable, and unlike the other two foreign keys it has no relation constant, no
		/// check and no AddRelations call.
		/// </summary>
		public static readonly DataColumnDescriptor DashboardLayoutKey = new DataColumnDescriptor("dashboard_layout_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		#endregion

		/// <summary>
		/// Records that the relation-name check has run.
		/// </summary>
		private static Boolean _performedSanityCheck;
		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		/// <summary>
		/// Provides the constant string used for accessing the relation to DashboardLayoutType
		/// </summary>
		public const string RelationToDashboardLayoutType = "FK_Firm_Dashboard_Layout__Dashboard_Layout_Type";

		/// <summary>
		/// Provides the constant string used for accessing the relation to Firm
		/// </summary>
		public const string RelationToFirm = "FK_Firm_Dashboard_Layout__Firm";

		private static readonly FirmDashboardLayoutEntity _instance = new FirmDashboardLayoutEntity();
		public static FirmDashboardLayoutEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// Set before the comparisons, so a failing check throws only on the first read
					// of Instance.
					_performedSanityCheck = true;
					// Ordinal comparison with child table and key first, then the parent entity's
					// table and key descriptors.
					if (String.Compare(RelationToDashboardLayoutType, DataSetTools.BuildRelationName(FirmDashboardLayoutEntity._TableName, FirmDashboardLayoutEntity.DashboardLayoutTypeKey, DashboardLayoutTypeEntity._TableName, DashboardLayoutTypeEntity.DashboardLayoutTypeKey), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToDashboardLayoutType");
					}
					// Here the parent table and key are literals, so renaming that table or column
					// means editing this check and AddRelations together.
					if (String.Compare(RelationToFirm, DataSetTools.BuildRelationName(FirmDashboardLayoutEntity._TableName, FirmDashboardLayoutEntity.FirmKey, "Firm", "firm_KEY"), StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToFirm");
					}
				}
				return FirmDashboardLayoutEntity._instance;
			}
		}

		private FirmDashboardLayoutEntity()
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
			// The Dashboard_Layout_Type relation is added first, taking its parent table and key
			// from that entity class.
			DataSetTools.AddRelation(ds, DashboardLayoutTypeEntity._TableName, DashboardLayoutTypeEntity.DashboardLayoutTypeKey, FirmDashboardLayoutEntity._TableName, FirmDashboardLayoutEntity.DashboardLayoutTypeKey);
			// Uses the same literals as the check above, with this table's FirmKey descriptor as
			// the child column.
			DataSetTools.AddRelation(ds, "Firm", "firm_KEY", FirmDashboardLayoutEntity._TableName, FirmDashboardLayoutEntity.FirmKey);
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
				return FirmDashboardLayoutKey;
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

		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Cached after the first read, with the key first and the nullable layout key
					// last.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { FirmDashboardLayoutEntity.FirmDashboardLayoutKey, FirmDashboardLayoutEntity.FirmKey, FirmDashboardLayoutEntity.DashboardLayoutTypeKey, FirmDashboardLayoutEntity.DashboardLayoutKey });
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
