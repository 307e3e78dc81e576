/*
 * Plain mutable holder for an item key, two grid rows, a tab index, recent search strings and an
 * optional nullable group key.
 */
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    public class SetupLinkInfo
    {
        public object InitialItemKey { get; set; }
        public UltraGridRow ListActiveRow { get; set; }
        public int TabSelectedIndex { get; set; }
        public UltraGridRow ListActiveRow2 { get; set; }
        public List<string> RecentSearches { get; set; }

        public SetupLinkInfo()
        {
            // Starts the list empty so callers can add without a null check, though the public
            // setter can still replace it with null.
            RecentSearches = new List<string>();
        }

        public int? ClientNoteControlPathGroupKey { get; set; }
    }
}
