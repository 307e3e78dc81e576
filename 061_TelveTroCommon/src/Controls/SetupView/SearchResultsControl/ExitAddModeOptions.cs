/*
 * Options for how leaving add mode treats the new item and selection.
 */
namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    public enum ExitAddModeOptions
    {
        RestorePreviousSelectionOnUndo,
        NoSelectionChangeOnUndo,
        CancelAdd,
        CommitAdd
    }
}
