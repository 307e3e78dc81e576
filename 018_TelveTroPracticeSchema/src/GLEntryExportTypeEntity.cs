using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The <b>GL_Entry_Export_Type</b> data entity.
    /// </summary>
    [CLSCompliant(false)]
    public class GLEntryExportTypeEntity : EntityBase
    {
        /// <summary>
        /// Single shared instance; no relation check because this table names no relations.
        /// </summary>
        private static readonly GLEntryExportTypeEntity _instance = new GLEntryExportTypeEntity();

        /// <summary>
        /// Gets a static instance of the data entity.
        /// </summary>
        public static GLEntryExportTypeEntity Instance
        {
            get
            {
                // Always the same instance for every caller.
                return _instance;
            }
            // no setter
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelveTro.PracticeSchema.GLEntryExportTypeEntity" /> class from being created.
        /// </summary>
        private GLEntryExportTypeEntity() { }   //ensure it is a singleton


        #region Base Overrides

        /// <summary>
        /// Gets the entity's table name from the database (this is actually the portion of a SQL query that fits after <b>FROM</b>.
        /// </summary>
        public override string TableName
        {
            // The bare table name is placed after FROM in queries.
            get { return _TableName; }
        }

        /// <summary>
        /// Gets the name of the primary key column.
        /// </summary>
        /// <value>
        /// The name of the primary key column.
        /// </value>
        public override string PrimaryKeyName
        {
            // The key descriptor converts to the key column name.
            get { return GLEntryExportTypeKey; }
        }

        /// <summary>
        /// Gets the name of the table to read items from. This is used in SELECT statements, for example, and does not include any extra columns.
        /// </summary>
        /// <value>
        /// The name of the read from.
        /// </value>
        public override string ReadSource
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="EntityBase" /> data table has an identifier column.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this table has an identifier column; otherwise, <see langword="false" />.
        /// </value>
        public override bool HasIdentifier
        {
            // Rows are identified to users by description, which here is case-sensitive and capped
            // at 30 characters.
            get { return true; }
        }

        /// <summary>
        /// Gets the identifier column name.
        /// </summary>
        public override string IdentifierName
        {
            // Same 30-character limit as the export entity's description column, so values copied
            // between them fit.
            get { return Description; }
        }

        /// <summary>
        /// Built on first read and shared by every caller.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the collection of column descriptors.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Unlike the export entity, this list includes NormalSign, so the sign is read
                // from here.
                if (_columnDescriptors == null)
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                        GLEntryExportTypeKey,
                        Description,
                        NormalSign,
                    });
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Move, Add, Edit, and Delete methods persist changes immediately.
        /// Note: These methods are obsolete and scheduled to be removed.
        /// </summary>
        public override bool PersistChanges
        {
            // Changes are not saved immediately; all three columns are read-only anyway.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether <see cref="PrimaryKeyAutoNumber" /> should be ignored and <see cref="LastPrimaryKeyValue" />/> should be altered.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if <see cref="PrimaryKeyAutoNumber" /> should be ignored and <see cref="LastPrimaryKeyValue" /> should be altered; otherwise, <see langword="false" />.
        /// </value>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Returning false instead of null means key values are not altered for this table
            // rather than deferring to the base setting.
            get { return false; }
        }

        #endregion Base Overrides


        #region Constants

        /// <summary>
        /// The name of the data table in Advanced Billing.
        /// </summary>
        public const string _TableName = "GL_Entry_Export_Type";

        #endregion //Constants


        #region Property: GLEntryExportTypeKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_type_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportTypeKey = new DataColumnDescriptor(
            "gl_entry_export_type_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: GLEntryExportTypeKey


        #region Property: Description (String)

        /// <summary>
        /// The descriptor for the description column.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description",
            SqlDbType.NVarChar,
            30, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: Description


        #region Property: NormalSign (Decimal)

        /// <summary>
        /// The descriptor for the normal_sign column.
        /// </summary>
        public static readonly DataColumnDescriptor NormalSign = new DataColumnDescriptor(
            "normal_sign",
            SqlDbType.Decimal,
            1, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: NormalSign
    }
}
