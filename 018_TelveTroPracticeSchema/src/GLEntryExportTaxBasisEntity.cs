using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The <b>GL_Entry_Export_Tax_Basis</b> data entity.
    /// </summary>
    [CLSCompliant(false)]
    public class GLEntryExportTaxBasisEntity : EntityBase
    {
        /// <summary>
        /// The single instance is created with the type; the private constructor prevents any
        /// other.
        /// </summary>
        private static readonly GLEntryExportTaxBasisEntity _instance = new GLEntryExportTaxBasisEntity();

        /// <summary>
        /// Gets a static instance of the data entity.
        /// </summary>
        public static GLEntryExportTaxBasisEntity Instance
        {
            get
            {
                // No relation check runs here, because this lookup table defines no relation
                // names.
                return _instance;
            }
            // no setter
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelveTro.PracticeSchema.GLEntryExportTaxBasisEntity" /> class from being created.
        /// </summary>
        private GLEntryExportTaxBasisEntity() { }   //ensure it is a singleton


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
            get { return GLEntryExportTaxBasisKey; }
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
            // Rows are identified to users by their description text.
            get { return true; }
        }

        /// <summary>
        /// Gets the identifier column name.
        /// </summary>
        public override string IdentifierName
        {
            // Description is read-only and holds up to 250 characters, case-insensitively
            // collated.
            get { return Description; }
        }

        /// <summary>
        /// Gets the enumeration of related tables.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // The option table's tax basis column is the only reference to this table listed
                // here.
                return new RelatedTableEntryCollection(new[]
                          {
                              new RelatedTableEntry(GLEntryExportOptionEntity._TableName, "gl_entry_export_tax_basis_KEY", _TableName, GLEntryExportTaxBasisKey),
                          });
            }
        }
        /// <summary>
        /// Built on first read and shared by every caller of this entity.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the collection of column descriptors.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Key first, then description.
                if (_columnDescriptors == null)
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                        GLEntryExportTaxBasisKey,
                        Description,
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
            // Changes are not saved immediately; both columns are read-only in any case.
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
        public const string _TableName = "GL_Entry_Export_Tax_Basis";

        #endregion //Constants


        #region Property: GLEntryExportTaxBasisKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_tax_basis_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportTaxBasisKey = new DataColumnDescriptor(
            "gl_entry_export_tax_basis_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: GLEntryExportTaxBasisKey


        #region Property: Description (String)

        /// <summary>
        /// The descriptor for the description column.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description",
            SqlDbType.NVarChar,
            250, 0,
            string.Intern("Latin1_General_CI_AS"),
            "",
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: Description
    }
}
