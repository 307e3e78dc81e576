/*
 * Turns the rows selected on the billing screen into a key filter and opens the billing worksheet
 * report preview limited to those keys. Preview builds the filter first and stores it, with the
 * print journal manager, in fields; the previewer then calls AddReportRequest back, which reads
 * both fields to add the request. The filter's field depends on the user's billing method: client
 * keys, engagement keys, or project keys plus clients that have rows without a project.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using BillingMethod = TelveTro.PracticeSchema.Enumerations.BillingMethod;

namespace TelveTro.Practice.Billing.Selection
{
    public class BillingWorksheetPreviewer
    {
        //need as a field since method invokes event in 3rd party code
        private PrintJournalManager _printJournalManager;    
        /// <summary>
        /// Built by Preview before the previewer opens and read later by the AddReportRequest
        /// callback, so it must be set before the previewer is shown.
        /// </summary>
        private ReportSourceData _sourceData;

        public void Preview(Control parent, IEnumerable<DataRow> selections, PrintJournalManager printJournalManager)
        {
            _printJournalManager = printJournalManager;

            // A null result means there is nothing to show, so the user gets a message and no
            // previewer opens.
            _sourceData = BuildSelectedFilter(selections);

            if (_sourceData == null)
            {
                MessageBox.Show(BillingStrings.BillingWorksheetPreviewer_NoItemsSelectedOrNoOpenWIPPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
                return;
            }

            ReportRequestBuilder.DisplayReportPreviewerForScreen(parent, 
                ReportDefinition.BillingWorksheetGuid, printJournalManager.SelectedReportKey, AddReportRequest);
        }

        /// <summary>
        /// Callback handed to the previewer; report options use DateTime.MinValue as the start date
        /// and the default invoice date.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            var reportOptions = _printJournalManager.GetReportOptions(DateTime.MinValue, InvoiceModel.InvoiceDateDefault);
            _printJournalManager.AddReportRequest(reportFormat, reportRequests, _sourceData, reportOptions);
        }

        /// <summary>
        /// Returns null when the billing method is not client, engagement or project, or when no
        /// keys were collected.
        /// </summary>
        private static ReportSourceData BuildSelectedFilter(IEnumerable<DataRow> selections)
        {
            BillingMethod billingMethod = UserPreferences.Instance.BillingBillingMethod;

            bool client = billingMethod == BillingMethod.Client;
            bool engagement = billingMethod == BillingMethod.Engagement;
            bool project = billingMethod == BillingMethod.Project;

            if (!client && !engagement && !project)
                return null;

            // Both builders hold keys as "key, " pieces, so a finished list always ends with a
            // trailing ", " that is trimmed before use.
            StringBuilder clientKeyList = new StringBuilder();
            StringBuilder nullProjectKeyClientKeyList = new StringBuilder();
            
            // Passed only to CreateInvoiceInfos and not read again here.
            Dictionary<string, bool> firstCommentClientRequired = new Dictionary<string, bool>();

            IEnumerable<InvoiceInfo> invoiceInfos = SelectionService.CreateInvoiceInfos(ServiceManager.CurrentDataService, selections, billingMethod, RowValidationMethod.AutomaticBill, firstCommentClientRequired);
            foreach (InvoiceInfo invoiceInfo in invoiceInfos)
            {
                foreach (ClientBillingInfo clientBillingInfo in invoiceInfo.ClientBillingInfos)
                {
                    if (client)
                    {
                        clientKeyList.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}, ", clientBillingInfo.ClientKey);
                    }
                    else if (engagement)
                    {
                        foreach (int engagementKey in clientBillingInfo.EngagementKeys)
                            clientKeyList.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}, ", engagementKey);
                    }
                    else
                    {
                        // In project mode, clients whose rows have no project key are collected
                        // separately so those rows can still be matched by client.
                        if (clientBillingInfo.NullProjectKeyExists)
                            nullProjectKeyClientKeyList.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                                                                     "{0}, ", clientBillingInfo.ClientKey);

                        foreach (int projectKey in clientBillingInfo.ProjectKeys)
                            clientKeyList.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}, ", projectKey);
                    }
                }
            }

            //lists end with ", " so less than 2 means nothing to report on
            bool hasKeys = clientKeyList.Length >= 2;
            bool hasNullProjectClientKeys = nullProjectKeyClientKeyList.Length >= 2;

            if (!hasKeys && !hasNullProjectClientKeys)
                return null;

            ReportSourceData sourceData = new ReportSourceData();

            // Example: client mode with client keys 5 and 9 builds "5, 9, ", which is trimmed to
            // "5, 9" and filtered on the client key field.
            if (client & hasKeys)
                AddFilterForKeys(sourceData, "Key(Billing Worksheet client(Billing Worksheet))", clientKeyList);
            else if (engagement & hasKeys)
                AddFilterForKeys(sourceData, "Key(Billing Worksheet engagement(Billing Worksheet))", clientKeyList);
            else if (project)
            {                
                // With both lists, the additional OR source data matches rows whose project key is
                // in the project list, or whose project key is null and whose client key is in the
                // null-project client list.
                if (hasKeys & hasNullProjectClientKeys)
                {
                    // Trimmed here directly because this list is formatted into an IN clause
                    // rather than passed through the AddFilterForKeys helper.
                    nullProjectKeyClientKeyList.Length -= 2; //remove ", "
                    SourceDataFilter andClientEqualsFilter = new SourceDataFilter("Key(Billing Worksheet client(Billing Worksheet))",
                        "IN", String.Format(System.Globalization.CultureInfo.InvariantCulture, "({0})", nullProjectKeyClientKeyList));
                    sourceData.CreateAdditionalSourceDataWithUseOr();
                    AddFilterForKeys(sourceData.AdditionalSourceData, "Key(Billing Worksheet project(Billing Worksheet))", clientKeyList);
                    sourceData.AdditionalSourceData.AddFilterForNull("Key(Billing Worksheet project(Billing Worksheet))", true);
                    // Index 1 is expected to be the null-project filter added just after the keys
                    // filter, so the client condition is attached to that null check.
                    sourceData.AdditionalSourceData.SourceDataFilters[1].AdditionalFilter = andClientEqualsFilter;
                }
                else if (hasNullProjectClientKeys) 
                {                    
                    // Only null-project clients exist, so the filter is project key null combined
                    // with client key in that list.
                    sourceData.AddFilterForNull("Key(Billing Worksheet project(Billing Worksheet))", true);
                    AddFilterForKeys(sourceData, "Key(Billing Worksheet client(Billing Worksheet))", nullProjectKeyClientKeyList);
                }
                else 
                {
                    // Only project keys exist, so a single project key filter is enough.
                    AddFilterForKeys(sourceData, "Key(Billing Worksheet project(Billing Worksheet))", clientKeyList);    
                }                
            }
            else
            {
                throw new InvalidOperationException("unhandled filter");
            }
            return sourceData;
        }

        /// <summary>
        /// Trims the trailing ", " in place, so each builder must pass through this helper only
        /// once or it would lose real characters.
        /// </summary>
        private static void AddFilterForKeys(ReportSourceData sourceData, string fieldName, StringBuilder itemKeys)
        {
            itemKeys.Length -= 2; //remove ", "
            sourceData.AddFilterForKeys(fieldName, itemKeys);
        }
    }
}
