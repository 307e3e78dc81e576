/*
 * Presents a database query as a window-cached binding list that grids can bind to. Every change
 * of query, key or sort is queued as an asynchronous source-list swap: the new list is built from
 * a clone of the data service and, on completion, either replaces and disposes the old one or is
 * itself disposed if cancelled. Column metadata comes through ITypedList, from the query's schema
 * when T is DataRow or else from T's properties. An UltraGrid attached here re-sorts by
 * re-querying, and the list disposes itself when the grid is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

#pragma warning disable 659, 661

namespace TelveTro.Common.Controls.Caching
{
	public class WindowCachingQueryBindingList<T> : WindowCachingBindingList<T>, ITypedList
	{
		#region Fields
		[NotNull]
		private readonly ICommonDataService _dataService;
		private readonly Func<DataRow, T> _itemTransform;
		private PropertyDescriptorCollection _propertyDescriptors;
		#endregion

		#region Private constructor used by Query properties

		/// <summary>
		/// The base starts over an empty result with the given cache, so the list is valid before
		/// the real query arrives.
		/// </summary>
		private WindowCachingQueryBindingList(ICommonDataService dataService,
											  Expression query,
											  ICollection<FieldReference> key,
											  ListSortDescriptionCollection sortDescriptions,
											  SparseList<T> cache) : base(new EmptyIndexedQueryResult<T>(), cache)
		{
			// Postcondition:  initial state is "source list changed async" where old list is empty

			_dataService = dataService;
			QueryExpression = query;
			Key = key;
			SortDescriptions = sortDescriptions;
			// Needs QueryExpression already set, which is why the properties are assigned first.
			UpdatePropertyDescriptors();
			CacheWindowsKept = 3;
			SetCacheWindowSizeAndMargins(400, 100);
			ChangeQueryAsync(query, key, SortDescriptions);
		}

		private void UpdatePropertyDescriptors()
		{
			// For DataRow the query is restricted by false, so the returned table supplies the
			// column schema without loading rows.
			if (typeof(T) == typeof(DataRow))
			{
				var emptyResultSetExpression = QueryExpression.Restrict(false);
				var table = _dataService.QueryTable(emptyResultSetExpression);
				var descriptors = new List<PropertyDescriptor>();
				foreach (DataColumn col in table.Columns)
					descriptors.Add(new DataColumnPropertyDescriptor(col));
				_propertyDescriptors = new PropertyDescriptorCollection(descriptors.ToArray(), true);
			}
			else
			{
                // Any other T exposes its own public properties as columns.
                _propertyDescriptors = TypeDescriptor.GetProperties(typeof(T));
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Chains to the private constructor with a fresh, empty sparse cache.
		/// </summary>
		public WindowCachingQueryBindingList([NotNull] ICommonDataService dataService,
											 Expression query,
											 ICollection<FieldReference> key,
											 ListSortDescriptionCollection sortDescriptions,
											 Func<DataRow, T> itemTransform) : this(dataService, query, key, sortDescriptions, new SparseList<T>())
		{
			// Postcondition:  object is in IsSourceListChangedAsync state.
			_itemTransform = itemTransform;
		}
		#endregion

		#region Properties

		public Expression QueryExpression { get; private set; }
		public ICollection<FieldReference> Key { get; private set; }
		public ListSortDescriptionCollection SortDescriptions { get; private set; }
		#endregion

		#region Query modification methods

		public void ChangeQueryAsync(Expression query, ICollection<FieldReference> key, ListSortDescriptionCollection sortDescriptions)
		{
			// The ordering is built now from the arguments, not from the current state.
			var orderingList = ToOrderingList(sortDescriptions, key);

			// The generator gives each new query its own clone of the data service and maps every
			// DataRow through _itemTransform.
			EnqueueSourceListChange(sourceListGenerator: () => new TransformingIndexedQueryResult<DataRow, T>(
											new QueryAsReadOnlyListUsingIndexTable(_dataService.Clone(), query, key, orderingList), _itemTransform),
									postProcessing: (cancelled, oldList, newList) =>
									      {
										      IDisposable disposable;
										      // A cancelled swap discards the new list and leaves
										      // the old query state untouched; a finished one
										      // disposes the old list and commits the new query,
										      // sort and key, refreshing descriptors because the
										      // columns may differ.
										      if (cancelled)
											      disposable = newList as IDisposable;
										      else
										      {
											      disposable = oldList as IDisposable;

											      // keep new query, sort descriptions, and key
											      QueryExpression = query;
											      SortDescriptions = sortDescriptions;
											      Key = key;
											      UpdatePropertyDescriptors();
										      }
										      if (disposable != null)
											      disposable.Dispose();
									      });
		}

		private IEnumerable<OrderingListElement> ToOrderingList(ListSortDescriptionCollection sortDescriptions)
		{
			// Uses the current Key rather than a pending one.
			return ToOrderingList(sortDescriptions, Key);
		}

		/// <summary>
		/// User sorts come first, then key fields not already sorted on; for a descending sort on
		/// Name with key {Id, Name}, the result is Descending(Name), Id.
		/// </summary>
		private IEnumerable<OrderingListElement> ToOrderingList(ListSortDescriptionCollection sortDescriptions, ICollection<FieldReference> keyFields)
		{
			var result = new List<OrderingListElement>();
			foreach (ListSortDescription descriptor in sortDescriptions)
			{
				var expr = new FieldReference(descriptor.PropertyDescriptor.Name);
				if (descriptor.SortDirection == ListSortDirection.Ascending)
					result.Add(Expression.Ascending(expr));
				else
					result.Add(Expression.Descending(expr));
			}

			// add key to order list when it is not already part of the user's sort
			foreach (var key in keyFields)
			{
				// don't add key to order list if the key criterion is used for a user sort adjustment
				var matched = false;
				// With an empty sort collection, matched stays false and every key field is appended.
				foreach (ListSortDescription sortDescriptor in sortDescriptions)
				{
					// Matching is by name only, so the user's direction wins for a key field.
					matched = (sortDescriptor.PropertyDescriptor.Name == key.Name);
					if (matched)
						break;
				}
				if (!matched)
					result.Add(key);
			}

			return result;
		}
		#endregion

		#region UltraGrid helper methods

		public void AttachToUltraGrid(UltraGrid grid)
		{
			grid.DisplayLayout.ViewStyleBand = ViewStyleBand.Vertical;
			grid.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand;
			grid.DataSource = this;

			// ExternalSortMulti leaves sorting to this list, which re-queries instead of letting
			// the grid reorder rows.
			grid.AfterSortChange += HandleUltraGridSortChangedEvent;
			grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
			// Ties this list's lifetime to the grid's.
			grid.Disposed += HandleUltraGridDisposedEvent;
		}

		private void HandleUltraGridSortChangedEvent(object sender, BandEventArgs e)
		{
			var changes = new List<ListSortDescription>();
			// SortedColumns order sets sort priority; a column with no indicator throws.
			foreach (UltraGridColumn col in e.Band.SortedColumns)
			{
				if (col.SortIndicator == SortIndicator.Ascending)
					changes.Add(new ListSortDescription(col.PropertyDescriptor, ListSortDirection.Ascending));
				else if (col.SortIndicator == SortIndicator.Descending)
					changes.Add(new ListSortDescription(col.PropertyDescriptor, ListSortDirection.Descending));
				else
					throw new ArgumentOutOfRangeException("e", "UltraGridColumn.SortIndicator has bad value");
			}

			// Keeps the query and key and replaces only the sort.
			ChangeQueryAsync(QueryExpression, Key, new ListSortDescriptionCollection(changes.ToArray()));
		}

		private void HandleUltraGridDisposedEvent(object sender, EventArgs e)
		{
			DetachFromUltraGrid((UltraGrid) sender);
			Dispose();
		}

		public void DetachFromUltraGrid(UltraGrid grid)
		{
			// Does nothing if the grid is bound to another source.
			if (this != grid.DataSource)
				return;

			grid.AfterSortChange -= HandleUltraGridSortChangedEvent;
			grid.Disposed -= HandleUltraGridDisposedEvent;
			grid.DataSource = null;
		}
		#endregion

		#region ITypedList Members

		// Called to get type name for UltraGrid column header
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return typeof (T).Name;
		}

		// Get PropertyDescriptor array that UltraGrid uses to create columns
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Only the top level has columns; any child-list request gets an empty set, so no
			// child bands appear.
			if (listAccessors == null)
				return _propertyDescriptors;

			return new PropertyDescriptorCollection(new PropertyDescriptor[0], true);
		}

		#endregion

		#region PropertyDescriptor from DataColumn type

		/// <summary>
		/// Exposes one DataColumn by name and type; rows are matched by column name, not by table.
		/// </summary>
		private class DataColumnPropertyDescriptor : PropertyDescriptor
		{
			private readonly Type _dataType;

			public DataColumnPropertyDescriptor(DataColumn column) : base(column.ColumnName, new Attribute[0])
			{
				_dataType = column.DataType;
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				var row = component as DataRow;
				if (row == null)
					return null;
				// A row whose table lacks the column yields null instead of throwing.
				return row.Table.Columns.Contains(Name) ? row[Name] : null;
			}

			public override void ResetValue(object component)
			{
				throw new NotSupportedException();
			}

			public override void SetValue(object component, object value)
			{
				var row = component as DataRow;
				if (row == null)
					return;
				if (row.Table.Columns.Contains(Name))
					row[Name] = value;
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}

			public override Type ComponentType
			{
				get { return typeof (DataRow); }
			}

			public override bool IsReadOnly
			{
				get { return true; }
			}

			public override Type PropertyType
			{
				get { return _dataType; }
			}
		}

		#endregion

		#region Sorting support for IBindList

		/// <summary>
		/// A single-column sort replaces any multi-column sort set from the grid.
		/// </summary>
		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			ChangeQueryAsync(QueryExpression, Key,
							 new ListSortDescriptionCollection(new[] {new ListSortDescription(prop, direction)}));
		}

		protected override void RemoveSortCore()
		{
			// With no sort descriptions, rows are ordered by the key fields alone.
			ChangeQueryAsync(QueryExpression, Key, new ListSortDescriptionCollection());
		}

		protected override bool SupportsSortingCore
		{
			get { return true; }
		}

		protected override PropertyDescriptor SortPropertyCore
		{
			get
			{
				// The first description is reported as the primary sort; with none, null and
				// Ascending are returned.
				if (SortDescriptions.Count == 0)
					return null;
				return SortDescriptions[0].PropertyDescriptor;
			}
		}

		protected override ListSortDirection SortDirectionCore
		{
			get
			{
				if (SortDescriptions.Count == 0)
					return ListSortDirection.Ascending;
				return SortDescriptions[0].SortDirection;
			}
		}
		#endregion

		#region Dispose pattern

		protected override void Dispose(bool disposing)
		{
			// The finalizer path does nothing.
			if (!disposing)
				return;

			base.Dispose(true);
			// The current source list is disposed after the base, whichever query it came from.
			var disposable = SourceList as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
		#endregion
	}
}
#pragma warning restore 659, 661
