/*
 * Runs the export on the worker: it opens the service with the destinations and cancellation,
 * exports each row by key, reports percent done with that row's result, and always ends the
 * export.
 */
using System;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	public class StaffExporter : ExporterBase<ExportStaffArgument, ExportResult>
	{
		#region Do Work

		protected override void DoWork(ExportStaffArgument argument)
		{
			if (argument == null) throw new ArgumentException("argument");

			IExportStaffService service = argument.Service;

			int totalRows = argument.Items.Count;
			int currentRow = 0;

			service.BeginExport(argument.ExportDestinations, Cancellation);

			foreach (GridRow row in argument.Items)
			{
				// Breaking out still reaches EndExport, so the service closes the export after a
				// cancel.
				if (Cancellation.Pending)
				{
					break;
				}

				bool result = service.Export(row.Key);

				// Percent done truncates toward zero, e.g. row 1 of 3 gives 33; with no rows the
				// loop never runs, so there is no division by zero.
				ReportProgress(decimal.ToInt32(100m * ++currentRow / totalRows),
					new ExportResult(row.ID, result, ""));
			}

			service.EndExport();
		}

		#endregion
	}
}
