/*
 * Binds a column symbol to the scalar SQL text generator that produces references to it.
 * CreateColumnBinding builds the common case of a plain column reference, optionally qualified by
 * a correlation name. MakeNullable yields a binding whose generator allows nulls.
 */
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	/// <summary>
	/// Within a particular context, names references to certain column names are bound to SQL text strings.
	/// </summary>
	public class SymbolColumnBinding : ISymbolValueBinding
	{
		[NotNull]
		public Symbol Name { get; private set; }

		ISqlGenerationResult ISymbolValueBinding.ReferenceGenerator { get { return ReferenceGenerator; } }

		public ScalarSqlTextGenerator ReferenceGenerator { get; private set; }

		[CanBeNull]
		public ICommonType Type { get { return ReferenceGenerator.ScalarType; } }

		public SymbolColumnBinding(Symbol name, ScalarSqlTextGenerator value)
		{
			if (name == null) throw new System.ArgumentNullException("name");
			if (value == null) throw new System.ArgumentNullException("value");
			Name = name;
			ReferenceGenerator = value;
		}

		/// <summary>
		/// A null correlationName produces an unqualified column reference.
		/// </summary>
		public static SymbolColumnBinding CreateColumnBinding(Symbol columnName, CommonScalarType type, string correlationName = null)
		{
			return new SymbolColumnBinding(columnName, new ColumnReferenceSqlTextGenerator(columnName, type, correlationName));
		}

		public override string ToString()
		{
			return Name + "=>" + ReferenceGenerator;
		}

		public SymbolColumnBinding MakeNullable()
		{
			// If the type already allows nulls, the same instance is returned. A null ScalarType
			// falls through and always gets a new binding.
			if (ReferenceGenerator.ScalarType != null && ReferenceGenerator.ScalarType.AllowsNull) return this;
			return new SymbolColumnBinding(Name, ReferenceGenerator.MakeNullable());
		}
	}
}
