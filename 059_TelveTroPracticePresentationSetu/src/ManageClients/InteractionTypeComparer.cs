/*
 * Orders grid cells by the translated description of the interaction type held in a named column
 * of each cell's row, compared case-insensitively with ordinal rules, so the sort follows the text
 * users see rather than the enum's numeric order.
 */
using System;
using System.Collections;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class InteractionTypeComparer : IComparer
    {
        private readonly string interactionTypeKeyColumn;

        public InteractionTypeComparer(string interactionTypeKeyColumn)
        {
            this.interactionTypeKeyColumn = interactionTypeKeyColumn;
        }

        /// <summary>
        /// Null arguments throw ArgumentNullException; any other object must be an UltraGridCell,
        /// and the named column's value must unbox to InteractionType, or the casts throw.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null)
                throw new ArgumentNullException("x");

            if (y == null)
                throw new ArgumentNullException("y");

            var cell1 = (UltraGridCell)x;
            var cell2 = (UltraGridCell)y;

            // The value comes from the column named in the constructor on the cell's row,
            // whichever column the compared cell belongs to.
            var interactionType1 = (InteractionType)cell1.Row.Cells[interactionTypeKeyColumn].Value;
            var interactionType2 = (InteractionType)cell2.Row.Cells[interactionTypeKeyColumn].Value;

            var description1 = interactionType1.GetTranslatedEnumDescription();
            var description2 = interactionType2.GetTranslatedEnumDescription();

            // Ordinal ignore-case, so descriptions differing only in letter case compare as equal.
            return string.Compare(description1, description2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
