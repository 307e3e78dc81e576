/*
 * Describes the report definition table and supplies static helpers for classifying and naming
 * reports. Built-in reports are identified by fixed GUID constants. Four lookup tables map either
 * a parent report's licence GUID or a sub-report's stored description to the GUID whose localized
 * text GetDescription returns. The predicates over ReportType split values into standard versus
 * custom and report versus mailing layouts, with invoices and statements in neither pair, and both
 * GetDescription and DataValidation branch on them. Column descriptors are built lazily into
 * shared static fields, and GetUpdatedLayoutAndSaveInRow only forwards to ReportUpdatedDelegate,
 * which the hosting application has to assign before that call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Resources;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ReportDefinition : TableModuleBase
    {
        /// <summary>
        /// Keys of BillingWorksheetSubReportGuids, matched exactly and case-sensitively against a
        /// sub-report row's stored Description in GetDescription, so a stored text that differs
        /// from these makes that lookup throw KeyNotFoundException.
        /// </summary>
        private const string BillingWorksheetAgingSubReportDescription = "Aging WIP & A/R";
        private const string BillingWorksheetContactSubReportDescription = "<Contact> Information";
        private const string BillingWorksheetNoCostSubReportDescription = "Contact Information";
        private const string BillingWorksheetOpenARSubReportDescription = "A/R Open Items";
        /// <summary>
        /// Keys of the invoice and statement sub-report maps; the invoice and statement ledger
        /// texts are both "A/R Ledger" but live in separate dictionaries, and GetDescription
        /// chooses the dictionary by report type, so the shared text resolves to different GUIDs.
        /// </summary>
        public const string InvoiceARAgingSubReportDescription = "A/R Aging";
        public const string InvoiceARLedgerSubReportDescription = "A/R Ledger";
        public const string InvoiceARRecapSubReportDescription = "A/R Recap";
        public const string StatementARLedgerSubReportDescription = "A/R Ledger";
        public const string StatementAROpenItemsSubReportDescription = "A/R Open Items";
        public const string StatementARPeriodCurrentSubReportDescription = "A/R Period Current";
        public const string StatementARPeriodPriorSubReportDescription = "A/R Period Prior";

        /// <summary>
        /// Fixed identifiers of built-in report definitions, compared against a row's licence GUID
        /// by IsLetterLayout, GotDetailLine2_2008_2_0_2 and GetDescription, and used as keys of
        /// SingleSubReportGuids.
        /// </summary>
        public static readonly Guid AccountsReceivableApplicationsGuid = new Guid( "E9DBF8C0-2FF8-49AE-82CD-05794376218B" );
        public static readonly Guid AccountsReceivableLedgerGuid = new Guid( "98FA797E-FAEE-4D01-9627-7E81645E6582" );
        public static readonly Guid AccountsReceivableRecapGuid = new Guid( "DB8065B1-A562-4E7D-9B9A-2E6C4C97BB25" );
        public static readonly Guid AccountsReceivableSummaryGuid = new Guid( "C5367657-D997-4893-A7AF-26EA902006B5" );
        public static readonly Guid ActivityCategoryListGuid = new Guid( "344B13F3-EFD4-4095-A5A8-3F8E4548723B" );
        public static readonly Guid BilledTaxSummaryGuid = new Guid( "1F831DAA-BDF0-4739-94EC-D55057EB8956" );
        public static readonly Guid BillingAnalysisGuid = new Guid( "95F27D10-C300-48D0-9E16-EA96431AD92B" );
        public static readonly Guid BillingWorksheetGuid = new Guid( "FC5746F3-A881-40C1-93FD-FE56C1198FEE" );
        public static readonly Guid CalendarListGuid = new Guid( "73AD8E09-92C2-4F35-B5B4-1A2361B5A65D" );
        public static readonly Guid ClientEngagementListGuid = new Guid( "4983C7F8-AC59-458E-826F-6E3A4584D647" );
        public static readonly Guid ClientGroupingsGuid = new Guid( "86AD4F28-4020-457C-A117-C080C032A6D5" );
        public static readonly Guid ClientInvestmentAnalysisGuid = new Guid( "9E8FB2D9-1559-4D5B-B33B-86AE6874CC9A" );
        public static readonly Guid ClientLetterGuid = new Guid( "181FBD09-98F7-4E33-BC48-B2598D0521C2" );
        public static readonly Guid ClientLetterPreferredContactGuid = new Guid( "057F72B5-2792-4C09-B48E-CBCA96C53B30" );
        public static readonly Guid ClientListGuid = new Guid( "EB7899CA-32CC-448E-B536-37D771DDF40F" );
        public static readonly Guid ClientsLostGuid = new Guid( "925B4133-9BD6-4780-BF28-623B55D668CD" );
        public static readonly Guid ClientsWonGuid = new Guid( "80573483-ABA0-475B-8BD6-F2EAE1AE0C5B" );
        public static readonly Guid CollectionSummaryGuid = new Guid( "522386F5-18B2-40C4-A616-3B70F595EC52" );
        public static readonly Guid ContactListGuid = new Guid( "A6CCBCA6-9350-4008-8362-E5C5F8444F98" );
        public static readonly Guid CPECourseCostAnalysisGuid = new Guid( "3EF617A7-2C6B-4DD9-9560-289F98870DE5" );
        public static readonly Guid CPECourseCreditListGuid = new Guid( "38778600-8BEC-4DD6-89E1-5F2DA2B669CF" );
        public static readonly Guid Digita_Label7160Guid = new Guid( "E4F1BD5C-690E-43FE-9FF1-B072C49412AA" );
        public static readonly Guid Digita_VATDetailGuid = new Guid( "0E718D49-65CF-4740-AF6E-C31C6BB11C26" );
        public static readonly Guid Digita_VATSummaryGuid = new Guid( "437E8479-835D-4BE9-B590-F544FA62BC55" );
        public static readonly Guid EntityListGuid = new Guid( "D2D1052E-BC46-47DF-98C0-319F824E39EB" );
        public static readonly Guid InvoiceJournalGuid = new Guid( "603D0651-6A90-41F9-9E1D-1550BC71FD71" );
        public static readonly Guid InvoiceReceiptsAnalysisGuid = new Guid( "CE717878-243E-4A1E-90F9-1C9BF08AE067" );
        public static readonly Guid InteractionListingGuid = new Guid( "74ACBFBD-8813-48E9-A19E-FEF1EF881827" );
        public static readonly Guid PeriodReconciliationGuid = new Guid( "8C89E52C-87A7-4D67-8A54-DFF6D7603A0D" );
        public static readonly Guid ProductionAnalysisGuid = new Guid( "6991CF01-A7DB-4BCB-BF91-75ABF773A75B" );
        public static readonly Guid ProjectBudgetToActualGuid = new Guid( "13A56B19-16D2-49CB-969F-47962905FE79" );
        public static readonly Guid ProjectListingGuid = new Guid( "0C6B210B-ED3B-4F70-B413-BAC2B1BC51FB" );
        public static readonly Guid ProjectTemplateListGuid = new Guid( "393688E8-2E6A-42EB-9BA6-92ED353AC0C2" );
        public static readonly Guid ProjectTrackingGuid = new Guid( "2B8A091C-70A4-487A-8F2D-CA2EED769A7D" );
        public static readonly Guid ReceiptAdjustmentJournalGuid = new Guid( "56356A89-F806-4434-B6F3-B8879DA2C0B8" );
        public static readonly Guid RoutingSheetGuid = new Guid( "0DE157B8-26A9-4958-9BA8-32748F6A5750" );
        public static readonly Guid ScheduleItemDetailGuid = new Guid( "52458EFE-2978-4348-9956-F9572EF97379" );
        public static readonly Guid ScheduleItemListGuid = new Guid( "784E7882-9318-4DFC-8A76-57807C65ECA7" );
        public static readonly Guid ServiceChargeJournalGuid = new Guid( "D2839D86-2CAD-44AA-BED1-37AD2EDEBB6D" );
        public static readonly Guid StaffAssignedSummaryGuid = new Guid( "B6AB0492-6996-430C-9D49-ED6751E9768F" );
        public static readonly Guid StaffBenefitsSummaryGuid = new Guid( "B40FAF10-C107-4DD1-9E61-BE4F0B50D02D" );
        public static readonly Guid StaffBillingRatesGuid = new Guid( "935C4965-B953-4446-89F6-BF78EA298847" );
        public static readonly Guid StaffCapacityAnalysisGuid = new Guid( "3FA80C36-96BF-41B7-9263-09F81F4C506C" );
        public static readonly Guid StaffScheduleSummaryGuid = new Guid( "4EAA31BE-E5B8-4394-8A9A-4D12CEE87C00" );
        public static readonly Guid StaffTargetSummaryGuid = new Guid( "D79E3C30-43E8-479A-84EF-5DD01AC168BB" );
        public static readonly Guid TaskBudgetToActualGuid = new Guid( "3784CFFB-99C5-4306-B373-BE393A5332A0" );
        public static readonly Guid TaskTrackingGuid = new Guid( "D8EC27E4-7134-4105-8BCF-C8A709DB1777" );
        public static readonly Guid TimeExpenseJournalGuid = new Guid( "38FFCCF1-E86A-4DD2-AA69-C7BE87B88DE1" );
        public static readonly Guid TimeExpenseListingGuid = new Guid( "29E39E07-AD70-4C41-BB40-E5BFCDC4D756" );
        public static readonly Guid TimesheetExceptionGuid = new Guid( "4404FEAA-FB8D-46BE-AC40-225DA51F8F0E" );
        public static readonly Guid WorkInProcessSummaryGuid = new Guid( "6672DFEB-32D5-4543-9D94-0704C3C30D31" );

        /// <summary>
        /// Maps a parent report's licence GUID to the GUID of its one sub-report; GetDescription
        /// indexes it for custom-layout sub-reports of any parent other than the billing worksheet,
        /// so a parent not listed here makes that lookup throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<Guid, Guid> SingleSubReportGuids = new Dictionary<Guid, Guid>
                                                                     {
                                                                         { AccountsReceivableApplicationsGuid, new Guid( "07BBB8FA-B78B-4AE4-9E0E-B21A7161FBF4" ) } ,
                                                                         { AccountsReceivableLedgerGuid, new Guid( "35E3FA12-ADDA-4972-804A-2B4C8131ADE3" ) } ,
                                                                         { AccountsReceivableSummaryGuid, new Guid( "1DC5B6A5-4B34-4C95-A5AC-9D6F2F5745E2" ) } ,
                                                                         { InvoiceJournalGuid, new Guid( "A8B1B49B-CB61-444F-A0F3-F8E020C49977" ) } ,
                                                                         { ProjectListingGuid, new Guid( "DEBF8A4E-C3AC-4EF5-AE2D-222755E0711C" ) } ,
                                                                         { RoutingSheetGuid, new Guid( "0D3B2B43-F3A5-4935-84E4-3127C6D3C986" ) } ,
                                                                         { ScheduleItemDetailGuid, new Guid( "0E2A7EF8-6065-414D-A0B2-5799D8F8EFC5" ) } ,
                                                                         { StaffAssignedSummaryGuid, new Guid( "E326B41E-850D-4E0C-AF67-5F69FCAF989F" ) } ,
                                                                         { StaffBenefitsSummaryGuid, new Guid( "B5150646-4B8A-4D85-A9DC-1A43040B1871" ) } ,
                                                                         { StaffBillingRatesGuid, new Guid( "F95D04C9-BAFF-4DC0-8FB2-0483AD4B7DB9" ) } ,
                                                                         { StaffScheduleSummaryGuid, new Guid( "70AEFC95-4223-4083-8116-2B0188F03997" ) }
                                                                     };

        /// <summary>
        /// Billing worksheet sub-reports are told apart by their stored Description rather than by
        /// licence GUID; the contact and no-cost descriptions map to the same GUID, so both rows
        /// get the same localized description.
        /// </summary>
        private static Dictionary<string, Guid> BillingWorksheetSubReportGuids = new Dictionary<string, Guid>
                                                                                 {
                                                                                     { BillingWorksheetAgingSubReportDescription, new Guid( "8B78B2D8-AE21-4075-8CD6-59ADD5E19A50" ) } ,
                                                                                     { BillingWorksheetContactSubReportDescription, new Guid( "663B225A-20A2-48EB-A855-B8ACCB57DCB5" ) } ,
                                                                                     { BillingWorksheetNoCostSubReportDescription, new Guid( "663B225A-20A2-48EB-A855-B8ACCB57DCB5" ) } ,
                                                                                     { BillingWorksheetOpenARSubReportDescription, new Guid( "756F7E2D-DD21-4FF2-8E47-9BD648F61D0C" ) }
                                                                                 };

        /// <summary>
        /// Used by GetDescription for sub-report rows of type Invoice, keyed by stored Description.
        /// </summary>
        [NotNull]
        private static Dictionary<string, Guid> InvoiceSubReportGuids = new Dictionary<string, Guid>
                                                                        {
                                                                            { InvoiceARAgingSubReportDescription, new Guid( "88C3D95B-B635-41A7-9F34-906D188C62DA" ) } ,
                                                                            { InvoiceARLedgerSubReportDescription, new Guid( "773E4232-0D5A-4E61-AB2E-66D3E6890D65" ) } ,
                                                                            { InvoiceARRecapSubReportDescription, new Guid( "170207EE-75D0-4CAB-8C04-EE59ED3457D8" ) }
                                                                        };

        /// <summary>
        /// GetDescription falls back to this map for any sub-report row whose type is neither
        /// standard, custom nor Invoice, keyed by stored Description.
        /// </summary>
        [NotNull]
        private static Dictionary<string, Guid> StatementSubReportGuids = new Dictionary<string, Guid>
                                                                          {
                                                                              { StatementARLedgerSubReportDescription, new Guid( "AACA0977-CA04-4FAC-94F6-369C1F1F3A25" ) } ,
                                                                              { StatementAROpenItemsSubReportDescription, new Guid( "EDD2CB6B-B20F-493C-917E-E5F4D348F39F" ) } ,
                                                                              { StatementARPeriodCurrentSubReportDescription, new Guid( "EB4420A1-CA29-4CF8-85DC-7F447BEF18FE" ) } ,
                                                                              { StatementARPeriodPriorSubReportDescription, new Guid( "D0AB642C-4203-4937-9E79-0636812E7BF1" ) }
                                                                          };

        public ReportDefinition( DataSet data, IDataService dataService )
            : base( data, Entities.ReportDefinition.Name, dataService )
        {
        }

        #region Local Properties

        /// <summary>
        /// Each descriptor below is built on first read from the matching ReportDefinitionEntity
        /// descriptor and then cached in a static field shared by all instances.
        /// </summary>
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if( _DescriptionColumnDescriptor == null )
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor( ReportDefinitionEntity.DescriptionColumnDescriptor , true , false , 1 , false );
                }
                return _DescriptionColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CustomReportLayoutColumnDescriptor
        {
            get
            {
                if( _CustomReportLayoutColumnDescriptor == null )
                {
                    _CustomReportLayoutColumnDescriptor = new StringColumnDescriptor( ReportDefinitionEntity.CustomReportLayoutColumnDescriptor , true , false , 1 , false );
                }
                return _CustomReportLayoutColumnDescriptor;
            }
        }

        public static StringColumnDescriptor LongDescriptionColumnDescriptor
        {
            get
            {
                if( _LongDescriptionColumnDescriptor == null )
                {
                    _LongDescriptionColumnDescriptor = new StringColumnDescriptor( ReportDefinitionEntity.LongDescriptionColumnDescriptor , false , false , 0 , true );
                }
                return _LongDescriptionColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ReportCategoryKeyColumnDescriptor
        {
            get
            {
                if( _ReportCategoryKeyColumnDescriptor == null )
                {
                    // Points at the ReportCategory table; whether a category may or must be set
                    // depends on report type and parent key, and DataValidation checks those
                    // combinations.
                    _ReportCategoryKeyColumnDescriptor = new KeyColumnDescriptor( ReportDefinitionEntity.ReportCategoryKeyColumnDescriptor , false , false , false , Entities.ReportCategory.Name );
                }
                return _ReportCategoryKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ReportTypeKeyColumnDescriptor
        {
            get
            {
                if( _ReportTypeKeyColumnDescriptor == null )
                {
                    // Points at the ReportType table; the key's integer value is read back as the
                    // ReportType enumeration throughout this class.
                    _ReportTypeKeyColumnDescriptor = new KeyColumnDescriptor( ReportDefinitionEntity.ReportTypeKeyColumnDescriptor , true , false , false , Entities.ReportType.Name );
                }
                return _ReportTypeKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ParentReportDefinitionKeyColumnDescriptor
        {
            get
            {
                if( _ParentReportDefinitionKeyColumnDescriptor == null )
                {
                    // Self-reference to this same table: a non-null parent key marks the row as a
                    // sub-report, which switches GetDescription to the sub-report maps and forbids
                    // a report category in DataValidation.
                    _ParentReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor( ReportDefinitionEntity.ParentReportDefinitionKeyColumnDescriptor , false , false , false , Entities.ReportDefinition.Name );
                }
                return _ParentReportDefinitionKeyColumnDescriptor;
            }
        }
        #endregion
        
        #region Static Methods

        /// <summary>
        /// Gets the translated description fields.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<FieldReference> GetTranslatedDescriptionFields( FieldReference extraField = null )
        {
            // Collects exactly the five fields GetDescription reads, so rows from a query limited
            // to them can still be described; a non-null extraField is appended after them without
            // a duplicate check.
            var result = new List<FieldReference> { Fields.Description, Fields.ReportTypeKey, Fields.ParentReportDefinitionKey, Fields.ReportDefinitionGuid, Fields.LicenseReportDefinitionGuid };

            if( extraField is not null )
            {
                result.Add( extraField );
            }

            return result;
        }

        /// <summary>
        /// Resolves a row's display text: standard layouts use their own ReportDefinitionGuid, rows
        /// without a parent return the stored Description unchanged, and sub-reports look up a GUID
        /// in one of the four maps and return that GUID's localized description.
        /// </summary>
        public static string GetDescription( DataRow formatRow , CultureInfo languageInfo )
        {
            var reportType = formatRow.Field<ReportType>( Fields.ReportTypeKey.Name );

            // Standard reports and labels never show stored text; the localized description comes
            // straight from the row's ReportDefinitionGuid.
            if( IsStandardLayout( reportType ) )
            {
                var reportDefinitionGuid = formatRow.Field<Guid>( Fields.ReportDefinitionGuid.Name );
                return GuidExtensions.GetReportDescription( languageInfo , reportDefinitionGuid );
            }

            var description = formatRow.Field<string>( Fields.Description.Name );
            var parentReportDefinitionRowKeys = formatRow.Field<int?>( Fields.ParentReportDefinitionKey.Name );

            // Top-level custom reports, labels, invoices and statements return the stored
            // Description as it is, whatever languageInfo is.
            if( !parentReportDefinitionRowKeys.HasValue )
            {
                return description;
            }

            // Example: a custom sub-report whose licence GUID is BillingWorksheetGuid and whose
            // Description is "A/R Open Items" resolves through BillingWorksheetSubReportGuids,
            // while one under AccountsReceivableLedgerGuid resolves through SingleSubReportGuids
            // whatever its Description.
            if( IsCustomLayout( reportType ) )
            {
                var licenseGuid = formatRow.Field<Guid>( Fields.LicenseReportDefinitionGuid.Name );
                var subReportGuid = licenseGuid != ReportDefinition.BillingWorksheetGuid
                                            ? SingleSubReportGuids[licenseGuid]
                                            : BillingWorksheetSubReportGuids[description];

                return GuidExtensions.GetReportDescription( languageInfo , subReportGuid );
            }
            else
            {
                // Types that are neither standard nor custom land here; Invoice rows use
                // InvoiceSubReportGuids and all others StatementSubReportGuids, so an "A/R Ledger"
                // row gives one GUID for an invoice and another for a statement.
                var subReportGuid = reportType == ReportType.Invoice
                                            ? InvoiceSubReportGuids[description]
                                            : StatementSubReportGuids[description];

                return GuidExtensions.GetReportDescription( languageInfo , subReportGuid );
            }
        }

        /// <summary>
        /// Mailing layouts are named Letter or Label only when a licence GUID is given, since only
        /// the GUID separates the two letter reports from labels; without it the combined
        /// label/letter text is returned. Standard and custom reports share one Report name, and
        /// every other type uses its enumeration description.
        /// </summary>
        public static string GetReportTypeDescription( ReportType reportType , CultureInfo languageInfo , Guid? licenseGuid = null )
        {
            if( IsMailingLayout( reportType ) )
            {
                if( licenseGuid != null )
                {
                    return IsLetterLayout( (Guid)licenseGuid ) ? PracticeSchemaStrings.ReportType_Letter( languageInfo ) : PracticeSchemaStrings.ReportType_Label( languageInfo );
                }
                return PracticeSchemaStrings.ReportType_LabelLetter( languageInfo );
            }
            if( IsReportLayout( reportType ) )
            {
                return PracticeSchemaStrings.ReportType_Report( languageInfo );
            }
            return EnumerationExtensions.GetDescription( languageInfo , reportType );
        }

        /// <summary>
        /// Maps a standard label or report to its custom counterpart and passes every other value
        /// through, so GetStandardType undoes it: StandardLabel becomes CustomLabel and back again,
        /// while Invoice stays Invoice both ways.
        /// </summary>
        public static ReportType GetCustomType( ReportType reportType )
        {
            switch( reportType )
            {
                case ReportType.StandardLabel:
                    return ReportType.CustomLabel;
                case ReportType.StandardReport:
                    return ReportType.CustomReport;
                default:
                    return reportType;
            }
        }

        /// <summary>
        /// Inverse of GetCustomType for the two label and report pairs; other values, including
        /// ones already standard, come back unchanged.
        /// </summary>
        public static ReportType GetStandardType( ReportType reportType )
        {
            switch( reportType )
            {
                case ReportType.CustomLabel:
                    return ReportType.StandardLabel;
                case ReportType.CustomReport:
                    return ReportType.StandardReport;
                default:
                    return reportType;
            }
        }

        /// <summary>
        /// Invoices and statements are the only types that may not carry a report category, as
        /// DataValidation enforces.
        /// </summary>
        public static bool IsInvoiceOrStatement( ReportType reportType )
        {
            return reportType == ReportType.Invoice || reportType == ReportType.Statement;
        }

        /// <summary>
        /// The four label and report values form two crossing pairs: by layout, report versus
        /// mailing, and by origin, standard versus custom.
        /// </summary>
        public static bool IsReportLayout( ReportType reportType )
        {
            return reportType == ReportType.StandardReport || reportType == ReportType.CustomReport;
        }

        public static bool IsMailingLayout( ReportType reportType )
        {
            return reportType == ReportType.StandardLabel || reportType == ReportType.CustomLabel;
        }

        /// <summary>
        /// A mailing layout counts as a label only when its licence GUID is not one of the two
        /// letter reports.
        /// </summary>
        public static bool IsLabelLayout( ReportType reportType , Guid licenseGuid )
        {
            return IsMailingLayout( reportType ) && !IsLetterLayout( licenseGuid );
        }

        /// <summary>
        /// Only the two client letter GUIDs count as letters; GetReportTypeDescription and
        /// IsLabelLayout both rely on this test.
        /// </summary>
        public static bool IsLetterLayout( Guid licenseGuid )
        {
            return licenseGuid.Equals( ClientLetterGuid ) || licenseGuid.Equals( ClientLetterPreferredContactGuid );
        }

        /// <summary>
        /// Invoice and Statement are neither standard nor custom, which sends them to the last
        /// branch of GetDescription.
        /// </summary>
        public static bool IsStandardLayout( ReportType reportType )
        {
            return reportType == ReportType.StandardReport || reportType == ReportType.StandardLabel;
        }

        public static bool IsCustomLayout( ReportType reportType )
        {
            return reportType == ReportType.CustomReport || reportType == ReportType.CustomLabel;
        }

        public static bool IsMailingParent( IDataService dataService , Expression parentFilter )
        {
            // Runs the parent filter narrowed to the ReportTypeKey column as a scalar query; the
            // result must be a boxed int before the enum cast, so a null, DBNull or otherwise
            // typed result gives false rather than a cast exception.
            object reportType = dataService.QueryScalar( parentFilter.DropAllBut( Fields.ReportTypeKey ) );

            return reportType is int && IsMailingLayout( (ReportType)reportType );
        }

        /// <summary>
        /// we want to know if this report definition is one that made use of detail line 2.  If so, we do not want to revert
        /// back to detail line 2 to match other customer's formats.  The code will use the overridden detail line 2.  So we
        /// return true here if it is one of the report definitions we know we miss-used.
        /// </summary>
        /// <param name="licenseGuid"></param>
        /// <returns></returns>
        public static bool GotDetailLine2_2008_2_0_2( Guid licenseGuid )
        {
            // True for these seven licence GUIDs; any other GUID gives false.
            return licenseGuid.Equals( AccountsReceivableSummaryGuid ) || licenseGuid.Equals( BilledTaxSummaryGuid ) ||
                licenseGuid.Equals( BillingAnalysisGuid ) || licenseGuid.Equals( ClientInvestmentAnalysisGuid ) || licenseGuid.Equals( CollectionSummaryGuid ) ||
                licenseGuid.Equals( ProductionAnalysisGuid ) || licenseGuid.Equals( WorkInProcessSummaryGuid );
        }

        /// <summary>
        /// Gets an expression for the report definitions installed based on what has been licensed.
        /// </summary>
        /// <returns></returns>
        public static Expression GetLicensedReportDefinitions( IDataService dataService )
        {
            // Each loaded product's code is reduced with GetProductCodeWithoutBrand;
            // ReportDefinitionProduct rows with one of those codes supply their
            // ReportDefinitionGuid values, and the outer restriction keeps ReportDefinition rows
            // whose LicenseReportDefinitionGuid is among them.
            IEnumerable<Expression> loadedProducts = from product in dataService.License.LoadedProducts.Values
                                                     select (Expression)PracticeProductInformation.GetProductCodeWithoutBrand( product.ProductCode );

            return
                Entities.ReportDefinition.Restrict( Fields.LicenseReportDefinitionGuid.In(
                                                                                           Entities.ReportDefinitionProduct
                                                                                               .Restrict( Fields.ProductCode.In( loadedProducts ) )
                                                                                               .DropAllBut( Fields.ReportDefinitionGuid ) ) );
        }

        /// <summary>
        /// Only forwards to ReportUpdatedDelegate and returns its answer; the hosting application
        /// must assign the delegate first, otherwise this throws NullReferenceException with an
        /// explanatory message.
        /// </summary>
        public static bool GetUpdatedLayoutAndSaveInRow( [NotNull] DataRow customFormat , [NotNull] IDataService dataService )
        {
            if( ReportUpdatedDelegate == null )
            {
                throw new NullReferenceException( "GetUpdatedLayoutAndSave method not able to invoke ReportUpdatedToCorrectVersion delegate.  It has not been set by the application." );
            }
            return ReportUpdatedDelegate( customFormat , dataService );
        }
        #endregion Static Methods

        /// <summary>
        /// Signature of the host-supplied hook; its bool result is passed back unchanged by
        /// GetUpdatedLayoutAndSaveInRow.
        /// </summary>
        public delegate bool ReportUpdatedToCorrectVersion( [NotNull] DataRow customFormat , [NotNull] IDataService dataService );

        /// <summary>
        /// Static hook shared by all callers; assigning it replaces any earlier handler, and if
        /// several are combined with += only the last one's return value is passed back.
        /// </summary>
        public static ReportUpdatedToCorrectVersion ReportUpdatedDelegate;

        #region Local Members
        /// <summary>
        /// Static caches behind the descriptor properties; each stays null until its property is
        /// first read.
        /// </summary>
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static StringColumnDescriptor _CustomReportLayoutColumnDescriptor;
        private static StringColumnDescriptor _LongDescriptionColumnDescriptor;
        private static KeyColumnDescriptor _ReportCategoryKeyColumnDescriptor;
        private static KeyColumnDescriptor _ReportTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _ParentReportDefinitionKeyColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion

        #region Local Properties
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if( _columnDescriptors == null )
                {
                    // Holds all six descriptors in a fixed order; built once on first read and
                    // shared by every instance.
                    _columnDescriptors = new ColumnDescriptorCollection( new IColumnDescriptor[]
                                                                         {
                                                                             DescriptionColumnDescriptor ,
                                                                             CustomReportLayoutColumnDescriptor ,
                                                                             LongDescriptionColumnDescriptor ,
                                                                             ReportCategoryKeyColumnDescriptor ,
                                                                             ReportTypeKeyColumnDescriptor ,
                                                                             ParentReportDefinitionKeyColumnDescriptor
                                                                         } );
                }
                return _columnDescriptors;
            }
        }
        #endregion

        #region Status
        public override bool DataValidation( DataRow row )
        {
            //If an Invoice or Statement, then report category is neither required, nor can it be set.
            //report_category_KEY cannot be required.
            //Required for all other types.
            base.DataValidation( row );

            // The base call's return value is not used; only errors left on the row count at the
            // end. Added and modified rows get the type rules, deleted rows the else branch, and
            // unchanged rows keep only what the base call flagged.
            if( row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified )
            {
                var reportCategoryKey = row[Fields.ReportCategoryKey.Name];
                var reportType = (ReportType)row[Fields.ReportTypeKey.Name];

                if( IsInvoiceOrStatement( reportType ) )
                {
                    // Any non-null category on an invoice or statement becomes an error on the
                    // category column.
                    if( reportCategoryKey != DBNull.Value )
                    {
                        string message = PracticeSchemaStrings.ReportDefinition_InvoicesAndStatementsAssignedToReportCategory( DataService.LanguageProvider.Language );
                        row.SetColumnError( Fields.ReportCategoryKey.Name , message );
                    }
                }
                else
                {
                    var parentReportDefinitionKey = row[Fields.ParentReportDefinitionKey.Name];
                    // A new row of a standard type gets a row-level error and skips the category
                    // checks; modified standard rows go on to those checks.
                    if( row.RowState == DataRowState.Added && IsStandardLayout( reportType ) )
                    {
                        row.RowError = PracticeSchemaStrings.ReportDefinition_StandardReportsAndLabelsCannotBeCreated( DataService.LanguageProvider.Language );
                    }
                    else if( parentReportDefinitionKey == DBNull.Value && reportCategoryKey == DBNull.Value )
                    {
                        // Exactly one of parent key and category must be set: a new custom report
                        // with neither fails here, while one with parent key 12 and category 3
                        // fails on the next check.
                        row.SetColumnError( Fields.ReportCategoryKey.Name , PracticeSchemaStrings.ReportDefinition_ReportsAndLabelsReportCategoryError( DataService.LanguageProvider.Language ) );
                    }
                    else if( parentReportDefinitionKey != DBNull.Value && reportCategoryKey != DBNull.Value )
                    {
                        row.SetColumnError( Fields.ReportCategoryKey.Name , PracticeSchemaStrings.ReportDefinition_ReportsAndLabelsReportCategorySubreportsError( DataService.LanguageProvider.Language ) );
                    }
                }
            }
            else if( row.RowState != DataRowState.Unchanged )
            {
                // Reached for deleted rows, whose current values can no longer be read, so the
                // type comes from the Original version; standard layouts may not be deleted.
                if( IsStandardLayout( (ReportType)row[Fields.ReportTypeKey.Name , DataRowVersion.Original] ) )
                {
                    row.RowError = PracticeSchemaStrings.ReportDefinition_StandardReportsAndLabelsCannotBeDeleted( DataService.LanguageProvider.Language );
                }
            }

            // False when the base call or any check above left a row or column error.
            return !row.HasErrors;
        }
        #endregion
    }
}
