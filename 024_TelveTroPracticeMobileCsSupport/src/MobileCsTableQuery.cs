/*
 * Pairs a TableQuery with a PostProcessor, which holds the column names it needs and an action to
 * run on the fetched DataTable. Every constructor path ends in the four-argument one, which swaps
 * a null or absent processor for a no-op with no required columns, so PostProcessor is never null
 * after construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeMobileCs.Support
{
	/// <summary>
	/// Represents a query to get table data with post-processing applied. 
	/// Consumers must be able to consume null DataTables regardless of post-processor behavior. 
	/// </summary>
	public class MobileCsTableQuery : TableQuery
	{
		/// <summary>
		/// Builds a new no-op processor on each read, with an empty column list.
		/// </summary>
		static PostProcessor DoNothing
		{
			get
			{
				return new PostProcessor(Enumerable.Empty<string>(), ignored =>
				{
					/* no-op */
				});
			}
		}

		public MobileCsTableQuery(string tableName, Expression expr)
			: this(tableName, expr, Enumerable.Empty<OrderingListElement>(), DoNothing)
		{
		}

		public MobileCsTableQuery(string tableName, Expression expr, IEnumerable<OrderingListElement> order)
			: this(tableName, expr, order, DoNothing)
		{
		}

		public MobileCsTableQuery(string tableName, Expression expr, IEnumerable<OrderingListElement> order, PostProcessor postProcessor)
			: base(tableName, expr, order)
		{
			PostProcessor = postProcessor ?? DoNothing;
		}

		[NotNull]
		public PostProcessor PostProcessor { get; private set; }
	}

	public class PostProcessor
	{
		/// <summary>
		/// Stores both arguments as given; nothing here checks them for null.
		/// </summary>
		public PostProcessor([NotNull] IEnumerable<string> requiredColumns, [NotNull] Action<DataTable> postProcessingMethod)
		{
			RequiredColumns = requiredColumns;
			PostProcessingMethod = postProcessingMethod;
		}

		public Action<DataTable> PostProcessingMethod { get; private set; }
		public IEnumerable<string> RequiredColumns { get; private set; }
	}
}
