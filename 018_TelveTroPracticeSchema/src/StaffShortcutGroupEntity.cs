namespace TelveTro.PracticeSchema
{
   using System;

   using JetBrains.Annotations;

   using TelveTro.Common;
   using TelveTro.Common.DataService;

   /// <summary>
   ///   Entity for Staff_Shortcut_Group table.
   /// </summary>
   [CLSCompliant(false)]
   public class StaffShortcutGroupEntity : EntityBase
   {
      /// <summary>
      ///   A static reference to this object for faster access.
      /// </summary>
      [UsedImplicitly]
      // ReSharper disable once InconsistentNaming
      private static readonly StaffShortcutGroupEntity _instance = new StaffShortcutGroupEntity();

      private static bool _performedSanityCheck;

      /// <summary>
      ///   Gets the single instance of the <see cref="StaffShortcutGroupEntity"/> class.
      /// </summary>
      #region StaffShortcutGroupEntity - Constructor

      [PublicAPI]
      public static StaffShortcutGroupEntity Instance
      {
         get
         {
#if TRACE
            if (!_performedSanityCheck)
            {
               _performedSanityCheck = true;
               if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, (string)StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0)
               {
                  throw new InvalidOperationException("RelationToStaff");
               }
            }
#endif

            return _instance;
         }
      }

      private StaffShortcutGroupEntity()
      {
      }

      #endregion StaffShortcutGroupEntity - Constructor

      public const string _TableName = "Staff_Shortcut_Group";

      public const string RelationToStaff = "FK_Staff_Shortcut_Group__Staff";

      #region StaffShortcutGroupEntity - AddRelationsmethod

      /// <summary>
      ///   Adds the any relations to the DataSet that are necessary for this DataDefinition specification.
      /// </summary>
      /// <param name="ds">The dataset.</param>
      public override void AddRelations(System.Data.DataSet ds)
      {
         DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, (string)StaffKey);
      }

      #endregion StaffShortcutGroupEntity - AddRelationsmethod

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
            return (string)StaffShortcutGroupKey;
         }
      }

      public override string ReadSource
      {
         get
         {
            return _TableName;
         }
      }

      public override bool HasIdentifier
      {
         get
         {
            return true;
         }
      }

      public override string IdentifierName
      {
         get
         {
            return (string)Description;
         }
      }

      /// <summary>The column definitions for the Staff_Shortcut_Group table.</summary>
      /// <remarks>Interned strings have been used wherever possible to reduce memory and performance footprint.</remarks>
      public static readonly DataColumnDescriptor StaffShortcutGroupKey = new DataColumnDescriptor("staff_shortcut_group_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 260, 0, string.Intern("Latin1_General_CI_AS"), @"", DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      private static DataColumnDescriptorCollection _columnDescriptors;

      public override RelatedTableEntryCollection RelatedTables
      {
         get
         {
            return new RelatedTableEntryCollection(
                                                   new[]
                                                      {
                                                                           new RelatedTableEntry("Staff_Shortcut", "staff_shortcut_group_KEY", _TableName, (string)StaffShortcutGroupKey)
                                                                        });
         }
      }

      public override DataColumnDescriptorCollection ColumnDescriptors
      {
         get
         {
            return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                      {
                                                                                         StaffShortcutGroupKey, Description, Sort, StaffKey, UpdateStaffKey, UpdateDateUtc
                                                                                      }));
         }
      }

      public override System.Nullable<bool> PrimaryKeyAutoNumberOverride
      {
         get
         {
            return false;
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
