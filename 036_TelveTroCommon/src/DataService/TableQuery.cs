using System;
using System.Collections.Generic;

using JetBrains.Annotations;


namespace TelveTro.Common.DataService {
	/// <summary>
	/// Represents a query on a simple table.
	/// </summary>
	public class TableQuery: OrderedQuery
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableQuery"/> class.
		/// </summary>
		/// <param name="tableName">Name of the table being queried.</param>
		/// <param name="expr">The characteristics (as a relational expression) of the query.</param>
		/// <param name="order">The specific ordering elements of this query.</param>
		public TableQuery(string tableName, Expression expr, params OrderingListElement[] order)
			: this(tableName, expr, (IEnumerable<OrderingListElement>)order) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableQuery"/> class.
		/// </summary>
		/// <param name="tableName">Name of the table being queried.</param>
		/// <param name="expr">The characteristics (as a relational expression) of the query.</param>
		/// <param name="order">The specific ordering elements of this query.</param>
		public TableQuery(string tableName, Expression expr, IEnumerable<OrderingListElement> order): base(expr, order) {
			// A null name and an empty name throw different exception types, so callers can tell
			// the two cases apart.
			if (tableName == null) {
				throw new ArgumentNullException("tableName");
			}
			if (tableName.Length == 0) {
				throw new ArgumentOutOfRangeException("tableName", "Table name may not be empty.");
			}
			// Set once here; the private setter keeps it fixed afterwards.
			this.TableName = tableName;
		}

		/// <summary>
		/// The name of the table being queried.
		/// </summary>
		public string TableName { get; private set; }
	}
}
