/*
 * Combines several query generators into one UNION or UNION ALL query. The constructor derives the
 * result heading and column bindings by grouping columns by name across all terms and folding each
 * group's types with GetMutualSuperType. It also takes the largest correlation-name suffix among
 * the terms and merges their referenced bindings without duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public class UnionSqlTextGenerator : QuerySqlTextGenerator
	{
		private readonly ICollection<QuerySqlTextGenerator> _terms;
		private readonly ICollection<SymbolColumnBinding> _columns;
		private readonly int _lastCorrelationNameSuffixUsed;
		private readonly IEnumerable<ISymbolValueBinding> _referencedBindings;

		public UnionSqlTextGenerator(ICollection<QuerySqlTextGenerator> terms)
			: base(UnionResultType(terms))
		{
			_terms = terms.ToList();
			// Max throws on an empty collection, and GetQueryText reads the first term
			// unconditionally, so at least one term is required.
			_lastCorrelationNameSuffixUsed = _terms.Max(x => x.LastCorrelationNameSuffixUsed);
			// Union removes bindings that several terms share.
			_referencedBindings = _terms.Aggregate(Enumerable.Empty<ISymbolValueBinding>(), (a, b) => a.Union(b.ReferencedBindings)).ToArray();
			// A column present in several terms gets the folded type, for example super(super(t1,
			// t2), t3) for three terms. A column present in only one term keeps its own type. The
			// Cast fails if any term's column generator does not have a CommonScalarType.
			_columns = _terms.SelectMany(t => t.ColumnBindings).GroupBy(b => b.Name, b => b.ReferenceGenerator).Select(g => new
				{
					g,
					type = g.Select(tb => tb.CommonType).Cast<CommonScalarType>().Aggregate(CommonScalarType.GetMutualSuperType)
				}).Select(a => SymbolColumnBinding.CreateColumnBinding(a.g.Key, a.type)).ToArray();
		}

		private static CommonTableType UnionResultType(IEnumerable<QuerySqlTextGenerator> terms)
		{
			return new CommonTableType(terms.SelectMany(t => t.Heading).GroupBy(c => c.Key, c => c.Value).Select(g => new
				{
					g,
					type = g.Aggregate((a, b) => CommonScalarType.GetMutualSuperType(a, b))
				}).Select(a => new KeyValuePair<Symbol, CommonScalarType>(a.g.Key, a.type)));
		}

		public override string GetQueryText(bool allowDuplicateRows)
		{
			StringBuilder result = new StringBuilder("  ");
			var currBinding = _terms.GetEnumerator();
			currBinding.MoveNext();
			// Each term is rendered with duplicates allowed, and the operator between terms
			// decides whether duplicates survive. UNION removes them when allowDuplicateRows is
			// false, and UNION ALL keeps them.
			StringTools.AppendIndentedBlock(currBinding.Current.GetQueryText(true), result);
			while (currBinding.MoveNext())
			{
				if (allowDuplicateRows)
					result.Append("\r\nUNION ALL\r\n  ");
				else
					result.Append("\r\nUNION\r\n  ");
				StringTools.AppendIndentedBlock(currBinding.Current.GetQueryText(true), result);
			}
			return result.ToString();
		}

		public override ICollection<SymbolColumnBinding> ColumnBindings
		{
			get { return _columns; }
		}

		public override int LastCorrelationNameSuffixUsed
		{
			get { return _lastCorrelationNameSuffixUsed; }
		}

		public override IEnumerable<ISymbolValueBinding> ReferencedBindings
		{
			get { return _referencedBindings; }
		}

		/// <summary>
		/// The full union, with duplicates kept, is parenthesised and aliased, giving "(...) AS
		/// correlationName".
		/// </summary>
		public override string GetTablePrimaryText(string correlationName)
		{
			return StringTools.AppendIndentedBlock(new StringBuilder("("),
													GetQueryText(true))
										.Append(") AS ")
										.Append(correlationName)
										.ToString();
		}
	}
}
