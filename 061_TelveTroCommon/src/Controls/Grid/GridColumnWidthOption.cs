/*
 * Chooses whether a grid column keeps a fixed or proportional width.
 */
namespace TelveTro.Common.Controls.Grid
{
    public enum GridColumnWidthOption
    {
        Fixed,
        Proportional
    }
}
