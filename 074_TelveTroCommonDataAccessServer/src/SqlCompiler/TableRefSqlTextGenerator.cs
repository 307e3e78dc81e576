/*
 * Generates SQL for a direct reference to one table described by a TableDescriptor. Its column
 * bindings are qualified with the table reference string, so they can be used in enclosing
 * queries. The standalone query text selects unqualified columns straight from that table. As a
 * table primary it is aliased with the correlation name the caller supplies.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	public sealed class TableRefSqlTextGenerator : QuerySqlTextGenerator
	{
		public TableRefSqlTextGenerator(TableDescriptor tableDescriptor, string tableReference, IEnumerable<ISymbolValueBinding> referencedBindings)
			: base(tableDescriptor)
		{
			TableDescriptor = tableDescriptor;
			_tableReference = tableReference;
			// One binding is built per descriptor column, qualified by tableReference, and the
			// result is fixed at construction. Symbol.Intern maps each column name to its symbol.
			_columnBindings = TableDescriptor.Columns.Select(column => SymbolColumnBinding.CreateColumnBinding(Symbol.Intern(column.Name), column.Type, tableReference)).ToArray();
			_referencedBindings = referencedBindings.ToArray();
		}

		/// <summary>
		/// This overload is for a table reference that depends on no outer bindings.
		/// </summary>
		public TableRefSqlTextGenerator(TableDescriptor tableDescriptor, string tableReference)
			: this(tableDescriptor, tableReference, _noReferences)
		{}
		
		private static readonly IEnumerable<ISymbolValueBinding> _noReferences = new ISymbolValueBinding[0];
		
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "TableRefSqlText: {0}", TableDescriptor.Name);
		}

		/// <summary>
		/// A bare table reference allocates no correlation names, so it always reports 0.
		/// </summary>
		public override int LastCorrelationNameSuffixUsed
		{
			get { return 0; }
		}

		public TableDescriptor TableDescriptor { get; private set; }

		public override System.Collections.Generic.ICollection<SymbolColumnBinding> ColumnBindings
		{
			get { return _columnBindings; }
		}

		private readonly string _tableReference;
		private readonly System.Collections.Generic.ICollection<SymbolColumnBinding>  _columnBindings;

		public override System.Collections.Generic.IEnumerable<ISymbolValueBinding> ReferencedBindings
		{
			get { return _referencedBindings; }
		}

		private readonly System.Collections.Generic.ICollection<ISymbolValueBinding> _referencedBindings;

		public override string GetQueryText(bool allowDuplicateRows)
		{
			var result = new StringBuilder();
			// Columns are left unqualified here because the FROM clause below names the table
			// without an alias.
			result.Append(SqlCompiler.MakeSqlSelectClause("", TableDescriptor.Columns.Select(column => SymbolColumnBinding.CreateColumnBinding(Symbol.Intern(column.Name), column.Type)).ToArray()));
			result.Append("\r\nFROM ");
			result.Append(_tableReference);
			return result.ToString();
		}

		/// <summary>
		/// For example, a table reference "[Orders]" with correlation name "T1" gives "[Orders] AS
		/// T1".
		/// </summary>
		public override string GetTablePrimaryText(string correlationName)
		{
			return _tableReference + " AS " + correlationName;
		}
	}
}
