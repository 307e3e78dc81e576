using System.Xml.Linq;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// A tree of <see cref="ContentNode"/>s stored as XML. ToXml starts with the exact UTF-8
  /// declaration and "\n" that ClientNoteControl.CreateCollection looks for.
  /// </summary>
  public class ContentTree
  {
    public const string XmlDeclaration = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n";

    public ContentTree() { }

    public ContentTree(string xml)
    {
      // XDocument.Parse throws XmlException on malformed text. A leading XML declaration is
      // accepted and not kept.
      Root = FromElement(XDocument.Parse(xml).Root);
    }

    public ContentNode Root { get; set; }

    public ContentNode Find(string name)
    {
      return Root == null ? null : Root.Find(name);
    }

    public string ToXml()
    {
      // An empty tree still writes the declaration, so the output always starts with it. The root
      // is written without indentation.
      return XmlDeclaration + (Root == null ? "" : ToElement(Root).ToString(SaveOptions.DisableFormatting));
    }

    private static XElement ToElement(ContentNode node)
    {
      XElement element = new XElement(node.Name);
      // A node with children writes only them and drops its own Value, which matches FromElement
      // reading Value only for leaves.
      if (node.Children.Count > 0)
        foreach (ContentNode child in node.Children)
          element.Add(ToElement(child));
      else if (node.Value != null)
        element.Value = node.Value;
      return element;
    }

    private static ContentNode FromElement(XElement element)
    {
      ContentNode node = new ContentNode(element.Name.LocalName);
      if (element.HasElements)
        foreach (XElement child in element.Elements())
          node.Add(FromElement(child));
      else
        node.Value = element.Value;
      return node;
    }
  }
}
