/*
 * Carries a client export's input: the rows go to the base argument, while the destinations and
 * service are stored as the references given, without null checks, and read by ClientExporter
 * through getter-only properties.
 */
using System.Collections.Generic;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    public class ExportClientArgument : ExportArgument<GridRow>
    {
        private readonly IExportClientService _service;
        private readonly List<ExportDestination> _exportDestinations;

        /// <param name="rows">Items to be exported</param>
        /// <param name="exportDestinations">Export destination</param>
        /// <param name="service">Export service</param>
        public ExportClientArgument(
			List<GridRow> rows,
            List<ExportDestination> exportDestinations,
            IExportClientService service)
            : base(rows)
        {
            _exportDestinations = exportDestinations;

            _service = service;
        }

        public IExportClientService Service
        {
            get { return _service; }
        }

        public List<ExportDestination> ExportDestinations
        {
            get { return _exportDestinations; }
        }
    }
}
