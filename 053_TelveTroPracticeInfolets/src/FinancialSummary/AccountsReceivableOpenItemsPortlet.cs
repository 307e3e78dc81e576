/*
 * Shows a client's open accounts receivable items in a grid on the client dashboard and lets a
 * user open a ledger entry from a linked cell. The constructor builds the grid and a facade, and
 * OnInitialized hooks up the grid's layout and link-click events. RefreshData copies the
 * dashboard's client key and the firm's period dates into the facade, reloads it and binds its
 * results table to the grid. Column captions and styling come from one ColumnConfigurations list,
 * which is applied when the grid lays out its band and again when the UI culture changes. A link
 * click loads the ledger entry row and checks the user's role for that entry type before showing
 * the drill-down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Reports.DrillDown;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    [Portlet]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Unavoidable")]
    public partial class AccountsReceivableOpenItemsPortlet : ClientPortletBase
    {
        /// <summary>
        /// Created once in the constructor and reused by every refresh; it carries the query
        /// parameters and exposes the ResultsTable that the grid binds to.
        /// </summary>
        [NotNull]
        private readonly AccountsReceivableOpenItemsPortletFacade _facade;

        /// <summary>
        /// Creates a new instance of AccountsReceivableOpenItemsPortlet.
        /// </summary>
        public AccountsReceivableOpenItemsPortlet()
        {
            // InitializeComponent must run first so that _grid exists before the facade is built
            // or any override touches the grid.
            InitializeComponent();
            _facade = new AccountsReceivableOpenItemsPortletFacade();
        }

        /// <summary>
        /// A value describing the Portlet
        /// </summary>
        public static string PortletName
        {
            get { return Strings.AccountsReceivableOpenItemsPortlet_PortletName; }
        }

        /// <inheritdoc />
        public override void RefreshData()
        {
            // The base refresh runs before the guards below, so it still happens when this portlet
            // then returns early.
            base.RefreshData();

            // Covers a refresh that arrives while the facade or grid is missing; it only logs a
            // warning and returns, and leaves the grid as it was.
            if (_facade == null || _grid == null)
            {
                Logger.Warning("AccountsReceivableOpenItemsPortlet.RefreshData() occurred while the portlet was in an invalid state.");
                return;
            }

            ClientDashboardScreen dashboard = ClientDashboard;
            // Without a dashboard there is nothing to query, and unlike the missing-client case
            // below, the grid keeps whatever it showed before.
            if (dashboard == null)
            {
                return;
            }

            // When the office has no client key, the grid is emptied rather than left showing the
            // previous client's rows.
            if (dashboard.ClientKeyByClientOffice.HasValue == false)
            {
                _grid.DataSource = null;
                return;
            }

            // The facade is given its client, dates and family flag before it reloads, so each
            // refresh queries with the dashboard's current values.
            _facade.ClientKey = dashboard.ClientKeyByClientOffice.Value;
            _facade.BeginDate = FirmSettings.Instance.PeriodBeginDate;
            // The end date passed on is the day after the period end, so a period ending on day 30
            // is sent as day 31; with a less-than comparison on that bound, any time on day 30
            // still falls inside the range.
            _facade.EndDate = FirmSettings.Instance.PeriodEndDate.AddDays(1);
            _facade.IncludeClientFamilyData = IncludeClientFamilyData;
            _facade.RefreshData();

            // If the grid has no datasource we set it to the new data.
            if (_grid.DataSource == null)
            {
                // Binding happens only while DataSource is null, which means on the first refresh
                // or after the no-client branch cleared it; on later refreshes the table that is
                // already bound stays bound and DataBind is not called again.
                _grid.DataSource = _facade.ResultsTable;
                _grid.DataBind();
            }

            // Every column of the first band is resized to the rows currently visible after each
            // refresh, whether or not a new bind took place, so widths follow the newly loaded
            // values.
            foreach (var col in _grid.DisplayLayout.Bands[0].Columns)
            {
                col.PerformAutoResize(PerformAutoSizeType.VisibleRows);
            }
        }

        /// <summary>
        /// Formats the result grid
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            // InitializeLayout applies the shared column configurations, and LinkClicked drives
            // the ledger entry drill-down.
            _grid.InitializeLayout += _grid_InitializeLayout;
            _grid.LinkClicked += _grid_LinkClicked;

            _grid.DrawFilter = new NoFocusRect();

            _grid.CommonGridPreference = new CommonGridPreference()
                                             {
                                                 UseAlternateRowColor = false
                                             };
        }

        [NotNull]
        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                // A new list is built on every read. Each entry pairs a result column name with
                // two delegates: one sets the localized header caption, and the other applies
                // alignment and header styling.
                return new List<ColumnConfiguration>()
                           {
                               new ColumnConfiguration(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.Date,
                                                    col => col.Header.Caption = PortletStrings.AccountsReceivableOpenItemsPortlet_Date,
                                                    col =>
                                                    {
                                                        // Date, Type and Due Date are left-aligned. Each has
                                                        // an underlined header on a window-coloured
                                                        // background with transparent theming, and is sized
                                                        // to its content.
                                                        col.Header.Appearance.TextHAlign = HAlign.Left;
                                                        col.CellAppearance.TextHAlign = HAlign.Left;
                                                        col.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
                                                        col.Header.Appearance.BackColor = SystemColors.Window;
                                                        col.Header.Appearance.ThemedElementAlpha = Alpha.Transparent;
                                                        col.PerformAutoResize();
                                                    }),
                               new ColumnConfiguration(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.Type,
                                                    col => col.Header.Caption = PortletStrings.AccountsReceivableOpenItemsPortlet_Type,
                                                    col =>
                                                    {
                                                        col.Header.Appearance.TextHAlign = HAlign.Left;
                                                        col.CellAppearance.TextHAlign = HAlign.Left;
                                                        col.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
                                                        col.Header.Appearance.BackColor = SystemColors.Window;
                                                        col.Header.Appearance.ThemedElementAlpha = Alpha.Transparent;
                                                        col.PerformAutoResize();
                                                    }),
                               new ColumnConfiguration(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.DueDate,
                                                       col => col.Header.Caption = PortletStrings.AccountsReceivableOpenItemsPortlet_Due_Date,
                                                       col =>
                                                       {
                                                           col.Header.Appearance.TextHAlign = HAlign.Left;
                                                           col.CellAppearance.TextHAlign = HAlign.Left;
                                                           col.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
                                                           col.Header.Appearance.BackColor = SystemColors.Window;
                                                           col.Header.Appearance.ThemedElementAlpha = Alpha.Transparent;
                                                           col.PerformAutoResize();
                                                       }),
                               new ColumnConfiguration(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.Amount,
                                                       col => col.Header.Caption = PortletStrings.AccountsReceivableOpenItemsPortlet_Amount,
                                                       col =>
                                                       {
                                                           col.Header.Appearance.TextHAlign = HAlign.Right;
                                                           col.CellAppearance.TextHAlign = HAlign.Right;
                                                           // Amount and Open are right-aligned currency
                                                           // columns, and their sign toggling is tied to the
                                                           // ledger entry type column, so the sign shown can
                                                           // vary by row.
                                                           col.SetColumnCalculatorCurrency().ShouldToggleSign = AmountDataFilter.ShouldToggleSign(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.LedgerEntryTypeKey);
                                                           col.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
                                                           col.Header.Appearance.BackColor = SystemColors.Window;
                                                           col.Header.Appearance.ThemedElementAlpha = Alpha.Transparent;
                                                           col.PerformAutoResize();
                                                       }),
                               new ColumnConfiguration(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.Open,
                                                       col => col.Header.Caption = PortletStrings.AccountsReceivableOpenItemsPortlet_Open,
                                                       col =>
                                                       {
                                                           col.Header.Appearance.TextHAlign = HAlign.Right;
                                                           col.CellAppearance.TextHAlign = HAlign.Right;
                                                           col.SetColumnCalculatorCurrency().ShouldToggleSign = AmountDataFilter.ShouldToggleSign(AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.LedgerEntryTypeKey);
                                                           col.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
                                                           col.Header.Appearance.BackColor = SystemColors.Window;
                                                           col.Header.Appearance.ThemedElementAlpha = Alpha.Transparent;
                                                           col.PerformAutoResize();
                                                       }),
                           };
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Runs whenever the grid lays out bound data, including the first DataBind in
            // RefreshData; only the first band receives the configurations.
            e.Layout.Bands[0].InitializeLayout(ColumnConfigurations);
        }

        #region ICultureAware Members

        /// <inheritdoc />
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Reapplies the same configurations to the first band, so headers pick up strings for
            // the new culture without rebinding.
            _grid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault().PerformTranslation(ColumnConfigurations);
        }

        #endregion

        /// <summary>
        /// Because AccountsReceivableOpenItemsPortlet is a specific report
        /// we don't want to mark it as unavailable.
        /// </summary>
        [SuppressMessage("AmbientContext", "AmbientContextComplianceCheck", Justification = "This is only a portlet check.")]
        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// The context privileges for the portlet.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                // Maps the "Client" context key to one privilege. A new Hashtable is built on each
                // read, so a caller that changes it does not affect others.
                var result = new Hashtable()
                                 {
                                     {"Client", Privileges.CSP_View_ClientDash_AROpenItem}
                                 };

                return result;
            }
        }

        /// <summary>
        /// Handles the Link Clicked event and opens the ledger entry.
        /// </summary>
        [SuppressMessage("AmbientContext", "AmbientContextComplianceCheck", Justification = "This occurs only in event handlers that user authorization is not possible on. False positive.")]
        private void _grid_LinkClicked(object sender, LinkGrid.LinkClickedEventArgs args)
        {
            // If the key value is null we return because there is no ledger entry to display.
            if (DBNull.Value == args.Cell.Row.Cells[AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.LedgerEntryKey].Value)
            {
                return;
            }

            // Else we get the ledger entry data and show the result.
            int ledgerEntryKey = (int)args.Cell.Row.Cells[AccountsReceivableOpenItemsPortletFacade.ResultTableColumnNames.LedgerEntryKey].Value;

            // Loads the ledger entry by key through the current data service. If no table or no
            // row comes back, the click ends silently.
            DataSet resultDataSet = ServiceManager.CurrentDataService.GetByKey("Ledger_Entry", "ledger_entry_KEY", ledgerEntryKey);

            if (resultDataSet.Tables.Count < 1 || resultDataSet.Tables[0].Rows.Count < 1)
            {
                return;
            }

            // Find looks the key up through the table's primary key. The drill-down opens only
            // when the role check passes, and because displayError is true, the check shows any
            // denial message itself.
            if (HasDrillDownSecurityRights(resultDataSet.Tables["Ledger_Entry"].Rows.Find(ledgerEntryKey), true))
            {
                DrillDownToLedgerEntry.Show(this, resultDataSet.Tables[0].Rows[0]);
            }
        }

        [SuppressMessage("AmbientContext", "AmbientContextComplianceCheck", Justification = "This doesn't make entity updates.")]
        private bool HasDrillDownSecurityRights(DataRow ledgerEntryRow, bool displayError)
        {
            // A key that Find could not match gives a null row here, and returning false means the
            // click does nothing.
            if (ledgerEntryRow == null)
            {
                return false;
            }

            // An empty message means access is allowed; each case below sets it only when the user
            // lacks the role that entry type requires.
            string securityMessage = String.Empty;

            // Attempt to make sure that the ledger entry row is a Ledger Entry row.
            if (EntityTools.EntityTableCompare(ledgerEntryRow.Table, LedgerEntryEntity.Instance) ==
                EntityTableCompareStates.Invalid)
            {
                // A row from any other table is treated as a caller error and raised as an
                // exception, not reported as a permission denial.
                throw new ArgumentException("DataRow must be a Ledger Entry row.", "ledgerEntryRow");
            }

            // The column value is cast directly to LedgerEntryType. Entry types that have no case
            // here leave the message empty and are allowed.
            switch ((LedgerEntryType)ledgerEntryRow["ledger_entry_type_KEY"])
            {
                    case LedgerEntryType.BillingStatement:
                    {
                        if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Billing))
                        {
                            securityMessage = PortletStrings.AccountsReceivableOpenItemsPortlet_SecurityErrorBilling;
                        }

                        break;
                    }

                    case LedgerEntryType.AssessmentEntry:
                    {
                        if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Assess))
                        {
                            // The message embeds the singular glossary term for account charge
                            // entries, so its wording follows the firm's configured terminology.
                            securityMessage = StringFormatter.Format(PortletStrings.AccountsReceivableOpenItemsPortlet_SecurityErrorAssessServiceCharge,
                                                            new[]
                                                            {
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AccountChargeEntry,
                                                                                                       null).Singular
                                                            });
                        }

                        break;
                    }

                    // These nine entry types share the Receipts role check and the same denial
                    // message.
                    case LedgerEntryType.BillToClientPayment:
                    case LedgerEntryType.BillToClientWrittenOff:
                    case LedgerEntryType.ClientPayment:
                    case LedgerEntryType.Deposit:
                    case LedgerEntryType.InsuranceApprovedAdjustment:
                    case LedgerEntryType.PatientWrittenOff:
                    case LedgerEntryType.Paid:
                    case LedgerEntryType.Refund:
                    case LedgerEntryType.WriteOff:
                    {
                        if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Receipts))
                        {
                            securityMessage = PortletStrings.AccountsReceivableOpenItemsPortlet_SecurityErrorReceiptEntry;
                        }

                        break;
                    }
            }

            if (securityMessage.Length > 0 && displayError)
            {
                // The message box is owned by this portlet and titled with the product name for
                // the current UI culture.
                MessageBox.Show(this, securityMessage, BrandManager.GetProductName(Formatter.CurrentUICulture));
                return false;
            }

            return true;
        }
        #pragma warning restore 1591
    }
}
