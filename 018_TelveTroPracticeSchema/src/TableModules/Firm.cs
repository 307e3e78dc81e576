/*
 * Describes the columns of the Firm table, checks the period and year dates on each changed row,
 * looks up period, quarter and year boundaries in a firm dates table, and turns invoice reference
 * layouts into reference text. Each column descriptor is built on first read and cached in a
 * static field, and ColumnDescriptors gathers them into one collection that every instance shares.
 * DataValidation runs the base checks and then ValidateDates, which calls one Validate… helper for
 * each changed date and stores any message as a column error on the row. References are built in
 * two steps: ParseInvoiceReferenceNumberLayout turns layout XML into a separator and an ordered
 * list of typed fields, then BuildReference renders those fields through GetLayoutValues and
 * GetFormatedDate. The date lookups and reference methods are static and touch no instance state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Instance members work on the "Firm" table of the DataSet given to the constructor and take
    /// their error text in the language from DataService.LanguageProvider. The descriptor
    /// properties and the date and reference helpers are static and need no instance.
    /// </summary>
    public class Firm : TableModuleBase
    {
        /// <summary>
        /// ParseInvoiceReferenceNumberLayout turns each occurrence of this marker back into a
        /// space, in the separator and in item values alike. A stored separator of "%20-%20"
        /// therefore becomes " - ".
        /// </summary>
        public const string EncodedSpace = "%20";

        /// <summary>
        /// GetLayoutValues writes this tag in place of the number whenever the model's
        /// InvoiceNumber is below zero. Zero and above are formatted as digits instead.
        /// </summary>
        private const string InvoiceNumberTag = "<Inv#>";
        /// <summary>
        /// GetInterceptPassword passes this key to DESTools.Decrypt. It is one static array shared
        /// by every call.
        /// </summary>
        private static readonly byte[] _key = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// Each static descriptor field caches the object built by its matching property on first
        /// read. After that, every Firm instance and every caller get the same descriptor object,
        /// and a field stays null until its property is read.
        /// </summary>
        private static IntegerColumnDescriptor _zenlelixFirmIdColumnDescriptor;
        private static StringColumnDescriptor _firmAliasColumnDescriptor;
        private static BooleanColumnDescriptor _securityEnabledColumnDescriptor;
        private static BooleanColumnDescriptor _rememberLogonAllowedColumnDescriptor;
        private static KeyColumnDescriptor _officeKeyColumnDescriptor;
        private static StringColumnDescriptor _name1ColumnDescriptor;
        private static StringColumnDescriptor _name2ColumnDescriptor;
        private static FormattedTextColumnDescriptor _federalTinColumnDescriptor;
        private static KeyColumnDescriptor _invoiceReportDefinitionKeyColumnDescriptor;
        private static KeyColumnDescriptor _statementReportDefinitionKeyColumnDescriptor;
        private static IntegerColumnDescriptor _daysToDueDateColumnDescriptor;
        private static BooleanColumnDescriptor _assessServiceChargeColumnDescriptor;
        private static KeyColumnDescriptor _serviceChargeKeyColumnDescriptor;
        private static BooleanColumnDescriptor _requireSheetApprovalColumnDescriptor;
        private static BooleanColumnDescriptor _requireBillingApprovalColumnDescriptor;
        private static BooleanColumnDescriptor _requireReceiptApprovalColumnDescriptor;
        private static DateTimeColumnDescriptor _periodBeginDateColumnDescriptor;
        private static DateTimeColumnDescriptor _periodEndDateColumnDescriptor;
        private static DateTimeColumnDescriptor _yearBeginDateColumnDescriptor;
        private static DateTimeColumnDescriptor _yearEndDateColumnDescriptor;
        private static StringColumnDescriptor _thisDataPathColumnDescriptor;
        private static StringColumnDescriptor _invoiceEmailSubjectColumnDescriptor;
        private static StringColumnDescriptor _invoiceEmailBodyColumnDescriptor;
        private static StringColumnDescriptor _statementEmailSubjectColumnDescriptor;
        private static StringColumnDescriptor _statementEmailBodyColumnDescriptor;
        private static DateTimeColumnDescriptor _benefitYearBeginDateColumnDescriptor;
        private static DateTimeColumnDescriptor _benefitYearEndDateColumnDescriptor;
        private static BooleanColumnDescriptor _onlineBillPayEnabledColumnDescriptor;
        private static StringColumnDescriptor _currencySymbolColumnDescriptor;
        private static IntegerColumnDescriptor _currencyDecimalDigitsColumnDescriptor;
        private static StringColumnDescriptor _digitaIntegrationConfigColumnDescriptor;
        private static BooleanColumnDescriptor _digitaUsingContinuousSupplyColumnDescriptor;
        private static BooleanColumnDescriptor _separateZeroInvoiceNumberingColumnDescriptor;
        /// <summary>
        /// Holds the collection built by ColumnDescriptors. It is null until that property is first
        /// read, and the same collection is returned afterwards.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Passes the fixed table name "Firm" to TableModuleBase. The validators below then read
        /// captions from that table through the literal column names period_begin_date,
        /// period_end_date, year_begin_date and year_end_date.
        /// </summary>
        public Firm(DataSet dataSet, IDataService dataService)
            : base(dataSet, "Firm", dataService)
        {
        }

        /// <summary>
        /// Every descriptor property follows the same pattern: on first read it wraps the matching
        /// FirmEntity descriptor with this table's arguments, stores the result in the backing
        /// field and returns that cached object from then on. This integer column takes 0 and
        /// 2147483647 (int.MaxValue) as its last two arguments, the same pair DaysToDueDate uses.
        /// </summary>
        public static IntegerColumnDescriptor ZenlelixFirmIdColumnDescriptor
        {
            get
            {
                if (_zenlelixFirmIdColumnDescriptor == null)
                {
                    _zenlelixFirmIdColumnDescriptor = new IntegerColumnDescriptor(FirmEntity.ZenlelixFirmIdColumnDescriptor, false, true, 0, 2147483647);
                }
                return _zenlelixFirmIdColumnDescriptor;
            }
        }

        public static StringColumnDescriptor FirmAliasColumnDescriptor
        {
            get
            {
                if (_firmAliasColumnDescriptor == null)
                {
                    _firmAliasColumnDescriptor = new StringColumnDescriptor(FirmEntity.FirmAliasColumnDescriptor, false, true, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _firmAliasColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor SecurityEnabledColumnDescriptor
        {
            get
            {
                if (_securityEnabledColumnDescriptor == null)
                {
                    _securityEnabledColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.SecurityEnabledColumnDescriptor, false, false);
                }
                return _securityEnabledColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor RememberLogonAllowedColumnDescriptor
        {
            get
            {
                if (_rememberLogonAllowedColumnDescriptor == null)
                {
                    _rememberLogonAllowedColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.RememberLogonAllowedColumnDescriptor, false, false);
                }
                return _rememberLogonAllowedColumnDescriptor;
            }
        }

        /// <summary>
        /// This key descriptor passes "Office" as its last argument. The two report definition keys
        /// below both pass "Report_Definition", and the service charge key passes "Service_Charge".
        /// </summary>
        public static KeyColumnDescriptor OfficeKeyColumnDescriptor
        {
            get
            {
                if (_officeKeyColumnDescriptor == null)
                {
                    _officeKeyColumnDescriptor = new KeyColumnDescriptor(FirmEntity.OfficeKeyColumnDescriptor, false, true, false, "Office");
                }
                return _officeKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor Name1ColumnDescriptor
        {
            get
            {
                if (_name1ColumnDescriptor == null)
                {
                    _name1ColumnDescriptor = new StringColumnDescriptor(FirmEntity.Name1ColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _name1ColumnDescriptor;
            }
        }

        public static StringColumnDescriptor Name2ColumnDescriptor
        {
            get
            {
                if (_name2ColumnDescriptor == null)
                {
                    _name2ColumnDescriptor = new StringColumnDescriptor(FirmEntity.Name2ColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _name2ColumnDescriptor;
            }
        }

        /// <summary>
        /// Unlike the plain string columns, this one is a FormattedTextColumnDescriptor and takes
        /// FormatType.Ein as an extra argument after the casing option.
        /// </summary>
        public static FormattedTextColumnDescriptor FederalTinColumnDescriptor
        {
            get
            {
                if (_federalTinColumnDescriptor == null)
                {
                    _federalTinColumnDescriptor = new FormattedTextColumnDescriptor(FirmEntity.FederalTinColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal, FormatType.Ein);
                }
                return _federalTinColumnDescriptor;
            }
        }

        /// <summary>
        /// This descriptor, the statement report definition key and the four email subject and body
        /// strings are the only ones here that pass true as their first flag. Every other
        /// descriptor passes false there.
        /// </summary>
        public static KeyColumnDescriptor InvoiceReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_invoiceReportDefinitionKeyColumnDescriptor == null)
                {
                    _invoiceReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(FirmEntity.InvoiceReportDefinitionKeyColumnDescriptor, true, false, false, "Report_Definition");
                }
                return _invoiceReportDefinitionKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StatementReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if (_statementReportDefinitionKeyColumnDescriptor == null)
                {
                    _statementReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(FirmEntity.StatementReportDefinitionKeyColumnDescriptor, true, false, false, "Report_Definition");
                }
                return _statementReportDefinitionKeyColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor DaysToDueDateColumnDescriptor
        {
            get
            {
                if (_daysToDueDateColumnDescriptor == null)
                {
                    _daysToDueDateColumnDescriptor = new IntegerColumnDescriptor(FirmEntity.DaysToDueDateColumnDescriptor, false, false, 0, 2147483647);
                }
                return _daysToDueDateColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor AssessServiceChargeColumnDescriptor
        {
            get
            {
                if (_assessServiceChargeColumnDescriptor == null)
                {
                    _assessServiceChargeColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.AssessServiceChargeColumnDescriptor, false, false);
                }
                return _assessServiceChargeColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ServiceChargeKeyColumnDescriptor
        {
            get
            {
                if (_serviceChargeKeyColumnDescriptor == null)
                {
                    _serviceChargeKeyColumnDescriptor = new KeyColumnDescriptor(FirmEntity.ServiceChargeKeyColumnDescriptor, false, false, false, "Service_Charge");
                }
                return _serviceChargeKeyColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor RequireSheetApprovalColumnDescriptor
        {
            get
            {
                if (_requireSheetApprovalColumnDescriptor == null)
                {
                    _requireSheetApprovalColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.RequireSheetApprovalColumnDescriptor, false, false);
                }
                return _requireSheetApprovalColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor RequireBillingApprovalColumnDescriptor
        {
            get
            {
                if (_requireBillingApprovalColumnDescriptor == null)
                {
                    _requireBillingApprovalColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.RequireBillingApprovalColumnDescriptor, false, false);
                }
                return _requireBillingApprovalColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor RequireReceiptApprovalColumnDescriptor
        {
            get
            {
                if (_requireReceiptApprovalColumnDescriptor == null)
                {
                    _requireReceiptApprovalColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.RequireReceiptApprovalColumnDescriptor, false, false);
                }
                return _requireReceiptApprovalColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor PeriodBeginDateColumnDescriptor
        {
            get
            {
                if (_periodBeginDateColumnDescriptor == null)
                {
                    _periodBeginDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.PeriodBeginDateColumnDescriptor, false, false);
                }
                return _periodBeginDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor PeriodEndDateColumnDescriptor
        {
            get
            {
                if (_periodEndDateColumnDescriptor == null)
                {
                    _periodEndDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.PeriodEndDateColumnDescriptor, false, false);
                }
                return _periodEndDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor YearBeginDateColumnDescriptor
        {
            get
            {
                if (_yearBeginDateColumnDescriptor == null)
                {
                    _yearBeginDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.YearBeginDateColumnDescriptor, false, false);
                }
                return _yearBeginDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor YearEndDateColumnDescriptor
        {
            get
            {
                if (_yearEndDateColumnDescriptor == null)
                {
                    _yearEndDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.YearEndDateColumnDescriptor, false, false);
                }
                return _yearEndDateColumnDescriptor;
            }
        }

        public static StringColumnDescriptor ThisDataPathColumnDescriptor
        {
            get
            {
                if (_thisDataPathColumnDescriptor == null)
                {
                    _thisDataPathColumnDescriptor = new StringColumnDescriptor(FirmEntity.ThisDataPathColumnDescriptor, false, true, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _thisDataPathColumnDescriptor;
            }
        }

        public static StringColumnDescriptor InvoiceEmailSubjectColumnDescriptor
        {
            get
            {
                if (_invoiceEmailSubjectColumnDescriptor == null)
                {
                    _invoiceEmailSubjectColumnDescriptor = new StringColumnDescriptor(FirmEntity.InvoiceEmailSubjectColumnDescriptor, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _invoiceEmailSubjectColumnDescriptor;
            }
        }

        public static StringColumnDescriptor InvoiceEmailBodyColumnDescriptor
        {
            get
            {
                if (_invoiceEmailBodyColumnDescriptor == null)
                {
                    _invoiceEmailBodyColumnDescriptor = new StringColumnDescriptor(FirmEntity.InvoiceEmailBodyColumnDescriptor, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _invoiceEmailBodyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor StatementEmailSubjectColumnDescriptor
        {
            get
            {
                if (_statementEmailSubjectColumnDescriptor == null)
                {
                    _statementEmailSubjectColumnDescriptor = new StringColumnDescriptor(FirmEntity.StatementEmailSubjectColumnDescriptor, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _statementEmailSubjectColumnDescriptor;
            }
        }

        public static StringColumnDescriptor StatementEmailBodyColumnDescriptor
        {
            get
            {
                if (_statementEmailBodyColumnDescriptor == null)
                {
                    _statementEmailBodyColumnDescriptor = new StringColumnDescriptor(FirmEntity.StatementEmailBodyColumnDescriptor, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _statementEmailBodyColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor BenefitYearBeginDateColumnDescriptor
        {
            get
            {
                if (_benefitYearBeginDateColumnDescriptor == null)
                {
                    _benefitYearBeginDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.BenefitYearBeginDateColumnDescriptor, false, false);
                }
                return _benefitYearBeginDateColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor BenefitYearEndDateColumnDescriptor
        {
            get
            {
                if (_benefitYearEndDateColumnDescriptor == null)
                {
                    _benefitYearEndDateColumnDescriptor = new DateTimeColumnDescriptor(FirmEntity.BenefitYearEndDateColumnDescriptor, false, false);
                }
                return _benefitYearEndDateColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor OnlineBillPayEnabledColumnDescriptor
        {
            get
            {
                if (_onlineBillPayEnabledColumnDescriptor == null)
                {
                    _onlineBillPayEnabledColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.OnlineBillPayEnabledColumnDescriptor, false, false);
                }
                return _onlineBillPayEnabledColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CurrencySymbolColumnDescriptor
        {
            get
            {
                if (_currencySymbolColumnDescriptor == null)
                {
                    _currencySymbolColumnDescriptor = new StringColumnDescriptor(FirmEntity.CurrencySymbolColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _currencySymbolColumnDescriptor;
            }
        }

        /// <summary>
        /// Takes 0 and 2 as its last two arguments, where the other integer columns take 0 and
        /// int.MaxValue. It is the narrowest pair of bounds in this table.
        /// </summary>
        public static IntegerColumnDescriptor CurrencyDecimalDigitsColumnDescriptor
        {
            get
            {
                if (_currencyDecimalDigitsColumnDescriptor == null)
                {
                    _currencyDecimalDigitsColumnDescriptor = new IntegerColumnDescriptor(FirmEntity.CurrencyDecimalDigitsColumnDescriptor, false, false, 0, 2);
                }
                return _currencyDecimalDigitsColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DigitaIntegrationConfigColumnDescriptor
        {
            get
            {
                if (_digitaIntegrationConfigColumnDescriptor == null)
                {
                    _digitaIntegrationConfigColumnDescriptor = new StringColumnDescriptor(FirmEntity.DigitaIntegrationConfigColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _digitaIntegrationConfigColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor DigitaUsingContinuousSupplyColumnDescriptor
        {
            get
            {
                if (_digitaUsingContinuousSupplyColumnDescriptor == null)
                {
                    _digitaUsingContinuousSupplyColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.DigitaUsingContinuousSupplyColumnDescriptor, false, false);
                }
                return _digitaUsingContinuousSupplyColumnDescriptor;
            }
        }

        public static BooleanColumnDescriptor SeparateZeroInvoiceNumberingColumnDescriptor
        {
            get
            {
                if (_separateZeroInvoiceNumberingColumnDescriptor == null)
                {
                    _separateZeroInvoiceNumberingColumnDescriptor = new BooleanColumnDescriptor(FirmEntity.SeparateZeroInvoiceNumbering, false, false);
                }
                return _separateZeroInvoiceNumberingColumnDescriptor;
            }
        }

        /// <summary>
        /// An empty array returns an empty string without calling DESTools. Any other array is
        /// decrypted with the shared _key. A null array fails on the Length read with
        /// NullReferenceException.
        /// </summary>
        public static string GetInterceptPassword(byte[] interceptPassword)
        {
            return interceptPassword.Length <= 0 ? string.Empty : DESTools.Decrypt(interceptPassword, _key);
        }

        /// <summary>
        /// Built once from every descriptor property, in the order listed. Reading this also makes
        /// each of those properties create its cached descriptor. The collection is static, so
        /// every Firm instance returns the same object.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                    {
                        ZenlelixFirmIdColumnDescriptor,
                        FirmAliasColumnDescriptor,
                        SecurityEnabledColumnDescriptor,
                        RememberLogonAllowedColumnDescriptor,
                        OfficeKeyColumnDescriptor,
                        Name1ColumnDescriptor,
                        Name2ColumnDescriptor,
                        FederalTinColumnDescriptor,
                        InvoiceReportDefinitionKeyColumnDescriptor,
                        StatementReportDefinitionKeyColumnDescriptor,
                        DaysToDueDateColumnDescriptor,
                        AssessServiceChargeColumnDescriptor,
                        ServiceChargeKeyColumnDescriptor,
                        RequireSheetApprovalColumnDescriptor,
                        RequireBillingApprovalColumnDescriptor,
                        RequireReceiptApprovalColumnDescriptor,
                        PeriodBeginDateColumnDescriptor,
                        PeriodEndDateColumnDescriptor,
                        YearBeginDateColumnDescriptor,
                        YearEndDateColumnDescriptor,
                        ThisDataPathColumnDescriptor,
                        InvoiceEmailSubjectColumnDescriptor,
                        InvoiceEmailBodyColumnDescriptor,
                        StatementEmailSubjectColumnDescriptor,
                        StatementEmailBodyColumnDescriptor,
                        BenefitYearBeginDateColumnDescriptor,
                        BenefitYearEndDateColumnDescriptor,
                        OnlineBillPayEnabledColumnDescriptor,
                        CurrencySymbolColumnDescriptor,
                        CurrencyDecimalDigitsColumnDescriptor,
                        DigitaIntegrationConfigColumnDescriptor,
                        DigitaUsingContinuousSupplyColumnDescriptor,
                        SeparateZeroInvoiceNumberingColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Runs the base validation first, then applies the date rules only to added or modified
        /// rows. Deleted and unchanged rows skip ValidateDates, which matters because a deleted
        /// row's current values cannot be read.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            base.DataValidation(row);
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                ValidateDates(row);
            }
            // Reports on the whole table, not just this row. An error left on any other row
            // therefore also makes this return false.
            return !Table.HasErrors;
        }

        /// <summary>
        /// Checks the period start against the year start and the period end. It returns the first
        /// message that applies, or an empty string when every rule passes; ValidateDates treats
        /// any non-empty result as an error.
        /// </summary>
        private string ValidatePeriodBeginDate(DateTime periodBeginDate, DateTime periodEndDate, DateTime yearBeginDate)
        {
            if (periodBeginDate < yearBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateCannotBeLessThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_begin_date"].Caption,
                    Table.Columns["year_begin_date"].Caption
                });
            }
            if (periodEndDate <= periodBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateLessThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_begin_date"].Caption,
                    Table.Columns["period_end_date"].Caption
                });
            }
            // TimeSpan.Days truncates toward zero, so with midnight dates this fires when the
            // period starts exactly one day after the year starts. A year beginning on the 1st and
            // a period beginning on the 2nd gives -1 and an error; equal dates give 0 and pass.
            if (yearBeginDate.Subtract(periodBeginDate).Days == -1)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateOneDayFromDateError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_begin_date"].Caption,
                    Table.Columns["year_begin_date"].Caption
                });
            }
            return string.Empty;
        }

        /// <summary>
        /// Mirrors ValidatePeriodBeginDate for the period end. The end must not pass the year end,
        /// must come after the period start, and must not stop one day short of the year end. The
        /// first failing rule wins.
        /// </summary>
        private string ValidatePeriodEndDate(DateTime periodBeginDate, DateTime periodEndDate, DateTime yearEndDate)
        {
            if (periodEndDate > yearEndDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateGreaterThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_end_date"].Caption,
                    Table.Columns["year_end_date"].Caption
                });
            }
            if (periodEndDate <= periodBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateMustBeGreaterThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_end_date"].Caption,
                    Table.Columns["period_begin_date"].Caption
                });
            }
            // A period ending on the 30th of a year's last month, with the year ending on the
            // 31st, gives 1 and is rejected. Ending on the year end itself gives 0 and passes.
            if (yearEndDate.Subtract(periodEndDate).Days == 1)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateOneDayFromDateError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["period_end_date"].Caption,
                    Table.Columns["year_end_date"].Caption
                });
            }
            return string.Empty;
        }

        /// <summary>
        /// Applies the same year and period rules as the period checks, seen from the year begin
        /// column, so each message names that column first. It returns an empty string when nothing
        /// fails.
        /// </summary>
        private string ValidateYearBeginDate(DateTime periodBeginDate, DateTime yearBeginDate, DateTime yearEndDate)
        {
            if (yearBeginDate > periodBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateGreaterThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_begin_date"].Caption,
                    Table.Columns["period_begin_date"].Caption
                });
            }
            if (yearEndDate <= yearBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateLessThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_begin_date"].Caption,
                    Table.Columns["year_end_date"].Caption
                });
            }
            // Uses the same one-day test as ValidatePeriodBeginDate. When both columns are checked
            // in one pass, a year begin one day before the period begin is flagged on both.
            if (yearBeginDate.Subtract(periodBeginDate).Days == -1)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateOneDayFromDateError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_begin_date"].Caption,
                    Table.Columns["period_begin_date"].Caption
                });
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks the year end against the period end and the year begin, in that order, and
        /// returns the first failing message or an empty string.
        /// </summary>
        private string ValidateYearEndDate(DateTime periodEndDate, DateTime yearBeginDate, DateTime yearEndDate)
        {
            if (yearEndDate < periodEndDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateCannotBeLessThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_end_date"].Caption,
                    Table.Columns["period_end_date"].Caption
                });
            }
            if (yearEndDate <= yearBeginDate)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateMustBeGreaterThanError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_end_date"].Caption,
                    Table.Columns["year_begin_date"].Caption
                });
            }
            // A year end exactly one day after the period end is rejected here as well as in
            // ValidatePeriodEndDate, so each changed column carries its own copy of the message.
            if (yearEndDate.Subtract(periodEndDate).Days == 1)
            {
                return StringFormatter.Format(PracticeSchemaStrings.Firm_DateOneDayFromDateError(DataService.LanguageProvider.Language), new[]
                {
                    Table.Columns["year_end_date"].Caption,
                    Table.Columns["period_end_date"].Caption
                });
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the four dates and runs the matching Validate… helper only for a column that is
        /// new or has changed since load. Any message returned is stored as that column's error.
        /// </summary>
        private void ValidateDates(DataRow row)
        {
            // Leaves a row that already carries errors untouched, so the date rules never pile
            // onto earlier errors and the casts below never run on such a row.
            if (row.HasErrors)
            {
                return;
            }
            // The casts require all four columns to hold dates; a DBNull value throws
            // InvalidCastException.
            var periodBeginDate = (DateTime)row["period_begin_date"];
            var periodEndDate = (DateTime)row["period_end_date"];
            var yearBeginDate = (DateTime)row["year_begin_date"];
            var yearEndDate = (DateTime)row["year_end_date"];

            // An added row has no Original version, so the RowState test comes first and
            // short-circuits before row[..., Original] is read. For a modified row, only a date
            // that differs from its original is rechecked; editing only period_end_date, for
            // example, runs only ValidatePeriodEndDate.
            if (row.RowState == DataRowState.Added || !periodBeginDate.Equals(row["period_begin_date", DataRowVersion.Original]))
            {
                var periodBeginError = ValidatePeriodBeginDate(periodBeginDate, periodEndDate, yearBeginDate);
                if (periodBeginError.Length > 0)
                {
                    row.SetColumnError("period_begin_date", periodBeginError);
                }
            }
            if (row.RowState == DataRowState.Added || !periodEndDate.Equals(row["period_end_date", DataRowVersion.Original]))
            {
                var periodEndError = ValidatePeriodEndDate(periodBeginDate, periodEndDate, yearEndDate);
                if (periodEndError.Length > 0)
                {
                    row.SetColumnError("period_end_date", periodEndError);
                }
            }
            if (row.RowState == DataRowState.Added || !yearBeginDate.Equals(row["year_begin_date", DataRowVersion.Original]))
            {
                var yearBeginError = ValidateYearBeginDate(periodBeginDate, yearBeginDate, yearEndDate);
                if (yearBeginError.Length > 0)
                {
                    row.SetColumnError("year_begin_date", yearBeginError);
                }
            }
            if (row.RowState == DataRowState.Added || !yearEndDate.Equals(row["year_end_date", DataRowVersion.Original]))
            {
                var yearEndError = ValidateYearEndDate(periodEndDate, yearBeginDate, yearEndDate);
                if (yearEndError.Length > 0)
                {
                    row.SetColumnError("year_end_date", yearEndError);
                }
            }
        }

        /// <summary>
        /// Returns the earliest ending date with type key 2 that is later than the day before
        /// periodDate, which for dates without a time part means on or after periodDate. With no
        /// such row, periodDate itself is returned. Example: ending dates at the ends of January,
        /// February and March, with periodDate on 15 March, leave only the March row, so the end of
        /// March is returned.
        /// </summary>
        public static DateTime FindPeriodEnd(DateTime periodDate, DataTable firmDates)
        {
            DataRow[] rows = firmDates.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} > {3}", FirmDateEntity.FirmDateTypeKey, 2, FirmDateEntity.EndingDate, periodDate.AddDays(-1.0)), StringFormatter.Format("{0} ASC", FirmDateEntity.EndingDate));
            // The rows are sorted by ending date ascending, so rows[0] is the nearest qualifying
            // end.
            return (rows.Length <= 0) ? periodDate : ((DateTime)rows[0][FirmDateEntity.EndingDate]);
        }

        /// <summary>
        /// Walks the ending dates with type key 2 from latest to earliest and returns the day after
        /// the first one that lies before periodDate. Example: endings at the ends of January,
        /// February and March, with periodDate on 15 March, skip March and stop at February, giving
        /// 1 March. Because the comparison is strict, a periodDate equal to an ending date gets the
        /// start of that same period.
        /// </summary>
        public static DateTime FindPeriodStart(DateTime periodDate, DataTable firmDates)
        {
            DataRow[] rows = firmDates.Select(
                                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FirmDateEntity.FirmDateTypeKey, 2), StringFormatter.Format("{0} DESC", FirmDateEntity.EndingDate));
            for (int i = 0; i <= rows.Length - 1; i++)
            {
                var endingDate = (DateTime)rows[i][FirmDateEntity.EndingDate];
                if (periodDate > endingDate)
                {
                    return endingDate.AddDays(1);
                }
            }
            // Reached when the table has no rows of this type or every ending date is on or after
            // periodDate. Callers can detect this case by comparing against
            // FirmDate.EndingDateColumnDescriptor.MinValue.
            return FirmDate.EndingDateColumnDescriptor.MinValue;
        }

        /// <summary>
        /// Counts whole months from the year start found by FindYearStart and rounds down to a
        /// multiple of three. Example: a year starting in April of year Y and a quarterDate in
        /// August of Y give (12Y+8)-(12Y+4)=4 months. Rounding 4 down gives 3, so the result is the
        /// year start plus three months, in July.
        /// </summary>
        public static DateTime FindQuarterStart(DateTime quarterDate, DataTable firmDates)
        {
            var yearStart = FindYearStart(quarterDate, firmDates);

            var totalMonths = checked((12 * quarterDate.Year) + quarterDate.Month);

            // The checked context makes the month arithmetic throw OverflowException instead of
            // wrapping silently.
            var monthsFromYearStart = checked(totalMonths - ((12 * yearStart.Year) + yearStart.Month));
            if (monthsFromYearStart == 0)
            {
                return yearStart;
            }
            // Integer division rounds down to a whole quarter: 4 and 5 months become 3, and 6
            // stays 6. AddMonths keeps the day of yearStart, clamped to the length of the target
            // month.
            var months = checked((monthsFromYearStart / 3) * 3);

            return yearStart.AddMonths(months);
        }

        /// <summary>
        /// Works like FindPeriodStart but with type key 1. It returns the day after the latest
        /// ending date before yearDate, or the ending-date descriptor's MinValue when there is
        /// none.
        /// </summary>
        public static DateTime FindYearStart(DateTime yearDate, DataTable firmDates)
        {
            DataRow[] rows = firmDates.Select(
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FirmDateEntity.FirmDateTypeKey, 1), StringFormatter.Format("{0} DESC", FirmDateEntity.EndingDate));
            for (int i = 0; i <= rows.Length - 1; i++)
            {
                var endingDate = (DateTime)rows[i][FirmDateEntity.EndingDate];
                if (yearDate > endingDate)
                {
                    return endingDate.AddDays(1);
                }
            }
            return FirmDate.EndingDateColumnDescriptor.MinValue;
        }

        /// <summary>
        /// Null or empty text maps to None. Any other text must match an enum member name exactly,
        /// because this Enum.Parse overload is case-sensitive and throws ArgumentException for an
        /// unknown name.
        /// </summary>
        public static InvoiceReferenceNumberType GetInvoiceReferenceNumberType(string valueKeyName)
        {
            return string.IsNullOrEmpty(valueKeyName) ? InvoiceReferenceNumberType.None : (InvoiceReferenceNumberType)Enum.Parse(typeof(InvoiceReferenceNumberType), valueKeyName);
        }

        /// <summary>
        /// Reads a root element whose children are Separator and Item elements, each Item holding a
        /// Key and an optional Value. Example:
        /// &lt;L&gt;&lt;Separator&gt;-&lt;/Separator&gt;&lt;Item&gt;&lt;Key&gt;Text&lt;/Key&gt;&lt;Value&gt;INV&lt;/Value&gt;&lt;/Item&gt;&lt;Item&gt;&lt;Key&gt;InvoiceNumber&lt;/Key&gt;&lt;/Item&gt;&lt;/L&gt;
        /// yields separator "-" and the fields (Text, "INV") and (InvoiceNumber, null), in document
        /// order.
        /// </summary>
        public static InvoiceReferenceNumberLayout ParseInvoiceReferenceNumberLayout([CanBeNull] string layoutXml)
        {
            var result = new InvoiceReferenceNumberLayout { Separator = string.Empty };
            var layoutFields = new List<KeyValuePair<InvoiceReferenceNumberType, string>>();
            if (!string.IsNullOrEmpty(layoutXml))
            {
                // Only direct children of the root are read. A later Separator overwrites an
                // earlier one, and elements other than Separator and Item are ignored.
                foreach (XElement element in XElement.Parse(layoutXml).Nodes())
                {
                    switch (element.Name.ToString())
                    {
                        case "Separator":
                            result.Separator = element.Value.Replace(EncodedSpace, " ");
                            break;
                        case "Item":
                            {
                                // An Item without a Key is skipped entirely. A missing Value
                                // leaves the text null: a date type then formats with a null
                                // pattern, which DateTime.ToString treats as its general format,
                                // and a Text field yields nothing.
                                var keyElement = element.Elements("Key").FirstOrDefault<XElement>();
                                if (keyElement != null)
                                {
                                    var invoiceReferenceNumberType = GetInvoiceReferenceNumberType(keyElement.Value);
                                    var valueElement = element.Elements("Value").FirstOrDefault<XElement>();
                                    var text = ((valueElement != null) ? valueElement.Value.Replace(EncodedSpace, " ") : null);
                                    layoutFields.Add(new KeyValuePair<InvoiceReferenceNumberType, string>(invoiceReferenceNumberType, text));
                                }
                                break;
                            }
                    }
                }
            }
            // Assigned even when layoutXml is null or empty, so callers always receive a non-null,
            // possibly empty, field list and at least an empty Separator.
            result.LayoutFields = layoutFields;
            return result;
        }

        /// <summary>
        /// Renders the layout fields to strings, joins the non-empty ones with the layout's
        /// separator and truncates the result to the ledger reference length. An empty layout gives
        /// an empty string. Only firmSettings is checked for null here.
        /// </summary>
        public static string BuildReference([NotNull] InvoiceReferenceNumberLayout invoiceReferenceNumberLayout, IInvoiceReferenceNumberModel invoiceReferenceNumberModel, [NotNull] FirmSettings firmSettings, IFormatProvider formatProvider)
        {
            if (firmSettings == null)
            {
                throw new ArgumentNullException("firmSettings");
            }
            var stringBuilder = new StringBuilder();
            var layoutValues = GetLayoutValues(invoiceReferenceNumberLayout.LayoutFields, invoiceReferenceNumberModel, firmSettings, formatProvider);
            // An empty value list skips straight to an empty reference.
            if (layoutValues.Any<string>())
            {
                var hasSeparator = !string.IsNullOrEmpty(invoiceReferenceNumberLayout.Separator);
                // The separator is written before every non-empty value, so the text always begins
                // with one extra separator, which is removed below. Example: separator "-" and
                // values "INV" and "42" give "-INV-42", then "INV-42".
                foreach (string text in layoutValues)
                {
                    if (text.Length > 0)
                    {
                        if (hasSeparator)
                        {
                            stringBuilder.Append(invoiceReferenceNumberLayout.Separator);
                        }
                        stringBuilder.Append(text);
                    }
                }
                if (hasSeparator)
                {
                    // Removing Separator.Length characters at index 0 drops exactly the leading
                    // separator. At least one value was written inside this block, so the builder
                    // is never shorter than the separator.
                    stringBuilder.Remove(0, invoiceReferenceNumberLayout.Separator.Length);
                }
            }
            var reference = stringBuilder.ToString();
            // Cuts the text to LedgerEntryEntity.ReferenceColumnDescriptor.Precision characters,
            // so an overlong layout loses its trailing parts instead of failing.
            if (reference.Length > LedgerEntryEntity.ReferenceColumnDescriptor.Precision)
            {
                reference = reference.Substring(0, LedgerEntryEntity.ReferenceColumnDescriptor.Precision);
            }
            return reference;
        }

        /// <summary>
        /// Maps each layout field to its text from the model, the firm settings or the field's own
        /// value, and keeps field order. Null and empty results are left out, so the returned array
        /// holds only non-empty strings.
        /// </summary>
        private static IEnumerable<string> GetLayoutValues([NotNull, ItemNotNull] IEnumerable<KeyValuePair<InvoiceReferenceNumberType, string>> layoutFields, IInvoiceReferenceNumberModel invoiceReferenceNumberModel, FirmSettings firmSettings, IFormatProvider formatProvider)
        {
            var values = new List<string>(layoutFields.Count<KeyValuePair<InvoiceReferenceNumberType, string>>());
            foreach (var layoutField in layoutFields)
            {
                string text;
                switch (layoutField.Key)
                {
                    case InvoiceReferenceNumberType.AssociateId:
                        text = invoiceReferenceNumberModel.AssociateId;
                        break;
                    case InvoiceReferenceNumberType.DueDate:
                        {
                            var dueDate = invoiceReferenceNumberModel.DueDate;
                            // A missing due date gives null and the field is dropped. Otherwise
                            // the field's Value serves as the date pattern; InvoiceDate below
                            // works the same way.
                            text = ((dueDate != null) ? GetFormatedDate(dueDate.GetValueOrDefault(), layoutField.Value, formatProvider) : null);
                            break;
                        }
                    case InvoiceReferenceNumberType.FirmYearEndDate:
                        text = GetFormatedDate(firmSettings.YearEndDate, layoutField.Value, formatProvider);
                        break;
                    case InvoiceReferenceNumberType.InvoiceCount:
                        {
                            var invoiceCount = invoiceReferenceNumberModel.InvoiceCount;
                            text = ((invoiceCount != null) ? Formatter.FormatInteger(invoiceCount.GetValueOrDefault(), formatProvider, true) : null);
                            break;
                        }
                    case InvoiceReferenceNumberType.InvoiceDate:
                        {
                            var invoiceDate = invoiceReferenceNumberModel.InvoiceDate;
                            text = ((invoiceDate != null) ? GetFormatedDate(invoiceDate.GetValueOrDefault(), layoutField.Value, formatProvider) : null);
                            break;
                        }
                    case InvoiceReferenceNumberType.InvoiceNumber:
                        {
                            var invoiceNumber = invoiceReferenceNumberModel.InvoiceNumber;
                            // A negative number yields InvoiceNumberTag instead of digits, so the
                            // reference keeps a visible slot for the number.
                            text = ((invoiceNumber < 0) ? InvoiceNumberTag : Formatter.FormatInteger(invoiceNumber, formatProvider, false));
                            break;
                        }
                    case InvoiceReferenceNumberType.OfficeId:
                        text = invoiceReferenceNumberModel.OfficeId;
                        break;
                    case InvoiceReferenceNumberType.PartnerId:
                        text = invoiceReferenceNumberModel.PartnerId;
                        break;
                    case InvoiceReferenceNumberType.PeriodEndDate:
                        text = GetFormatedDate(firmSettings.PeriodEndDate, layoutField.Value, formatProvider);
                        break;
                    case InvoiceReferenceNumberType.Text:
                        // The field's own Value is used literally, with any "%20" already turned
                        // into a space by the parser.
                        text = layoutField.Value;
                        break;
                    case InvoiceReferenceNumberType.Today:
                        // Uses the current date at call time, so the same layout can give a
                        // different reference on another day.
                        text = GetFormatedDate(DateTime.Today, layoutField.Value, formatProvider);
                        break;
                    // Any type without a case here, including None from an empty key, appears as
                    // "?".
                    default:
                        text = "?";
                        break;
                }
                // Dropping null and empty texts here keeps BuildReference from writing doubled
                // separators for missing model values.
                if (!string.IsNullOrEmpty(text))
                {
                    values.Add(text);
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// Formats the date with the given pattern and provider. A pattern that DateTime.ToString
        /// rejects with FormatException comes back as its own text instead of failing the whole
        /// reference.
        /// </summary>
        private static string GetFormatedDate(DateTime date, string format, IFormatProvider formatProvider)
        {
            try
            {
                return date.ToString(format, formatProvider);
            }
            catch (FormatException)
            {
                return format;
            }
        }
    }
}
