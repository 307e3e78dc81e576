/*
 * Event data telling whether one or more grid rows became selected or deselected.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export
{
	public class RowSelectedChangedEventArgs<R> : EventArgs
		where R : GridRowBase
	{
		private readonly bool _selected;
		private readonly List<R> _rows = new List<R>();

		/// <summary>
		/// Wraps the single row in a new list, so a null row gives a one-element list holding null
		/// rather than an exception.
		/// </summary>
		public RowSelectedChangedEventArgs(bool selected, R row) : this(selected, new List<R> { row }) { }

		public RowSelectedChangedEventArgs(bool selected, List<R> rows)
		{
			if (rows == null) {
				throw new ArgumentNullException("rows");
			}
			_selected = selected;
			_rows = rows;
		}

		public bool Selected { get { return _selected; } }

		public List<R> Rows { get { return _rows; } }
	}
}
