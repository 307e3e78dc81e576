/*
 * Describes Interaction_Phone_Number, a child of Interaction and Contact_Phone_Type, through a
 * single shared instance. The first read of Instance checks both relation-name constants against
 * DataSetTools.BuildRelationName and throws on a mismatch. AddRelations joins the table to its two
 * parents, and ColumnDescriptors builds its four columns once and caches them. Its primary key is
 * the interaction_KEY column, the same column that links it to Interaction.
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
    public class InteractionPhoneNumberEntity : EntityBase
    {
        /// <summary>
        /// Created once at type initialisation; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static readonly InteractionPhoneNumberEntity _instance = new InteractionPhoneNumberEntity();
        private static bool _performedSanityCheck;

        private InteractionPhoneNumberEntity()
        { }

        public static InteractionPhoneNumberEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    // Set before the checks run, so a failed check is not repeated on later reads.
                    _performedSanityCheck = true;

                    // The built name must match the constant exactly, e.g. for the table
                    // Interaction_Phone_Number and the parent Contact_Phone_Type.
                    if (string.Compare(RelationToContactPhoneType,
                                    DataSetTools.BuildRelationName(_TableName,
                                                                  ContactPhoneTypeKey.ColumnName,
                                                                  ContactPhoneTypeEntity._TableName,
                                                                  ContactPhoneTypeEntity.ContactPhoneTypeKey.ColumnName),
                                    StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToContactPhoneType");
                    }

                    // Checks the link to Interaction, whose key column has the same name,
                    // interaction_KEY, on both sides.
                    if (string.Compare(RelationToInteraction, 
										DataSetTools.BuildRelationName(_TableName,
																		InteractionKey.ColumnName,
																		InteractionEntity._TableName,
																		InteractionEntity.InteractionKey.ColumnName),
										StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToInteraction");
                    }
                }
                return _instance;
            }
        }

        public const string _TableName = "Interaction_Phone_Number";

		#region Relationship Constants 
		public const string RelationToContactPhoneType = "FK_Interaction_Phone_Number__Contact_Phone_Type";
		public const string RelationToInteraction = "FK_Interaction_Phone_Number__Interaction";
		#endregion 

        /// <summary>
        /// Serves as both the primary key (see PrimaryKeyName) and the foreign key to Interaction.
        /// </summary>
        public static readonly DataColumnDescriptor InteractionKey = new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Defaults to 1 rather than DBNull, so a new row carries a phone type unless one is set.
        /// </summary>
        public static readonly DataColumnDescriptor ContactPhoneTypeKey = new DataColumnDescriptor("contact_phone_type_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Phone number and extension are text columns of at most 30 and 5 characters, with
        /// case-insensitive collation, defaulting to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor PhoneNumber = new DataColumnDescriptor("phone_number", SqlDbType.NVarChar, 30, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Extension = new DataColumnDescriptor("extension", SqlDbType.NVarChar, 5, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        #region Relations
        /// <summary>
        /// Joins the table to its parents, Contact_Phone_Type and then Interaction, each given as
        /// parent table and key followed by this table and its column.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                ContactPhoneTypeEntity._TableName,
                ContactPhoneTypeEntity.ContactPhoneTypeKey.ColumnName,
                _TableName,
                ContactPhoneTypeKey.ColumnName);

            DataSetTools.AddRelation(ds,
                InteractionEntity._TableName,
                InteractionEntity.InteractionKey.ColumnName,
                _TableName,
                InteractionKey.ColumnName);
        }
        #endregion

		#region IEntity implementation
        public override string TableName { get { return _TableName; } }
        /// <summary>
        /// Returns the interaction_KEY column.
        /// </summary>
        public override string PrimaryKeyName { get { return InteractionKey.ColumnName; } }
        /// <summary>
        /// Reads come straight from the table; no _View suffix is added, unlike Interaction.
        /// </summary>
        public override string ReadSource { get { return InteractionPhoneNumberEntity._TableName; } }

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on the first read and cached in the static field; keep the array in step
                // with the four descriptor fields above.
                return _columnDescriptors ??
                       (_columnDescriptors =
                        new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
InteractionKey,
ContactPhoneTypeKey,
PhoneNumber,
Extension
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

		/// <summary>
		/// An explicit false rather than null.
		/// </summary>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get { return false;  }
		}

		#endregion
	}
}
