/*
 * Validates and stamps invoice rows kept in a DataSet table named "Invoice", and gives static
 * checks for invoice dates and adjusted amounts. Lazily built static column descriptors wrap the
 * InvoiceEntity descriptors and together form the table's ColumnDescriptors collection.
 * DataValidation runs the base check, then date, proforma, approval and posting checks on each
 * row; these record errors on the row and can write staff keys and dates back into it.
 * ValidateApprovedBy runs before ValidatePostedBy, so an unapprove that clears the posted staff
 * key is then seen by the posting check. Both workflow checks read the firm's
 * RequireBillingApproval setting and the current user's privileges from the data service.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Table module for invoice rows: it passes the table name "Invoice" to TableModuleBase and
    /// adds approval and posting workflow rules on top of the base row validation.
    /// </summary>
    public class Invoice : TableModuleBase
    {
        /// <summary>
        /// Supplies RequireBillingApproval, which decides whether approving or posting needs the
        /// matching privilege and triggers automatic stamping; the constructor guarantees it is not
        /// null.
        /// </summary>
        private readonly FirmSettings _firmSettings;

        /// <summary>
        /// Columns that GetEditColumns leaves out, together with the approved and posted pairs.
        /// Changing only these columns never counts as an edit that re-stamps approval.
        /// </summary>
        public static string[] GetSystemColumns() { return new[] { "printed", "billed_date", "Bypass_Approval_Security_532AJ5G" }; }
        public static string[] GetApprovedColumns() { return new[] { "approved_date", "approved__staff_KEY" }; }
        public static string[] GetPostedColumns() { return new[] { "posted_date", "posted__staff_KEY" }; }
        /// <summary>
        /// Takes every column name in InvoiceEntity's descriptors and removes the system, approved
        /// and posted names. Except also drops duplicate names. ValidateApprovedBy uses the result
        /// to tell real content edits apart from workflow-only changes.
        /// </summary>
        public static string[] GetEditColumns()
        {
            return InvoiceEntity.Instance.ColumnDescriptors.Cast<DataColumnDescriptor>().Select(c => c.ColumnName)
                .Except(GetSystemColumns())
                .Except(GetApprovedColumns())
                .Except(GetPostedColumns()).ToArray();
        }

        /// <summary>
        /// The base receives the DataSet, the fixed table name and the data service. A null
        /// firmSettings throws at once, so the workflow checks that read it later never find it
        /// missing.
        /// </summary>
        public Invoice(DataSet data, IDataService dataService, [NotNull] FirmSettings firmSettings) : base(data, "Invoice", dataService)
        {
            if (firmSettings == null)
                throw new ArgumentNullException("firmSettings");

            _firmSettings = firmSettings;
        }
         
        #region Column Descriptors

        /// <summary>
        /// Backing fields for the descriptor properties below. Each stays null until its property
        /// is first read, and from then on that single instance is shared by all Invoice instances.
        /// </summary>
        private static KeyColumnDescriptor _clientKeyColumnDescriptor;
        private static IntegerColumnDescriptor _invoiceNumberColumnDescriptor;
        private static StringColumnDescriptor _referenceColumnDescriptor;
        private static KeyColumnDescriptor _reportDefinitionKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _invoiceDateColumnDescriptor;
        private static DateTimeColumnDescriptor _dueDateColumnDescriptor;
        private static DateTimeColumnDescriptor _digitaTaxPointDateOverrideColumnDescriptor;
        private static KeyColumnDescriptor _digitaProformaLedgerEntryKeyColumnDescriptor;
        private static StringColumnDescriptor _commentsColumnDescriptor;
        private static DateTimeColumnDescriptor _billedDateColumnDescriptor;
        private static KeyColumnDescriptor _billedStaffKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _approvedDateColumnDescriptor;
        private static KeyColumnDescriptor _approvedStaffKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _postedDateColumnDescriptor;
        private static KeyColumnDescriptor _postedStaffKeyColumnDescriptor;
        private static DecimalColumnDescriptor _discountColumnDescriptor;
        private static DecimalColumnDescriptor _surchargeColumnDescriptor;
        private static DecimalColumnDescriptor _salesTaxColumnDescriptor;
        private static DecimalColumnDescriptor _serviceTaxColumnDescriptor;
        private static DecimalColumnDescriptor _timeAmountBilledColumnDescriptor;
        private static DecimalColumnDescriptor _expenseAmountBilledColumnDescriptor;
        private static DecimalColumnDescriptor _progressAmountBilledColumnDescriptor;
        private static DecimalColumnDescriptor _timeAmountAdjustedColumnDescriptor;
        private static DecimalColumnDescriptor _expenseAmountAdjustedColumnDescriptor;
        private static StringColumnDescriptor _invoiceFormatColumnDescriptor;
        private static ByteArrayColumnDescriptor _invoiceFormatCompressedColumnDescriptor;
        private static IntegerColumnDescriptor _invoiceFormatStorageStyleKeyColumnDescriptor;

        /// <summary>
        /// Each descriptor property follows the same pattern: on first access it wraps the matching
        /// InvoiceEntity descriptor with extra settings and caches the result in its static field.
        /// Key descriptors also receive a table name string such as "Client" or "Staff".
        /// </summary>
        public static KeyColumnDescriptor ClientKeyColumnDescriptor
        {
            get
            {
                if (_clientKeyColumnDescriptor == null)
                {
                    _clientKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.ClientKeyColumnDescriptor,
                        false, false, true, "Client");
                }
                return _clientKeyColumnDescriptor;
            }
        }
        public static IntegerColumnDescriptor InvoiceNumberColumnDescriptor
        {
            get
            {
                if (_invoiceNumberColumnDescriptor == null)
                {
                    _invoiceNumberColumnDescriptor = new IntegerColumnDescriptor(InvoiceEntity.InvoiceNumberColumnDescriptor,
                        false, true, -1, int.MaxValue);
                }
                return _invoiceNumberColumnDescriptor;
            }
        }
        public static StringColumnDescriptor ReferenceColumnDescriptor
        {
            get
            {
                if (_referenceColumnDescriptor == null)
                {
                    _referenceColumnDescriptor = new StringColumnDescriptor(InvoiceEntity.ReferenceColumnDescriptor,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _referenceColumnDescriptor;
            }
        }
        public static KeyColumnDescriptor ReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_reportDefinitionKeyColumnDescriptor == null)
                {
                    _reportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.ReportDefinitionKeyColumnDescriptor,
                        true, false, false, "Report_Definition");
                }
                return _reportDefinitionKeyColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor InvoiceDateColumnDescriptor
        {
            get
            {
                if (_invoiceDateColumnDescriptor == null)
                {
                    _invoiceDateColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.InvoiceDateColumnDescriptor,
                        false, false);
                }
                return _invoiceDateColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor DueDateColumnDescriptor
        {
            get
            {
                if (_dueDateColumnDescriptor == null)
                {
                    _dueDateColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.DueDateColumnDescriptor,
                        false, false);
                }
                return _dueDateColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor DigitaTaxPointDateOverrideColumnDescriptor
        {
            get
            {
                if (_digitaTaxPointDateOverrideColumnDescriptor == null)
                {
                    _digitaTaxPointDateOverrideColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.DigitaTaxPointDateOverrideColumnDescriptor,
                        false, false);
                }
                return _digitaTaxPointDateOverrideColumnDescriptor;
            }
        }
        public static KeyColumnDescriptor DigitaProformaLedgerEntryKeyColumnDescriptor
        {
            get
            {
                if (_digitaProformaLedgerEntryKeyColumnDescriptor == null)
                {
                    _digitaProformaLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.DigitaProformaLedgerEntryKeyColumnDescriptor,
                        false, false, false, "Ledger_Entry");
                }
                return _digitaProformaLedgerEntryKeyColumnDescriptor;
            }
        }
        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            get
            {
                if (_commentsColumnDescriptor == null)
                {
                    _commentsColumnDescriptor = new StringColumnDescriptor(InvoiceEntity.CommentsColumnDescriptor,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _commentsColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor BilledDateColumnDescriptor
        {
            get
            {
                if (_billedDateColumnDescriptor == null)
                {
                    _billedDateColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.BilledDateColumnDescriptor,
                        false, false);
                }
                return _billedDateColumnDescriptor;
            }
        }
        public static KeyColumnDescriptor BilledStaffKeyColumnDescriptor
        {
            get
            {
                if (_billedStaffKeyColumnDescriptor == null)
                {
                    _billedStaffKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.BilledStaffKeyColumnDescriptor,
                        false, false, true, "Staff");
                }
                return _billedStaffKeyColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor ApprovedDateColumnDescriptor
        {
            get
            {
                if (_approvedDateColumnDescriptor == null)
                {
                    _approvedDateColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.ApprovedDateColumnDescriptor,
                        false, false);
                }
                return _approvedDateColumnDescriptor;
            }
        }
        public static KeyColumnDescriptor ApprovedStaffKeyColumnDescriptor
        {
            get
            {
                if (_approvedStaffKeyColumnDescriptor == null)
                {
                    _approvedStaffKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.ApprovedStaffKeyColumnDescriptor,
                        false, false, true, "Staff");
                }
                return _approvedStaffKeyColumnDescriptor;
            }
        }
        public static DateTimeColumnDescriptor PostedDateColumnDescriptor
        {
            get
            {
                if (_postedDateColumnDescriptor == null)
                {
                    _postedDateColumnDescriptor = new DateTimeColumnDescriptor(InvoiceEntity.PostedDateColumnDescriptor,
                        false, false);
                }
                return _postedDateColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor PostedStaffKeyColumnDescriptor
        {
            get
            {
                if (_postedStaffKeyColumnDescriptor == null)
                {
                    _postedStaffKeyColumnDescriptor = new KeyColumnDescriptor(InvoiceEntity.PostedStaffKeyColumnDescriptor,
                        false, false, true, "Staff");
                }
                return _postedStaffKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Built like the other decimal descriptors except for the computed third argument, which
        /// is evaluated only when this descriptor is first created.
        /// </summary>
        public static DecimalColumnDescriptor DiscountColumnDescriptor
        {
            get
            {
                if (_discountColumnDescriptor == null)
                {
                    _discountColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.DiscountColumnDescriptor, false, false,
                        DigitaProformaLedgerEntryKeyColumnDescriptor == null ? decimal.Zero : decimal.MinValue, decimal.MaxValue, false);
                }
                return _discountColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor SurchargeColumnDescriptor
        {
            get
            {
                if (_surchargeColumnDescriptor == null)
                {
                    _surchargeColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.SurchargeColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _surchargeColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor SalesTaxColumnDescriptor
        {
            get
            {
                if (_salesTaxColumnDescriptor == null)
                {
                    _salesTaxColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.SalesTaxColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _salesTaxColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor ServiceTaxColumnDescriptor
        {
            get
            {
                if (_serviceTaxColumnDescriptor == null)
                {
                    _serviceTaxColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.ServiceTaxColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _serviceTaxColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor TimeAmountBilledColumnDescriptor
        {
            get
            {
                if (_timeAmountBilledColumnDescriptor == null)
                {
                    _timeAmountBilledColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.TimeAmountBilledColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _timeAmountBilledColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor ExpenseAmountBilledColumnDescriptor
        {
            get
            {
                if (_expenseAmountBilledColumnDescriptor == null)
                {
                    _expenseAmountBilledColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.ExpenseAmountBilledColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _expenseAmountBilledColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor ProgressAmountBilledColumnDescriptor
        {
            get
            {
                if (_progressAmountBilledColumnDescriptor == null)
                {
                    _progressAmountBilledColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.ProgressAmountBilledColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _progressAmountBilledColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor TimeAmountAdjustedColumnDescriptor
        {
            get
            {
                if (_timeAmountAdjustedColumnDescriptor == null)
                {
                    _timeAmountAdjustedColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.TimeAmountAdjustedColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _timeAmountAdjustedColumnDescriptor;
            }
        }
        public static DecimalColumnDescriptor ExpenseAmountAdjustedColumnDescriptor
        {
            get
            {
                if (_expenseAmountAdjustedColumnDescriptor == null)
                {
                    _expenseAmountAdjustedColumnDescriptor = new DecimalColumnDescriptor(InvoiceEntity.ExpenseAmountAdjustedColumnDescriptor, false, false,
                        decimal.MinValue, decimal.MaxValue, false);
                }
                return _expenseAmountAdjustedColumnDescriptor;
            }
        }
        public static StringColumnDescriptor InvoiceFormatColumnDescriptor
        {
            get
            {
                if (_invoiceFormatColumnDescriptor == null)
                {
                    _invoiceFormatColumnDescriptor = new StringColumnDescriptor(InvoiceEntity.InvoiceFormatColumnDescriptor,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _invoiceFormatColumnDescriptor;
            }
        }
        public static ByteArrayColumnDescriptor InvoiceFormatCompressedColumnDescriptor
        {
            get
            {
                if (_invoiceFormatCompressedColumnDescriptor == null)
                {
                    _invoiceFormatCompressedColumnDescriptor = new ByteArrayColumnDescriptor(InvoiceEntity.InvoiceFormatCompressedColumnDescriptor,
                        false, false);
                }
                return _invoiceFormatCompressedColumnDescriptor;
            }
        }
        public static IntegerColumnDescriptor InvoiceFormatStorageStyleKeyColumnDescriptor
        {
            get
            {
                if (_invoiceFormatStorageStyleKeyColumnDescriptor == null)
                {
                    _invoiceFormatStorageStyleKeyColumnDescriptor = new IntegerColumnDescriptor(InvoiceEntity.InvoiceFormatStorageStyleKeyColumnDescriptor,
                        false, false, 1, 3);
                }
                return _invoiceFormatStorageStyleKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Cached collection shared by all instances. The first read builds it, and that in turn
        /// forces each listed descriptor property to create its own cached descriptor.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        /// <summary>
        /// The order of the array below is the order the collection is built with. A descriptor
        /// property that is not listed here is left out of this module's collection.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                        {ClientKeyColumnDescriptor, InvoiceNumberColumnDescriptor, ReferenceColumnDescriptor,
                         ReportDefinitionKeyColumnDescriptor, InvoiceDateColumnDescriptor, DueDateColumnDescriptor,
                         CommentsColumnDescriptor, BilledDateColumnDescriptor, BilledStaffKeyColumnDescriptor,
                         ApprovedDateColumnDescriptor, ApprovedStaffKeyColumnDescriptor, PostedDateColumnDescriptor,
                         PostedStaffKeyColumnDescriptor, DiscountColumnDescriptor, SurchargeColumnDescriptor,
                         SalesTaxColumnDescriptor, ServiceTaxColumnDescriptor, TimeAmountBilledColumnDescriptor,
                         ExpenseAmountBilledColumnDescriptor, ProgressAmountBilledColumnDescriptor, TimeAmountAdjustedColumnDescriptor,
                         ExpenseAmountAdjustedColumnDescriptor, InvoiceFormatColumnDescriptor, InvoiceFormatCompressedColumnDescriptor,
                         InvoiceFormatStorageStyleKeyColumnDescriptor });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        /// <summary>
        /// Static, so callers can check a date before it reaches a row. A null date always passes,
        /// and so does any date for users who hold the EditPrior billing role. For everyone else a
        /// date earlier than PeriodBeginDate fails; a date equal to it passes.
        /// </summary>
        public static bool ValidateInvoiceDate(PrivilegesBase privileges, FirmSettings firmSettings, DateTime? invoiceDate)
        {
            if (invoiceDate.HasValue && !privileges.HasRole(Privileges.CSP_Data_Billing_EditPrior))
            {
                if (invoiceDate.Value < firmSettings.PeriodBeginDate)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A date fails when any closed VAT period ends on or after it. Only end dates are
        /// compared, so an invoice dated before every closed period's end date also fails. A null
        /// invoice date always passes, and so does any invoice that carries a tax point override
        /// date.
        /// </summary>
        public static bool ValidateInvoiceDateAgainstVatPeriod(ICommonDataService dataService, DateTime? invoiceDate, DateTime? digitaTaxPointDateOverride)
        {
            if (invoiceDate.HasValue)
            {
                if (!digitaTaxPointDateOverride.HasValue)
                {
                    // Builds a query for the Digita_Vat_Period table that keeps only closed
                    // periods and drops every column except the end date.
                    Expression expression = new TableReference("Digita_Vat_Period")
                        .Restrict(Fields.IsClosed == true)
                        .DropAllBut(Fields.EndDate);
                    // The first closed period whose end date is not before the invoice date
                    // returns false. When no closed period exists the loop does nothing and the
                    // method returns true.
                    foreach (DataRow row in dataService.QueryTable(expression, 650, "ValidateInvoiceDateAgainstVatPeriod", "C:\\OnServerBuild\\aafm-fm-practice-cs\\TelveTro.PracticeSchema\\TableModules\\Invoice.cs").Rows)
                    {
                        // The invoice date is a nullable value compared with the cast end date.
                        // Because the outer check guarantees HasValue, this is a normal date
                        // comparison.
                        if (invoiceDate <= (DateTime)row[DigitaVatPeriodEntity.EndDate])
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The checks are joined with the non-short-circuit &amp; so every check runs and sets its
        /// own column errors even after one has failed. The user then sees all problems at once.
        /// ValidateApprovedBy must stay ahead of ValidatePostedBy, because it can clear the posted
        /// staff key that the posting check then reads.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            return base.DataValidation(row) &
                   ValidateDateFields(row) &
                   ValidateProforma(row) &
                   ValidateApprovedBy(row) &
                   ValidatePostedBy(row);
        }

        /// <summary>
        /// When true, skips only the role check for changing the approved or posted staff key. The
        /// other role checks in those methods still apply, such as the Approve role for
        /// auto-approving on post and the Post role for unposting on unapprove.
        /// </summary>
        public bool IgnoreSecurityForPostApprove { 
            get { return _ignoreSecurity; }
            set { _ignoreSecurity = value; }
        }
        private bool _ignoreSecurity = false; 
         
        /// <summary>
        /// Static accessor for the localized message shown when an invoice date fails
        /// ValidateInvoiceDate.
        /// </summary>
        public static string GetBillingPriorPeriodSecurityError([NotNull] CultureInfo language)
        {
            return PracticeSchemaStrings.Invoice_EditInvoicePriorToCurrentPeriodError(language);
        }

        /// <summary>
        /// Static accessor for the localized message shown when ValidateInvoiceDateAgainstVatPeriod
        /// fails.
        /// </summary>
        public static string GetBillingInClosedVatPeriodError([NotNull] CultureInfo language)
        {
            return PracticeSchemaStrings.Invoice_TaxPointError_WithinClosedVatPeriod(language);
        }


        #region Field Validation

        /// <summary>
        /// Catches a row that gets an approved or posted date while no staff key is set, either
        /// before or now. If the original version already had a staff key and the current one is
        /// null, this method does not flag it; the approval and posting checks handle that case.
        /// </summary>
        private bool ValidateDateFields(DataRow row)
        {
            var ret = true;

            if (row.RowState != DataRowState.Deleted)
            {
                // Deleted rows are skipped above because their current version cannot be read. For
                // a new row no error is raised here, since the check of the original version is
                // reached only for rows that are not Added. Reading the original version of an
                // Added row would throw.
                if (!row["approved_date", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row["approved__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                {
                    // changing date
                    if (row.RowState != DataRowState.Added &&
                        row["approved__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                    {
                        // require user when setting
                        row.SetColumnError("approved__staff_KEY", PracticeSchemaStrings.Invoice_ApprovedDateSetError(DataService.LanguageProvider.Language));
                        ret = false;
                    }
                }
                // Same rule as for approval, applied to the posted date and the posted staff key.
                if (!row["posted_date", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                {
                    // changing date
                    if (row.RowState != DataRowState.Added &&
                        row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                    {
                        // require user when setting
                        row.SetColumnError("posted__staff_KEY", PracticeSchemaStrings.Invoice_PostedDateSetError(DataService.LanguageProvider.Language));
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies only when the brand id is "DPM" and the user lacks the proforma billing role. In
        /// that case any validated row whose subtype is proforma or final proforma fails, including
        /// rows being deleted.
        /// </summary>
        private bool ValidateProforma(DataRow row)
        {
            if ( BrandManager.BrandId == "DPM" &&
                 !DataService.Authorization.Privileges.HasRole( Privileges.CSP_Data_Billing_Proforma ) )
            {
                // A deleted row has no current version, so its subtype is read from the original
                // version. This lets the check also block deleting a proforma invoice.
                DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                LedgerEntrySubtype subtype = row.Field<LedgerEntrySubtype>( InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor, version );

                if ( subtype == LedgerEntrySubtype.ProformaInvoice || subtype == LedgerEntrySubtype.FinalProformaInvoice )
                {
                    row.SetColumnError( "ledger_entry_subtype_KEY", PracticeSchemaStrings.Invoice_EditProformaInvoicesNotGranted( DataService.LanguageProvider.Language ) );
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles a change to the posted staff key on a modified row. If approval is required,
        /// posting needs the Post role, unless security is ignored. Posting an unapproved invoice
        /// also approves it, which needs the Approve role. Unposting is refused while the invoice
        /// has applications. The result is true only when the row has no errors at all, including
        /// errors left by earlier checks.
        /// </summary>
        private bool ValidatePostedBy(DataRow row)
        {
            if (row.RowState == DataRowState.Modified)
            {
                int? oldId = row.Field<int?>("posted__staff_KEY", DataRowVersion.Original);
                int? newId = row.Field<int?>("posted__staff_KEY", DataRowVersion.Current);

                // Equals on boxed nullable ints treats null and null as equal, so only a real set,
                // clear or change of staff passes this test. For example, null to 7 or 7 to null
                // counts as a change.
                if (!Equals(oldId, newId))
                {
                    if (_firmSettings.RequireBillingApproval)
                    {
                        if (!IgnoreSecurityForPostApprove && !DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post))
                        {
                            row.SetColumnError("posted__staff_KEY", PracticeSchemaStrings.Invoice_PostingSecurityNotGranted(DataService.LanguageProvider.Language));
                            return false;
                        }

                        // Posting a row with no approver requires the Approve role. With it, the
                        // row is approved in the same step, using the new posted key as approver
                        // and today as the approved date.
                        if (newId.HasValue)
                        {
                            if (row["approved__staff_KEY"].Equals(DBNull.Value))
                            {
                                if (!DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve))
                                {
                                    row.SetColumnError("posted__staff_KEY", PracticeSchemaStrings.Invoice_InvoicesMustBeApprovedBeforePosted(DataService.LanguageProvider.Language));
                                    return false;
                                }
                                row["approved__staff_KEY"] = newId;
                                row["approved_date"] = DateTime.Today;
                            }
                        }
                    }

                    // Runs for both unposting and changing the poster, with or without the
                    // approval setting. If an application exists, the row-level error set by the
                    // helper makes the method return false.
                    if (oldId.HasValue)
                    {
                        if (!VerifyInvoiceHasNoApplicationsOrCharges(row, false))
                            return (!row.HasErrors);
                    }
                }

                // This runs for every modified row with a posted key, whether or not the key
                // changed. It re-stamps the poster as the current user with today's date. For
                // example, a user with the Post role who edits an invoice posted by staff 7
                // becomes its poster.
                if ((newId.HasValue) &&
                    (_firmSettings.RequireBillingApproval) &&
                    ( DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post)))
                {
                    row["posted__staff_KEY"] = DataService.Authorization.StaffKey;
                    row["posted_date"] = DateTime.Today;
                }
            }

            // Keeps the two posted columns consistent by dropping a posted date that has no posted
            // staff. An unapprove that just cleared the posted key therefore also clears its date.
            if (row.RowState != DataRowState.Deleted &&
                !row["posted_date"].Equals(DBNull.Value) &&
                row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
            {
                row["posted_date"] = DBNull.Value;
            }
            return (!row.HasErrors);
        }

        /// <summary>
        /// Mirror of ValidatePostedBy for the approved staff key. If approval is required,
        /// approving or unapproving needs the Approve role unless security is ignored. Unapproving
        /// a posted row also unposts it, which needs the Post role. Unapproving is refused while
        /// applications exist.
        /// </summary>
        private bool ValidateApprovedBy(DataRow row)
        {
            if (row.RowState == DataRowState.Modified)
            {
                int? oldId = row.Field<int?>("approved__staff_KEY", DataRowVersion.Original);
                int? newId = row.Field<int?>("approved__staff_KEY", DataRowVersion.Current);

                if (!Equals(oldId, newId))
                {
                    if (_firmSettings.RequireBillingApproval)
                    {
                        // When this role check fails the method returns at once. The helper's
                        // check for applications is then not reached for this row.
                        if (!IgnoreSecurityForPostApprove && !DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve))
                        {
                            row.SetColumnError("approved__staff_KEY", PracticeSchemaStrings.Invoice_ApprovalSecurityNotGranted(DataService.LanguageProvider.Language));
                            return false;
                        }
                        // Unapproving: the original posted key is checked so that an invoice
                        // posted before this edit must be unposted too. Without the Post role the
                        // column error is set but the flow goes on, and the final HasErrors check
                        // returns false.
                        if (!newId.HasValue)
                        {
                            if (!row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                            {
                                if (!DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post))
                                {
                                    row.SetColumnError("approved__staff_KEY", PracticeSchemaStrings.Invoice_RowIsPostedMustUnpostedBeforeUnapprove(DataService.LanguageProvider.Language));
                                }
                                else
                                {
                                    // Clearing the posted key here makes ValidatePostedBy, which
                                    // runs next, see an unpost. It then checks for applications
                                    // and clears the posted date.
                                    row["posted__staff_KEY"] = DBNull.Value;
                                }
                            }
                            // The approved date is cleared along with the staff key, so no date is
                            // left behind without an approver.
                            row["approved_date"] = DBNull.Value;
                        }
                    }

                    // Runs when an existing approver is removed or replaced. A row with
                    // applications gets a row-level error and fails.
                    if (oldId.HasValue)
                    {
                        if (!VerifyInvoiceHasNoApplicationsOrCharges(row, true))
                            return (!row.HasErrors);
                    }
                }
                // An approved row edited by a user with the Approve role is re-stamped with that
                // user and today's date. This happens only if some edit column changed, so
                // workflow-only updates leave the original approver in place.
                if ((newId.HasValue) &&
                    (_firmSettings.RequireBillingApproval) &&
                    ( DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve)))
                {
                    // only overwrite approve data if something else changed.
                    if ((from column in GetEditColumns()
                        where DataSetTools.IsModified(row, column)
                        select column).Any())
                    {
                        row["approved__staff_KEY"] = DataService.Authorization.StaffKey;
                        row["approved_date"] = DateTime.Today;
                    }
                }
            }
            return (!row.HasErrors);
        }

        /// <summary>
        /// Loads the invoice by invoice_KEY together with its related Ledger_Entry_Application
        /// rows. Any such row blocks the change; the flag only picks which message is used. A null
        /// result from the data service is treated as having no applications.
        /// </summary>
        private bool VerifyInvoiceHasNoApplicationsOrCharges(DataRow row, bool unapprove)
        {
            DataSet ds = DataService.GetByKey(
                "Invoice",
                RelatedTableInfo.BuildArray("Ledger_Entry_Application"),
                "invoice_KEY",
                row["invoice_KEY"]);

            if (ds == null)
                return true;

            if (ds.Tables.Contains("Ledger_Entry_Application")
                && ds.Tables["Ledger_Entry_Application"].Rows.Count > 0)
            {
                // The error is set on the row as a whole, not on a column. It still makes
                // row.HasErrors true, which the callers return as failure.
                row.RowError = unapprove
                                   ? PracticeSchemaStrings.Invoice_CannotUnapproveInvoiceWithApplications(DataService.LanguageProvider.Language)
                                   : PracticeSchemaStrings.Invoice_CannotUnpostInvoiceWithApplicationsAssigned(DataService.LanguageProvider.Language);
                return false;
            }
            return true;
        }

        #endregion

        #region Adjusted Validation

        /// <summary>
        /// Returns a localized error message, or null when the adjustment is valid. Carryover is
        /// wip minus the bill plus the adjustment. For example, wip 100, bill 80 and adjusted 10
        /// give a carryover of 30. The carryover must keep the sign of wip and be no larger in size
        /// than wip, so this case passes and returns null.
        /// </summary>
        public static string ValidateAdjustedAmount(decimal bill, decimal adjusted, decimal wip, CultureInfo language, IFormatProvider formatProvider)
        {
            decimal carryOver = CalculateCarryover(bill, adjusted, wip);

            // With non-negative wip a negative carryover is an error. For example, wip 100, bill
            // 120 and adjusted 10 give a carryover of -10. The first amount shown is adjusted
            // minus carryover, which equals bill minus wip, here 20, followed by the bill of 120.
            if (wip >= 0)
            {
                if (carryOver < 0)
                {
                    return StringFormatter.Format(PracticeSchemaStrings.Invoice_AdjustedError_CarryoverLessThanZero(language), Formatter.FormatCurrency(adjusted - carryOver, formatProvider), Formatter.FormatCurrency(bill, formatProvider));
                }
            }
            else
            {
                // With negative wip a positive carryover is an error. The shown amounts are the
                // bill followed by bill minus wip.
                if (carryOver > 0)
                {
                    return StringFormatter.Format(PracticeSchemaStrings.Invoice_AdjustedError_CarryoverGreaterThanZero(language), Formatter.FormatCurrency(bill, formatProvider), Formatter.FormatCurrency(adjusted - carryOver, formatProvider));
                }
            }

            // A carryover larger in size than wip means the adjustment exceeds the bill. For
            // example, wip 50, bill 20 and adjusted 30 give a carryover of 60. That is more than
            // 50, so the message shows -30, which is bill minus wip, and 20.
            if ((wip < carryOver && carryOver > 0) ||
                (wip > carryOver && carryOver < 0))
            {
                decimal start;
                decimal end;

                // The two shown amounts are put in the order that matches the sign of the
                // carryover. A negative case, such as wip -50, bill -20 and adjusted -30, gives a
                // carryover of -60 and shows -20 then 30.
                if (carryOver > 0)
                {
                    start = adjusted - carryOver;
                    end = bill;
                }
                else
                {
                    start = bill;
                    end = adjusted - carryOver;
                }
                return StringFormatter.Format(PracticeSchemaStrings.Invoice_AdjustedError_CarryoverGreaterThanWip(language), Formatter.FormatCurrency(start, formatProvider), Formatter.FormatCurrency(end, formatProvider));
            }

            return null;
        }

        /// <summary>
        /// Billing reduces the work in progress and an adjustment adds back to it. The expression
        /// below equals wipAmount minus billAmount plus adjustmentAmount.
        /// </summary>
        public static decimal CalculateCarryover(decimal billAmount, decimal adjustmentAmount, decimal wipAmount)
        {
            return wipAmount - (billAmount + -adjustmentAmount);
        }

        #endregion
    }
}
