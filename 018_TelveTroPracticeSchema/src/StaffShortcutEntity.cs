namespace TelveTro.PracticeSchema
{
   using System;

   using JetBrains.Annotations;

   using TelveTro.Common;
   using TelveTro.Common.DataService;

   /// <summary>
   ///   Entity for Staff_Shortcut table.
   /// </summary>
   [CLSCompliant(false)]
   public class StaffShortcutEntity : EntityBase
   {
      /// <summary>
      ///   A static reference to this object for faster access.
      /// </summary>
      [UsedImplicitly]
      // ReSharper disable once InconsistentNaming
      private static readonly StaffShortcutEntity _instance = new StaffShortcutEntity();

      private static bool _performedSanityCheck;

      /// <summary>
      ///   Gets the single instance of the <see cref="StaffShortcutEntity"/> class.
      /// </summary>
      #region StaffShortcutEntity - Constructor

      [PublicAPI]
      public static StaffShortcutEntity Instance
      {
         get
         {
#if TRACE
            if (!_performedSanityCheck)
            {
               _performedSanityCheck = true;
               if (string.Compare(RelationToStaffShortcutGroup, DataSetTools.BuildRelationName(_TableName, (string)StaffShortcutGroupKey, StaffShortcutGroupEntity._TableName, (string)StaffShortcutGroupEntity.StaffShortcutGroupKey), StringComparison.Ordinal) != 0)
               {
                  throw new InvalidOperationException("RelationToStaffShortcutGroup");
               }
            }
#endif

            return _instance;
         }
      }

      private StaffShortcutEntity()
      {
      }

      #endregion StaffShortcutEntity - Constructor

      public const string _TableName = "Staff_Shortcut";

      public const string RelationToStaffShortcutGroup = "FK_Staff_Shortcut__Staff_Shortcut_Group";

      #region StaffShortcutEntity - AddRelationsmethod

      /// <summary>
      ///   Adds the any relations to the DataSet that are necessary for this DataDefinition specification.
      /// </summary>
      /// <param name="ds">The dataset.</param>
      public override void AddRelations(System.Data.DataSet ds)
      {
         DataSetTools.AddRelation(ds, StaffShortcutGroupEntity._TableName, (string)StaffShortcutGroupEntity.StaffShortcutGroupKey, _TableName, (string)StaffShortcutGroupKey);
      }

      #endregion StaffShortcutEntity - AddRelationsmethod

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
            return (string)StaffShortcutKey;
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

#region StaffShortcutEntity - ColumnDescriptors property

      /// <summary>The column definitions for the Staff_Shortcut table.</summary>
      /// <remarks>Interned strings have been used wherever possible to reduce memory and performance footprint.</remarks>
      public static readonly DataColumnDescriptor StaffShortcutKey = new DataColumnDescriptor("staff_shortcut_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      public static readonly DataColumnDescriptor StaffShortcutGroupKey = new DataColumnDescriptor("staff_shortcut_group_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", System.Data.SqlDbType.NVarChar, 2048, 0, string.Intern("Latin1_General_CI_AS"), @"", DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 260, 0, string.Intern("Latin1_General_CI_AS"), @"", DataColumnDescriptorOptions.None);

      public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      private static DataColumnDescriptorCollection _columnDescriptors;

      public override DataColumnDescriptorCollection ColumnDescriptors
      {
         get
         {
            return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                      {
                                                                                         StaffShortcutKey, UpdateStaffKey, UpdateDateUtc, StaffShortcutGroupKey, Target, Description, Sort
                                                                                      }));
         }
      }

#endregion StaffShortcutEntity - ColumnDescriptors property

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
