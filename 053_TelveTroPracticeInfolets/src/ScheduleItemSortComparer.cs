/*
 * Lets a grid column sort by each cell's row value in the named schedule-item-type column instead
 * of by the cell's own value; that value must be a boxed int, or the cast throws.
 */
using System.Collections;

using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	internal class ScheduleItemSortComparer : IComparer
	{
		private readonly string _scheduleItemTypeColumnName;

		public ScheduleItemSortComparer( [NotNull] string scheduleItemTypeColumnName )
		{
			_scheduleItemTypeColumnName = scheduleItemTypeColumnName;
		}

		public int Compare( object x, object y )
		{
			// Example: type values 3 and 1 give 3.CompareTo(1) > 0, so x sorts after y.
			return ( ( int ) ( ( UltraGridCell ) x ).Row.Cells[_scheduleItemTypeColumnName].Value ).CompareTo( ( int ) ( ( UltraGridCell ) y ).Row.Cells[_scheduleItemTypeColumnName].Value );
		}
	}
}
