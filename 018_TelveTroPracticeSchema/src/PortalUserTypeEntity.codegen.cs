/*
 * Describes the Portal_User_Type lookup table. A single instance reports the table name, reads
 * from the table itself, marks both of its columns read-only and returns false from
 * PersistChanges. Description is named as the identifier column, and RelatedTables records that
 * Portal_User references portal_user_type_KEY. PortalUserEntity reads the static PortalUserTypeKey
 * descriptor both in its relation-name check and in AddRelations, so changing that descriptor
 * changes that relation.
 */
using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///     Gateway for Portal_User_Type table C#
    /// </summary>
    [CLSCompliant(false)]
    public class PortalUserTypeEntity : EntityBase
    {
        public const string _TableName = "Portal_User_Type";
        /// <summary>
        /// Unlike PortalUserEntity, Instance here returns the shared object with no check first.
        /// </summary>
        private static readonly PortalUserTypeEntity _instance = new PortalUserTypeEntity();
        public static PortalUserTypeEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        #region Static DataColumnDescriptors
        /// <summary>
        /// Parent key of the Portal_User relation; both columns in this table are ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor PortalUserTypeKey = new DataColumnDescriptor( 
            "portal_user_type_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.ReadOnly 
        );
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor( 
            "description", 
            System.Data.SqlDbType.NVarChar, 
            250,
            0,
           String.Intern( "Latin1_General_CI_AS" ),
            "",
            DataColumnDescriptorOptions.ReadOnly 
        );
        #endregion

        #region Entity Implementation
        private PortalUserTypeEntity()
        {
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
                return PortalUserTypeKey;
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
        /// Paired with IdentifierName: this entity reports that its rows carry an identifier, and
        /// IdentifierName says that identifier is the Description column.
        /// </summary>
        public override Boolean HasIdentifier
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
                return Description;
            }
        }

        /// <summary>
        /// Builds a new collection on every call, holding the one child reference from
        /// Portal_User's portal_user_type_KEY column to this table's key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection( new RelatedTableEntry[]
                                                            {
                                                                new RelatedTableEntry( "Portal_User", "portal_user_type_KEY",_TableName, PortalUserTypeKey)
                                                            });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Cached after the first call; the order is the key, then Description.
                if( _columnDescriptors == null )
                   _columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[]
                            {
                                    PortalUserTypeKey
                                    ,Description
                           });
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get
            {
                // False, matching the ReadOnly flags on both columns.
                return false;
            }
        }

        public override Boolean? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // Always false for this entity, never null.
                return false;
            }
        }

        #endregion

    }
}
