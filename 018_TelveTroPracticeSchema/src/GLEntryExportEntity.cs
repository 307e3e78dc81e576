using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The <b>GL_Entry_Export</b> data entity. 
    /// </summary>
    [CLSCompliant(false)]
    public class GLEntryExportEntity : EntityBase
    {
        /// <summary>
        /// Unlike the other entities, this one has no static constructor check and no related-table
        /// list, since it has no primary key to relate to.
        /// </summary>
        private static readonly GLEntryExportEntity instance = new GLEntryExportEntity();

        /// <summary>
        /// Gets a static instance of the data entity.
        /// </summary>
        public static GLEntryExportEntity Instance
        {
            // Same shared instance on every call; nothing here checks relation names.
            get { return instance; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelveTro.PracticeSchema.GLEntryExportEntity" /> class from being created.
        /// </summary>
        private GLEntryExportEntity() { }


        #region Constants

        /// <summary>
        /// The name of the data table in Advanced Billing.
        /// </summary>
        public const string _TableName = "GL_Entry_Export";

        /// <summary>
        /// The name of the lower date parameter for use in queries.
        /// </summary>
        public const string LowerDateParameter = "lower_date";

        /// <summary>
        /// The name of the upper date parameter for use in queries.
        /// </summary>
        public const string UpperDateParameter = "upper_date";

        #endregion //Constants


        #region Base Overrides

        /// <summary>
        /// Filled on first read and reused afterwards for every caller.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the entity's table name from the database (this is actually the portion of a SQL query that fits after <b>FROM</b>.
        /// </summary>
        public override string TableName
        {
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
            // An empty name means this table has no primary key, so rows cannot be found or
            // updated by key and are treated as export output only.
            get { return string.Empty; }
        }


        /// <summary>
        /// Gets the collection of column descriptors.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // NormalSign is declared below but left out of this list, so it is not part of the
                // columns this entity reads or writes.
                if (_columnDescriptors == null)
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                        GLEntryExportTypeKey,
                        Description,
                        GLAccount,
                        AccountAmount,
                    });
                // Only the four listed columns take part; a new descriptor must also be added
                // above to be used.
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Move, Add, Edit, and Delete methods persist changes immediately.
        /// Note: These methods are obsolete and scheduled to be removed.
        /// </summary>
        public override bool PersistChanges
        {
            // Export rows are never persisted immediately by the obsolete Move, Add, Edit and
            // Delete methods.
            get { return false; }
        }


        #endregion //Base Overrides


        #region Property: GLEntryExportTypeKey (Integer)

        /// <summary>
        /// The descriptor for the GL_Entry_Export_Type_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportTypeKey = new DataColumnDescriptor(
            "gl_entry_export_type_KEY",
            SqlDbType.Int,
            10, 0,
            DBNull.Value,
            false,
            false
        );

        #endregion //Property: GLEntryExportTypeKey


        #region Property: Description (String)

        /// <summary>
        /// The descriptor for the Description column.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description",
            SqlDbType.NVarChar,
            30, 0,
            "",
            false,
            false
        );

        #endregion //Property: Description


        #region Property: NormalSign (Decimal)

        /// <summary>
        /// The descriptor for the NormalSign column.
        /// </summary>
        public static readonly DataColumnDescriptor NormalSign = new DataColumnDescriptor(
            "normal_sign",
            SqlDbType.Decimal,
            1, 0,
            1,
            false,
            false
        );

        #endregion //Property: NormalSign


        #region Property: GLAccount (String)

        /// <summary>
        /// The descriptor for the GLAccount column.
        /// </summary>
        public static readonly DataColumnDescriptor GLAccount = new DataColumnDescriptor(
            "gl_account",
            SqlDbType.NVarChar,
            60, 0,
            "",
            true,
            false
        );

        #endregion //Property: GLAccount


        #region Property: AccountAmount (Decimal)

        /// <summary>
        /// The descriptor for the AccountAmount column.
        /// </summary>
        public static readonly DataColumnDescriptor AccountAmount = new DataColumnDescriptor(
            "account_amount",
            SqlDbType.Decimal,
            17, 2,
            DBNull.Value,
            true,
            false
        );

        #endregion //Property: AccountAmount
    }
}
