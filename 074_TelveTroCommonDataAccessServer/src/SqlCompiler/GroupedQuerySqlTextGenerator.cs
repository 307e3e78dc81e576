/*
 * Builds a SELECT … GROUP BY query, with an optional HAVING, over a base query. Make turns the
 * base into a select generator and wraps it in another SELECT layer. It resolves the grouping
 * columns against that wrapper and renders the GROUP BY text once, then keeps only the grouping
 * columns as the output heading. Later calls produce new instances that share the base query and
 * the GROUP BY text. Restrict feeds HAVING and Extend adds output columns, while Rename changes
 * names and keys. Drop instead nests the grouped query inside a further SELECT.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.Collections;
    using TelveTro.Common.DataService;
    using TelveTro.Common.PrettyPrinting;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class GroupedQuerySqlTextGenerator : ExtensibleQuerySqlTextGenerator
    {
        /// <summary>
        /// Placeholder grouping column, used only when Make gets no grouping columns.
        /// </summary>
        private static readonly Symbol _dummyGroupByColumn = Symbol.Intern("_DUMMY_COLUMN_FOR_GROUP_BY_");

        private readonly ScalarSqlTextGenerator _havingPredicate;
        private readonly SinglyLinkedList<SymbolColumnBinding> _columns;
        private readonly SelectQuerySqlTextGenerator _baseQuery;
        private readonly string _groupByClause;

        public static GroupedQuerySqlTextGenerator Make(
            QuerySqlTextGenerator baseQuery,
            SingleList groupColumns,
            SqlGenerationContextBase context)
        {
            ExtensibleQuerySqlTextGenerator extensibleQuery = SqlCompiler.AsSelect(baseQuery, context);

            SinglyLinkedList<Symbol> grouping;
            // With no grouping columns, a NULL column is added and grouped on, so a GROUP BY
            // clause is still emitted and the whole input falls into one group.
            if( groupColumns.IsEmpty() )
            {
                grouping = new SinglyLinkedList<Symbol>(_dummyGroupByColumn);
                extensibleQuery = extensibleQuery.Extend(
                    _dummyGroupByColumn,
                    new ScalarSqlTextGenerator(0, "NULL"));
            }
            else
                grouping = groupColumns.Cast<Symbol>().ToSinglyLinkedList();
            // The grouping bindings below are looked up on this wrapper, so GROUP BY refers to the
            // wrapper's column references.
            extensibleQuery = new SelectQuerySqlTextGenerator(extensibleQuery);

            SinglyLinkedList<SymbolColumnBinding> columns
                = grouping.Select(x => extensibleQuery.GetColumnBinding(x)).ToSinglyLinkedList();

            // Example: grouping on a and b yields "GROUP BY" followed by an indented block with
            // each column's reference text, joined by a comma and a line break.
            var groupByBuilder = new StringBuilder("\r\nGROUP BY ");
            groupByBuilder.AppendIndentedBlock(
                columns.Select(x => x.ReferenceGenerator.GetScalarText()).ToSeparatedList(",\r\n"));
            var groupByClause = groupByBuilder.ToString();

            // The dummy is removed only after the GROUP BY text is built, so it is grouped on but
            // never selected or typed.
            if( groupColumns.IsEmpty() )
                columns = columns.Remove(x => x.Name == _dummyGroupByColumn, 1);

            // The SELECT form of the wrapper supplies the FROM/WHERE text that GetQueryText places
            // before GROUP BY.
            var newBase = SqlCompiler.AsSelect(extensibleQuery, context);

            // The single key is made of all grouping column names, so each group yields one row;
            // with no grouping columns that key is empty.
            return new GroupedQuerySqlTextGenerator(
                new CommonTableType(
                    columns.Select(c => new KeyValuePair<Symbol, CommonScalarType>(c.Name, c.ReferenceGenerator.ScalarType)),
                    columns.Select(c => c.Name).Singleton()),
                newBase,
                newBase.LastCorrelationNameSuffixUsed,
                columns,
                groupByClause);
        }

        private GroupedQuerySqlTextGenerator(
            CommonTableType type,
            SelectQuerySqlTextGenerator baseQuery,
            int lastCorrelationNameSuffixUsed,
            SinglyLinkedList<SymbolColumnBinding> columns,
            string groupByClause,
            ScalarSqlTextGenerator havingPredicate = null)
            : base(type, Math.Max(baseQuery.LastCorrelationNameSuffixUsed, lastCorrelationNameSuffixUsed))
        {
            this._baseQuery = baseQuery;
            this._columns = columns;
            this._groupByClause = groupByClause;
            this._havingPredicate = havingPredicate;
        }

        public ExtensibleQuerySqlTextGenerator BaseQuery { get { return this._baseQuery; } }
        public override IEnumerable<ISymbolValueBinding> ReferencedBindings
        {
            get
            {
                // Bindings of the output columns, the base query and the HAVING predicate, with
                // duplicates removed.
                return this._columns.SelectMany(column => column.ReferenceGenerator.ReferencedBindings)
                                    .Concat(this._baseQuery.ReferencedBindings)
                                    .Concat((this._havingPredicate == null)
                                            ? Enumerable.Empty<ISymbolValueBinding>()
                                            : this._havingPredicate.ReferencedBindings)
                                    .Distinct();
            }
        }

        public override QuerySqlTextGenerator Restrict(ScalarSqlTextGenerator predicate)
        {
            // The new predicate goes into HAVING, not the base WHERE, because it filters the
            // grouped rows; it is merged with any existing HAVING predicate.
            ScalarSqlTextGenerator mergedPredicate
                = SelectQuerySqlTextGenerator.GetMergedPredicate(this._havingPredicate, predicate);
            return new GroupedQuerySqlTextGenerator(
                this.TableType,
                this._baseQuery,
                predicate.LastCorrelationNameSuffixUsed,
                this._columns,
                this._groupByClause,
                mergedPredicate);
        }

        public override ICollection<SymbolColumnBinding> ColumnBindings { get { return this._columns; } }
        public override string GetTablePrimaryText(string correlationName)
        {
            return new StringBuilder("(")
                    .AppendIndentedBlock(this.GetQueryText(true))
                    .Append(") AS ").Append(correlationName).ToString();
        }

        public override string GetQueryText(bool allowDuplicateRows)
        {
            StringBuilder query = new StringBuilder();
            // Select list from the current bindings, which include columns added by Extend and
            // names changed by Rename.
            query.Append(SqlCompiler.MakeSqlSelectClause(null, this.ColumnBindings));
            query.Append(this._baseQuery.BuildFromWhereText());
            query.Append(this._groupByClause);
            if( this._havingPredicate != null )
            {
                query.Append("\r\nHAVING ");
                StringTools.AppendIndentedBlock(this._havingPredicate.GetPredicateText(), query);
            }

            return query.ToString();
        }

        public override ExtensibleQuerySqlTextGenerator Rename(Symbol oldName, Symbol newName)
        {
            // Renaming a column to its own name returns the same instance.
            if( oldName == newName )
                return this;
            SymbolColumnBinding oldColumn = this.GetColumnBinding(oldName);
            SymbolColumnBinding newColumn = new SymbolColumnBinding(newName, oldColumn.ReferenceGenerator);
            SinglyLinkedList<SymbolColumnBinding> newColumns
                = this._columns.Substitute(newColumn, x => x.Name == oldName, count: 1);
            return new GroupedQuerySqlTextGenerator(
                new CommonTableType(
                    newColumns.Select(c => new KeyValuePair<Symbol, CommonScalarType>(c.Name, c.ReferenceGenerator.ScalarType)),
                    this.TableType.Keys.Select(
                        k => k.Where(s => !(s == oldName)).Concat(newName.Singleton()))),
                this._baseQuery,
                this.LastCorrelationNameSuffixUsed,
                newColumns,
                this._groupByClause,
                this._havingPredicate);
        }

        public override ExtensibleQuerySqlTextGenerator Extend(Symbol name, ScalarSqlTextGenerator definition)
        {
            // Duplicate names are rejected, because GetColumnBinding would otherwise resolve only
            // the earliest one.
            if( this._columns.Any(x => x.Name == name) )
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Extend trying to add column {0}, which is already defined.", name));
            SinglyLinkedList<SymbolColumnBinding> columns = this._columns;
            SymbolColumnBinding column = new SymbolColumnBinding(name, definition);
            // SinglyLinkedList is a struct, so Push gives only this local copy a new head node; this
            // generator's list is unchanged and the new generator shares its nodes as the tail.
            columns.Push(column);
            return new GroupedQuerySqlTextGenerator(
                new CommonTableType(
                    columns.Select(c => new KeyValuePair<Symbol, CommonScalarType>(c.Name, c.ReferenceGenerator.ScalarType)),
                    this.TableType.Keys),
                this._baseQuery,
                definition.LastCorrelationNameSuffixUsed,
                columns,
                this._groupByClause,
                this._havingPredicate);
        }

        public override ExtensibleQuerySqlTextGenerator Drop(IEnumerable<Symbol> columns)
        {
            // To preserve the semantics of drop, which is "select all but X, Y and Z", make a nested query with the drops as an explicit SELECT.
            return new SelectQuerySqlTextGenerator(this).Drop(columns);
        }
    }
}
