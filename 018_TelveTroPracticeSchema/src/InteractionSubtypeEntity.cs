/*
 * Describes the Interaction_Subtype lookup table: subtype rows that each point to an
 * Interaction_Type and carry a description used as their identifier. The first read of Instance
 * checks the single relation-name constant, and AddRelations joins the table to Interaction_Type.
 * RelatedTables names Interaction as the table referring back to it, and ColumnDescriptors caches
 * its three columns. PersistChanges is false and reads go to Interaction_Subtype_View.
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
    public class InteractionSubtypeEntity : EntityBase
    {
        /// <summary>
        /// Created once at type initialisation and reached only through Instance.
        /// </summary>
        private static readonly InteractionSubtypeEntity _instance = new InteractionSubtypeEntity();
        private static bool _performedSanityCheck;

        private InteractionSubtypeEntity()
        { }

        public static InteractionSubtypeEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    // Set before the check, so the check runs at most once even if it throws.
                    _performedSanityCheck = true;

                    // The check requires BuildRelationName(Interaction_Subtype,
                    // interaction_type_KEY, Interaction_Type, interaction_type_KEY) to equal the
                    // constant exactly.
                    if (string.Compare(RelationToInteractionType,
                                    DataSetTools.BuildRelationName(_TableName,
                                                                  InteractionTypeKey.ColumnName,
                                                                  InteractionTypeEntity._TableName,
                                                                  InteractionTypeEntity.InteractionTypeKey.ColumnName),
                                    StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToInteractionType");
                    }
                }
                return _instance;
            }
        }

        public const string _TableName = "Interaction_Subtype";

		#region Relationship Constants 
		public const string RelationToInteractionType = "FK_Interaction_Subtype__Interaction_Type";
		#endregion 

        /// <summary>
        /// TinyInt key; Interaction's interaction_subtype_KEY column must keep the same type for
        /// the relation between them.
        /// </summary>
        public static readonly DataColumnDescriptor InteractionSubtypeKey = new DataColumnDescriptor("interaction_subtype_KEY", SqlDbType.TinyInt, 3, 0, null, DBNull.Value, DataColumnDescriptorOptions.StringId);
        public static readonly DataColumnDescriptor InteractionTypeKey = new DataColumnDescriptor("interaction_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.StringId);
        /// <summary>
        /// All three columns are flagged StringId; the description is up to 250 characters with
        /// case-insensitive collation.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.StringId);

        #region Relations
        /// <summary>
        /// Matches the relation that InteractionTypeEntity lists among its RelatedTables.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                InteractionTypeEntity._TableName,
                InteractionTypeEntity.InteractionTypeKey.ColumnName,
                _TableName,
                InteractionTypeKey.ColumnName);
        }
        #endregion

		#region IEntity implementation
        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return InteractionSubtypeKey.ColumnName; } }
        /// <summary>
        /// Reads from Interaction_Subtype_View, while TableName stays the table itself.
        /// </summary>
        public override string ReadSource { get { return InteractionSubtypeEntity._TableName + "_View"; } }
        public override bool HasIdentifier { get { return true; } }
        /// <summary>
        /// Together with HasIdentifier, names the description column as the identifier for a row.
        /// </summary>
        public override string IdentifierName { get { return Description.ColumnName; } }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Lists Interaction, which refers to this table through interaction_subtype_KEY;
                // InteractionEntity declares the matching relation.
                return new RelatedTableEntryCollection
						   (
						   	   new RelatedTableEntry
                               (
                                   "Interaction",
                                   "interaction_subtype_KEY", 
								   _TableName,
                                   InteractionSubtypeEntity.InteractionSubtypeKey.ColumnName
                                   )

						   );
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on the first read and reused afterwards.
                return _columnDescriptors ??
                       (_columnDescriptors =
                        new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
InteractionSubtypeKey,
InteractionTypeKey,
Description
}));
            }
        }

        public override bool PersistChanges
        {
            get
            {
                // False here, unlike Interaction.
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
