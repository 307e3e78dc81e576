/*
 * Renders an in-memory table literal as a SQL VALUES table constructor. The constructor validates
 * the heading and rows, builds column bindings sorted by name, and records whether every cell is a
 * constant expression. WriteQueryText wraps the value as SELECT * FROM followed by the table
 * primary. WriteTablePrimaryText writes the parenthesised constructor, its alias and the
 * column-name list inside pretty-printer logical blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using TelveTro.Common.PrettyPrinting;

namespace TelveTro.Common.DataAccess.Server.SqlCompiler
{
	internal class TableValueGenerator : QuerySqlTextGenerator
	{
		private readonly IDictionary<Symbol, SymbolColumnBinding> _columns;
		private readonly ScalarSqlTextGenerator[][] _rows;
		private readonly bool _isConstant;

		public TableValueGenerator(CommonTableType tt, IEnumerable<ScalarSqlTextGenerator[]> rows)
			: base(tt)
		{
			// The write loops below pop an element before testing for exhaustion, so both the
			// heading and the row list need at least one element.
			if (tt.Heading.Count == 0) throw new ArgumentOutOfRangeException("tt", Translate.DeveloperInfo("Must have at least one column."));
			_rows = rows.ToArray();
			if (_rows.Length == 0) throw new ArgumentOutOfRangeException("rows", Translate.DeveloperInfo("Must have at least one row."));
			_columns = (from c in tt.Heading
					   select SymbolColumnBinding.CreateColumnBinding(c.Key, c.Value)).ToSortedList(binding => binding.Name);
			// This is true only when every cell of every row is a constant expression.
			_isConstant = _rows.SelectMany(lst => lst).All(gen => gen.IsConstantExpression);
		}

		public override ICollection<SymbolColumnBinding> ColumnBindings
		{
			get { return _columns.Values; }
		}

		public override int LastCorrelationNameSuffixUsed
		{
			get { return 0; }
		}

		public override IEnumerable<ISymbolValueBinding> ReferencedBindings
		{
			get { return Enumerable.Empty<ISymbolValueBinding>(); }
		}

		public override bool IsConstantExpression
		{
			get { return _isConstant; }
		}

		public override void WriteQueryText(TextWriter writer, bool allowDuplicateRows)
		{
			using (var strWriter = PrettyPrinter.LogicalBlock(writer, null, 0, null, null, null, null,
															null, null, null, null, null, null, null,
															null, null, SqlCompiler.DispatchTable, null))
			{
				strWriter.Write("SELECT * ");
				strWriter.WriteNewline(NewlineKind.Linear);
				strWriter.Write("FROM ");
				// The standalone query always uses the fixed alias "T".
				WriteTablePrimaryText(strWriter, "T");
			}
		}

		public override void WriteTablePrimaryText(TextWriter writer, string correlationName)
		{
			using (var strWriter = PrettyPrinter.LogicalBlock(writer, null, 0, null, null, null, null,
															null, null, null, null, null, null, null,
															null, null, SqlCompiler.DispatchTable, null))
			{
				strWriter.Write('(');
				WriteTableValueConstructor(strWriter);
				strWriter.Write(") ");
				strWriter.Write(correlationName);
				// Column names follow Heading's own order, while row values are written in array
				// order. Each row's generators must therefore line up positionally with Heading,
				// for example "(VALUES (1, 2)) T(A, B)".
				using (var headingWriter = strWriter.LogicalBlock(Heading, "(", null, ")"))
				{
					headingWriter.CheckSequenceExhausted();
					// The loop writes an item, stops once the sequence is exhausted, and otherwise
					// writes a comma and a Fill break before the next item.
					while (true)
					{
						var kvp = (KeyValuePair<Symbol, CommonScalarType>)headingWriter.Pop();
						headingWriter.WriteObject(kvp.Key);
						if (headingWriter.CheckSequenceExhausted()) break;
						headingWriter.Write(", ");
						headingWriter.WriteNewline(NewlineKind.Fill);
					}
				}
			}
		}

		private void WriteTableValueConstructor(PrettyTextWriter strWriter)
		{
			using (var rowsWriter = strWriter.LogicalBlock(_rows, "VALUES "))
			{
				rowsWriter.CheckSequenceExhausted();
				while (true)
				{
					// Each row is an array of cell generators whose scalar text is written
					// verbatim.
					var valList = (ScalarSqlTextGenerator[])rowsWriter.Pop();
					using (var valWriter = rowsWriter.LogicalBlock(valList, "(", null, ")"))
					{
						valWriter.CheckSequenceExhausted();
						while (true)
						{
							var t = (ScalarSqlTextGenerator)valWriter.Pop();
							valWriter.Write(t.GetScalarText());
							if (valWriter.CheckSequenceExhausted()) break;
							valWriter.Write(", ");
							valWriter.WriteNewline(NewlineKind.Fill);
						}
					}
					if (rowsWriter.CheckSequenceExhausted()) break;
					rowsWriter.Write(", ");
					// Rows are separated by a Linear break, while cells and column names use Fill
					// breaks.
					rowsWriter.WriteNewline(NewlineKind.Linear);
				}
			}
		}
	}
}
