using System;

using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.AutoComplete {
    /// <summary>
    /// Indicates which filters matched during an auto complete search.
    /// </summary>
    [Flags]
    public enum AutoCompleteMatchedFilters {
        /// <summary>
        /// User and System are single bits, and Both is User | System = 3. Test with &amp; or
        /// HasFlag rather than ==, because Both also contains User. HasFlag(None) is always true.
        /// </summary>
        None = 0,
        User = 1,
        System = 2,
        Both = 3
    }

    /// <summary>
    /// Provides auto completion of search text against a data source.
    /// </summary>
    public interface IAutoCompleter {
        /// <summary>
        /// Searches for a match that starts with the search text.
        /// </summary>
        void AutoComplete(string searchText, bool forceForegroundMatch = false);

        /// <summary>
        /// Searches for an exact match of the search text.
        /// </summary>
        void ExactComplete(string searchText, bool forceForegroundMatch = false);

        /// <summary>
        /// Determines if the auto completer holds any data.
        /// </summary>
        bool HasData();

        /// <summary>
        /// Raised when a match was found.
        /// </summary>
        event EventHandler<AutoCompleteEventArgs> MatchFound;

        ICommonDataService DataService { get; set; }

        FilterConfigurationDataSet.FilterRow UserFilter { get; set; }

        Expression SystemFilter { get; set; }

        Expression RequiredFilter { get; set; }

        Expression BaseExpression { get; set; }

        Expression BaseExpressionOverride { get; set; }

        CommonGridSettings CommonGridSettings { get; set; }

        DropDownSearchFilterIntializer DropDownSearchFilterInfo { get; set; }

        bool IsPending { get; }

        string TableName { get; }

        string PrimaryKeyName { get; }

        OrderingListElement[] OrderByList { get; }

        string[] SearchColumnNames { get; }

        string SearchByColumnForLikeMatches { get; set; }
    }
}
