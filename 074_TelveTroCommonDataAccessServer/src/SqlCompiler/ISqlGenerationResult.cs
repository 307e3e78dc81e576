/*
 * Result of SQL generation: the last correlation-name suffix used, the bindings referenced, an
 * optional common type, and a constant flag.
 */
using System.Collections.Generic;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public interface ISqlGenerationResult
	{
		int LastCorrelationNameSuffixUsed { get; }

		IEnumerable<ISymbolValueBinding> ReferencedBindings { get; }

		[CanBeNull]
		ICommonType CommonType { get; }

		bool IsConstantExpression { get; }
	}
}
