/*
 * Holds one user's report settings: the report date choice, the detail date lines, the grouping,
 * the filter data and the custom options. It turns them into an XML string and back with
 * XmlSerializer. Serialize first reduces the filter dataset to the report's own filter rows plus
 * temporary negative-ID type rows, unless PreservePermanentSystemFilterRecords was called.
 * MergeFilterDataWithPermanentSystemFilterRecords can later merge the permanent type rows back in
 * from a FilterProvider. Deserialize rebuilds the object, clears the report group keys when the
 * detail group is empty, and runs UserReportOptionsUpdater. Static helpers turn a ReportDateOption
 * or an invoice date basis into an actual date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    /// <summary>
    /// Defines options available to the user that not used in definition/specification of a report
    /// </summary>
    /// <remarks>
    /// <para>NOTE: This class is serialized to xml</para>
    /// </remarks>
    public class UserReportOptions
    {
        #region Constants

        /// <summary>
        /// SetBillingWorksheetOptions uses BillingWorksheetClientKey and BillingWorksheetClientId
        /// as the GroupBy and SortOn of ReportGroups[2]. It uses BillingWorksheetEngagementRow and
        /// BillingWorksheetEngagementId for ReportGroups[3], but only for project billing.
        /// </summary>
        public const string BillingWorksheetClientKey = "[Key(Billing Worksheet Client(Billing Worksheet))]";
        public const string BillingWorksheetClientId = "[Billing Worksheet client id(Billing Worksheet)]";
        public const string BillingWorksheetClientIdSort = "[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]";
        public const string BillingWorksheetGalsaVelscriptionSort = "[Billing Worksheet client  description(Billing Worksheet)]##[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]";
        public const string BillingWorksheetEngagementRow = "Billing Worksheet Engagement(Billing Worksheet)";
        public const string BillingWorksheetEngagementId = "[Billing Worksheet engagement id(Billing Worksheet)]";
        public const string BillingWorksheetProjectRow = "Billing Worksheet Project(Billing Worksheet)";
        public const string BillingWorksheetProjectId = "[Billing Worksheet project id(Billing Worksheet)]";

        public const string BillingDecisionTaxDescription = "[Description(Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority))]";        
        public const string BillingDecisionTaxInvoiceRow = "Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))";

        public const string InteractionDescription = "[Translate Terms(Description(Interaction interaction type(Interaction)))]" +
                                                       " - " +
                                                       "[Date Format(Interaction Entry Date(Interaction), FullShortestDate)]";

        #endregion

        #region Fields

        /// <summary>
        /// XmlSerializer writes this as the Version attribute. The default constructor leaves it at
        /// "1", so data saved without the attribute reads back as "1".
        /// </summary>
        private string _version;
        private ReportDateOption _reportDateOption;
        private DateTime _reportDate;
        private DetailLineOption _detailLine1;
        private DetailLineOption _detailLine2;
        private string _detailLineBasedOn;
        private string _detailGroupForSubReport;
        private ReportGroup _detailGroup;
        private ReportGroupsCollection _reportGroups;
        private int _filterKey;
        private FilterConfigurationDataSet _filterConfigurationDataSet;
        private NameValuePair[] _parameters;
        private UserCustomOptionsCollection _customOptions;
        /// <summary>
        /// Only Deserialize sets this, from the updater's result. XmlSerializer neither writes nor
        /// reads it, since it is private and exposed only through a read-only, XmlIgnore property.
        /// </summary>
        private bool _updatedToCorrectVersionDuringDeserialize;
        /// <summary>
        /// Private, so XmlSerializer does not write it. It lasts only as long as this instance, and
        /// once true it stays true.
        /// </summary>
        private bool _preservePermanentSystemFilterRecords;

        #endregion

        #region Constructors

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. Objects it builds therefore start at
        /// Version "1", and any Version attribute in the XML replaces that value.
        /// </summary>
        public UserReportOptions()
            : this(false) { }

        public UserReportOptions(bool isCorrectVersion)
        {
            // Passing true marks new options as already in the current format. Passing false gives
            // "1", which matches the DefaultValue on Version.
            _version = isCorrectVersion ? "2014.2.0.1" : "1";
            _reportDateOption = ReportDateOption.PeriodEnd;
            _reportGroups = new ReportGroupsCollection();
            _detailGroup = new ReportGroup();
            _detailGroupForSubReport = string.Empty;
            _detailLineBasedOn = string.Empty;
            // Gives an empty dataset with constraints off. The FilterData setter reads the stored
            // XML into this same instance during deserialization, so it must exist before that
            // setter runs.
            _filterConfigurationDataSet = CreateFilterDataWithoutPermanentSystemFilterRecords(null);
            _customOptions = new UserCustomOptionsCollection();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Because of DefaultValue("1"), XmlSerializer leaves the attribute out when Version is
        /// "1".
        /// </summary>
        [XmlAttribute]
        [DefaultValue("1")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary> When set, overrides the Report Number/Description used when saving the report </summary>
        [XmlAttribute]
        public string DescriptionOverride { get; set; }

        /// <summary>
        /// Because of the DefaultValue, PeriodEnd is not written to the XML. The constructor also
        /// starts every instance at PeriodEnd, so the value survives a round trip.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(ReportDateOption.PeriodEnd)]
        public ReportDateOption ReportDateOption
        {
            get { return _reportDateOption; }
            set { _reportDateOption = value; }
        }

        /// <summary>
        /// This date is only used when ReportDateOption is Custom, and GetActualReportDate then
        /// clamps it with GetValidSqlDate.
        /// </summary>
        [XmlAttribute]
        public DateTime ReportDate
        {
            get { return _reportDate; }
            set { _reportDate = value; }
        }

        /// <summary>
        /// With DefaultValue(null), a missing detail line is left out of the XML and stays null
        /// after deserializing. Code that reads it must allow for null.
        /// </summary>
        [DefaultValue(null)]
        public DetailLineOption DetailLine1
        {
            get { return _detailLine1; }
            set { _detailLine1 = value; }
        }

        [DefaultValue(null)]
        public DetailLineOption DetailLine2
        {
            get { return _detailLine2; }
            set { _detailLine2 = value; }
        }

        /// <summary>
        /// A FilterKey of 0, as set by ClearFilterData, is the default and is not written to the
        /// XML.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public int FilterKey
        {
            get { return _filterKey; }
            set { _filterKey = value; }
        }

        public string DetailLineBasedOn
        {
            get { return _detailLineBasedOn; }
            set { _detailLineBasedOn = value; }
        }

        public string DetailGroupForSubReport
        {
            get { return _detailGroupForSubReport; }
            set { _detailGroupForSubReport = value; }
        }

        public ReportGroup DetailGroup
        {
            get { return _detailGroup; }
            set { _detailGroup = value; }
        }

        public ReportGroupsCollection ReportGroups
        {
            get { return _reportGroups; }
            set { _reportGroups = value; }
        }

        /// <summary>
        /// No constructor sets this, so it stays null unless it is assigned or present in the XML.
        /// </summary>
        public NameValuePair[] Parameters
        {
        	get { return _parameters; }
        	set { _parameters = value; }
        }

        public UserCustomOptionsCollection CustomOptions
        {
            get { return _customOptions; }
            set { _customOptions = value; }
        }

        /// <summary>
        /// This is the serialized form of FilterDataSet. The getter copies the whole dataset
        /// through GetXml into a new XmlDocument and returns its root element.
        /// </summary>
        public XmlNode FilterData
        {
            get
            {
                var xmlReturnValue = new XmlDocument();
                xmlReturnValue.LoadXml(_filterConfigurationDataSet.GetXml());
                return xmlReturnValue.DocumentElement;
            }
            // This reads into the existing dataset instead of replacing it. Any rows already in
            // the dataset are kept alongside the rows from the XML.
            set
            {
                var filterXml = new XmlNodeReader(value);
                _filterConfigurationDataSet.ReadXml(filterXml);
            }
        }

        /// <summary>
        /// This is excluded from the XML because FilterData already carries the same content.
        /// </summary>
        [XmlIgnore]
        public FilterConfigurationDataSet FilterDataSet
        {
            get { return _filterConfigurationDataSet; }
            set { _filterConfigurationDataSet = value; }
        }

        /// <summary> This flag is true when the option's deserialization causes an updating operation to occur </summary>
        [XmlIgnore]
        public bool UpdatedToCorrectVersionDuringDeserialize
        {
            get { return _updatedToCorrectVersionDuringDeserialize; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null input gives an empty dataset. Otherwise only the temporary type rows with
        /// negative IDs are copied over, from the FilterLineType and FilterBaseType tables.
        /// Constraints are off on the result, so the data rows merged later by
        /// ClearPermanentSystemFilterRecords are accepted even when the permanent type rows are
        /// absent.
        /// </summary>
        public static FilterConfigurationDataSet CreateFilterDataWithoutPermanentSystemFilterRecords(FilterConfigurationDataSet currentFilterData)
        {
            var resultFilterData = new FilterConfigurationDataSet
            {
                EnforceConstraints = false
            };

            if (currentFilterData != null)
            {
                // Preserve filter criteria created for custom filters.
                resultFilterData.Merge(SelectTemporaryFilterLineTypeRowsForCustomFilters(currentFilterData));
                resultFilterData.Merge(SelectTemporaryFilterBaseTypeRowsForCustomFilters(currentFilterData));
            }

            return resultFilterData;
        }

        /// <remarks>
        /// Filter Line Type Values less than 0 are temporary records created specifically for custom filters. 
        /// These temporary records should not be saved with the report definition.
        /// </remarks>
        private static DataRow[] SelectTemporaryFilterLineTypeRowsForCustomFilters(FilterConfigurationDataSet filterData)
        {
            // The DataTable.Select filter expression returns the matching rows. Merging them
            // copies their values into the result dataset.
            return filterData.FilterLineType.Select("FilterLineTypeID < 0");
        }

        /// <remarks>
        /// Filter Base Type Values less than 0 are temporary records created specifically for custom filters. 
        /// These temporary records should not be saved with the report definition.
        /// </remarks>
        private static DataRow[] SelectTemporaryFilterBaseTypeRowsForCustomFilters(FilterConfigurationDataSet filterData)
        {
            return filterData.FilterBaseType.Select("FilterBaseTypeID < 0");
        }

        /// <summary> Converts a UserReportOptions object to a string for storage in the DB </summary>
        public static string Serialize([NotNull] UserReportOptions reportOptions)
        {
            // The object is changed below, so it is checked here before any work starts.
            if (reportOptions == null)
            {
                throw new ArgumentNullException("reportOptions");
            }

            // This replaces the caller's FilterDataSet on the object itself. After a call to
            // Serialize, the instance holds the stripped dataset, not just the XML string.
            if (!reportOptions._preservePermanentSystemFilterRecords)
            {
                FilterConfigurationDataSet currentFilterData = reportOptions.FilterDataSet;
                reportOptions.FilterDataSet = ClearPermanentSystemFilterRecords(currentFilterData);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(UserReportOptions));
            MemoryStream stream = new MemoryStream();

            serializer.Serialize(stream, reportOptions);
            // The stream is rewound so that XmlDocument.Load reads from the start of what was just
            // written.
            stream.Position = 0;

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(stream);
            // OuterXml gives the whole document as one string, including the XML declaration.
            return xDoc.OuterXml;
        }

        /// <summary> Converts a string parameter to a UserReportOptions object </summary>
        /// <exception cref="InvalidOperationException"><paramref name="options"/> does not contain a valid UserReportOptions object</exception>
        public static UserReportOptions Deserialize(string options, ICommonDataService dataService, DataRow reportDefinitionRow = null)
        {
            // Encoding.Unicode turns the string into UTF-16 bytes without a byte order mark, and
            // XmlSerializer reads them through a stream. A null options string throws
            // ArgumentNullException here.
            byte[] buffer = Encoding.Unicode.GetBytes(options);
            MemoryStream stream = new MemoryStream(buffer);
            stream.Position = 0;

            XmlSerializer serializer = new XmlSerializer(typeof(UserReportOptions));
            // Malformed XML or the wrong root element makes XmlSerializer throw
            // InvalidOperationException. The as-cast still allows for a null result.
            UserReportOptions userReportOptions = serializer.Deserialize(stream) as UserReportOptions;

            if (userReportOptions != null)
            {
                // An empty DetailGroup.GroupBy means detail by firm. In that case every report
                // group has its GroupBy cleared, while each SortOn is left unchanged.
                if (userReportOptions.IsDetailByFirm())
                {
                    foreach (ReportGroup reportGroup in userReportOptions.ReportGroups)
                    {
                        reportGroup.GroupBy = string.Empty;
                    }
                }

                // The updater gets the deserialized object, the data service and the optional
                // report definition row. Whatever UpdatedOptions returns becomes
                // UpdatedToCorrectVersionDuringDeserialize.
                UserReportOptionsUpdater updatedReportOptions = new UserReportOptionsUpdater(userReportOptions, dataService, reportDefinitionRow);
                userReportOptions._updatedToCorrectVersionDuringDeserialize = updatedReportOptions.UpdatedOptions();
            }

            return userReportOptions;
        }

        /// <summary>
        /// Each tuple pairs a fixed key with a label in the given culture. The keys are the same
        /// strings that GetInvoiceReportDate switches on, so the keys must be stored and the labels
        /// only shown.
        /// </summary>
        public static ReadOnlyCollection<Tuple<string, string>> GetInvoiceReportDateList(CultureInfo languageInfo)
        {
            return new List<Tuple<string, string>>
            {
                Tuple.Create("Invoice Date", VariableStrings.InvoiceReportDate_InvoiceDate(languageInfo)),
                Tuple.Create("Month End Date", VariableStrings.InvoiceReportDate_MonthEndDate(languageInfo)),
                Tuple.Create("Period End Date", VariableStrings.InvoiceReportDate_PeriodEndDate(languageInfo)),
                Tuple.Create("Last A/R Entry Date", VariableStrings.InvoiceReportDate_LastAREntryDate(languageInfo))
            }.AsReadOnly();
        }

        public static DateTime GetInvoiceReportDate(DateTime invoiceDate, string detailLineBasedOn, int clientKey, IDataService dataService)
        {
            // A null, empty or unknown key falls to the default case and gives the invoice date
            // back unchanged. Only the last case uses clientKey.
            switch (detailLineBasedOn)
            {
                case "Invoice Date": return invoiceDate;
                case "Month End Date": return DetailLineOption.GetMonthEndDate(invoiceDate);
                case "Period End Date": return DetailLineOption.GetPeriodEndDate(invoiceDate, dataService);
                case "Last A/R Entry Date": return DetailLineOption.GetLastEntryDate(invoiceDate, clientKey, dataService);
                default: return invoiceDate;
            }
        }        

        /// <remarks>Adding this method to centralize the logic when evaluating a report date based on the ReportDateOption.</remarks>
        public static DateTime GetActualReportDate(ReportDateOption reportDateOption, DateTime reportDate, FirmSettings firmSettings)
        {
            // Today, and any value not listed, comes from TrainingDateOverride.Instance.Today
            // rather than DateTime.Today. Every "today" based result therefore follows that
            // override.
            switch (reportDateOption)
            {
                case ReportDateOption.Today:
                    return TrainingDateOverride.Instance.Today;
                case ReportDateOption.PeriodEnd:
                    return firmSettings.PeriodEndDate;
                case ReportDateOption.PriorPeriodEnd:
                    // This is the day before the start of the period that holds the firm's period
                    // end. For example, if that period starts on the first of a month, the result
                    // is the last day of the month before.
                    return firmSettings.FindPeriodStart(firmSettings.PeriodEndDate).AddDays(-1);
                case ReportDateOption.Custom:
                    // Only a custom date is clamped to the SqlMinDate to SqlMaxDate range. The
                    // other cases return the firm's or today's date as it is.
                    return GetValidSqlDate(reportDate);
                case ReportDateOption.VATPeriodEnd:
                    return firmSettings.GetCurrentVATPeriodEndDate(TrainingDateOverride.Instance.Today);
                case ReportDateOption.PriorVATPeriodEnd:
                    return firmSettings.GetPriorVATPeriodEndDate(TrainingDateOverride.Instance.Today);
                default:
                    return TrainingDateOverride.Instance.Today;
            }
        }

        public void AddBlankReportGroup()
        {
            AddReportGroup(string.Empty, string.Empty);
        }

        /// <summary>
        /// This always appends to the end of ReportGroups. The index-based setters below need
        /// enough groups to have been added first.
        /// </summary>
        public void AddReportGroup(string groupBy, string sortOn)
        {
            _reportGroups.Add(new ReportGroup { GroupBy = groupBy, SortOn = sortOn });
        }

        /// <summary>
        /// The typed overloads pass a CLR type name to the private AddCustomOption. None of them
        /// checks whether an option with the same name already exists, so repeated calls add
        /// further entries.
        /// </summary>
        public void AddCustomOption(string optionName, bool optionValue)
        {
            AddCustomOption(optionName, "System.Boolean", optionValue);
        }

        public void AddCustomOption(string optionName, int optionValue)
        {
            AddCustomOption(optionName, "System.Int32", optionValue);
        }

        public void AddCustomOption(string optionName, string optionValue)
        {
            AddCustomOption(optionName, "System.String", optionValue);
        }

        public string GetActualReportDescription(string reportDescription)
        {
            // Only null falls back to reportDescription. An empty DescriptionOverride is returned
            // as it is.
            return DescriptionOverride == null ? reportDescription : DescriptionOverride;
        }

        public DateTime GetActualReportDate(FirmSettings firmSettings)
        {
            return GetActualReportDate(_reportDateOption, _reportDate, firmSettings);
        }

        public bool IsDetailByFirm()
        {
            // This reads GroupBy on DetailGroup, which is never null after construction.
            // Deserialize relies on this method to decide whether to blank the report groups.
            return DetailGroup.GroupBy.Length == 0;
        }

        public bool IsRequiredOptionBlankOrSelected(string optionName)
        {
            if (optionName == "DetailLine1")
            {
                return _detailLine1 != null && _detailLine1.DateRange != DetailDateRange.None;
            }
            
            if (optionName == "DetailLine1BalanceForward")
            {
                return _detailLine1 != null && _detailLine1.DateRange != DetailDateRange.None && _detailLine1.DateRange != DetailDateRange.NoBalanceForward;
            }
            
            if (optionName == "DetailLine2")
            {
                return _detailLine2 != null && _detailLine2.DateRange != DetailDateRange.None;
            }

            // An empty name means nothing is required, so it counts as satisfied.
            return optionName.Length == 0 || IsCheckBoxSelected(optionName);
        }

        /// <summary>
        /// A missing option, a false Boolean, or an option of any other type gives false. A decimal
        /// option counts as selected whenever it has a value, even when that value is zero.
        /// </summary>
        public bool IsCheckBoxSelected(string optionName)
        {
            UserCustomOption userCustomOption = _customOptions[optionName];
            if (userCustomOption != null)
            {
                if (userCustomOption.TypeIsBoolean && userCustomOption.ValueAsBoolean)
                {
                    return true;
                }
                if (userCustomOption.TypeIsDecimal)
                {
                    return userCustomOption.ValueAsDecimal.HasValue;
                }
            }
            return false;
        }

        public UserCustomOption GetCustomOptionIfSelected(string optionName)
        {
            return IsCheckBoxSelected(optionName) ? _customOptions[optionName] : null;
        }

        /// <summary>
        /// Only the first option with the matching name is removed. The break stops the loop from
        /// going on over a collection that was just changed.
        /// </summary>
        public void RemoveCustomOption(string optionName)
        {
            foreach (UserCustomOption customOption in _customOptions)
            {
                if (customOption.Name == optionName)
                {
                    _customOptions.Remove(customOption);
                    break;
                }
            }
        }

        /// <summary>
        /// Resets to key 0 and an empty dataset with constraints off, the same state a new instance
        /// starts in.
        /// </summary>
        public void ClearFilterData()
        {
            FilterKey = 0;
            FilterDataSet = CreateFilterDataWithoutPermanentSystemFilterRecords(null);
        }

        public void SetFilterData(int filterKey, FilterConfigurationDataSet filterData)
        {
            FilterKey = filterKey;
            // ClearPermanentSystemFilterRecords builds a new dataset from the given one, so the
            // object stores the stripped copy and not the caller's instance.
            FilterDataSet = ClearPermanentSystemFilterRecords(filterData);
        }

        /// <summary> Sets the flags so that during serialization, the permanent system filter set that is part of the filter configuration dataset is not removed </summary>
        public void PreservePermanentSystemFilterRecords()
        {
            _preservePermanentSystemFilterRecords = true;
        }

        /// <summary>
        /// Assumes ReportGroups already holds at least four groups, and sets index 3 to group and
        /// sort on invoices.
        /// </summary>
        public void SetInvoiceJournalOptions()
        {
            ReportGroups[3].GroupBy = "[Key(Invoice)]";
            ReportGroups[3].SortOn = "[Invoice Invoice Number(Invoice)]";
            DetailGroup.GroupBy = "[Key(Billing Decision Sheet Entry(Billing Decision))]";
            DetailGroup.SortOn = "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]";
        }

        /// <summary>
        /// Assumes at least five report groups exist, since index 4 is used. Group 3 is only
        /// changed for project billing, so with any other method it keeps whatever it held before.
        /// </summary>
        public void SetBillingWorksheetOptions(BillingMethod billingMethod)
        {
            ReportGroups[2].GroupBy = BillingWorksheetClientKey;
            ReportGroups[2].SortOn = BillingWorksheetClientId;

            if (billingMethod == BillingMethod.Project)
            {
                ReportGroups[3].GroupBy = BillingWorksheetEngagementRow;
                ReportGroups[3].SortOn = BillingWorksheetEngagementId;
            }

            ReportGroups[4].SetGroupByDescription("Billing Worksheet Activity  Activity Class(Billing Worksheet)");
            DetailGroup.GroupBy = "[Key(Billing Worksheet)]";
            DetailGroup.SortOn = "[Billing Worksheet Entry Date(Billing Worksheet)]";
        }

        public void BuildBillingWorksheetDefaultDateRanges(FirmSettings firmSettings)
        {
            // The report date is worked out first so that both detail lines end on the same actual
            // date.
            DateTime actualReportDate = GetActualReportDate(firmSettings);

            _detailLine1 = new DetailLineOption(DetailDateRange.NoBalanceForward, DateTime.MinValue, actualReportDate);
            _detailLine2 = new DetailLineOption(DetailDateRange.None, actualReportDate, actualReportDate);
        }

        public void DefaultDetailLine2FromDetailLine1(FirmSettings firmSettings)
        {
            var actualReportDate = GetActualReportDate(firmSettings);
            var detailLine1Dates = _detailLine1.GetActualDateRange(actualReportDate, firmSettings);
            _detailLine2 = new DetailLineOption(DetailDateRange.None, detailLine1Dates.Item1, detailLine1Dates.Item2);
        }

        public void SetActualDateRange(FirmSettings firmSettings)
        {
            if (_detailLine1 != null)
            {
                var reportDate = GetActualReportDate(firmSettings);
                _detailLine1.SetActualDateRange(reportDate, firmSettings);

                if (_detailLine2 != null)
                {
                    _detailLine2.SetActualDateRange(reportDate, firmSettings);
                }
            }
        }

        #region Methods - Internal

        /// <summary>
        /// The provider's permanent type rows are put in first, then the saved filter data is
        /// merged over them. This restores a full filter configuration from the form that Serialize
        /// stored.
        /// </summary>
        internal static FilterConfigurationDataSet MergeFilterDataWithPermanentSystemFilterRecords(FilterConfigurationDataSet filterData, IDataService dataService)
        {
            var reportFilterData = new FilterConfigurationDataSet();

            MergePermanentSystemFilterRecords(reportFilterData, dataService);

            reportFilterData.Merge(filterData);

            return reportFilterData;
        }

        internal static void MergePermanentSystemFilterRecords(FilterConfigurationDataSet filterData, ICommonDataService dataService)
        {
            var configuredFilter = new FilterConfigurationDataSet();
            var filterProvider = new FilterProvider(dataService);
            // A separate dataset is filled by the provider, so that only its four type tables are
            // merged into filterData. Any other tables it fills are left out.
            filterProvider.RefreshFilter(configuredFilter);

            filterData.Merge(configuredFilter.FilterType);
            filterData.Merge(configuredFilter.FilterLineType);
            filterData.Merge(configuredFilter.FilterRangeType);
            filterData.Merge(configuredFilter.FilterBaseType);
        }

        /// <summary>
        /// This is the counterpart of MergePermanentSystemFilterRecords. The four type tables keep
        /// only their negative-ID temporary rows, while the Filter, FilterLine, FilterResult and
        /// FilterSelect tables are copied in full.
        /// </summary>
        internal static FilterConfigurationDataSet ClearPermanentSystemFilterRecords(FilterConfigurationDataSet currentFilterData)
        {
            var reportFilterData = CreateFilterDataWithoutPermanentSystemFilterRecords(currentFilterData);

            reportFilterData.Merge(currentFilterData.Filter);
            reportFilterData.Merge(currentFilterData.FilterLine);
            reportFilterData.Merge(currentFilterData.FilterResult);
            reportFilterData.Merge(currentFilterData.FilterSelect);

            return reportFilterData;
        }

        internal static DateTime GetValidSqlDate(DateTime date)
        {
            // Clamps into the SqlMinDate to SqlMaxDate range. For example, a default DateTime in
            // year 1 comes back as SqlMinDate, and dates inside the range are returned unchanged.
            return date < SqlMinDate ? SqlMinDate : date > SqlMaxDate ? SqlMaxDate : date;
        }

        #endregion

        #region Methods - Private

        private void AddCustomOption(string optionName, string typeName, object optionValue)
        {
            // SetValue receives the type name chosen by the public overload. The option is then
            // appended, even if another option already has the same name.
            UserCustomOption customOption = new UserCustomOption { Name = optionName };
            customOption.SetValue(optionValue, typeName);
            _customOptions.Add(customOption);
        }

        #endregion

        #endregion
        
        /// <summary>
        /// These are the lower and upper bounds that GetValidSqlDate applies to custom report
        /// dates.
        /// </summary>
        private static readonly DateTime SqlMinDate = new DateTime(1900, 1, 1);
        private static readonly DateTime SqlMaxDate = new DateTime(2079, 6, 1);
    }
}
