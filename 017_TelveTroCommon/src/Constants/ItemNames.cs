/*
 * Holds string constants for setup view items, grouped under a nested class. Each value is the
 * full dotted path of its own constant, so values stay distinct from one another and from
 * constants in other groups.
 */
namespace TelveTro.Common.Constants;

public class ItemNames
{
    public class SetupView
    {
        public const string AutmaticAddModeItem = "ItemNames.SetupView.AutmaticAddModeItem";
        public const string SearchResultsPresenter = "ItemNames.SetupView.SearchResultsPresenter";
        public const string EnterCancelPresenter = "ItemNames.SetupView.EnterCancelPresenter";
        public const string SearchFilterPresenter = "ItemNames.SetupView.SearchFilterPresenter";
        public const string AddEditDeletePresenter = "ItemNames.SetupView.AddEditDeletePresenter";
        public const string SingleRecordController = "ItemNames.SetupView.SingleRecordController";
        public const string MultipleRecordController = "ItemNames.SetupView.MultipleRecordController";
    }
}
