/*
 * Bundles the grid rows chosen for export with the destinations they go to and the service that
 * exports each row; the base class keeps the rows, and StaffExporter reads all three back while it
 * runs on the worker.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    public class ExportStaffArgument : ExportArgument<GridRow>
    {
        #region Constructor

        /// <summary>
        /// Stores both lists by reference, so changes the caller makes to them later are seen here
        /// too.
        /// </summary>
        public ExportStaffArgument(List<GridRow> rows, List<ExportDestination> exportDestinations, IExportStaffService service) : base(rows)
        {
            _exportDestinations = exportDestinations;
            _service = service;
        }

        #endregion
        
        #region Properties

        public IExportStaffService Service
        {
            get { return _service; }
        }
        private readonly IExportStaffService _service;

        public List<ExportDestination> ExportDestinations
        {
            get { return _exportDestinations; }
        }
        private readonly List<ExportDestination> _exportDestinations;

        #endregion
    }
}
