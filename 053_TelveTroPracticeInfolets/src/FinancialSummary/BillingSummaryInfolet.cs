/*
 * Fetches one row of billing totals for the firm's current period and shows each figure in a table
 * of caption and amount labels. RefreshData chooses the scope: the selected client (optionally
 * with its family) in a client dashboard, or the firm filter in a firm dashboard. The work runs
 * through an AsyncOperationLimiter built in OnInitialized, so OnInitialized must run before
 * RefreshData. The limiter's Completed, Failed and Cancelled handlers hide the throbber and show
 * or hide the labels. A header click opens the billing analysis report, and AddReportRequest
 * applies the same client or firm scope to it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Services;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    [Portlet]
    public partial class BillingSummaryInfolet : ClientPortletBase
    {
        /// <summary>
        /// Created in OnInitialized; Dispose in the designer file unhooks its three events and
        /// disposes it.
        /// </summary>
        private AsyncOperationLimiter _limiter;
        private BillingSummaryAsyncOperation _asyncOperation;
        /// <summary>
        /// Holds the seven caption labels and the seven amount labels so SetLabelVisibility can
        /// show or hide them as one unit. It stays null until OnInitialized runs.
        /// </summary>
        private Control[] _amountAndLabelControls;

        public BillingSummaryInfolet()
        {
            InitializeComponent();
        }

        public static string PortletName
        {
            get
            {
                return Strings.BillingSummaryInfolet_PortletName;
            }
        }

        public static bool IsAvailable
        {
            get
            {
                // works in either firm or client dashboard
                return true;
            }
        }

        /// <summary>
        /// Maps the "Client" and "Firm" dashboard contexts to the privilege each one needs. A new
        /// Hashtable is built on every read.
        /// </summary>
        public static System.Collections.Hashtable ContextPrivileges
        {
            get
            {
                System.Collections.Hashtable privileges = new System.Collections.Hashtable();
                privileges["Client"] = Privileges.CSP_View_ClientDash_BillSumm;
                privileges["Firm"] = Privileges.CSP_View_FirmDash_BillSumm;
                return privileges;
            }
        }

        #region Base Class Overrides

        /// <summary>
        /// Re-run by RefreshData on every refresh. The two tax captions come from the glossary's
        /// plural terms rather than from fixed resource strings.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GlossaryTerms terms = GlossaryTerms.Instance;

            _billedLabel.Text = Strings.BillingSummaryInfolet_Billed;
            _progressBilledLabel.Text = Strings.BillingSummaryInfolet_Progress_Billed;
            _surchargesLabel.Text = Strings.BillingSummaryInfolet_Surcharges;
            _salesTaxesLabel.Text = terms.GetGlossaryTerm(CustomTerm.SalesTax).Plural;
            _discountsLabel.Text = Strings.BillingSummaryInfolet_Discounts;
            _serviceTaxesLabel.Text = terms.GetGlossaryTerm(CustomTerm.ServiceTax).Plural;
            _totalInvoicedLabel.Text = Strings.BillingSummaryInfolet_Total_Invoiced;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            _amountAndLabelControls = new Control[] {
                    _billedLabel, _progressBilledLabel, _surchargesLabel, _salesTaxesLabel
                    , _discountsLabel, _serviceTaxesLabel, _totalInvoicedLabel
                    , _billedAmountLabel, _totalInvoicedAmountLabel, _serviceTaxesAmountLabel
                    , _salesTaxesAmountLabel, _discountsAmountLabel, _surchargesAmountLabel
                    , _progressBilledAmountLabel
            };

            // The operation receives this control, and the limiter wraps that operation. The three
            // handlers subscribed here are the ones Dispose removes.
            _asyncOperation = new BillingSummaryAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_asyncOperation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;
        }

        /// <summary>
        /// The labels are hidden rather than cleared, so any figures from an earlier load stay in
        /// their Text but are not shown.
        /// </summary>
        void _limiter_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Logger.Warning(e.Exception);
            this.ThrobberVisible = false;
            SetLabelVisibility(false);
        }

        void _limiter_Completed(object sender, EventArgs e)
        {
            // Figures are written only when the result has this table with exactly one row. Billed
            // and total invoiced carry the currency symbol, while the rows in between are
            // formatted without it.
            if (_asyncOperation.Results.Tables.Contains("Billing_Summary_Portlet")) {
                if (_asyncOperation.Results.Tables["Billing_Summary_Portlet"].Rows.Count == 1) {
                    DataRow row = _asyncOperation.Results.Tables["Billing_Summary_Portlet"].Rows[0];

                    _billedAmountLabel.Text = Formatter.FormatCurrency((decimal)row[BillingSummaryPortletEntity.BilledColumnDescriptor]);
                    _progressBilledAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol((decimal)row[BillingSummaryPortletEntity.ProgressBilledColumnDescriptor]);
                    _surchargesAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol((decimal)row[BillingSummaryPortletEntity.SurchargeColumnDescriptor]);
                    _discountsAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol((decimal)row[BillingSummaryPortletEntity.DiscountColumnDescriptor]);
                    _salesTaxesAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol((decimal)row[BillingSummaryPortletEntity.SalesTaxColumnDescriptor]);
                    _serviceTaxesAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol((decimal)row[BillingSummaryPortletEntity.ServiceTaxColumnDescriptor]);
                    _totalInvoicedAmountLabel.Text = Formatter.FormatCurrency((decimal)row[BillingSummaryPortletEntity.TotalInvoicedColumnDescriptor]);
                }
            }

            // The labels are made visible even when no row matched. In that case they still show
            // whatever text they held before.
            this.ThrobberVisible = false;
            SetLabelVisibility(true);
        }

        void _limiter_Cancelled(object sender, EventArgs e)
        {
            this.ThrobberVisible = false;
            SetLabelVisibility(false);
        }

        private void SetLabelVisibility(bool visible)
        {
            Array.ForEach(_amountAndLabelControls, c => c.Visible = visible);
        }

        /// <summary>
        /// Each refresh hides the labels and shows the throbber before starting the limiter. Every
        /// call passes the firm period's begin date and its end date plus one day.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();
            PerformTranslation();

            int clientKey = this.ClientKey;
            bool includeClientFamilyData = this.IncludeClientFamilyData;
            var settings = FirmSettings.Instance;

            // In a client dashboard nothing is started when no client is selected, so the labels
            // keep their current state and no throbber appears.
            if (null != ClientDashboard)
            {
                if (IsClientSelected)
                {
                    SetLabelVisibility(false);
                    this.ThrobberVisible = true;
                    _asyncOperation.SetValues(settings.PeriodBeginDate, settings.PeriodEndDate.AddDays(1), clientKey, includeClientFamilyData);
                    _limiter.Start();
                }
            }
            else
            {
                // When Dashboard is neither a client dashboard nor a FirmDashboardScreen, no query
                // runs.
                var firmDash = this.Dashboard as FirmDashboardScreen;
                if (firmDash != null)
                {
                    SetLabelVisibility(false);
                    this.ThrobberVisible = true;

                    // A FilterId of 0 is sent as a null filter dataset and key 0, which means no
                    // firm filter. Any other id passes the dashboard's filter configuration
                    // through.
                    if (firmDash.FilterId == 0)
                    {
                        _asyncOperation.SetValues(settings.PeriodBeginDate, settings.PeriodEndDate.AddDays(1), null, 0);
                    }
                    else
                    {
                        _asyncOperation.SetValues(settings.PeriodBeginDate, settings.PeriodEndDate.AddDays(1), firmDash.FilterConfigurationDataSet, firmDash.FilterId);
                    }
                    _limiter.Start();
                }
            }
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            // Opens the report previewer. AddReportRequest is the callback that fills in the
            // report requests for the chosen format.
            ReportRequestBuilder.DisplayReportPreviewerForPortlet(this, ReportDefinition.BillingAnalysisGuid
                , AddReportRequest);
        }

        /// <summary>
        /// A ClientKey of -1 means no client is in scope. For example, with ClientKey 42 and family
        /// data included, rows are grouped by the ledger entry client and filtered on that key.
        /// Without family data the filter uses the sheet entry client.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            UserReportOptions options = ReportRequestBuilder.CreateUserReportOptions
                (reportFormat, FirmSettings.Instance.PeriodBeginDate,
                FirmSettings.Instance.PeriodEndDate);

            // The report's date range comes from the firm period settings, while its report date
            // is always today.
            options.ReportDate = DateTime.Today;
            ReportSourceData data = new ReportSourceData();

            if (-1 != ClientKey)
            {
                if (IncludeClientFamilyData)
                {
                    // Only the first report group is changed, so the report format must define at
                    // least one group.
                    options.ReportGroups[0].GroupBy =
                        "Ledger Entry client(Billing Decision ledger entry(Billing Decision))";
                    options.ReportGroups[0].SortOn =
                        StringFormatter.Format
                        ("[ID({0})]",
                        "Ledger Entry client(Billing Decision ledger entry(Billing Decision))");
                }

                // When a client is in scope, details are always grouped and sorted by the sheet
                // entry client, whether or not family data is included.
                options.DetailGroup.GroupBy = "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))";
                options.DetailGroup.SortOn =
                        StringFormatter.Format
                        ("[ID({0})]",
                        "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))");

                data.AddFilterForKey(StringFormatter.Format
                    ("Key({0})", (IncludeClientFamilyData ?
                    "Ledger Entry client(Billing Decision ledger entry(Billing Decision))" :
                    "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))")), ClientKey);
            }
            else
            {
                // Without a client, the firm dashboard's filter is applied to the sheet entry
                // client key. If Dashboard is not a firm dashboard, the report runs with no
                // filter.
                FirmDashboardScreen firmDash = this.Dashboard as FirmDashboardScreen;
                if (firmDash != null)
                {
                    Utilities.ApplyFirmFilterToReport(data, ServiceManager.CurrentDataService,
                        firmDash.FilterConfigurationDataSet, firmDash.FilterId,
                        StringFormatter.Format("Key({0})", "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))"));
                }
            }

            // Adds a request even when no filter was applied, so the report then covers every
            // client in the period.
            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, data, options);
        }

        #endregion
        /// <summary>
        /// when the table layout panel's size changes (and since we're autosizing, that means content changed)
        /// we update the auto scroll min size accordingly.
        /// </summary>
        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            // Because the designer makes the table grow and shrink with its content, copying its
            // size here makes scrollbars appear whenever the portlet is smaller than the table.
            this.AutoScrollMinSize = this._tableLayoutPanel.Size;
        }
    }
}
