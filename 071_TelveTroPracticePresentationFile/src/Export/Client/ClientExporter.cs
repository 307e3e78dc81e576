/*
 * Runs a client export: opens the service's export session with the chosen destinations, exports
 * each row by key with per-row progress, and on cancellation stops the loop but still closes the
 * session.
 */
using System;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    public class ClientExporter : ExporterBase<ExportClientArgument, ExportResult>
    {
        protected override void DoWork(ExportClientArgument argument)
        {
            if (null == argument)
            {
                throw new ArgumentNullException("argument");
            }

            IExportClientService service = argument.Service;
            int count = argument.Items.Count;
            int index = 0;

            service.BeginExport(argument.ExportDestinations, Cancellation);
            foreach (GridRow source in argument.Items)
            {
                if (Cancellation.Pending)
                {
                    break;
                }
                var succeed = service.Export(source.Key);
                // Dividing as decimal and then truncating gives 33, 66, then 100 for three rows;
                // with no rows the loop never runs, so count is never zero here.
                ReportProgress(percent: (int)(100 * (decimal)++index / count), result: new ExportResult(source.ID, succeed, String.Empty));
            }
            service.EndExport();
        }
    }
}
