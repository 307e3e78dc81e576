/*
 * Selection choices for a results list; the first twelve members take values 0 to 11, below the
 * two flag bits, so one choice can be combined with those flags.
 */
namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    public enum ItemSelectionOptions
    {
        SelectNothing, 
        SelectFirstItem, 
        SelectLastItem, 
        SelectAddRow,
        PersistRowSelection,
        UpdateOnSave,
        AlwaysReselectLast,
        None,
        SelectByIndex,
        SelectByKey,
        SelectInitial,
        Reset,
        // Bit values: callers combine these two with |.
        KeyColumnCanMatchValuesFromAddedItem = 0x100,
        ValueColumnCanMatchValuesFromAddedItem = 0x200
    }
}
