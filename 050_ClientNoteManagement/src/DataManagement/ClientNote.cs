using System;
using System.Collections.Generic;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// The note one application keeps for a client: its RTF text, the UTC time of the last change
  /// (DateTime.MinValue when never changed), a deleted flag and the history of changes. The
  /// Changed*/Imported flags live only in memory and tell the host that the note needs saving.
  /// </summary>
  public class ClientNote
  {
    private readonly List<ClientNoteHistoryItem> _history = new List<ClientNoteHistoryItem>();

    public ClientNote(string appPath)
    {
      AppPath = appPath;
      AppName = AppNameManager.AppNameFromPath(appPath);
      RichText = "";
      Date = DateTime.MinValue;
    }

    public string AppName { get; set; }

    public string AppPath { get; set; }

    /// <summary>
    /// The application's own name, whatever display name a host has set for it.
    /// </summary>
    public string RealAppName
    {
      get { return AppName; }
    }

    public string RichText { get; set; }

    public DateTime Date { get; set; }

    public bool Deleted { get; set; }

    public bool ChangedByUser { get; set; }

    public bool ChangedByProgram { get; set; }

    public bool Imported { get; set; }

    public List<ClientNoteHistoryItem> History
    {
      get { return _history; }
    }

    /// <summary>
    /// Stamps the note with the current UTC time and records the action with the user's name.
    /// </summary>
    public void AddHistory(string action, string appName)
    {
      Date = DateTime.UtcNow;
      string user = Environment.GetEnvironmentVariable("PORTALUSERNAME") ?? Environment.GetEnvironmentVariable("USERNAME");
      _history.Add(new ClientNoteHistoryItem(Date, action, appName, user));
    }
  }
}
