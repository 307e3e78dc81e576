/*
 * Holds the selected schedule item keys in a one-table DataSet with an invariant locale. Each row
 * stores a key, which is also the table's primary key, and the constant 1 in a "selected__"
 * column, marking the row as selected. The keys can be read back as a live sequence.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;

using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PracticeSchema;

public class ScheduleItemSelectionModel
{
	private readonly DataSet _scheduleItemsDataSet;
	public const string SelectedScheduleItemTableName = "Selected__Schedule_Item";
	/// <summary>
	/// Written into every row's "selected__" column, and also used as the key column's default
	/// value.
	/// </summary>
	public const int SelectedScheduleItemKey = 1;
	private readonly string _selectedScheduleItemKeyDescriptor = "selected__" + ScheduleItemEntity.ScheduleItemKey;

	public ScheduleItemSelectionModel()
	{
		_scheduleItemsDataSet = new DataSet
		{
			Locale = CultureInfo.InvariantCulture,
		};
		var dataTable = new DataTable(SelectedScheduleItemTableName)
		{
			Locale = CultureInfo.InvariantCulture,
		};
		var scheduleItemKeyColumn = dataTable.Columns.Add(ScheduleItemEntity.ScheduleItemKey, typeof(int));
		scheduleItemKeyColumn.DefaultValue = SelectedScheduleItemKey;
		dataTable.Columns.Add(SelectedScheduleItemKeyDescriptor, typeof(int));
		// The primary key means adding a key that is already present throws, and keys added before
		// the duplicate stay in the table.
		dataTable.PrimaryKey = new[] { dataTable.Columns[ScheduleItemEntity.ScheduleItemKey] };
		ScheduleItemsDataSet.Tables.Add(dataTable);
	}

	public DataSet ScheduleItemsDataSet => _scheduleItemsDataSet;

	/// <summary>
	/// Appends to any existing selection; earlier keys are not cleared.
	/// </summary>
	public void SetSelectedScheduleItemKeys(IEnumerable<int> keys)
	{
		var table = ScheduleItemsDataSet.Tables[SelectedScheduleItemTableName];
		foreach (var key in keys)
		{
			var row = table.NewRow();
			row[ScheduleItemEntity.ScheduleItemKey] = key;
			row[SelectedScheduleItemKeyDescriptor] = SelectedScheduleItemKey;
			table.Rows.Add(row);
		}

		// Accepting the changes marks the new rows as unchanged, so they are not reported as
		// pending additions.
		table.AcceptChanges();
	}

	public string SelectedScheduleItemKeyDescriptor => _selectedScheduleItemKeyDescriptor;

	/// <summary>
	/// Reads the table on each enumeration, so the result reflects later calls to
	/// SetSelectedScheduleItemKeys.
	/// </summary>
	public IEnumerable<int> SelectedScheduleItemKeys => ScheduleItemsDataSet.Tables[SelectedScheduleItemTableName]
	                                                                        .AsEnumerable()
	                                                                        .Select(x => (int)x[ScheduleItemEntity.ScheduleItemKey]);
}
