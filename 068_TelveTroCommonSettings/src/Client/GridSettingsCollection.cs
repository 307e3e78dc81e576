/*
 * Ordered list of GridSettings with lookup by exact Key. It subscribes to items added through Add
 * or Insert, unsubscribes on Remove, and forwards each item change as
 * GridSettingsCollectionChanged with the collection as sender.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
	public class GridSettingsCollection : CollectionBase
	{
		public delegate void GridSettingsCollectionChangedEventHandler(object sender, EventArgs e);
		public event GridSettingsCollectionChangedEventHandler GridSettingsCollectionChanged;

		public GridSettingsCollection()
		{
		}

		public GridSettings this[int index]
		{
			get { return (GridSettings) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Returns the first item whose Key matches name ordinally, so case matters; returns null
		/// if nothing matches.
		/// </summary>
		private object Find(string name)
		{
			foreach (var item in List)
			{
				if (((GridSettings) item).Key.Equals(name, StringComparison.Ordinal))
					return item;
			}

			return null;
		}

		public GridSettings this[string name]
		{
			get { return (GridSettings) Find(name); }
			set
			{
				// Replacing by name needs an existing key; a missing one yields index -1, and the
				// indexer throws.
				var index = List.IndexOf(Find(name));
				List[index] = value;
			}
		}

		public int Add(GridSettings value)
		{
			// Subscribing before adding means the caller's later edits to the item raise the
			// collection event.
			value.GridSettingsChanged += GridSettings_GridSettingsChanged;

			return (List.Add(value));
		}

		public int IndexOf(GridSettings value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, GridSettings value)
		{
			value.GridSettingsChanged += GridSettings_GridSettingsChanged;

			List.Insert(index, value);
		}

		public void Remove(GridSettings value)
		{
			value.GridSettingsChanged -= GridSettings_GridSettingsChanged;

			List.Remove(value);
		}

		public bool Contains(GridSettings value)
		{
			return (List.Contains(value));
		}

		private void OnGridSettingsCollectionChanged()
		{
			if (GridSettingsCollectionChanged != null)
				GridSettingsCollectionChanged(this, EventArgs.Empty);
		}

		private void GridSettings_GridSettingsChanged(object sender, EventArgs e)
		{
			OnGridSettingsCollectionChanged();
		}
	}
}
