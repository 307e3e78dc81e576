/*
 * Shows a work-in-process recap for the firm's current period (beginning balance, produced,
 * billed, billing adjustments, progress billed and ending balance), either for the selected
 * client, optionally with its family, or for the firm dashboard's filter. RefreshData hides the
 * recap controls, shows the throbber, passes the period and scope to a WipRecapAsyncOperation and
 * starts it through an AsyncOperationLimiter. The limiter's Completed, Cancelled and Failed
 * handlers fill in the amounts and restore the display. OnInitialized must run before RefreshData,
 * because it creates the operation, the limiter and the control array that SetLabelVisibility
 * walks. Clicking the header opens a report preview that AddReportRequest scopes the same way.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using TelveTro.Common.Model;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
	/// <summary>
	/// Portlet that shows a recap of work in process for the current period.
	/// </summary>
	[TelveTro.Common.Dashboard.Portlet()]
	public class WipRecapInfolet :
		ClientPortletBase
	{
        /// <summary>
        /// Entity paths used by AddReportRequest to group, sort and filter the report: the
        /// principal-client path when family data is included, and the sheet-entry client path for
        /// the detail group and for single-client filtering.
        /// </summary>
        private const string PrincipalClientEntity =
            "Production And Billing Posted principal  client(Production And Billing Posted)";
        private const string SheetClientEntity =
            "Production And Billing Posted sheet entry  client(Production And Billing Posted)";

        private System.ComponentModel.Container components = null;
        private CaptionLabel _beginningBalanceLabel;
        private CaptionLabel _billedLabel;
        private CaptionLabel _billingAdjustmentsLabel;
        private CaptionLabel _progressBilledLabel;
        private CaptionLabel _endingBalanceLabel;
        private Label _beginningBalanceAmountLabel;
        private Label _producedAmountLabel;
        private Label _billedAmountLabel;
        private Label _billingAdjustmentsAmountLabel;
        private Label _progressBilledAmountLabel;
        private Label _endingBalanceAmountLabel;
        private CaptionLabel _producedLabel;
        private GroupBox _sumUnderlineGroupBox;
        private WipRecapAsyncOperation _asyncOperation;
        private TableLayoutPanel _tableLayout;
        private Panel panel2;
        private GroupBox groupBox3;
        private GroupBox groupBox2;

        /// <summary>
        /// Wraps _asyncOperation and raises the Completed, Cancelled and Failed events handled
        /// below; it is created in OnInitialized and disposed here in Dispose.
        /// </summary>
        private AsyncOperationLimiter _asyncOperationLimiter;
        private bool _disposed;
        /// <summary>
        /// Every control hidden and shown as one unit by SetLabelVisibility; stays null until
        /// OnInitialized.
        /// </summary>
        private Control[] _financialControls;

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before
        /// the <see cref="WipRecapInfolet"/> is reclaimed by garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops, so the limiter is disposed at most once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_asyncOperationLimiter != null)
                {
                    _asyncOperationLimiter.Dispose();
                }
            }
            base.Dispose(disposing);
            _disposed = true;
        }

        #endregion

        #region Private Methods

        #region Designer generated code
        /// <summary>
        /// Four columns (a 20-pixel indent, captions, amounts and a filler) and ten rows. The
        /// balance captions span the indent column, the movement captions sit indented in column 1,
        /// and the amounts sit in column 2. Row 5 holds the single rule above the ending balance,
        /// and row 7 holds panel2 with its two stacked rules.
        /// </summary>
        private void InitializeComponent()
        {
            this._beginningBalanceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._billedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._billingAdjustmentsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._progressBilledLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._endingBalanceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._beginningBalanceAmountLabel = new System.Windows.Forms.Label();
            this._producedAmountLabel = new System.Windows.Forms.Label();
            this._billedAmountLabel = new System.Windows.Forms.Label();
            this._billingAdjustmentsAmountLabel = new System.Windows.Forms.Label();
            this._progressBilledAmountLabel = new System.Windows.Forms.Label();
            this._endingBalanceAmountLabel = new System.Windows.Forms.Label();
            this._producedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._sumUnderlineGroupBox = new System.Windows.Forms.GroupBox();
            _tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            _tableLayout.SuspendLayout();
            panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _beginningBalanceLabel
            // 
            _beginningBalanceLabel.AutoSize = true;
            _tableLayout.SetColumnSpan(this._beginningBalanceLabel, 2);
            _beginningBalanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _beginningBalanceLabel.Location = new System.Drawing.Point(3, 0);
            _beginningBalanceLabel.Name = "_beginningBalanceLabel";
            _beginningBalanceLabel.Size = new System.Drawing.Size(142, 25);
            _beginningBalanceLabel.TabIndex = 0;
            // 
            // _billedLabel
            // 
            _billedLabel.AutoSize = true;
            _billedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _billedLabel.Location = new System.Drawing.Point(23, 50);
            _billedLabel.Name = "_billedLabel";
            _billedLabel.Size = new System.Drawing.Size(122, 25);
            _billedLabel.TabIndex = 4;
            // 
            // _billingAdjustmentsLabel
            // 
            _billingAdjustmentsLabel.AutoSize = true;
            _billingAdjustmentsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _billingAdjustmentsLabel.Location = new System.Drawing.Point(23, 75);
            _billingAdjustmentsLabel.Name = "_billingAdjustmentsLabel";
            _billingAdjustmentsLabel.Size = new System.Drawing.Size(122, 25);
            _billingAdjustmentsLabel.TabIndex = 6;
            // 
            // _progressBilledLabel
            // 
            _progressBilledLabel.AutoSize = true;
            _progressBilledLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _progressBilledLabel.Location = new System.Drawing.Point(23, 100);
            _progressBilledLabel.Name = "_progressBilledLabel";
            _progressBilledLabel.Size = new System.Drawing.Size(122, 25);
            _progressBilledLabel.TabIndex = 8;
            // 
            // _endingBalanceLabel
            // 
            _endingBalanceLabel.AutoSize = true;
            _tableLayout.SetColumnSpan(this._endingBalanceLabel, 2);
            _endingBalanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _endingBalanceLabel.Location = new System.Drawing.Point(3, 133);
            _endingBalanceLabel.Name = "_endingBalanceLabel";
            _endingBalanceLabel.Size = new System.Drawing.Size(142, 25);
            _endingBalanceLabel.TabIndex = 10;
            // 
            // _beginningBalanceAmountLabel
            // 
            this._beginningBalanceAmountLabel.AutoSize = true;
            this._beginningBalanceAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._beginningBalanceAmountLabel.Location = new System.Drawing.Point(151, 0);
            this._beginningBalanceAmountLabel.Name = "_beginningBalanceAmountLabel";
            this._beginningBalanceAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._beginningBalanceAmountLabel.TabIndex = 1;
            this._beginningBalanceAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _producedAmountLabel
            // 
            this._producedAmountLabel.AutoSize = true;
            this._producedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._producedAmountLabel.Location = new System.Drawing.Point(151, 25);
            this._producedAmountLabel.Name = "_producedAmountLabel";
            this._producedAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._producedAmountLabel.TabIndex = 3;
            this._producedAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _billedAmountLabel
            // 
            this._billedAmountLabel.AutoSize = true;
            this._billedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billedAmountLabel.Location = new System.Drawing.Point(151, 50);
            this._billedAmountLabel.Name = "_billedAmountLabel";
            this._billedAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._billedAmountLabel.TabIndex = 5;
            this._billedAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _billingAdjustmentsAmountLabel
            // 
            this._billingAdjustmentsAmountLabel.AutoSize = true;
            this._billingAdjustmentsAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingAdjustmentsAmountLabel.Location = new System.Drawing.Point(151, 75);
            this._billingAdjustmentsAmountLabel.Name = "_billingAdjustmentsAmountLabel";
            this._billingAdjustmentsAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._billingAdjustmentsAmountLabel.TabIndex = 7;
            this._billingAdjustmentsAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _progressBilledAmountLabel
            // 
            this._progressBilledAmountLabel.AutoSize = true;
            this._progressBilledAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._progressBilledAmountLabel.Location = new System.Drawing.Point(151, 100);
            this._progressBilledAmountLabel.Name = "_progressBilledAmountLabel";
            this._progressBilledAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._progressBilledAmountLabel.TabIndex = 9;
            this._progressBilledAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _endingBalanceAmountLabel
            // 
            this._endingBalanceAmountLabel.AutoSize = true;
            this._endingBalanceAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endingBalanceAmountLabel.Location = new System.Drawing.Point(151, 133);
            this._endingBalanceAmountLabel.Name = "_endingBalanceAmountLabel";
            this._endingBalanceAmountLabel.Size = new System.Drawing.Size(94, 25);
            this._endingBalanceAmountLabel.TabIndex = 11;
            this._endingBalanceAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _producedLabel
            // 
            _producedLabel.AutoSize = true;
            _producedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _producedLabel.Location = new System.Drawing.Point(23, 25);
            _producedLabel.Name = "_producedLabel";
            _producedLabel.Size = new System.Drawing.Size(122, 25);
            _producedLabel.TabIndex = 2;
            // 
            // _sumUnderlineGroupBox
            // 
            this._sumUnderlineGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sumUnderlineGroupBox.Location = new System.Drawing.Point(151, 125);
            this._sumUnderlineGroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._sumUnderlineGroupBox.Name = "_sumUnderlineGroupBox";
            this._sumUnderlineGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this._sumUnderlineGroupBox.Size = new System.Drawing.Size(94, 8);
            this._sumUnderlineGroupBox.TabIndex = 0x26;
            this._sumUnderlineGroupBox.TabStop = false;
            // 
            // _tableLayout
            // 
            _tableLayout.AutoSize = true;
            _tableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _tableLayout.ColumnCount = 4;
            _tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            _tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayout.Controls.Add(this._beginningBalanceLabel, 0, 0);
            _tableLayout.Controls.Add(this._beginningBalanceAmountLabel, 2, 0);
            _tableLayout.Controls.Add(this._billingAdjustmentsLabel, 1, 3);
            _tableLayout.Controls.Add(this._producedLabel, 1, 1);
            _tableLayout.Controls.Add(this._endingBalanceAmountLabel, 2, 6);
            _tableLayout.Controls.Add(this._sumUnderlineGroupBox, 2, 5);
            _tableLayout.Controls.Add(this._endingBalanceLabel, 0, 6);
            _tableLayout.Controls.Add(this._producedAmountLabel, 2, 1);
            _tableLayout.Controls.Add(this._billedLabel, 1, 2);
            _tableLayout.Controls.Add(this._progressBilledAmountLabel, 2, 4);
            _tableLayout.Controls.Add(this._billedAmountLabel, 2, 2);
            _tableLayout.Controls.Add(this._billingAdjustmentsAmountLabel, 2, 3);
            _tableLayout.Controls.Add(this._progressBilledLabel, 1, 4);
            _tableLayout.Controls.Add(this.panel2, 2, 7);
            _tableLayout.Location = new System.Drawing.Point(0, 0);
            _tableLayout.Name = "_tableLayout";
            _tableLayout.RowCount = 10;
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayout.Size = new System.Drawing.Size(248, 208);
            _tableLayout.TabIndex = 0x29;
            _tableLayout.Resize += new System.EventHandler(_tableLayout_Resize);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(148, 161);
            this.panel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(97, 19);
            this.panel2.TabIndex = 0x27;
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
            // WipRecapInfolet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(_tableLayout);
            this.Name = "WipRecapInfolet";
            this.Size = new System.Drawing.Size(280, 266);
            this.Controls.SetChildIndex(_tableLayout, 0);
            _tableLayout.ResumeLayout(false);
            _tableLayout.PerformLayout();
            panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

		/// <summary>
		/// Constructs an instance of <see cref="WipRecapInfolet"/>.
		/// </summary>
		public WipRecapInfolet()
		{
			InitializeComponent();
		}

        private void _asyncOperationLimiter_Failed(
            object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // The failure is logged as a warning, and the recap controls stay hidden while only
            // the throbber is cleared, so no partial or stale figures are shown.
            Logger.Warning(e.Exception);
            SetLabelVisibility(false);
            ThrobberVisible = false;
        }

        private void SetLabelVisibility(bool visible)
        {
            // _financialControls is assigned in OnInitialized, so this must not be called before
            // it.
            foreach (Control control in _financialControls)
            {
                control.Visible = visible;
            }
        }

        /// <summary>
        /// Reads the named column from the single row of the single table. Any other shape, a
        /// missing column, or a non-decimal cell such as DBNull yields zero, so a null ending
        /// balance displays as zero currency rather than throwing.
        /// </summary>
        private static decimal GetValue(DataSet dataSet, string columnName)
        {
            if (dataSet != null &&
                dataSet.Tables.Count == 1 &&
                dataSet.Tables[0].Columns.Contains(columnName) &&
                dataSet.Tables[0].Rows.Count == 1)
            {
                DataRow row = dataSet.Tables[0].Rows[0];
                if (row[columnName] is decimal)
                {
                    return (decimal) row[columnName];
                }
            }
            return decimal.Zero;
        }

        private void _asyncOperationLimiter_Completed(object sender, EventArgs e)
        {
            DataSet results = _asyncOperation.Results;
            // If the results are not exactly one table with one row, the labels keep their
            // previous text but are still made visible below.
            if (results != null &&
                results.Tables.Count == 1 &&
                results.Tables[0].Rows.Count == 1)
            {
                _beginningBalanceAmountLabel.Text =
                    Formatter.FormatCurrency(GetValue(results,
                    WipRecapEntity.BeginningBalanceColumnDescriptor),
                    Formatter.CurrentCulture);
                _producedAmountLabel.Text = Formatter.FormatCurrency(
                    GetValue(results, WipRecapEntity.ProducedColumnDescriptor),
                    Formatter.CurrentCulture);
                _billedAmountLabel.Text = Formatter.FormatCurrency(
                    GetValue(results,
                    WipRecapEntity.NonProgressBillAmountColumnDescriptor),
                    Formatter.CurrentCulture);
                _billingAdjustmentsAmountLabel.Text = Formatter.FormatCurrency(
                    GetValue(results, WipRecapEntity.AdjustmentColumnDescriptor),
                    Formatter.CurrentCulture);
                _progressBilledAmountLabel.Text = Formatter.FormatCurrency(
                    GetValue(results,
                    WipRecapEntity.ProgressBillAmountColumnDescriptor),
                    Formatter.CurrentCulture);
                _endingBalanceAmountLabel.Text = Formatter.FormatCurrency(
                    GetValue(results,
                    WipRecapEntity.EndingBalanceColumnDescriptor),
                    Formatter.CurrentCulture);
            }
            // Completion always clears the throbber and reshows the controls, whether or not the
            // amounts were updated.
            ThrobberVisible = false;
            SetLabelVisibility(true);
        }

        private void _asyncOperationLimiter_Cancelled(object sender, EventArgs e)
        {
            // A cancelled run reshows the controls with whatever text they held before it started.
            ThrobberVisible = false;
            SetLabelVisibility(true);
        }
        #endregion

        #region Portlet Members
        public static string PortletName
        {
            get { return Strings.WipRecapInfolet_PortletName; }
        }

        /// <summary>
        /// Gets whether this portlet should be available to the user.
        /// </summary>
        /// <value><see langword="true"/> in all cases.</value>
        public static bool IsAvailable
        {
            get { return true; }
        }

		/// <summary>
		/// Maps each dashboard context, "Client" or "Firm", to the privilege needed to view this
		/// portlet there; a new table is built on every read.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				Hashtable table = new Hashtable();

				// Privileges at client level
				table["Client"] =
					Privileges.CSP_View_ClientDash_WIPRecap;

				// Privileges at firm level
				table["Firm"] =
					Privileges.CSP_View_FirmDash_WIPRecap;

				return table;
			}
		}

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The operation is created before the limiter that wraps it, and the handlers are
            // attached before any Start call in RefreshData.
            _asyncOperation = new WipRecapAsyncOperation(this);
            _asyncOperationLimiter = new AsyncOperationLimiter(_asyncOperation, this);
            _asyncOperationLimiter.Cancelled += _asyncOperationLimiter_Cancelled;
            _asyncOperationLimiter.Completed += _asyncOperationLimiter_Completed;
            _asyncOperationLimiter.Failed += _asyncOperationLimiter_Failed;
            // panel2 (the double rule) is left out, so it stays visible while the figures are
            // hidden.
            _financialControls = new Control[]
            {
                _billingAdjustmentsLabel, _sumUnderlineGroupBox, _producedLabel,
                _endingBalanceAmountLabel, _progressBilledAmountLabel,
                _billingAdjustmentsAmountLabel, _billedAmountLabel,
                _producedAmountLabel, _beginningBalanceAmountLabel,
                _endingBalanceLabel, _progressBilledLabel, _billedLabel,
                _beginningBalanceLabel
            };
        }

        public override void RefreshData()
        {
            base.RefreshData();
            PerformTranslation();
            int clientKey = ClientKey;
            bool includeFamilyData = IncludeClientFamilyData;
            FirmSettings settings = FirmSettings.Instance;
            if (ClientDashboard != null)
            {
                // On a client dashboard with no client selected, nothing starts and the controls
                // keep their current state.
                if (IsClientSelected)
                {
                    SetLabelVisibility(false);
                    ThrobberVisible = true;
                    // The end date passed is the day after the period ends, so for a period ending
                    // on day D the value is D plus one, and all of day D falls before that bound.
                    _asyncOperation.SetValues(settings.PeriodBeginDate,
                        settings.PeriodEndDate.AddDays(1), clientKey, includeFamilyData);
                    _asyncOperationLimiter.Start();
                }
            }
            else if (Dashboard is FirmDashboardScreen)
            {
                // The firm dashboard scopes the operation by its filter dataset and filter id
                // instead of a client key.
                FirmDashboardScreen firmDashboard = (FirmDashboardScreen) Dashboard;
                SetLabelVisibility(false);
                ThrobberVisible = true;
                _asyncOperation.SetValues(settings.PeriodBeginDate,
                    settings.PeriodEndDate.AddDays(1),
                    firmDashboard.FilterConfigurationDataSet,
                    firmDashboard.FilterId);
                _asyncOperationLimiter.Start();
            }
        }
        #endregion

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _beginningBalanceLabel.Text = PortletStrings.WipRecapInfolet_Beginning_Balance;
            _billedLabel.Text =  PortletStrings.WipRecapInfolet_Billed;
            _billingAdjustmentsLabel.Text = PortletStrings.WipRecapInfolet_Billing_Adjustments;
            _progressBilledLabel.Text =  PortletStrings.WipRecapInfolet_Progress_Billed;
            _endingBalanceLabel.Text =  PortletStrings.WipRecapInfolet_Ending_Balance;
            _producedLabel.Text =  PortletStrings.WipRecapInfolet_Produced;
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            // Opens the work-in-process summary previewer; the previewer calls AddReportRequest
            // back to add the request for the chosen format.
            ReportRequestBuilder.DisplayReportPreviewerForPortlet(
                this, PracticeSchema.TableModules.ReportDefinition.WorkInProcessSummaryGuid,
                new AddReportRequest(AddReportRequest));
        }

        private void AddReportRequest(DataRow reportFormat,
            DataTable reportRequests)
        {
            // The report covers the firm's current period, the same range RefreshData queries, and
            // is dated today.
            UserReportOptions options = ReportRequestBuilder.CreateUserReportOptions(reportFormat,
                PracticeSchema.Settings.FirmSettings.Instance.PeriodBeginDate,
                PracticeSchema.Settings.FirmSettings.Instance.PeriodEndDate);
            options.ReportDate = DateTime.Today;

            ReportSourceData sourceData = new ReportSourceData();

            // A ClientKey of -1 means no client. With family data, the first report group is the
            // principal client and the filter is on its key. Without it, the filter is on the
            // sheet-entry client's key. The detail group is always the sheet-entry client.
            if (ClientKey != -1)
            {
                if (IncludeClientFamilyData)
                {
                    options.ReportGroups[0].GroupBy = PrincipalClientEntity;
                    options.ReportGroups[0].SortOn = StringFormatter.Format("[ID({0})]",
                        PrincipalClientEntity);
                }
                options.DetailGroup.GroupBy = SheetClientEntity;
                options.DetailGroup.SortOn = StringFormatter.Format("[ID({0})]",
                    SheetClientEntity);
                sourceData.AddFilterForKey(StringFormatter.Format("Key({0})",
                    IncludeClientFamilyData ?
                        PrincipalClientEntity :
                        SheetClientEntity),
                    ClientKey);
            }
            else if (Dashboard is FirmDashboardScreen)
            {
                FirmDashboardScreen firmDashboard = (FirmDashboardScreen) Dashboard;
				// Firm-level reports apply the dashboard's filter against the principal client
				// key.
				Utilities.ApplyFirmFilterToReport(sourceData,
                    PracticeSchema.ServiceManager.CurrentDataService,
                    firmDashboard.FilterConfigurationDataSet, firmDashboard.FilterId,
                    StringFormatter.Format("Key({0})", PrincipalClientEntity));
            }

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat,
                sourceData, options);
        }

        private void _tableLayout_Resize(object sender, EventArgs e)
        {
            // Keeps the scrollable area at least as large as the auto-sized table, so the recap
            // can be scrolled when the portlet is smaller than it.
            AutoScrollMinSize = _tableLayout.Size;
        }
	}
}
