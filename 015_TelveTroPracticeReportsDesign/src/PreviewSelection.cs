using System;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// Used between a grid and a report viewer, and provides a way to build
    /// the request for either an invoice or statement, based on the
    /// passed-in arguments to the constructor.
    /// </summary>
    public class PreviewSelectionInfo
    {
        /// <summary>
        /// The row that was selected in the grid control.
        /// </summary>
        private readonly DataRow _dataRow;

        /// <summary>
        /// Gets the user report options as passed in to the constructor.
        /// </summary>
        /// <value>The user report options, or <c>null</c> if none were passed in.</value>
        internal UserReportOptions UserOptions { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewSelectionInfo"/> class.
        /// Uses the passed in row and user options to build its internal state.
        /// </summary>
        /// <param name="gridRow">The selected invoice or statement row of the grid.</param>
        /// <param name="userOptions">The user report options.</param>
        /// <exception cref="ArgumentException">
        ///     If both the row and the user options
        ///     are <c>null</c>.
        /// </exception>
        internal PreviewSelectionInfo([CanBeNull]UltraGridRow gridRow, [CanBeNull]UserReportOptions userOptions)
        {
            if (gridRow == null && userOptions == null)
            {
                // At least one of the two arguments is required; with only the options given, the
                // data row stays null.
                throw new ArgumentException("gridRow == null && userOptions == null");
            }

            if (gridRow != null)
            {
                _dataRow = ReportRequestBuilder.GetInvoiceStatementDataRow(gridRow);
            }

            UserOptions = userOptions;
        }

        /// <summary>
        /// Builds the invoice request.
        /// </summary>
        /// <param name="reportInformation">The report information.</param>
        /// <param name="reportDefinitionKey">The report definition key.</param>
        public void BuildInvoiceRequest(DataSet reportInformation, Object reportDefinitionKey)
        {
            // Writes the key into the grid's own row, so the selected row itself is changed; this
            // throws if no grid row was given.
            _dataRow["report_definition_KEY"] = reportDefinitionKey;

            ReportRequestBuilder.BuildInvoiceRequest(reportInformation, _dataRow, false, true);
        }

        /// <summary>
        /// Builds the statement request.
        /// </summary>
        /// <param name="reportInformation">The report information.</param>
        /// <param name="reportDefinitionKey">The report definition key.</param>
        public void BuildStatementRequest(DataSet reportInformation, Object reportDefinitionKey)
        {
            // Unlike the invoice request, the key and the user options are passed to the builder
            // and the row is not changed.
            ReportRequestBuilder.BuildStatementRequest(reportInformation, _dataRow, reportDefinitionKey, UserOptions);
        }

        public static PreviewSelectionInfo BuildTestSelectionInfo(Boolean isInvoice)
        {
            return PreviewSelectBaseForm.BuildTestSelectionInfo(isInvoice);
        }

        public static void AddSubReport(CustomReportLayout customLayout,
                                        DataTable reportDefinitionTable,
                                        Boolean add,
                                        Object parentReportKey,
                                        SubReportInfo subReportInfo)
        {
            // With add false, nothing is done.
            if (add)
            {
                WizardBaseForm.AddSubReport(customLayout, reportDefinitionTable, parentReportKey, subReportInfo);
            }
        }
    }

    /// <summary>
    /// Describes a standard receivables sub-report: the section it goes into, the wizard tag, the
    /// display text and the default layout file.
    /// </summary>
    public class SubReportInfo
    {
        #region Create and initialization

        /// <summary>
        /// The invoice and statement ledgers share the ARLedger tag but use different sections and
        /// layout files.
        /// </summary>
        internal const String ARAging = "ar_aging";
        internal const String ARLedger = "ar_ledger";
        internal const String AROpenItems = "ar_open_items";
        internal const String ARPeriodCurrent = "ar_period_current";
        internal const String ARPeriodPrior = "ar_period_prior";
        internal const String ARRecap = "ar_recap";

        #endregion Create and initialization

        #region Properties

        internal String SectionName { get; private set; }
        internal String WizardTag { get; private set; }
        internal String Description { get; private set; }
        internal String LayoutFile { get; private set; }

        #endregion Properties

        #region Constructor and properties

        private SubReportInfo(String sectionName, String wizardTag, String description, String layoutFile)
        {
            SectionName = sectionName;
            WizardTag = wizardTag;
            Description = description;
            LayoutFile = layoutFile;
        }

        #endregion Constructor and properties

        #region Invoice sub-reports

        /// <summary>
        /// Each getter returns a new instance, so callers never share state.
        /// </summary>
        public static SubReportInfo InvoiceAging
        {
            get
            {
                // The aging and ledger sub-reports go in ReportFooter, while the recap goes in
                // InvoiceFooter.
                return new SubReportInfo("ReportFooter", ARAging, "A/R Aging", "DefaultInvoiceARAging.xml");
            }
        }

        public static SubReportInfo InvoiceLedger
        {
            get
            {
                return new SubReportInfo("ReportFooter", ARLedger, "A/R Ledger", "DefaultInvoiceARLedger.xml");
            }
        }

        public static SubReportInfo InvoiceRecap
        {
            get
            {
                return new SubReportInfo("InvoiceFooter", ARRecap, "A/R Recap", "DefaultInvoiceARRecap.xml");
            }
        }

        #endregion Invoice sub-reports

        #region Statement sub-reports

        public static SubReportInfo StatementLedger
        {
            get
            {
                // All statement sub-reports go in the Detail section.
                return new SubReportInfo("Detail", ARLedger, "A/R Ledger", "DefaultStatementARLedger.xml");
            }
        }

        public static SubReportInfo StatementOpenItems
        {
            get
            {
                return new SubReportInfo("Detail", AROpenItems, "A/R Open Items", "DefaultStatementAROpenItems.xml");
            }
        }

        public static SubReportInfo StatementPeriodCurrent
        {
            get
            {
                return new SubReportInfo("Detail", ARPeriodCurrent, "A/R Period Current", "DefaultStatementARPeriodCurrent.xml");
            }
        }

        public static SubReportInfo StatementPeriodPrior
        {
            get
            {
                return new SubReportInfo("Detail", ARPeriodPrior, "A/R Period Prior", "DefaultStatementARPeriodPrior.xml");
            }
        }

        #endregion Statement sub-reports
    }
}
