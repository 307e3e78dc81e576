/*
 * Runs one preview generation for a report request and reports the outcome through an event. The
 * constructor only stores its inputs. A handler must be attached to ReportPreviewGenerated before
 * GenerateReportPreview is called. That method fills CachedReport or ReportUpdateDataException and
 * then raises the event, so handlers read those properties to learn the result.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Reports.ReportViewer;

namespace TelveTro.Practice.Reports.ReportOutput
{
    internal class ReportPreviewGenerator
    {
        private readonly IDataService _dataService;
        private readonly DataRow _reportRequest;
        private readonly DataSet _reportInformation;
        private readonly DataSet _updateData;
        private readonly MultiReportViewer _viewer;
        private CachedGeneratedReport _cachedReport;
        private ReportUpdateDataException _reportUpdateDataException;

        internal event ReportPreviewGeneratedEventHandler ReportPreviewGenerated;

        internal ReportPreviewGenerator(IDataService dataService, DataRow reportRequest, DataSet reportInformation, DataSet updateData, MultiReportViewer viewer)
        {
            _dataService = dataService;
            _reportRequest = reportRequest;
            _reportInformation = reportInformation;
            _updateData = updateData;
            _viewer = viewer;
        }

        internal CachedGeneratedReport CachedReport => _cachedReport;

        internal ReportUpdateDataException ReportUpdateDataException => _reportUpdateDataException;

        internal void GenerateReportPreview()
        {
            // Checked first so the finally block can raise the event without a null check.
            if (ReportPreviewGenerated is null)
                throw new InvalidOperationException();

            try
            {
                _cachedReport = ReportGenerator.GetCachedGeneratedReport(_dataService, _reportRequest, _reportInformation, _updateData, _viewer, GenerateType.GeneratePreview);
            }
            catch (ReportUpdateDataException e)
            {
                // CachedReport keeps its earlier value here; handlers must check this property to
                // see the failure.
                _reportUpdateDataException = e;
            }
            catch (TerminateReportGeneratorThreadsException)
            {
                // When generation is terminated, no report is kept: CachedReport becomes null and
                // the stored exception is left as it was.
                _cachedReport = null;
            }
            finally
            {
                // Raised in finally, so handlers are notified after success, a data update failure
                // or termination. Any other exception still propagates after the event fires.
                ReportPreviewGenerated(this, EventArgs.Empty);
                ReportOutputUtility.DebugTestGarbageCollect();
            }
        }
    }
}
