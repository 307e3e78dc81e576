/*
 * Renders an ORDER BY clause from sort specifications, computed once in the constructor. It also
 * records the highest correlation-name suffix, the referenced bindings and whether every
 * specification is constant.
 */
namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
    using TelveTro.Common.DataService;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class OrderByClauseSqlTextGenerator : ISqlGenerationResult
    {
        private readonly string _sql = string.Empty;

        public OrderByClauseSqlTextGenerator(IEnumerable<SortSpecificationSqlTextGenerator> sortSpecifications)
        {
            // Stays zero when there are no sort specifications.
            this.LastCorrelationNameSuffixUsed = 0;

            // Important: the code that follows assumes that the enumeration will only be evaluated once!
            // If that changes, there will be nasty side-effects!
            sortSpecifications
                = sortSpecifications as ICollection<SortSpecificationSqlTextGenerator> ?? sortSpecifications.ToArray();

            // With no specifications, _sql stays empty, so GetClauseText returns "" and no ORDER
            // BY keyword is written.
            if( sortSpecifications.Any() )
            {
                this.LastCorrelationNameSuffixUsed = sortSpecifications.Max(x => x.LastCorrelationNameSuffixUsed);
                var builder = new StringBuilder("\r\nORDER BY ");
                builder.AppendBlockWithHangingIndent(sortSpecifications.Select(x => x.GetText()).ToSeparatedList(",\r\n"));
                this._sql = builder.ToString();
            }

            this.ReferencedBindings = sortSpecifications.SelectMany(x => x.ReferencedBindings).Distinct().ToArray();

            // All on an empty sequence is true, so an empty clause counts as constant.
            this.IsConstantExpression = sortSpecifications.All(s => s.IsConstantExpression);
        }

        public string GetClauseText() { return this._sql; }
        public int LastCorrelationNameSuffixUsed { get; private set; }
        public IEnumerable<ISymbolValueBinding> ReferencedBindings { get; private set; }
        /// <summary>
        /// A clause has no value type, so asking for one throws.
        /// </summary>
        public ICommonType CommonType { get { throw new System.InvalidOperationException(); } }
        public bool IsConstantExpression { get; private set; }
    }
}
