using System;
using System.Runtime.InteropServices;

namespace ClientNoteManagement.Interop
{
  /// <summary>
  /// What a host application (in-process or over COM) calls on the client note control.
  /// </summary>
  [ComVisible(true)]
  public interface IClientNoteControl
  {
    /// <summary>
    /// The interface is ComVisible with no InterfaceType, so it is dual and COM clients bind to
    /// vtable slots in this order. Inserting or reordering members shifts those slots. With no
    /// Guid, the IID is generated from the interface's name and assembly, so renaming it changes
    /// the IID.
    /// </summary>
    void Initialize(string hostAppPath, object oleManager, string tin, string applicationSettings);
    void setParent(int intParentHandle);
    void AddPartnerAppPath(string applicationPath);
    void setPosition(int left, int top);
    void setArea(int width, int height);
    bool HasAnyNotes();
    bool HasNotesFromDatashare();
    void Display();
    string getClientNoteData(string format);
    IntPtr[] RenderClientNoteData(int left, int top, int width, int height);
    void RestoreHostAppSettings(string hostAppSettings);
    void MergeHostAppSettings(string hostAppSettings1, string mergeString, string hostAppSettings2);
    void refresh();
    bool enableKeypress(int key, bool shift, bool ctrl, bool alt);
    bool handleKeypress(int key, bool shift, bool ctrl, bool alt);
    void removeAllPartnerAppsNotes();
    object getOleManager();
    void setOleManager(object oleManager);
    string getTIN();
    void setTIN(string TIN);
    string getHostAppSettings();
    void setHostAppSettings(string applicationSettings);
    bool getChanged();
    void setDefaultFont(string fontFace, int fontSize);
    void setReadOnly(bool readOnly);
    string getAppClientNoteData(string app, string format);
    void setApplicationDisplayName(string appPath, string appName);
    void setPreferredUILanguage(string languageName);
  }
}
