// Stand-in for the missing QueryBuildingTools (used by SqlDataAccessProvider and 073), written from its callers:
// it turns the columns a formula engine collected into an ad hoc SELECT, and a saved filter into its WHERE text.
// Filter values go into the query as parameters kept on the engine; RunAdHocQuery binds them to its command.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataAccess.SqlServer
{
    /// <summary>
    /// Builds SQL Server query text from a formula engine's joins and columns and from saved filter
    /// rows. AddParameter numbers every filter value in a list kept on the engine itself, so the
    /// engine that built the text is the one to pass to AddQueryParameters when the query runs.
    /// </summary>
    public static class QueryBuildingTools
    {
        /// <summary>
        /// Shared by every caller in the process, so each write takes the lock. The comparer
        /// ignores case, so "Name" and "NAME" register once.
        /// </summary>
        private static readonly HashSet<string> _translatedColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers a column whose stored text is translated (glossary) before it is shown or matched.</summary>
        public static void ColumnNeedsTranslation(string columnName)
        {
            lock (_translatedColumns)
                _translatedColumns.Add(columnName);
        }

        internal static CommonFormulaEngine CreateFormulaEngine_DisableAliasing_ResetEngineData(CreateNewFormulaEngine createFormulaEngine, CommonFormulaEngine oldEngine)
        {
            // The delegate gets the previous engine, which may be null, as when the filter
            // overloads below start a fresh one.
            var engine = createFormulaEngine(oldEngine);
            // Every engine made here has aliasing off and its data reset before the caller adds
            // anything to it.
            engine.DisableAliasing = true;
            engine.ResetEngineData();
            return engine;
        }

        /// <summary>The SELECT over the engine's joins for the given fields, restricted by the WHERE text.</summary>
        internal static string BuildAdHocQuery(DbTransaction transaction, CommonFormulaEngine engine, FieldFormulasCollection fieldFormulas, string whereClause, TempTableBuildLevel buildLevel)
        {
            // The FROM text is built after both calls, from whatever the engine's JoinHash holds
            // at that point.
            engine.LoadDataColumns(fieldFormulas);
            engine.BuildQuerySelectClause(fieldFormulas, out var innerSelect, out var outerSelect, out var groupBy);
            var sql = new StringBuilder(innerSelect);
            sql.Append("\nfrom ").Append(BuildFromClause(engine));
            if (!string.IsNullOrEmpty(whereClause))
                sql.Append("\nwhere ").Append(whereClause);
            // With no outer select the inner query is the whole result, e.g. "select ...\nfrom
            // dbo.T MAIN\nwhere (...)".
            if (string.IsNullOrEmpty(outerSelect))
                return sql.ToString();
            // Otherwise the inner query becomes a derived table named ad_hoc_query, the outer
            // select reads from it, and the group-by text is appended right after that alias.
            return outerSelect + "\nfrom (\n" + sql + "\n) ad_hoc_query" + groupBy;
        }

        /// <summary>The query of one saved filter (its lines only, no fields); the engine built for it is returned.</summary>
        internal static string BuildAdHocQuery(out CommonFormulaEngine engine, CreateNewFormulaEngine createFormulaEngine, ICommonDataService relatedDataService,
            FilterConfigurationDataSet filterCriteria, int filterId)
        {
            // A null old engine asks the delegate for a fresh one. This engine collects both the
            // filter's columns and any parameters its lines add.
            engine = CreateFormulaEngine_DisableAliasing_ResetEngineData(createFormulaEngine, null);
            // A new, empty visited set starts the loop check at this filter. No transaction is
            // passed and forReports is false.
            var where = BuildFilterQuery(null, createFormulaEngine, filterCriteria, filterId, engine, out var fieldFormulas, new Dictionary<int, bool>(), relatedDataService, false);
            var sql = BuildAdHocQuery(null, engine, fieldFormulas, where, TempTableBuildLevel.None);
            // The text stands alone (it becomes a query reference), so no value can travel beside it.
            if (Parameters(engine, false) != null)
                throw new NotSupportedException("A filter with typed-in values cannot be used as a stand-alone query.");
            return sql;
        }

        /// <summary>The WHERE text of a saved filter: its lines joined by AND (match all) or OR; empty when nothing restricts.</summary>
        internal static string BuildFilterQuery(DbTransaction transaction, CreateNewFormulaEngine createFormulaEngine, FilterConfigurationDataSet filterCriteria, int filterId,
            CommonFormulaEngine engine, out FieldFormulasCollection fieldFormulas, Dictionary<int, bool> processedFilterIds, ICommonDataService relatedDataService, bool forReports)
        {
            // The out collection is assigned before any early return, so callers get an empty
            // collection rather than an unassigned one.
            fieldFormulas = new FieldFormulasCollection();
            // A null data set or an unknown id gives the empty string, which BuildAdHocQuery
            // treats as no WHERE clause.
            var filter = filterCriteria?.Filter.FindByFilterID(filterId);
            if (filter == null)
                return string.Empty;
            // processedFilterIds holds the filters on the current chain of subfilter calls.
            // Meeting one again means a filter leads back to itself, which would otherwise recurse
            // without end.
            if (processedFilterIds.ContainsKey(filterId))
                throw new InvalidOperationException(InvariantCulture.Format("Filter {0} refers to itself through its subfilters.", filterId));
            processedFilterIds[filterId] = true;

            var conditions = new List<string>();
            foreach (var line in filter.GetFilterLineRowsByFilterFilterLine())
            {
                // The row state is tested first because reading the columns of a deleted DataRow
                // throws. Lines with no base type, or with the all method, add no condition.
                if (line.RowState == System.Data.DataRowState.Deleted || line.IsFilterBaseTypeIDNull() || line.IsMethodAll)
                    continue;
                string condition;
                // A subfilter line is replaced by that filter's whole WHERE text, built on the
                // same engine so its parameter numbering continues. The subfilter's field formulas
                // are discarded.
                if (!line.IsSubfilterFilterIDNull())
                    condition = BuildFilterQuery(transaction, createFormulaEngine, filterCriteria, line.SubfilterFilterID, engine, out _, processedFilterIds, relatedDataService, forReports);
                else
                    condition = BuildLineCondition(engine, CommonVariable.GetDataColumnExpression(line.FilterBaseTypeRow.FilterColumn, engine), line);
                // Lines that yield null or empty text are dropped. Each kept condition is
                // parenthesised, so an OR inside a subfilter cannot bind with an outer AND.
                if (!string.IsNullOrEmpty(condition))
                    conditions.Add("(" + condition + ")");
            }
            // Removing the id on the way out limits the check to the current chain, so one
            // subfilter may sit under two different lines without being taken for a loop.
            processedFilterIds.Remove(filterId);
            // Example: kept lines "a = @filter_value_0" and "b > @filter_value_1" with MatchAll
            // give "(a = @filter_value_0) and (b > @filter_value_1)". With no kept lines the
            // result is empty.
            return string.Join(filter.MatchAll ? " and " : " or ", conditions);
        }

        /// <summary>"column = value" for the formula's column, the value passed as a parameter.</summary>
        internal static string BuildAnyEqualsFilterText(DbTransaction transaction, CreateNewFormulaEngine createFormulaEngine, CommonFormulaEngine engine, string filterFormula, string filterValue)
        {
            // Without an engine a new one is made here, and the parameter is stored on it.
            engine = engine ?? CreateFormulaEngine_DisableAliasing_ResetEngineData(createFormulaEngine, null);
            return CommonVariable.GetDataColumnExpression(filterFormula, engine) + " = " + AddParameter(engine, filterValue);
        }

        /// <summary>Adds to the command the values that the engine's query text names.</summary>
        internal static void AddQueryParameters(DbCommand command, CommonFormulaEngine engine)
        {
            // create is false, so a query without filter values leaves ScratchHash untouched and
            // adds nothing.
            var parameters = Parameters(engine, false);
            if (parameters == null)
                return;
            foreach (var pair in parameters)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = pair.Key;
                // A null value is sent as DBNull.Value, the form ADO.NET uses for SQL NULL.
                parameter.Value = pair.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }

        private static string BuildLineCondition(CommonFormulaEngine engine, string column, FilterConfigurationDataSet.FilterLineRow line)
        {
            // Selected rows with a value make the line an IN list and take precedence over
            // from/to. These values are written into the text in invariant culture, not as
            // parameters.
            var selected = line.GetFilterSelectRows().Where(s => !s.IsSelectedNull()).Select(s => s.Selected.ToString(CultureInfo.InvariantCulture)).ToArray();
            if (selected.Length > 0)
                return column + " in (" + string.Join(", ", selected) + ")";

            // Null from and to become empty strings, so the length tests below treat missing and
            // empty alike.
            string from = line.IsFromValueNull() ? string.Empty : line.FromValue;
            string to = line.IsToValueNull() ? string.Empty : line.ToValue;
            // An operator stored in the to field names the method. Otherwise a non-empty to means
            // a range and an empty one a single value. Example: from "5", to "" gives "col =
            // @filter_value_0"; from "", to "10" gives "col <= @filter_value_0".
            FilterMethod method = FilterMethodHelper.IsValueAnOperator(to) ? FilterMethodHelper.ConvertFromOperator(to)
                : to.Length > 0 ? FilterMethod.Range : FilterMethod.Single;
            switch (method)
            {
                case FilterMethod.Single:
                case FilterMethod.Is:
                case FilterMethod.Exact:
                    // A single value with an empty from gives null, so the caller drops the line.
                    return from.Length == 0 ? null : column + " = " + AddParameter(engine, from);
                case FilterMethod.IsNot:
                    // Rows where the column is null are included explicitly, because "<>" is never
                    // true against NULL in SQL.
                    return "(" + column + " <> " + AddParameter(engine, from) + " or " + column + " is null)";
                case FilterMethod.GreaterThan:
                    return column + " > " + AddParameter(engine, from);
                case FilterMethod.GreaterThanEquals:
                    return column + " >= " + AddParameter(engine, from);
                case FilterMethod.LessThan:
                    return column + " < " + AddParameter(engine, from);
                case FilterMethod.LessThanEquals:
                    return column + " <= " + AddParameter(engine, from);
                case FilterMethod.IsBlank:
                    // The cast to nvarchar(max) lets a column of any type be compared with an
                    // empty string. Null also counts as blank.
                    return "(" + column + " is null or cast(" + column + " as nvarchar(max)) = N'')";
                case FilterMethod.IsNotBlank:
                    return "(" + column + " is not null and cast(" + column + " as nvarchar(max)) <> N'')";
                case FilterMethod.IsSelected:
                    return column + " = 1";
                case FilterMethod.IsNotSelected:
                    // Null counts as not selected, matching how null counts as blank above.
                    return "(" + column + " = 0 or " + column + " is null)";
                case FilterMethod.BeginsWith:
                    // AddParameter runs twice, so the same from value travels as two parameters,
                    // e.g. "left(col, len(@filter_value_0)) = @filter_value_1".
                    return "left(" + column + ", len(" + AddParameter(engine, from) + ")) = " + AddParameter(engine, from);
                case FilterMethod.EndsWith:
                    return "right(" + column + ", len(" + AddParameter(engine, from) + ")) = " + AddParameter(engine, from);
                case FilterMethod.Contains:
                    // charindex takes the text to find first and the searched column second. A
                    // result above 0 means it was found.
                    return "charindex(" + AddParameter(engine, from) + ", " + column + ") > 0";
                case FilterMethod.Range:
                    // With both ends the range is inclusive through between. One end alone gives
                    // an open range, and neither end gives no condition.
                    if (from.Length > 0 && to.Length > 0)
                        return column + " between " + AddParameter(engine, from) + " and " + AddParameter(engine, to);
                    return from.Length > 0 ? column + " >= " + AddParameter(engine, from)
                        : to.Length > 0 ? column + " <= " + AddParameter(engine, to) : null;
                default:
                    return null;
            }
        }

        private static string AddParameter(CommonFormulaEngine engine, object value)
        {
            var parameters = Parameters(engine, true);
            // Names are numbered by the count already stored on the engine, first @filter_value_0,
            // then @filter_value_1. This keeps them unique across one engine's whole query,
            // subfilters included.
            var name = "@filter_value_" + parameters.Count.ToString(CultureInfo.InvariantCulture);
            parameters.Add(new KeyValuePair<string, object>(name, value));
            return name;
        }

        private static List<KeyValuePair<string, object>> Parameters(CommonFormulaEngine engine, bool create)
        {
            // The list sits in ScratchHash under this class's Type. A missing entry reads as null
            // and is created only when create is true.
            var parameters = engine.ScratchHash[typeof(QueryBuildingTools)] as List<KeyValuePair<string, object>>;
            if (parameters == null && create)
                engine.ScratchHash[typeof(QueryBuildingTools)] = parameters = new List<KeyValuePair<string, object>>();
            return parameters;
        }

        /// <summary>The FROM text: the engine's tables (the main one first) cross joined, each with its child joins.</summary>
        private static string BuildFromClause(CommonFormulaEngine engine)
        {
            // Roots are the ChildTableLink values of JoinHash, the one aliased MAIN (in any case)
            // first. OrderBy is stable, so the rest keep their order, and RequiredCrossJoins
            // follow.
            var roots = engine.JoinHash.Values.OfType<ChildTableLink>()
                .OrderBy(link => string.Equals(link.TableAlias, "MAIN", StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .Concat(engine.RequiredCrossJoins).ToList();
            if (roots.Count == 0)
                throw new InvalidOperationException("The formulas name no table to select from.");
            var sb = new StringBuilder();
            for (int i = 0; i < roots.Count; i++)
            {
                // Example: roots MAIN and X give "dbo.A MAIN" with its joins, then "cross join
                // dbo.B X" with its joins.
                if (i > 0)
                    sb.Append("\ncross join ");
                sb.Append(TableSource(roots[i]));
                AppendChildJoins(engine, sb, roots[i]);
            }
            return sb.ToString();
        }

        private static void AppendChildJoins(CommonFormulaEngine engine, StringBuilder sb, ChildTableLink parent)
        {
            // Children are taken in ordinal alias order, so the same links always produce the same
            // text.
            foreach (var child in parent.Children.Values.OfType<ChildTableLink>().OrderBy(c => c.TableAlias, StringComparer.Ordinal))
            {
                // The engine chooses per child between an inner join and a left outer join; the
                // left outer join keeps parent rows that have no match.
                sb.Append(engine.UseInnerJoin(child, parent) ? "\ninner join " : "\nleft outer join ").Append(TableSource(child)).Append(" on ");
                // Columns pair up by position, and Zip stops at the shorter list. Example: parent
                // MAIN with column Id and child C with ParentId give "MAIN.Id = C.ParentId".
                var on = child.ParentColumns.Zip(child.ChildColumns, (p, c) => parent.TableAlias + "." + p + " = " + child.TableAlias + "." + c).ToArray();
                // With no column pairs the condition is "1 = 1", which joins every row.
                sb.Append(on.Length == 0 ? "1 = 1" : string.Join(" and ", on));
                // Recursing right after the ON text places each child's own joins directly after
                // it, depth first.
                AppendChildJoins(engine, sb, child);
            }
        }

        private static string TableSource(ChildTableLink link)
        {
            // A link with its own select text becomes a derived table under its alias. Otherwise
            // the table is read from the dbo schema.
            return string.IsNullOrEmpty(link.TableSelect)
                ? "dbo." + link.TableName + " " + link.TableAlias
                : "(" + link.TableSelect + ") " + link.TableAlias;
        }
    }
}
