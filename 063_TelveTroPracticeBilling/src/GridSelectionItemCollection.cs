/*
 * Records which rows of a grid rows collection are checked in a selected column and re-checks
 * matching rows later. SaveRowItems clears the set, then keys every checked row by its primary
 * column value and, if a secondary column name is given, its secondary value. RestoreRowItems
 * walks another rows collection and sets the selected cell to true wherever a row's key is in the
 * set. Both methods act only when the band has all the named columns.
 */
using System;
using System.Collections;
using System.Globalization;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing
{
    public class GridSelectionItem
    {
        private object _primaryKey;
        private object _secondaryKey;

        public GridSelectionItem(object primaryKey, object secondaryKey)
        {
            _primaryKey = primaryKey;
            _secondaryKey = secondaryKey;
        }


        public object PrimaryKey
        {
            get
            {
                return _primaryKey;
            }
            set
            {
                _primaryKey = value;
            }
        }

        public object SecondaryKey
        {
            get
            {
                return _secondaryKey;
            }
            set
            {
                _secondaryKey = value;
            }
        }
    }

    public class GridSelectionItemCollection
    {
        private readonly string _primaryColumnName = "";
        private readonly string _secondaryColumnName = "";
        private readonly string _selectedColumnName = "";
        /// <summary>
        /// Keys are SimpleNameValuePair values. The stored GridSelectionItem objects keep the raw
        /// cell values, but this class never reads them back.
        /// </summary>
        private readonly Hashtable _gridSelectionItemsHashtable = new Hashtable();

        public GridSelectionItemCollection(string primaryColumnName, string secondaryColumnName, string selectedColumnName)
        {
            _primaryColumnName = primaryColumnName;
            _secondaryColumnName = secondaryColumnName;
            _selectedColumnName = selectedColumnName;
        }

        /// <summary>
        /// As a struct, its default Equals compares both fields. Two keys match when the primary
        /// strings are equal and the secondary values are Equals-equal.
        /// </summary>
        private struct SimpleNameValuePair
        {
            private string _name;
            private object _value;

            public SimpleNameValuePair(string n, object v)
            {
                _name = n;
                _value = v;
            }
        }

        public void RestoreRowItems(RowsCollection gridRowsCollection)
        {
            // The scan is skipped when nothing was saved or a needed column is absent. An empty
            // secondary name means only the primary column is checked.
            if ((_gridSelectionItemsHashtable.Count >= 1) &&
                (gridRowsCollection.Band.Columns.Exists(_selectedColumnName)) &&
                (gridRowsCollection.Band.Columns.Exists(_primaryColumnName)) &&
                (_secondaryColumnName == "" ||
                 (_secondaryColumnName != "" && gridRowsCollection.Band.Columns.Exists(_secondaryColumnName))))
            {
                foreach (UltraGridRow row in gridRowsCollection)
                {
                    object primaryValue = row.Cells[_primaryColumnName].Value;
                    
                    object secondaryValue = null;
                    if (_secondaryColumnName != "")
                    {
                        secondaryValue = row.Cells[_secondaryColumnName].Value;
                    }

                    // The primary value is compared as its invariant string, so an int 42 and a
                    // string "42" match. The secondary value is compared as stored, so a boxed int
                    // 7 and a long 7 do not.
                    var key = new SimpleNameValuePair(Convert.ToString(primaryValue, CultureInfo.InvariantCulture), secondaryValue);
                    if (_gridSelectionItemsHashtable.ContainsKey(key))
                    {
                        // Only matching rows are set to true; rows whose key is absent keep their
                        // current value.
                        row.Cells[_selectedColumnName].Value = true;
                    }
                }
            }
        }

        public void SaveRowItems(RowsCollection gridRowsCollection)
        {
            // The set is cleared even when the columns are missing, so saving against an
            // unsuitable band leaves nothing to restore.
            _gridSelectionItemsHashtable.Clear();

            if ((gridRowsCollection.Band.Columns.Exists(_selectedColumnName)) &&
                (gridRowsCollection.Band.Columns.Exists(_primaryColumnName)) &&
                (_secondaryColumnName == "" ||
                 (_secondaryColumnName != "" && gridRowsCollection.Band.Columns.Exists(_secondaryColumnName))))
            {
                foreach (UltraGridRow row in gridRowsCollection)
                {
                    if ((bool) row.Cells[_selectedColumnName].Value)
                    {
                        object primaryValue = row.Cells[_primaryColumnName].Value;
                        
                        object secondaryValue = null;
                        if (_secondaryColumnName != "")
                        {
                            secondaryValue = row.Cells[_secondaryColumnName].Value;
                        }

                        var key = new SimpleNameValuePair(Convert.ToString(primaryValue, CultureInfo.InvariantCulture), secondaryValue);
                        // Rows that share a key are stored once, keeping the first row's values;
                        // Hashtable.Add would throw on a duplicate key.
                        if (!_gridSelectionItemsHashtable.ContainsKey(key))
                        {
                            _gridSelectionItemsHashtable.Add(key, new GridSelectionItem(primaryValue, secondaryValue));
                        }
                    }
                }
            }
        }

        public string PrimaryColumnName
        {
            get
            {
                return _primaryColumnName;
            }
        }

        public string SelectedColumnName
        {
            get
            {
                return _selectedColumnName;
            }
        }
    }
}
