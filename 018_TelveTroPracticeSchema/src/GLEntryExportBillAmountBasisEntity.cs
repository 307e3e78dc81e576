using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The <b>GL_Entry_Export_Bill_Amount_Basis</b> data entity.
    /// </summary>
    [CLSCompliant(false)]
    public class GLEntryExportBillAmountBasisEntity : EntityBase
    {
        /// <summary>
        /// The single shared instance is built during type initialization, so every caller sees the
        /// same descriptors; the private constructor keeps it the only one.
        /// </summary>
        private static readonly GLEntryExportBillAmountBasisEntity _instance = new GLEntryExportBillAmountBasisEntity();

        /// <summary>
        /// Gets a static instance of the data entity.
        /// </summary>
        public static GLEntryExportBillAmountBasisEntity Instance
        {
            get
            {
                // No lazy check runs here, unlike the option entity, because this lookup table
                // declares no relation names of its own to verify.
                return _instance;
            }
            // no setter
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelveTro.PracticeSchema.GLEntryExportBillAmountBasisEntity" /> class from being created.
        /// </summary>
        private GLEntryExportBillAmountBasisEntity() { }   //ensure it is a singleton


        #region Base Overrides

        /// <summary>
        /// Gets the entity's table name from the database (this is actually the portion of a SQL query that fits after <b>FROM</b>.
        /// </summary>
        public override string TableName
        {
            // The table name is returned bare, so whatever follows FROM in generated queries is
            // exactly this constant with no alias or join.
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
            // The key descriptor converts to the column name here; renaming the column in its
            // descriptor changes the primary key name with it.
            get { return GLEntryExportBillAmountBasisKey; }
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
            // Lookup rows are identified to users by their description text, which is why the
            // identifier column below points at Description.
            get { return true; }
        }

        /// <summary>
        /// Gets the identifier column name.
        /// </summary>
        public override string IdentifierName
        {
            // Description is read-only and limited to 250 characters, so identifiers shown for
            // this table come straight from stored rows.
            get { return Description; }
        }

        /// <summary>
        /// Gets the enumeration of related tables.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // The option table refers to this table through two columns; both are listed.
                return new RelatedTableEntryCollection(new[]
                          {
                              new RelatedTableEntry(GLEntryExportOptionEntity._TableName, "progress_bill__gl_entry_export_bill_amount_basis_KEY", _TableName, GLEntryExportBillAmountBasisKey),
                              new RelatedTableEntry(GLEntryExportOptionEntity._TableName, "time_expense__gl_entry_export_bill_amount_basis_KEY", _TableName, GLEntryExportBillAmountBasisKey),
                          });
            }
        }
        /// <summary>
        /// Shared by all callers and filled on first read; two threads racing here would each build
        /// an equal collection, and the last one assigned wins.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the collection of column descriptors.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The order listed becomes the column order, key first, then description.
                if (_columnDescriptors == null)
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                        GLEntryExportBillAmountBasisKey,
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
            // Edits to this lookup list are not written back immediately; rows are marked
            // read-only anyway.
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
            // Returning false rather than null gives an explicit answer instead of deferring to
            // the base setting, so key values are not altered for this table.
            get { return false; }
        }

        #endregion Base Overrides


        #region Constants

        /// <summary>
        /// The name of the data table in Advanced Billing.
        /// </summary>
        public const string _TableName = "GL_Entry_Export_Bill_Amount_Basis";

        #endregion //Constants


        #region Property: GLEntryExportBillAmountBasisKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_bill_amount_basis_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportBillAmountBasisKey = new DataColumnDescriptor(
            "gl_entry_export_bill_amount_basis_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsReadOnly
        );

        #endregion //Property: GLEntryExportBillAmountBasisKey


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
