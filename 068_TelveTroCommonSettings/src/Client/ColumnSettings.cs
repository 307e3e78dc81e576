/*
 * Keeps the saved layout of one grid column per key, covering sort, grouping, pinning, position,
 * width and visibility, and bubbles edits up as events. Every setter stores a new value only if it
 * differs from the current one, then raises ColumnSettingsChanged. ColumnSettingsCollection hooks
 * that event on items passed to Add and Insert, unhooks it in Remove, and re-raises it as
 * ColumnSettingsCollectionChanged. Items are found by ordinal comparison of Key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Settings.Client
{
	public class ColumnSettings
	{
		public delegate void ColumnSettingsChangedEventHandler(object sender, EventArgs e);
		public event ColumnSettingsChangedEventHandler ColumnSettingsChanged;

		/// <summary>
		/// Marks a column that has no saved position. It matches the DefaultValue, so the attribute
		/// is omitted until a position is stored.
		/// </summary>
		public const int DefaultPosition = -1;
		private string _key = string.Empty;

		public string Key
		{
			get { return _key; }
			set
			{
				if (value != _key)
				{
					_key = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private SortIndicator _sortIndicator = SortIndicator.None;

		[XmlAttribute]
		[DefaultValue(SortIndicator.None)]
		public SortIndicator SortIndicator
		{
			get { return _sortIndicator; }
			set
			{
				if (value != _sortIndicator)
				{
					_sortIndicator = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private bool _isGroupByColumn;
		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsGroupByColumn
		{
			get { return _isGroupByColumn; }
			set
			{
				if (value != _isGroupByColumn)
				{
					_isGroupByColumn = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private bool _isPinned;
		[XmlAttribute]
		[DefaultValue(false)]
		public bool IsPinned
		{
			get { return _isPinned; }
			set
			{
				if (value != _isPinned)
				{
					_isPinned = value;
					OnColumnSettingsChanged();
				}
			}
		}

		/// <summary>
		/// Starts at the enum default, matching DefaultValue(default(GroupByMode)), so a column
		/// left at that value writes no attribute.
		/// </summary>
		private GroupByMode _groupByMode;
		[XmlAttribute]
		[DefaultValue(default(GroupByMode))]
		public GroupByMode GroupByMode
		{
			get { return _groupByMode; }
			set
			{
				if (value != _groupByMode)
				{
					_groupByMode = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private int _position = DefaultPosition;

		[XmlAttribute]
		[DefaultValue(DefaultPosition)]
		public int Position
		{
			get { return _position; }
			set
			{
				if (value != _position)
				{
					_position = value;
					OnColumnSettingsChanged();
				}
			}
		}

		/// <summary>
		/// Zero is both the initial value and the DefaultValue, so a column whose width was never
		/// set writes no Width attribute.
		/// </summary>
		private int _width;

		[XmlAttribute]
		[DefaultValue(0)]
		public int Width
		{
			get { return _width; }
			set
			{
				if (value != _width)
				{
					_width = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private bool _hidden;

		[XmlAttribute]
		[DefaultValue(false)]
		public bool Hidden
		{
			get { return _hidden; }
			set
			{
				if (value != _hidden)
				{
					_hidden = value;
					OnColumnSettingsChanged();
				}
			}
		}

		private void OnColumnSettingsChanged()
		{
			if(ColumnSettingsChanged != null)
			{
				ColumnSettingsChanged(this, EventArgs.Empty);
			}
		}
	}

	public class ColumnSettingsCollection : CollectionBase
	{
		public delegate void ColumnSettingsCollectionChangedEventHandler(object sender, EventArgs e);
		public event ColumnSettingsCollectionChangedEventHandler ColumnSettingsCollectionChanged;

		public ColumnSettingsCollection()
		{}

		/// <summary>
		/// Assigning an item by index does not hook that item's event; only Add and Insert do.
		/// </summary>
		public ColumnSettings this[int index]
		{
			get { return (ColumnSettings) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns the first item whose Key matches exactly under ordinal comparison, or null when
		/// none does; with duplicate keys, the earliest item wins.
		/// </summary>
		private object Find(string name)
		{
			foreach(object item in List)
			{
				if(((ColumnSettings) item).Key.Equals(name, StringComparison.Ordinal))
				{
					return item;
				}
			}
			return null;
		}

		public ColumnSettings this[string name]
		{
			get
			{
				return (ColumnSettings) Find(name);
			}
			set
			{
				// The key must already exist. A missing key makes IndexOf return -1, and the
				// assignment then throws ArgumentOutOfRangeException.
				var index = List.IndexOf(Find(name));
				List[index] = value;
			}
		}

		/// <summary>
		/// Hooks the item's event before adding it, so later edits raise
		/// ColumnSettingsCollectionChanged. The add itself raises no event.
		/// </summary>
		public int Add(ColumnSettings value)
		{
			value.ColumnSettingsChanged += ColumnSettings_ColumnSettingsChanged;
			return List.Add(value);
		}

		public int IndexOf(ColumnSettings value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index, ColumnSettings value)
		{
			value.ColumnSettingsChanged += ColumnSettings_ColumnSettingsChanged;
			List.Insert(index, value);
		}

		public void Remove(ColumnSettings value)
		{
			// Unhooks before removing, so later edits to a removed column no longer reach this
			// collection.
			value.ColumnSettingsChanged -= ColumnSettings_ColumnSettingsChanged;
			List.Remove(value);
		}

		public bool Contains(ColumnSettings value)
		{
			return List.Contains(value);
		}

		private void OnColumnSettingsCollectionChanged()
		{
			if(ColumnSettingsCollectionChanged != null)
			{
				ColumnSettingsCollectionChanged(this, EventArgs.Empty);
			}
		}

		private void ColumnSettings_ColumnSettingsChanged(object sender, EventArgs e)
		{
			OnColumnSettingsCollectionChanged();
		}
	}
}
