/*
 * Collects the formulas of a set of custom reports into a field/formula table and per-report
 * parameter rows, sends both tables to the data service in one PrepareReports call, then answers
 * formula lookups from the data set it returns. Reports must be added first, and MainReport takes
 * the first one added as the main report; formulas are registered next, then CacheData runs once.
 * After that, AddReportFields, ResultTableHasData and the EvaluateXxxForCurrentDataRow methods
 * read the cached result. The field-name-to-column cache is shared by every report evaluated
 * through the engine, and Dispose clears it along with both data sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using SheetEntryType = TelveTro.PracticeSchema.Enumerations.SheetEntryType;

namespace TelveTro.Practice.Reports.Custom
{
	internal class CachedResultFormulaEngine : FormulaEngine, IDisposable
	{
		/// <summary>
		/// When updateData is null, CacheData uses the PrepareReports overload without update data.
		/// The two tables built here are the whole contents of _dataSet sent to the service.
		/// </summary>
		internal CachedResultFormulaEngine(DataSet updateData, IDataService dataService)
			: base(dataService, PracticeFormulaEngine.SubsetCriteria)
		{
			_updateData = updateData;
			_dataService = dataService;
			_dataSet = InvariantCulture.NewDataSet(null);

			ConvertDivideByZeroToZero = true;

			// Field and formula result table.
			_fieldFormulaTable = _dataSet.Tables.Add("Field_Formula");
			_fieldFormulaTable.Columns.Add("result_table_name"); // 0 (not a composite primary key column)
			_fieldFormulaTable.Columns.Add("formula_text"); // Non-primary key.
			_fieldFormulaTable.Columns.Add("aggregate_function"); // 2 [optional] (not a composite primary key column)
			_fieldNameColumn = _fieldFormulaTable.Columns.Add("field_name"); // 3
			// Only field_name is the key. Names come from one counter shared across all result
			// tables, so a name is unique in the engine and belongs to a single result table.
			_fieldFormulaTable.PrimaryKey = new[] { _fieldNameColumn };

			// Report parameter table.
			_reportParameterTable = _dataSet.Tables.Add("Report_Parameter");
			_resultTableNameColumn = _reportParameterTable.Columns.Add("result_table_name");
			_includeUnpostedSheetEntries = _reportParameterTable.Columns.Add("include_unposted", typeof(bool));
			_includeUnpostedSheetEntries.DefaultValue = false;
			_sourceDataColumn = _reportParameterTable.Columns.Add("source_data");
			_userOptionsColumn = _reportParameterTable.Columns.Add("user_options");
			// has_data is never set in LoadOptions, so locally it stays false; ResultTableHasData
			// reads it from the cached copy the data service returns.
			_reportParameterTable.Columns.Add("has_data", typeof(bool)).DefaultValue = false;
			// Keying on result_table_name lets ResultTableHasData use Rows.Find. Two reports with
			// the same result table name would make Rows.Add in LoadOptions throw a constraint
			// error.
			_reportParameterTable.PrimaryKey = new[] { _resultTableNameColumn };
		}

		public void Dispose()
		{
			// Repeated or re-entrant calls return without doing anything.
			if (_isDisposed || _isDisposing)
			{
				return;
			}

			try
			{
				_isDisposing = true;
				_fieldNameDataColumn.Clear();
				_dataSet.ClearAndDispose();
				// The cached set exists only after CacheData has stored a result.
				if (GotCachedData)
				{
					_cachedDataSet.ClearAndDispose();
				}
				GC.SuppressFinalize(this);
			}
			finally
			{
				// Set in finally so the engine counts as disposed even if clearing throws; later
				// calls then raise ObjectDisposedException.
				_isDisposed = true;
				_isDisposing = false;
			}
		}

		private void CheckForDisposal()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException(null);
			}
		}

		[NotNull]
		internal DataSet CachedDataSet
		{
			get
			{
				CheckForDisposal();
				// Throws until CacheData has stored a data set.
				if (!GotCachedData)
				{
					throw new InvalidOperationException("GotCachedData == false");
				}
				return _cachedDataSet;
			}
		}

		internal bool GotCachedData
		{
			get { return _cachedDataSet != null; }
		}

		internal bool ResultTableHasData(string resultTableName)
		{
			CheckForDisposal();
			var reportParameterTable = CachedDataSet.Tables["Report_Parameter"];
			// Finds the row by the result_table_name key. A missing row means no report with that
			// result table went through LoadOptions.
			var parameterRow = reportParameterTable.Rows.Find(resultTableName);
			if (parameterRow == null)
			{
				throw new InvalidOperationException("parameterRow == null");
			}
			return (bool)parameterRow["has_data"];
		}

		internal string AddFieldFormula(string resultTableName, string formulaText, [CanBeNull] string aggregateFunction)
		{
			CheckForDisposal();
			// The aggregate is validated before the page-field check, so an invalid aggregate
			// throws even for page fields.
			PracticeFormulaEngine.ValidateAggregateFunction(aggregateFunction, _aggregatesEnabled);

			// The [Page Number] and [Page Count] fields are added to all reports and must
			// be retrieved from the OutputTemplate when the report is output.
			if (formulaText.Contains("[Page Number]")
				|| formulaText.Contains("[Page Count]"))
			{
				// Callers get null and no row is added, so page fields never reach the data
				// service.
				return null;
			}

			var fieldName = GetFieldName(resultTableName, formulaText, aggregateFunction);

			// An empty name means no row matches this result table, formula and aggregate. For
			// example, the first two new formulas get field_1 and field_2, and registering the
			// first one again returns field_1 without adding a row.
			if (fieldName.Length == 0)
			{
				fieldName = InvariantCulture.Format("field_{0}", ++_formulaCount);
				// A null aggregate is stored as DBNull so the optional column holds no value.
				var aggregateFunctionValue = aggregateFunction != null ? (object)aggregateFunction : DBNull.Value;
				_fieldFormulaTable.Rows.Add(resultTableName, formulaText, aggregateFunctionValue, fieldName);
			}

			return fieldName;
		}

		internal void AddReport(CustomReport report)
		{
			CheckForDisposal();
			// Order matters: the first report added must be the main report, or MainReport throws.
			_customReports.Add(report);
		}

		internal void CacheData(ReportBatchManager reportBatchManager)
		{
			CheckForDisposal();
			// Data can be cached only once per engine.
			if (GotCachedData)
			{
				throw new InvalidOperationException("GotCachedData == true");
			}

			// Fills Report_Parameter before _dataSet is sent.
			LoadOptions();

			var mainReport = MainReport;
			var reportRequestDataSet = InvariantCulture.NewDataSet(null);
			reportRequestDataSet.SetFilterReportOptions(new ReportOptionsSingleFilterControl());
			reportRequestDataSet.SetReportBatchManager(reportBatchManager);
			reportRequestDataSet.SetReportEngineInfo(mainReport.GetReportEngineInfo(_aggregatesEnabled));

			var userReportRequestDataSet = mainReport.ReportRequest.Table.DataSet;
			var gotReportQueryFeedbackRequest = userReportRequestDataSet.GotReportQueryFeedbackRequest();
			// The feedback request is added to the engine's request set here, and messages are
			// copied back in finally. This copy happens only when PrepareReports returned a data
			// set, because _cachedDataSet is still null if the call threw.
			if (gotReportQueryFeedbackRequest)
			{
				reportRequestDataSet.AddReportQueryFeedbackRequest();
			}

			try
			{
				if (_updateData == null)
				{
					_cachedDataSet = _dataService.PrepareReports(_dataSet, reportRequestDataSet);
				}
				else
				{
					_cachedDataSet = _dataService.PrepareReports(_updateData, _dataSet, reportRequestDataSet);
				}
			}
			finally
			{
				if (_cachedDataSet != null)
				{
					if (gotReportQueryFeedbackRequest)
					{
						userReportRequestDataSet.CopyReportQueryFeedbackMessages(_cachedDataSet);
					}
				}
			}
		}

		internal void AddReportFields(CustomReport report)
		{
			CheckForDisposal();
			var cachedFieldFormulaTable = CachedDataSet.Tables["Field_Formula"];
			var cachedFieldFormulaRows = ReportDataManager.SelectFieldFormulaRows(cachedFieldFormulaTable, report.ResultTableName);
			var fieldFormulaRows = ReportDataManager.SelectFieldFormulaRows(_fieldFormulaTable, report.ResultTableName);
			// Compares row counts for this result table between the local and returned tables. A
			// mismatch means the returned set does not match what was registered.
			if (fieldFormulaRows.Length != cachedFieldFormulaRows.Length)
			{
				throw new InvalidOperationException("fieldFormulaRows.Length");
			}

			// Field names are taken from the local table, in its row order.
			foreach (var fieldFormulaRow in fieldFormulaRows)
			{
				report.Fields.Add((string)fieldFormulaRow[_fieldNameColumn]);
			}
		}

		internal string GetFieldName(string resultTableName, string formulaText, [CanBeNull] string aggregateFunction)
		{
			CheckForDisposal();
			PracticeFormulaEngine.ValidateAggregateFunction(aggregateFunction, _aggregatesEnabled);
			return ReportDataManager.GetFieldFormulaFieldName(_fieldFormulaTable, resultTableName, formulaText, aggregateFunction, _aggregatesEnabled);
		}

		internal void AggregatesEnabled()
		{
			_aggregatesEnabled = true;
		}

		public override object EvaluateFormula(string formula)
		{
			throw new NotSupportedException();
		}

		internal object EvaluateFormulaForCurrentDataRow(CustomReport report, string fieldName)
		{
			CheckForDisposal();
			// Null is returned when the report has no current row to read.
			if (report.CurrentEvaluateRow == null)
			{
				return null;
			}

			DataColumn dataColumn;
			// The cache is keyed by field name only. The column found on the first lookup is
			// reused for every later row, whichever report asks.
			if (!_fieldNameDataColumn.TryGetValue(fieldName, out dataColumn))
			{
				dataColumn = report.CurrentEvaluateRow.Table.Columns[fieldName];
				_fieldNameDataColumn.Add(fieldName, dataColumn);
			}
			var result = report.CurrentEvaluateRow[dataColumn];
			return EvaluateResult(result);
		}

		public override object EvaluateText(string textToEvaluate)
		{
			throw new NotSupportedException();
		}

		internal object EvaluateTextForCurrentDataRow(CustomReport report, string formulaText)
		{
			CheckForDisposal();
			// If the text matches a formula registered without an aggregate for this result table,
			// its value is read from the cached row. Otherwise the base engine evaluates the text.
			var fieldName = GetFieldName(report.ResultTableName, formulaText, null);
			if (fieldName.Length > 0)
			{
				return EvaluateFormulaForCurrentDataRow(report, fieldName);
			}
			var result = base.EvaluateText(formulaText);
			return EvaluateResult(result);
		}

		private CustomReport MainReport
		{
			get
			{
				// The List indexer throws ArgumentOutOfRangeException if no report has been added.
				var mainReport = _customReports[0];
				if (!mainReport.IsMainReport)
				{
					throw new InvalidOperationException("IsMainReport == false");
				}
				return mainReport;
			}
		}

		private static readonly object _validateFiltersLock = new object();

		private static void ValidateFilters(CustomReport mainReport, IDataService dataService)
		{
			// Work around a bizFILTER bug where a filter_row.filter_value cannot be cloned twice simultaneously within two different XML serializer instances.
			lock (_validateFiltersLock)
			{
				// Validation runs on a clone of the data service rather than on the engine's own
				// instance.
				var dataServiceClone = dataService.Clone();
				dataServiceClone.ValidateFilters(mainReport.UserOptions.FilterDataSet);
			}
		}

		private void LoadOptions()
		{
			var mainReport = MainReport;
			ValidateFilters(mainReport, _dataService);

			var includeUnpostedSheetEntries = false;
			var mainReportDefinitionGuid = mainReport.LicenseReportDefinitionGuid;
			// For this report definition, every parameter row gets include_unposted = true.
			if (mainReportDefinitionGuid.Equals(ReportDefinition.TimeExpenseJournalGuid))
			{
				includeUnpostedSheetEntries = true;
				if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase())
				{
					foreach (var sourceDataFilter in mainReport.CustomLayout.SourceData.SourceDataFilters)
					{
						// Only the first matching filter is changed. It becomes an IN list of the
						// time-entry and expense type values.
						if (sourceDataFilter.FieldName == "Key(Sheet Entry Sheet Entry Type(Sheet Entry))")
						{
							sourceDataFilter.ComparisonOperator = "IN";
							sourceDataFilter.FieldValue = InvariantCulture.Format("({0},{1})", (int)SheetEntryType.TimeEntry, (int)SheetEntryType.Expense);
							break;
						}
					}
				}
			}

			// Main invoice layouts take the user options string straight from the request; other
			// layouts serialize the main report's options.
			var userOptions = mainReport.CustomLayout.IsMainInvoiceLayout() ?
				(string)mainReport.ReportRequest["user_options"] :
				UserReportOptions.Serialize(mainReport.UserOptions);

			// The client key is read only for invoice or statement report types; otherwise it
			// stays null and no client parameter is added.
			var invoiceStatementClientKEY = ReportDefinition.IsInvoiceOrStatement(mainReport.CustomLayout.ReportType) ?
				InvariantCulture.ToString(mainReport.ReportRequest["client_KEY"]) : null;

			foreach (var report in _customReports)
			{
				var sourceData = report.CustomLayout.SourceData;
				if (report.IsMainReport)
				{
					// Translate the source data filters from the ones the <ReportController> saved from the <ClientReport(s)>.
					var sourceDataText = (string)report.ReportRequest["source_data"];
					// An empty saved source_data string leaves the main report's own filters
					// unchanged.
					if (sourceDataText.Length > 0)
					{
						var saved = ReportSourceData.Deserialize(sourceDataText);
						ReportDataManager.CopyTranslatedSourceDataFilters(saved, sourceData);
						if (saved.AdditionalSourceData != null)
						{
							// Saved additional source data needs a matching target in the layout,
							// or this throws.
							if (sourceData.AdditionalSourceData == null)
							{
								throw new InvalidOperationException("AdditionalSourceData == null");
							}
							ReportDataManager.CopyTranslatedSourceDataFilters(saved.AdditionalSourceData, sourceData.AdditionalSourceData);
						}
						foreach (var filterBasePair in saved.FilterBasePairs)
						{
							sourceData.FilterBasePairs.Add(filterBasePair);
						}
					}
				}
				else
				{
					// Copy the source data filters from the main report.
					// A subreport only limits source data filters if there is a one-to-one correspondence between
					// a master report <SubtotalLevel> and a subreport, where the subreport is grouped by client.
					// The <ClientReport(s)> always set the master and subreports' clients to the same client.
					// <CustomReportDefinitionClientReport.ReportOptionsFilterClient> links CustomReports in the old model only.
					// In the new model, the subreport's filtering is the same as the main report's
					// (i.e. the translated source data filters are copied from main report source data filters).
					if (!sourceData.IsSubReportFilteredByKeys)
					{
						// A subreport that is not filtered by keys gets the main report's
						// translated filters.
						ReportDataManager.CopyTranslatedSourceDataFilters(mainReport.CustomLayout.SourceData, sourceData);
					}
				}
				if (invoiceStatementClientKEY != null)
				{
					// For invoices and statements, every report, including the main one, must be
					// filtered by keys, or this throws.
					if (!sourceData.IsSubReportFilteredByKeys)
					{
						throw new InvalidOperationException("IsSubReportFilteredByKeys == false");
					}
					sourceData.AddFilterAsParameter("invoice_statement_client_KEY", invoiceStatementClientKEY);
				}

				// One parameter row per report, keyed by its result table name.
				var reportParameterRow = _reportParameterTable.NewRow();
				reportParameterRow[_resultTableNameColumn] = report.ResultTableName;
				reportParameterRow[_includeUnpostedSheetEntries] = includeUnpostedSheetEntries;
				reportParameterRow[_userOptionsColumn] = userOptions;
				reportParameterRow[_sourceDataColumn] = ReportSourceData.Serialize(sourceData);
				_reportParameterTable.Rows.Add(reportParameterRow);
			}
		}

		private bool _isDisposed;
		private bool _isDisposing;
		private bool _aggregatesEnabled;
		private int _formulaCount;

		private readonly List<CustomReport> _customReports = new List<CustomReport>();
		private readonly IDataService _dataService;
		private readonly DataSet _updateData;
		private readonly DataSet _dataSet;
		private DataSet _cachedDataSet;
		private readonly Dictionary<string, DataColumn> _fieldNameDataColumn = new Dictionary<string, DataColumn>();

		private readonly DataTable _fieldFormulaTable;
		private readonly DataColumn _fieldNameColumn;

		private readonly DataTable _reportParameterTable;
		private readonly DataColumn _resultTableNameColumn;
		private readonly DataColumn _includeUnpostedSheetEntries;
		private readonly DataColumn _sourceDataColumn;
		private readonly DataColumn _userOptionsColumn;
	}
}
