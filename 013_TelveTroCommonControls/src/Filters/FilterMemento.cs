namespace TelveTro.Common.Controls.Filters {
    /// <summary>
    /// Encapsulates the data that manages the persistence of the state of an ad hoc search.
    /// </summary>
    public class FilterMemento {
        /// <summary>
        /// Holds the state of an ad hoc search so it can be saved and restored later. Both values
        /// are stored as given, and the array is not copied.
        /// </summary>
        private readonly string[] _recentSearches;
        private readonly string _searchText;

        public FilterMemento(string search, string[] recentSearches) {
            _recentSearches = recentSearches;
            _searchText = search;
        }

        public string[] RecentSearches {
            get { return _recentSearches; }
        }

        public string SearchText {
            get { return _searchText; }
        }
    }
}
