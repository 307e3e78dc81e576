/*
 * Left, centered or right alignment choices; zero is None.
 */
namespace TelveTro.Common.Portlets.Enumerations
{
    public enum HtmlElementAlignment
    {
        None = 0,
        Left = 1,
        Centered = 2,
        Right = 3,
    }
}
