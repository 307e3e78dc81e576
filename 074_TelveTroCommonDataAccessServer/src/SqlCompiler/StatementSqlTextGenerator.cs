/*
 * Wraps finished SQL statement text together with the bindings it references, the highest
 * correlation-name suffix used and an optional data-reader callback. This lets a whole statement
 * pass through the same result interface that expressions use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	/// <summary>
	/// Represents a block of SQL text which is a statement.
	/// </summary>
	public class StatementSqlTextGenerator : ISqlGenerationResult
	{
		private readonly string _text;

		/// <summary>
		/// This overload records no bindings and no consumer, and it is the only one that sets
		/// IsTrivial; the others leave it false.
		/// </summary>
		public StatementSqlTextGenerator(string text, int lastCorrelationNameSuffixUsed, bool isTrivial)
			: this(text, lastCorrelationNameSuffixUsed, new SymbolColumnBinding[0])
		{
			IsTrivial = isTrivial;
		}

		public StatementSqlTextGenerator(string text, int lastCorrelationNameSuffixUsed, IEnumerable<ISymbolValueBinding> referencedBindings)
			: this(text, lastCorrelationNameSuffixUsed, referencedBindings, null) { }

		public StatementSqlTextGenerator(string text, int lastCorrelationNameSuffixUsed, IEnumerable<ISymbolValueBinding> referencedBindings, Action<IDataReader> queryConsumer)
		{
			LastCorrelationNameSuffixUsed = lastCorrelationNameSuffixUsed;
			_text = text;
			// Distinct drops duplicate bindings, and ToArray takes a snapshot so later changes to
			// the source sequence are not seen.
			ReferencedBindings = referencedBindings.Distinct().ToArray();
			QueryConsumer = queryConsumer;
		}

		public bool IsTrivial { get; private set; }

		public IEnumerable<ISymbolValueBinding> ReferencedBindings { get; private set; }

		/// <summary>
		/// A statement has no value type, so reading this property always throws.
		/// </summary>
		public ICommonType CommonType { get { throw new InvalidOperationException(); } }

		public bool IsConstantExpression { get { return false; } }

		public Action<IDataReader> QueryConsumer { get; private set; }

		public int LastCorrelationNameSuffixUsed { get; private set; }

		public string GetStatementText()
		{
			return _text;
		}
	}
}
