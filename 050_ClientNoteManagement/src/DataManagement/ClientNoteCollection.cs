using System;
using System.Collections.Generic;
using System.Globalization;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// The notes of one client, keyed by application name. Merge keeps, for each application, the
  /// note with the later Date; ToContentNode/FromContentNode give the "ClientNotes" XML form that
  /// the host stores as its settings.
  /// </summary>
  public class ClientNoteCollection : Dictionary<string, ClientNote>
  {
    public event EventHandler ClientNoteChanged;

    /// <summary>
    /// Adds notes this collection lacks and takes over text, date and deleted state from notes
    /// that are newer than ours; a deleted note's text is cleared. Histories are joined and the
    /// changed flags add up. Raises ClientNoteChanged.
    /// </summary>
    public void Merge(ClientNoteCollection other)
    {
      foreach (KeyValuePair<string, ClientNote> pair in other)
      {
        ClientNote incoming = pair.Value;
        ClientNote existing;
        if (!TryGetValue(pair.Key, out existing))
        {
          if (incoming.Deleted)
            incoming.RichText = "";
          Add(pair.Key, incoming);
          continue;
        }
        if (incoming.Date <= existing.Date)
          continue;
        existing.RichText = incoming.Deleted ? "" : incoming.RichText;
        existing.Date = incoming.Date;
        existing.Deleted = incoming.Deleted;
        existing.ChangedByUser |= incoming.ChangedByUser;
        existing.ChangedByProgram |= incoming.ChangedByProgram;
        existing.Imported |= incoming.Imported;
        if (String.IsNullOrEmpty(existing.AppPath))
          existing.AppPath = incoming.AppPath;
        foreach (ClientNoteHistoryItem item in incoming.History)
          if (!existing.History.Exists(h => h.Date == item.Date && h.Action == item.Action && h.UserName == item.UserName))
            existing.History.Add(item);
        existing.History.Sort((a, b) => a.Date.CompareTo(b.Date));
      }
      if (ClientNoteChanged != null)
        ClientNoteChanged(this, EventArgs.Empty);
    }

    public ContentNode ToContentNode()
    {
      ContentNode root = new ContentNode("ClientNotes");
      foreach (ClientNote note in Values)
      {
        ContentNode node = root.Add(new ContentNode("ClientNote"));
        node.Add(new ContentNode("AppName", note.AppName));
        node.Add(new ContentNode("AppPath", note.AppPath ?? ""));
        node.Add(new ContentNode("Date", FormatDate(note.Date)));
        node.Add(new ContentNode("Deleted", note.Deleted ? "true" : "false"));
        node.Add(new ContentNode("RichText", note.RichText ?? ""));
        ContentNode history = node.Add(new ContentNode("History"));
        foreach (ClientNoteHistoryItem item in note.History)
        {
          ContentNode entry = history.Add(new ContentNode("HistoryItem"));
          entry.Add(new ContentNode("Date", FormatDate(item.Date)));
          entry.Add(new ContentNode("Action", item.Action ?? ""));
          entry.Add(new ContentNode("AppName", item.AppName ?? ""));
          entry.Add(new ContentNode("UserName", item.UserName ?? ""));
        }
      }
      return root;
    }

    /// <summary>
    /// Reads the notes under a "ClientNotes" node; a later note for the same application replaces
    /// an earlier one.
    /// </summary>
    public void FromContentNode(ContentNode clientNotesNode)
    {
      foreach (ContentNode node in clientNotesNode.Children)
      {
        if (node.Name != "ClientNote")
          continue;
        ClientNote note = new ClientNote(node.ChildValue("AppPath") ?? "");
        note.AppName = node.ChildValue("AppName") ?? note.AppName;
        note.Date = ParseDate(node.ChildValue("Date"));
        note.Deleted = node.ChildValue("Deleted") == "true";
        note.RichText = node.ChildValue("RichText") ?? "";
        ContentNode history = node.Find("History");
        if (history != null)
          foreach (ContentNode entry in history.Children)
            note.History.Add(new ClientNoteHistoryItem(ParseDate(entry.ChildValue("Date")), entry.ChildValue("Action"),
              entry.ChildValue("AppName"), entry.ChildValue("UserName")));
        this[note.AppName] = note;
      }
    }

    private static string FormatDate(DateTime date)
    {
      return date.ToString("o", CultureInfo.InvariantCulture);
    }

    private static DateTime ParseDate(string text)
    {
      DateTime date;
      if (String.IsNullOrEmpty(text) || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
        return DateTime.MinValue;
      return date;
    }
  }
}
