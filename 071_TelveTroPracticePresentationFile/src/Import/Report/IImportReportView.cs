/*
 * Adds to the import view an import path with a change event and validity flag, a report-row grid,
 * and a delete-imported-files choice.
 */
using System;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
	public interface IImportReportView
		: IImportView
	{
		event EventHandler ImportPathChanged;
		string ImportPath { get; }
		Export.IGridView<ReportRow> Grid { get; }
		bool HasValidImportPath { get; }
		bool DeleteImportedFiles { get; }
	}
}
