/*
 * Describes the Project_Generation_Method lookup data. A single instance reports the table name
 * but reads rows from Project_Generation_Method_View, marks all three columns read-only and
 * returns false from PersistChanges. Its key is ProjectGenerationMethodKey, and Description is
 * named as the identifier. Unlike PortalUserTypeEntity, it overrides neither AddRelations nor
 * RelatedTables, and its column collection places a Sort column between the key and Description.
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
    ///     Gateway for Project_Generation_Method table C#
    /// </summary>
    [CLSCompliant(false)]
    public class ProjectGenerationMethodEntity : EntityBase
    {
        public const string _TableName = "Project_Generation_Method";
        /// <summary>
        /// Created once during static initialization; Instance returns it without any check.
        /// </summary>
        private static readonly ProjectGenerationMethodEntity _instance = new ProjectGenerationMethodEntity();
        public static ProjectGenerationMethodEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        #region Static DataColumnDescriptors
        public static readonly DataColumnDescriptor ProjectGenerationMethodKey = new DataColumnDescriptor( 
            "project_generation_method_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.ReadOnly 
        );
        /// <summary>
        /// Integer ordering column, read-only and defaulting to DBNull.Value like the key.
        /// </summary>
        public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor( 
            "sort", 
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
        private ProjectGenerationMethodEntity()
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
                // Single-column key, returned through the descriptor's implicit conversion to
                // string.
                return ProjectGenerationMethodKey;
            }
        }

        public override string ReadSource
        {
            get
            {
                // Reads come from the view while TableName still names the base table, so the two
                // differ for this entity.
                return "Project_Generation_Method_View";
            }
        }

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
                // Names Description as the identifier column that HasIdentifier announces.
                return Description;
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on first access and cached; the collection holds the key, Sort and
                // Description in that order.
                if( _columnDescriptors == null )
                   _columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[]
                            {
                                    ProjectGenerationMethodKey
                                    ,Sort
                                    ,Description
                           });
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get
            {
                // False, consistent with every column here being ReadOnly.
                return false;
            }
        }

        public override Boolean? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // Answers false, never null.
                return false;
            }
        }

        #endregion

    }
}
