using System.Collections.Generic;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// One named node of a <see cref="ContentTree"/>: a text value and child nodes, kept in order.
  /// </summary>
  public class ContentNode
  {
    private readonly List<ContentNode> _children = new List<ContentNode>();

    public ContentNode(string name) : this(name, null) { }

    public ContentNode(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; set; }

    public string Value { get; set; }

    public IList<ContentNode> Children
    {
      get { return _children; }
    }

    public ContentNode Add(ContentNode child)
    {
      _children.Add(child);
      return child;
    }

    /// <summary>
    /// The value of the first direct child with this name, or null.
    /// </summary>
    public string ChildValue(string name)
    {
      foreach (ContentNode child in _children)
        if (child.Name == name)
          return child.Value;
      return null;
    }

    /// <summary>
    /// This node or the first descendant (depth first) with the given name, or null.
    /// </summary>
    public ContentNode Find(string name)
    {
      if (Name == name)
        return this;
      foreach (ContentNode child in _children)
      {
        ContentNode found = child.Find(name);
        if (found != null)
          return found;
      }
      return null;
    }
  }
}
