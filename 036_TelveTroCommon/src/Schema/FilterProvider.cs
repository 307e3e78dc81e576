/*
 * Moves filter configuration between a typed FilterConfigurationDataSet and the data service. The
 * typed dataset names tables and columns in PascalCase with ID (FilterLine, FilterLineID), while
 * the service uses underscores and _KEY (Filter_Line, filter_line_KEY). Data coming back from the
 * service passes through ConvertDataSet, and data going out passes through AddUnderbarToDataSet,
 * so each service call sits between the two renames. SaveFilter sends pending changes, merges the
 * result into the caller's dataset and raises one of the static active-filter events.
 * RefreshFilter and LoadFilter fetch rows and merge them in. Default filter settings come from a
 * delegate kept in a static property.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Schema
{
	public class FilterProvider : IFilterProvider
	{
		private ICommonDataService _dataSvc;
		/// <summary>
		/// Static, so a save through any FilterProvider reaches every subscriber. SaveFilter raises
		/// Refresh when the saved filter still has a local row, and Remove when it does not.
		/// </summary>
		public static event ActiveFilterEventHandler ActiveFilterRefresh;
		public static event ActiveFilterEventHandler ActiveFilterRemove;

		public delegate FilterSettings DefaultFilterSettingsGetter(
			ICommonDataService dataService,
			int? baseId,
			IDefaultFilterArgs defaultFilterArgsHashtable);

		/// <summary>
		/// Static and shared by all providers; when it is unset, GetDefaultFilterSettings returns a
		/// new FilterSettings.
		/// </summary>
		private static DefaultFilterSettingsGetter _userGetDefaultFilterSettings;
		public static DefaultFilterSettingsGetter UserGetDefaultFilterSettings
		{
			get { return _userGetDefaultFilterSettings; }
			set { _userGetDefaultFilterSettings = value; }
		}

		public FilterProvider(ICommonDataService dataSvc)
		{
			_dataSvc = dataSvc;
		}

		/// <summary>
		/// Turns a typed dataset name into its service spelling. Trace for SubfilterFilterTypeID as
		/// a column: the prefix becomes subfilter__ and the rest is FilterTypeID. The ID part is
		/// cut off, with _KEY kept for the end, and FilterType splits at its capitals into filter
		/// and type, giving subfilter__filter_type_KEY. Tables keep their case, so FilterLine
		/// becomes Filter_Line.
		/// </summary>
		private static string AddUnderbar(string pascalcase, bool isTable)
		{
			string last = "";
			string tableName = pascalcase;
			string prefix = "";

			// Checked before the ID handling below, which would give update_staff_KEY with a
			// single underscore; the service name has a double one.
			if (tableName == "UpdateStaffID")
			{
				return "update__staff_KEY";
			}

			if (tableName.StartsWith("Subfilter", StringComparison.Ordinal))
			{
				prefix = "subfilter__";
				// Drops the nine characters of Subfilter.
				tableName = tableName.Remove(0, 9);
			}

			// The test is greater than zero, so an ID at the very start of the name is not treated
			// as a key suffix.
			if (tableName.IndexOf("ID", StringComparison.Ordinal) > 0)
			{
				string search = "ID";
				last = "_KEY";
				string[] split = tableName.Split(search.ToCharArray());
				tableName = split[0];
			}

			else
			{
				tableName = pascalcase;
			}
			// Room for five words; names are expected to have at most five capitalized segments.
			string[] items = new string[5];
			int hold = 0;
			int count = 0;
			string pascalName = tableName;
			for (int i = 0; i < tableName.Length; i++)
			{
				// The i != hold test stops a split at index 0, so the first word starts at the
				// name's first letter.
				if (Char.IsUpper(tableName, i) && i != hold)
				{
					items[count] = pascalName.Substring(hold, i - hold);
					hold = i;
					count++;
				}
			}
			// The last word runs from the final capital to the end of the name.
			items[count] = pascalName.Substring(hold, tableName.Length - hold);
			tableName = "";
			for (int z = 0; z <= count; z++)
			{
				// Only the last word gets no trailing underscore; column words are lowercased one
				// by one, while table words keep their case.
				if (z == count)
				{
					if (isTable)
					{
						tableName += items[z];
					}
					else
					{
						tableName += InvariantCulture.ToLower(items[z]);
					}
				}
				else if (isTable)
				{
					tableName = tableName + items[z] + "_";
				}
				else
				{
					tableName = tableName + (InvariantCulture.ToLower(items[z])) + "_";
				}
			}
			tableName = prefix + tableName + last;
			return tableName;
		}

		public FilterSettings GetDefaultFilterSettings(
			ICommonDataService dataService,
			int? baseId,
			IDefaultFilterArgs defaultFilterArgsHashtable)
		{
			// With no delegate registered, the result is an empty FilterSettings rather than null.
			if (UserGetDefaultFilterSettings == null)
			{
				return new FilterSettings();
			}
			return UserGetDefaultFilterSettings(
				dataService,
				baseId,
				defaultFilterArgsHashtable);
		}

		public void SaveFilter(FilterConfigurationDataSet dataSet, int filterID)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}

			DataSetTools.ClearErrors(dataSet);

			// GetChanges returns null when nothing has changed, and then the method does nothing
			// further and raises no event.
			DataSet changes = dataSet.GetChanges();
			if (changes != null)
			{
				// Incomplete rows are deleted in the change copy only, before it is sent; the
				// caller's dataset is not touched at this point.
				foreach (DataRow row in changes.Tables["FilterLine"].Select("FilterBaseTypeID Is Null"))
				{
					row.Delete();
				}
				foreach (DataRow row in
					changes.Tables["FilterSelect"].Select(
						"(Selected Is Null) OR (FilterLineID Is Null)"))
				{
					row.Delete();
				}

				// FilterResult is not sent. DataTableCollection.Remove refuses a table that still
				// takes part in a relation or constraint, so those are cleared first.
				DataTable resultTableUpdate = changes.Tables["FilterResult"];
				if (resultTableUpdate != null)
				{
					if (changes.Relations.Contains("FilterFilterResult"))
					{
						changes.Relations.Remove("FilterFilterResult");
					}
					resultTableUpdate.Constraints.Clear();
					changes.Tables.Remove(resultTableUpdate);
				}

				// Renamed to the service spelling for Update, then renamed back so the returned
				// tables line up with the typed dataset for the merge.
				AddUnderbarToDataSet(changes);
				changes = _dataSvc.Update(changes);
				ConvertDataSet(changes);

				// Delete what doesn't have matching data
				string expression = String.Format(
					new DataSetExpressionFormatter(),
					"FilterID = {0}",
					filterID);

				// When the update has no errors, the caller's lines and selects for this filter
				// are removed, selects before their line, so the merge below supplies them from
				// the returned changes.
				if (!changes.HasErrors)
				{
					foreach (FilterConfigurationDataSet.FilterLineRow r in
						dataSet.FilterLine.Select(expression))
					{
						foreach (FilterConfigurationDataSet.FilterSelectRow s in
							dataSet.FilterSelect.Select(
							String.Format(
							new DataSetExpressionFormatter(),
							"FilterLineID = {0}",
							r.FilterLineID)))
						{

							dataSet.FilterSelect.RemoveFilterSelectRow(s);
						}

						dataSet.FilterLine.RemoveFilterLineRow(r);
					}

					// Added Filter rows take the key the service assigned. A saved row matches
					// when both Description and FilterTypeID are equal, and int.Equals(object) is
					// true only for a boxed int of the same value (for example, 3 against a boxed
					// 3).
					foreach (FilterConfigurationDataSet.FilterRow r in
						dataSet.Filter.Select(
						expression, "", DataViewRowState.Added))
					{
						foreach (DataRow savedRow in
							changes.Tables["Filter"].Rows)
						{
							if (r.Description.Equals(savedRow["Description"]))
							{
								int filterTypeID = r.FilterTypeID;
								if (filterTypeID.Equals(savedRow["FilterTypeID"]))
								{
									DataColumn c = r.Table.Columns["FilterID"];
									bool isReadOnly = c.ReadOnly;
									// The flag is lifted only for this write and then restored to
									// its earlier value.
									c.ReadOnly = false;
									r["FilterID"] = savedRow["FilterID"];
									c.ReadOnly = isReadOnly;
								}
							}
						}
					}
				}

				// With errors, preserveChanges is true, so the caller's current values stay and
				// are not overwritten by the returned ones.
				dataSet.Merge(changes, changes.HasErrors, MissingSchemaAction.Ignore);
				if (!dataSet.HasErrors)
				{
					// Deleted rows are no longer temp.
					foreach (DataTable dt in dataSet.Tables)
					{
						// Rows still in the Deleted state are accepted, which removes them from
						// their tables for good.
						foreach (DataRow r in dt.Select("",
							"", DataViewRowState.Deleted))
						{
							r.AcceptChanges();
						}
					}

					// Whether the filter still has a row decides which event fires.
					if (dataSet.Filter.Select(expression).Length > 0)
					{
						if (ActiveFilterRefresh != null)
						{
							ActiveFilterRefresh(filterID);
						}

					}
					else
					{
						if (ActiveFilterRemove != null)
						{
							ActiveFilterRemove(filterID);
						}
					}
				}
				else
				{
					foreach (DataTable dt in dataSet.Tables)
					{
						if (dt.HasErrors)
						{
							DataRow[] errors = dt.GetErrors();
						}
					}
				}
			}
		}

		public void RefreshFilter(FilterConfigurationDataSet dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}

			// Fetches the filter type table together with six related filter tables.
			FilterTypeEntity en = FilterTypeEntity.Instance;
			DataSet newDS = _dataSvc.Get(
				en.TableName,
				RelatedTableInfo.BuildArray("Filter", "Filter_Line", "Filter_Select", "Filter_Line_Type", "Filter_Base_Type", "Filter_Range_Type"),
				null,
				0,
				null);
			ConvertDataSet(newDS);

			// Stale rows are dropped children first: selects, then lines, then filters, and only
			// filter rows get a cleanup step before removal. The merge then brings in the fresh
			// rows without preserving local values.
			RemoveMissingNonTemporaryRows<DataRow>("Filter_Select", newDS.Tables, dataSet.Tables, null);
			RemoveMissingNonTemporaryRows<DataRow>("Filter_Line", newDS.Tables, dataSet.Tables, null);
			RemoveMissingNonTemporaryRows<FilterConfigurationDataSet.FilterRow>(
				"Filter",
				newDS.Tables,
				dataSet.Tables,
				CleanUpFilterRowBeforeRemoving);
			dataSet.Merge(newDS, false, MissingSchemaAction.Ignore);
		}

		private static void RemoveMissingNonTemporaryRows<TDataRow>(
			string name,
			DataTableCollection newTables,
			DataTableCollection oldTables,
			PreRemoveRowCleanup<TDataRow> preRemoveRowCleanup) where TDataRow : DataRow
		{
			// Tables were already renamed by ConvertDataSet, so, for example, Filter_Select is
			// looked up as FilterSelect in both collections.
			string normalizedName = name.Replace("_", String.Empty);
			RemoveMissingNonTemporaryRows(
				newTables[normalizedName],
				oldTables[normalizedName],
				preRemoveRowCleanup);
		}

		/// <summary>
		/// Added FilterLine rows whose SubfilterFilterID equals the removed filter's FilterID have
		/// that column set to null, so no new line points at a missing filter. The new
		/// FilterLineDataTable is used only to read the column name.
		/// </summary>
		private static void CleanUpFilterRowBeforeRemoving(FilterConfigurationDataSet.FilterRow row)
		{
			// Remove the relationship for any children
			FilterConfigurationDataSet.FilterLineDataTable filterLineDataTable =
				new FilterConfigurationDataSet.FilterLineDataTable();
			string expression = String.Format(
				new DataSetExpressionFormatter(),
				"{0:@} = {1}",
				filterLineDataTable.SubfilterFilterIDColumn.ColumnName,
				DataSetTools.GetMostRecentValue(row, "FilterID"));
			DataRow[] childrenRows = row.Table.DataSet.Tables[
				"Filter_Line".Replace("_", String.Empty)].Select(expression, "", DataViewRowState.Added);

			foreach (FilterConfigurationDataSet.FilterLineRow childrenRow in childrenRows)
			{
				childrenRow.SetSubfilterFilterIDNull();
			}
		}

		public void LoadFilter(FilterConfigurationDataSet dataSet, int filterID)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}

			// Only load target and select tables
			FilterEntity en = FilterEntity.Instance;
			// Fetches one filter with its lines and selects, chosen by filter_KEY.
			DataSet newDS = _dataSvc.Get(
				en.TableName,
				RelatedTableInfo.BuildArray("Filter_Line", "Filter_Select"),
				null,
				0,
				NameValuePair.Build("filter_KEY", filterID));
			ConvertDataSet(newDS);

			string expression = String.Format(
				new DataSetExpressionFormatter(),
				"FilterID = {0}",
				filterID);
			// Merge does not delete target rows that are missing from the source, so the local
			// lines of this filter are removed first, and lines deleted on the server do not
			// linger.
			foreach (FilterConfigurationDataSet.FilterLineRow r in
				dataSet.FilterLine.Select(expression))
			{
				dataSet.FilterLine.RemoveFilterLineRow(r);
			}
			dataSet.Merge(newDS, false, MissingSchemaAction.Ignore);
		}

		private void ConvertDataSet(DataSet dataset)
		{
			foreach (DataTable dt in dataset.Tables)
			{
				ConvertTable(dt);
				dt.TableName = dt.TableName;
			}
		}

		private void ConvertTable(DataTable table)
		{
			// Removing underscores turns Filter_Line into FilterLine, the typed dataset's table
			// name.
			string columnName = table.TableName.Replace("_", string.Empty);
			table.TableName = columnName;
			foreach (DataColumn dc in table.Columns)
			{
				ConvertColumn(dc);
				dc.ColumnName = dc.ColumnName;
			}
		}

		/// <summary>
		/// Every occurrence of Key in the PascalCase result becomes ID, so a name ending in Key
		/// ends in ID.
		/// </summary>
		public static string ConvertColumnName(string columnName)
		{
			columnName = StringTools.ToPascalCase(columnName);
			columnName = columnName.Replace("Key", "ID");
			return columnName;
		}

		private void ConvertColumn(DataColumn col)
		{
			col.ColumnName = ConvertColumnName(col.ColumnName);
		}

		public static void AddUnderbarToDataSet(DataSet dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException("dataSet");
			}

			foreach (DataTable dt in dataSet.Tables)
			{
				AddUnderbarToTable(dt);
				dt.TableName = dt.TableName; // Trigger column linking
			}
		}

		private static void AddUnderbarToTable(DataTable table)
		{
			string tableName = AddUnderbar(table.TableName, true);
			table.TableName = tableName;
			foreach (DataColumn dc in table.Columns)
			{
				AddUnderbarToColumn(dc);
				dc.ColumnName = dc.ColumnName;
			}
		}

		private static void AddUnderbarToColumn(DataColumn col)
		{
			col.ColumnName = AddUnderbar(col.ColumnName, false);
		}

		private delegate void PreRemoveRowCleanup<TDataRow>(TDataRow row) where TDataRow : DataRow;

		private static void RemoveMissingNonTemporaryRows<TDataRow>(
			DataTable source,
			DataTable destination,
			PreRemoveRowCleanup<TDataRow> preRemoveRowCleanup) where TDataRow : DataRow
		{


			// Walks backwards because Rows.Remove shifts the rows that follow the removed one.
			for (int i = destination.Rows.Count - 1; i >= 0; i--)
			{
				TDataRow r = destination.Rows[i] as TDataRow;
				// Only rows whose first key value is above zero are checked; rows with a key of 0
				// or below stay, whatever the server returned.
				if ((int)DataSetTools.GetMostRecentValue(r, destination.PrimaryKey[0]) > 0)
				{
					object[] vals = new object[destination.PrimaryKey.Length];
					for (int j = 0; j < destination.PrimaryKey.Length; j++)
					{
						vals[j] = DataSetTools.GetMostRecentValue(r, destination.PrimaryKey[j]);
					}
					// Rows.Find needs the fresh table to have a primary key and matches on every
					// key column.
					DataRow source_r = source.Rows.Find(vals);
					if (source_r == null)
					{
						if (preRemoveRowCleanup != null)
						{
							preRemoveRowCleanup(r);
						}
						// Remove drops the row outright instead of marking it Deleted, so a later
						// GetChanges does not send it as a deletion.
						destination.Rows.Remove(r);
					}
				}
			}
		}
	}
}
