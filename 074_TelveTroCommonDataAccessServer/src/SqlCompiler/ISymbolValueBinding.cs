/*
 * Pairs a non-null symbol name with its non-null reference generator result.
 */
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public interface ISymbolValueBinding
	{
		[NotNull]
		Symbol Name { get; }

		[NotNull]
		ISqlGenerationResult ReferenceGenerator { get; }
	}
}
