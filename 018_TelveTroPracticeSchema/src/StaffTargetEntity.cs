/*
 * Describes Staff_Target as a single shared schema object whose rows are read from
 * Staff_Target_View, not from the table itself. No primary-key column is named, and PersistChanges
 * is false. It has no identifier or related-table overrides. Fifteen descriptors, all marked
 * Required, cover the staff key, a target date, five target figures and eight actual hour and
 * amount totals.
 */
namespace TelveTro.PracticeSchema
{
   using System;

   using JetBrains.Annotations;

   using TelveTro.Common;
   using TelveTro.Common.DataService;

   /// <summary>
   ///   Entity for Staff_Target table.
   /// </summary>
   [CLSCompliant(false)]
   public class StaffTargetEntity : EntityBase
   {
      /// <summary>
      ///   A static reference to this object for faster access.
      /// </summary>
      [UsedImplicitly]
      // ReSharper disable once InconsistentNaming
      private static readonly StaffTargetEntity _instance = new StaffTargetEntity();

      /// <summary>
      ///   Gets the single instance of the <see cref="StaffTargetEntity"/> class.
      /// </summary>
      #region StaffTargetEntity - Constructor

      [PublicAPI]
      public static StaffTargetEntity Instance
      {
         get
         {
            // Returns the instance created by the static initializer. Unlike the shortcut
            // entities, there is no TRACE-only check before returning.
            return _instance;
         }
      }

      /// <summary>
      /// Private so that Instance is the only way to get this type.
      /// </summary>
      private StaffTargetEntity()
      {
      }

      #endregion StaffTargetEntity - Constructor

      public const string _TableName = "Staff_Target";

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
            // Returns an empty string instead of a column name, so no key column is declared for
            // this entity.
            return string.Empty;
         }
      }

      public override string ReadSource
      {
         get
         {
            // Reads come from the view, while TableName still reports Staff_Target.
            return "Staff_Target_View";
         }
      }

#region StaffTargetEntity - ColumnDescriptors property

      /// <summary>The column definitions for the Staff_Target table.</summary>
      /// <remarks>Interned strings have been used wherever possible to reduce memory and performance footprint.</remarks>
      public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// The 16 and 0 match the precision and scale SQL Server reports for smalldatetime, just as
      /// 10,0 and 23,3 match int and datetime above.
      /// </summary>
      public static readonly DataColumnDescriptor TargetDate = new DataColumnDescriptor("target_date", System.Data.SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// Declared as precision 4 and scale 2, so the largest value is 99.99 hours.
      /// </summary>
      public static readonly DataColumnDescriptor TargetHours = new DataColumnDescriptor("target_hours", System.Data.SqlDbType.Decimal, 4, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// Precision 7 with scale 6 leaves one integer digit, so values stay below 10, for example
      /// 0.850000.
      /// </summary>
      public static readonly DataColumnDescriptor TargetBillablePercent = new DataColumnDescriptor("target_billable_percent", System.Data.SqlDbType.Decimal, 7, 6, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// Precision 9 with scale 2 allows up to 9,999,999.99.
      /// </summary>
      public static readonly DataColumnDescriptor TargetBillableRate = new DataColumnDescriptor("target_billable_rate", System.Data.SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor TargetBillableHours = new DataColumnDescriptor("target_billable_hours", System.Data.SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// The amount uses precision 17, scale 2, which is wider than the target rate and hours
      /// columns.
      /// </summary>
      public static readonly DataColumnDescriptor TargetBillableAmount = new DataColumnDescriptor("target_billable_amount", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// All eight actual columns from here on share precision 17 and scale 2.
      /// </summary>
      public static readonly DataColumnDescriptor ActualHours = new DataColumnDescriptor("actual_hours", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualAmount = new DataColumnDescriptor("actual_amount", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualBillableHours = new DataColumnDescriptor("actual_billable_hours", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualBillableAmount = new DataColumnDescriptor("actual_billable_amount", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualNonbillableHours = new DataColumnDescriptor("actual_nonbillable_hours", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualNonbillableAmount = new DataColumnDescriptor("actual_nonbillable_amount", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualAdministrativeHours = new DataColumnDescriptor("actual_administrative_hours", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      public static readonly DataColumnDescriptor ActualAdministrativeAmount = new DataColumnDescriptor("actual_administrative_amount", System.Data.SqlDbType.Decimal, 17, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Required);

      /// <summary>
      /// Filled on the first read of ColumnDescriptors and reused after that.
      /// </summary>
      private static DataColumnDescriptorCollection _columnDescriptors;

      public override DataColumnDescriptorCollection ColumnDescriptors
      {
         get
         {
            // Lists all fifteen descriptors in declaration order, with the eight actual columns
            // after the seven staff and target columns.
            return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                      {
                                                                                         StaffKey, TargetDate, TargetHours, TargetBillablePercent, TargetBillableRate, TargetBillableHours, TargetBillableAmount, ActualHours, ActualAmount, ActualBillableHours, ActualBillableAmount
                                                                                         ,ActualNonbillableHours, ActualNonbillableAmount, ActualAdministrativeHours, ActualAdministrativeAmount
                                                                                      }));
         }
      }

#endregion StaffTargetEntity - ColumnDescriptors property

      public override System.Nullable<bool> PrimaryKeyAutoNumberOverride
      {
         get
         {
            // Returns false, so the primary key is not treated as auto-numbered.
            return false;
         }
      }

      public override bool PersistChanges
      {
         get
         {
            // This is the only one of the four entities shown whose PersistChanges returns false.
            return false;
         }
      }
   }
}
