/*
 * Keeps ReportGroupFilter objects in an ArrayList in insertion order and exposes them through a
 * typed indexer, add and remove methods, and a custom enumerator. The enumerator starts at
 * position -1 and reads each item through the indexer. Clone builds new filter objects, so
 * changing a copy's formula or level leaves the original unchanged.
 */
using System;
using System.Collections;

namespace TelveTro.Practice.Reports.DrillDown
{
	public class ReportGroupFiltersCollection : ICollection
	{
		readonly ArrayList _reportGroupFilters;

		public ReportGroupFiltersCollection()
		{
			_reportGroupFilters = new ArrayList();	
		}

		public ReportGroupFilter this[int index]
		{
			// An out-of-range index throws from the underlying ArrayList.
			get { return _reportGroupFilters[index] as ReportGroupFilter; }
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			get { return false;	}
		}

		public int Count
		{
			get {return _reportGroupFilters.Count;}
		}

		public object SyncRoot
		{
			get
			{
				// The collection itself serves as the lock object and does no locking of its own.
				return this;
			}
		}

		public ReportGroupFiltersCollection Clone()
		{
			ReportGroupFiltersCollection clone = new ReportGroupFiltersCollection();
			foreach (ReportGroupFilter original in _reportGroupFilters)
			{
				ReportGroupFilter newFilter = new ReportGroupFilter();
				newFilter.GroupingFormula = original.GroupingFormula;
				newFilter.GroupLevel = original.GroupLevel;
				// GroupValue is assigned by reference, so each cloned filter shares its value
				// object with the original.
				newFilter.GroupValue = original.GroupValue;
				clone.Add(newFilter);
			}
			return clone;
		}

		public void CopyTo(Array array, int index)
		{
			_reportGroupFilters.CopyTo(array, index);
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		#endregion

		public void Add(ReportGroupFilter reportGroupFilter)
		{
			_reportGroupFilters.Add(reportGroupFilter);
		}

		public void Clear()
		{
			_reportGroupFilters.Clear();
		}

		public void Remove(ReportGroupFilter reportGroupFilter)
		{
			_reportGroupFilters.Remove(reportGroupFilter);
		}
		
		public void RemoveAt(int index)
		{
			_reportGroupFilters.RemoveAt(index);
		}

		public class Enumerator : IEnumerator
		{
			readonly ReportGroupFiltersCollection _reportGroupFilters;
			int _position = -1;

			public Enumerator(ReportGroupFiltersCollection reportGroupFilters)
			{
				_reportGroupFilters = reportGroupFilters;
			}

			public ReportGroupFilter Current
			{
				get
				{
					// Reads the live collection at the current position, so reading before the
					// first MoveNext, at position -1, throws.
					return _reportGroupFilters[_position];
				}
			}

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get { return _reportGroupFilters[_position]; }
			}
           
			public void Reset()
			{
				_position = -1;
			}

			public bool MoveNext()
			{
				// Advances only while a next item exists: with three items the positions go 0, 1,
				// 2, and the fourth call returns false. Count is read on every call, so items
				// added during enumeration are also visited.
				if (_position < (_reportGroupFilters.Count - 1))
				{
					_position++;
					return true;
				}
				return false;
			}

			#endregion
		}
	}

}
