/*
 * An immutable bundle passed to GridLoader: the target grid goes to the base class, together with
 * the filter row and the service. GridLoader throws if the service is null. The filter row may be
 * null, since the view returns null until its filter is ready.
 */
#region

using JetBrains.Annotations;
using FilterRow = TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow;

#endregion

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    [UsedImplicitly]
    public class LoadClientArgument : LoadGridArgument<GridRow>
    {
        private readonly IExportClientService _service;
        private readonly FilterRow _filterRow;

        public LoadClientArgument(IGridView<GridRow> grid, FilterRow filterRow, IExportClientService service) : 
            base(grid) 
        {
            _service = service;
            _filterRow = filterRow;
        }

        public IExportClientService Service
        {
            get { return _service; }
        }

        public FilterRow FilterRow
        {
            get { return _filterRow; }
        }
    }
}
