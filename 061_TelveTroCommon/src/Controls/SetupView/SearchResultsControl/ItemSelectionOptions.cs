namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    /// <summary>
    /// Which row gets selected after the grid reloads.
    /// </summary>
    public enum ItemSelectionOptions
    {
        SelectNothing, 
        SelectFirstItem, 
        SelectLastItem, 
        SelectAddRow
    }
}
