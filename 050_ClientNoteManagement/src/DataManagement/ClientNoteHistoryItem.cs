using System;
using ClientNoteManagement.Properties;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// One entry of a note's history: what was done ("Created", "Edited", "Imported", "Merged"),
  /// by whom, from which application, and when (UTC).
  /// </summary>
  public class ClientNoteHistoryItem
  {
    public ClientNoteHistoryItem(DateTime date, string action, string appName, string userName)
    {
      Date = date;
      Action = action;
      AppName = appName;
      UserName = userName;
    }

    public DateTime Date { get; private set; }

    public string Action { get; private set; }

    public string AppName { get; private set; }

    public string UserName { get; private set; }

    /// <summary>
    /// The line shown in the properties dialog, e.g. "edited by jsmith at 3/1/2024 10:15 AM".
    /// </summary>
    public override string ToString()
    {
      return String.Format(Resources.clientnote_history_string, ActionText(), UserName, Date.ToLocalTime().ToString("g"));
    }

    private string ActionText()
    {
      switch (Action)
      {
        case "Created": return Resources.clientnote_history_action_created;
        case "Edited": return Resources.clientnote_history_action_edited;
        case "Imported": return Resources.clientnote_history_action_imported;
        case "Merged": return Resources.clientnote_history_action_merged;
        default: return Action;
      }
    }
  }
}
