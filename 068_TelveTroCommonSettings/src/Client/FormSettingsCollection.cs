/*
 * Holds FormSettings items in order, finds them by ordinal Key match, and re-raises any item's
 * change as FormSettingsCollectionChanged. Items entering through Add or Insert are subscribed and
 * Remove unsubscribes, so only those items feed the collection event.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Settings.Client
{
	public class FormSettingsCollection : CollectionBase
	{
		public delegate void FormSettingsCollectionChangedEventHandler(object sender, EventArgs e);
		public event FormSettingsCollectionChangedEventHandler FormSettingsCollectionChanged;

		public FormSettingsCollection()
		{
		}

		public FormSettings this[int index]
		{
			get { return (FormSettings) List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Linear scan returning the first item whose Key equals name exactly (case-sensitive), or
		/// null when none matches.
		/// </summary>
		private object Find(string name)
		{
			foreach (var item in List)
			{
				if (((FormSettings) item).Key.Equals(name, StringComparison.Ordinal))
					return item;
			}

			return null;
		}

		public FormSettings this[string name]
		{
			get { return (FormSettings) Find(name); }
			set
			{
				// The name must already exist: otherwise IndexOf gets null, returns -1, and the
				// list indexer throws ArgumentOutOfRangeException.
				var index = List.IndexOf(Find(name));
				List[index] = value;
			}
		}

		public int Add(FormSettings value)
		{
			value.FormSettingsChanged += FormSettings_FormSettingsChanged;

			return (List.Add(value));
		}

		public int IndexOf(FormSettings value)
		{
			return (List.IndexOf(value));
		}

		public void Insert(int index, FormSettings value)
		{
			value.FormSettingsChanged += FormSettings_FormSettingsChanged;

			List.Insert(index, value);
		}

		public void Remove(FormSettings value)
		{
			value.FormSettingsChanged -= FormSettings_FormSettingsChanged;

			List.Remove(value);
		}

		public bool Contains(FormSettings value)
		{
			return (List.Contains(value));
		}

		private void OnFormSettingsCollectionChanged()
		{
			if (FormSettingsCollectionChanged != null)
				FormSettingsCollectionChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Replaces the item as sender with the collection.
		/// </summary>
		private void FormSettings_FormSettingsChanged(object sender, EventArgs e)
		{
			OnFormSettingsCollectionChanged();
		}
	}
}
