/*
 * Describes the Staff_Rate_Table table as a singleton schema entity with eight columns, a parent
 * relation to Staff and a related-table link from Staff_Billing_Rate. The first Instance access
 * checks that RelationToStaff equals the name DataSetTools builds for the staff_KEY relation, and
 * AddRelations adds that relation to a DataSet. Reads use Staff_Rate_Table_View while TableName
 * stays the base table, and ColumnDescriptors gathers the static metadata into one shared
 * collection.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  [CLSCompliant(false)]
  public class StaffRateTableEntity : EntityBase {
    static bool _performedSanityCheck;
    public new const string _TableName = "Staff_Rate_Table";
    public const string RelationToStaff = "FK_Staff_Rate_Table__Staff";
    public const string RelationToStaffBillingRate = "FK_Staff_Rate_Table__Staff_Billing_Rate";

    /// <summary>
    /// Singleton instance.
    /// </summary>
    static  public StaffRateTableEntity Instance {
      get
      {
        // The flag is set before the comparison, so later calls return the instance without
        // rebuilding the relation name.
        if (_performedSanityCheck == false) {
          _performedSanityCheck = true;
          // BuildRelationName takes child table and column before parent table and column; a
          // mismatch throws with the constant's name as the message.
          if (string.Compare(RelationToStaff,  DataSetTools
                  .BuildRelationName(_TableName, StaffKey.ColumnName, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0) {
            throw new InvalidOperationException("RelationToStaff");
          }
        }

        return _instance;
      }
    }

    StaffRateTableEntity() { }

    public override void AddRelations(DataSet ds) {
      // Staff is the parent on staff_KEY and this table's staff_KEY is the child, the same pair
      // checked in Instance.
      DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey.ColumnName);
    }

    /// <summary>
    ///   Gets the actual/current (database) name of this table.
    /// </summary>
    /// <value>The name of the current/actual table.</value>
    public override string TableName {
      get { return "Staff_Rate_Table"; }
    }

    /// <summary>Gets the primary key column name of the table.</summary>
    /// <value>Name of the pk column.</value>
    public override string PrimaryKeyName {
      get { return StaffRateTableKey.ColumnName; }
    }

    public override string ReadSource {
      get { return "Staff_Rate_Table_View"; }
    }

    #region  Column Metadata

    /// <summary>
    /// Among the three SmallDateTime dates only EffectiveDate lacks the NotPersisted flag, and
    /// HourlyCost defaults to 0 rather than DBNull.
    /// </summary>
    public static readonly DataColumnDescriptor StaffRateTableKey = new DataColumnDescriptor("staff_rate_table_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , PriorEffectiveDate = new DataColumnDescriptor("prior_effective_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull)
      , EffectiveDate = new DataColumnDescriptor("effective_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , NextEffectiveDate = new DataColumnDescriptor("next_effective_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull)
      , HourlyCost = new DataColumnDescriptor("hourly_cost", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);

    #endregion

    static readonly StaffRateTableEntity _instance = new StaffRateTableEntity();

    /// <summary>
    /// Builds a new collection on each access, pairing Staff_Billing_Rate's staff_rate_table_KEY
    /// column with this table's key column.
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables {
      get {
        return new RelatedTableEntryCollection(new[] { new RelatedTableEntry("Staff_Billing_Rate", "staff_rate_table_KEY",
                                                           _TableName, StaffRateTableKey.ColumnName) });
      }
    }

    static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>Gets the schema column descriptors.</summary>
    /// <value>The schema column descriptors.</value>
    public override DataColumnDescriptorCollection ColumnDescriptors {
      get {
        // Built once on first access and reused; the array order fixes the order of the
        // descriptors.
        if (_columnDescriptors == null) {
          _columnDescriptors = new DataColumnDescriptorCollection(new[] { StaffRateTableKey, UpdateStaffKey, UpdateDateUtc, StaffKey, PriorEffectiveDate, EffectiveDate, NextEffectiveDate, HourlyCost });
        }
        return _columnDescriptors;
      }
    }

    /// <summary>
    ///   Indicates whether or not this table should be persisted on updates.
    /// </summary>
    public override bool PersistChanges {
      get { return true; }
    }
  }
}
