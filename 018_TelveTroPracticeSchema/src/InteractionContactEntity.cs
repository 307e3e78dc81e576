using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Maps to Schema table InteractionContact
    /// </summary>
    [CLSCompliant(false)]
    public class InteractionContactEntity : EntityBase
    {
        #region Predefined code

        /// <summary>
        /// The single instance is built once when the class is first used and is shared by all
        /// callers.
        /// </summary>
        private static readonly InteractionContactEntity _instance = new InteractionContactEntity();
        /// <summary>
        /// Set before the relation names are compared, so a mismatch throws only on the first
        /// access.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Prevents external instantiation.
        /// </summary>
        private InteractionContactEntity() { }
        #endregion Predefined code

        #region Class Constants
        /// <summary>
        /// Keeps track of the real database table name that this class maps to.
        /// </summary>
        public const string _TableName = "Interaction_Contact";

        /// <summary>
        /// Interaction_Contact.contact_KEY -> Contact.contact_KEY
        /// </summary>
        public const string RelationToContact = "FK_Interaction_Contact__Contact";

        /// <summary>
        /// Interaction_Contact.interaction_KEY -> Interaction.interaction_KEY
        /// </summary>
        public const string RelationToInteraction = "FK_Interaction_Contact__Interaction";

        /// <summary>
        /// Interaction_Contact.interaction_association_KEY -> Interaction_Association.interaction_association_KEY
        /// </summary>
        public const string RelationToInteractionAssociation = "FK_Interaction_Contact__Interaction_Association";
        #endregion Class Constants

        /// <summary>
        /// Gets the primary key column names of the underlying table.
        /// </summary>
        /// <value>The name of the primary key.</value>
        public override IEnumerable<string> PrimaryKeyColumnNames => new string[]{
InteractionKey, ContactKey, InteractionAssociationKey};

        /// <summary>
        /// Maintains a static store of the class instance, regardless of class type (so can be used polymorphically).
        /// On first access, checks that the relation names match the names built from the related columns and
        /// throws an invalid operation exception if there is a mismatch.
        /// </summary>
        public static InteractionContactEntity Instance
        {
            get
            {
                // This flag is read and set without a lock, so two threads may run the comparison
                // at the same time, which only repeats the same work.
                if (!_performedSanityCheck)
                {
                    // Set before the checks, so after one thrown exception later calls return the
                    // instance without checking.
                    _performedSanityCheck = true;
                    // The Contact side is given as literal table and column names, so renaming
                    // Contact or contact_KEY has to change this check and AddRelations together.
                    if (string.Compare(RelationToContact, DataSetTools.BuildRelationName(_TableName, InteractionContactEntity.ContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToContact");
                    }
                    // The Interaction side takes its key column name from InteractionEntity, so
                    // only the table name here is a literal.
                    if (string.Compare(RelationToInteraction, DataSetTools.BuildRelationName(_TableName, InteractionContactEntity.InteractionKey, "Interaction", InteractionEntity.InteractionKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToInteraction");
                    }
                    // The association key is a TinyInt column, while the other two keys are Int.
                    if (string.Compare(RelationToInteractionAssociation, DataSetTools.BuildRelationName(_TableName, InteractionContactEntity.InteractionAssociationKey, "Interaction_Association", InteractionAssociationEntity.InteractionAssociationKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToInteractionAssociation");
                    }
                }
                // Reached only once all three relation names match the names built from their key
                // columns.
                return _instance;
            }
        }

        #region Class Property Declarations
        /// <summary>
        /// Maps to physical column: 'interaction_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'contact_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'interaction_association_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor InteractionAssociationKey = new DataColumnDescriptor("interaction_association_KEY", SqlDbType.TinyInt, 3, 0, null, 0);
        
        #endregion Class Property Declarations

        #region Inherited Abstract Methods

        /// <summary>
        /// Adds the relations.
        /// </summary>
        /// <param name="ds">The data set.</param>
        public override void AddRelations(DataSet ds)
        {
            // The Contact relation uses literal names, the same ones the Instance check compares
            // against.
            DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, ContactKey);
            DataSetTools.AddRelation(ds, "Interaction", InteractionEntity.InteractionKey, _TableName, InteractionKey);
            DataSetTools.AddRelation(ds, "Interaction_Association", InteractionAssociationEntity.InteractionAssociationKey, _TableName, InteractionAssociationKey);
            // Three relations are added, one for each column of the composite primary key.
            return;
        }

        /// <summary>
        /// Gets the name of the database table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string TableName => _TableName;

        /// <summary>
        /// Gets the name of the primary key column in the table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string PrimaryKeyName => String.Empty;

        /// <summary>
        /// Gets the table name / view name used when reading data from the database. Normally this will be the same as the TableName except when a view is used.
        /// </summary>
        /// <value></value>
        public override string ReadSource => _TableName;

        /// <summary>
        /// Built on first read and kept for every later read; a race without a lock only builds the
        /// same collection twice.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the column descriptors for this entity type.
        /// </summary>
        /// <value>
        /// The column descriptors.
        /// </value>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The same three columns as PrimaryKeyColumnNames, since every column of this
                    // table is part of the key while PrimaryKeyName is left empty.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        InteractionKey, ContactKey, InteractionAssociationKey
                    });
                }
                return _columnDescriptors;
            }
        }

        #region core property access

        /// <summary>
        /// Will be true if the class can persist updates back into the database. A read only class should return false.
        /// </summary>
        /// <value></value>
        public override bool PersistChanges => true;

        /// <summary>
        /// Will be true if the identity value is database generated.
        /// </summary>
        /// <value></value>
        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion core property access

        #endregion Inherited Abstract Methods
    }
}
