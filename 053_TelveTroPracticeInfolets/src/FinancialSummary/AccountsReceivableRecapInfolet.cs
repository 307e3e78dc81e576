/*
 * Displays an accounts receivable recap for the firm's current period: beginning balance,
 * invoices, receipts, adjustments, service charges and ending balance. RefreshData hides the
 * figures and shows a throbber. It then loads the async operation with either the selected client
 * or the firm dashboard's filter and starts the limiter. The limiter's Completed, Failed and
 * Cancelled handlers either fill and show the labels or leave them hidden. OnInitialized must run
 * before RefreshData, because it creates the label array, the operation and the limiter. Clicking
 * the header opens a report preview filtered the same way as the recap.
 */
namespace TelveTro.Practice.Infolets.FinancialSummary
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Dashboard;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Log;
    using TelveTro.Common.Security;
    using TelveTro.Common.Settings;
    using TelveTro.Practice.Presentation.View;
    using TelveTro.Practice.Reports;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Reports.Variables.Data;
    using TelveTro.PracticeSchema.Settings;
    using TelveTro.PracticeSchema.TableModules;
    using JetBrains.Annotations;
    using Microsoft.Practices.CompositeUI.Utility;

    [Portlet]
    public class AccountsReceivableRecapInfolet
        : ClientPortletBase
        , ITranslator
    {
        private System.ComponentModel.Container components = null;
        private TelveTro.Common.Controls.CaptionLabel _beginningBalanceLabel;
        private TelveTro.Common.Controls.CaptionLabel _invoicesLabel;
        private TelveTro.Common.Controls.CaptionLabel _receiptsLabel;
        private TelveTro.Common.Controls.CaptionLabel _arAdjustmentsLabel;
        private Label _beginningBalanceAmountLabel;
        private Label _invoicesAmountLabel;
        private Label _receiptsAmountLabel;
        private Label _arAdjustmentsAmountLabel;
        private TelveTro.Common.Controls.CaptionLabel _serviceChargesLabel;
        private TelveTro.Common.Controls.CaptionLabel _endingBalanceLabel;
        private Label _serviceChargesAmountLabel;
        private Label _endingBalanceAmountLabel;
        private TableLayoutPanel _tableLayoutPanel;
        private Panel panel2;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private GroupBox _sumUnderlineGroupBox;

        /// <summary>
        /// Holds the inputs set by RefreshData and the results that _limiter_Completed reads. It is
        /// created once, in OnInitialized.
        /// </summary>
        private AccountsReceivableRecapAsyncOperation _asyncOperation;
        /// <summary>
        /// Wraps _asyncOperation. Its three events are subscribed in OnInitialized and unsubscribed
        /// in Dispose.
        /// </summary>
        private AsyncOperationLimiter _limiter;
        /// <summary>
        /// All six caption labels and all six amount labels, shown or hidden together. The
        /// underline group boxes are not in this array, so they stay visible while data loads.
        /// </summary>
        private Control[] _allLabels;

        /// <summary>
        /// Detaches the limiter handlers before disposing the limiter, so it no longer calls back
        /// into this control. Nulling the field makes a second Dispose skip this block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (_limiter != null)
                {
                    _limiter.Cancelled -= _limiter_Cancelled;
                    _limiter.Completed -= _limiter_Completed;
                    _limiter.Failed -= _limiter_Failed;
                    _limiter.Dispose();
                    _limiter = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column 0 is a 20px indent. The beginning and ending balance captions span columns 0 and
        /// 1, so the four movement captions in column 1 appear indented under them. Amounts sit
        /// right-aligned in column 2. Auto-sized row 5 holds the single underline above the ending
        /// balance. Row 7 holds panel2, whose two 2px group boxes stack into a double underline.
        /// Row 8 takes the remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            this._beginningBalanceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoicesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._receiptsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._arAdjustmentsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._serviceChargesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._endingBalanceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._beginningBalanceAmountLabel = new System.Windows.Forms.Label();
            this._invoicesAmountLabel = new System.Windows.Forms.Label();
            this._receiptsAmountLabel = new System.Windows.Forms.Label();
            this._arAdjustmentsAmountLabel = new System.Windows.Forms.Label();
            this._serviceChargesAmountLabel = new System.Windows.Forms.Label();
            this._endingBalanceAmountLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel = new TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._sumUnderlineGroupBox = new System.Windows.Forms.GroupBox();

            this._tableLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            //
            // _beginningBalanceLabel
            //
            this._beginningBalanceLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(_beginningBalanceLabel, 2);
            this._beginningBalanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._beginningBalanceLabel.Location = new System.Drawing.Point(3, 0);
            this._beginningBalanceLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._beginningBalanceLabel.Name = "_beginningBalanceLabel";
            this._beginningBalanceLabel.Size = new System.Drawing.Size(132, 25);
            this._beginningBalanceLabel.TabIndex = 18;
            //
            // _invoicesLabel
            //
            this._invoicesLabel.AutoSize = true;
            this._invoicesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoicesLabel.Location = new System.Drawing.Point(23, 25);
            this._invoicesLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._invoicesLabel.Name = "_invoicesLabel";
            this._invoicesLabel.Size = new System.Drawing.Size(112, 25);
            this._invoicesLabel.TabIndex = 19;
            //
            // _receiptsLabel
            //
            this._receiptsLabel.AutoSize = true;
            this._receiptsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptsLabel.Location = new System.Drawing.Point(23, 50);
            this._receiptsLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._receiptsLabel.Name = "_receiptsLabel";
            this._receiptsLabel.Size = new System.Drawing.Size(112, 25);
            this._receiptsLabel.TabIndex = 20;
            //
            // _arAdjustmentsLabel
            //
            this._arAdjustmentsLabel.AutoSize = true;
            this._arAdjustmentsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arAdjustmentsLabel.Location = new System.Drawing.Point(23, 75);
            this._arAdjustmentsLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._arAdjustmentsLabel.Name = "_arAdjustmentsLabel";
            this._arAdjustmentsLabel.Size = new System.Drawing.Size(112, 25);
            this._arAdjustmentsLabel.TabIndex = 21;
            //
            // _serviceChargesLabel
            //
            this._serviceChargesLabel.AutoSize = true;
            this._serviceChargesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargesLabel.Location = new System.Drawing.Point(23, 100);
            this._serviceChargesLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._serviceChargesLabel.Name = "_serviceChargesLabel";
            this._serviceChargesLabel.Size = new System.Drawing.Size(112, 25);
            this._serviceChargesLabel.TabIndex = 22;
            //
            // _endingBalanceLabel
            //
            this._endingBalanceLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(_endingBalanceLabel, 2);
            this._endingBalanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endingBalanceLabel.Location = new System.Drawing.Point(3, 133);
            this._endingBalanceLabel.MinimumSize = new System.Drawing.Size(0, 25);
            this._endingBalanceLabel.Name = "_endingBalanceLabel";
            this._endingBalanceLabel.Size = new System.Drawing.Size(132, 25);
            this._endingBalanceLabel.TabIndex = 23;
            //
            // _beginningBalanceAmountLabel
            //
            this._beginningBalanceAmountLabel.AutoSize = true;
            this._beginningBalanceAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._beginningBalanceAmountLabel.Location = new System.Drawing.Point(141, 0);
            this._beginningBalanceAmountLabel.Name = "_beginningBalanceAmountLabel";
            this._beginningBalanceAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._beginningBalanceAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._beginningBalanceAmountLabel.TabIndex = 24;
            this._beginningBalanceAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _invoicesAmountLabel
            //
            this._invoicesAmountLabel.AutoSize = true;
            this._invoicesAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoicesAmountLabel.Location = new System.Drawing.Point(141, 25);
            this._invoicesAmountLabel.Name = "_invoicesAmountLabel";
            this._invoicesAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._invoicesAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._invoicesAmountLabel.TabIndex = 25;
            this._invoicesAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _receiptsAmountLabel
            //
            this._receiptsAmountLabel.AutoSize = true;
            this._receiptsAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptsAmountLabel.Location = new System.Drawing.Point(141, 50);
            this._receiptsAmountLabel.Name = "_receiptsAmountLabel";
            this._receiptsAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._receiptsAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._receiptsAmountLabel.TabIndex = 26;
            this._receiptsAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _arAdjustmentsAmountLabel
            //
            this._arAdjustmentsAmountLabel.AutoSize = true;
            this._arAdjustmentsAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arAdjustmentsAmountLabel.Location = new System.Drawing.Point(141, 75);
            this._arAdjustmentsAmountLabel.Name = "_arAdjustmentsAmountLabel";
            this._arAdjustmentsAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._arAdjustmentsAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._arAdjustmentsAmountLabel.TabIndex = 27;
            this._arAdjustmentsAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _serviceChargesAmountLabel
            //
            this._serviceChargesAmountLabel.AutoSize = true;
            this._serviceChargesAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargesAmountLabel.Location = new System.Drawing.Point(141, 100);
            this._serviceChargesAmountLabel.Name = "_serviceChargesAmountLabel";
            this._serviceChargesAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._serviceChargesAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._serviceChargesAmountLabel.TabIndex = 28;
            this._serviceChargesAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _endingBalanceAmountLabel
            //
            this._endingBalanceAmountLabel.AutoSize = true;
            this._endingBalanceAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endingBalanceAmountLabel.Location = new System.Drawing.Point(141, 133);
            this._endingBalanceAmountLabel.Name = "_endingBalanceAmountLabel";
            this._endingBalanceAmountLabel.MinimumSize = new System.Drawing.Size(88, 0);
            this._endingBalanceAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._endingBalanceAmountLabel.TabIndex = 29;
            this._endingBalanceAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // _tableLayoutPanel
            //
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.ColumnCount = 5;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this._tableLayoutPanel.Controls.Add(this._endingBalanceAmountLabel, 2, 6);
            this._tableLayoutPanel.Controls.Add(this._arAdjustmentsLabel, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._serviceChargesAmountLabel, 2, 4);
            this._tableLayoutPanel.Controls.Add(this._invoicesLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._arAdjustmentsAmountLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._invoicesAmountLabel, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._beginningBalanceAmountLabel, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._receiptsLabel, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._serviceChargesLabel, 1, 4);
            this._tableLayoutPanel.Controls.Add(this._receiptsAmountLabel, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._beginningBalanceLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._endingBalanceLabel, 0, 6);
            this._tableLayoutPanel.Controls.Add(this.panel2, 2, 7);
            this._tableLayoutPanel.Controls.Add(this._sumUnderlineGroupBox, 2, 5);
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 9;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(239, 183);
            this._tableLayoutPanel.TabIndex = 38;
            this._tableLayoutPanel.Resize += new System.EventHandler(this._tableLayoutPanel_Resize);
            //
            // panel2
            //
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(138, 161);
            this.panel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(97, 19);
            this.panel2.TabIndex = 31;
            //
            // groupBox3
            //
            this.groupBox3.Location = new System.Drawing.Point(3, 8);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 2);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            //
            // groupBox2
            //
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 2);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            //
            // _sumUnderlineGroupBox
            //
            this._sumUnderlineGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sumUnderlineGroupBox.Location = new System.Drawing.Point(141, 125);
            this._sumUnderlineGroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._sumUnderlineGroupBox.Name = "_sumUnderlineGroupBox";
            this._sumUnderlineGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this._sumUnderlineGroupBox.Size = new System.Drawing.Size(94, 8);
            this._sumUnderlineGroupBox.TabIndex = 39;
            this._sumUnderlineGroupBox.TabStop = false;
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;            
            //
            // AccountsReceivableRecapInfolet
            //
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "AccountsReceivableRecapInfolet";
            this.Size = new System.Drawing.Size(309, 256);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Builds only the controls. The data operation and limiter are created later, in
        /// OnInitialized.
        /// </summary>
        public AccountsReceivableRecapInfolet()
        {
            this.InitializeComponent();
        }

        public static string PortletName
        {
            get
            {
                return Strings.AccountsReceivableRecapInfolet_PortletName;
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            _allLabels = new Control[]
                        {
                            _arAdjustmentsLabel,
                            _endingBalanceAmountLabel,
                            _serviceChargesAmountLabel,
                            _arAdjustmentsAmountLabel,
                            _receiptsAmountLabel,
                            _invoicesAmountLabel,
                            _beginningBalanceAmountLabel,
                            _endingBalanceLabel,
                            _serviceChargesLabel,
                            _receiptsLabel,
                            _invoicesLabel,
                            _beginningBalanceLabel
                        };
            // PerformTranslation, called from every RefreshData, later replaces this caption with
            // the plural glossary term.
            _serviceChargesLabel.Text = GlossaryTerms.Instance.Translate(_serviceChargesLabel.Text);

            // The operation receives this control. The limiter drives the operation and reports
            // its outcome through the three events wired below.
            _asyncOperation = new AccountsReceivableRecapAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_asyncOperation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;
        }

        private void SetLabelVisibility(bool visible)
        {
            Array.ForEach(_allLabels, c => c.Visible = visible);
        }

        /// <summary>
        /// Logs the exception and keeps the figures hidden, so no stale or partial amounts show
        /// after a failed load.
        /// </summary>
        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Warning(e.Exception);
            this.ThrobberVisible = false;
            this.SetLabelVisibility(false);
        }

        /// <summary>
        /// The culture is read once, so all six amounts use the same format. Opening and closing
        /// balances get a currency symbol, while the four movement lines are shown without one.
        /// </summary>
        private void _limiter_Completed(object sender, EventArgs e)
        {
            var culture = Formatter.CurrentCulture;

            _beginningBalanceAmountLabel.Text = Formatter.FormatCurrency(_asyncOperation.BeginningBalance, culture);
            _invoicesAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(_asyncOperation.Invoices, culture);
            _receiptsAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(_asyncOperation.Receipts, culture);
            _arAdjustmentsAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(_asyncOperation.Adjustments, culture);
            _serviceChargesAmountLabel.Text = Formatter.FormatCurrencyWithoutSymbol(_asyncOperation.ServiceCharges, culture);
            _endingBalanceAmountLabel.Text = Formatter.FormatCurrency(_asyncOperation.EndingBalance, culture);

            this.ThrobberVisible = false;
            this.SetLabelVisibility(true);
        }

        /// <summary>
        /// Behaves like a failure but logs nothing.
        /// </summary>
        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            this.ThrobberVisible = false;
            this.SetLabelVisibility(false);
        }

        /// <summary>
        /// Hides the base static member with new and always reports the infolet as available.
        /// </summary>
        public static new bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds a new table on each read. It maps the dashboard context, Client or Firm, to the
        /// privilege needed to view this recap there.
        /// </summary>
        public static new Hashtable ContextPrivileges
        {
            get
            {
                Hashtable contextPrivileges = new Hashtable();
                contextPrivileges["Client"] = Privileges.CSP_View_ClientDash_ARRecap;
                contextPrivileges["Firm"] = Privileges.CSP_View_FirmDash_ARRecap;
                return contextPrivileges;
            }
        }

        /// <summary>
        /// Translation runs first, so captions are refreshed even when the method returns early
        /// below.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();
            this.PerformTranslation();

            // On a client dashboard with no client key, the method returns before touching labels,
            // leaving the previous display as it was.
            if (ClientKey <= 0 && Dashboard is ClientDashboardScreen)
            {
                return;
            }

            if (ClientDashboard != null)
            {
                // If no client is selected, nothing is loaded and the labels keep their current
                // state.
                if (this.IsClientSelected)
                {
                    this.SetLabelVisibility(false);
                    this.ThrobberVisible = true;

                    // The end date passed is one day after PeriodEndDate. IncludeClientFamilyData
                    // is passed through to the operation.
                    _asyncOperation.SetValues(FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate.AddDays(1), ClientKey, IncludeClientFamilyData);
                    _limiter.Start();
                }
            }
            else
            {
                // Firm dashboards pass their filter dataset and filter id instead of a client key.
                // Any other dashboard type loads nothing.
                FirmDashboardScreen screen = Dashboard as FirmDashboardScreen;
                if (screen != null)
                {
                    this.SetLabelVisibility(false);
                    this.ThrobberVisible = true;

                    _asyncOperation.SetValues(FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate.AddDays(1), screen.FilterConfigurationDataSet, screen.FilterId);
                    _limiter.Start();
                }
            }
        }

        /// <summary>
        /// Passes AddReportRequest as the callback that builds each request for the summary report
        /// previewer.
        /// </summary>
        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            ReportRequestBuilder.DisplayReportPreviewerForPortlet(this, ReportDefinition.AccountsReceivableSummaryGuid, this.AddReportRequest);
        }

        /// <summary>
        /// Only the service charge caption comes from the glossary, using its plural form. The
        /// other captions come from resource strings.
        /// </summary>
        public override void PerformTranslation()
        {
            _serviceChargesLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Plural;
            _beginningBalanceLabel.Text = Strings.AccountsReceivableRecapInfolet_Beginning_Balance;
            _invoicesLabel.Text = Strings.AccountsReceivableRecapInfolet_Invoices;
            _receiptsLabel.Text = Strings.AccountsReceivableRecapInfolet_Receipts;
            _arAdjustmentsLabel.Text = Strings.AccountsReceivableRecapInfolet_AR_Adjustments;
            _endingBalanceLabel.Text = Strings.AccountsReceivableRecapInfolet_Ending_Balance;
        }

        /// <summary>
        /// A client key other than -1 filters the report to that client and groups detail by client
        /// with no sort. Otherwise a firm dashboard's filter is applied on the client key. This
        /// uses PeriodEndDate as is, not the extra day added in RefreshData.
        /// </summary>
        private void AddReportRequest([NotNull] DataRow reportFormat, [NotNull] DataTable reportRequests)
        {
            UserReportOptions options = ReportRequestBuilder.CreateUserReportOptions(reportFormat, FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate);
            ReportSourceData sourceData = new ReportSourceData();

            if (ClientKey != -1)
            {
                options.DetailGroup.GroupBy = "Client";
                options.DetailGroup.SortOn = string.Empty;
                sourceData.AddFilterForKey("Key(Client)", ClientKey);
            }
            else
            {
                FirmDashboardScreen screen = this.Dashboard as FirmDashboardScreen;
                if (screen != null)
                {
                    Utilities.ApplyFirmFilterToReport(sourceData, ServiceManager.CurrentDataService, screen.FilterConfigurationDataSet, screen.FilterId, "Key(Client)");
                }
            }

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, sourceData, options);
        }

        /// <summary>
        /// Copies the table size into AutoScrollMinSize, so the infolet scrolls instead of clipping
        /// when it is smaller than its content.
        /// </summary>
        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            this.AutoScrollMinSize = _tableLayoutPanel.Size;
        }
    }
}
