/*
 * Seven font sizes, smallest at one, largest at seven; zero is None.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum HtmlFontSize
    {
        None = 0,
        XXSmall = 1,
        XSmall = 2,
        Small = 3,
        Medium = 4,
        Large = 5,
        XLarge = 6,
        XXLarge = 7,
    }
}
