/*
 * Numbered or bulleted list formats; zero is None.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum HtmlListFormatType
    {
        None = 0,
        Numbered = 1,
        Bulleted = 2,
    }
}
