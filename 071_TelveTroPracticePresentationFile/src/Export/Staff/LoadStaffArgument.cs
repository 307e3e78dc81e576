using FilterRow = TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	/// <summary>What the staff grid loader needs: the grid, the chosen filter (null for all staff) and the service.</summary>
	public class LoadStaffArgument : LoadGridArgument<GridRow>
	{
		private readonly IExportStaffService _service;
		private readonly FilterRow _filterRow;

		public LoadStaffArgument(IGridView<GridRow> grid, FilterRow filterRow, IExportStaffService service) : base(grid)
		{
			_service = service;
			_filterRow = filterRow;
		}

		public IExportStaffService Service { get { return _service; } }

		public FilterRow FilterRow { get { return _filterRow; } }
	}
}
