/*
 * Carries the new selection state and the affected grid rows. The single-row constructor wraps its
 * row in a new list; the list constructor rejects null and keeps the caller's list instance.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.Integration
{
    public class RowSelectedChangedEventArgs : EventArgs
    {
        private readonly bool _selected;

        public RowSelectedChangedEventArgs(bool selected, GridRow row) : this(selected, new List<GridRow> { row })
        {
        }

        private readonly List<GridRow> _rows = new List<GridRow>();

        public RowSelectedChangedEventArgs(bool selected, List<GridRow> rows)
        {
            if (rows == null) throw new ArgumentNullException(nameof(rows));
            _selected = selected;
            _rows = rows;
        }

        public bool Selected
        {
            get { return _selected; }
        }

        public List<GridRow> Rows
        {
            get { return _rows; }
        }
    }
}
