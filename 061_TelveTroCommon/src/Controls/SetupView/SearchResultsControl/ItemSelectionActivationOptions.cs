/*
 * Options controlling whether item selection fires Cab events and how activation behaves.
 */
namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    public enum ItemSelectionActivationOptions
    {
        DoNotFireCabEvents,
        FireCabEvents,
        UseDefault,
        KeepSelected,
        EnableActivations,
        Active
    }
}
