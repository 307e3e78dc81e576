/*
 * Generates SQL that turns an XML value held in a batch variable into a table. The constructor
 * precomputes one column expression per heading column. WriteQueryText emits a SELECT of those
 * expressions over the variable's nodes() call on the root XQuery, and WriteTablePrimaryText wraps
 * that query in parentheses with an optional alias. The source binding is reported as the only
 * referenced binding.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.PrettyPrinting;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;

namespace TelveTro.Common.DataAccess.SqlServer
{
	/// <summary>
	/// Provide special SQL Generation for a table function call with a binding parameter.
	/// </summary>
	internal class XmlXQueryTableReferenceGenerator : QuerySqlTextGenerator
	{
		private readonly string _paramName;
		private readonly string _docRootXquery;
		private readonly SymbolColumnBinding[] _columnBindings;
		private readonly ISymbolValueBinding[] _referencedBindings;

		public XmlXQueryTableReferenceGenerator(
			TSqlBinding sourceBinding, CommonTableType tableType, string docRootXquery) :
			base(tableType)
		{
			_referencedBindings = new ISymbolValueBinding[] { sourceBinding };
			_paramName = sourceBinding.BatchVariableName;
			_docRootXquery = docRootXquery;
			// Each column reads the XML attribute named after the column. For example, a column
			// Qty becomes xml.row.value over the quoted XQuery "@Qty" and the quoted SQL type name
			// of its data type.
			_columnBindings =
				(from c in tableType.Heading
				 select new
				 {
					 c,
					 typeNameStr = SqlCompiler.QuoteString(
						SqlDataAccessScriptCompiler.CommonDataTypeToSqlTypeNameString(c.Value))
				 } into a
				 select new
				 {
					 a.c,
					 a.typeNameStr,
					 xquery = SqlCompiler.QuoteString(
						"@" + a.c.Key.Name)
				 } into a
				 select new
				 {
					 a.c,
					 baseSql = InvariantCulture.Format(
						"xml.row.value({0}, {1})",
						a.xquery,
						a.typeNameStr)
				 } into a
				 select new
				 {
					 a.c,
					 sql = a.c.Value.Collation == null ? a.baseSql :
						a.baseSql + " COLLATE " + a.c.Value.Collation
				 } into a
				 select new SymbolColumnBinding(
					a.c.Key, new ScalarSqlTextGenerator(0, a.sql, a.c.Value, null, false, false))).ToArray();
		}

		public override void WriteTablePrimaryText(TextWriter writer, string? correlationName)
		{
			using (var textWriter = PrettyPrinter.LogicalBlock(writer))
			{
				using (textWriter.LogicalBlock(null, "(", null, ")"))
				{
					WriteQueryText(textWriter, true);
				}

				if (correlationName != null)
				{
					textWriter.Write(" AS ");
					textWriter.Write(correlationName);
				}
			}
		}

		public override void WriteQueryText(TextWriter writer, bool allowDuplicateRows)
		{
			using (var textWriter = PrettyPrinter.LogicalBlock(writer))
			{
				SqlCompiler.WriteSqlSelectClause(textWriter, _columnBindings);
				textWriter.Write(" ");
				textWriter.WriteNewline(NewlineKind.Linear);
				// The alias xml(row) must match the xml.row prefix used in every column expression
				// built by the constructor, or the generated SELECT would not resolve.
				textWriter.Write(InvariantCulture.Format(
					"FROM {0}.nodes({1}) AS xml(row)", _paramName, SqlCompiler.QuoteString(_docRootXquery)));
			}
		}

		public override ICollection<SymbolColumnBinding> ColumnBindings
		{
			get
			{
				return _columnBindings;
			}
		}

		public override int LastCorrelationNameSuffixUsed
		{
			get
			{
				// This generator creates no correlation names of its own, so it reports zero.
				return 0;
			}
		}

		public override IEnumerable<ISymbolValueBinding> ReferencedBindings
		{
			get
			{
				return _referencedBindings;
			}
		}
	}
}
