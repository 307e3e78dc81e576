namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Provides a container for the account mapping and export basis options used when exporting
    /// GL entries.
    /// </summary>
    public class ExportGLEntryOptionsInfo
    {
        /// <summary>
        /// Gets or sets the accounting method.
        /// </summary>
        /// <value>
        /// The accounting method.
        /// </value>
        public GLEntryExportAccountingMethod AccountingMethod
        {
            get { return _accountingMethod; }
            set { _accountingMethod = value; }
        }

        /// <summary>
        /// Gets or sets the time expense basis.
        /// </summary>
        /// <value>
        /// The time expense basis.
        /// </value>
        public GLEntryExportBillAmountBasis TimeExpenseBasis
        {
            get { return _timeExpenseBasis; }
            set { _timeExpenseBasis = value; }
        }

        /// <summary>
        /// Gets or sets the progress bill basis.
        /// </summary>
        /// <value>
        /// The progress bill basis.
        /// </value>
        public GLEntryExportBillAmountBasis ProgressBillBasis
        {
            get { return _progressBillBasis; }
            set { _progressBillBasis = value; }
        }

        /// <summary>
        /// Gets or sets the tax basis.
        /// </summary>
        /// <value>
        /// The tax basis.
        /// </value>
        public GLEntryExportTaxBasis TaxBasis
        {
            get { return _taxBasis; }
            set { _taxBasis = value; }
        }

        /// <summary>
        /// The time expense account number.
        /// </summary>
        public string TimeExpenseAccountNumber
        {
            get { return _timeExpenseAccountNumber; }
            set { _timeExpenseAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the progress bill account number.
        /// </summary>
        /// <value>
        /// The progress bill account number.
        /// </value>
        public string ProgressBillAccountNumber
        {
            get { return _progressBillAccountNumber; }
            set { _progressBillAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the tax account number.
        /// </summary>
        /// <value>
        /// The tax account number.
        /// </value>
        public string TaxAccountNumber
        {
            get { return _taxAccountNumber; }
            set { _taxAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the receipts account number.
        /// </summary>
        /// <value>
        /// The receipts account number.
        /// </value>
        public string ReceiptsAccountNumber
        {
            get { return _receiptsAccountNumber; }
            set { _receiptsAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the unapplied receipts account number.
        /// </summary>
        /// <value>
        /// The unapplied receipts account number.
        /// </value>
        public string UnappliedReceiptsAccountNumber
        {
            get { return _unappliedReceiptsAccountNumber; }
            set { _unappliedReceiptsAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the accounts receivable account number.
        /// </summary>
        /// <value>
        /// The accounts receivable account number.
        /// </value>
        public string AccountsReceivableAccountNumber
        {
            get { return _accountsReceivableAccountNumber; }
            set { _accountsReceivableAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the service charges account number.
        /// </summary>
        /// <value>
        /// The service charges account number.
        /// </value>
        public string ServiceChargesAccountNumber
        {
            get { return _serviceChargesAccountNumber; }
            set { _serviceChargesAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the credit memos account number.
        /// </summary>
        /// <value>
        /// The credit memos account number.
        /// </value>
        public string CreditMemosAccountNumber
        {
            get { return _creditMemosAccountNumber; }
            set { _creditMemosAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the debit memos account number.
        /// </summary>
        /// <value>
        /// The debit memos account number.
        /// </value>
        public string DebitMemosAccountNumber
        {
            get { return _debitMemosAccountNumber; }
            set { _debitMemosAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the write offs account number.
        /// </summary>
        /// <value>
        /// The write offs account number.
        /// </value>
        public string WriteOffsAccountNumber
        {
            get { return _writeOffsAccountNumber; }
            set { _writeOffsAccountNumber = value; }
        }

        #region Private Variables

        /// <summary>
        /// Defaults are Accrual, Summarize for both bill bases, and Summarize tax, so a new instance is
        /// usable before any option is chosen.
        /// </summary>
        private GLEntryExportAccountingMethod _accountingMethod = GLEntryExportAccountingMethod.Accrual;
        private GLEntryExportBillAmountBasis _timeExpenseBasis = GLEntryExportBillAmountBasis.Summarize;
        private GLEntryExportBillAmountBasis _progressBillBasis = GLEntryExportBillAmountBasis.Summarize;

        private GLEntryExportTaxBasis _taxBasis = GLEntryExportTaxBasis.Summarize;

        /// <summary>
        /// Account numbers start as empty strings rather than null, so readers can compare or trim
        /// them without a null check; the setters accept null, though, so that rule holds only
        /// until a caller assigns one.
        /// </summary>
        private string _timeExpenseAccountNumber = string.Empty;
        private string _progressBillAccountNumber = string.Empty;
        private string _taxAccountNumber = string.Empty;
        private string _receiptsAccountNumber = string.Empty;
        private string _unappliedReceiptsAccountNumber = string.Empty;
        private string _accountsReceivableAccountNumber = string.Empty;
        private string _serviceChargesAccountNumber = string.Empty;
        private string _creditMemosAccountNumber = string.Empty;
        private string _debitMemosAccountNumber = string.Empty;
        private string _writeOffsAccountNumber = string.Empty;

        #endregion
    }
}
