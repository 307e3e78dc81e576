// Missing from the tree: written from this program's calls.
namespace TelveTro.Common.Controls.Web
{
    /// <summary>What a WebBrowserPage address is: a page shown inside the program, one opened outside it, or a feed.</summary>
    public enum WebBrowserPageType
    {
        WebPage,
        ExternalPage,
        FeedChannel,
    }
}
