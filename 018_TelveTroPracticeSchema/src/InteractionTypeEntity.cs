/*
 * Describes the Interaction_Type lookup table, which has only a key and a description used as the
 * identifier. Instance returns the one shared object without a relation check, because this entity
 * declares no relations of its own. RelatedTables names Interaction_Subtype as the table pointing
 * here, and ColumnDescriptors caches the two columns.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [UsedImplicitly,CLSCompliant(false)]
    public class InteractionTypeEntity : EntityBase
    {
        /// <summary>
        /// Created at type initialisation; Instance returns it directly.
        /// </summary>
        private static readonly InteractionTypeEntity _instance = new InteractionTypeEntity();

        private InteractionTypeEntity()
        { }

        public static InteractionTypeEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        public const string _TableName = "Interaction_Type";


        /// <summary>
        /// Int key, flagged StringId like the description. InteractionSubtypeEntity's
        /// interaction_type_KEY column has the same type and name.
        /// </summary>
        public static readonly DataColumnDescriptor InteractionTypeKey = new DataColumnDescriptor("interaction_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.StringId);
        /// <summary>
        /// Up to 250 characters, case-insensitive, defaulting to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.StringId);

		#region IEntity implementation
        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return InteractionTypeKey.ColumnName; } }
        /// <summary>
        /// Reads straight from the table rather than a view.
        /// </summary>
        public override string ReadSource { get { return InteractionTypeEntity._TableName; } }
        public override bool HasIdentifier { get { return true; } }
        /// <summary>
        /// With HasIdentifier true, description is the column that identifies a row.
        /// </summary>
        public override string IdentifierName { get { return Description.ColumnName; } }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Rebuilt on each read. Its single entry mirrors the relation added in
                // InteractionSubtypeEntity.AddRelations.
                return new RelatedTableEntryCollection
						   (
						   	   new RelatedTableEntry
                               (
                                   "Interaction_Subtype",
                                   "interaction_type_KEY", 
								   _TableName,
                                   InteractionTypeEntity.InteractionTypeKey.ColumnName
                                   )

						   );
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Cached after the first read; the array order is the order of the columns.
                return _columnDescriptors ??
                       (_columnDescriptors =
                        new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
InteractionTypeKey,
Description
}));
            }
        }

        public override bool PersistChanges
        {
            get
            {
                // False, as for the other lookup entity.
                return false;
            }
        }

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get { return false;  }
		}

		#endregion
	}
}
