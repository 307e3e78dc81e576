/*
 * Sorts grid cells by the integer in a named rank column of each cell's row, rather than by the
 * cell's own value.
 */
using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
	public class ScheduleItemAssignmentActiveRankSortComparer : IComparer
	{
		private readonly String _columnName;

		public ScheduleItemAssignmentActiveRankSortComparer([NotNull] String scheduleItemAssignmentActiveRankColumnName)
		{
			_columnName = scheduleItemAssignmentActiveRankColumnName;
		}

		public Int32 Compare(Object x, Object y)
		{
			Int32? xValue = ((UltraGridCell)x).Row.Cells[_columnName].Value as Int32?;
			Int32? yValue = ((UltraGridCell)y).Row.Cells[_columnName].Value as Int32?;
			// A row without an integer rank gets Int32.MaxValue and sorts after every ranked row.
			// For example, ranks 3 and null compare as 3 against MaxValue, so the ranked row comes
			// first.
			Int32 iX = xValue ?? Int32.MaxValue;
			Int32 iY = yValue ?? Int32.MaxValue;
			return iX.CompareTo(iY);
		}
	}
}
