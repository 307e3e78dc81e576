using System;
using System.Collections;
using System.Collections.Generic;
using TelveTro.Common;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
	{
	/// <summary>
	/// Provides a collection class that derives from <see cref="IList{T}"/>.
	/// </summary>
	public class DocumentFieldCollection : IList<DocumentField>
		{
		/// <summary>
		/// General purpose routine to sort fields in traditional order from top to bottom then left to right.
		/// <para>Useful for tab order in reports.</para>
		/// </summary>
		public void SortInTabOrder()
			{
			_list.Sort(CompareByLocationAcrossFirst);
			// Sorting moves items to new indices, so the name-to-index map must be rebuilt.
			RebuildNameIndex();
			}

		#region IList<DocumentField> Members

		public void AddRange(IEnumerable<DocumentField> collection)
			{
			int newIndex = _list.Count;
			foreach (var field in collection)
				{
				// Indices are given from the current count in enumeration order. The collection is
				// enumerated twice, so it must yield the same items both times.
				if (field.Name != null)
					{
					this._nameIndexDictionary[field.Name] = newIndex;
					}
				newIndex++;
				}
			_list.AddRange(collection);
			}

		public int IndexOf(DocumentField item)
			{
			return _list.IndexOf(item);
			}

		public void Insert(int index, DocumentField item)
			{
			// RebuildNameIndex recomputes every index after an insert, since later items shift up
			// by one.
			_list.Insert(index, item);
			RebuildNameIndex();
			}

		public void RemoveAt(int index)
			{
			_list.RemoveAt(index);
			RebuildNameIndex();
			}

		public DocumentField this[int index]
			{
			get { return _list[index]; }
			set
				{
				_list[index] = value;
				// The map is rebuilt so the replaced item's name no longer points at this slot.
				RebuildNameIndex();
				}
			}

		public DocumentField this[string name]
			{
			get
				{
				if (name == null)
					{
					throw new ArgumentNullException("name");
					}
				try
					{
					// A duplicate name maps to its last position; an unknown name raises
					// ArgumentException rather than KeyNotFoundException.
					return _list[this._nameIndexDictionary[name]];
					}
				catch (KeyNotFoundException exception)
					{
					throw new ArgumentException("The name could not be found.", exception);
					}
				}
			set
				{
				if (name == null)
					{
					throw new ArgumentNullException("name");
					}
				// An unknown name here throws KeyNotFoundException, unlike the getter; the map is
				// then rebuilt for the new item's name.
				_list[this._nameIndexDictionary[name]] = value;
				RebuildNameIndex();
				}
			}

		#endregion

		#region ICollection<DocumentField> Members

		public void Add(DocumentField item)
			{
			if (item.Name != null)
				{
				this._nameIndexDictionary[item.Name] = _list.Count;
				}
			_list.Add(item);
			}

		public void Clear()
			{
			this._nameIndexDictionary.Clear();
			_list.Clear();
			}

		public bool Contains(DocumentField item)
			{
			return _list.Contains(item);
			}

		public bool Contains(string name)
			{
			return this._nameIndexDictionary.ContainsKey(name);
			}

		public void CopyTo(DocumentField[] array, int arrayIndex)
			{
			_list.CopyTo(array, arrayIndex);
			}

		public int Count
			{
			get { return _list.Count; }
			}

		public bool IsReadOnly
			{
			get { return ((ICollection<DocumentField>)_list).IsReadOnly; }
			}

		public bool Remove(DocumentField item)
			{
			bool removed = _list.Remove(item);
			RebuildNameIndex();
			return removed;
			}

		#endregion

		#region IEnumerable<DocumentField> Members

		public IEnumerator<DocumentField> GetEnumerator()
			{
			return ((IEnumerable<DocumentField>)_list).GetEnumerator();
			}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
			{
			return ((IEnumerable)_list).GetEnumerator();
			}

		#endregion

		private void RebuildNameIndex()
			{
			this._nameIndexDictionary.Clear();
			for (int i = 0; i < _list.Count; i++)
				{
				var field = _list[i];
				// Null fields and fields without names are left out of the map, so they can be
				// reached by position only.
				if (field != null && field.Name != null)
					{
					this._nameIndexDictionary[field.Name] = i;
					}
				}
			}

		private static int CompareByLocationAcrossFirst(DocumentField first, DocumentField second)
			{
			if ((first == null) || (second == null))
				{
				// A null on either side compares as equal, so nulls stay wherever the sort puts
				// them.
				return 0;
				}
			// Orders by Top first and then by Left, giving rows read left to right.
			if (first.Top < second.Top)
				{
				return -1;
				}
			if (first.Top > second.Top)
				{
				return 1;
				}
			return first.Left.CompareTo(second.Left);
			}

		private readonly List<DocumentField> _list = new List<DocumentField>();

		/// <summary>
		/// Mapping of field names to indices.
		/// </summary>
		private readonly Dictionary<string, int>  _nameIndexDictionary = new Dictionary<string, int>();
		}
	}
