/*
 * Describes the read-only shape of the Staff_Time_By_Activity_Portlet_Data table for the data
 * service layer through one shared instance. The constant strings give the table and column names.
 * The static descriptors build on those names to give each column's SQL type, size and default.
 * ColumnDescriptors gathers the descriptors into one cached collection the first time it is read.
 * PersistChanges reports false, and the primary key is reported as the activity column.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
   [CLSCompliant(false)]
   public class StaffTimeByActivityPortletDataEntity : EntityBase   {

      #region  Instance Methods

      /// <summary>
      /// Singleton instance of the <see cref="StaffTimeByActivityPortletDataEntity"/> class.
      /// </summary>
      private StaffTimeByActivityPortletDataEntity() 
      {
      }

      #endregion

      #region  Instance Properties

      /// <summary>
      /// Singleton instance of the <see cref="StaffTimeByActivityPortletDataEntity"/> class.
      /// </summary>
      public static StaffTimeByActivityPortletDataEntity Instance 
      {
         get
         {
            return instance;
         }
     }

      /// <summary>
      /// Database table name.
      /// </summary>
      public override string TableName
      {
         get
         {
            return _TableName;
         }
      }

      /// <summary>
      /// Primary key column name.
      /// </summary>
      public override string PrimaryKeyName
      {
         get
         {
            // The key is the activity column alone, even though each row also carries a staff key
            // and a sheet date.
            return ActivityKey;
         }
      }

      /// <summary>
      /// Column descriptors.
      /// </summary>
      public override DataColumnDescriptorCollection ColumnDescriptors
      {
         get
         {
            // The collection is built on the first read and then reused. The descriptor fields are
            // static readonly, so they are already set when this runs. The order listed here is
            // the order the collection receives.
            if (_columnDescriptors == null) 
               _columnDescriptors = new DataColumnDescriptorCollection(
                  StaffKeyColumnDescriptor,
                  SheetDateColumnDescriptor,
                  ActivityKeyColumnDescriptor,
                  ActivityDescriptionColumnDescriptor,
                  TotalUnitsColumnDescriptor
               );
            return _columnDescriptors;
         }
      }

      /// <summary>
      /// {@inheritDoc}
      /// </summary>
      public override bool PersistChanges
      {
         get
         {
            // Always false, as with Statement_Selection, whereas entities such as Standard_Text
            // return true.
            return false;
         }
      }

      #endregion

      #region  Static Fields

      public const string _TableName = @"Staff_Time_By_Activity_Portlet_Data";

      /// <summary>
      /// These names are shared by the descriptors below and by PrimaryKeyName, so changing a name
      /// here changes it in both places.
      /// </summary>
      public const string StaffKey = @"staff_KEY";
      public const string SheetDate = @"sheet_date";
      public const string ActivityKey = @"activity_KEY";
      public const string ActivityDescription = @"activity__description";
      public const string TotalUnits = @"total_units";
      private static DataColumnDescriptorCollection _columnDescriptors;
      /// <summary>
      /// Created during static initialization. The constructor is empty, so it does not matter that
      /// this runs before the descriptors below are created.
      /// </summary>
      private static readonly StaffTimeByActivityPortletDataEntity instance = new StaffTimeByActivityPortletDataEntity();

      #endregion
      #region  Static Properties

      /// <summary>
      /// The arguments follow the order that the Statement_Selection descriptors label: column
      /// name, SQL type, size, precision, default value, then two flags. For example, total_units
      /// is a Decimal with 38 and 2. Only the description column defaults to an empty string; every
      /// other column defaults to DBNull.
      /// </summary>
      public static readonly DataColumnDescriptor
                             StaffKeyColumnDescriptor =
         new DataColumnDescriptor(
           StaffKey, 
            SqlDbType.Int, 
            10, 
            0, 
            System.DBNull.Value,

            false,
            true
         ),
                             SheetDateColumnDescriptor =
         new DataColumnDescriptor(
           SheetDate, 
            SqlDbType.SmallDateTime, 
            16, 
            0, 
            System.DBNull.Value,

            false,
            true
         ),
                             ActivityKeyColumnDescriptor =
         new DataColumnDescriptor(
           ActivityKey, 
            SqlDbType.Int, 
            10, 
            0, 
            System.DBNull.Value,

            false,
            false
         ),
                             ActivityDescriptionColumnDescriptor =
         new DataColumnDescriptor(
           ActivityDescription, 
            SqlDbType.NVarChar, 
            30, 
            0, 
            "",

            false,
            false
         ),
                             TotalUnitsColumnDescriptor =
         new DataColumnDescriptor(
           TotalUnits, 
            SqlDbType.Decimal, 
            38, 
            2, 
            System.DBNull.Value,

            false,
            false
         );

      #endregion


   }
}
