/*
 * Describes the Portal_User table for the shared entity layer and links it to Portal_User_Type. A
 * single instance is handed out through Instance. On first access, Instance checks that the
 * RelationToPortalUserType constant equals the name DataSetTools builds from the linked tables and
 * columns. AddRelations relates the two tables in a DataSet through the same pair of columns.
 * RelatedTables lists three tables whose columns point back at this table's key, and
 * ColumnDescriptors gathers the sixteen static descriptors into one cached collection. Rows are
 * read from the table itself rather than a view, and PersistChanges reports true.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///     Gateway for Portal_User table C#
    /// </summary>
    /// <remarks>
    ///     2016-10-14 - Added Firm_Id column.
    ///     2016-08-03 - Updated Login column from Latin1_General_CS_AS to Latin1_General_CI_AS
    /// </remarks>
    [CLSCompliant(false)]
    public class PortalUserEntity : EntityBase
    {
        /// <summary>
        /// Set before the comparison runs, so the relation-name check in Instance happens on the
        /// first access only.
        /// </summary>
        private static bool _performedSanityCheck;
        public const string _TableName = "Portal_User";

        /// <summary>
        /// Must equal the name DataSetTools.BuildRelationName yields for the Portal_User and
        /// Portal_User_Type tables and their PortalUserTypeKey descriptors. Instance throws on
        /// first access if it does not.
        /// </summary>
        public const string RelationToPortalUserType = "FK_Portal_User__Portal_User_Type";
        /// <summary>
        /// Created during static initialization, before the descriptor fields below. The private
        /// constructor is empty, so creating it does not depend on those fields.
        /// </summary>
        private static readonly PortalUserEntity _instance = new PortalUserEntity();
        public static PortalUserEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // Uses an ordinal comparison, so a difference in case alone fails the check,
                    // and the exception message names the constant that disagrees. Reading
                    // PortalUserTypeEntity.PortalUserTypeKey here also runs that class's static
                    // initialization if it has not run yet.
                    if (String.Compare(PortalUserEntity.RelationToPortalUserType, DataSetTools.BuildRelationName(PortalUserEntity._TableName, 
                        PortalUserEntity.PortalUserTypeKey, 
                        "Portal_User_Type",
                        PortalUserTypeEntity.PortalUserTypeKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToPortalUserType");
                    }

                }
                return _instance;
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        #region Static DataColumnDescriptors
        /// <summary>
        /// The changeset key columns default to 0 rather than DBNull.Value and carry no option
        /// flags.
        /// </summary>
        public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor( 
            "create__changeset_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            0,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor( 
            "update__changeset_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            0,
            DataColumnDescriptorOptions.None 
        );
        /// <summary>
        /// Row key reported by PrimaryKeyName and referenced by each entry in RelatedTables. Unlike
        /// the key columns of the read-only lookup entities, it has no ReadOnly flag.
        /// </summary>
        public static readonly DataColumnDescriptor PortalUserKey = new DataColumnDescriptor( 
            "portal_user_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        /// <summary>
        /// Uses the case-insensitive Latin1_General_CI_AS collation, like every other text column
        /// of this table.
        /// </summary>
        public static readonly DataColumnDescriptor Login = new DataColumnDescriptor( 
            "login", 
            System.Data.SqlDbType.NVarChar, 
            150,
            0,
           String.Intern( "Latin1_General_CI_AS" ),
            "",
            DataColumnDescriptorOptions.Nullable 
        );
        /// <summary>
        /// Of the DateTime columns, only this one lacks the Nullable flag.
        /// </summary>
        public static readonly DataColumnDescriptor LastModificationDate = new DataColumnDescriptor( 
            "last_modification_date", 
            System.Data.SqlDbType.DateTime, 
            23,
            3,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor EndDate = new DataColumnDescriptor( 
            "end_date", 
            System.Data.SqlDbType.DateTime, 
            23,
            3,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor FirstName = new DataColumnDescriptor( 
            "first_name", 
            System.Data.SqlDbType.NVarChar, 
            70,
            0,
           String.Intern( "Latin1_General_CI_AS" ),
            "",
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor LastName = new DataColumnDescriptor( 
            "last_name", 
            System.Data.SqlDbType.NVarChar, 
            256,
            0,
           String.Intern( "Latin1_General_CI_AS" ),
            "",
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor EmailAddress = new DataColumnDescriptor( 
            "email_address", 
            System.Data.SqlDbType.NVarChar, 
            150,
            0,
           String.Intern( "Latin1_General_CI_AS" ),
            "",
            DataColumnDescriptorOptions.Nullable 
        );
        /// <summary>
        /// The bit flags default to false but are Nullable, so a row may hold DBNull instead of
        /// either value.
        /// </summary>
        public static readonly DataColumnDescriptor OnlineBillPayEnabled = new DataColumnDescriptor( 
            "online_bill_pay_enabled", 
            System.Data.SqlDbType.Bit, 
            1,
            0,
            null,
            false,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor MobilecsEnabled = new DataColumnDescriptor( 
            "mobilecs_enabled", 
            System.Data.SqlDbType.Bit, 
            1,
            0,
            null,
            false,
            DataColumnDescriptorOptions.Nullable 
        );
        /// <summary>
        /// Child side of the Portal_User_Type relation, used both by the check in Instance and by
        /// AddRelations.
        /// </summary>
        public static readonly DataColumnDescriptor PortalUserTypeKey = new DataColumnDescriptor( 
            "portal_user_type_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor RegistrationDate = new DataColumnDescriptor( 
            "registration_date", 
            System.Data.SqlDbType.DateTime, 
            23,
            3,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor RegistrationSentDate = new DataColumnDescriptor( 
            "registration_sent_date", 
            System.Data.SqlDbType.DateTime, 
            23,
            3,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor ExpirationDate = new DataColumnDescriptor( 
            "expiration_date", 
            System.Data.SqlDbType.DateTime, 
            23,
            3,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor FirmId = new DataColumnDescriptor( 
            "firm_id", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        #endregion

        #region Entity Implementation
        private PortalUserEntity()
        {
        }

        /// <summary>
        /// Adds the relation from Portal_User_Type's key to this table's PortalUserTypeKey in ds.
        /// It uses the same tables and columns that Instance checks against
        /// RelationToPortalUserType.
        /// </summary>
        public override void AddRelations( DataSet ds )
        {
            DataSetTools.AddRelation( ds, "Portal_User_Type", PortalUserTypeEntity.PortalUserTypeKey, _TableName, PortalUserTypeKey);
        }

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
                // Returns the descriptor through its implicit string conversion.
                return PortalUserKey;
            }
        }

        public override string ReadSource
        {
            get
            {
                return _TableName;
            }
        }

        /// <summary>
        /// Builds a new collection on every call. Each entry pairs a child table and its
        /// referencing column with this table and PortalUserKey, so File_Transfer points here
        /// through contact__portal_user_KEY rather than a column named after this key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection( new RelatedTableEntry[]
                                                            {
                                                                new RelatedTableEntry( "Contact", "portal_user_KEY",_TableName, PortalUserKey)
                                                                , new RelatedTableEntry( "File_Transfer", "contact__portal_user_KEY",_TableName, PortalUserKey)
                                                                , new RelatedTableEntry( "File_Transfer_Event", "portal_user_KEY",_TableName, PortalUserKey)
                                                            });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built once and cached; the array order sets the order of the collection, with
                // FirmId last.
                if( _columnDescriptors == null )
                   _columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[]
                            {
                                    CreateChangesetKey
                                    ,UpdateChangesetKey
                                    ,PortalUserKey
                                    ,Login
                                    ,LastModificationDate
                                    ,EndDate
                                    ,FirstName
                                    ,LastName
                                    ,EmailAddress
                                    ,OnlineBillPayEnabled
                                    ,MobilecsEnabled
                                    ,PortalUserTypeKey
                                    ,RegistrationDate
                                    ,RegistrationSentDate
                                    ,ExpirationDate
                                  ,FirmId
                           });
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// True here, whereas PortalUserTypeEntity and ItemTagsEntity return false.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The base signature allows null, but this entity always answers false.
        /// </summary>
        public override Boolean? PrimaryKeyAutoNumberOverride
        {
            get
            {
                return false;
            }
        }

        #endregion

    }
}
