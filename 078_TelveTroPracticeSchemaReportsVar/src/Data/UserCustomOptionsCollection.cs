/*
 * Keeps UserCustomOption objects both in insertion order in an ArrayList and keyed by name in a
 * Hashtable, so they can be reached by position or by name. The add, set, remove and clear members
 * each update both stores together so the two lookups agree. Enumeration walks the ordered list by
 * index through the nested Enumerator.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public class UserCustomOptionsCollection : ICollection
	{
		/// <summary>
		/// Insertion order, used by the int indexer, CopyTo and the enumerator.
		/// </summary>
		private readonly ArrayList  _userCustomOptions;
		/// <summary>
		/// Name-to-option table used by the string indexer and for Count.
		/// </summary>
		private readonly Hashtable  _options;

		public UserCustomOptionsCollection()
		{
			_userCustomOptions = new ArrayList();
			_options           = new Hashtable();
		}

		public UserCustomOption this[string name]
		{
			// A name that is not present gives null, since the Hashtable indexer returns null for
			// a missing key.
			get { return _options[name] as UserCustomOption; }
			// The setter replaces the named option in place in the ordered list, or appends a new
			// one, so the list and the name table stay in step.
			set
			{
				if (_options.ContainsKey(name))
					_userCustomOptions[_userCustomOptions.IndexOf(_options[name])] = value;
				else
					_userCustomOptions.Add(value);
				// The entry is keyed by the indexer argument, not by value.Name.
				_options[name] = value;
			}
		}

		public UserCustomOption this[int index]
		{
			get { return _userCustomOptions[index] as UserCustomOption; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return _options.Count; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		/// <summary>
		/// Both stores are exposed directly, and changes made through them don't update the other
		/// store.
		/// </summary>
		public ArrayList UserCustomOptions
		{
			get { return _userCustomOptions; }
		}

		public Hashtable Options
		{
			get { return _options; }
		}

		public void CopyTo(Array array, int index)
		{
			_userCustomOptions.CopyTo(array, index);
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		public void Add(UserCustomOption userCustomOption)
		{
			_userCustomOptions.Add(userCustomOption);
			_options.Add(userCustomOption.Name, userCustomOption);
		}

		public void Clear()
		{
			_options.Clear();
			_userCustomOptions.Clear();
		}

		public void Remove(UserCustomOption userCustomOption)
		{
			_options.Remove(userCustomOption.Name);
			_userCustomOptions.Remove(userCustomOption);
		}

		public void Remove(string name)
		{
			Remove(this[name]);
		}

		public void RemoveAt(int index)
		{
			Remove(this[index]);
		}

		/// <summary>
		/// Starts before the first item at -1. MoveNext advances while the position is below Count
		/// - 1, so with three options it yields indexes 0, 1 and 2 and then returns false; reading
		/// Current before the first MoveNext indexes -1, which ArrayList rejects.
		/// </summary>
		public class Enumerator : IEnumerator
		{
			private int                  _position = -1;
			private readonly UserCustomOptionsCollection _userCustomOptions;

			public Enumerator(UserCustomOptionsCollection userCustomOptions)
			{
				_userCustomOptions = userCustomOptions;
			}

			public UserCustomOption Current
			{
				get { return _userCustomOptions[_position]; }
			}

			object IEnumerator.Current
			{
				get { return _userCustomOptions[_position]; }
			}

			public void Reset()
			{
				_position = -1;
			}

			public bool MoveNext()
			{
				if (_position < _userCustomOptions.Count - 1)
				{
					_position++;
					return true;
				}
				return false;
			}
		}
	}
}
