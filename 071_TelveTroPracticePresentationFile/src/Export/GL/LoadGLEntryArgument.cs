/*
 * Immutable carrier for one grid load. The base receives the target grid, and the date range and
 * service are kept for GridLoader.DoWork, which rejects a missing start or end date before loading
 * entries.
 */
using System;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
	public class LoadGLEntryArgument :
		LoadGridArgument<GridRow>
	{
		public LoadGLEntryArgument(
			IGridView<GridRow> grid,
			DateTime? startDate,
			DateTime? endDate,
			IExportGLEntryService service)
			: base(grid)
		{
			this._startDate = startDate;
			this._endDate = endDate;
			this._service = service;
		}

		public DateTime? StartDate
		{
			get { return _startDate; }
		}

		public DateTime? EndDate
		{
			get { return _endDate; }
		}

		public IExportGLEntryService Service
		{
			get { return _service; }
		}

		private readonly IExportGLEntryService _service;
		private readonly DateTime? _startDate;
		private readonly DateTime? _endDate;
	}
}
