/*
 * Describes the Firm_Date table through one shared object. Its eight columns are static readonly
 * fields created at type initialization. Rows are read from Firm_Date_View, firm_date_KEY is the
 * primary key, and PersistChanges reports true. AddRelations links Firm_Date_Type to Firm_Date
 * inside a DataSet. The first read of Instance checks that the RelationToFirmDateType constant
 * matches the name DataSetTools builds for that relation.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
 /// <summary>
 /// Provide the specification for the Firm_Date table for the generic data reader.
 /// </summary>
 [CLSCompliant(false)]
 public class FirmDateEntity
  : EntityBase
 {
  /// <summary>
  /// The private constructor leaves the static `_instance` field as the only object.
  /// </summary>
  private FirmDateEntity() { }

  /// <summary>
  /// Add the relations for the foreign keys.
  /// </summary>
  public override void AddRelations(
   [NotNull] DataSet ds
  )
  {
   // Firm_Date_Type and its key are passed first and Firm_Date with its matching column second,
   // which is the reverse of the order passed to BuildRelationName in Instance.
   DataSetTools.AddRelation(ds, FirmDateTypeEntity._TableName, FirmDateTypeEntity.FirmDateTypeKey, FirmDateEntity._TableName, FirmDateEntity.FirmDateTypeKey);
  }

  public const string _TableName = "Firm_Date";
  public static FirmDateEntity Instance
  {
   get
   {
    // The flag is set before the comparison. If the check throws once, later reads skip it and
    // return the instance.
    if (!_performedSanityCheck)
    {
     _performedSanityCheck = true;

     // The comparison is ordinal, so it is exact and case-sensitive. If the built name differs
     // from the constant in any character, an InvalidOperationException is thrown with
     // "RelationToFirmDateType" as its message.
     if (string.Compare(FirmDateEntity.RelationToFirmDateType, DataSetTools.BuildRelationName(FirmDateEntity._TableName,
        FirmDateEntity.FirmDateTypeKey, FirmDateTypeEntity._TableName, FirmDateTypeEntity.FirmDateTypeKey), StringComparison.Ordinal) != 0)
     {
      throw new InvalidOperationException("RelationToFirmDateType");
     }
    }

    return FirmDateEntity._instance;
   }
  }

  public override string TableName
  {
   [NotNull]
   get { return FirmDateEntity._TableName; }
  }

  public override string PrimaryKeyName
  {
   [NotNull]
   get { return FirmDateEntity.FirmDateKey; }
  }

  /// <summary>
  /// Reads use this view, while TableName still reports Firm_Date.
  /// </summary>
  public override string ReadSource
  {
   [NotNull]
   get { return "Firm_Date_View"; }
  }

  public const string RelationToFirmDateType = "FK_Firm_Date__Firm_Date_Type";

  /// <summary>
  /// Return the column definitions for this table.
  /// </summary>
  [NotNull]
  public override DataColumnDescriptorCollection ColumnDescriptors
  {
   get
   {
    // The collection is built once on first read and reused after that. By then the static
    // readonly fields it lists are already initialized.
    if (_columnDescriptors == null)
    {
     // The key, firm_date_type_KEY and ending_date use NoFlags. The three audit columns allow
     // DBNull, and the two range dates use AllowNullOnInsert.
     _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
      FirmDateEntity.FirmDateKey,
      FirmDateEntity.RowVersion,
      FirmDateEntity.UpdateStaffKey,      
      FirmDateEntity.UpdateDateUtc,
      FirmDateEntity.FirmDateTypeKey,
      FirmDateEntity.EndingDate,
      FirmDateEntity.LowerDateInclusive,
      FirmDateEntity.UpperDateExclusive
      });
    }
    return _columnDescriptors;
   }
  }
  private static DataColumnDescriptorCollection _columnDescriptors;

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor FirmDateKey
   = new DataColumnDescriptor("firm_date_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NoFlags);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor RowVersion
   = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor UpdateStaffKey
   = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor UpdateDateUtc
   = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor FirmDateTypeKey
   = new DataColumnDescriptor("firm_date_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NoFlags);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor EndingDate
   = new DataColumnDescriptor("ending_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.NoFlags);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor LowerDateInclusive
   = new DataColumnDescriptor("lower_date_inclusive", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNullOnInsert);

  /// <summary>
  /// Return the column definitions.
  /// </summary>
  public static readonly DataColumnDescriptor UpperDateExclusive
   = new DataColumnDescriptor("upper_date_exclusive", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNullOnInsert);

  /// <summary>
  /// This returns true on every call, unlike the Financial_Summary entity.
  /// </summary>
  public override bool PersistChanges
  {
   get { return true; }
  }
  /// <summary>
  /// Static initializers run in textual order, so this object is created after all eight descriptor
  /// fields above.
  /// </summary>
  private static readonly FirmDateEntity _instance = new FirmDateEntity();
  /// <summary>
  /// This starts false, so the relation-name check runs on the first read of Instance.
  /// </summary>
  private static bool _performedSanityCheck;
 }
}
