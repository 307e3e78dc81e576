// Stand-in for the COM interop assembly mshtml (not served by any registry): written from this program's calls.
// Only interfaces: the objects come from the browser control's DomDocument / DomElement, which this program casts.
namespace mshtml
{
    public interface IHTMLElement
    {
        string tagName { get; }
        IHTMLElement parentElement { get; }
        object getAttribute(string strAttributeName, int lFlags);
        void setAttribute(string strAttributeName, object attributeValue, int lFlags);
    }

    public interface IHTMLTxtRange
    {
        string text { get; set; }
        string htmlText { get; }
        IHTMLElement parentElement();
        bool queryCommandSupported(string cmdID);
        bool queryCommandEnabled(string cmdID);
        object queryCommandValue(string cmdID);
        bool execCommand(string cmdID, bool showUI, object value);
    }

    public interface IHTMLSelectionObject
    {
        string type { get; }
        object createRange();
    }

    public interface DispHTMLDocument
    {
        object bgColor { get; set; }
        IHTMLSelectionObject selection { get; }
    }

    public interface HTMLDocument
    {
        bool queryCommandSupported(string cmdID);
        bool queryCommandEnabled(string cmdID);
        object queryCommandValue(string cmdID);
        bool execCommand(string cmdID, bool showUI, object value);
    }

    public interface HTMLAnchorElement
    {
        void click();
    }
}
