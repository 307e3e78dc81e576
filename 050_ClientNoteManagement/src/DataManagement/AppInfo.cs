using System;
using System.Drawing;
using ClientNoteManagement.Native;

namespace ClientNoteManagement.DataManagement
{
  /// <summary>
  /// What a note tab shows for an application: the small icon of its executable (a blank image
  /// when the file or the shell cannot give one) and the editor's background colour.
  /// </summary>
  public class AppInfo
  {
    public AppInfo(string appPath)
    {
      AppPath = appPath;
      rtbBackgroundColor = SystemColors.Window;
      try
      {
        Icon icon = Win32.GetIcon(appPath, Win32.IconSize.Small);
        if (icon != null)
        {
          Image = icon.ToBitmap();
          Win32.destroyIcon(icon);
        }
      }
      catch (Exception)
      {
      }
      if (Image == null)
        Image = new Bitmap(16, 16);
    }

    public string AppPath { get; private set; }

    public Image Image { get; private set; }

    public Color rtbBackgroundColor { get; private set; }
  }
}
