using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Controls.SmartControls.SmartCombo
{



    /// <summary>
    /// Compares the values of the ContactTypes - grouping the types in a common sort grouping
    /// </summary>
    public class ContactTypeComparer : IComparer
    {
        private readonly string _contactTypeColumnName;

        public ContactTypeComparer()
            : this("contact_type_KEY")
        {
        }

        public ContactTypeComparer(string contactTypeColumnName)
        {
            _contactTypeColumnName = contactTypeColumnName;
        }

        #region IComparer Members

        /// <summary>
        /// Called by the assigned SortComaprers to actually get the sorted values.
        /// The X and Y values here are the actual UltraGridCells being compared.
        /// The comparison needs to occur in terms of the related column values.
        /// </summary>
        public int Compare(object x, object y)
        {
            // x and y must be grid cells whose row has this column holding a boxed int; any other
            // value throws an invalid cast.
            var xListType = (ContactType)(int)((UltraGridCell)x).Row.Cells[_contactTypeColumnName].Value;
            var yListType = (ContactType)(int)((UltraGridCell)y).Row.Cells[_contactTypeColumnName].Value;
            string xTypeText = GetContactTypeText(xListType);  
            string yTypeText = GetContactTypeText(yListType); 
            // Sorts by the translated description rather than the numeric key, so the order
            // follows the current language; ordinal comparison makes it case-sensitive and
            // culture-independent.
            return String.Compare(xTypeText, yTypeText, StringComparison.Ordinal);
        }

        #endregion

        public static string GetContactTypeText(ContactType contactType) {
            return EnumCache.GetTranslatedEnumDescription(contactType);
        }
    }
}
