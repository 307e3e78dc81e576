/*
 * Base for generators that yield a table rather than a scalar. It exposes the table type's heading
 * and column names, and requires subclasses to supply column bindings, the last correlation suffix
 * and the referenced bindings. The text methods come in Get/Write pairs, and each member of a pair
 * defaults to calling the other. A subclass must therefore override at least one member of each
 * pair, or the calls recurse until the stack overflows.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.DataService;
    using System.Collections.Generic;
    using System.IO;

    public abstract class QuerySqlTextGenerator : ISqlGenerationResult
    {
        protected QuerySqlTextGenerator(CommonTableType type) { TableType = type; }
        /// <summary>
        /// Names come from the table type's heading, not from ColumnBindings, so the two must
        /// agree.
        /// </summary>
        public IEnumerable<Symbol> ColumnNames { get { return this.TableType.Heading.Keys; } }
        public IEnumerable<KeyValuePair<Symbol, CommonScalarType>> Heading { get { return this.TableType.Heading; } }

        public virtual string GetTablePrimaryText(string correlationName)
        {
            using( var writer = new StringWriter() )
            {
                this.WriteTablePrimaryText(writer, correlationName);
                return writer.ToString();
            }
        }

        public virtual void WriteTablePrimaryText(TextWriter writer, string correlationName)
        {
            writer.Write(this.GetTablePrimaryText(correlationName));
        }

        public virtual string GetQueryText(bool allowDuplicateRows = false)
        {
            using( var writer = new StringWriter() )
            {
                this.WriteQueryText(writer, allowDuplicateRows);
                return writer.ToString();
            }
        }

        public virtual void WriteQueryText(TextWriter writer, bool allowDuplicateRows)
        {
            writer.Write(this.GetQueryText(allowDuplicateRows));
        }

        /// <summary>
        /// Exposes the table type through the ICommonType interface.
        /// </summary>
        public ICommonType CommonType { get { return TableType; } }
        public abstract ICollection<SymbolColumnBinding> ColumnBindings { get; }
        /// <summary>
        /// A query is treated as non-constant unless a subclass says otherwise.
        /// </summary>
        public virtual bool IsConstantExpression { get { return false; } }
        public abstract int LastCorrelationNameSuffixUsed { get; }
        public abstract IEnumerable<ISymbolValueBinding> ReferencedBindings { get; }
        public CommonTableType TableType { get; private set; }
    }
}
