/*
 * Describes the Staff_Skill_Area table as a single shared schema object: its table name, key
 * column, identifier column, the five column descriptors and the two tables that refer back to it.
 * Callers reach it only through Instance. Reads and writes both use the table name directly, and
 * PersistChanges is true. Unlike the shortcut entities, it has no TRACE-time relation-name check
 * and no AddRelations override.
 */
namespace TelveTro.PracticeSchema
 {
   using System;

   using JetBrains.Annotations;

   using TelveTro.Common;
   using TelveTro.Common.DataService;

   /// <summary>
   ///   Entity for Staff_Skill_Area table.
   /// </summary>
   [CLSCompliant(false)]
   public class StaffSkillAreaEntity : EntityBase
   {
      /// <summary>
      ///   A static reference to this object for faster access.
      /// </summary>
      [UsedImplicitly]
      // ReSharper disable once InconsistentNaming
      private static readonly StaffSkillAreaEntity _instance = new StaffSkillAreaEntity();

      /// <summary>
      ///   Gets the single instance of the <see cref="StaffSkillAreaEntity"/> class.
      /// </summary>
      #region StaffSkillAreaEntity - Constructor

      [PublicAPI]
      public static StaffSkillAreaEntity Instance
      {
         get
         {
            // Returns the one object created by the static field initializer, so every caller
            // shares the same descriptors and caches.
            return _instance;
         }
      }

      /// <summary>
      /// Private so that _instance stays the only object of this type.
      /// </summary>
      private StaffSkillAreaEntity()
      {
      }

      #endregion StaffSkillAreaEntity - Constructor

      public const string _TableName = "Staff_Skill_Area";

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
            // Takes the key column's name through DataColumnDescriptor's explicit string
            // conversion, so renaming the descriptor's column changes this value too.
            return (string)StaffSkillAreaKey;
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
            // Paired with HasIdentifier returning true: the description column is named as this
            // table's identifier.
            return (string)Description;
         }
      }

      /// <summary>The column definitions for the Staff_Skill_Area table.</summary>
      /// <remarks>Interned strings have been used wherever possible to reduce memory and performance footprint.</remarks>
      public static readonly DataColumnDescriptor StaffSkillAreaKey = new DataColumnDescriptor("staff_skill_area_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

      /// <summary>
      /// This is the only entity here with a Timestamp row-version column; its size and scale are 0
      /// and it allows DBNull.
      /// </summary>
      public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", System.Data.SqlDbType.Timestamp, 0, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

      /// <summary>
      /// Limited to 250 characters, while the shortcut entities' description columns allow 260.
      /// </summary>
      public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), @"", DataColumnDescriptorOptions.None);

      /// <summary>
      /// Filled on the first read of ColumnDescriptors and reused after that.
      /// </summary>
      private static DataColumnDescriptorCollection _columnDescriptors;

      public override RelatedTableEntryCollection RelatedTables
      {
         get
         {
            // A new collection is built on every read rather than cached. Both entries link a
            // child table's staff_skill_area_KEY column to this table's key column.
            return new RelatedTableEntryCollection(
                                                   new[]
                                                      {
                                                                           new RelatedTableEntry("Staff_Area_Rating", "staff_skill_area_KEY", _TableName, (string)StaffSkillAreaKey),
                                                                           new RelatedTableEntry("Staff_Skill_Area_Rating", "staff_skill_area_KEY", _TableName, (string)StaffSkillAreaKey)
                                                                        });
         }
      }

      public override DataColumnDescriptorCollection ColumnDescriptors
      {
         get
         {
            // The array order sets the order of the descriptors in the collection.
            return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                      {
                                                                                         StaffSkillAreaKey, RowVersion, UpdateStaffKey, UpdateDateUtc, Description
                                                                                      }));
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
