using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The <b>GL_Entry_Export_Option</b> data entity.
    /// </summary>
    [CLSCompliant(false)]
    public class GLEntryExportOptionEntity : EntityBase
    {
        /// <summary>
        /// Created once with the type; the relation check runs on first access through Instance,
        /// not here.
        /// </summary>
        private static readonly GLEntryExportOptionEntity _instance = new GLEntryExportOptionEntity();
        /// <summary>
        /// Static and unsynchronised, so the check normally runs once per process, though
        /// concurrent first callers may both run it.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Gets a static instance of the data entity.
        /// </summary>
        public static GLEntryExportOptionEntity Instance
        {
            get
            {
                // The flag is set before the comparisons, so if one throws, later calls skip the
                // check and return the instance without throwing again.
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;

                    // Each hard-coded relation name must equal the name DataSetTools builds from
                    // the same table and column pair; ordinal comparison means a difference in
                    // case alone also fails.
                    if (String.Compare(RelationToFirm, DataSetTools.BuildRelationName(_TableName, FirmKey, FirmEntity._TableName, "firm_KEY"), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToFirm");

                    // Throws with the constant's name as the message, pointing straight at the
                    // mismatched relation.
                    if (String.Compare(RelationToGLEntryExportAccountingMethod, DataSetTools.BuildRelationName(_TableName, GLEntryExportAccountingMethodKey, GLEntryExportAccountingMethodEntity._TableName, GLEntryExportAccountingMethodEntity.GLEntryExportAccountingMethodKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToGLEntryExportAccountingMethod");

                    // The bill-amount basis table is related twice, so the two relation names must
                    // differ by their column; this one is built from the progress-bill column.
                    if (String.Compare(RelationToGLEntryExportBillAmountBasisByProgressBillGLEntryExportBillAmountBasisKey, DataSetTools.BuildRelationName(_TableName, ProgressBillGLEntryExportBillAmountBasisKey, GLEntryExportBillAmountBasisEntity._TableName, GLEntryExportBillAmountBasisEntity.GLEntryExportBillAmountBasisKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToGLEntryExportBillAmountBasisByProgressBillGLEntryExportBillAmountBasisKey");

                   // Same target table and key as the previous check, distinguished only by the
                   // time-and-expense column.
                   if (String.Compare(RelationToGLEntryExportBillAmountBasisByTimeExpenseGLEntryExportBillAmountBasisKey, DataSetTools.BuildRelationName(_TableName, TimeExpenseGLEntryExportBillAmountBasisKey, GLEntryExportBillAmountBasisEntity._TableName, GLEntryExportBillAmountBasisEntity.GLEntryExportBillAmountBasisKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToGLEntryExportBillAmountBasisByTimeExpenseGLEntryExportBillAmountBasisKey");

                    // Tax basis is the last of the five relations also added in AddRelations; a
                    // new relation needs both a constant and a check here.
                    if (String.Compare(RelationToGLEntryExportTaxBasis, DataSetTools.BuildRelationName(_TableName, GLEntryExportTaxBasisKey, GLEntryExportTaxBasisEntity._TableName, GLEntryExportTaxBasisEntity.GLEntryExportTaxBasisKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToGLEntryExportTaxBasis");
                }

                // Returned whether or not the check ran during this call.
                return _instance;
            }
            // no setter
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="GLEntryExportOptionEntity" /> class from being created.
        /// </summary>
        private GLEntryExportOptionEntity() { }   //ensure it is a singleton


        #region  Base Overrides

        /// <summary>
        /// Adds the relations in this entity to the provided data set.
        /// </summary>
        /// <param name="ds">The ds.</param>
        public override void AddRelations(DataSet ds)
        {
            // Each call links a parent table and key to a column of this table; the parent tables
            // must already be in the data set for the relation to attach.
            DataSetTools.AddRelation(ds, FirmEntity._TableName, "firm_KEY", _TableName, FirmKey);
            DataSetTools.AddRelation(ds, GLEntryExportAccountingMethodEntity._TableName, GLEntryExportAccountingMethodEntity.GLEntryExportAccountingMethodKey, _TableName, GLEntryExportAccountingMethodKey);
            // The same parent key is used twice, once for each bill-amount basis column; the order
            // matches the sanity check rather than the column list.
            DataSetTools.AddRelation(ds, GLEntryExportBillAmountBasisEntity._TableName, GLEntryExportBillAmountBasisEntity.GLEntryExportBillAmountBasisKey, _TableName, ProgressBillGLEntryExportBillAmountBasisKey);
            DataSetTools.AddRelation(ds, GLEntryExportBillAmountBasisEntity._TableName, GLEntryExportBillAmountBasisEntity.GLEntryExportBillAmountBasisKey, _TableName, TimeExpenseGLEntryExportBillAmountBasisKey);
            DataSetTools.AddRelation(ds, GLEntryExportTaxBasisEntity._TableName, GLEntryExportTaxBasisEntity.GLEntryExportTaxBasisKey, _TableName, GLEntryExportTaxBasisKey);
        }

        /// <summary>
        /// Gets the entity's table name from the database (this is actually the portion of a SQL query that fits after <b>FROM</b>.
        /// </summary>
        public override string TableName
        {
            // Returns the bare table name used after FROM in generated queries.
            get { return _TableName; }
        }

        /// <summary>
        /// Gets the name of the primary key column.
        /// </summary>
        /// <value>The name of the primary key column.</value>
        public override string PrimaryKeyName
        {
            // The key descriptor converts to its column name for use as the primary key name.
            get { return GLEntryExportOptionKey; }
        }

        /// <summary>
        /// Gets the name of the table to read items from. This is used in SELECT statements, for example, and does not include any extra columns.
        /// </summary>
        /// <value>The name of the read from.</value>
        public override string ReadSource
        {
            get { return _TableName; }
        }


        /// <summary>
        /// Built on first read and shared; the order below fixes the order of the eighteen columns.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the collection of column descriptors.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The two update-stamp columns come last and the firm key just before them; the
                // account columns follow the four lookup keys.
                if (_columnDescriptors == null)
                    _columnDescriptors = new DataColumnDescriptorCollection(new[] {
                        GLEntryExportOptionKey,
                        GLEntryExportAccountingMethodKey,
                        TimeExpenseGLEntryExportBillAmountBasisKey,
                        ProgressBillGLEntryExportBillAmountBasisKey,
                        GLEntryExportTaxBasisKey,
                        TimeExpenseGLAccount,
                        ProgressBillGLAccount,
                        TaxGLAccount,
                        ReceiptsGLAccount,
                        UnappliedReceiptsGLAccount,
                        AccountsReceivableGLAccount,
                        ServiceChargesGLAccount,
                        CreditMemosGLAccount,
                        DebitMemosGLAccount,
                        WriteOffGLAccount,
                        FirmKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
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
            // This is the only entity here whose obsolete Move, Add, Edit and Delete methods write
            // changes straight away.
            get { return true; }
        }

        #endregion //Base Overrides


        #region Constants

        /// <summary>
        /// The name of the data table in Advanced Billing.
        /// </summary>
        public const string _TableName = "GL_Entry_Export_Option";

        /// <summary>
        /// The relation descriptor from the GL_Entry_Export_Option table to the Firm table (whose name is FK_GL_Entry_Export_Option__Firm)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want the EntityBase class to analyze it for relations.")]
        public const string RelationToFirm = "FK_GL_Entry_Export_Option__Firm";

        /// <summary>
        /// The relation descriptor from the GL_Entry_Export_Option table to the GL_Entry_Export_Accounting_Method table (whose name is FK_GL_Entry_Export_Option__GL_Entry_Export_Accounting_Method)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want the EntityBase class to analyze it for relations.")]
        public const string RelationToGLEntryExportAccountingMethod = "FK_GL_Entry_Export_Option__GL_Entry_Export_Accounting_Method";

        /// <summary>
        /// The relation descriptor from the GL_Entry_Export_Option table to the GL_Entry_Export_Bill_Amount_Basis table (whose name is FK_GL_Entry_Export_Option__GL_Entry_Export_Bill_Amount_Basis__progress_bill__gl_entry_export_bill_amount_basis_KEY)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want the EntityBase class to analyze it for relations.")]
        public const string RelationToGLEntryExportBillAmountBasisByProgressBillGLEntryExportBillAmountBasisKey = "FK_GL_Entry_Export_Option__GL_Entry_Export_Bill_Amount_Basis__progress_bill__gl_entry_export_bill_amount_basis_KEY";

        /// <summary>
        /// The relation descriptor from the GL_Entry_Export_Option table to the GL_Entry_Export_Bill_Amount_Basis table (whose name is FK_GL_Entry_Export_Option__GL_Entry_Export_Bill_Amount_Basis__time_expense__gl_entry_export_bill_amount_basis_KEY)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want the EntityBase class to analyze it for relations.")]
        public const string RelationToGLEntryExportBillAmountBasisByTimeExpenseGLEntryExportBillAmountBasisKey = "FK_GL_Entry_Export_Option__GL_Entry_Export_Bill_Amount_Basis__time_expense__gl_entry_export_bill_amount_basis_KEY";

        /// <summary>
        /// The relation descriptor from the GL_Entry_Export_Option table to the GL_Entry_Export_Tax_Basis table (whose name is FK_GL_Entry_Export_Option__GL_Entry_Export_Tax_Basis)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "We want the EntityBase class to analyze it for relations.")]
        public const string RelationToGLEntryExportTaxBasis = "FK_GL_Entry_Export_Option__GL_Entry_Export_Tax_Basis";

        #endregion //Constants


        #region Property: GLEntryExportOptionKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_option_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportOptionKey = new DataColumnDescriptor(
            "gl_entry_export_option_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: GLEntryExportOptionKey


        #region Property: GLEntryExportAccountingMethodKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_accounting_method_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportAccountingMethodKey = new DataColumnDescriptor(
            "gl_entry_export_accounting_method_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            1,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: GLEntryExportAccountingMethodKey


        #region Property: TimeExpenseGLEntryExportBillAmountBasisKey (Integer)

        /// <summary>
        /// The descriptor for the time_expense__gl_entry_export_bill_amount_basis_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor TimeExpenseGLEntryExportBillAmountBasisKey = new DataColumnDescriptor(
            "time_expense__gl_entry_export_bill_amount_basis_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            1,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: TimeExpenseGLEntryExportBillAmountBasisKey


        #region Property: ProgressBillGLEntryExportBillAmountBasisKey (Integer)

        /// <summary>
        /// The descriptor for the progress_bill__gl_entry_export_bill_amount_basis_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressBillGLEntryExportBillAmountBasisKey = new DataColumnDescriptor(
            "progress_bill__gl_entry_export_bill_amount_basis_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            1,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: ProgressBillGLEntryExportBillAmountBasisKey


        #region Property: GLEntryExportTaxBasisKey (Integer)

        /// <summary>
        /// The descriptor for the gl_entry_export_tax_basis_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor GLEntryExportTaxBasisKey = new DataColumnDescriptor(
            "gl_entry_export_tax_basis_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            1,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: GLEntryExportTaxBasisKey


        #region Property: TimeExpenseGLAccount (String)

        /// <summary>
        /// The descriptor for the time_expense_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor TimeExpenseGLAccount = new DataColumnDescriptor(
            "time_expense_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: TimeExpenseGLAccount


        #region Property: ProgressBillGLAccount (String)

        /// <summary>
        /// The descriptor for the progress_bill_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressBillGLAccount = new DataColumnDescriptor(
            "progress_bill_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: ProgressBillGLAccount


        #region Property: TaxGLAccount (String)

        /// <summary>
        /// The descriptor for the tax_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor TaxGLAccount = new DataColumnDescriptor(
            "tax_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: TaxGLAccount


        #region Property: ReceiptsGLAccount (String)

        /// <summary>
        /// The descriptor for the receipts_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor ReceiptsGLAccount = new DataColumnDescriptor(
            "receipts_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: ReceiptsGLAccount


        #region Property: UnappliedReceiptsGLAccount (String)

        /// <summary>
        /// The descriptor for the unapplied_receipts_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor UnappliedReceiptsGLAccount = new DataColumnDescriptor(
            "unapplied_receipts_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: UnappliedReceiptsGLAccount


        #region Property: AccountsReceivableGLAccount (String)

        /// <summary>
        /// The descriptor for the accounts_receivable_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor AccountsReceivableGLAccount = new DataColumnDescriptor(
            "accounts_receivable_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: AccountsReceivableGLAccount


        #region Property: ServiceChargesGLAccount (String)

        /// <summary>
        /// The descriptor for the service_charges_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor ServiceChargesGLAccount = new DataColumnDescriptor(
            "service_charges_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: ServiceChargesGLAccount


        #region Property: CreditMemosGLAccount (String)

        /// <summary>
        /// The descriptor for the credit_memos_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor CreditMemosGLAccount = new DataColumnDescriptor(
            "credit_memos_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: CreditMemosGLAccount


        #region Property: DebitMemosGLAccount (String)

        /// <summary>
        /// The descriptor for the debit_memos_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor DebitMemosGLAccount = new DataColumnDescriptor(
            "debit_memos_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: DebitMemosGLAccount


        #region Property: WriteOffGLAccount (String)

        /// <summary>
        /// The descriptor for the write_off_gl_account column.
        /// </summary>
        public static readonly DataColumnDescriptor WriteOffGLAccount = new DataColumnDescriptor(
            "write_off_gl_account",
            SqlDbType.NVarChar,
            60, 0,
            string.Intern("Latin1_General_CS_AS"),
            "",
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: WriteOffGLAccount


        #region Property: FirmKey (Integer)

        /// <summary>
        /// The descriptor for the firm_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor FirmKey = new DataColumnDescriptor(
            "firm_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.None
        );

        #endregion //Property: FirmKey


        #region Property: UpdateStaffKey (Integer)

        /// <summary>
        /// The descriptor for the update__staff_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
            "update__staff_KEY",
            SqlDbType.Int,
            10, 0,
            null,
            0,
            DataColumnDescriptorOptions.IsUpdateStamp
        );

        #endregion //Property: UpdateStaffKey


        #region Property: UpdateDateUtc (DateTime?)

        /// <summary>
        /// The descriptor for the update_date_utc column.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
            "update_date_utc",
            SqlDbType.DateTime,
            23, 3,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsUpdateStamp
        );

        #endregion //Property: UpdateDateUtc
    }
}
