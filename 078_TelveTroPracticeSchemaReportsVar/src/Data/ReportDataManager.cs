/*
 * Runs a batch of report queries, one per row of the Report_Parameter table, and stores each
 * sorted result table in a copy of the report information data set. GetReportData drives the loop.
 * AdvanceToNextReport loads each row's options and source data into one shared formula engine. The
 * where clause and field formulas are then built from that state, the caller's delegates run the
 * query, and PerformPostQueryOperations evaluates formula columns, records has_data, gathers
 * sub-report keys and sorts. Sub-report tables rely on the keys that a SubReportKeys instance
 * gathered while the MAIN table was processed. The remaining static methods translate filter
 * variables and validate filter data by saving a working copy through the data service.
 */
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
/// <summary>
/// Per-report state is replaced on each AdvanceToNextReport call: the _current fields,
/// _additionalSorts and _fieldFormulas. The readonly fields hold settings for the whole batch.
/// </summary>
public class ReportDataManager
{
	#region Fields
	/// <summary>
	/// Polled between reports and between rows. A cancelled session ends the report loop and cuts
	/// the row loops short.
	/// </summary>
	private readonly ReportBatchManager                     _reportBatchManager;
	private readonly PracticeReportFormulaEngine            _engine;
	/// <summary>
	/// The working copy that is returned to the caller. Each processed result table is added here
	/// under its result table name, and a name already present makes PerformPostQueryOperations
	/// throw.
	/// </summary>
	private readonly DataSet                                _reportInformation;
	private readonly DataTable                              _fieldFormulaTable;
	private readonly DataTable                              _reportParameterTable;
	private readonly bool                                   _isReport;
	private readonly bool                                   _aggregatesEnabled;
	/// <summary>
	/// True only when engine info asks to summarize the detail group by firm and the known-failure
	/// flag is off. It is read through SummarizingDataIntoSingleFirmRow, which also requires the
	/// MAIN table.
	/// </summary>
	private readonly bool                                   _summarizingDataIntoSingleFirmRow;
	private readonly ReadOnlyCollection<SummaryGrouping>    _summaryGroupingList;
	private readonly DetailLine2Info                        _detailLine2Info;
	/// <summary>
	/// Shared with the engine info. It receives the main select text and the sorted row lists per
	/// result table, and stays null when the context has no engine info.
	/// </summary>
	private readonly CachedReportData                       _cachedReportData;
	
	/// <summary>
	/// Row of Report_Parameter for the report being processed. Its has_data column is written back
	/// after the query and read again by the next AdvanceToNextReport call.
	/// </summary>
	private DataRow                  _currentReportParameterRow;
	private string                   _currentResultTableName;
	/// <summary>
	/// Set by ApplySubReportFilter to a format string with a {0} slot for the key column. It is
	/// reset to null at the start of each report.
	/// </summary>
	private string                   _currentSubReportFunctionFilter;
	private ReportSourceData         _currentSourceData;
	private List<ReportSortBy>       _additionalSorts;
	private FieldFormulasCollection  _fieldFormulas;
	/// <summary>
	/// Created while the MAIN result is processed and kept for later sub-report tables, which need
	/// its keys to filter or group their rows.
	/// </summary>
	private SubReportKeys            _subReportKeys;
	/// <summary>
	/// Starts at -1 so the first AdvanceToNextReport call moves to row 0.
	/// </summary>
	private int                      _currentReportIndex = -1;
	#endregion
	
	#region Constructors
	/// <summary>
	/// Without engine info in the context, the three flags stay false and the summary, detail-line
	/// and cache fields stay null.
	/// </summary>
	private ReportDataManager (PracticeReportFormulaEngine engine, DataSet reportInformation, DataSet context)
	{
		VariableDefinitionLoader.LoadForFormulaEngine ();
		
		_reportBatchManager     = ReportDataContext.GetReportBatchManager (context);
		
		_engine                 = engine;
		_reportInformation      = reportInformation;
		
		// Both tables must exist in reportInformation. The name indexer returns null for a missing
		// table, and the later Select and Rows calls depend on these tables.
		_fieldFormulaTable      = reportInformation.Tables[ "Field_Formula"   ];
		_reportParameterTable   = reportInformation.Tables[ "Report_Parameter"];
		
		ReportEngineInfo engineInfo = ReportDataContext.GetReportEngineInfo (context);
		
		if( engineInfo != null )
		{
			_isReport                       = ReportDefinition.IsReportLayout (engineInfo.ReportType);
			_aggregatesEnabled              = engineInfo.AggregatesEnabled;
			_summarizingDataIntoSingleFirmRow       = engineInfo.SummarizeDetailGroupForDetailByFirm && ! engineInfo.SummarizeDetailGroupKnownUnitTestFailure;
			_summaryGroupingList            = engineInfo.SummaryGroupingList;
			_detailLine2Info                = engineInfo.DetailLine2Info;
			_cachedReportData               = engineInfo.CachedReportData;
			_cachedReportData.PoundError    = engine.PoundError;
			_cachedReportData.Unspecified   = engine.Unspecified;
		}
	}
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Returns an empty string when the pair maps the original variable to nothing and the
	/// bracketed formula is exactly that variable; both callers treat an empty result as a signal
	/// to drop the filter. Otherwise FilterBasePair.Translate does the work, with substring
	/// matching requested for custom-field formulas and for originals that name industry code or
	/// Production And Billing Posted.
	/// </summary>
	public static string ReplaceOriginalFilterWithActualFilter ( string         filterFormula
	                                                           , string         filterFormulaWithBrackets
	                                                           , FilterBasePair filterBasePair
	                                                           )
	{
		if( filterBasePair.ActualFilterBaseVariable.Length == 0
		 && filterBasePair.OriginalFilterBaseVariable.EqualsIgnoreCase (filterFormulaWithBrackets)
		  ) return string.Empty;
		
		// The industry-code test ignores case, while the Production And Billing Posted test is
		// case-sensitive.
		bool matchSubstrings = StringOrdinal.StartsWith (filterFormula, "[KEY(Custom Field Row(")
		                    || StringOrdinal.StartsWith (filterFormula, "[Custom Field ")
		                    || filterBasePair.OriginalFilterBaseVariable.ContainsIgnoreCase("industry code")
		                    || filterBasePair.OriginalFilterBaseVariable.Contains           ("Production And Billing Posted")
		                     ;
		
		return filterBasePair.Translate (filterFormula, matchSubstrings);
	}
	
	/// <summary>
	/// Translates every link of each source filter chain through every destination pair. It adds
	/// the original filter object to the destination unless its name was empty from the start or
	/// some link translated to empty. Names are rewritten in place, so the source filters change as
	/// well.
	/// </summary>
	public static void CopyTranslatedSourceDataFilters ( [NotNull] ReportSourceData source
	                                                   , [NotNull] ReportSourceData destination
	                                                   )
	{
		foreach( SourceDataFilter original in source.SourceDataFilters )
		{
			// Don't add invisible filters that remain empty.
			bool add = original.FieldName.Length > 0;
			
			// The walk stops at the end of the AdditionalFilter chain or as soon as add turns
			// false.
			for( SourceDataFilter filter  = original
			   ; filter != null &  add
			   ; filter  = filter.AdditionalFilter
			   )
			{
				foreach( FilterBasePair filterBasePair in destination.FilterBasePairs )
				{
					// Each pair is applied to the output of the previous one, so the pairs are
					// chained in list order.
					filter.FieldName = ReplaceOriginalFilterWithActualFilter (
						filter.FieldName, "[" + filter.FieldName + "]", filterBasePair );
					
					// Clear to comply with the comment above and remove an invalid relational expression.
					if( filter.FieldName.Length == 0 ) add = false;
				}
			}
			
			if( add ) destination.SourceDataFilters.Add (original);
		}
	}
	
	/// <summary>
	/// Finds the generated column name for a formula in one result table. With aggregates enabled
	/// the aggregate function must also match, and a null function matches only rows whose
	/// aggregate_function is NULL. With aggregates off, the function is ignored. When several rows
	/// match, the first row from Select wins. No match gives an empty string, which AddSortBy
	/// treats as no sort.
	/// </summary>
	public static string GetFieldFormulaFieldName   ( [NotNull] DataTable fieldFormulaTable
	                                                , [NotNull] string resultTableName
	                                                ,           string formulaText
	                                                , [CanBeNull] string aggregateFunction
	                                                ,           bool aggregatesEnabled
	                                                )
	{
		string filterText = PracticeFormula.FormatSelectEquals ("result_table_name", resultTableName, "formula_text", formulaText);
		
		if( aggregatesEnabled )
		{
			filterText = StringFormatter.Format
				(
					"{0} AND {1}"
				  , filterText
				  , aggregateFunction == null ? "aggregate_function IS NULL"
				                              : PracticeFormula.FormatSelectEquals
				                                    (
				                                    	"aggregate_function",
				                                    	aggregateFunction
				                                    )
				);
		}
		
		DataRow[] fieldFormulaRows = fieldFormulaTable.Select (filterText);
		
		if( fieldFormulaRows.Length == 0 ) return string.Empty;
		
		return ( string )fieldFormulaRows[ 0 ][ "field_name" ];
	}
	
	/// <summary>
	/// Returns every Field_Formula row for the given result table. CreateFieldFormulas turns each
	/// row into a FieldFormula.
	/// </summary>
	public static DataRow[] SelectFieldFormulaRows   ( DataTable fieldFormulaTable
	                                                 , string    resultTableName
	                                                 )
	{
		return fieldFormulaTable.Select (PracticeFormula.FormatSelectEquals ("result_table_name", resultTableName));
	}
	
	/// <summary>
	/// Signature of the caller's builder that turns a filter configuration into SQL filter text.
	/// GetReportData passes a fresh processedFilterIds dictionary and forReports true. The field
	/// formulas it outputs are added ahead of the layout formulas.
	/// </summary>
	public delegate string BuildFilterQuery (
		                                     DbTransaction                     transaction,
		                                           FilterConfigurationDataSet  filterCriteria   ,
		                                           int                         filterId         ,
		                                           CommonFormulaEngine         engine           ,
		                                     out   FieldFormulasCollection     fieldFormulas    ,
		                                           Dictionary<int, bool>       processedFilterIds,
		                                     [NotNull]
		                                           ICommonDataService          relatedDataService,
		                                           bool                        forReports       );
	
	/// <summary>
	/// Works on copies of reportInformation and context, so the caller's data sets keep their
	/// state, and returns the copy with one added table per processed report. runAdHocQuery must
	/// fill the supplied data set with the result as its first table. The loop ends when the rows
	/// run out, when the session is cancelled, after an empty MAIN table, or once the main select
	/// text has been built.
	/// </summary>
	[NotNull]
	public static DataSet GetReportData
		                        ( DbTransaction                transaction
		                        , [NotNull]      DataSet       reportInformation
		                        , [NotNull]      DataSet       context
		                        , [NotNull]      IDataService  dataService
		                        , [NotNull]      SqlDataAccessProvider sqlDataAccessProvider
		                        , BuildFilterQuery             buildFilterQuery
		                        , Func<   DbTransaction
		                             , CommonFormulaEngine
		                             , FieldFormulasCollection
		                             , string    // WHERE clause
		                             , string  > buildAdHocQuery
		                        , Action < DbTransaction
		                             , CommonFormulaEngine
		                             , FieldFormulasCollection
		                             , string    // WHERE clause
		                             , DataSet>  runAdHocQuery
		                        )
	{
		DataSet             reportInformationCopy = reportInformation.Copy();
		DataSet             contextCopy = context.Copy();
		
		// One engine serves every report in the batch. AdvanceToNextReport resets and reconfigures
		// it for each row.
		PracticeReportFormulaEngine engine  = new PracticeReportFormulaEngine (dataService, contextCopy);

		var                 manager = new ReportDataManager (engine, reportInformationCopy, contextCopy);
		
		while( manager.AdvanceToNextReport() )
		{

			string whereClause = string.Empty;

			FieldFormulasCollection filterFormulas = null;
			
			// When a finished main select is cached, no where clause is built and an empty one is
			// passed on.
			if( manager.MainTableSelectWithFilter == null )
			{
				string filterQuery = string.Empty;

				// The MAIN table, and sub-reports not filtered by MAIN's keys, use the user's
				// filter. A key-filtered sub-report instead gets OR-ed key filters added to its
				// source data, which CreateWhereClause picks up below.
				if( manager.IsMainTable || ! manager.IsSubReportFilteredByKeys )
				{
					// The filter data set is translated through the current FilterBasePairs before
					// the builder sees it.
					var result = buildFilterQuery (transaction, manager.GetTranslatedFilterDataSet(), engine.Options.FilterKey, engine, out filterFormulas, new Dictionary< int, bool >(), engine.DataService, true);
					filterQuery = result;
				}
				else
				{
					manager._subReportKeys.ApplySubReportFilter (manager);
				}
				
				
				whereClause = manager.CreateWhereClause(transaction, sqlDataAccessProvider, manager._currentSourceData);
				// Joins the two parts only when both are present. For example, a source condition
				// '(a)' and a filter query 'b' give '((a)) AND (b)'.
				whereClause = filterQuery.Length == 0 ? whereClause
				            : whereClause.Length == 0 ? filterQuery
				            : StringFormatter.Format ("({0}) AND ({1})", whereClause, filterQuery);
			}

			
			// Formulas returned by buildFilterQuery come first, followed by the layout and sort
			// formulas. filterFormulas stays null when the builder was not called.
			FieldFormulasCollection fieldFormulas = manager.CreateFieldFormulas (filterFormulas);
			
			// In this mode the cache holds a where condition rather than a finished query. The ad
			// hoc select is rewritten around that condition instead of being run.
			if( manager.BuildingMainTableSelectWithFilter )
			{
				var selectWithFilter = buildAdHocQuery (transaction, engine, fieldFormulas, whereClause);
				
				// The generated text must contain the nested select marker and end with the
				// closing alias line. Otherwise it throws before any rewriting.
				int nestedSelectIndex = StringOrdinal.IndexOf (selectWithFilter, NestedSelect);
				
				if     ( nestedSelectIndex    == -1
				      || ! StringOrdinal.EndsWith (selectWithFilter, "\n)\nas X")
				       )
					throw new InvalidOperationException (VariableStrings.ErrorMessage_MissingNestedSelect (dataService.LanguageProvider.Language));
				
				// Everything before the nested select becomes 'select * from'. For example,
				// 'select a, b from\n(\nselect c' turns into 'select * from\n(\nselect c'.
				selectWithFilter = SelectAllFrom + selectWithFilter.Substring (nestedSelectIndex);
				
				
				const string selectPrimaryKeyLine = "\n\t{0}.*,";
				string primaryKeyLine = StringFormatter.Format (selectPrimaryKeyLine, manager._currentSourceData.PrimaryTable);
				
				// The marker must appear exactly once so that the Replace below inserts the
				// primary-table line in one place only.
				int selectAllFromNestedSelectIndex = StringOrdinal.IndexOf (selectWithFilter, SelectAllFromNestedSelect);
				
				if     ( selectAllFromNestedSelectIndex    == -1
				      || selectAllFromNestedSelectIndex != StringOrdinal.LastIndexOf (selectWithFilter, SelectAllFromNestedSelect)
				       )
					throw new InvalidOperationException (VariableStrings.ErrorMessage_MissingSelectAll (dataService.LanguageProvider.Language));
				
				// Inserts '\n\t<PrimaryTable>.*,' right after the inner select keyword, so the
				// inner query also returns every column of the primary table.
				selectWithFilter  = selectWithFilter.Replace (SelectAllFromNestedSelect, SelectAllFromNestedSelect + primaryKeyLine);
				
				// The stored where condition is appended after the rewritten select. The result
				// starts with the prefix that GotMainTableSelectWithFilter recognises as a
				// finished query.
				manager._cachedReportData.MainTableSelectWithFilter = StringFormatter.Format ("\n\n{0} where {1}\n\n", selectWithFilter, manager._cachedReportData.MainTableSelectWithFilter);
				
				// No further reports are processed once the main select text exists, and no result
				// table is added for MAIN.
				break;
			}
			else
			{
				// The delegate fills this fresh data set, and PerformPostQueryOperations then
				// moves its first table into the report information.
				DataSet queryData = InvariantCulture.NewDataSet (null);


				runAdHocQuery (transaction, engine, fieldFormulas, whereClause, queryData);
				
				manager.PerformPostQueryOperations (queryData);
			}
		}

		
		// Context extended properties are copied onto the returned data set. Add throws if a key
		// is already present there.
		foreach (DictionaryEntry entry in contextCopy.ExtendedProperties)
		{
			reportInformationCopy.ExtendedProperties
				.Add (entry.Key, entry.Value);
		}
		
		return reportInformationCopy;
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Moves to the next Report_Parameter row and prepares the engine, the sorts and the formula
	/// collection for it. Returns false when the session is cancelled, when the rows are used up,
	/// or when the previous report was MAIN and came back without data.
	/// </summary>
	private bool AdvanceToNextReport()
	{
		// checked makes an overflowing index throw instead of wrapping to a negative row index.
		checked
		{
			++_currentReportIndex;
		}
		
		if( _reportBatchManager.CancelSession() || _currentReportIndex >= _reportParameterTable.Rows.Count )
			return false;
		
		// This test runs before the row changes, so IsMainTable and has_data still describe the
		// previous report. On the first call the result table name is null and the test is false.
		if( IsMainTable && ! (bool) _currentReportParameterRow[ "has_data" ])
			return false;
		
		_currentReportParameterRow       = _reportParameterTable.Rows[ _currentReportIndex ];
		_currentResultTableName          = (string) _currentReportParameterRow[ "result_table_name" ];
		_currentSubReportFunctionFilter  = null;
		
		// The row and table name must be set first, because PrepareEngineForCurrentReportOptions
		// reads the row's columns.
		_currentSourceData = PrepareEngineForCurrentReportOptions (_engine);
		
		// Fresh collections for the new report, which CreateFieldFormulas fills.
		_additionalSorts            = new List<ReportSortBy>();
		_fieldFormulas              = new FieldFormulasCollection();
		
		// Adjust runs after the source data is loaded because it needs that report's
		// FilterBasePairs. The third argument is true for every table except MAIN.
		_engine.Adjust             ( _summaryGroupingList
		                           , _currentSourceData.FilterBasePairs
		                           , ! IsMainTable
		                           , _detailLine2Info
		                           );
		
		return true;
	}
	
	/// <summary>
	/// Resets the engine and loads the current row's options and source data into it. It then turns
	/// the parameter filters into name/value pairs. Only filters flagged as parameters whose
	/// required option is blank or selected are kept, and a value that needs evaluation is replaced
	/// by the engine's evaluated text. The caller keeps the returned source data.
	/// </summary>
	[NotNull]
	internal ReportSourceData PrepareEngineForCurrentReportOptions ( PracticeReportFormulaEngine engine )
	{
		engine.ResetEngineData();
		
		if( (bool) _currentReportParameterRow["include_unposted"] )
		{
			// Flags the engine's data set to include unposted sheet entries, but only when the row
			// asks for it.
			engine.DataSet.ExtendedProperties.Add ("IncludeUnpostedSheetEntries", true);
		}
		
		// Options are loaded before the filter loop because IsRequiredOptionBlankOrSelected reads
		// engine.Options.
		engine.Options       = UserReportOptions.Deserialize ((string) _currentReportParameterRow[ "user_options" ], engine.DataService, null);
		
		ReportSourceData sourceData = ReportSourceData.Deserialize ((string) _currentReportParameterRow[ "source_data" ]);
		
		ArrayList parameterList = new ArrayList();
		
		foreach( SourceDataFilter filter in sourceData.SourceDataFilters )
		{
			if( filter.IsParameter && engine.Options.IsRequiredOptionBlankOrSelected (filter.RequiredOption) )
			{
				string filterValue = filter.FieldValue;
				
				if( filter.NeedsEvaluation )
				{
					filterValue = InvariantCulture.ToString (engine.EvaluateText (filterValue));
				}
				
				parameterList.Add (new NameValuePair( filter.FieldName, filterValue ) );
			}
		}
		
		// Replaces the previous report's parameters. An empty list gives an empty array.
		engine.Parameters = ( NameValuePair[] )parameterList.ToArray (typeof (NameValuePair));
		
		engine.PrepareEngineToHandleSubFilters (this);
		
		return sourceData;
	}
	
	/// <summary>
	/// Fills _fieldFormulas in three stages: formulas from the filter builder, then every
	/// Field_Formula row of the current result table, then one formula per additional sort.
	/// AddFieldFormula parses each one and throws with a message for that stage on a format error.
	/// Call this only after AdvanceToNextReport, which creates the empty collection.
	/// </summary>
	private FieldFormulasCollection CreateFieldFormulas (FieldFormulasCollection initialFieldFormulas)
	{	
		CultureInfo   languageInfo = LanguageInfo;
		
		if (initialFieldFormulas != null)
		{
			foreach (FieldFormula fieldFormula in initialFieldFormulas)
			{
				AddFieldFormula (fieldFormula, VariableStrings.ErrorMessage_FailedToParseFilterOptionFormula( languageInfo ) );
			}
		}
	
		DataColumn formulaTextColumn       = _fieldFormulaTable.Columns[ "formula_text"       ];
		DataColumn aggregateFunctionColumn = _fieldFormulaTable.Columns[ "aggregate_function" ];
		DataColumn fieldNameColumn         = _fieldFormulaTable.Columns[ "field_name"         ];
		
		foreach( DataRow fieldFormulaRow in SelectFieldFormulaRows (_fieldFormulaTable, _currentResultTableName) )
		{
			object aggregateFunctionSource = fieldFormulaRow[ aggregateFunctionColumn ];
			// A DBNull aggregate_function becomes null, meaning no aggregate.
			string aggregateFunction       = aggregateFunctionSource == DBNull.Value ? null : (string) aggregateFunctionSource;
			
			AddFieldFormula (( string )fieldFormulaRow[ fieldNameColumn ]
			                , aggregateFunction
			                , ( string )fieldFormulaRow[ formulaTextColumn ]
			                , VariableStrings.ErrorMessage_FailedToParseReportLayoutFormula( languageInfo ) );
		}
		
		// Additional sorts are skipped when detail is summarized into one firm row and when only
		// the main select text is being built.
		if( ! SummarizingDataIntoSingleFirmRow
		 && ! BuildingMainTableSelectWithFilter
		  )
		{
			// The list is split on '#' with empty entries dropped, so 'A##B' yields two sorts
			// named sort_1 and sort_2. The same name is used for the formula and for its
			// ReportSortBy.
			string[] additionalSorts = _currentSourceData.AdditionalSorts.Split(new char[] {'#'}, StringSplitOptions.RemoveEmptyEntries);
			
			for( int n = 0; n < additionalSorts.Length; ++n )
			{
				string fieldName  = InvariantCulture.Format ("sort_{0}", checked( n + 1 ));
				string formulaText= additionalSorts[ n ];
				
				// formulaText is passed by ref, so the formula parsed below is whatever text
				// IsDescendingSort leaves in it.
				SortDirection sortDirection = ReportSortBy.IsDescendingSort (ref formulaText) ? SortDirection.Descending : SortDirection.Ascending;
				
				_additionalSorts.Add(new ReportSortBy(fieldName, sortDirection));
				
				AddFieldFormula (fieldName, null, formulaText, VariableStrings.ErrorMessage_FailedToParseAdditionalSortFormula (languageInfo));
			}
		}
		
		return _fieldFormulas;
	}
	
	/// <summary>
	/// Moves the query's first table into the report information under the current result table
	/// name. Along the way it records has_data on the parameter row, evaluates the formula columns
	/// row by row, gathers sub-report keys for MAIN, and finally adds the sorted table.
	/// </summary>
	private void PerformPostQueryOperations ( [NotNull] DataSet queryData )
	{
		DataTable resultTable = queryData.Tables[ 0 ];
		
		// A DataTable can belong to only one DataSet, so it is removed from queryData before it is
		// added to _reportInformation.
		queryData.Tables.Remove (resultTable);
		resultTable.TableName = _currentResultTableName;
		
		// Each result table name may be processed only once. A repeat throws with a
		// comma-separated list of the tables already present, such as 'MAIN, SUB1'.
		if( _reportInformation.Tables.Contains ( _currentResultTableName ) )
		{
			throw new InvalidOperationException
				( StringFormatter.Format
					( VariableStrings.ErrorFormat_CannotProcessResultTableAgain (LanguageInfo)
					, _currentResultTableName
					, _reportInformation.Tables.Cast<DataTable>()
				                        .Aggregate (string.Empty, ( str, dt ) => str + dt.TableName + ", " )
				                        .TrimEnd(' ')
				                        .TrimEnd(',')
					)
				);
		}
		
		DataRowCollection rows = resultTable.Rows;
		
		if( rows == null )
			throw new InvalidOperationException (VariableStrings.ErrorMessage_CannotRetrieveResultTableRows (LanguageInfo));
		
		TimingTrace trace = new TimingTrace();
		trace.Begin (InvariantCulture.Format ("PerformPostQueryOperations():  {0} table:  {1} rows", _currentResultTableName, rows.Count), true );
		
		// An empty result still gets one placeholder row, evaluated with no current row. has_data
		// becomes false, which for MAIN stops the batch at the next AdvanceToNextReport.
		if( rows.Count == 0 )
		{
			_currentReportParameterRow[ "has_data" ] = false;
			
			_engine.CurrentRow = null;
			
			DataRow newRow = resultTable.NewRow();
			
			foreach( FieldFormula fieldFormula in _fieldFormulas )
			{
				DataColumn dataColumn = resultTable.Columns[ fieldFormula.FieldName ];
				
				// Only object-typed columns receive formula values. All other columns keep their
				// defaults in the placeholder row.
				if( dataColumn.DataType == typeof (object) )
				{
					SetResultRowColumnValue (newRow, dataColumn, fieldFormula);
				}
			}
			
			resultTable.Rows.Add( newRow );
		}
		else
		{
			_currentReportParameterRow[ "has_data" ] = true;
			
			// Keys are gathered only when the batch has more than one row and this is MAIN with a
			// sub-report link, and either the layout is a report or its source data filters
			// sub-reports by keys.
			bool initializeSubReportKeys = SubReportKeys.ShouldInitialize (this);
			
			if( initializeSubReportKeys )
			{
				_subReportKeys = new SubReportKeys( this, resultTable );
			}
			
			// More than one row means the firm-level summary did not collapse to a single row, and
			// this is reported back through the context as feedback.
			if( SummarizingDataIntoSingleFirmRow
			 && rows.Count != 1
			  )
			{
				ReportDataContext.AddReportQueryFeedbackMessage( _engine.Context, ReportQueryFeedback.QueryOptimizationCancelledForDetailByFirm );
			}
			
			// Avoid redundant processing on the same fieldFormula/dataColumn by saving the latter at the same time as the former
			// then restore the dataColumn from the fieldFormula within the loop.
			var fieldFormulaNeedsEvaluationList = new List< Tuple<FieldFormula, DataColumn> >();
			
			foreach (FieldFormula fieldFormula in _fieldFormulas)
			{
				if( fieldFormula.NeedsEvaluation )
				{
					trace.WriteDetail ("formula needs evaluation", fieldFormula.TextWithFormulas.RawText);
					
					DataColumn dataColumn = resultTable.Columns[ fieldFormula.FieldName ];
					
					fieldFormulaNeedsEvaluationList.Add( new Tuple<FieldFormula, DataColumn>( fieldFormula, dataColumn ) );
				}
			}
			
			// Rows are walked only when some formula needs evaluation or keys are being gathered.
			if( fieldFormulaNeedsEvaluationList.Count > 0 || initializeSubReportKeys )
			{
				int n = 0;
				
				foreach (DataRow newRow in rows)
				{
					// CancelSession receives the count of rows done so far. Breaking leaves the
					// later rows unevaluated and their keys not gathered.
					if( _reportBatchManager.CancelSession( n ) ) break;
					
					if( fieldFormulaNeedsEvaluationList.Count > 0 )
					{
						newRow.BeginEdit();
						
						_engine.CurrentRow = newRow;
						
						foreach( Tuple<FieldFormula, DataColumn> item in fieldFormulaNeedsEvaluationList )
						{
							FieldFormula fieldFormula = item.Item1;
							
							// Invalidates the formula's value for the row change before it is read
							// for this row.
							fieldFormula.TextWithFormulas.InvalidateValue( CurrentRowChangedReason.Instance );
							
							SetResultRowColumnValue (newRow, item.Item2, fieldFormula);
						}
						
						// AcceptChanges makes the evaluated values the row's original state, so
						// the row does not show as modified afterwards.
						newRow.EndEdit();
						newRow.AcceptChanges();
					}
					
					++n;
					// Keys are added even for rows where no formula needed evaluation.
					if( initializeSubReportKeys ) _subReportKeys.AddKey (newRow);
				}
				
				// The key filter text is built only when sub-reports will be filtered by these
				// keys. Otherwise the keys serve only for grouping in SortResults.
				if( initializeSubReportKeys && IsSubReportFilteredByKeys )
				{
					_subReportKeys.BuildSubReportFilter();
				}
			}
		}
		
		trace.End();

		// SortResults returns either the same table or a sorted copy, and that table is the one
		// that gets stored.
		DataTable sortedResultTable = SortResults (resultTable);
		_reportInformation.Tables.Add (sortedResultTable);
	}

	/// <summary>
	/// Returns true when the cache holds select text whose state matches finalQuery. With true, the
	/// text must start with the finished-query prefix that GetReportData writes; with false, the
	/// text must exist but not start with it. A null cache or null text gives false in both cases.
	/// </summary>
	internal static bool GotMainTableSelectWithFilter ( [CanBeNull] CachedReportData cachedReportData, bool finalQuery )
	{
		string mainTableSelectWithFilter = cachedReportData == null 
			                                 ? null 
			                                 : cachedReportData.MainTableSelectWithFilter;

		return mainTableSelectWithFilter != null
		    && StringOrdinal.StartsWith (mainTableSelectWithFilter, "\n\nselect * from\n(\nselect") == finalQuery;
	}
	
	/// <summary>
	/// Maps the current source data's primary table name to formula text. Names not listed give
	/// null.
	/// </summary>
	internal string ClientFormulaBasedOnPrimaryTable
	{
		get
		{
			switch (_currentSourceData.PrimaryTable)
			{
			case "Billing_Decision":              return "Invoice client(Billing Decision invoice(Billing Decision))";
			case "Billing_Decision_Collection":   return "Ledger Entry client(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))";
			case "Billing_Decision_Taxing_Authority": return "Invoice client(Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))";
			case "Accounts_Receivable_Detail":    return "Accounts Receivable Detail client(Accounts Receivable Detail)";
			case "Billing_Worksheet":             return "Billing Worksheet client(Billing Worksheet)";
			case "Client":                        return "Client";
			case "Contact":                       return "Contact client(Contact)";
			case "Engagement":                    return "Engagement client(Engagement)";
			case "Interaction":                   return "Interaction of  client(Interaction)";
			case "Invoice":                       return "Invoice client(Invoice)";
			case "Ledger_Entry":                  return "Ledger Entry client(Ledger Entry)";
			case "Ledger_Entry_Taxing_Authority_Summary": return "Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))";
			case "Production_And_Billing_Posted": return "Production And Billing Posted sheet entry  client(Production And Billing Posted)";
			case "Project":                       return "Engagement client(Project engagement(Project))";
			case "Schedule_Entry":                return "Schedule Item client(Schedule Entry schedule item(Schedule Entry))";
			case "Schedule_Item":                 return "Schedule Item client(Schedule Item)";
			case "Sheet_Entry":                   return "Sheet Entry client(Sheet Entry)";
			case "Task":                          return "Task engagement  client(Task)";
				
			default:                              return null;
			}
		}
	}
	
	/// <summary>
	/// True while the cache holds an unfinished condition for MAIN. It tells GetReportData to build
	/// the select text instead of running the query.
	/// </summary>
	internal bool BuildingMainTableSelectWithFilter => IsMainTable && GotMainTableSelectWithFilter (_cachedReportData, finalQuery: false);
	
	/// <summary>
	/// Returns the finished main select text for MAIN. Other tables, or a cache without finished
	/// text, give null.
	/// </summary>
	internal string MainTableSelectWithFilter => IsMainTable && GotMainTableSelectWithFilter (_cachedReportData, finalQuery: true) ? _cachedReportData.MainTableSelectWithFilter : null;
	
	private const string SelectAllFrom               = "select * from";
	private const string NestedSelect                = "\n(\nselect";
	/// <summary>
	/// GetReportData matches these markers ordinally against the generated SQL, so the builder must
	/// emit exactly these newline characters.
	/// </summary>
	private const string SelectAllFromNestedSelect   = SelectAllFrom + NestedSelect;
	
	/// <summary>
	/// Returns the OR-ed key filter only when one was built for the current report and its
	/// sub-report link is exactly '[Key(' + rowVariable + ')]'. The {0} slots take keyColumn, so
	/// '({0} in (3, 7))' with 'k.id' becomes '(k.id in (3, 7))'.
	/// </summary>
	internal string GetSubReportFunctionFilter (RowVariable rowVariable, string keyColumn)
	{
		return _currentSubReportFunctionFilter == null || _currentSourceData.SubReportLink != InvariantCulture.Format ("[Key({0})]", rowVariable)
			       ? null
			       : StringFormatter.Format (_currentSubReportFunctionFilter, keyColumn);
	}
	
	/// <summary>
	/// Holds the distinct integer link values read from the MAIN result table. They become IN-list
	/// chunks for sub-report filtering, or per-key row groups for report layouts.
	/// </summary>
	private sealed class SubReportKeys
	{
		internal SubReportKeys (ReportDataManager manager, DataTable resultTable)
		{
			_subReportLinkColumn        = GetSubReportLinkColumn (manager, resultTable);
			// Captured from MAIN's source data when the keys are gathered, not from the
			// sub-report's source data.
			IsSubReportFilteredByKeys   = manager._currentSourceData.IsSubReportFilteredByKeys;
		}

		private readonly DataColumn  _subReportLinkColumn;

		/// <summary>
		/// The HashSet drops duplicate keys, so each value appears once in the filters and in the
		/// dictionary. Its enumeration order is not defined.
		/// </summary>
		private readonly HashSet<int>         _distinctKeys  = new HashSet<int> ();
		/// <summary>
		/// Each StringBuilder holds at most 2100 comma-separated keys, with the trailing separator
		/// removed.
		/// </summary>
		private readonly List<StringBuilder>  _itemKeys      = new List<StringBuilder>();

		internal bool IsSubReportFilteredByKeys { get; private set; }

		internal static bool ShouldInitialize (ReportDataManager manager)
		{
			return manager._reportParameterTable.Rows.Count > 1
			    && manager.IsMainTable
			    && manager._currentSourceData.SubReportLink.Length > 0
			    && (manager._isReport || manager._currentSourceData.IsSubReportFilteredByKeys);
		}

		/// <summary>
		/// DBNull link values are skipped. Any other value must be a boxed int, or the cast throws.
		/// </summary>
		internal void AddKey (DataRow resultRow)
		{
			object item = resultRow[_subReportLinkColumn];
			if( item is DBNull ) return;

			_distinctKeys.Add ((int) item);
		}

		/// <summary>
		/// Groups a sub-report table's rows by link value, with one list per MAIN key, and sorts
		/// each list with comparer. When rows are grouped, each row's link value must be a non-null
		/// int found among the MAIN keys, or the cast or the lookup throws. A cancelled session
		/// returns the lists empty.
		/// </summary>
		internal Dictionary<int, List<DataRow>> BuildSubReportDictionary (ReportDataManager manager, DataTable resultTable, ReportDataComparer comparer)
		{
			Dictionary<int, List<DataRow>> subReportDictionary = new Dictionary<int, List<DataRow>>(_distinctKeys.Count);
			
			foreach (int item in _distinctKeys)
			{
				subReportDictionary.Add (item, new List<DataRow>());
			}
			
			if( ! manager._reportBatchManager.CancelSession() )
			{
				// The link column is found again in this table, using the current sub-report's
				// source data and field formulas.
				DataColumn subReportLinkColumn = GetSubReportLinkColumn (manager, resultTable);
				
				foreach( DataRow row in resultTable.Rows )
				{
					var key = (int) row[ subReportLinkColumn ];
					
					subReportDictionary[ key ].Add( row );
				}
				
				foreach (List<DataRow> target in subReportDictionary.Values)
				{
					target.Sort (comparer);
				}
			}
			
			return subReportDictionary;
		}

		/// <summary>
		/// Splits the distinct keys into chunks of up to 2100. For example, 4500 keys give chunks
		/// of 2100, 2100 and 300.
		/// </summary>
		internal void BuildSubReportFilter()
		{
			int addCount = 0;
			var itemKeys = new StringBuilder();
			
			foreach (int i in _distinctKeys)
			{
				InvariantCulture.AppendFormat (itemKeys, "{0}, ", i);
				// Limit set based on SQL Server's maxLimit of 2100.
				if( (addCount = checked( addCount + 1 )) == 2100 )
				{
					AddItemKeys (itemKeys);
					addCount = 0;
					itemKeys = new StringBuilder();
				}
			}
			
			// A final partial chunk is kept. With no keys at all, no chunk is added.
			if( addCount > 0 ) AddItemKeys (itemKeys);
		}
		
		private void AddItemKeys( StringBuilder itemKeys )
		{
			// Each key is followed by ', ', so removing two characters leaves a list such as '3,
			// 7'.
			itemKeys.Length -= 2;  // Strip the trailing ", ".
			
			_itemKeys.Add( itemKeys );
		}

		/// <summary>
		/// Adds one OR-ed filter per key chunk to a new AdditionalSourceData of the current
		/// sub-report, and stores the matching format string for GetSubReportFunctionFilter. It
		/// throws unless the link starts with '[Key(' and AdditionalSourceData is still null. With
		/// no chunks it returns without adding any key filter.
		/// </summary>
		internal void ApplySubReportFilter (ReportDataManager manager)
		{
			ReportSourceData sourceData = manager._currentSourceData;
			
			ValidateSubReportLink (manager, sourceData.SubReportLink);
			
			if( sourceData.AdditionalSourceData != null ) throw new ArgumentException ("AdditionalSourceData != null");
			
			if( _itemKeys.Count == 0 ) return;

			string subReportFunctionFilter = string.Empty;
			
			// The link with its brackets stripped is the condition that each key chunk filters on.
			string lastCondition    = PracticeFormulaUtility.StripBrackets( sourceData.SubReportLink );
			
			sourceData.CreateAdditionalSourceDataWithUseOr();

			foreach (StringBuilder itemKey in _itemKeys)
			{
				sourceData.AdditionalSourceData.AddFilterForKeys (lastCondition, itemKey);
				
				// Doubled braces keep a literal {0} for the key column. Chunks '3, 7' and '9'
				// build '{0} in (3, 7) or {0} in (9) or '.
				subReportFunctionFilter += InvariantCulture.Format ("{{0}} in ({0}) or ", itemKey);
			}
			
			// Removes the final ' or ' (four characters) and wraps the rest, giving '({0} in (3,
			// 7) or {0} in (9))'.
			manager._currentSubReportFunctionFilter = "(" + subReportFunctionFilter.Substring( 0, checked( subReportFunctionFilter.Length - 4 ) ) + ")";
		}
		
		private static void ValidateSubReportLink (ReportDataManager manager, string subReportLink)
		{
			if( ! StringOrdinal.StartsWith (subReportLink, "[Key(") )
				throw new ArgumentException (VariableStrings.ErrorMessage_SubReportLinkFormulaInvalid (manager.LanguageInfo));
		}
		
		/// <summary>
		/// Finds the result column generated for the current source data's sub-report link formula,
		/// looked up without an aggregate. A missing column throws.
		/// </summary>
		private static DataColumn GetSubReportLinkColumn ( ReportDataManager manager, DataTable resultTable )
		{
			ReportSourceData sourceData = manager._currentSourceData;
			
			ValidateSubReportLink( manager, sourceData.SubReportLink );
			
			string fieldName = manager.GetFieldFormulaFieldName( sourceData.SubReportLink, null );
			
			DataColumn subReportLinkColumn = resultTable.Columns[ fieldName ];
			
			if( subReportLinkColumn == null )
				throw new InvalidOperationException( VariableStrings.ErrorMessage_SubReportLinkColumnMissing( manager.LanguageInfo ) );
			
			return subReportLinkColumn;
		}
	}
	
	/// <summary>
	/// Result tables are told apart by name, and only the table named 'MAIN' counts as the main
	/// table.
	/// </summary>
	private bool IsMainTable => _currentResultTableName == "MAIN";
	
	/// <summary>
	/// Stays false until SubReportKeys exists, so GetReportData uses the normal filter path for
	/// sub-reports that have no keyed MAIN.
	/// </summary>
	private bool IsSubReportFilteredByKeys => _subReportKeys != null && _subReportKeys.IsSubReportFilteredByKeys;
	
	private bool SummarizingDataIntoSingleFirmRow => IsMainTable && _summarizingDataIntoSingleFirmRow;
	
	private CultureInfo LanguageInfo => _engine.LanguageInfo;
	#endregion
	
	#region Private Methods - field formula
	/// <summary>
	/// Shorthand for the static lookup, scoped to the current result table and this batch's
	/// aggregate setting.
	/// </summary>
	private string GetFieldFormulaFieldName ( string formulaText
	                                        , [CanBeNull] string aggregateFunction
	                                        )
	{
		return GetFieldFormulaFieldName( _fieldFormulaTable, _currentResultTableName, formulaText, aggregateFunction, _aggregatesEnabled );
	}
	
	/// <summary>
	/// Checks the aggregate function against the batch's aggregate setting, then builds the
	/// FieldFormula with the shared engine and passes it to the overload below.
	/// </summary>
	private void AddFieldFormula ( string fieldName
	                             , string aggregateFunction
	                             , string formulaText
	                             , string errorMessage
	                             )
	{
		PracticeFormulaEngine.ValidateAggregateFunction (aggregateFunction, _aggregatesEnabled);
		
		var fieldFormula = new FieldFormula (fieldName, aggregateFunction, formulaText, _engine);
		
		AddFieldFormula (fieldFormula, errorMessage);
	}
	
	/// <summary>
	/// Throws only for a formula whose parse error is a FormatError while at least one formula
	/// error is recorded. The message combines the caller's context text, the first recorded error
	/// and the raw formula text. Formulas with other parse errors are added like valid ones.
	/// </summary>
	private void AddFieldFormula (FieldFormula fieldFormula, string errorMessage)
	{
		foreach( Formula formula in fieldFormula.TextWithFormulas.Formulas )
		{
			if( formula.FormulaParsingError is FormatError
			 && fieldFormula.TextWithFormulas.FormulaErrors.Length > 0
			  )
			{
				CultureInfo languageInfo  = LanguageInfo;
				string      formulaError  = fieldFormula.TextWithFormulas.FormulaErrors[ 0 ].ErrorMessage;
				
				throw new ArgumentException (
					PracticeFormula.FormatError (errorMessage, formulaError, languageInfo) + Environment.NewLine +
					StringFormatter.Format (VariableStrings.ErrorFormat_FormulaText (languageInfo), fieldFormula.TextWithFormulas.RawText) );
			}
		}
		
		_fieldFormulas.Add (fieldFormula);
	}
	#endregion
	
	#region Private Methods - FilterConfigurationDataSet
	/// <summary>
	/// Returns the user's filter data, merged with the permanent system filter records and
	/// translated through each FilterBasePair of the current source data. The filter's list name is
	/// renamed when it equals a pair's original variable with spaces as underscores. Each line's
	/// filter column is translated, and a line whose column translates to empty is deleted.
	/// </summary>
	private FilterConfigurationDataSet GetTranslatedFilterDataSet()
	{
		FilterConfigurationDataSet filterData = MergeFilterDataWithPermanentSystemFilterRecords( _engine );
		
		if( _currentSourceData.FilterBasePairs.Count == 0 ) return filterData;
		
		// Only the filter chosen in the options is translated. If it is not found, the merged data
		// is returned without translation.
		FilterConfigurationDataSet.FilterRow filterData_Filter = filterData.Filter.FindByFilterID (_engine.Options.FilterKey);

		if( filterData_Filter != null )
		{
			foreach (FilterBasePair filterBasePair in _currentSourceData.FilterBasePairs)
			{
				if( filterData_Filter.FilterTypeRow.ListName == filterBasePair.OriginalFilterBaseVariable.Replace (" ", "_" ) )
				{
					filterData_Filter.FilterTypeRow.ListName  = filterBasePair.ActualFilterBaseVariable.Replace (" ", "_" );
				}
				
				foreach (FilterConfigurationDataSet.FilterLineRow filterData_FilterLine in filterData_Filter.GetFilterLineRowsByFilterFilterLine())
				{
					if( filterData_FilterLine.IsFilterBaseTypeIDNull() == false )
					{
						filterData_FilterLine.FilterBaseTypeRow.FilterColumn = ReplaceOriginalFilterWithActualFilter (
							filterData_FilterLine.FilterBaseTypeRow.FilterColumn,
							filterData_FilterLine.FilterBaseTypeRow.FilterColumn, filterBasePair);
						
						if ( filterData_FilterLine.FilterBaseTypeRow.FilterColumn.Length == 0) filterData_FilterLine.Delete();
					}
				}
			}
		}
		
		// AcceptChanges commits the edits and deletions, so the returned data set carries no
		// pending changes.
		filterData.AcceptChanges();
		
		return filterData;
	}
	#endregion
	
	#region Private Methods - SortResults
	/// <summary>
	/// Adds a sort for a group only when the group has a GroupBy and its SortOn formula has a
	/// column in the current result table. The lookup uses whatever text IsAggregateSort leaves in
	/// sortOn, with the Sum aggregate when it returns true.
	/// </summary>
	private void AddSortBy ( List<ReportSortBy> sortByList
	                       , ReportGroup        reportGroup
	                       )
	{
		if( reportGroup.GroupBy.Length > 0 )
		{
			string sortOn        = reportGroup.SortOn;
			string aggregateFunc = ReportSortBy.IsAggregateSort (ref sortOn) ? "Sum" : null;
			
			string formulaFieldName = GetFieldFormulaFieldName (sortOn, aggregateFunc);
			
			if( formulaFieldName.Length > 0 )
			{
				sortByList.Add( new ReportSortBy (formulaFieldName, reportGroup.SortDirection) );
			}
		}
	}
	
	/// <summary>
	/// Builds the sort order from the report groups, then the detail group, then the additional
	/// sorts. Report sub-reports get per-key sorted row lists in the cache, the report MAIN table
	/// gets one sorted list under key 0, and all other tables are rebuilt as a sorted copy. With
	/// fewer than two rows or no usable sort, the table is returned as is.
	/// </summary>
	private DataTable SortResults (DataTable resultTable)
	{
		var  sortByList = new List<ReportSortBy>();

		if( resultTable.Rows.Count > 1 )
		{
			UserReportOptions options = _engine.Options;
			
			foreach (ReportGroup reportGroup in options.ReportGroups)
			{
				AddSortBy (sortByList, reportGroup);
			}
			
			AddSortBy (sortByList, options.DetailGroup);
			sortByList.AddRange (_additionalSorts);
		}
		
		if (sortByList.Count == 0) return resultTable;
		
		var comparer = new ReportDataComparer( sortByList.ToArray(), _engine.DataService.GetFormatProvider() );
		
		// Sub-report rows of a report layout are grouped by MAIN keys, so those keys must have
		// been gathered while MAIN was processed.
		if ( _isReport && ! IsMainTable )
		{
			if (_subReportKeys == null)
				throw new InvalidOperationException( VariableStrings.ErrorMessage_SubReportKeysNotInitialized (LanguageInfo));
			
			Dictionary<int, List<DataRow>> subReportDictionary = _subReportKeys.BuildSubReportDictionary( this, resultTable, comparer );

			_cachedReportData.ResultTableSortedRows.Add( _currentResultTableName, subReportDictionary );
			
			return resultTable;
		}

		var dataRows = new List<DataRow>( resultTable.Rows.Count );
		
		// A cancelled session leaves the list empty, so nothing is sorted or copied.
		if( ! _reportBatchManager.CancelSession() )
		{
			foreach( DataRow dataRow in resultTable.Rows )
			{
				dataRows.Add( dataRow );
			}
		}
		
		dataRows.Sort (comparer);

		if( _isReport && IsMainTable )
		{
			var mainTable = new Dictionary<int, List<DataRow>>(){ { 0, dataRows } };
			
			_cachedReportData.ResultTableSortedRows.Add( _currentResultTableName, mainTable );
			
			return resultTable;
		}

		// Clone copies only the schema. Rows are loaded in sorted order with acceptChanges true,
		// and the old table is cleared after the copy.
		DataTable sortedResultTable = resultTable.Clone();
		
		sortedResultTable.BeginLoadData();
		
		// A cancellation between sorting and copying produces an empty sorted table.
		if( ! _reportBatchManager.CancelSession() )
		{
			foreach( DataRow dataRow in dataRows )
			{
				sortedResultTable.LoadDataRow( dataRow.ItemArray, true );
			}
		}
		
		sortedResultTable.EndLoadData();
		resultTable.Clear();
		
		return sortedResultTable;
	}
	#endregion
	
	#region Private Methods - CreateWhereClause
	/// <summary>
	/// Builds the SQL condition from the non-parameter filters whose required option is blank or
	/// selected, then recursively from AdditionalSourceData. Each filter chain is joined link by
	/// link and put in parentheses when it yields more than one piece, and chains are joined with
	/// UseOr. For filters A and B→C, where B joins C with OR and UseOr is false, the result is '(A
	/// AND (B OR C))'.
	/// </summary>
	private string CreateWhereClause ( DbTransaction         transaction,
	                                   SqlDataAccessProvider sqlDataAccessProvider,
	                                   [NotNull] ReportSourceData sourceData )
	{
		var filterText = new StringBuilder();
	
		foreach( SourceDataFilter sourceDataFilter in sourceData.SourceDataFilters )
		{
			if( ! sourceDataFilter.IsParameter
			     && _engine.Options.IsRequiredOptionBlankOrSelected (sourceDataFilter.RequiredOption)
			  )
			{
				int linkedBy = 0;
				
				var appendFilterText = new StringBuilder();
				bool useOr = false;
				
				for(SourceDataFilter filter  = sourceDataFilter
				  ; filter != null
				  ; filter  = filter.AdditionalFilter
				  )
				{
					string filterAppendText = GetFilterText (transaction, sqlDataAccessProvider, filter);
					
					if( ! string.IsNullOrEmpty( filterAppendText ) )
					{
						AppendFilterText( appendFilterText, useOr, filterAppendText );
						linkedBy = checked(linkedBy + 1);
					}
					
					// The join before the next link uses this link's AdditionalFilterUseOr, even
					// when this link produced no text.
					useOr = filter.AdditionalFilterUseOr;
				}
				
				if( linkedBy > 0 )
				{
					CloseFilterText( appendFilterText, linkedBy > 1 );
					AppendFilterText( filterText, sourceData.UseOr, appendFilterText.ToString() );
				}
			}
		}
		
		
		// The additional source data, such as the key chunks from ApplySubReportFilter, is joined
		// with this level's UseOr as one parenthesised part.
		if( sourceData.AdditionalSourceData != null && sourceData.AdditionalSourceData.SourceDataFilters.Count > 0 )
		{
			var additionalFilterText = CreateWhereClause( transaction, sqlDataAccessProvider, sourceData.AdditionalSourceData );
			
			if( ! string.IsNullOrEmpty( additionalFilterText ) )
			{
				AppendFilterText( filterText, sourceData.UseOr, additionalFilterText );
			}
		}
		
		// The whole clause is put in parentheses once, and only when it is non-empty. No filter
		// text gives an empty string.
		CloseFilterText( filterText, filterText.Length > 0 );
		
		return filterText.ToString();
	}

	/// <summary>
	/// Builds the SQL for one filter link. A non-null result from BuildAnyEqualsFilterText is used
	/// as is. Otherwise the field becomes a column expression and is rendered as a column-to-column
	/// comparison, a null check, or a value comparison guarded by 'is not null'.
	/// </summary>
	private string GetFilterText ( DbTransaction         transaction,
	                               SqlDataAccessProvider sqlDataAccessProvider,
	                               SourceDataFilter      filter )
	{		
		string clientKey = sqlDataAccessProvider.BuildAnyEqualsFilterText( transaction, _engine, filter.FieldName, filter.FieldValue );
		if( clientKey != null )
		{
			return clientKey;
		}
		
		string sql = CommonVariable.GetDataColumnExpression( "[" + filter.FieldName + "]", _engine );
		
		if( filter.FieldValueIsDataColumnExpression )
		{
			// Both sides are guarded. For fields a and b with '<' this gives '(a is not null AND b
			// is not null AND a < b)'.
			return StringFormatter.Format( "({0} is not null AND {2} is not null AND {0} {1} {2})",
			                               sql, filter.ComparisonOperator,
			                               CommonVariable.GetDataColumnExpression( "[" + filter.FieldValueForDataColumnExpression + "]", _engine ) );
		}
		
		if( filter.CoalesceValue.Length > 0 )
		{
			// Coalescing happens before the null check, so a coalesced field tested for null gives
			// a text such as 'coalesce(x, 0) is null'.
			sql = StringFormatter.Format( "coalesce({0}, {1})", sql, filter.CoalesceValue );
		}
		
		string value = filter.FieldValue;
		
		// A true value asks for 'is null' and a false one for 'is not null'. The raw FieldValue is
		// used, before any evaluation.
		if( filter.IsCheckForNull )
		{
			bool valueIsTrue = InvariantCulture.ToBoolean( value );
			return sql + ( valueIsTrue ? " is null" : " is not null" );
		}
		
		if( filter.NeedsEvaluation )
		{
			value = InvariantCulture.ToString( _engine.EvaluateText( value ) );
		}
		
		if( filter.ShouldQuoteValue )
		{
			// Quoting is applied after evaluation, to the evaluated text.
			value = PracticeFormula.GetStringForSql( value );
		}
		
		// For column t.amt, operator '>' and value 5 this gives 't.amt > 5', which is then wrapped
		// as '(t.amt is not null AND t.amt > 5)'. With coalesce value 0 the text stays
		// 'coalesce(t.amt, 0) > 5'.
		string unwrappedfilterText = StringFormatter.Format( "{0} {1} {2}", sql, filter.ComparisonOperator, value );
		
		// don't add additional wrapper if it is already a coalesce
		if( StringOrdinal.StartsWith( sql, "coalesce(" ) )
		{
			return unwrappedfilterText;
		}
		else
		{
			return StringFormatter.Format( "({0} is not null AND {1})", sql, unwrappedfilterText );
		}
	}
	
	private static FilterConfigurationDataSet MergeFilterDataWithPermanentSystemFilterRecords ( PracticeReportFormulaEngine engine )
	{
		return UserReportOptions.MergeFilterDataWithPermanentSystemFilterRecords( engine.Options.FilterDataSet, (IDataService) engine.DataService );
	}
	
	/// <summary>
	/// The separator is added only between parts, so the first part never gets a leading AND or OR.
	/// </summary>
	private static void AppendFilterText ( StringBuilder filterText, bool useOr, string appendText )
	{
		if( filterText.Length > 0 )
		{
			filterText.Append ( useOr ? " OR " : " AND " );
		}
		
		filterText.Append (appendText);
	}
	
	private static void CloseFilterText ( StringBuilder filterText, bool closeFilter )
	{
		if( closeFilter )
		{
			filterText.Insert (0, "(");
			filterText.Append (")");
		}
	}
	#endregion
	
	#region Private Methods - Helper Methods
	/// <summary>
	/// The formula's value is evaluated for whatever row the engine currently points at.
	/// PerformPostQueryOperations sets or clears that row first.
	/// </summary>
	private static void SetResultRowColumnValue( DataRow resultRow, DataColumn dataColumn, FieldFormula fieldFormula )
	{
		resultRow[ dataColumn ] = FormulaEngine.EvaluateResult( fieldFormula.TextWithFormulas.Value );
	}
	#endregion
	
	/// <summary>
	/// Checks filter data by saving it through the data service. The data is merged with the system
	/// records, copied into an untyped data set, trimmed to new filters and their valid lines, and
	/// sent to Update. Row and column errors from the three filter tables become a
	/// FilterStructureException. If the Filter or Filter_Line table is missing, or no line is left,
	/// it returns without saving.
	/// </summary>
	public static void ValidateFiltersWithTemporarySave ( FilterConfigurationDataSet filterData, IDataService dataService )
	{
		filterData = UserReportOptions.MergeFilterDataWithPermanentSystemFilterRecords( filterData, dataService );
		
		var workingDataSet = InvariantCulture.NewDataSet (null);
		
		workingDataSet.Merge( filterData );
		
		// FilterResult belongs to the typed data set but is not in the schema, so remove it from the working copy.
		workingDataSet.Relations.Remove("FilterFilterResult");
		// The relation and constraint are removed before the table, because a table that still
		// takes part in them cannot be removed from the collection.
		workingDataSet.Tables[ "FilterResult" ].Constraints.Remove( "FilterFilterResult" );
		workingDataSet.Tables.Remove( "FilterResult" );
		
		FilterProvider.AddUnderbarToDataSet( workingDataSet );
		
		DataTable filterLineTable = workingDataSet.Tables[ "Filter_Line" ];
		
		if( filterLineTable == null ) return;
		
		// Removing a row inside foreach would break the enumeration. So each removal breaks out,
		// and the scan restarts until a full pass removes nothing.
		bool deletedRows = true;
		while( deletedRows )
		{
			deletedRows = false;

			foreach (DataRow filterLineRow in filterLineTable.Rows)
			{
				object filterBaseType_KEY = filterLineRow[ "filter_base_type_KEY" ];
				
				// Lines with no filter base type, or a base type key of zero or less, are dropped.
				if( filterBaseType_KEY == DBNull.Value || (int) filterBaseType_KEY <= 0 )
				{
					filterLineTable.Rows.Remove( filterLineRow );
					deletedRows = true;
					break;
				}
				
				if( filterLineRow[ "filter_range_type_KEY" ] != DBNull.Value
				 && filterLineRow[ "to_value" ].ToString().Length == 0
				 && filterLineRow.GetChildRows( "FilterLineFilterSelect" ).Length >= 1
				  )
				{
					// This removes the requirement for a valid "[Operator:Selected]".
					filterLineRow[ "to_value" ] = "[Operator:Selected]";  
				}
			}
		}
		
		DataTable filterTable = workingDataSet.Tables[ "Filter" ];
		
		if( filterTable == null ) return;
		
		deletedRows = true;
		while( deletedRows )
		{
			deletedRows = false;
			
			foreach (DataRow filterRow in filterTable.Rows)
			{
				object filter_KEY = filterRow[ "filter_KEY" ];
				
				// Only filters with a key of zero or less that still have at least one line are
				// kept. Filters with positive keys are removed from the working copy.
				if( (int) filter_KEY > 0 || filterLineTable.Select( PracticeFormula.FormatSelectEquals( "filter_KEY", filter_KEY ) ).Length == 0 )
				{
					filterTable.Rows.Remove( filterRow );
					deletedRows = true;
					break;
				}
			}
		}

		// Nothing is saved when every line has been removed.
		if( filterLineTable.Rows.Count == 0 ) return;
		
		// Mark added rows with non-negative keys as modified before the update.
		
		TemporarilySaveFilters_MarkAddedRowsAsModified( workingDataSet.Tables[ "Filter"        ], "filter_KEY"        );
		TemporarilySaveFilters_MarkAddedRowsAsModified( workingDataSet.Tables[ "Filter_Line"   ], "filter_line_KEY"   );
		TemporarilySaveFilters_MarkAddedRowsAsModified( workingDataSet.Tables[ "Filter_Select" ], "filter_select_KEY" );
		
		// Update returns the data set to check, and its HasErrors flag drives the error report.
		workingDataSet = dataService.Update( workingDataSet );

		if (workingDataSet.HasErrors)
		{
			var errors = new StringBuilder( VariableStrings.ErrorMessage_FailedToProcessReportFilter( dataService.LanguageProvider.Language ) + "\n\n" );
			
			TemporarilySaveFilters_ExtractRowErrors( workingDataSet.Tables[ "Filter"        ], errors );
			TemporarilySaveFilters_ExtractRowErrors( workingDataSet.Tables[ "Filter_Line"   ], errors );
			TemporarilySaveFilters_ExtractRowErrors( workingDataSet.Tables[ "Filter_Select" ], errors );
			
			throw new FilterStructureException (errors.ToString());
		}
	}
	
	/// <summary>
	/// AcceptChanges turns an Added row into Unchanged, and writing column 1 back inside an edit
	/// makes it Modified, so it leaves the Added state. Column 1 is chosen by position. Rows with a
	/// DBNull or negative key stay Added.
	/// </summary>
	private static void TemporarilySaveFilters_MarkAddedRowsAsModified( DataTable table, string keyFieldName )
	{
		if( table != null )
		{
			foreach( DataRow row in table.Rows )
			{
				object KEY = row[ keyFieldName ];
				
				if( KEY != DBNull.Value && (int) KEY >= 0 && row.RowState == DataRowState.Added )
				{
					object name = row[ 1 ];
					
					row.AcceptChanges();
					row.BeginEdit();
					row[ 1 ] = name;
					row.EndEdit();
				}
			}
		}
	}
	
	/// <summary>
	/// For each row with errors, appends the row error and each non-empty column error, one per
	/// line. A null table adds nothing.
	/// </summary>
	private static void TemporarilySaveFilters_ExtractRowErrors( DataTable table, StringBuilder builder )
	{
		if( table != null )
		{
			foreach( DataRow row in table.Rows )
			{
				if( row.HasErrors )
				{
					if( row.RowError.Length > 0 )
					{
					    builder.Append( row.RowError );
					    builder.Append( "\n" );
					}

					foreach( DataColumn column in row.GetColumnsInError() )
					{
						string columnError = row.GetColumnError( column );
						
						if( columnError.Length > 0 )
						{
						    builder.Append( columnError );
						    builder.Append( "\n" );
						}
					}
				}
			}
		}
	}
}
}
