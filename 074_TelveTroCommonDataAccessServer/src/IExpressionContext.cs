/*
 * Lookups used while handling expressions: the common type bound to a symbol, which may be null,
 * and the descriptor for a table reference.
 */
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "This structure is correctly complex to handle the relationships between types, tables, columns and related expression context requirements.")]
	public interface IExpressionContext
	{
		[CanBeNull]
		ICommonType GetValueBindingType(Symbol name);

		TableDescriptor GetTableDescriptor(TableReference tableReference);
	}
}
