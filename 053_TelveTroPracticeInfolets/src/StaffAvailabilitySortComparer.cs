/*
 * Sorts grid cells by the boolean in their Tag, with true first.
 */
using System;
using System.Collections;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Infolets
{
    internal class StaffAvailabilitySortComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // Tags (true, false) compare as 1, and negating that to -1 puts true first.
            return ((bool) ((UltraGridCell) x).Tag).CompareTo((bool) ((UltraGridCell) y).Tag)*-1;
        }
    }
}
