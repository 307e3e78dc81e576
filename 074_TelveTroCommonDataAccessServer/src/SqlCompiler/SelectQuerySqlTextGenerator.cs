/*
 * Builds SQL SELECT text for relational operations by wrapping a base query as a derived table and
 * returning a new generator for each projection, rename, restriction, extension or natural join.
 * Each generator holds a FROM body, an optional WHERE predicate, the output column bindings and
 * the highest correlation suffix used. Joins paste the two FROM bodies together with an ON clause
 * built from the shared column names. Before an outer join, a side that is already filtered or
 * extended is first wrapped in its own subquery. Final text is produced by GetQueryText or, as a
 * nested table, by GetTablePrimaryText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using TelveTro.Common.DataService;
using TelveTro.Common.Collections;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
  public class SelectQuerySqlTextGenerator : ExtensibleQuerySqlTextGenerator
  {
    /// <summary>
    /// True if this query denotes more than a projection/selection of a base table.
    /// </summary>
    private readonly bool _nonTriviallyExtended;

    /// <summary>
    /// Body of the FROM clause: a parenthesised derived table with its alias, or a chain of joins
    /// built from such tables.
    /// </summary>
    [NotNull]
    private readonly string _from;
    /// <summary>
    /// Bindings referenced inside the FROM body, kept so ReferencedBindings still reports them when
    /// no output column mentions them.
    /// </summary>
    private readonly IEnumerable<ISymbolValueBinding> _innerReferencedBindings;
    /// <summary>
    /// Null means the query has no WHERE clause.
    /// </summary>
    private readonly ScalarSqlTextGenerator _wherePredicate;
    private readonly SinglyLinkedList<SymbolColumnBinding> _columns;

    public override string GetQueryText(bool allowDuplicateRows)
    {
      var select = _columns.Count == 0 ? "DISTINCT" : null;

      return SqlCompiler.MakeSqlSelectClause(select, ColumnBindings) + BuildFromWhereText();
    }

    public override IEnumerable<ISymbolValueBinding> ReferencedBindings
    {
      // Union of the bindings from the column expressions, the WHERE predicate (when present) and
      // the inner FROM body, with duplicates removed.
      get { return _columns.SelectMany(column => column.ReferenceGenerator.ReferencedBindings).Concat(_wherePredicate == null ? Enumerable.Empty<ISymbolValueBinding>() : _wherePredicate.ReferencedBindings).Concat(_innerReferencedBindings).Distinct(); }
    }

    public override ICollection<SymbolColumnBinding> ColumnBindings
    {
      get { return _columns; }
    }

    public override string GetTablePrimaryText(string correlationName)
    {
      // Wraps the whole query as a derived table, for example "(<select text>) AS
      // <correlationName>", so it can sit inside another FROM clause.
      return new StringBuilder("(").AppendIndentedBlock(GetQueryText(true)).Append(") AS ").Append(correlationName).ToString();
    }

    public override ExtensibleQuerySqlTextGenerator Rename(Symbol oldName, Symbol newName)
    {
      // Keeps the old column's reference generator, so only the output name changes and the SQL
      // expression stays the same.
      var oldColumn = GetColumnBinding(oldName);
      var newColumn = new SymbolColumnBinding(newName, oldColumn.ReferenceGenerator);

      var newColumns = _columns.Substitute(newColumn, x => x.Name == oldName, 1);

      return new SelectQuerySqlTextGenerator(LastCorrelationNameSuffixUsed, _from, _innerReferencedBindings, _wherePredicate, newColumns, _nonTriviallyExtended);
    }

    public SelectQuerySqlTextGenerator(QuerySqlTextGenerator baseQuery)
      : this(baseQuery, baseQuery.LastCorrelationNameSuffixUsed + 1)
    {
    }

    internal SelectQuerySqlTextGenerator(QuerySqlTextGenerator baseQuery, int correlationNameSuffix)
      : base(baseQuery.TableType, correlationNameSuffix)
    {
      // The alias produced here is the qualifier every new column reference uses to point into the
      // wrapped base query.
      var baseName = SqlCompiler.MakeCorrelationName(correlationNameSuffix);

      _wherePredicate = null;
      _from = baseQuery.GetTablePrimaryText(baseName);
      _innerReferencedBindings = baseQuery.ReferencedBindings;
      // Each base column becomes a plain reference to the same-named column of the aliased derived
      // table, typed as the base column's scalar type.
      _columns = baseQuery.ColumnBindings.Select(x => SymbolColumnBinding.CreateColumnBinding(x.Name, x.ReferenceGenerator.CommonType as CommonScalarType, baseName)).ToSinglyLinkedList();
    }

    private SelectQuerySqlTextGenerator(int lastCorrelationNameSuffixUsed, string from, IEnumerable<ISymbolValueBinding> innerReferencedBindings, ScalarSqlTextGenerator wherePredicate, SinglyLinkedList<SymbolColumnBinding> columns, bool nonTriviallyExtended)
      : base(new CommonTableType(columns.Select(c => new KeyValuePair<Symbol, CommonScalarType>(c.Name, c.ReferenceGenerator.ScalarType)), null), lastCorrelationNameSuffixUsed)
    {
      _from = from;
      _innerReferencedBindings = innerReferencedBindings.ToArray();
      _wherePredicate = wherePredicate;
      _columns = columns;
      _nonTriviallyExtended = nonTriviallyExtended;
    }

    public override ExtensibleQuerySqlTextGenerator Drop(IEnumerable<Symbol> columns)
    {
      var names = new HashSet<Symbol>(columns);
      // An empty drop list returns this generator unchanged.
      if (names.Count == 0)
        return this;
      var newColumns = _columns.Remove(x => names.Contains(x.Name));
      return new SelectQuerySqlTextGenerator(LastCorrelationNameSuffixUsed, _from, _innerReferencedBindings, _wherePredicate, newColumns, _nonTriviallyExtended);
    }

    public QuerySqlTextGenerator NaturalInnerJoin(SelectQuerySqlTextGenerator other)
    {
      var newPredicate = _wherePredicate;
      var newColumns = _columns;
      var newTriviality = _nonTriviallyExtended || other._nonTriviallyExtended;
      var commonColumns = ColumnNames.Intersect(other.ColumnNames).ToList();
      var headerText = new StringBuilder();
      // With no shared column names there is nothing to equate, so the two sources are combined as
      // a cross product.
      if (commonColumns.Count == 0)
      {
        headerText.Append(_from);
        headerText.Append("\r\nCROSS JOIN ");
        headerText.AppendIndentedBlock(other._from);
      }
      else
      {
        headerText.Append(_from);
        headerText.Append("\r\nINNER JOIN ");
        headerText.AppendIndentedBlock(other._from);
        AppendOnClause(headerText, this, other, commonColumns);
      }
      // Shared columns come from this side only, and the other side's remaining columns are added
      // after them.
      foreach (var nonCommonColumn in other.ColumnNames)
      {
        if (!commonColumns.Contains(nonCommonColumn))
          newColumns.Push(other.GetColumnBinding(nonCommonColumn));
      }
      // For an inner join both WHERE predicates can be ANDed after the join, because filtering
      // each input before the join or the joined rows after it gives the same result.
      newPredicate = GetMergedPredicate(newPredicate, other._wherePredicate);

      return new SelectQuerySqlTextGenerator(
        lastCorrelationNameSuffixUsed: Math.Max(LastCorrelationNameSuffixUsed, other.LastCorrelationNameSuffixUsed),
        from: headerText.ToString(),
        innerReferencedBindings: _innerReferencedBindings.Union(other._innerReferencedBindings).Union(CommonColumnBindingReferences(this, other, commonColumns)).ToArray(),
        wherePredicate: newPredicate,
        columns: newColumns,
        nonTriviallyExtended: newTriviality);
    }

    public QuerySqlTextGenerator NaturalLeftOuterJoin(SelectQuerySqlTextGenerator inner)
    {
      // A filtered or computed inner side is wrapped first so its WHERE applies before the join;
      // applied afterwards, it would remove the null-extended rows the outer join produces.
      if (inner._nonTriviallyExtended || inner._wherePredicate != null)
        inner = new SelectQuerySqlTextGenerator(inner, NextCorrelationNumber(this, inner));

      var newPredicate = _wherePredicate;
      var newColumns = _columns;
      var newTriviality = _nonTriviallyExtended || inner._nonTriviallyExtended;
      var headerText = new StringBuilder(_from);
      headerText.Append("\r\nLEFT OUTER JOIN ");
      headerText.AppendIndentedBlock(inner._from);
      var commonColumns = ColumnNames.Intersect(inner.ColumnNames).ToList();
      if (commonColumns.Count == 0)
        headerText.Append(" ON (1=1)");
      else
        AppendOnClause(headerText, this, inner, commonColumns);

      foreach (var nonCommonColumn in inner.ColumnNames)
      {
        if (!commonColumns.Contains(nonCommonColumn))
          newColumns.Push(inner.GetColumnBinding(nonCommonColumn).MakeNullable());
      }

      return new SelectQuerySqlTextGenerator(
        lastCorrelationNameSuffixUsed: Math.Max(LastCorrelationNameSuffixUsed, inner.LastCorrelationNameSuffixUsed),
        from: headerText.ToString(),
        innerReferencedBindings: _innerReferencedBindings.Union(inner._innerReferencedBindings).Union(CommonColumnBindingReferences(this, inner, commonColumns)).ToArray(),
        wherePredicate: newPredicate,
        columns: newColumns,
        nonTriviallyExtended: newTriviality);
    }

    public QuerySqlTextGenerator NaturalFullOuterJoin(SelectQuerySqlTextGenerator right)
    {
      if (right._wherePredicate != null || right._nonTriviallyExtended)
        right = new SelectQuerySqlTextGenerator(right, NextCorrelationNumber(this, right));

      var left = this;
      // Both sides are wrapped when filtered or extended, because no WHERE can follow a full outer
      // join without dropping unmatched rows. This is why the result's predicate is null.
      if (left._wherePredicate != null || left._nonTriviallyExtended)
        left = new SelectQuerySqlTextGenerator(left, NextCorrelationNumber(this, right));

      var newTriviality = left._nonTriviallyExtended || right._nonTriviallyExtended;

      var headerText = new StringBuilder(left._from);
      headerText.Append("\r\nFULL OUTER JOIN ");
      headerText.AppendIndentedBlock(right._from);
      var commonColumns = left.ColumnNames.Intersect(right.ColumnNames).ToList();
      if (commonColumns.Count == 0)
        headerText.Append(" ON (1=1)");
      else
        AppendOnClause(headerText, left, right, commonColumns);

      // Left-only columns become nullable, since rows matched only on the right side have no left
      // values.
      var newColumns = left._columns.Where(c => !commonColumns.Contains(c.Name)).Select(c => c.MakeNullable()).ToSinglyLinkedList();

      foreach (var nonCommonColumn in right._columns)
      {
        Symbol name = nonCommonColumn.Name;
        if (commonColumns.Contains(name))
        {
          var leftColumn = (ScalarSqlTextGenerator)left.GetReferenceGenerator(name);
          var rightColumn = (ScalarSqlTextGenerator)right.GetReferenceGenerator(name);
          newColumns.Push(new SymbolColumnBinding(name, new ScalarSqlTextGenerator(
            lastCorrelationNameSuffixUsed: SqlCompiler.MaxCorrelationNameSuffixUsed(leftColumn, rightColumn),
            text: "COALESCE(" + leftColumn.GetScalarText() + ", " + rightColumn.GetScalarText() + ")",
            type: leftColumn.ScalarType,
            referencedBindings: leftColumn.ReferencedBindings.Union(rightColumn.ReferencedBindings),
            isPredicateExpression: false,
            isConstantExpression: leftColumn.IsConstantExpression && rightColumn.IsConstantExpression)));
        }
        else
          newColumns.Push(right.GetColumnBinding(name).MakeNullable());
      }

      return new SelectQuerySqlTextGenerator(
        lastCorrelationNameSuffixUsed: Math.Max(left.LastCorrelationNameSuffixUsed, right.LastCorrelationNameSuffixUsed),
        from: headerText.ToString(),
        innerReferencedBindings: left._innerReferencedBindings.Union(right._innerReferencedBindings).Union(CommonColumnBindingReferences(left, right, commonColumns)).ToArray(),
        wherePredicate: null,
        columns: newColumns,
        nonTriviallyExtended: newTriviality);
    }

    private static int NextCorrelationNumber(params ExtensibleQuerySqlTextGenerator[] contexts)
    {
      // Returns one past the largest suffix already used, for example suffixes 3 and 5 give 6, so
      // a new alias cannot clash with an existing one.
      return contexts.Max(x => x.LastCorrelationNameSuffixUsed) + 1;
    }

    public override QuerySqlTextGenerator Restrict(ScalarSqlTextGenerator predicate)
    {
      // Repeated restrictions accumulate into one conjunction rather than nesting subqueries.
      predicate = GetMergedPredicate(_wherePredicate, predicate);

      return new SelectQuerySqlTextGenerator(Math.Max(predicate.LastCorrelationNameSuffixUsed, LastCorrelationNameSuffixUsed), _from, _innerReferencedBindings, predicate, _columns, _nonTriviallyExtended);
    }

    public override ExtensibleQuerySqlTextGenerator Extend(Symbol name, ScalarSqlTextGenerator definition)
    {
      // Remains trivial only when the new column is a plain reference to an existing column, which
      // only duplicates a column under another name. Any computed expression marks the query as
      // non-trivially extended.
      bool nonTriviallyExtended = _nonTriviallyExtended
        || !(definition is ColumnReferenceSqlTextGenerator) || !(ColumnNames.Contains(((ColumnReferenceSqlTextGenerator)definition).ColumnName));

      var newColumns = _columns;
      newColumns.Push(new SymbolColumnBinding(name, definition));

      return new SelectQuerySqlTextGenerator(Math.Max(definition.LastCorrelationNameSuffixUsed, LastCorrelationNameSuffixUsed), _from, _innerReferencedBindings, _wherePredicate, newColumns, nonTriviallyExtended);
    }

    internal static ScalarSqlTextGenerator GetMergedPredicate(ScalarSqlTextGenerator oldClause, ScalarSqlTextGenerator newClause)
    {
      if (oldClause == null)
        return newClause;
      if (newClause == null)
        return oldClause;

      // Produces "<old> AND <new>" from the two predicate texts. The suffix is taken from the new
      // clause, and the result is constant only when both inputs are.
      return new ScalarSqlTextGenerator(
        lastCorrelationNameSuffixUsed: newClause.LastCorrelationNameSuffixUsed,
        text: StringFormatter.Format("{0} AND {1}", oldClause.GetPredicateText(), newClause.GetPredicateText()),
        type: CommonScalarType.GetMutualSuperType(oldClause.ScalarType, newClause.ScalarType),
        referencedBindings: oldClause.ReferencedBindings.Union(newClause.ReferencedBindings),
        isPredicateExpression: true,
        isConstantExpression: oldClause.IsConstantExpression && newClause.IsConstantExpression);
    }

    public string BuildFromWhereText()
    {
      StringBuilder result = new StringBuilder();

      // The WHERE clause is emitted only when a predicate exists.
      result.Append("\r\nFROM ");
      StringTools.AppendIndentedBlock(_from, result);
      if (_wherePredicate != null)
      {
        result.Append("\r\nWHERE ");
        StringTools.AppendIndentedBlock(_wherePredicate.GetPredicateText(), result);
      }
      return result.ToString();
    }

    private static void AppendOnClause(StringBuilder str, ExtensibleQuerySqlTextGenerator left, ExtensibleQuerySqlTextGenerator right, IEnumerable<Symbol> joinColumns)
    {
      str.Append(" ON ");
      // Expects at least one column, because the first pair is written before the loop. Two
      // columns A and B give "<left A> = <right A> AND <left B> = <right B>".
      var columnCursor = joinColumns.GetEnumerator();
      columnCursor.MoveNext();
      var column = columnCursor.Current;
      str.AppendBlockWithHangingIndent(((ScalarSqlTextGenerator)left.GetReferenceGenerator(column)).GetScalarText());
      str.Append(" = ");
      str.AppendBlockWithHangingIndent(((ScalarSqlTextGenerator)right.GetReferenceGenerator(column)).GetScalarText());

      while (columnCursor.MoveNext())
      {
        column = columnCursor.Current;
        str.Append(" AND ");
        str.AppendBlockWithHangingIndent(((ScalarSqlTextGenerator)left.GetReferenceGenerator(column)).GetScalarText());
        str.Append(" = ");
        str.AppendBlockWithHangingIndent(((ScalarSqlTextGenerator)right.GetReferenceGenerator(column)).GetScalarText());
      }
    }

    private static IEnumerable<ISymbolValueBinding> CommonColumnBindingReferences(ExtensibleQuerySqlTextGenerator context1, ExtensibleQuerySqlTextGenerator context2, ICollection<Symbol> commonNames)
    {
      // Gathers, from both sides, the bindings behind each shared column, because those
      // expressions appear in the ON clause.
      return
        commonNames.Select(
          name =>
          context1.GetReferenceGenerator(name).ReferencedBindings).Aggregate(
            System.Linq.Enumerable.Empty<ISymbolValueBinding>(), 
            (accumulator, list) => accumulator.Union(list)).Union(
              commonNames.Select(
                name =>
                context2.GetReferenceGenerator(name).ReferencedBindings)
                .Aggregate(
                  System.Linq.Enumerable.Empty<ISymbolValueBinding>(),
                  (accumulator2, list2) => accumulator2.Union(list2)));

    }
  }
}
