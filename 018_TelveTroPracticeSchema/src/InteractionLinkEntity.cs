using System;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;


namespace TelveTro.PracticeSchema
{
    /// <summary>
	///    <para>
	///       Represents the Interaction_Link table.
	///    </para>
	///    <para>
	///       This class contains static members that pertain to each column in the table.
	///    </para>
	/// </summary>
	[CLSCompliant(false)]
    public class InteractionLinkEntity : EntityBase
	{
		/// <summary>
		/// Whether the relation constants have already been checked.
		/// </summary>
		private static Boolean _performedSanityCheck = false;

		/// <summary>
		/// The name of the table this class represents.
		/// </summary>
		public const String _TableName = "Interaction_Link";

		
		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-interaction-key-label] to [interaction-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToInteraction"
		/// </para>
		/// </summary>
		public const String RelationToInteraction = "FK_Interaction_Link__Interaction";

		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-link-key-label] to [link-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToLink"
		/// </para>
		/// </summary>
		public const String RelationToLink = "FK_Interaction_Link__Link";

		/// <summary>
		/// The column descriptors of this table, built on first use.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Interaction_Link].[link_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor LinkKey = new DataColumnDescriptor("link_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Interaction_Link].[interaction_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Interaction_Link].[update__staff_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Interaction_Link].[update_date_utc]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        // Implement as a singleton.
        private static readonly InteractionLinkEntity _instance = new InteractionLinkEntity();

        /// <summary>
        /// Public way of accessing the singleton as of the first call to code within the singleton class.
        /// </summary>
        public static InteractionLinkEntity Instance
        {
            get
            {
                // On the first access to this class, throw an exception if there are any mistakes in the relation constants.
                if (!InteractionLinkEntity._performedSanityCheck)
                {
                    // The flag is set before the checks, so only the first access can throw. Later
                    // accesses skip the checks.
                    InteractionLinkEntity._performedSanityCheck = true;
                    
                    // Sanity check the relation to [Interactionby]
                    if (String.Compare(RelationToInteraction, DataSetTools.BuildRelationName(InteractionLinkEntity._TableName, InteractionKey.ColumnName, "Interaction", InteractionEntity.InteractionKey.ColumnName), StringComparison.Ordinal) != 0)
                    {
                        // The built name uses the key column from InteractionEntity, so a rename
                        // there breaks this check on first access.
                        throw new System.InvalidOperationException("RelationToInteraction");
                    }
                    // Sanity check the relation to [Linkby]
                    if (String.Compare(RelationToLink, DataSetTools.BuildRelationName(InteractionLinkEntity._TableName, LinkKey.ColumnName, "Link", LinkEntity.LinkKey.ColumnName), StringComparison.Ordinal) != 0)
                    {
                        // The built name uses the key column from LinkEntity. The constant must
                        // match it exactly, because the comparison is ordinal.
                        throw new System.InvalidOperationException("RelationToLink");
                    }
                }

                // Returns the instance built by the static initialiser.
                return InteractionLinkEntity._instance;
            }
        }

        /// <summary>
        /// Hidden constructor
        /// </summary>
        private InteractionLinkEntity()
		{
		}

        /// <summary>
        /// Implements the abstract method by adding the relations to the
		/// tables in the dataset.
        /// </summary>
        /// <param name="ds">The DataSet to which to add the relations.</param>
        public override void AddRelations(DataSet ds)
        {
            // The parent column name comes from InteractionEntity, so the Interaction table in the
            // DataSet must use that name.
            DataSetTools.AddRelation(ds, "Interaction", InteractionEntity.InteractionKey.ColumnName, InteractionLinkEntity._TableName, InteractionKey.ColumnName);
            // The parent column name comes from LinkEntity, and the relation is added under the
            // name checked as RelationToLink.
            DataSetTools.AddRelation(ds, "Link", LinkEntity.LinkKey.ColumnName, InteractionLinkEntity._TableName, LinkKey.ColumnName);
        }

        /// <summary>
        /// Descendant classes implement this accessor to enforce relationships with Unit testing.
        /// </summary>
        public override string TableName
        {
            get
            {
                // This constant is also the read source.
                return InteractionLinkEntity._TableName;
            }
        }

        /// <summary>
        /// Returns the primary key identity column name for entity if found.  Returns the 
		/// empty string if not found, meaning there was no identity column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            get
            {
                // link_KEY alone is reported as the key. Since PrimaryKeyAutoNumberOverride is
                // false, the caller supplies its value.
                return InteractionLinkEntity.LinkKey.ColumnName;
            }
        }

        /// <summary>
        /// The name of the source the table reads data from (e.g. a view, or the table itself).
		/// This is normally specified in the database spec's read="" element, otherwise it defaults to the
		/// table name.
        /// </summary>
        public override string ReadSource
        {
            // There is no view; reads go to the table itself.
            get { return InteractionLinkEntity._TableName; }
        }

        /// <summary>
        /// This property returns a DataColumns collection object containing metadata columns
		/// for the columns in this table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // NOTE: Entities are singletons and known after the first call, so after the first call we can store that in this static.
                if (InteractionLinkEntity._columnDescriptors == null)
                {
                    // The collection is built once from the four declared descriptors and then
                    // reused.
                    InteractionLinkEntity._columnDescriptors = new DataColumnDescriptorCollection(new[] {LinkKey, InteractionKey, UpdateStaffKey, UpdateDateUtc});
                }

                // Returns the shared, cached collection.
                return InteractionLinkEntity._columnDescriptors;
            }
        }// ColumnMetaData



		/// <summary>
		/// Certain entities do not persist HasChanges by convention because they are not allowed to
		/// change.
		/// </summary>
		public override bool PersistChanges
		{
			// Returns true, so row changes are saved.
			get { return true; }
		}

		/// <summary>
		/// Certain entities can define whether their Identity column is autonumbered by overridding this property.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns false, so link_KEY is never treated as autonumbered.
			get { return new Nullable<bool>(false); }
		}

    }// Interaction_LinkEntity


}
