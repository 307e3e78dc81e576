/*
 * Text alignment choices for a grid column, including a Default entry.
 */
namespace TelveTro.Common.Model.Controls
{
    public enum GridColumnTextAlign
    {
        Center,
        Default,
        Left,
        Right
    }
}
