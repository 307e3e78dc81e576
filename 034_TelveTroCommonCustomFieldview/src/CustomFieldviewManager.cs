using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;

using TelveTro.Common.Controls;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.CustomFieldview
{
	/// <summary>The CustomFieldviewManager is a singleton class that can be used to
	/// centrally manage the popup lists of a <see cref="CustomFieldview">CustomFieldview</see>
	/// -enabled grid. The manager can either be used on its own or with an
	/// <see cref="ICustomFieldviewProvider">ICustomFieldviewProvider</see>
	/// for persistence of values within a database.</summary>
	public class CustomFieldviewManager : ICustomFieldviewProvider
	{
		#region Private Fields

		/// <summary>
		/// Created once when the type is first used; the constructor is private, so this is the
		/// only instance.
		/// </summary>
		private static CustomFieldviewManager _instance =
			new CustomFieldviewManager();

		private DataSet _data;
		private ICustomFieldviewProvider _provider;

		private CustomFieldview _activeControl;

		#endregion

		#region Events

		/// <summary>Occurs whenever the active control in
		/// <see cref="CustomFieldviewManager"/> changes.</summary>
		[Browsable(true)]
		[Category("Property Changed")]
		public event EventHandler ActiveControlChanged;

		#endregion

		#region Private/Internal Constructors

		private CustomFieldviewManager()
		{
			// initialize the data
			_data = new DataSet("CustomFieldviewListManager");
			// Invariant culture and case-insensitive compares give the same lookups on every
			// machine locale.
			_data.Locale = CultureInfo.InvariantCulture;
			_data.CaseSensitive = false;
		}

		#endregion

		#region Public Members

		/// <summary>Retrieves the singleton reference to the only
		/// <see cref="CustomFieldviewManager">CustomFieldviewManager</see>
		/// instance.</summary>
		public static CustomFieldviewManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>Gets or sets the data provider for the popup lists. Can
		/// be set to <b>null</b>.</summary>
		public ICustomFieldviewProvider Provider
		{
			get
			{
				return _provider;
			}
			set
			{
				// Setting the same provider again does not reload; a non-null new provider reloads
				// every list created so far.
				if (_provider != value)
				{
					_provider = value;

					// if a provider was set, then load all of the lists
					//
					if (_provider != null)
						foreach (DataTable table in _data.Tables)
							RefreshValues(table.TableName, table);
				}
			}
		}

		/// <summary>Gets the <see cref="CustomFieldview"/> control that is
		/// currently being used to edit a cell value. If no cell is being
		/// edited, return value is <b>null</b>.</summary>
		public CustomFieldview ActiveControl
		{
			get
			{
				return _activeControl;
			}
		}

		#endregion

		#region Internal Members

		/// <summary>Gets or sets the <see cref="CustomFieldview"/> control that
		/// is currently being used to edit a cell value. If no cell is being
		/// edited, return value is <b>null</b>.</summary>
		internal CustomFieldview ActiveControlInternal
		{
			get
			{
				return _activeControl;
			}
			set
			{
				// The event is raised only on a real change, so setting the same control twice is
				// silent.
				if (value != _activeControl)
				{
					_activeControl = value;
					OnActiveControlInternalChanged();
				}
			}
		}

		#endregion

		#region ICustomFieldviewProvider Members

		/// <summary>Adds a value to an <see cref="IList"/>.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="newValue">the new value</param>
		public void Add(string listName, string newValue)
		{
			DataTable table = GetTable(listName);

			newValue = newValue.Trim();

			// Looked up before the provider call, so a provider exception leaves the table
			// unchanged; with CaseSensitive false, "Abc" finds an existing "abc".
			DataRow row = table.Rows.Find(newValue);

			// save the value in the provider
			//
			if (_provider != null)
				_provider.Add(listName, newValue);

			// A duplicate is still passed to the provider but never added twice locally, because
			// the primary key would reject it.
			if (row == null)
				table.Rows.Add(new object[] {newValue});
		}

		/// <summary>Removes a value from an <see cref="IList"/>.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="oldValue">the value to be removed</param>
		public void Remove(string listName, string oldValue)
		{
			DataTable table = GetTable(listName);

			oldValue = oldValue.Trim();

			DataRow row = table.Rows.Find(oldValue);

			// The provider is told to remove the value even when the local table does not hold it.
			if (_provider != null)
				_provider.Remove(listName, oldValue);

			if (row != null)
				table.Rows.Remove(row);
		}

		/// <summary>Replaces a value in the list with a different value.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="oldValue">the old value</param>
		/// <param name="newValue">the new value</param>
		public void Replace(string listName, string oldValue, string newValue)
		{
			DataTable table = GetTable(listName);

			DataRow rowNew = table.Rows.Find(newValue);

			if (_provider != null)
				_provider.Replace(listName, oldValue, newValue);

			// Unlike Add and Remove, Replace does not trim either value before the
			// case-insensitive lookup.
			if (rowNew != null)
				table.Rows.Remove(rowNew);

			DataRow rowOld = table.Rows.Find(oldValue);

			// Reached only after any row already holding newValue was removed, so renaming the old
			// row cannot hit a duplicate primary key; with no old row, newValue is added instead.
			if (rowOld != null)
				rowOld[0] = newValue;
			else
				table.Rows.Add(new object[] {newValue});
		}

		/// <summary>Retrieves an array of values from an <see cref="IList"/>.</summary>
		/// <param name="listName">the name of the list object to use</param>
		/// <returns>an array of strings (not null)</returns>
		public string[] GetValues(string listName)
		{
			int i = 0;

			DataTable table = GetTable(listName);

			string[] values = new string[table.Rows.Count];

			foreach (DataRow row in table.Rows)
			{
				// Never null, since the value column does not allow nulls.
				values[i] = (string)row[0];
				i++;
			}

			return values;
		}

		#endregion

		#region General Members

		/// <summary>Refreshes the values in a list from the provider.</summary>
		/// <param name="listName">the name of the list to refresh</param>
		public void RefreshValues(string listName)
		{
			RefreshValues(listName, GetTable(listName));
		}

		private void RefreshValues(string listName, DataTable table)
		{
			if (_provider != null)
			{
				// load the values, clear the table first
				//
				string[] values = _provider.GetValues(listName);

				// Cleared only after GetValues returns, so a provider that throws leaves the old
				// values in place.
				table.Clear();

				foreach (string value in values)
					table.Rows.Add(new object[] {value});

				// Marks the loaded rows unchanged, so they show as the saved state and not as
				// pending additions.
				table.AcceptChanges();
			}
		}

		/// <summary>Refreshes all the lists that are available.</summary>
		public void RefreshValues()
		{
			foreach (DataTable table in _data.Tables)
				RefreshValues(table.TableName, table);
		}

		/// <summary>Retrieves an <see cref="IList"/> interface to a list of
		/// values. The list always represents a valid data state of what's
		/// in the database.</summary>
		/// <param name="listName">a name for the list object to use</param>
		public IList GetList(string listName)
		{
			// Each call returns a new read-only view over the shared table, so grid pick-lists
			// follow every later add, remove or refresh.
			DataView view = new DataView(GetTable(listName));

			view.AllowDelete = false;
			view.AllowEdit = false;
			view.AllowNew = false;

			return view;
		}

		/// <summary>Retrieves a <see cref="DataTable"/> given a list name. If
		/// the table does not exist, it will be created.</summary>
		/// <param name="listName">the name of the list</param>
		/// <returns>The table for the list (not null)</returns>
		private DataTable GetTable(string listName)
		{
			DataTable table = _data.Tables[listName];

			if (table == null)
			{
				// create it
				//
				table = new DataTable(listName);

				table.Locale = CultureInfo.InvariantCulture;
				table.CaseSensitive = false;

				DataColumn column = table.Columns.Add("value", typeof(string));

				column.AllowDBNull = false;
				// Rows added without a value get an empty string, because nulls are not allowed.
				column.DefaultValue = string.Empty;

				// make the column the desired sort order
				//
				table.PrimaryKey = new DataColumn[] {column};

				// make it part of the data
				//
				_data.Tables.Add(table);

				// fill it with data
				//
				RefreshValues(listName, table);
			}

			return table;
		}

		#endregion

		#region Miscellaneous helper methods

		private void OnActiveControlInternalChanged()
		{
			if (ActiveControlChanged != null)
				ActiveControlChanged(this, EventArgs.Empty);
		}

		#endregion
	}
}
