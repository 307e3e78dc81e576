/*
 * Orders grid cells by date with later dates first, parsing cell text in the formatter's culture.
 * If either text fails to parse, the two texts are compared as culture strings, also in reverse
 * order.
 */
using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Portlets.Presentation {
    public class UltraGridCellDecendingDateComparer : IComparer {
        public int Compare(object x, object y) {
            UltraGridCell cellA = (UltraGridCell) x;
            UltraGridCell cellB = (UltraGridCell) y;

            try {
                DateTime dateA = DateTime.Parse(cellA.Text, Formatter.CurrentCulture);

                return DateTime.Compare(DateTime.Parse(cellB.Text, Formatter.CurrentCulture), dateA);
            }
            catch {
                return Formatter.CurrentCulture.CompareInfo.Compare(cellB.Text, cellA.Text);
            }
        }
    }
}
