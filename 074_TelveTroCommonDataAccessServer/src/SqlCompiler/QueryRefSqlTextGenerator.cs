/*
 * Wraps a ready-made SQL query string as a query generator with a given table type. The text is
 * returned verbatim as the query. It is wrapped in parentheses with a correlation name when used
 * as a table primary. Column bindings are built from the table type's heading, and the correlation
 * suffix and referenced bindings are stored exactly as passed in.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.DataService;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class QueryRefSqlTextGenerator : QuerySqlTextGenerator
    {
        /// <summary>
        /// Shared empty array used when the caller supplies no referenced bindings.
        /// </summary>
        private static readonly IEnumerable<ISymbolValueBinding> _noReferences
            = new ISymbolValueBinding[] { };

        private readonly ICollection<SymbolColumnBinding> _columns;
        private readonly string _sql;
        private readonly IEnumerable<ISymbolValueBinding> _referencedBindings;
        private readonly int _lastCorrelationNameSuffixUsed;

        /// <summary>
        /// This shorter constructor is for SQL that references no bound values.
        /// </summary>
        public QueryRefSqlTextGenerator(int lastCorrelationNameSuffixUsed, string sql, CommonTableType type)
            : this(lastCorrelationNameSuffixUsed, _noReferences, sql, type)
        {
        }

        public QueryRefSqlTextGenerator(
            int lastCorrelationNameSuffixUsed,
            IEnumerable<ISymbolValueBinding> referencedBindings,
            string sql,
            CommonTableType type)
            : base(type)
        {
            // Only the SQL text and the type are checked; referencedBindings is stored without a
            // null check.
            if( sql == null ) throw new ArgumentNullException("sql");
            if( type == null ) throw new ArgumentNullException("type");

            this._lastCorrelationNameSuffixUsed = lastCorrelationNameSuffixUsed;
            this._referencedBindings = referencedBindings;
            this._sql = sql;
            // The heading is sorted by column symbol, so bindings come out in the same order
            // whatever the heading's enumeration order; ToArray builds them once.
            this._columns = type.Heading.ToSortedList(pair => pair.Key, pair => pair.Value)
                                .Select(x => SymbolColumnBinding.CreateColumnBinding(x.Key, x.Value))
                                .ToArray();
        }

        public override string ToString() { return StringFormatter.Format("QueryRefSqlTextGenerator: \"{0}\"", this._sql); }
        public override string GetQueryText(bool allowDuplicateRows) { return this._sql; }
        public override ICollection<SymbolColumnBinding> ColumnBindings { get { return this._columns; } }
        public override int LastCorrelationNameSuffixUsed { get { return this._lastCorrelationNameSuffixUsed; } }
        public override IEnumerable<ISymbolValueBinding> ReferencedBindings { get { return this._referencedBindings; } }

        public override string GetTablePrimaryText(string correlationName)
        {
            // Example: with correlation name "T3", the result is "(", the indented query text,
            // then ") AS T3".
            return new StringBuilder("(").AppendIndentedBlock(this.GetQueryText(true))
                                         .Append(") AS ").Append(correlationName)
                                         .ToString();
        }
    }
}
