using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// Names the application a note belongs to from its executable path (the same path patterns as
  /// ClientNoteSection), and keeps the display names a host sets for applications.
  /// </summary>
  public static class AppNameManager
  {
    private const string UltraTax = "UltraTax CS";
    private const string FileCabinet = "FileCabinet CS";
    private const string FixedAssets = "Fixed Assets CS";
    private const string Practice = "Practice CS";

    private static readonly Regex _ultraTaxRegex = new Regex(@"(\\ut(\d\d)\\utw(\d\d)d?\.exe)|(\\ut(\d\d)\\utwappd?\.exe)", RegexOptions.IgnoreCase);
    private static readonly Regex _filecabinetRegex = new Regex(@"\\cabinet\\fcabd?\.exe", RegexOptions.IgnoreCase);
    private static readonly Regex _fixedAssetsRegex = new Regex(@"(\\dsw\\dswd?.exe)|(\\dsw\\dswappd?.exe)", RegexOptions.IgnoreCase);

    private static readonly Dictionary<string, string> _displayNames = new Dictionary<string, string>();

    /// <summary>
    /// A path of a partner application gives its name; any other path is this program's own.
    /// </summary>
    public static string AppNameFromPath(string appPath)
    {
      string path = appPath ?? "";
      if (_ultraTaxRegex.IsMatch(path))
        return UltraTax;
      if (_filecabinetRegex.IsMatch(path))
        return FileCabinet;
      if (_fixedAssetsRegex.IsMatch(path))
        return FixedAssets;
      return Practice;
    }

    /// <summary>
    /// Maps the field names of ClientNoteSection, as stored by older versions, to application
    /// names; other names are returned unchanged.
    /// </summary>
    public static string ConvertAppName(string appName)
    {
      switch (appName)
      {
        case "UltraTax08": return UltraTax;
        case "FileCabinet": return FileCabinet;
        case "FixedAssets": return FixedAssets;
        case "Practice": return Practice;
        default: return appName;
      }
    }

    public static void setApplicationDisplayName(string appPath, string appName)
    {
      _displayNames[AppNameFromPath(appPath)] = appName;
    }

    public static bool AppNameOverwritten(string appName, out string displayName)
    {
      return _displayNames.TryGetValue(appName ?? "", out displayName);
    }

    public static string AppDisplayName(string appName)
    {
      string displayName;
      return AppNameOverwritten(appName, out displayName) ? displayName : appName;
    }
  }
}
