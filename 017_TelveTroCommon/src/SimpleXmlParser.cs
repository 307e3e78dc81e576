/*
 * Turns an XML string into a DataSet in one forward pass. Elements with attributes or child
 * elements become rows of a table named after the element; attributes and text-only children
 * become string columns of that row. A stack of open table nodes supplies each row's parent. Every
 * table gets an int key "<name>_Id" numbered from 1, and child tables also get the parent's key,
 * linked by relations added after parsing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

namespace TelveTro.Common
{
	public class SimpleXmlParser
	{
		// ReSharper disable once InconsistentNaming
		private static string _idColumnSuffix = "_Id";

		#region Methods (4) 

		/// <summary>
		/// Trace for &lt;orders&gt;&lt;order
		/// id="7"&gt;&lt;item&gt;pen&lt;/item&gt;&lt;/order&gt;&lt;/orders&gt;: table orders gets
		/// row orders_Id 1. The order row gets order_Id 1, orders_Id 1 and id "7", and item's text
		/// fills its item column. The end tags pop both nodes.
		/// </summary>
		public DataSet DataSetFromXml(string xml)
		{
			var xmlReader = new XmlTextReader(new StringReader(xml)) { WhitespaceHandling = WhitespaceHandling.None, XmlResolver = null };

			var context = new ParsingContext();

			// false means the look-ahead Read below already landed on a child element, so the next
			// pass handles it without reading again.
			var dontRead = true;
		    var previousNodeType = XmlNodeType.None;
			var currentNodeType = XmlNodeType.None;

			while (true)
			{
				if (dontRead && !xmlReader.EOF)
				{
					xmlReader.Read();
                    previousNodeType = currentNodeType;
					currentNodeType = xmlReader.NodeType;
				}
				dontRead = true;

				if (xmlReader.EOF)
					break;

				if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
					continue;

				var currentNodeName = xmlReader.Name;
				var originalElementType = xmlReader.NodeType;

                if (xmlReader.NodeType == XmlNodeType.Element)
				{
					var isEmptyElement = xmlReader.IsEmptyElement;
					var attributes = GetAttributes(xmlReader);

					// An empty element with attributes becomes a childless row and is popped at
					// once; one without attributes is dropped.
					if (isEmptyElement)
					{
						if (attributes.Count > 0)
						{
							PrepareTableRow(context, currentNodeName, attributes);
							context.Stack.Pop();
						}
						continue;
					}

					// Looking one node ahead decides the element's role: an immediate end tag, a
					// child element, or text.
					if (!xmlReader.Read())
					{
						if (context.Stack.Count == 0)
						{
							dontRead = false;
							continue;
						}
						throw new InvalidOperationException("EOF reading text or end element for data/collection node.");
					}

					previousNodeType = currentNodeType;
					currentNodeType = xmlReader.NodeType;

					switch (currentNodeType)
					{
						case XmlNodeType.EndElement:
							if (attributes.Count > 0)
							{
								PrepareTableRow(context, currentNodeName, attributes);
								context.Stack.Pop();
							}
							break;

						case XmlNodeType.Element:
							PrepareTableRow(context, currentNodeName, attributes);
							dontRead = false;
							break;

						case XmlNodeType.Text:
		                    // Peek throws InvalidOperationException when a text-only element has
		                    // no enclosing table element, such as a root holding just text.
		                    var dtr = context.Stack.Peek();
		                    dtr.AddColumnData(currentNodeName, xmlReader.Value);
		                    break;

						default:
							throw new InvalidOperationException("Unexpected node type " + xmlReader.NodeType + ": expecting XmlNodeType.Text");
					}
				}
				else if (currentNodeType == XmlNodeType.EndElement)
				{
					// The end tag of a text-valued element, which pushed nothing, so nothing is
					// popped.
					if (previousNodeType == XmlNodeType.Text) continue;

					if (originalElementType != XmlNodeType.EndElement)
					{
						throw new InvalidOperationException("Unexpected original element type " + originalElementType);
					}

					context.Stack.Pop();
				}
				else
				{
					// Comments, CDATA and processing instructions land here and stop the parse.
					// Whitespace never does, because WhitespaceHandling is None.
					throw new InvalidOperationException("Unexpected node type " + xmlReader.NodeType + ": expecting XmlNodeType.EndElement");
				}
			}

			context.AddRelations();

			context.DataSet.AcceptChanges();

			return context.DataSet;
		}

		private static void PrepareTableRow(ParsingContext context, string name, IDictionary<string, string> columns)
		{
			var parentNode = context.Stack.Count > 0
				? context.Stack.Peek()
				: null;

			TableNode node;
			// The first element seen with a name fixes its table and parent table, and later
			// elements with that name reuse it.
			if (!context.TableNodes.TryGetValue(name, out node))
			{
				node = MakeNewTableNode(parentNode, name);

				context.DataSet.Tables.Add(node.Table);
				context.TableNodes.Add(name, node);
			}

			node.InitializeNewRow((parentNode != null) ? parentNode.Row : null);
			node.AddColumnData(columns);

			context.Stack.Push(node);
		}

		private static TableNode MakeNewTableNode(TableNode parentNode, string name)
		{
			var node = new TableNode { Name = name };
			node.Table = new DataTable(node.Name) { Locale = CultureInfo.InvariantCulture };
			node.IdColumnName = (node.Name + _idColumnSuffix);
			// For "order" the key column is "order_Id". A child table also gets its parent's key
			// column, for example "orders_Id".
			var column = DataSetTools.InsertColumn(node.Table, node.IdColumnName, typeof(int), false, false, 0, null);
			node.Table.PrimaryKey = new[] { column };

			if (parentNode != null)
			{
				node.ParentNode = parentNode;
				DataSetTools.InsertColumn(node.Table, node.ParentNode.IdColumnName, typeof(int), false, false, 0, null);
			}
			return node;
		}

		private static IDictionary<string, string> GetAttributes(XmlReader reader)
		{
		    var results = new Dictionary<string, string>();
		    while (reader.MoveToNextAttribute())
				results.Add(reader.Name, reader.Value);
			return results;
		}

		public static void FillSchema(DataSet dataSet, string tableName, IEnumerable<string> columns)
		{
			var table = dataSet.Tables[tableName];
			if (table == null)
			{
				table = new DataTable(tableName) { Locale = CultureInfo.InvariantCulture };
				dataSet.Tables.Add(table);
			}

			foreach (var column in columns)
			{
				// The suffix test is ordinal and case-sensitive: "order_Id" becomes int,
				// "order_id" stays string.
				var columnType = column.EndsWith(_idColumnSuffix, StringComparison.Ordinal) ? typeof(int) : typeof(string);
				DataSetTools.InsertColumn(table, column, columnType, true, false, -1, null);
			}
		}

		#endregion Methods 

		#region Nested Classes (2) 

		private class TableNode
		{
			#region Methods (2) 

			public void InitializeNewRow(DataRow parentRow)
			{
				if (Table == null)
				{
					throw new InvalidOperationException("Table not defined.");
				}
				if (string.IsNullOrEmpty(IdColumnName))
				{
					throw new InvalidOperationException("Table " + Table.TableName + "has no PK.");
				}

				Row = Table.NewRow();
				Row[IdColumnName] = _nextId;
				// Ids count per table from 1. checked makes the counter throw OverflowException
				// instead of wrapping past int.MaxValue.
				_nextId = checked(_nextId + 1);

				if (parentRow != null)
				{
					// The child row stores the parent row's own key, which the relation later
					// matches on.
					Row[ParentNode.IdColumnName] = parentRow[ParentNode.IdColumnName];
				}

				Table.Rows.Add(Row);
			}

			private void EnsureColumnsExist(IEnumerable<string> columns)
			{
				foreach (var column in columns)
				{
					if (!Table.Columns.Contains(column))
					{
						DataSetTools.InsertColumn(Table, column, typeof(string), true, false, int.MaxValue, string.Empty);
					}
				}
			}

			public void AddColumnData(IDictionary<string, string> columns)
			{
				EnsureColumnsExist(columns.Keys);

				foreach (var column in columns)
				{
					Row[column.Key] = column.Value;
				}
			}

			public void AddColumnData(string column, string value)
			{
				EnsureColumnsExist(new[] { column });

				Row[column] = value;
			}

			#endregion Methods 

			#region Fields (5) 

            public string Name = "<unnamed>";
			public TableNode ParentNode;
			public DataTable Table;
			public string IdColumnName;
			private int _nextId = 1;
			public DataRow Row;

			#endregion Fields 
		}

        private class ParsingContext
        {
            public ParsingContext()
            {
                Stack = new Stack<TableNode>();
                TableNodes = new Dictionary<string, TableNode>();
                DataSet = new DataSet() { Locale = CultureInfo.InvariantCulture };
            }

            public readonly DataSet DataSet;
            public readonly Dictionary<string, TableNode> TableNodes;
            /// <summary>
            /// Open table nodes; the top is the parent of the next row and receives text-valued
            /// children.
            /// </summary>
            public readonly Stack<TableNode> Stack;

            public void AddRelations()
            {
                foreach (var node in TableNodes.Values)
                {
                    if (node.ParentNode != null)
                    {
                        var parentTable = node.ParentNode.Table;
                        var parentIdColumn = node.ParentNode.IdColumnName;
                        var relationName = DataSetTools.BuildRelationName(node.Table.TableName, parentIdColumn, parentTable.TableName, parentIdColumn);

                        // Links each child table's copy of the parent key to the parent's primary
                        // key column of the same name.
                        DataSet.Relations.Add(relationName, parentTable.Columns[parentIdColumn], node.Table.Columns[parentIdColumn]);
                    }
                }
            }
        }

		#endregion Nested Classes 
	}
}
