/*
 * Describes the Administrative_Activity_Type lookup table as a single EntityBase instance. It has
 * a key and a description, both flagged ReadOnly, and PersistChanges returns false. The
 * description column serves as the identifier. RelatedTables reports one dependent table,
 * Activity, through its administrative_activity_type_KEY column.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class AdministrativeActivityTypeEntity : EntityBase
	{
        private static readonly AdministrativeActivityTypeEntity _instance = new AdministrativeActivityTypeEntity();

        public const string _TableName = "Administrative_Activity_Type";

		/// <summary>
		/// No relation check here, since this entity has no foreign keys of its own; the getter
		/// just returns the eager instance.
		/// </summary>
		public static AdministrativeActivityTypeEntity Instance { get { return _instance; } }

		private AdministrativeActivityTypeEntity() { }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return AdministrativeActivityTypeKey.ColumnName; } }
        public override string ReadSource { get { return AdministrativeActivityTypeEntity._TableName; } }

        public override bool HasIdentifier { get { return true; } }
        /// <summary>
        /// The identifier is the description column, with the key as PrimaryKeyName.
        /// </summary>
        public override string IdentifierName { get { return Description.ColumnName; } }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // A new collection is built on each read, unlike ColumnDescriptors, which is
                // cached.
                return new RelatedTableEntryCollection(new RelatedTableEntry[]
                {
                    new RelatedTableEntry("Activity", "administrative_activity_type_KEY", AdministrativeActivityTypeEntity._TableName, AdministrativeActivityTypeKey.ColumnName)
                });
            }
        }

        #region column descriptors ...
        public static readonly DataColumnDescriptor AdministrativeActivityTypeKey = new DataColumnDescriptor("administrative_activity_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        /// <summary>
        /// The collation name goes in the fifth argument; the non-text key column passes null
        /// there.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { AdministrativeActivityTypeKey, Description });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        /// <summary>
        /// Returns false, matching the ReadOnly flags on both columns.
        /// </summary>
        public override bool PersistChanges { get { return false; } }
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
