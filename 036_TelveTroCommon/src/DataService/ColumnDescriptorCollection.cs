using System.Collections;

namespace TelveTro.Common.DataService
{
	///<summary>
	/// Strongly-typed collection of <see cref="IColumnDescriptor"/> values.</summary>
	public class ColumnDescriptorCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Items are copied into the inner list; a null array throws from AddRange.
		/// </summary>
		public ColumnDescriptorCollection(IColumnDescriptor[] list)
		{
			InnerList.AddRange(list);
		}

		///<summary>
		/// Gets the value of the element at the specified index.</summary>
		/// <param name="index">The element index.</param>
		/// <returns>The element value.</returns>
		public IColumnDescriptor this[int index]
		{
			get { return ((IColumnDescriptor) (InnerList[index])); }
		}

		///<summary>
		/// Gets the element whose EntityColumnDescriptor has the specified column name.</summary>
		/// <param name="columnName">The column name.</param>
		/// <returns>The element value.</returns>
		public IColumnDescriptor this[string columnName]
		{
			get
			{
				foreach (IColumnDescriptor item in this)
				{
					// Every item must have a non-null EntityColumnDescriptor, or this lookup
					// throws NullReferenceException.
					if (item.EntityColumnDescriptor.ColumnName == columnName)
						return item;
				}
				return null;
			}
		}

		///<summary>
		/// Determines the index of a specific item in the collection.</summary>
		/// <param name="value">The object to locate.</param>
		/// <returns>The index of value if found; otherwise, -1.</returns>
		public int IndexOf(IColumnDescriptor value)
		{
			// Matching uses the item's Equals, not its column name.
			return (InnerList.IndexOf(value));
		}

		///<summary>
		/// Gets a value indicating whether the collection contains the specified object.</summary>
		/// <param name="value">The object to locate.</param>
		/// <returns>true if the collection contains the specified object; otherwise, false.</returns>
		public bool Contains(IColumnDescriptor value)
		{
			return (InnerList.Contains(value));
		}

		///<summary>
		/// Gets a value indicating whether the collection contains the specified object.</summary>
		/// <param name="columnName">The column name.</param>
		/// <returns>true if the collection contains the specified column descriptor; otherwise, false.</returns>
		public bool Contains(string columnName)
		{
			foreach (IColumnDescriptor item in this)
			{
				if (item.EntityColumnDescriptor.ColumnName == columnName)
					return true;
			}
			return false;
		}

		///<summary>
		/// Copies the entire collection to a compatible one-dimensional Array, starting at the beginning of the target array.</summary>
		/// <param name="array">The one-dimensional Array that is the destination of the values copied from collection.</param>
		/// <param name="index">The index in array where copying begins.</param>
		public void CopyTo(IColumnDescriptor[] array, int index)
		{
			// Throws if the array is too small to hold all items from index onward.
			InnerList.CopyTo(array, index);
		}
	}
}
