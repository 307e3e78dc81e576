using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;

using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Controls;

using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Reports.Custom;

using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.Practice.Reports
{
	/// <summary>
	/// Builds ReportRequest table from the pertinent ReportDefinition row.
	/// </summary>
	public static class ReportRequestBuilder
	{
        /// <summary>
        /// Determines whether the report information is missing or holds no report requests.
        /// </summary>
        /// <param name="reportInformation">ReportInformation to check.</param>
        public static bool MissingReportRequests(DataSet reportInformation)
        {
            return reportInformation == null || reportInformation.Tables[ReportRequestEntity._TableName].Rows.Count == 0;
        }

        /// <summary>
        /// Validates the report information.  Creates an Exception if false.
        /// </summary>
        /// <param name="reportInformation">ReportInformation to validate.</param>
        /// <exception cref="InvalidOperationException">Reports Not Available For This Item.</exception>
        public static void ValidateReportRequests(DataSet reportInformation)
		{
            if (MissingReportRequests(reportInformation))
            {
                throw new InvalidOperationException(ReportStrings.Error_InvalidReportRequest);
            }
		}

        /// <summary>
        /// Displays the report as seen in Report Viewer
        /// </summary>
        /// <param name="parentControl">Parent Control.</param>
        /// <param name="reportInformation">ReportInformation to display.</param>
        public static void DisplayReportPreviewer([NotNull] Control parentControl, [NotNull] DataSet reportInformation)
		{
            DisplayReportPreviewer(parentControl, false, reportInformation, null, null);
		}

        /// <summary>
        /// Displays the report as seen in Report Viewer
        /// </summary>
        /// <param name="parentControl">Parent Control.</param>
        /// <param name="reportInformation">ReportInformation to display.</param>
        internal static void DisplayReportPreviewerForDrillDown([NotNull] Control parentControl, [NotNull] DataSet reportInformation)
        {
            DisplayReportPreviewer(parentControl, true, reportInformation, null, null);
        }

        /// <summary>
        /// Constructs report information for the given reportGuid and requires the 
        /// addReportRequest delegate and displayes the report previewer.
        /// </summary>
        /// <param name="parentControl">Parent Control.</param>
        /// <param name="reportGuid">Report Guid.</param>
        /// <param name="addReportRequest">Delegate for adding a new report request.</param>
        /// <exception cref="InvalidOperationException">Reports Not Available For This Item.</exception>
        public static void DisplayReportPreviewerForPortlet([NotNull] Control parentControl, Guid reportGuid, [NotNull] AddReportRequest addReportRequest)
        {
            DataSet reportInformation = BuildReportRequest(reportGuid, addReportRequest);
            if (reportInformation != null)
            {
                DisplayReportPreviewer(parentControl, reportInformation);
            }
        }

        /// <summary>
        /// Constructs report information for the given license's licenseGuid and requires
        /// the addReportRequest delegate and displays the report previewer.
        /// </summary>
        /// <param name="parentControl">Parent Control.</param>
        /// <param name="licenseGuid">License Guid.</param>
        /// <param name="reportKey">Report Key.</param>
        /// <param name="addReportRequest">Delegate for adding a new report request.</param>
        /// <exception cref="InvalidOperationException">Reports Not Available For This Item.</exception>
        public static void DisplayReportPreviewerForScreen([NotNull] Control parentControl, Guid licenseGuid, int reportKey, [NotNull] AddReportRequest addReportRequest)
        {
            DisplayReportPreviewerForScreen(parentControl, licenseGuid, reportKey, addReportRequest, null, null);
        }

        public static void DisplayReportPreviewerForScreen([NotNull] Control parentControl, Guid licenseGuid,
            int reportKey, [NotNull] AddReportRequest addReportRequest, DataSet updateData,
            EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler)
        {
            if (addReportRequest == null)
            {
                throw new ArgumentNullException("addReportRequest");
            }
            ReportGUIPresenter reportPresenter = new ReportGUIPresenter();
            DataRow reportDefinition = GetReportDefinition(reportPresenter, reportKey);
            if (reportDefinition == null)
            {
                // When the key is not found, the standard definition matching the license guid is
                // loaded instead. If neither exists, an exception is thrown.
                object licenseReportDefinitionKey = ServiceManager.CurrentDataService.QueryScalar(
                    Entities.ReportDefinition.Restrict(Fields.ReportDefinitionGuid == licenseGuid).
                    DropAllBut(Fields.ReportDefinitionKey));
                if (licenseReportDefinitionKey == null)
                {
                    throw new InvalidOperationException(ReportStrings.Error_FailedToRetrieveTheStandardReportKey);
                }
                reportDefinition = GetReportDefinition(reportPresenter, (int)licenseReportDefinitionKey);
                if (reportDefinition == null)
                {
                    throw new InvalidOperationException(ReportStrings.Error_FailedToRetrieveTheStandardReportFormat);
                }
            }

            DataSet reportInformation = reportPresenter.CreateDataSetForRequest();
            // The delegate fills the request table; the previewer later rejects a table left
            // empty.
            addReportRequest(reportDefinition, reportInformation.Tables[ReportRequestEntity._TableName]);
            DisplayReportPreviewer(parentControl, false, reportInformation, updateData, updateDataExceptionHandler);
        }

        /// <summary>
        /// Constructs report information for the given reportGuid and requires the 
        /// addReportRequest delegate.
        /// </summary>
        /// <param name="reportGuid">Report Guid.</param>
        /// <param name="addReportRequest">Delegate for adding a new report request.</param>
        public static DataSet BuildReportRequest(Guid reportGuid, [NotNull] AddReportRequest addReportRequest)
        {
            if (addReportRequest == null)
            {
                throw new ArgumentNullException("addReportRequest");
            }

            DataSet reportInformation = ServiceManager.CurrentDataService.Get(ReportDefinitionEntity._TableName);
            if (reportInformation != null)
            {
                // Only the first definition that matches the guid is used; no match returns null
                // and nothing is displayed.
                DataRow[] reportDefinitions = reportInformation.Tables[ReportDefinitionEntity._TableName].Select(PracticeFormula.FormatSelectEquals(Fields.ReportDefinitionGuid.Name, reportGuid));
                DataRow reportDefinition = reportDefinitions.Length > 0 ? reportDefinitions[0] : null;
                if (reportDefinition == null)
                {
                    return null;
                }

                // The request table schema is added to the loaded definition data set before the
                // delegate fills it.
                ReportRequestEntity.Instance.FillSchema(reportInformation, false);

                addReportRequest(reportDefinition, reportInformation.Tables[ReportRequestEntity._TableName]);
            }
            return reportInformation;
        }

        public static void BuildReportRequest(DataTable reportRequests, ReportGUIPresenter reportPresenter, 
            IDataService dataService, object reportDefinitionKey,
            string reportDescription, CustomReportLayout customLayout, UserReportOptions reportOptions)
        {
            reportDescription = reportOptions.GetActualReportDescription(reportDescription);

            bool filterWasRemoved = false;
            // Only rows whose FilterID is above zero name a stored filter. Select returns an
            // array, so removing rows inside this loop does not disturb the iteration.
            DataRow[] filterRows = reportOptions.FilterDataSet.Filter.Select("FilterID > 0");
            foreach (DataRow filterRow in filterRows)
            {
                // A saved filter whose Filter row no longer exists is dropped from the options, so
                // the request never points at a deleted filter.
                if (dataService.Exists(new PhysicalTableReference("Filter").Restrict(Fields.FilterKey == new Expression(filterRow["FilterID"]))) == false)
                {
                    reportOptions.FilterDataSet.Filter.Rows.Remove(filterRow);
                    filterWasRemoved = true;
                }
            }

            // Filter lines whose base type was deleted are kept but emptied. The type is cleared,
            // the from/to values are blanked, and any selections tied to the line are removed.
            DataRow[] filterLineRows = reportOptions.FilterDataSet.FilterLine.Select("FilterBaseTypeID > 0");
            foreach (DataRow filterLineRow in filterLineRows)
            {
                if (dataService.Exists(new PhysicalTableReference("Filter_Base_Type").Restrict(new FieldReference("filter_base_type_KEY") == new Expression(filterLineRow["FilterBaseTypeID"]))) == false)
                {
                    filterLineRow["FilterBaseTypeID"] = DBNull.Value;
                    filterWasRemoved = true;
                    filterLineRow["FromValue"] = string.Empty;
                    filterLineRow["ToValue"] = string.Empty;
                    DataRow[] filterSelects = reportOptions.FilterDataSet.FilterSelect.Select(
                        PracticeFormula.FormatSelectEquals("FilterLineID", filterLineRow["FilterLineID"]));
                    foreach (DataRow filterSelect in filterSelects)
                    {
                        reportOptions.FilterDataSet.FilterSelect.Rows.Remove(filterSelect);
                    }
                }
            }
            // Accepting changes makes the removals final, so the options are serialized below
            // without pending deleted rows. This runs only when something was removed, so
            // untouched options keep their row states.
            if (filterWasRemoved)
            {
                reportOptions.FilterDataSet.AcceptChanges();
            }

            // The presenter may replace reportOptions through the ref argument. Deserializing the
            // returned string gives a separate UserReportOptions built from the stored form, and
            // that object is used from here on.
            string serializedOptions = reportPresenter.UserReportOptionsSerialized(
                reportDefinitionKey, ref reportOptions);
            UserReportOptions userOptions = UserReportOptions.Deserialize(
                serializedOptions, dataService, null);
            // Main layouts get source data with the office security filters. Any other layout is
            // treated as a label layout and builds its own source data.
            ReportSourceData sourceData = customLayout.IsMainReportLayout() ?
                ReportOptionFilterFormulas.GetReportSourceDataForOfficeSecurity(
                    customLayout, userOptions) : customLayout.GetReportSourceDataForLabelLayout(dataService);

            string primaryTable = customLayout.SourceData.PrimaryTable;
            // Letter layouts whose primary table is not Firm are split into one request per
            // contact. Firm letters, and letters whose cached data comes back null, fall through
            // to the single request at the end.
            if (ReportDefinition.IsLetterLayout(customLayout.LicenseReportDefinitionGuidValue) &&
                primaryTable != "Firm")
            {
                bool isContact = primaryTable == "Contact";
                // A Contact primary table uses the contact formulas directly. For any other table,
                // e.g. "Client", the key formula becomes "[Key(Client contact(Client))]" and the
                // description formula becomes "[Description(Client contact(Client))]".
                string contactKeyFormula = isContact ? "[Key(Contact)]" :
                    StringFormatter.Format("[Key({0} contact({0}))]", primaryTable);
                string contactDescriptionFormula = isContact ?
                    "[Description(Contact)]" :
                    StringFormatter.Format("[Description({0} contact({0}))]", primaryTable);
                DataRow reportDefinitionRow = ReportGUIPresenter.GetReportDefinitionRowByKey(
                    reportDefinitionKey, dataService);
                // A separate request table is built here only to fetch the minimal cached data
                // that lists the contacts. That request is not added to reportRequests.
                DataSet reportInformation = BuildReportInformation(reportDefinitionRow);
                DataTable reportRequest = reportInformation.Tables[ReportRequestEntity._TableName];
                AddRequestForPrintReportScreen(reportRequest, reportDefinitionKey,
                    reportDescription, sourceData, userOptions);
                DataSet letterCachedData = CustomReport.GetMinimalCachedDataSet(
                    reportRequest.Rows[0], reportInformation, dataService, contactKeyFormula, contactDescriptionFormula);
                if (letterCachedData != null)
                {
                    AddLetterRequests(reportRequests, reportDefinitionKey, reportDescription, userOptions,
                        letterCachedData, contactKeyFormula, contactDescriptionFormula);
                    // Returning here keeps the single combined request from being added alongside
                    // the per-contact requests.
                    return;
                }
            }

            AddRequestForPrintReportScreen(reportRequests, reportDefinitionKey, reportDescription, sourceData, userOptions);
        }

        /// <summary>
        /// Gets the invoice/statement DataRow referenced by the given gridRow.
        /// </summary>
        /// <param name="gridRow">UltraGridRow from which to obtain the DataRow.</param>
        /// <returns>Invoice/statement DataRow referenced by the given gridRow.</returns>
		public static DataRow GetInvoiceStatementDataRow([NotNull] UltraGridRow gridRow)
		{
            // The grid row must be bound to a DataRowView; any other list object fails the cast.
            return ((DataRowView)gridRow.ListObject).Row;
		}

        /// <summary>
        /// Builds ReportRequest table an an invoice row following the given ReportDefinition row.
        /// </summary>
        public static void BuildInvoiceRequest(DataSet reportInformation, DataRow invoiceRow,
            bool isDetailBilling = false, bool isCustomFormatPreview = false)
        {
            // Detail billing and custom format preview exclude each other; passing both is
            // rejected.
            if (isDetailBilling && isCustomFormatPreview)
            {
                throw new ArgumentException("isDetailBilling && isCustomFormatPreview");
            }

            ValidateRequestParameter(invoiceRow, "invoiceRow",
                EnumCache.GetEnumDescription(ReportType.Invoice));

            // A row still in the Added state has not been saved yet. Only in that case does detail
            // billing skip the approval lookup and mark the invoice as unsaved.
            bool isAddDetailBilling = isDetailBilling && invoiceRow.RowState == DataRowState.Added;

            int clientKey = invoiceRow.Field<int>(Fields.ClientKey.Name);
            int invoiceKey = invoiceRow.Field<int>(Fields.InvoiceKey.Name);
            int invoiceNumber = invoiceRow.Field<int>(Fields.InvoiceNumber.Name);
            int reportDefinitionKey = invoiceRow.Field<int>(Fields.InvoiceReportDefinitionKey.Name);

            // The invoice format comes from one of three places. A custom format preview uses an
            // empty format. A row without the compressed format column loads the format by invoice
            // key. Otherwise the format is read from the row itself.
            var invoiceFormat = isCustomFormatPreview ? new PracticeSchema.TableModules.InvoiceFormat(string.Empty) :
                !invoiceRow.Table.Columns.Contains("invoice_format_compressed") ? new PracticeSchema.TableModules.InvoiceFormat(invoiceKey, ServiceManager.CurrentDataService) :
                new PracticeSchema.TableModules.InvoiceFormat(invoiceRow);

            // During detail billing a negative invoice number means no number has been assigned
            // yet, so the title shows the next-available placeholder instead of the negative
            // value.
            bool isNextAvailable = isDetailBilling && invoiceNumber < 0;
            string invoiceNumberFormatted = ReportOutputUtility.GetInvoiceNumberFormatted(invoiceRow,
                isNextAvailable ? ReportUtility.AngleBrackets_NextAvailable : InvariantCulture.ToString(invoiceNumber));

            ValidateRequestParameter(reportInformation, "reportInformation", invoiceNumberFormatted);

            IDataService dataService = ServiceManager.CurrentDataService;
            DataTable reportDefinitions = ReportGenerator.GetReportDefinitionTable(reportInformation, invoiceFormat);
            DataTable reportRequests = reportInformation.Tables[ReportRequestEntity._TableName];

            ValidateRequestParameter(reportDefinitions, "reportDefinitions", invoiceNumberFormatted);
            ValidateRequestParameter(reportRequests, "reportRequests", invoiceNumberFormatted);

            // Rows.Find needs a primary key on the report definition table, and
            // reportDefinitionKey must be that key's value.
            DataRow customFormat = reportDefinitions.Rows.Find(reportDefinitionKey);
            ValidateRequestParameter(customFormat, "customFormat", invoiceNumberFormatted);
            CustomReportLayout customLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(customFormat, dataService);

            FirmSettings firmSettings = FirmSettings.Instance;

            DateTime invoiceDate = invoiceRow.Field<DateTime>(Fields.InvoiceDate.Name);
            // The period start of the invoice date becomes the start of the first detail line. The
            // end is the report date worked out from the layout's DetailLineBasedOn.
            DateTime periodDate = firmSettings.FindPeriodStart(invoiceDate);
            DateTime reportDate = UserReportOptions.GetInvoiceReportDate(invoiceDate,
                customLayout.Options.DetailLineBasedOn, clientKey, dataService);

            var userReportOptions = CreateUserReportOptions(customLayout, invoiceDate);

            userReportOptions.DetailLine1 = new DetailLineOption(DetailDateRange.Period, periodDate, reportDate);

            if (isDetailBilling)
            {
                object approvedStaffKey = isAddDetailBilling ? DBNull.Value : dataService.QueryScalar(
                    Entities.Invoice.Restrict(Fields.InvoiceKey == invoiceKey).DropAllBut(Fields.ApprovedStaffKey));
                // && binds tighter than ||. The draft image is added when the invoice is unsaved,
                // or when the firm requires billing approval and the invoice has no approving
                // staff key.
                if (isAddDetailBilling || firmSettings.RequireBillingApproval && approvedStaffKey == DBNull.Value)
                {
                    userReportOptions.AddCustomOption("InvoiceAddDraftImage", true);
                }

                if (isAddDetailBilling)
                {
                    // The unsaved invoice's own number, which may be negative, is passed on as a
                    // custom option so the report can still reference it.
                    userReportOptions.AddCustomOption("InvoiceUnsavedOriginalNumber", invoiceNumber);
                }
            }

            ReportSourceData sourceData = new ReportSourceData();
            // Each invoice request is filtered to exactly one invoice through its key.
            sourceData.AddFilterForKey("Key(Billing Decision invoice(Billing Decision))", invoiceKey);

            AddRequest(reportRequests, reportDefinitionKey, invoiceNumberFormatted,
                invoiceDate, sourceData, userReportOptions,
                Contact.GetClientContactKey(dataService, clientKey),
                clientKey, invoiceKey, invoiceFormat.ComposedXml);
        }

        /// <summary>
        /// Builds ReportRequest table an an statement row for the given data row.
        /// </summary>
        public static void BuildStatementRequest(DataSet reportInformation, DataRow dataRow,
            object customFormatKey, UserReportOptions statementOptions)
        {
            string reportDesc = EnumCache.GetEnumDescription(ReportType.Statement);
            ValidateRequestParameter(dataRow, "dataRow", reportDesc);
            // The statement title appends the client description to the statement type name.
            reportDesc = reportDesc + " " + dataRow.Field<string>("client__description");
            ValidateRequestParameter(reportInformation, "reportInformation", reportDesc);

            IDataService dataService = ServiceManager.CurrentDataService;
            DataTable reportDefinitions = reportInformation.Tables[ReportDefinitionEntity._TableName];
            DataTable reportRequests = reportInformation.Tables[ReportRequestEntity._TableName];

            ValidateRequestParameter(reportDefinitions, "reportDefinitions", reportDesc);
            ValidateRequestParameter(reportRequests, "reportRequests", reportDesc);

            DataRow customFormat = reportDefinitions.Rows.Find(customFormatKey);
            int clientKey = dataRow.Field<int>(Fields.ClientKey.Name);
            // When the requested format is not in the table, the client's own statement format is
            // tried. If the client has none (DBNull), the firm's default statement format is used.
            // customFormatKey then holds the key of the format actually used, and that value is
            // what gets stored on the request.
            if (customFormat == null)
            {
                customFormatKey = dataService.QueryScalar((Entities.Client.Restrict(Fields.ClientKey == clientKey).DropAllBut(Fields.StatementReportDefinitionKey)));
                customFormatKey = customFormatKey != DBNull.Value ? customFormatKey : FirmSettings.Instance.StatementReportDefinitionKey;
                customFormat = reportDefinitions.Rows.Find(customFormatKey);
            }
            ValidateRequestParameter(customFormat, "customFormat", reportDesc);

            CustomReportLayout customLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(customFormat, dataService);
            var userReportOptions = CreateUserReportOptions(customLayout, statementOptions.ReportDate);

            userReportOptions.DetailLine1 = statementOptions.DetailLine1;

            ReportSourceData sourceData = new ReportSourceData();
            sourceData.AddFilterForKey("Key(Client)", clientKey);

            DateTime invoiceDate = dataRow.Field<DateTime>("open_date");
            // The request date is the day before the open date. An open date on the first of a
            // month gives the last day of the previous month.
            AddRequest(reportRequests, customFormatKey, reportDesc,
                invoiceDate.AddDays(-1), sourceData, userReportOptions,
                Contact.GetClientContactKey(dataService, clientKey),
                clientKey, DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Adds the letter requests.
        /// </summary>
        /// <param name="reportRequests">Report request table to add the requests.</param>
        /// <param name="reportDefinitionKey">The report definition key.</param>
        /// <param name="reportDescription">The report description.</param>
        /// <param name="userOptions">The user options.</param>
        /// <param name="letterCachedDataSet">The letter cached data set.</param>
        /// <param name="contactKeyFormula">The contact key formula.</param>
        /// <param name="contactDescriptionFormula">The contact description formula.</param>
        private static void AddLetterRequests(DataTable reportRequests, object reportDefinitionKey, string reportDescription,
            UserReportOptions userOptions, DataSet letterCachedDataSet, string contactKeyFormula, string contactDescriptionFormula)
        {
            PropertyCollection properties = letterCachedDataSet.ExtendedProperties;
            // The cached data set maps each formula to its column name through ExtendedProperties.
            // Both formulas must be present there, or the casts yield null column names.
            string contactKeyColumnName = (string)properties[contactKeyFormula];
            string contactDescriptionColumnName = (string)properties[contactDescriptionFormula];
            // The key formula is used bracket-free as the per-letter filter formula.
            contactKeyFormula = PracticeFormulaUtility.StripBrackets(contactKeyFormula);

            DateTime reportDate = userOptions.GetActualReportDate(FirmSettings.Instance);
            // Filter data is cleared so that each letter is limited only by its own contact key
            // filter, not by the user's original filters.
            userOptions.ClearFilterData();

            IDataService dataService = ServiceManager.CurrentDataService;
            // Client keys are looked up only for contacts reached through a formula that mentions
            // neither Staff nor Office.
            bool getClientKey = !StringOrdinal.Contains(contactKeyFormula, "Staff") &&
                !StringOrdinal.Contains(contactKeyFormula, "Office");
            foreach (DataRow mainRow in letterCachedDataSet.Tables["MAIN"].Rows)
            {
                object contactKey = mainRow[contactKeyColumnName];
                object clientKey = getClientKey ? Contact.GetClientKey(dataService, contactKey) : null;
                // Each letter's title is the report description plus " - " and the contact
                // description, so the description column must hold a string.
                string reportDesc = reportDescription + " - " + (string)mainRow[contactDescriptionColumnName];
                AddLetterRequest(reportRequests, reportDefinitionKey, reportDesc,
                    userOptions, reportDate, contactKeyFormula, contactKey,
                    contactKey, clientKey ?? DBNull.Value);
                // Under the tester only the first contact's letter is added.
                if (ReportGeneratorTester.IsTesting)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Adds the letter request.
        /// </summary>
        /// <param name="reportRequests">Report request table to add the request.</param>
        /// <param name="reportDefinitionKey">The report definition key.</param>
        /// <param name="reportDescription">The report description.</param>
        /// <param name="userOptions">The user options.</param>
        /// <param name="reportDate">The reportDate.</param>
        /// <param name="filterKeyFormula">The filter key formula.</param>
        /// <param name="filterKey">The filter key.</param>
        /// <param name="contactKey">The contact key.</param>
        /// <param name="clientKey">The client key.</param>
        private static void AddLetterRequest(DataTable reportRequests, 
            object reportDefinitionKey, string reportDescription, UserReportOptions userOptions,
            DateTime reportDate, string filterKeyFormula, object filterKey, 
            object contactKey, object clientKey)
        {
            ReportSourceData sourceData = new ReportSourceData();
            // The filter key is unboxed as int, so it must be a boxed int; DBNull or another
            // numeric type throws here.
            sourceData.AddFilterForKey(filterKeyFormula, (int)filterKey);

            AddRequest(reportRequests, reportDefinitionKey, reportDescription, reportDate,
                sourceData, userOptions, contactKey, clientKey, DBNull.Value, DBNull.Value);
        }

        /// <summary>
        /// Adds a ClientMailing request for each given client key.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="customFormatKey">The custom format key.</param>
        /// <param name="clientKeyList">The client key list.</param>
        /// <returns></returns>
        public static DataSet BuildClientMailingRequest(IDataService dataService,
            object customFormatKey, List<object> clientKeyList)
        {
            // The presenter is loaded with labels, letters and options, so the custom format must
            // be one of those definitions.
            var reportPresenter = ReportGUIPresenter.LoadLabelsAndLettersAndOptions();
            DataSet reportInformation = reportPresenter.CreateDataSetForRequest();
            DataTable reportDefinitions = reportInformation.Tables[ReportDefinitionEntity._TableName];
            DataTable reportRequests = reportInformation.Tables[ReportRequestEntity._TableName];

            DataRow customFormat = reportDefinitions.Rows.Find(customFormatKey);
            CustomReportLayout customLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(customFormat, dataService);
            // Client mailings are built on client keys and require a layout whose primary table is
            // Client.
            if (customLayout.SourceData.PrimaryTable != "Client")
            {
                throw new InvalidOperationException(ReportStrings.Error_InvalidReportRequestForClientMailing);
                
            }
            // Defaults are taken from the format, dated today, with filter data cleared so that
            // only the client key filters added below apply.
            UserReportOptions userOptions = reportPresenter.GetDefaultUserReportOptions(customFormatKey, customLayout);
            DateTime reportDate = DateTime.Today;
            userOptions.ClearFilterData();

            bool isLabelLayout = customLayout.IsLabelLayout();
            if (isLabelLayout)
            {
                // A full page of the same label would repeat one client, so that option is
                // switched off for mailings.
                foreach (UserCustomOption option in userOptions.CustomOptions)
                {
                    if (option.Name == "FullPageOfTheSameLabel")
                    {
                        option.SetValue(false);
                    }
                }
                // Labels drop the first report group and are grouped per client, sorted by the
                // per-client mailing sort order options added below, with no page breaks.
                userOptions.ReportGroups[0].Clear();
                userOptions.DetailGroup.GroupBy = "[Key(Client)]";
                userOptions.DetailGroup.SortOn = "[Client Mailing Sort Order(Client)]";
                userOptions.DetailGroup.SortDirection = SortDirection.Ascending;
                userOptions.DetailGroup.PageBreaks = false;
            }
            string reportDescription = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientMailing).Singular + " " +
                customLayout.ReportType.GetReportTypeDescription(customLayout.LicenseReportDefinitionGuidValue);

            // Each distinct client gets a custom option holding its position in clientKeyList,
            // starting at 1. A key already holding an option is skipped, so duplicates keep their
            // first position and produce no second label or letter.
            int clientMailingOption = 0;
            StringBuilder clientKeysBuilder = new StringBuilder();
            foreach (object clientKey in clientKeyList)
            {
                string clientMailingOptionName =
                    MailingVariable.GetClientMailingSortOrderForClientKeyOptionName(clientKey);
                if (userOptions.CustomOptions[clientMailingOptionName] == null)
                {
                    userOptions.AddCustomOption(clientMailingOptionName, ++clientMailingOption);
                    if (isLabelLayout)
                    {
                        // Label layouts collect all client keys into one comma-separated list for
                        // a single request. Letter layouts add one request per client instead.
                        InvariantCulture.AppendFormat(clientKeysBuilder, "{0}, ", clientKey);
                    }
                    else
                    {
                        // Letters carry no contact key, only the client key, which is passed both
                        // as the filter key and as the client column.
                        AddLetterRequest(reportRequests, customFormatKey, reportDescription,
                            userOptions, reportDate, "Key(Client)", clientKey, DBNull.Value, clientKey);
                    }
                }
            }

            if (isLabelLayout)
            {
                // Drops the trailing ", " left by the last append. For keys 5 and 9, "5, 9, "
                // becomes "5, 9".
                clientKeysBuilder.Length -= 2;
                ReportSourceData sourceData = new ReportSourceData();
                sourceData.AddFilterForKeys("Key(Client)", clientKeysBuilder);

                AddRequest(reportRequests, customFormatKey, reportDescription,
                    reportDate, sourceData, userOptions);
            }
            
            return reportInformation;
        }

        /// <summary>
        /// Adds the request built from the report format, source data, and user options
        /// that require special processing to create report content from inside the
        /// PrintReportScreen class.  Validation for Office Security must be run. 
        /// </summary>
        /// <param name="reportRequests">Report request table to add the request.</param>
        /// <param name="reportDefinitionKey">Report Definition Key to be used
        /// to locate the report format for this request.</param>
        /// <param name="sourceData">Source Data for requesting the report.</param>
        /// <param name="userOptions">User Options for requesting the report.</param>
        public static void AddRequestForPrintReportScreen(DataTable reportRequests, object reportDefinitionKey,
            string reportDescription, ReportSourceData sourceData, UserReportOptions userOptions)
        {
            DateTime reportDate = userOptions.GetActualReportDate(FirmSettings.Instance);
            AddRequest(reportRequests, reportDefinitionKey, reportDescription, 
                reportDate, sourceData, userOptions);
        }

        /// <summary>
        /// Adds the request built from the report format, source data, and user options.
        /// Validation for Office Security must be run.
        /// </summary>
        /// <param name="reportRequests">Report request table to add the request.</param>
        /// <param name="reportFormat">The Report Definition following which to overwrite the request.</param>
        /// <param name="sourceData">Source Data for requesting the report.</param>
        /// <param name="userOptions">User Options for requesting the report.</param>
        public static void AddRequestForPortletOrScreen(DataTable reportRequests, DataRow reportFormat,
            ReportSourceData sourceData, UserReportOptions userOptions, CustomReportLayout customLayout)
        {
            // A serialize/deserialize round trip gives a separate options object for the office
            // security evaluation. That separate object, not the caller's userOptions, is what
            // gets stored on the request.
            UserReportOptions securityUserOptions = UserReportOptions.Deserialize(
                UserReportOptions.Serialize(userOptions), ServiceManager.CurrentDataService, null);
            ReportSourceData securitySourceData = ReportOptionFilterFormulas.
                GetReportSourceDataForOfficeSecurity(customLayout, securityUserOptions);
            if (securitySourceData != null)
            {
                // The security filters are appended to the caller's sourceData, so the caller's
                // object is changed as well.
                foreach (SourceDataFilter sourceDataFilter in securitySourceData.SourceDataFilters)
                {
                    sourceData.SourceDataFilters.Add(sourceDataFilter);
                }
            }
            AddRequestForPortletOrScreen(reportRequests, reportFormat, sourceData, securityUserOptions);
        }

        /// <summary>
        /// Adds the request built from the report format, source data, and user options.
        /// Validation for Office Security must be run.
        /// </summary>
        /// <param name="reportRequests">Report request table to add the request.</param>
        /// <param name="reportFormat">The Report Definition following which to overwrite the request.</param>
        /// <param name="sourceData">Source Data for requesting the report.</param>
        /// <param name="userOptions">User Options for requesting the report.</param>
        public static void AddRequestForPortletOrScreen(DataTable reportRequests, DataRow reportFormat,
            ReportSourceData sourceData, UserReportOptions userOptions)
        {
            // The report description and date come from the format and the user's options, not
            // from the caller.
            object reportDefinitionKey = reportFormat["report_definition_KEY"];
            string reportDescription = ReportUtility.GetTranslatedDescription(reportFormat);
            reportDescription = userOptions.GetActualReportDescription(reportDescription);
            DateTime reportDate = userOptions.GetActualReportDate(FirmSettings.Instance);

            AddRequest(reportRequests, reportDefinitionKey,
                reportDescription, reportDate, sourceData, userOptions);
        }

        #region Utility methods

        public static UserReportOptions CreateUserReportOptions(DataRow reportFormat,
            DateTime fromDate, DateTime toDate)
        {
            CustomReportLayout customLayout = CustomReportLayout.Deserialize(reportFormat);
            return CreateUserReportOptions(customLayout, fromDate, toDate);
        }

        /// <summary>
        /// Creates the a user report options based on custom layout and the pertinent 
        /// report variables.
        /// </summary>
        /// <param name="customLayout">Custom Report layout.</param>
        /// <param name="fromDate">Start date of the detail line range.</param>
        /// <param name="toDate">Report date and end date of the detail line range.</param>
        /// <returns>A user report options based on custom layout and the pertinent report variables.</returns>
        public static UserReportOptions CreateUserReportOptions(CustomReportLayout customLayout,
            DateTime fromDate, DateTime toDate)
        {
            // The toDate is both the report date and the end of the first detail line.
            UserReportOptions userOptions = customLayout.BuildUserOptionsWithDefaultGroups();
            userOptions.ReportDateOption = ReportDateOption.Custom;
            userOptions.ReportDate = toDate;
            var options = customLayout.Options;
            // The billing worksheet builds its own default date ranges and ignores fromDate and
            // toDate.
            if (customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
            {
                userOptions.BuildBillingWorksheetDefaultDateRanges(FirmSettings.Instance);
            }
            else
            {
                // Detail lines are set only up to the layout's DetailLineCount. The second line is
                // derived from the first, so the first must be set before it.
                if (options.DetailLineCount >= 1)
                {
                    userOptions.DetailLine1 = new DetailLineOption(DetailDateRange.Period, fromDate, toDate);
                    userOptions.DetailLine1.DateRangeBasedOn = options.DefaultDateRangeBasedOn;
                }
                if (options.DetailLineCount >= 2)
                {
                    userOptions.DefaultDetailLine2FromDetailLine1(FirmSettings.Instance);
                    userOptions.DetailLine2.DateRangeBasedOn = options.DefaultDateRangeBasedOn;
                }
            }

            // The layout's option defaults are applied last, over the dates set above.
            return options.DefaultUserReportOptions(userOptions);
        }

        /// <summary>
        /// Creates the a user report options based on custom layout and the pertinent 
        /// report variables.
        /// </summary>
        /// <param name="customLayout">Custom Report layout.</param>
        /// <param name="reportDate">Report date.</param>
        /// <returns>A user report options based on custom layout and the pertinent report variables.</returns>
        private static UserReportOptions CreateUserReportOptions(CustomReportLayout customLayout,
            DateTime reportDate)
        {
            // Invoice and statement options use the predefined groups, grouped by the layout's
            // DetailBy, with the sort cleared before any invoice-specific sort is set.
            UserReportOptions userOptions = customLayout.BuildUserOptionsWithPredefinedGroups(false);
            userOptions.ReportDateOption = ReportDateOption.Custom;
            userOptions.ReportDate = reportDate;
            userOptions.DetailGroup.GroupBy = customLayout.Options.DetailBy;
            userOptions.DetailGroup.SortOn = string.Empty;
            if (customLayout.ReportType == ReportType.Invoice)
            {
                // In a legacy compose sort, sorting by billing decision key is replaced with
                // sorting by the sheet entry date, formatted as yyyy.MM.dd so that text order
                // matches date order. The rest of the stored sort is kept.
                if (ComposeDescriptionVariable.IsLegacyComposeSort(customLayout.SourceData.AdditionalSorts))
                {
                    userOptions.DetailGroup.SortOn = customLayout.SourceData.AdditionalSorts.Replace(
                        "[Compose Sort(\"[Key(Billing Decision)]\"",
                        "[Compose Sort(\"[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]\"");
                }
                else
                {
                    // Without a legacy sort, invoice details sort only by the sheet entry date in
                    // the same sortable format.
                    userOptions.DetailGroup.SortOn = 
                        "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
                }
            }
            return userOptions;
        }

        /// <summary>
        /// Builds a report information dataset from the given report definition.
        /// </summary>
        /// <param name="reportDefinition">Report Definition to build.</param>
        /// <returns>A report information dataset from the given report definition.</returns>
        public static DataSet BuildReportInformation(DataRow reportDefinition)
        {
            // The new data set holds the report definition and report request schemas. The given
            // row is copied into it with ImportRow, so the source table is not changed.
            DataSet reportInformation = InvariantCulture.NewDataSet(null);
            ReportDefinitionEntity.Instance.FillSchema(reportInformation, false);
            ReportRequestEntity.Instance.FillSchema(reportInformation, false);
            DataTable reportDefinitions = reportInformation.Tables[ReportDefinitionEntity._TableName];
            reportDefinitions.ImportRow(reportDefinition);
            return reportInformation;
        }

        /// <summary>
        /// Any missing piece is reported as an ArgumentNullException that names the parameter and
        /// includes the request description in its message.
        /// </summary>
        private static void ValidateRequestParameter(object parameter, string paramName, string requestDesc)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(paramName, StringFormatter.Format(
                    ReportStrings.ErrorFormat_ReportRequestCouldNotBeGenerated, requestDesc));
            }
        }

        private static DataRow GetReportDefinition(ReportGUIPresenter reportPresenter, int reportKey)
        {
            // The layout must be loaded before the definition row can be looked up by key.
            reportPresenter.LoadLayout(reportKey);
            return reportPresenter.GetReportDefinitionRowByKey(reportKey);
        }

        /// <summary>
        /// Displays the report as seen in Report Viewer
        /// </summary>
        /// <param name="parentControl">Parent Control.</param>
        /// <param name="isForDrillDown">True if the request is for Drill Down,
        /// false for a standard Report View.</param>
        /// <param name="reportInformation">ReportInformation to display.</param>
        /// <param name="updateData">The data to update in the display.</param>
        /// <param name="updateDataExceptionHandler">The event to occur if update data is in conflict.</param>
        private static void DisplayReportPreviewer([NotNull] Control parentControl, 
            bool isForDrillDown, [NotNull] DataSet reportInformation, DataSet updateData, 
            EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler)
        {
            if (parentControl == null)
            {
                throw new ArgumentNullException("parentControl");
            }

            // Update data cannot be passed without a handler for conflicts that arise while
            // updating.
            if (updateData != null && updateDataExceptionHandler == null)
            {
                throw new ArgumentNullException("updateDataExceptionHandler");
            }

            // A missing data set or an empty request table throws here before any screen is
            // opened.
            ValidateReportRequests(reportInformation);

            ReportViewerLinkInfo linkInfo = new ReportViewerLinkInfo(parentControl,
                reportInformation, updateData, updateDataExceptionHandler);

            // The parent itself is used when it is a screen container; otherwise its container is
            // looked up.
            ScreenContainerPanel myScreenContainer = (parentControl as ScreenContainerPanel);
            myScreenContainer = (myScreenContainer != null) ?
                myScreenContainer : ScreenContainerPanel.GetMyScreenContainer(parentControl);
            Type screenType = isForDrillDown ? typeof(ReportViewerScreenForDrillDown) : typeof(ReportViewerScreen);
            myScreenContainer.DoLink(screenType, linkInfo);
        }

        /// <summary>
        /// Adds the request built from the report format, source data, and user options.
        /// </summary>
        /// <param name="reportRequests">Report request table to add the request.</param>
        /// <param name="reportDefinitionKey">Report Definition Key to be used
        /// to locate the report format for this request.</param>
        /// <param name="sourceData">Source Data for requesting the report.</param>
        /// <param name="userOptions">User Options for requesting the report.</param>
        private static void AddRequest(DataTable reportRequests, object reportDefinitionKey,
            string reportDescription, DateTime reportDate, ReportSourceData sourceData,
            UserReportOptions userOptions)
        {
            AddRequest(reportRequests, reportDefinitionKey, reportDescription,
                reportDate, sourceData, userOptions, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
        }

        private static void AddRequest(DataTable reportRequests, 
            object reportDefinitionKey, string reportDescription, DateTime reportDate, 
            ReportSourceData sourceData, UserReportOptions userOptions,
            object contactKey, object clientKey, object invoiceKey, object invoiceComposedData)
        {
            DataRow defaultReportRequest = reportRequests.NewRow();
            defaultReportRequest[ReportRequestEntity.ReportDefinitionKeyColumnDescriptor.ColumnName] = reportDefinitionKey;
            defaultReportRequest[ReportRequestEntity.ReportDateColumnDescriptor.ColumnName] = reportDate;
            defaultReportRequest[ReportRequestEntity.ReportTitleColumnDescriptor.ColumnName] =
                CurrentCulture.GetReportTitle(reportDescription, reportDate);
            // Null source data is stored as an empty string rather than DBNull.
            defaultReportRequest[ReportRequestEntity.SourceDataColumnDescriptor.ColumnName] =
                sourceData == null ? string.Empty : ReportSourceData.Serialize(sourceData);
            defaultReportRequest[ReportRequestEntity.UserOptionsColumnDescriptor.ColumnName] =
                UserReportOptions.Serialize(userOptions);
            defaultReportRequest[ReportRequestEntity.ContactKeyColumnDescriptor.ColumnName] = contactKey;
            defaultReportRequest[ReportRequestEntity.ClientKeyColumnDescriptor.ColumnName] = clientKey;
            defaultReportRequest[ReportRequestEntity.InvoiceKeyColumnDescriptor.ColumnName] = invoiceKey;
            defaultReportRequest[ReportRequestEntity.InvoiceComposedDataColumnDescriptor.ColumnName] =
                invoiceComposedData;

            // The row is added only after every column is set, so an exception while serializing
            // leaves the table unchanged.
            reportRequests.Rows.Add(defaultReportRequest);
        }

        #endregion
    }
}
