using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ReportViewer
{
    /// <summary>Used by the Report Viewer control to access report information.</summary>
    public class ReportViewerLinkInfo
    {
        /// <summary>Constructs the ReportViewerLinkInfo.</summary>
        /// <param name="parentControl">The control which requested the report information.</param>
        /// <param name="reportInformation">The report information DataSet.</param>
        /// <param name="updateData">The DataSet containing data used to update the source on report print.</param>
        /// <param name="updateDataExceptionHandler">The event handler for report update data exceptions.</param>
        protected internal ReportViewerLinkInfo(
            Control parentControl, DataSet reportInformation, DataSet updateData,
            [CanBeNull] EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler)
        {
            _viewerThreadManager = new ViewerThreadManager(this, reportInformation, updateData, updateDataExceptionHandler);
            _parentControl = parentControl;

            // The minimal table starts from the entity's empty schema, so it carries every
            // ReportRequest column but holds only the handful copied below.
            _minimalReportRequests = ReportRequestEntity.Instance.GetEmpty().Tables[0];

            _cachedReports = new Dictionary<int, CachedGeneratedReport>();

            DataRowCollection reportRequestRows = reportInformation.Tables[DoNotTranslate.Data_ReportRequestReportRequestTable].Rows;

            // Every request gets a null placeholder, so a key's presence means the viewer knows of
            // the request even before its report is generated; a duplicate key in the input throws
            // from Dictionary.Add.
            foreach (DataRow reportRow in reportRequestRows)
            {
                int reportRequestKey = (int) reportRow[DoNotTranslate.Data_ReportRequestReportRequestKeyColumn];
                // GetCachedReport returns null for this key until AddCachedReport stores a
                // generated report.
                _cachedReports.Add(reportRequestKey, null);

                DataRow minimalRequestRow = _minimalReportRequests.NewRow();
                minimalRequestRow[DoNotTranslate.Data_ReportRequestReportRequestKeyColumn] = reportRequestKey;
                minimalRequestRow[DoNotTranslate.Data_ReportRequestReportDefinitionKeyColumn] =
                    reportRow[DoNotTranslate.Data_ReportRequestReportDefinitionKeyColumn];
                minimalRequestRow[DoNotTranslate.Data_ReportRequestReportDateColumn] =
                    reportRow[DoNotTranslate.Data_ReportRequestReportDateColumn];
                minimalRequestRow[DoNotTranslate.Data_ReportRequestReportTitleColumn] =
                    reportRow[DoNotTranslate.Data_ReportRequestReportTitleColumn];
                minimalRequestRow[DoNotTranslate.Data_ReportRequestInvoiceKeyColumn] =
                    reportRow[DoNotTranslate.Data_ReportRequestInvoiceKeyColumn];
                _minimalReportRequests.Rows.Add(minimalRequestRow);
            }
        }

        internal ViewerThreadManager PreviewThreadManager
        { get { return _viewerThreadManager; } }

        internal Control ParentControl
        { get { return _parentControl; } }

        internal DataTable MinimalReportRequestDataTable
        { get { return _minimalReportRequests; } }

        internal CachedGeneratedReport CurrentReport
        {
            get { return _currentReport; }
            set { _currentReport = value; }
        }

        internal int SelectedReportRequestKey
        {
            get { return _selectedReportRequestKey; }
            set { _selectedReportRequestKey = value; }
        }

        /// <summary>
        /// Counts requests, not generated reports, so it is true for two or more requests even
        /// while their entries are still null.
        /// </summary>
        internal bool GotMultipleReports
        { get { return _cachedReports.Count > 1; } }

        /// <summary>
        /// Gets the current report we have cached for a given report request key.
        /// </summary>
        internal CachedGeneratedReport GetCachedReport(int reportRequestKey)
        { return _cachedReports[reportRequestKey]; }

        /// <summary>
        /// Adds a newly generated report for a single report request to our cached reports.
        /// </summary>
        internal void AddCachedReport(ReportPreviewGenerator generator)
        {
            // A generator whose request key was never registered still gets an entry, because the
            // indexer adds rather than throws.
            CachedGeneratedReport report = generator.CachedReport;
            var key = (int) report.ReportRequestKey;
            _cachedReports[key] = report;
            // The report being shown switches only when the new report belongs to the selected
            // request; reports for other requests are cached silently.
            if(key == _selectedReportRequestKey) { _currentReport = report; }
        }

        /// <summary>
        /// Replaces the current report which the ReportPreviewControl is displaying with the given
        /// blank report.
        /// </summary>
        /// <param name="cachedBlankReport">The 'cached' blank report.</param>
        internal void ReplaceCurrentReportWithNewBlankReport([NotNull] CachedGeneratedReport cachedBlankReport)
        {
            // The blank report is checked before any state changes, so a rejected report leaves
            // the cache and current report untouched.
            CachedGeneratedReport.VerifyCachedBlankReport(cachedBlankReport);

            // Requires a current report; with none set this throws NullReferenceException before
            // the key check.
            var reportRequestKey = (int) _currentReport.ReportRequestKey;
            if(!_cachedReports.ContainsKey(reportRequestKey))
            { throw new InvalidOperationException(DoNotTranslate.Error_ReportViewerCurrentReportNotSelected); }

            // The cache entry and the current report are replaced together so the viewer and the
            // cache stay in step.
            _cachedReports[reportRequestKey] = cachedBlankReport;
            _currentReport = cachedBlankReport;
        }

        private readonly ViewerThreadManager _viewerThreadManager;

        private readonly Control _parentControl;
        private readonly DataTable _minimalReportRequests;
        private readonly Dictionary<int, CachedGeneratedReport> _cachedReports;

        // These 2 variables reflect the state of the viewer control at any point in time;
        // they will be updated based on the state of ReportPreviewControl.
        private CachedGeneratedReport _currentReport;
        /// <summary>
        /// Starts at 0, so AddCachedReport treats key 0 as selected until the viewer sets this.
        /// </summary>
        private int _selectedReportRequestKey;
    }
}
