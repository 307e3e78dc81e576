/*
 * Records a grid's key, whether the user chose the sort, the sorted column keys and per-column
 * settings. It raises GridSettingsChanged for its own changes and for every change reported by the
 * column settings collection it holds.
 */
using System;
using System.ComponentModel;
using Infragistics.Win.UltraWinGrid;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class GridSettings
	{
		public delegate void GridSettingsChangedEventHandler(object sender, EventArgs e);
		public event GridSettingsChangedEventHandler GridSettingsChanged;

		private string _key = String.Empty;
		private bool   _userSpecifiedSort;
		private string[] _columnSortCollection = new string[0];
		private ColumnSettingsCollection _columnSettingsCollection;

		public GridSettings()
		{
			// Assigned through the property so the subscription to column changes exists from the
			// start.
			ColumnSettingsCollection = new ColumnSettingsCollection();
		}

		public string Key
		{
			get { return _key; }
			set
			{
				if (value != _key)
				{
					_key = value;

					OnGridSettingsChanged();
				}
			}
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool UserSpecifiedSort
		{
			get { return _userSpecifiedSort; }
			set
			{
				if (value != _userSpecifiedSort)
				{
					_userSpecifiedSort = value;

					OnGridSettingsChanged();
				}
			}
		}

		public string[] ColumnSortCollection
		{
			get { return _columnSortCollection; }
			set
			{
				// Arrays compare by reference: a new array with the same keys still raises the
				// event, while editing the current array in place raises nothing.
				if (value != _columnSortCollection)
				{
					_columnSortCollection = value;

					OnGridSettingsChanged();
				}
			}
		}

		public ColumnSettingsCollection ColumnSettingsCollection
		{
			get { return _columnSettingsCollection; }
			set
			{
				// Subscribes to the new collection without raising GridSettingsChanged; a null
				// value throws when the handler is attached.
				if (value != _columnSettingsCollection)
				{
					value.ColumnSettingsCollectionChanged += _columnSettingsCollection_ColumnSettingsCollectionChanged;

					_columnSettingsCollection = value;
				}
			}
		}

		/// <summary>
		/// Copies the Key of each sorted column in order, e.g. sorted columns Name then Date give
		/// an array of Name, Date; the result is not stored in ColumnSortCollection.
		/// </summary>
		public string[] BuildColumnSortCollection(SortedColumnsCollection sortedColumnsCollection)
		{
			var colSortCollection = new string[sortedColumnsCollection.Count];
			for (var i = 0; i < sortedColumnsCollection.Count; i++)
			{
				colSortCollection[i] = sortedColumnsCollection[i].Key;
			}

			return colSortCollection;
		}

		private void OnGridSettingsChanged()
		{
			if (GridSettingsChanged != null)
				GridSettingsChanged(this, EventArgs.Empty);
		}

		private void _columnSettingsCollection_ColumnSettingsCollectionChanged(object sender, EventArgs e)
		{
			OnGridSettingsChanged();
		}
	}
}
