/*
 * Carries the search text, the best-matching DataRow and the matched filters of an auto-complete
 * lookup to event handlers. The constructor sets each value once, and a read-only property exposes
 * it; none of them is checked for null.
 */
using System;
using System.Data;

namespace TelveTro.Common.Controls.AutoComplete
{
    public class AutoCompleteEventArgs : EventArgs
    {
        private readonly string _searchText;
        private readonly DataRow _bestMatch;
        private readonly AutoCompleteMatchedFilters _matchedFilters;

        public AutoCompleteEventArgs(string searchText, DataRow bestMatch, AutoCompleteMatchedFilters matchedFilters)
        {
            _searchText = searchText;
            _bestMatch = bestMatch;
            _matchedFilters = matchedFilters;
        }

        public string SearchText
        {
            get { return _searchText; }
        }

        public DataRow BestMatch
        {
            get { return _bestMatch; }
        }

        public AutoCompleteMatchedFilters MatchedFilters
        {
            get { return _matchedFilters; }
        }
    }
}
