/*
 * Holds selected staff keys in an in-memory DataSet with one table keyed on staff_KEY. AddStaff
 * appends rows and accepts changes, and StaffKeys and StaffKeysExpression read the same table back
 * as ints or as query expressions.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	
    public class StaffSelectionModel
    {
        public const string SelectedStaffItemTableName = "Selected__Staff";
        public const string SelectedStaffKeyDescriptor = "selected__staff_KEY";

        private readonly DataSet _staffDataSet;
        private readonly DataTable _selectedStaffTable;

        /// <summary>
        /// Used both as staff_KEY's default value and as the value written to selected__staff_KEY
        /// on every added row.
        /// </summary>
        public const int SelectedStaffKey = 1;

        public StaffSelectionModel(ICommonDataService dataService)
        {
            DataService = dataService;

            _staffDataSet = new DataSet {Locale = CultureInfo.InvariantCulture};

            var staffSelectionFilterSelectedStaffTable = new DataTable(SelectedStaffItemTableName) { Locale = CultureInfo.InvariantCulture };
            var selectedStaffKeyColumn = staffSelectionFilterSelectedStaffTable.Columns.Add("staff_KEY", typeof(int));
            selectedStaffKeyColumn.DefaultValue = SelectedStaffKey;

            staffSelectionFilterSelectedStaffTable.Columns.Add("staff_id", typeof(string));
            staffSelectionFilterSelectedStaffTable.Columns.Add("description", typeof(string));
            staffSelectionFilterSelectedStaffTable.Columns.Add(SelectedStaffKeyDescriptor, typeof(int));
            // Because staff_KEY is the primary key, each staff key can be present only once.
            staffSelectionFilterSelectedStaffTable.PrimaryKey = new[]
            { staffSelectionFilterSelectedStaffTable.Columns["staff_KEY"] };
            _staffDataSet.Tables.Add(staffSelectionFilterSelectedStaffTable);

            _selectedStaffTable = StaffDataSet.Tables[SelectedStaffItemTableName];
        }

        public ICommonDataService DataService { get; private set; }

        public DataSet StaffDataSet
        {
            get { return _staffDataSet; }
        }

        /// <summary>
        /// A key already in the table makes Rows.Add throw a ConstraintException, and rows added
        /// before that key stay in the table. On success all changes are accepted.
        /// </summary>
        public void AddStaff(IEnumerable<int> staffKeys)
        {
            foreach (var staffKey in staffKeys)
            {
                var newRow = _selectedStaffTable.NewRow();
                newRow["staff_KEY"] = staffKey;
                newRow[SelectedStaffKeyDescriptor] = SelectedStaffKey;
                _selectedStaffTable.Rows.Add(newRow);
            }
            StaffDataSet.AcceptChanges();
        }

        /// <summary>
        /// Changes are accepted when the property is read, but Select is deferred, so the keys
        /// reflect the rows present when the result is enumerated.
        /// </summary>
        public IEnumerable<Expression> StaffKeysExpression
        {
            get
            {
                _staffDataSet.AcceptChanges();
                return _selectedStaffTable.AsEnumerable().Select(x => (Expression)(int)x["staff_KEY"]);
            }
        }

        public IEnumerable<int> StaffKeys
        {
            get
            {
                _staffDataSet.AcceptChanges();
                return _selectedStaffTable.AsEnumerable().Select(x => (int)x["staff_KEY"]);
            }
        }
    }
}
