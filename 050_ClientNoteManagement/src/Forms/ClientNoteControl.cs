/*
 * Shows client notes as a tab control with one rich-text editor tab per application, and keeps
 * those notes in a ClientNoteCollection keyed by application name. A host reaches it through the
 * IClientNoteControl methods. Initialize must run first, because most public methods throw until
 * it finishes. Notes come in as XML, RTF or plain-text settings strings and are merged into the
 * collection. Edits flow from an editor's TextChanged into the matching note, and collection
 * change events push stored notes back into the tabs. Settings are read from and written to a
 * late-bound OLE manager object through a shared ClientNoteSection, and the toolbar, context menu
 * and key handlers format the selected tab's editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ClientNoteManagement.DataManagement;
using ClientNoteManagement.Interop;
using ClientNoteManagement.Native;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Security;

namespace ClientNoteManagement.Forms {

  /// <summary>
  /// Exposed to COM so a host that is not .NET can create the control and call its
  /// IClientNoteControl methods.
  /// </summary>
  [ComVisible(true)]
  public class ClientNoteControl : UserControl, IClientNoteControl
  {
    /// <summary>
    /// Becomes true only near the end of Initialize, just before PullFromDatasharing runs;
    /// EnsurePostConstructorHasBeenCalled tests it.
    /// </summary>
    private bool _constructed = false;
    /// <summary>
    /// Public defaults. The instance font fields further down are initialized with the same face
    /// and size literals, not from these constants.
    /// </summary>
    public const string   DefaultClientNoteFontFamilyName   = "Microsoft Sans Serif";
    public const float    DefaultClientNoteFontSize         = 8F;
    /// <summary>
    /// Every tab's editor gets this Name in AddClientNote. UpdateTab and GetRichTextBox find the
    /// editor by this key, so the two must stay in step.
    /// </summary>
    private const string  _richTextBoxName                  = "_rtbNotes";

    /// <summary>
    /// Builds the designer controls plus an empty collection and section. Subscribing to collection
    /// changes and adding the host tab are left to Initialize.
    /// </summary>
    public ClientNoteControl()
    {
      InitializeComponent();
      ClientNoteCollection = new ClientNoteCollection();
      Section = new ClientNoteSection();
      // The Disposed handler releases the OLE manager when the control goes away.
      this.Disposed += new EventHandler(ClientNoteControl_Disposed);
    }

    /// <summary>
    /// FinalReleaseComObject is called only when OleManager is a COM wrapper, and it drops every
    /// runtime reference to it. A plain .NET object is left untouched.
    /// </summary>
    private void ClientNoteControl_Disposed(object sender, EventArgs e)
    {
      if (this.OleManager != null)
      {
        if (Marshal.IsComObject(OleManager))
        {
          int result = Marshal.FinalReleaseComObject(this.OleManager);
        }
      }
    }

    /// <summary>
    /// Every guarded public entry point calls this first and gets a plain Exception if Initialize
    /// has not completed.
    /// </summary>
    private void EnsurePostConstructorHasBeenCalled()
    {
      if (!_constructed)
        throw new Exception("Initialize must be called before using this object");
    }

    private string                            _hostAppPath;
    /// <summary>
    /// Null or empty values are ignored, so the previous path stays. A real path also recomputes
    /// HostAppName, replacing whatever was set there directly.
    /// </summary>
    public string HostAppPath
    {
      get {
        return _hostAppPath;
      }
      set {
        if (!String.IsNullOrEmpty(value)) {
          _hostAppPath = value;
          HostAppName = AppNameManager.AppNameFromPath(_hostAppPath);
        }
      }
    }

    private string                            _clientId;
    public string ClientId
    {
      get {
        return _clientId;
      }
      set {
        _clientId = value;
      }
    }

    private string                            _clientName;
    public string ClientName
    {
      get {
        return _clientName;
      }
      set {
        _clientName = value;
      }
    }

    private DateTime                          _clientFye;
    public DateTime ClientFye
    {
      get {
        return _clientFye;
      }
      set {
        _clientFye = value;
      }
    }

    /// <summary>
    /// Key of the host's own note in the collection and in the tab names; it is normally derived
    /// from HostAppPath.
    /// </summary>
    private string                            _hostAppName;
    public string HostAppName
    {
      get {
        return _hostAppName;
      }
      set {
        _hostAppName = value;
      }
    }

    /// <summary>
    /// Window handle supplied by setParent. While it is zero, losing editor focus sends no message.
    /// </summary>
    private IntPtr _parentHandle;
    /// <summary>
    /// Message id that rtb_LostFocus sends to the parent window.
    /// </summary>
    public uint WM_USER_KILL_FOCUS = 2024;

    /// <summary>
    /// Holds the pages built by the latest RenderClientNoteData call; each call that produces pages
    /// replaces the array.
    /// </summary>
    private Metafile[]                        _metafiles;
    /// <summary>
    /// Set only by removeAllPartnerAppsNotes when it actually removed a note; getChanged then
    /// reports true.
    /// </summary>
    private bool                              _removedAllPartnerAppsNotes = false;
    private ClientNoteCollection              _clientNoteCollection;
    private ClientNoteSection                 _section;
    private object                            _oleManager;
    /// <summary>
    /// Null means the control follows the thread's current UI culture (see UICulture).
    /// </summary>
    private CultureInfo                       _language;

    #region IClientNoteControl Members
    /// <summary>
    /// Uses PORTALUSERNAME when it is defined and otherwise USERNAME. The result is null if neither
    /// is set.
    /// </summary>
    private string UserName()
    {
      string username = Environment.GetEnvironmentVariable("PORTALUSERNAME");
      if (username == null)
        username = Environment.GetEnvironmentVariable("USERNAME");
      return username;
    }

    /// <summary>
    /// Runs in this order: set path, OLE manager and TIN; read client id, name and fiscal year end
    /// from the manager; probe the editor; create the host note; subscribe to changes; merge the
    /// incoming settings; add the host tab; mark as constructed; pull shared notes. An empty
    /// hostAppPath falls back to the running executable's path.
    /// </summary>
    public void Initialize(string hostAppPath, object oleManager, string tin, string applicationSettings)
    {
      if (!String.IsNullOrEmpty(hostAppPath))
      {
        this.HostAppPath = hostAppPath;
      }
      else
      {
        this.HostAppPath = Application.ExecutablePath;
      }

      this.OleManager = oleManager;
      this.Tin = tin;

      if (this.OleManager != null) {
        // The OLE manager is late bound, so its methods are called by name through reflection.
        Type oleManager_type = this.OleManager.GetType();
        System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(1);
        // Marks argument 0 as by-ref, so the values the COM methods write to their out or ref
        // parameter come back in the args arrays read below.
        pm[0] = true;
        System.Reflection.ParameterModifier[] pma = new System.Reflection.ParameterModifier[] { pm };
        object[] argsCID = new object[] { "" };
        object[] argsName = new object[] { "" };
        object[] argsFye = new object[] { DateTime.MinValue };
        oleManager_type.InvokeMember("getCID", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, argsCID, pma, null, null);
        oleManager_type.InvokeMember("getClientName", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, argsName, pma, null, null);
        // getClientFYE returns a success flag. When it is false, ClientFye is set to
        // DateTime.MinValue instead of whatever the argument holds.
        bool status = (bool)oleManager_type.InvokeMember("getClientFYE", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, argsFye, pma, null, null);

        ClientId = (string)argsCID[0];
        ClientName = (string)argsName[0];
        if (status)
          ClientFye = (DateTime)argsFye[0];
        else
          ClientFye = DateTime.MinValue;
      }
      try
      {
        RichTextBoxEx rtb = new RichTextBoxEx(); // make sure we can load the RTF DLL
      }
      catch
      {
        // ignore, we'll deal with if it's missing later
      }
      // The host's own note. If the merged settings already hold one under the same app name,
      // AddClientNote only updates that note's path.
      ClientNote cn = new ClientNote(HostAppPath);
      // The handler refreshes only notes that already have a tab, so notes merged before
      // AddClientNote runs get no tab refresh at that point.
      ClientNoteCollection.ClientNoteChanged += new EventHandler(ClientNoteCollection_ClientNoteChanged);
      if (!String.IsNullOrEmpty(applicationSettings))
      {
        // false means the host note is not stamped and no deleted placeholder is forced in (see
        // CreateCollection).
        UpdateAppSettings(applicationSettings, false);
      }
      // The tab is built from this empty note; Display later reloads every tab from the stored
      // notes.
      AddClientNote(cn);
      _constructed = true;
      // Runs after the host tab exists, so notes pulled from the shared section can be shown in
      // it.
      this.PullFromDatasharing();
    }

    /// <summary>
    /// The int handle is widened to IntPtr. Until this is called, rtb_LostFocus sends nothing.
    /// </summary>
    public void setParent(int intParentHandle)
    {
      EnsurePostConstructorHasBeenCalled();
      _parentHandle = (IntPtr)intParentHandle;
    }

    /// <summary>
    /// Tab names equal note AppNames, so each note with a tab gets its editor text and caption
    /// reloaded. Notes without a tab are skipped.
    /// </summary>
    void ClientNoteCollection_ClientNoteChanged(object sender, EventArgs e)
    {
      foreach (ClientNote clientNote in this.ClientNoteCollection.Values)
      {
        int tabIndex = _tbcNotes.TabPages.IndexOfKey(clientNote.AppName);
        if (tabIndex != -1)
        {
          TabPage tp = _tbcNotes.TabPages[tabIndex];
          UpdateTab(tp, clientNote);
        }
      }
    }

    /// <summary>
    /// Creates a note for a partner application and a tab for it. A tab is added on every call,
    /// even when the app name is already in the collection.
    /// </summary>
    public void AddPartnerAppPath(string applicationPath)
    {
      EnsurePostConstructorHasBeenCalled();
      ClientNote clientNote = new ClientNote(applicationPath);
      this.AddClientNote(clientNote);
    }

    public void setPosition(int left, int top)
    {
      EnsurePostConstructorHasBeenCalled();
      this.Left = left;
      this.Top = top;
    }

    public void setArea(int width, int height)
    {
      EnsurePostConstructorHasBeenCalled();
      this.Width = width;
      this.Height = height;
    }

    /// <summary>
    /// Returns true as soon as one note is not deleted and has non-empty RTF. A deleted note that
    /// still carries text does not count.
    /// </summary>
    public bool HasAnyNotes()
    {
      EnsurePostConstructorHasBeenCalled();
      bool result = false;
      foreach (ClientNote clientNote in this.ClientNoteCollection.Values)
      {
        if (!clientNote.Deleted && !String.IsNullOrEmpty(clientNote.RichText))
        {
          result = true;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Kept as an alias of HasAnyNotes.
    /// </summary>
    [Obsolete]
    public bool HasNotesFromDatashare()
    {
      EnsurePostConstructorHasBeenCalled();
      return this.HasAnyNotes();
    }
    #endregion

    /// <summary>
    /// IgnoreTextChanges is raised around the Rtf assignment so rtb_TextChanged does not treat the
    /// reload as a user edit, which would add history and set ChangedByUser. The caption is the
    /// note date in local time with the "g" pattern, or blank for undated or deleted notes.
    /// </summary>
    public void UpdateTab(TabPage tp, ClientNote clientNote)
    {
        RichTextBoxEx rtb = (RichTextBoxEx)tp.Controls[_richTextBoxName];
        rtb.IgnoreTextChanges = true;
        rtb.Rtf = clientNote.RichText;
        if (clientNote.Date != DateTime.MinValue && !clientNote.Deleted)
        {
            tp.Text = clientNote.Date.ToLocalTime().ToString("g");
        }
        else
            tp.Text = "";
        rtb.IgnoreTextChanges = false;
    }

    /// <summary>
    /// Makes the control visible, reloads every tab from its stored note, then selects the first
    /// tab.
    /// </summary>
    public void Display()
    {
      EnsurePostConstructorHasBeenCalled();
      this.Visible = true;
      foreach (ClientNote clientNote in this.ClientNoteCollection.Values)
      {
        int tabIndex = _tbcNotes.TabPages.IndexOfKey(clientNote.AppName);
        if (tabIndex != -1)
        {
          TabPage tp = _tbcNotes.TabPages[tabIndex];
            UpdateTab(tp, clientNote);
        }
      }
      _tbcNotes.SelectedIndex = 0;
      // Called directly because setting SelectedIndex to the index it already has raises no
      // SelectedIndexChanged. This still focuses the editor and syncs the toolbar.
      _tbcNotes_SelectedIndexChanged(null, null);
    }

    #region ClientNote IClientNoteControl Members

    /// <summary>
    /// Returns the host application's note; the format rules are in getAppClientNoteData.
    /// </summary>
    public string getClientNoteData(string format)
    {
      return getAppClientNoteData(HostAppPath, format);
    }

    /// <summary>
    /// Only the note whose AppPath equals HostAppPath is rendered, in an off-screen editor using
    /// the default font. The first loop counts pages: MeasureRtf returns the index after the last
    /// character that fits. With 2500 characters and 1000 per page it yields 1000, 2000, 2500, so 3
    /// pages. Each page is then drawn into its own enhanced metafile. Returns null when there is no
    /// host note or its text is empty.
    /// </summary>
    public IntPtr[] RenderClientNoteData(int left, int top, int width, int height)
    {
      EnsurePostConstructorHasBeenCalled();
      Rectangle rect = new Rectangle(left, top, width, height);
      foreach (ClientNote clientNote in this.ClientNoteCollection.Values)
      {
        if (clientNote.AppPath == this.HostAppPath)
        {
          Graphics g = this.CreateGraphics();
          // http://msdn.microsoft.com/en-US/library/8ye4holz(VS.80).aspx suggests that we don't need to dispose of g
          RichTextBoxEx rtb = new RichTextBoxEx();
          rtb.Font = defaultFont;
          rtb.Rtf = clientNote.RichText;
          int charFilled = 0;
          int pageCount = 0;
          while (charFilled < rtb.TextLength) {
            charFilled = rtb.MeasureRtf(rect, 0, charFilled);
            pageCount++;
          }

          // pageCount is 0 only for empty text, which falls through to the break and returns null.
          if (pageCount > 0) {
            _metafiles = new Metafile[pageCount];
            IntPtr [] metafileHandles = new IntPtr[pageCount];

            int chars = 0;
            for (int page = 0; page < pageCount; page++)
            {
              MemoryStream stream = new MemoryStream();
              // Each page is a metafile in a fresh memory stream, using the control's device
              // context as its reference.
              _metafiles[page] = new Metafile(stream, g.GetHdc());
              // RenderRtf returns the index of the next character to draw, so chars carries the
              // position from page to page.
              chars = rtb.RenderRtf(_metafiles[page], rect, 0,  chars, rtb.TextLength);
              // The HDC must be released before the next page calls GetHdc again, because a
              // Graphics object refuses a second GetHdc while one is outstanding.
              g.ReleaseHdc();
              metafileHandles[page] = _metafiles[page].GetHenhmetafile();
            }
            return metafileHandles;
          }
          break;
        }
      }

      return null;
    }

    /// <summary>
    /// Passing restoring = true stamps the host note with the current UTC time, or adds a deleted
    /// placeholder dated now, before merging.
    /// </summary>
    public void RestoreHostAppSettings(string hostAppSettings)
    {
      EnsurePostConstructorHasBeenCalled();
      this.UpdateAppSettings(hostAppSettings, true);
    }

    /// <summary>
    /// Parses both settings strings with restoring = true, so each holds a dated host note. When
    /// neither note is deleted, the result is note 1's RTF, then mergeString as plain text, then
    /// note 2's RTF. For example "A" + "---" + "B" gives "A---B", with B keeping its formatting.
    /// The result is stored in note 1 with a "Merged" history entry. Collection 1 is merged if note
    /// 1 is not deleted; otherwise collection 2 is merged.
    /// </summary>
    public void MergeHostAppSettings(string hostAppSettings1, string mergeString, string hostAppSettings2)
    {
      ClientNote clientNote1 = null; // manage
      ClientNote clientNote2 = null; // data

      RichTextBoxEx rtb = new RichTextBoxEx();
      // The scratch editor uses the default font, so the plain merge string is inserted in that
      // font.
      rtb.Font = defaultFont;

      ClientNoteCollection clientNoteCollection1 = this.CreateCollection(hostAppSettings1, true);
      if (clientNoteCollection1 != null) {
        clientNoteCollection1.TryGetValue(HostAppName, out clientNote1);
      }
      ClientNoteCollection clientNoteCollection2 = this.CreateCollection(hostAppSettings2, true);
      if (clientNoteCollection2 != null) {
        clientNoteCollection2.TryGetValue(HostAppName, out clientNote2);
      }

      if (!clientNote1.Deleted && !clientNote2.Deleted) {
        if (!clientNote1.Deleted) {
          rtb.Rtf = clientNote1.RichText;
        }
        if (!clientNote1.Deleted && !clientNote2.Deleted) {
          // Collapsing the selection at TextLength makes each following insert append at the end.
          rtb.Select(rtb.TextLength, 0);
          rtb.SelectedText = mergeString;
        }
        if (!clientNote2.Deleted) {
          rtb.Select(rtb.TextLength, 0);
          rtb.SelectedRtf = clientNote2.RichText;
        }
        clientNote1.RichText = rtb.Rtf;
        clientNote1.AddHistory("Merged", HostAppName);
      }

      // If clientNote1.Deleted, then clientNote1.RichText may contain incompatible RTF data.
      // However, clientNote1.RichText gets overwritten by the merge anyway.
      if (!clientNote1.Deleted)
        this.ClientNoteCollection.Merge(clientNoteCollection1);
      else
        this.ClientNoteCollection.Merge(clientNoteCollection2);
    }
    #endregion

    #region Cut/Copy/Paste handlers -- RELIES ON HOSTED CONTROL CALLING THEM
    // The previous logic was really fragile. It relied on the hosted control calling it)
    // I added handling for the keyboard shortcuts here, rather then rely on the hosted control
    public void refresh()
    {
      // Painting is skipped until the window handle exists.
      if (this.IsHandleCreated)
        this.Refresh();
    }
    /// <summary>
    /// Tells the host whether Ctrl+C, X, V or Z is usable right now by mirroring the toolbar
    /// buttons' enabled state. Shift and alt are not checked. The Ctrl+Shift insert shortcuts that
    /// handleKeypress supports return false here.
    /// </summary>
    public bool enableKeypress(int key, bool shift, bool ctrl, bool alt)
    {
      if (ctrl)
      {
        if (67 == key || 99 == key)
          return _tsbCopy.Enabled;
        if (88 == key || 120 == key)
          return _tsbCut.Enabled;
        if (86 == key || 118 == key)
          return _tsbPaste.Enabled;
        if (90 == key || 122 == key)
          return _tsbUndo.Enabled;
      }
      return false;
    }
    /// <summary>
    /// Returns true when the key was consumed and false so the host can handle it. The Ctrl+C/X/V/Z
    /// tests come before the shift test, so Ctrl+Shift+C still copies. Ctrl+Shift+I, D, T and U
    /// insert date-time-user, date, date-time and user name at the caret.
    /// </summary>
    public bool handleKeypress(int key, bool shift, bool ctrl, bool alt)
    {
      if (ctrl)
      {
        if (67 == key || 99 == key) // 67 = 'C', 99 = 'c'
        {
          Copy(this, new EventArgs());
          return true;
        }
        else if (88 == key || 120 == key) // 88 = 'X', 120 = 'x'
        {
          Cut(this, new EventArgs());
          return true;
        }
        else if (86 == key || 118 == key) // 86 = 'V', 118 = 'v'
        {
          Paste(this, new EventArgs());
          return true;
        }
        else if (90 == key || 122 == key) // 90 = 'Z', 122 = 'z'
        {
          Undo(this, new EventArgs());
          return true;
        }
        else if (shift)
        {
          switch (key)
          {
            case 73: // 'I'
            case 105: // 'i'
              // The resource format gets the short date, short time and user name as arguments 0,
              // 1 and 2.
              insertText(String.Format(global::ClientNoteManagement.Properties.Resources.clientnotecontrol_date_at_time_by_user, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString(), UserName()));
              return true;
            case 68: // 'D'
            case 100: // 'd'
              insertText(DateTime.Now.ToShortDateString());
              return true;
            case 84: // 'T'
            case 116: // 't'
              insertText(String.Format(global::ClientNoteManagement.Properties.Resources.clientnotecontrol_date_at_time, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));
              return true;
            case 85: // 'U'
            case 117: // 'u'
              insertText(UserName());
              return true;
          }
        }
      }
      return false;
    }
    #endregion

    #region IClientNoteControl Members

    /// <summary>
    /// Removes every note except the host's from the collection; the tabs are left in place.
    /// </summary>
    public void removeAllPartnerAppsNotes()
    {
      EnsurePostConstructorHasBeenCalled();
      // Names are copied to a list first so the collection is not changed while its keys are being
      // enumerated.
      List<string> appNames = new List<string>();
      foreach (string appName in ClientNoteCollection.Keys)
        if (appName != HostAppName)
          appNames.Add(appName);

      foreach (string appName in appNames)
        ClientNoteCollection.Remove(appName);

      // The flag is set only when something was removed, so calling this with no partner notes
      // leaves getChanged unaffected.
      if (appNames.Count > 0)
        _removedAllPartnerAppsNotes = true;
    }

    public object getOleManager()
    {
      EnsurePostConstructorHasBeenCalled();
      return this.OleManager;
    }
    /// <summary>
    /// Replaces the reference only. The Disposed handler releases whichever object is current when
    /// the control is disposed.
    /// </summary>
    public void setOleManager(object oleManager)
    {
      EnsurePostConstructorHasBeenCalled();
      this.OleManager = oleManager;
    }
    public string getTIN()
    {
      EnsurePostConstructorHasBeenCalled();
      return this.Tin;
    }
    public void setTIN(string TIN)
    {
      EnsurePostConstructorHasBeenCalled();
      this.Tin = TIN;
    }
    /// <summary>
    /// Serializes the whole collection, partner notes included, not just the host note.
    /// </summary>
    public string getHostAppSettings()
    {
      EnsurePostConstructorHasBeenCalled();
      return this.CreateAppSettings();
    }
    public void setHostAppSettings(string applicationSettings)
    {
      EnsurePostConstructorHasBeenCalled();
      this.UpdateAppSettings(applicationSettings, false);
    }
    /// <summary>
    /// Returns true if partner notes were removed or any note was changed by the user or by the
    /// program. As a side effect it writes to the shared section whenever that flag is true or any
    /// note has a date other than MinValue. So dated notes are republished even when nothing
    /// changed.
    /// </summary>
    public bool getChanged()
    {
      EnsurePostConstructorHasBeenCalled();

      bool result = _removedAllPartnerAppsNotes;

      if (result == false)
        foreach (ClientNote clientNote in this.ClientNoteCollection.Values) {
          if (clientNote.ChangedByUser || clientNote.ChangedByProgram) {
            result = true;
            break;
          }
        }

      bool updateDatasharing = result;
      if (updateDatasharing == false)
      {
        foreach (ClientNote clientNote in this.ClientNoteCollection.Values) {
          if (clientNote.Date != DateTime.MinValue) {
            updateDatasharing = true;
            break;
          }
        }
      }

      if (updateDatasharing == true)
      {
        this.UpdateDatasharing();
      }

      return result;
    }

    #endregion

    #region ClientNoteControl Event Handlers
    /// <summary>
    /// The font-name combo is filled with installed family names. ChangeFontName accepts only names
    /// in this list, which keeps the FontFamily constructor from failing.
    /// </summary>
    void ClientNoteControl_Load(object sender, EventArgs e)
    {
      InstalledFontCollection installedFonts = new InstalledFontCollection();
      foreach (FontFamily family in installedFonts.Families) {
        _tscFontName.Items.Add(family.Name);
      }
    }

    /// <summary>
    /// The tab control fills the height below its own Top, and the width minus twice the left
    /// margin.
    /// </summary>
    void ClientNoteControl_Resize(object sender, EventArgs e)
    {
      _tbcNotes.Height = this.ClientSize.Height - _tbcNotes.Top;
      _tbcNotes.Width = this.ClientSize.Width-  this.Margin.Left * 2;
    }

    void _tsbPrint_Click(object sender, EventArgs e)
    {
      this.Print();
    }

    void _tsbEditProperties_Click(object sender, EventArgs e)
    {
      this.Properties();
    }
    #endregion

    #region Public Methods

    public ClientNoteCollection ClientNoteCollection
    {
      get {
        return _clientNoteCollection;
      }
      set {
        _clientNoteCollection = value;
      }
    }

    public ClientNoteSection Section
    {
      get {
        return _section;
      }
      set {
        _section = value;
      }
    }

    public object OleManager
    {
      get {
        return _oleManager;
      }
      set {
        _oleManager = value;
      }
    }

    /// <summary>
    /// The TIN lives in Section, so it travels with the section when the section is handed to the
    /// OLE manager.
    /// </summary>
    public string Tin
    {
      get {
        return Section.Tin;
      }
      set {
        this.Section.Tin = value;
      }
    }

    /// <summary>
    /// Wraps the collection's content node in a ContentTree and returns it as XML. CreateCollection
    /// recognizes XML only by an exact declaration prefix.
    /// </summary>
    public string CreateAppSettings()
    {
      ContentNode root = ClientNoteCollection.ToContentNode();
      ContentTree contentTree = new ContentTree();
      contentTree.Root = root;
      return contentTree.ToXml();
    }

    /// <summary>
    /// Handles three input shapes. XML is detected by the exact UTF-8 declaration followed by a
    /// line feed, and its ClientNotes node is loaded; a missing node gives an empty collection.
    /// RTF, or plain text, becomes one imported host note marked ChangedByProgram. Null or empty
    /// input gives null unless restoring.
    /// </summary>
    public ClientNoteCollection CreateCollection(string appSettings, bool restoring)
    {
      ClientNoteCollection clientNoteCollection = null;
      if (!String.IsNullOrEmpty(appSettings))
      {
        clientNoteCollection = new ClientNoteCollection();
        if (appSettings.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"))  // It's an XML file
        {
          ContentTree contentTree = new ContentTree(appSettings);
          ContentNode clientNotesNode = contentTree.Find("ClientNotes");
          if (clientNotesNode != null)
          {
            clientNoteCollection.FromContentNode(clientNotesNode);
          }
        }
        else // It's plain text or rich text
        {
          ClientNote cn = new ClientNote(HostAppPath);
          RichTextBoxEx rtb = new RichTextBoxEx();
          rtb.Font = defaultFont;
          cn.Imported = true;
          if (appSettings.StartsWith(@"{\rtf1"))
          {
              string s;
              // Only one trailing NUL is removed; RTF parsing then runs on the rest.
              if (appSettings.EndsWith("\0"))  // The SQL return string with RTF data retains an invalid ending character.
                s = appSettings.Remove(appSettings.Length-1);
              else
                s = appSettings;
            rtb.Rtf = s;
          }
          else
          {
            // Maps the C1-range code points U+0091 to U+0094 and U+0096 to the ASCII apostrophe,
            // double quote and hyphen before loading the text.
            string s = appSettings.Replace('\u0093', '"');
            s = s.Replace('\u0094', '"');
            s = s.Replace('\u0091', '\'');
            s = s.Replace('\u0092', '\'');
            s = s.Replace('\u0096', '-');
            rtb.Text = s;
          }
          // Converting through the editor stores plain text as RTF too, so every note holds RTF.
          cn.RichText = rtb.Rtf;
          cn.AddHistory("Imported", cn.AppName);
          cn.ChangedByProgram = true;
          clientNoteCollection.Add(cn.AppName, cn);
        }
      }

      // Restoring guarantees a host note dated now. For example, settings holding only a partner
      // note end up with that note plus a deleted host placeholder.
      if (restoring)
      {
        if (clientNoteCollection == null)
        {
          clientNoteCollection = new ClientNoteCollection();
        }

        ClientNote clientNote = null;
        if (clientNoteCollection.TryGetValue(HostAppName, out clientNote))
        {
          clientNote.Date = DateTime.UtcNow;
        }
        else
        {
          clientNote = new ClientNote(HostAppPath);
          clientNote.Deleted = true;
          clientNote.Date = DateTime.UtcNow;
          clientNoteCollection.Add(clientNote.AppName, clientNote);
        }
      }

      // ensure the correct app name
      if (clientNoteCollection != null)
      foreach (ClientNote clientNote in clientNoteCollection.Values) {
        // AppName is normalized on every note. The dictionary keys stay as they were added.
        clientNote.AppName = AppNameManager.ConvertAppName(clientNote.AppName);
      }

      return clientNoteCollection;
    }

    /// <summary>
    /// A null result (empty input while not restoring) merges nothing.
    /// </summary>
    public void UpdateAppSettings(string appSettings, bool restoring)
    {
      ClientNoteCollection clientNoteCollection = CreateCollection(appSettings, restoring);
      if (clientNoteCollection != null)
        this.ClientNoteCollection.Merge(clientNoteCollection);
    }

    /// <summary>
    /// Adds the note, or for an existing app name updates only its AppPath. In both cases it builds
    /// a new tab from the passed note and names it after AppName.
    /// </summary>
    public void AddClientNote(ClientNote clientNote)
    {
      if (!this.ClientNoteCollection.ContainsKey(clientNote.AppName))
      {
        this.ClientNoteCollection.Add(clientNote.AppName, clientNote);
      }
      else
      {
        this.ClientNoteCollection[clientNote.AppName].AppPath = clientNote.AppPath;
      }

      TabPage tp = new TabPage();
      if (clientNote.Date != DateTime.MinValue && !clientNote.Deleted)
      {
        tp.Text = clientNote.Date.ToLocalTime().ToString("g");
      }
      // The image index equals the tab count before this tab is added, matching the icon appended
      // to the image list on the next lines. This keeps tab icons aligned while tabs and images
      // are added together here.
      tp.ImageIndex = this._tbcNotes.TabPages.Count;
      AppInfo ai = new AppInfo(clientNote.AppPath);
      _tbcNotes.ImageList.Images.Add(ai.Image);
      tp.Name = clientNote.AppName;
      tp.ClientSize = new Size(0, 0);

      RichTextBoxEx rtb = new RichTextBoxEx();
      // Scratch and tab editors share defaultFont; the defaultFont setter later restyles only
      // editors that are still empty.
      rtb.Font = defaultFont;
      rtb.Parent = tp;
      rtb.HideSelection = false;
      rtb.ContextMenuStrip = _cmsRichText;
      rtb.BackColor = ai.rtbBackgroundColor;
      // An empty note sets the selection font so the first characters typed use the default font.
      if (String.IsNullOrEmpty(clientNote.RichText))
      {
        rtb.Select(0, 0);
        rtb.SelectionFont = defaultFont;
      }
      else
      {
        rtb.Rtf = clientNote.RichText;
      }
      // Handlers are attached after the RTF is loaded, so loading does not run rtb_TextChanged.
      rtb.SelectionChanged += new System.EventHandler(rtb_SelectionChanged);
      rtb.TextChanged +=  new System.EventHandler(rtb_TextChanged);
      rtb.KeyDown += new KeyEventHandler(rtb_KeyDown);
      rtb.LostFocus += new EventHandler(rtb_LostFocus);
      rtb.LinkClicked += new LinkClickedEventHandler(rtb_linkClicked);
      rtb.Name = _richTextBoxName;
      rtb.Dock = DockStyle.Fill;
      rtb.AcceptsTab = true;
      tp.Controls.Add(rtb);
      _tbcNotes.TabPages.Add(tp);
    }
    #endregion

    #region Context Menu Event Handlers
    /// <summary>
    /// Tells the parent window that editing lost focus, sending the message only after setParent
    /// has supplied a handle.
    /// </summary>
    void rtb_LostFocus(object sender, EventArgs e) {
      if (_parentHandle != IntPtr.Zero) {
        Win32.SafeSendMessage(_parentHandle, WM_USER_KILL_FOCUS);
      }
    }

    private static bool TryGetWebLink(string text, out Uri link)
    {
      if (!Uri.TryCreate(text, UriKind.Absolute, out link) &&
          !Uri.TryCreate("http://" + text, UriKind.Absolute, out link))
        return false;
      return link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps ||
             link.Scheme == Uri.UriSchemeFtp || link.Scheme == Uri.UriSchemeMailto;
    }

    /// <summary>
    /// Links that fail the scheme check are ignored. The shell starts the rest, and launch errors
    /// are shown in a message box.
    /// </summary>
    void rtb_linkClicked(object sender, LinkClickedEventArgs ev)
    {
      Uri link;
      if (!TryGetWebLink(ev.LinkText, out link))
        return;
      try {
        Process.Start(link.AbsoluteUri);
      }
      catch (System.ComponentModel.Win32Exception ex) {
        MessageBox.Show(ex.Message.ToString());
      }
      catch (ObjectDisposedException ex) {
        MessageBox.Show(ex.Message.ToString());
      }
      catch (FileNotFoundException ex) {
        MessageBox.Show(ex.Message.ToString());
      }
      catch (SecurityException ex) {
        MessageBox.Show(ex.Message.ToString());
      }
    }

    /// <summary>
    /// The context menu copies the toolbar's enabled state, which rtb_SelectionChanged keeps
    /// current.
    /// </summary>
    void _cmsRichText_Opening(object sender, EventArgs e)
    {
      _tsmiCut.Enabled = _tsbCut.Enabled;
      _tsmiCopy.Enabled = _tsbCopy.Enabled;
      _tsmiPaste.Enabled = _tsbPaste.Enabled;
      _tsmiUndo.Enabled = _tsbUndo.Enabled;
    }
    #endregion

    #region RICHTEXT Event Handlers
    void rtb_KeyDown(object sender, KeyEventArgs e)
    {
      RichTextBoxEx rtb = (RichTextBoxEx)sender;
      if (e.Control && e.KeyCode == Keys.B) {
        _tsbBold.Checked = !_tsbBold.Checked;
        rtb.SetSelectionBold(_tsbBold.Checked);
        e.Handled = true;
        e.SuppressKeyPress = true;
      }
      else if (e.Control && e.KeyCode == Keys.I) {
        _tsbItalic.Checked = !_tsbItalic.Checked;
        rtb.SetSelectionItalic(_tsbItalic.Checked);
        e.Handled = true;
        e.SuppressKeyPress = true;
      }
      else if (e.Control && e.KeyCode == Keys.U) {
        _tsbUnderline.Checked = !_tsbUnderline.Checked;
        rtb.SetSelectionUnderlined(_tsbUnderline.Checked);
        e.Handled = true;
        e.SuppressKeyPress = true;
      }
    }

    /// <summary>
    /// Skipped during programmatic loads. The note is found by the selected tab's name and its RTF
    /// is stored on every change. History is added only on the first user change or when the note
    /// was deleted: "Created" with empty history, otherwise "Edited". Later keystrokes only update
    /// RichText.
    /// </summary>
    void rtb_TextChanged(object sender, EventArgs e)
    {
      RichTextBoxEx rtb = (RichTextBoxEx)sender;
      if (!rtb.IgnoreTextChanges)
      {
        ClientNote clientNote;
        if (ClientNoteCollection.TryGetValue(_tbcNotes.SelectedTab.Name, out clientNote))
        {
          clientNote.RichText = rtb.Rtf;
          if (!clientNote.ChangedByUser || clientNote.Deleted)
          {
            string action = clientNote.History.Count == 0 ? "Created" : "Edited";
            clientNote.AddHistory(action, HostAppName);
            _tbcNotes.SelectedTab.Text = clientNote.Date.ToLocalTime().ToString("g");
            clientNote.ChangedByUser = true;
            // Typing into a deleted note revives it.
            clientNote.Deleted = false;
          }
        }
        else
        {
        }
      }
    }

    /// <summary>
    /// Runs only for the editor on the selected tab, and syncs font, style, alignment and
    /// edit-button state. Assigning the combo texts raises their TextChanged handlers when the text
    /// differs, and ChangeFontName and ChangeFontSize then apply the same values back to the
    /// selection.
    /// </summary>
    void rtb_SelectionChanged(object sender, EventArgs e) {
      RichTextBoxEx rtb = (RichTextBoxEx)sender;
      if (rtb.Parent == _tbcNotes.SelectedTab)
      {
        // SelectionFont is null when the selection mixes fonts, so both combos are cleared.
        if (rtb.SelectionFont != null) {
          _tscFontName.Text = rtb.SelectionFont.Name;
          if (rtb.SelectionFont.Size == 13) {  // Pre 4.2 RIEs all show 13 even if the base font size is overriden. 
            _tscFontSize.Text = "";
          }
          else
          {
            // Math.Round uses banker's rounding: 10.5 shows as "10" and 11.5 as "12".
            _tscFontSize.Text = Math.Round(rtb.SelectionFont.Size, 0).ToString();
          }
          _tsbBold.Checked = rtb.SelectionFont.Bold;
          _tsbItalic.Checked = rtb.SelectionFont.Italic;
          _tsbUnderline.Checked = rtb.SelectionFont.Underline;
        }
        else {
          _tscFontName.Text = "";
          _tscFontSize.Text = "";
        }
        if (rtb.SelectionAlignment == HorizontalAlignment.Left)
        {
          _tsbLeftJustify.Checked = true;
          _tsbCenterJustify.Checked = false;
        }
        else if (rtb.SelectionAlignment == HorizontalAlignment.Center)
        {
          _tsbCenterJustify.Checked = true;
          _tsbLeftJustify.Checked = false;
        }
        else
        {
          _tsbLeftJustify.Checked = false;
          _tsbCenterJustify.Checked = false;
        }
        // In read-only mode undo, cut, copy and paste are all disabled whatever the editor state.
        _tsbUndo.Enabled = !ReadOnly && rtb.CanUndo;
        _tsbCut.Enabled = !ReadOnly && rtb.SelectionLength > 0;
        _tsbCopy.Enabled = !ReadOnly && rtb.SelectionLength > 0;
        try {
          _tsbPaste.Enabled = !ReadOnly && Clipboard.ContainsText(TextDataFormat.Text);
        } // Some clipboard owners cause an error when the clipboard contents are queried
        catch (SystemException) {
          _tsbPaste.Enabled = false;
        }
      }
    }
    #endregion


    /// <summary>
    /// Prints the selected tab's note only if it is not deleted and has a date, and passes the
    /// client id, name and fiscal year end for the header data.
    /// </summary>
    public void Print()
    {
      if (_tbcNotes.SelectedTab != null)
      {
        ClientNote clientNote = null;
        if (ClientNoteCollection.TryGetValue(_tbcNotes.SelectedTab.Name, out clientNote)) {
          if (!clientNote.Deleted && clientNote.Date != DateTime.MinValue) {
            ClientNotePrintManager manager = new ClientNotePrintManager(clientNote, ClientId, ClientName, ClientFye);
            manager.Print();
          }
        }
        else
        {
        } 
      }
    }

    /// <summary>
    /// Opens a modal properties dialog for the selected tab's note, localized with the current
    /// UICulture.
    /// </summary>
    public void Properties()
    {
      if (_tbcNotes.SelectedTab != null)
      {
        ClientNoteProperties cnp = new ClientNoteProperties(UICulture);
        ClientNote clientNote = null;
        if (ClientNoteCollection.TryGetValue(_tbcNotes.SelectedTab.Name, out clientNote))
        {
          cnp.ClientNote = clientNote;
          cnp.StartPosition = FormStartPosition.CenterParent;
          cnp.ShowDialog(this);
        }
        else
        {
        }
      }
    }

    /// <summary>
    /// The init and add-section calls are made in a try block. Commit runs in finally, so it
    /// happens even when adding failed as a duplicate. Afterwards each non-empty field of the
    /// section is merged as a settings string. Field indexes are short.
    /// </summary>
    public void PullFromDatasharing()
    {
      if (OleManager != null) {
        Type oleManager_type = _oleManager.GetType();
        try {
          // It is possible that the host app aleady added this object. This is not the common case.
          // So assume not, and do all 3 calls. Catch the exception if it's a dupe key calls.
          oleManager_type.InvokeMember("clientNoteInit", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, null);
          oleManager_type.InvokeMember("clientNoteAddSection", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, new object[]{Section});
        }
        catch {
          // assume we got a dupe key
        }
        finally {
          oleManager_type.InvokeMember("clientNoteCommit", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, null);
        }
        for (short i = 0; i < Section.fieldCount(); i++)
        {
          string key = Section.fieldAt(i);
          string value = Section.getFieldData(key);
          if (!String.IsNullOrEmpty(value))
          {
            this.UpdateAppSettings(value, false);
          }
        }
      }
    }

    /// <summary>
    /// Serializes every note, stores the XML in the section under the host path, and calls
    /// dataChanged only when SetFieldFromPath reports true. All exceptions are swallowed, including
    /// the not-initialized exception from getHostAppSettings.
    /// </summary>
    public void UpdateDatasharing()
    {
      if (OleManager != null) {
        try {
          string appSettings = this.getHostAppSettings();
          Type oleManager_type = _oleManager.GetType();
          bool added = Section.SetFieldFromPath(HostAppPath, appSettings);
          if (added)
          {
            oleManager_type.InvokeMember("dataChanged", System.Reflection.BindingFlags.InvokeMethod, null, OleManager, new object[] { Section });
          }
        }
        catch {
        }
      }
    }

    /// <summary>
    /// Searches the tab recursively by the editor name and uses the first match. Read-only mode
    /// reaches editors only here, when they are fetched.
    /// </summary>
    private RichTextBoxEx GetRichTextBox(TabPage tp)
    {
      Control[] matchingControls = tp.Controls.Find(_richTextBoxName, true);
      RichTextBoxEx rtb = null;
      rtb = (RichTextBoxEx)matchingControls[0];
      rtb.ReadOnly = ReadOnly;  // Doesn't seem to hurt to set this when we didn't previously get set as read only for some reason
      return rtb;
    }

    /// <summary>
    /// Returns null when there are no tabs or none is selected; every toolbar action checks for
    /// null.
    /// </summary>
    private RichTextBoxEx GetRichTextBox()
    {
      if (_tbcNotes.TabCount > 0 && _tbcNotes.SelectedTab != null)
        return GetRichTextBox(_tbcNotes.SelectedTab);
      else
        return null;
    }

    private void Cut(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Cut();
      }
    }
    private void Copy(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Copy();
      }
    }
    private void Paste(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Paste();
      }
    }
    /// <summary>
    /// Undo changes CanUndo and the selection, so the toolbar is resynced right away.
    /// </summary>
    private void Undo(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Undo();
        rtb_SelectionChanged(rtb, new EventArgs());
      }
    }
    /// <summary>
    /// The dialog is preset with the selection's font and color; with a mixed selection
    /// SelectionFont is null. After OK the combo texts change, which also runs ChangeFontName and
    /// ChangeFontSize. Focus goes back to the editor either way.
    /// </summary>
    private void ShowFontDialog(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        FontDialog fontDialog = new FontDialog();
        fontDialog.Font = rtb.SelectionFont;
        fontDialog.Color = rtb.SelectionColor;
        fontDialog.ShowColor = true;
        if (fontDialog.ShowDialog(this) == DialogResult.OK) {
          rtb.SelectionFont = fontDialog.Font;
          rtb.SelectionColor = fontDialog.Color;
          _tscFontName.Text = fontDialog.Font.Name;
          _tscFontSize.Text = Math.Round(fontDialog.Font.Size, 0).ToString();
          _tsbBold.Checked = fontDialog.Font.Bold;
          _tsbItalic.Checked = fontDialog.Font.Italic;
          _tsbUnderline.Checked = fontDialog.Font.Underline;
        }
        rtb.Focus();
      }
    }
    /// <summary>
    /// Only names in the installed-font list are applied. The style is chosen in order: keep the
    /// current style; else add italic; else plain regular, clearing bold, italic and underline;
    /// else italic alone. For example, a bold selection moved to a family with no bold or bold
    /// italic but with regular loses all three styles. If no branch fits, nothing changes.
    /// </summary>
    private void ChangeFontName(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        if (_tscFontName.Items.Contains(_tscFontName.Text))
        {
          FontFamily family = new FontFamily(_tscFontName.Text);
          FontStyle fs = FontStyle.Regular;
          if (rtb.SelectionFont != null) {
            fs = rtb.SelectionFont.Style;
          }
          if (family.IsStyleAvailable(fs))
          {
            rtb.SetSelectionFont(_tscFontName.Text);
          }
          else if (family.IsStyleAvailable(fs | FontStyle.Italic))
          {
            rtb.SetSelectionItalic(true);
            _tsbItalic.Checked = true;
            rtb.SetSelectionFont(_tscFontName.Text);
          }
          else if (family.IsStyleAvailable(FontStyle.Regular))
          {
            rtb.SetSelectionBold(false);
            _tsbBold.Checked = false;
            rtb.SetSelectionItalic(false);
            _tsbItalic.Checked = false;
            rtb.SetSelectionUnderlined(false);
            _tsbUnderline.Checked = false;
            rtb.SetSelectionFont(_tscFontName.Text);
          }
          else if (family.IsStyleAvailable(FontStyle.Italic))
          {
            rtb.SetSelectionBold(false);
            _tsbBold.Checked = false;
            rtb.SetSelectionItalic(true);
            _tsbItalic.Checked = true;
            rtb.SetSelectionUnderlined(false);
            _tsbUnderline.Checked = false;
            rtb.SetSelectionFont(_tscFontName.Text);
          }
        }
      }
    }
    /// <summary>
    /// Only sizes in the combo's list are applied, so a typed size not in the list is ignored. "10"
    /// converts to 10; conversion errors are swallowed.
    /// </summary>
    private void ChangeFontSize(Object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        if (_tscFontSize.Items.Contains(_tscFontSize.Text))
        {
          try {
            rtb.SetSelectionSize(Convert.ToInt32(_tscFontSize.Text));
          }
          catch (Exception) {
          }
        }
      }
    }
    /// <summary>
    /// enable is the button's current checked state. Checked means the style is being removed,
    /// unchecked means it is being added. Returns whether the family supports the resulting style;
    /// for example Bold|Italic with bold checked tests Italic.
    /// </summary>
    private bool CanToggle(FontFamily family, FontStyle fs, FontStyle toggledfs, Boolean enable) {
      if (enable) {
        fs &= ~toggledfs;
      }
      else {
        fs |= toggledfs;
      }
      return family.IsStyleAvailable(fs);
    }
    /// <summary>
    /// Uses the selection's family and style, or defaultFontFace with regular style when the
    /// selection is mixed. The button and the selection change only if the resulting style exists.
    /// The new value comes from the button's state, not from the selection's actual style.
    /// </summary>
    private void ToggleBold(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        FontFamily family = new FontFamily(defaultFontFace);
        FontStyle fs = FontStyle.Regular;
        if (rtb.SelectionFont != null) {
          fs = rtb.SelectionFont.Style;
          family = rtb.SelectionFont.FontFamily;;
        }
        if (CanToggle(family, fs, FontStyle.Bold, _tsbBold.Checked))
        {
          _tsbBold.Checked = !_tsbBold.Checked;
          rtb.SetSelectionBold(_tsbBold.Checked);
        }
      }
    }
    private void ToggleItalic(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        FontFamily family = new FontFamily(defaultFontFace);
        FontStyle fs = FontStyle.Regular;
        if (rtb.SelectionFont != null) {
          fs = rtb.SelectionFont.Style;
          family = rtb.SelectionFont.FontFamily;;
        }
        if (CanToggle(family, fs, FontStyle.Italic, _tsbItalic.Checked))
        {
          _tsbItalic.Checked = !_tsbItalic.Checked;
          rtb.SetSelectionItalic(_tsbItalic.Checked);
        }
      }
    }
    private void ToggleUnderline(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        FontFamily family = new FontFamily(defaultFontFace);
        FontStyle fs = FontStyle.Regular;
        if (rtb.SelectionFont != null) {
          fs = rtb.SelectionFont.Style;
          family = rtb.SelectionFont.FontFamily;;
        }
        if (CanToggle(family, fs, FontStyle.Underline, _tsbUnderline.Checked))
        {
          _tsbUnderline.Checked = !_tsbUnderline.Checked;
          rtb.SetSelectionUnderlined(_tsbUnderline.Checked);
        }
      }
    }
    /// <summary>
    /// The left and center buttons act as a radio pair.
    /// </summary>
    private void LeftJustify(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.SelectionAlignment = HorizontalAlignment.Left;
        _tsbLeftJustify.Checked = true;
        _tsbCenterJustify.Checked = false;
      }
    }
    private void CenterJustify(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.SelectionAlignment = HorizontalAlignment.Center;
        _tsbLeftJustify.Checked = false;
        _tsbCenterJustify.Checked = true;
      }
    }
    /// <summary>
    /// The dialog works in inches and the editor in pixels, so values are converted both ways by
    /// the editor's own helpers. The hanging indent is shown as the dialog's FirstLine. After OK
    /// the alignment buttons are resynced the same way rtb_SelectionChanged does it.
    /// </summary>
    private void ShowParagraphDialog(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        ParagraphDialog paragraphDialog = new ParagraphDialog(UICulture);
        paragraphDialog.HorizontalAlignment = rtb.SelectionAlignment;
        paragraphDialog.LeftOffset = rtb.PixelsToInches(new Size(rtb.SelectionIndent, 0)).Width;
        paragraphDialog.RightOffset = rtb.PixelsToInches(new Size(rtb.SelectionRightIndent, 0)).Width;
        paragraphDialog.FirstLine = rtb.PixelsToInches(new Size(rtb.SelectionHangingIndent, 0)).Width;
        paragraphDialog.StartPosition = FormStartPosition.CenterParent;
        if (paragraphDialog.ShowDialog(this) == DialogResult.OK) {
          rtb.SelectionAlignment = paragraphDialog.HorizontalAlignment;
          if (rtb.SelectionAlignment == HorizontalAlignment.Left) {
            _tsbLeftJustify.Checked = true;
            _tsbCenterJustify.Checked = false;
          }
          else if (rtb.SelectionAlignment == HorizontalAlignment.Center) {
            _tsbLeftJustify.Checked = false;
            _tsbCenterJustify.Checked = true;
          }
          else {
            _tsbLeftJustify.Checked = false;
            _tsbCenterJustify.Checked = false;
          }
          rtb.SelectionIndent = rtb.InchesToPixels(new SizeF(paragraphDialog.LeftOffset, 0)).Width;
          rtb.SelectionRightIndent = rtb.InchesToPixels(new SizeF(paragraphDialog.RightOffset, 0)).Width;
          rtb.SelectionHangingIndent = rtb.InchesToPixels(new SizeF(paragraphDialog.FirstLine, 0)).Width;
        }
        rtb.Focus();
      }
    }
    /// <summary>
    /// Tab stops are converted from pixel offsets to inches for the dialog, and back to pixels on
    /// OK, keeping the dialog's order and count.
    /// </summary>
    private void ShowTabStopDialog(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        TabStopDialog tabStopDialog = new TabStopDialog(UICulture);
        float[] tabStops = new float[rtb.SelectionTabs.GetLength(0)];
        int i = 0;
        foreach (int offset in rtb.SelectionTabs) {
          tabStops[i++] = rtb.PixelsToInches(new Size(offset, 0)).Width;
        }
        tabStopDialog.TabStops = tabStops;
        tabStopDialog.StartPosition = FormStartPosition.CenterParent;
        if (tabStopDialog.ShowDialog(this) == DialogResult.OK) {
          tabStops = tabStopDialog.TabStops;
          int[] offsets = new int[tabStops.GetLength(0)];
          int j = 0;
          foreach (float inches in tabStops) {
            offsets[j++] = rtb.InchesToPixels(new SizeF(inches, 0)).Width;
          }
          rtb.SelectionTabs = offsets;
        }
        rtb.Focus();
      }
    }

    private void SelectAll(Object sender, EventArgs e) {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Select(0, rtb.TextLength);
      }
    }

    /// <summary>
    /// Builds a header line "date time [user]" in a scratch editor: bold, navy, left-aligned,
    /// default font. If the target already has text, a second newline is added and reset to
    /// non-bold, default font, the target's ForeColor and the original alignment. After the scratch
    /// RTF is inserted, the caret goes to that plain newline; for example a 3-character "X\n\n"
    /// puts it at 2. An empty target leaves the caret after the header.
    /// </summary>
    private void InsertAuthorInfo(ClientNote clientNote, RichTextBoxEx rtb)
    {
      bool rtbWasEmpty = (rtb.Text.Length == 0);
      HorizontalAlignment originalAlignment = rtb.SelectionAlignment;
      RichTextBoxEx dummy = new RichTextBoxEx();
      dummy.Font = defaultFont;
      dummy.SelectionAlignment = HorizontalAlignment.Left;
      dummy.SetSelectionBold(true);
      dummy.SelectionColor = Color.Navy;
      string text = DateTime.Now.ToString("g") + " [" + UserName() + "]\n";
      if (!rtbWasEmpty)
        text += "\n";
      dummy.SelectedText =  text;

      // After SelectedText is assigned, the selection collapses to the end of the inserted text,
      // so this is the header length.
      int selectionStart = dummy.SelectionStart + dummy.SelectedText.Length;
      if (!rtbWasEmpty)
      {
        selectionStart--;
        dummy.Select(selectionStart, 1);
        dummy.SelectionFont = defaultFont;
        dummy.SetSelectionBold(false);
        dummy.SelectionColor = rtb.ForeColor;
        dummy.SelectionAlignment = originalAlignment;
      }
      rtb.SelectedRtf = dummy.Rtf;
      rtb.Select(selectionStart, 0);
    }

    /// <summary>
    /// Switching tabs focuses the new editor and resyncs the toolbar to it.
    /// </summary>
    void _tbcNotes_SelectedIndexChanged(object sender, EventArgs e)
    {
        RichTextBoxEx rtb = GetRichTextBox();
        if (rtb != null)
        {
            rtb.Focus();
            rtb_SelectionChanged(rtb, new EventArgs());
        }
    }
    /// <summary>
    /// Picking from a combo only returns focus; the change itself is applied by the combos'
    /// TextChanged handlers.
    /// </summary>
    void FontCombos_SelectedIndexChanged(object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Focus();
      }
    }

    /// <summary>
    /// Puts the caret at the start, so each new header is inserted above the older entries.
    /// </summary>
    void _tsbAddNote_Click(object sender, EventArgs e)
    {
      RichTextBoxEx rtb = GetRichTextBox();
      if (rtb != null)
      {
        rtb.Select(0, 0);
        ClientNote clientNote = ClientNoteCollection[_tbcNotes.SelectedTab.Name];
        InsertAuthorInfo(clientNote, rtb);
        rtb.Focus();
      }
    }

    /// <summary>
    /// After confirmation, merges a fresh note with no text, dated now and marked deleted and
    /// ChangedByUser, under the tab's app name. Merge decides how it replaces the stored note.
    /// </summary>
    void _tsmiDeleteNote_Click(object sender, EventArgs e)
    {
      if (_tbcNotes.SelectedTab != null)
      {
        if (DialogResult.Yes != MessageBox.Show(global::ClientNoteManagement.Properties.Resources.clientnotecontrol_delete_all_notes,
          AppNameManager.AppDisplayName(HostAppName), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
          return;

        string appName = _tbcNotes.SelectedTab.Name;
        ClientNote clientNote = null;
        if (ClientNoteCollection.TryGetValue(appName, out clientNote))
        {
          ClientNoteCollection clientNoteCollection = new ClientNoteCollection();
          ClientNote deletedClientNote = new ClientNote(clientNote.AppPath);
          deletedClientNote.Date = DateTime.UtcNow;
          deletedClientNote.Deleted = true;
          deletedClientNote.ChangedByUser = true;
          clientNoteCollection.Add(appName, deletedClientNote);
          ClientNoteCollection.Merge(clientNoteCollection);
        }
        else
        {
        }
      }
    }

    /// <summary>
    /// Replaces the current selection, or inserts at the caret, and then focuses the editor.
    /// </summary>
    private void insertText(String text)
    {
        RichTextBoxEx rtb = GetRichTextBox();
        if (rtb != null)
        {
            rtb.SelectedText = text;
            rtb.Focus();
        }
    }
    #region ClientNote Internal Members
    /// <summary>
    /// Sets every toolbar and menu item, then narrows undo, cut and copy to what the selected
    /// editor allows. Paste also requires text on the clipboard.
    /// </summary>
    void enableControls(bool enable)
    {
      _tsbAddNote.Enabled = enable;
      _tsbDeleteNote.Enabled = enable;
      _tsbCut.Enabled = enable;
      _tsbCopy.Enabled = enable;
      try {
      _tsbPaste.Enabled = enable && Clipboard.ContainsText(TextDataFormat.Text);
      }
      catch (Exception) // Sometimes the Clipboard.ContainsText will cause an exception if the clipboard is locked
      {
        _tsbPaste.Enabled = false;
      }
      _tsbUndo.Enabled = enable;
      _tsbFont.Enabled = enable;
      _tscFontName.Enabled = enable;
      _tscFontSize.Enabled = enable;
      _tsbBold.Enabled = enable;
      _tsbItalic.Enabled = enable;
      _tsbUnderline.Enabled = enable;
      _tsbLeftJustify.Enabled = enable;
      _tsbCenterJustify.Enabled = enable;
      _tsbParagraph.Enabled = enable;
      _tsbTabStops.Enabled = enable;
      _tsmiCut.Enabled = enable;
      _tsmiCopy.Enabled = enable;
      _tsmiPaste.Enabled = enable;
      _tsmiUndo.Enabled = enable;
      _tsmiSelectAll.Enabled = enable;
      if (_tbcNotes.TabCount > 0) {
        RichTextBoxEx rtb = GetRichTextBox();
        if (rtb != null) {
          _tsbUndo.Enabled = enable && rtb.CanUndo;
          _tsbCut.Enabled = enable && rtb.SelectionLength > 0;
          _tsbCopy.Enabled = enable && rtb.SelectionLength > 0;
        }
      }
    }
    #endregion

    private bool _readOnly = false;
    /// <summary>
    /// Acts only on an actual change, updating the toolbar. Editors receive the flag when next
    /// fetched through GetRichTextBox.
    /// </summary>
    public bool ReadOnly {
      get {
        return _readOnly;
      }
      set {
        if (value != _readOnly) {
          _readOnly = value;
          enableControls(!_readOnly);
        }
      }
    }
    private string _defaultFontFace = "Microsoft Sans Serif";
    /// <summary>
    /// Setting the face or the size alone does not rebuild defaultFont; setDefaultFont does.
    /// </summary>
    public string defaultFontFace {
      get {
        return _defaultFontFace;
      }
      set {
        _defaultFontFace = value;
      }
    }
    private float _defaultFontSize = 8F;
    public float defaultFontSize {
      get {
        return _defaultFontSize;
      }
      set {
        _defaultFontSize = value;
      } 
    }
    /// <summary>
    /// Shared by every editor the control creates, including scratch editors used for merging,
    /// importing and rendering.
    /// </summary>
    private Font _defaultFont = new Font(new FontFamily("Microsoft Sans Serif"), 8F);
    public Font defaultFont {
      get {
        return _defaultFont;
      }
      // Only editors that are still empty take the new font; existing text keeps its formatting.
      set {
        _defaultFont = value;
        foreach (TabPage tp in _tbcNotes.TabPages) {
          RichTextBoxEx rtb = GetRichTextBox(tp);
          if (rtb != null && rtb.TextLength == 0)
            rtb.Font = defaultFont;
        }
      }
    }

    #region ClientNote IClientNoteControl Members
    /// <summary>
    /// Uses regular style, or italic when the family has no regular face. The size is whole points.
    /// </summary>
    public void setDefaultFont(string fontFace, int fontSize)
    {
      defaultFontFace = fontFace;
      defaultFontSize = fontSize;
      FontFamily ff = new FontFamily(defaultFontFace);
      FontStyle fs = FontStyle.Regular;
      if (!ff.IsStyleAvailable(fs))
        fs = FontStyle.Italic;
      defaultFont = new Font(new FontFamily(defaultFontFace), defaultFontSize, fs);
    }

    public void setReadOnly(bool readOnly)
    {
      this.ReadOnly = readOnly;
    }

    /// <summary>
    /// Matches AppPath by exact, case-sensitive string equality. The format is lowercased, so "RTF"
    /// works, and a null format throws. An unknown format throws ArgumentException only when a note
    /// matches; with no match the result is an empty string.
    /// </summary>
    public string getAppClientNoteData(string app, string format)
    {
      EnsurePostConstructorHasBeenCalled();
      string result = "";
      format = format.ToLower();
      foreach (ClientNote clientNote in this.ClientNoteCollection.Values)
      {
        if (clientNote.AppPath == app) {
          if (format == "rtf") {
            if (!String.IsNullOrEmpty(clientNote.RichText))
              result = clientNote.RichText;
        
        // The first matching note ends the search, even if its text is empty.
        break;
          }

          if (format == "plain") {
            // Plain text comes from a standard RichTextBox parsing the stored RTF.
            RichTextBox rtb = new RichTextBox();
            rtb.Rtf = clientNote.RichText;
            if (!String.IsNullOrEmpty(clientNote.RichText))
              result = rtb.Text;
            break;
          }
          throw new ArgumentException("Invalid format.  Supported formats are \"rtf\" and \"plain\".");
        }
      }
      return result;
    }

    private bool _runningAsLanraNo = false;
    public bool runningAsLanraNo {
      get {
        return _runningAsLanraNo;
      }
      set {
        _runningAsLanraNo = value;
      }
    }
    /// <summary>
    /// Registers the display name. A name starting with "DT" sets runningAsLanraNo; names shorter
    /// than two characters throw. For one specific app name from the path, it replaces the thread's
    /// culture with a copy whose date and time patterns come from resources, with "/" as the date
    /// separator. That affects all later formatting on this thread, including tab captions and
    /// inserted stamps.
    /// </summary>
    public void setApplicationDisplayName(string appPath, string appName) {
      AppNameManager.setApplicationDisplayName(appPath, appName);
      if ("DT" == appName.Substring(0, 2)) {
        runningAsLanraNo = true;
        // Notes go into FileCabinetCS directly via a COM API.
        // Instead of telling FileCabinetCS about our format preferences, we'll just set it ourselves the way we want.
        if ("FileCabinet CS" == AppNameManager.AppNameFromPath(appPath)) {
          // The current culture may be read-only, so it is cloned to get a writable
          // DateTimeFormat.
          CultureInfo culture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
          culture.DateTimeFormat.ShortDatePattern = global::ClientNoteManagement.Properties.Resources.clientnotecontrol_drtax_short_date_pattern;
          culture.DateTimeFormat.LongDatePattern = global::ClientNoteManagement.Properties.Resources.clientnotecontrol_drtax_long_date_pattern;
          culture.DateTimeFormat.ShortTimePattern = global::ClientNoteManagement.Properties.Resources.clientnotecontrol_drtax_short_time_pattern;
          culture.DateTimeFormat.LongTimePattern = global::ClientNoteManagement.Properties.Resources.clientnotecontrol_drtax_long_time_pattern;
          culture.DateTimeFormat.DateSeparator = "/";
          Thread.CurrentThread.CurrentCulture = culture;
        }
      }
    }
    public void setPreferredUILanguage(string languageName)
    {
      this.Language = languageName;
    }

    #endregion

    // Translation code from http://www.codeproject.com/script/Articles/ArticleVersion.aspx?aid=629987&av=719450
    // Ported to C#
    public CultureInfo UICulture {
      // The explicit language wins; otherwise the thread's UI culture is used.
      get {
        return _language == null ? Thread.CurrentThread.CurrentUICulture :_language;
      }
    }

    /// <summary>
    /// Builds a CultureInfo from the name, so unknown names throw, and retranslates only when the
    /// name differs.
    /// </summary>
    public string Language {
      get { return UICulture.Name; }
      set {
        if (_language == null || _language.Name != value) {
          _language = new CultureInfo(value);
          PerformTranslation();
        }
      }
    }
    /// <summary>
    /// ShouldSerialize and Reset follow the designer naming convention for the Language property.
    /// </summary>
    public bool ShouldSerializeLanguage()
    {
      return _language != null;
    }
    /// <summary>
    /// Clears the override and retranslates only if the effective culture name actually changed.
    /// </summary>
    public void ResetLanguage()
    {
      string save = Language;
      _language = null;
      if (save != Language)
        PerformTranslation();
    }

    /// <summary>
    /// Applies resources to every nested control, keyed by each control's Name.
    /// </summary>
    private void recursePerformTranslation(ComponentResourceManager resources, CultureInfo uiCulture, Control parentControl)
    {
          foreach (Control childControl in parentControl.Controls) {
            resources.ApplyResources(childControl, childControl.Name, uiCulture);
            recursePerformTranslation(resources, uiCulture, childControl);
          }
    }

    /// <summary>
    /// Setting Resources.Culture makes later resource strings, such as prompts and insert formats,
    /// use this culture too. Tool strip items are not Controls, so both strips are walked
    /// separately. "$this" is the key for the control itself.
    /// </summary>
    private void PerformTranslation()
    {
      CultureInfo uiCulture = this.UICulture;
      global::ClientNoteManagement.Properties.Resources.Culture = uiCulture;
      ComponentResourceManager resources = new ComponentResourceManager(typeof(ClientNoteControl));
      foreach (Control c in this.Controls) {
        resources.ApplyResources(c, c.Name, uiCulture);
        recursePerformTranslation(resources, uiCulture, c);
      }
      foreach (ToolStripItem tsi in _tsRichText.Items) {
        resources.ApplyResources(tsi, tsi.Name, uiCulture);
      }
      foreach (ToolStripItem tsi in _cmsRichText.Items) {
        resources.ApplyResources(tsi, tsi.Name, uiCulture);
      }
      resources.ApplyResources(this, "$this", uiCulture);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// base.Dispose raises Disposed, which runs the COM release handler hooked up in the
    /// constructor.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        ToolStripSeparator _tss3;
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientNoteControl));
        this._tsRichText = new System.Windows.Forms.ToolStrip();
        this._tsbAddNote = new System.Windows.Forms.ToolStripButton();
        this._tsbDeleteNote = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
        this._tsbPrint = new System.Windows.Forms.ToolStripButton();
        this._tsbEditProperties = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this._tsbCut = new System.Windows.Forms.ToolStripButton();
        this._tsbCopy = new System.Windows.Forms.ToolStripButton();
        this._tsbPaste = new System.Windows.Forms.ToolStripButton();
        this._tsbUndo = new System.Windows.Forms.ToolStripButton();
        this._tsbFont = new System.Windows.Forms.ToolStripButton();
        this._tscFontName = new System.Windows.Forms.ToolStripComboBox();
        this._tscFontSize = new System.Windows.Forms.ToolStripComboBox();
        this._tsbBold = new System.Windows.Forms.ToolStripButton();
        this._tsbItalic = new System.Windows.Forms.ToolStripButton();
        this._tsbUnderline = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this._tsbLeftJustify = new System.Windows.Forms.ToolStripButton();
        this._tsbCenterJustify = new System.Windows.Forms.ToolStripButton();
        this._tsbParagraph = new System.Windows.Forms.ToolStripButton();
        this._tsbTabStops = new System.Windows.Forms.ToolStripButton();
        this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
        this._ilAppImages = new System.Windows.Forms.ImageList(this.components);
        this._tbcNotes = new System.Windows.Forms.TabControl();
        this._cmsRichText = new System.Windows.Forms.ContextMenuStrip(this.components);
        this._tsmiCut = new System.Windows.Forms.ToolStripMenuItem();
        this._tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
        this._tsmiPaste = new System.Windows.Forms.ToolStripMenuItem();
        this._tsmiUndo = new System.Windows.Forms.ToolStripMenuItem();
        this._tsmiSelectAll = new System.Windows.Forms.ToolStripMenuItem();
        _tss3 = new System.Windows.Forms.ToolStripSeparator();
        ToolStripSeparator _tss4 = new System.Windows.Forms.ToolStripSeparator();
        ToolStripSeparator _tss5 = new System.Windows.Forms.ToolStripSeparator();
        this._tsRichText.SuspendLayout();
        this._cmsRichText.SuspendLayout();
        this.SuspendLayout();
        //
        // _tss3
        //
        resources.ApplyResources(_tss3, "_tss3");
        _tss3.Name = "_tss3";
        //
        // _tss4
        //
        resources.ApplyResources(_tss4, "_tss4");
        _tss4.Name = "_tss4";
        //
        // _tss5
        //
        resources.ApplyResources(_tss5, "_tss5");
        _tss5.Name = "_tss5";
        //
        // _tsRichText
        //
        resources.ApplyResources(this._tsRichText, "_tsRichText");
        this._tsRichText.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this._tsRichText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbAddNote,
            this._tsbDeleteNote,
            this.toolStripSeparator4,
            this._tsbPrint,
            this._tsbEditProperties,
            this.toolStripSeparator2,
            this._tsbCut,
            this._tsbCopy,
            this._tsbPaste,
            this._tsbUndo,
            _tss3,
            this._tsbFont,
            this._tscFontName,
            this._tscFontSize,
            this._tsbBold,
            this._tsbItalic,
            this._tsbUnderline,
            this.toolStripSeparator1,
            this._tsbLeftJustify,
            this._tsbCenterJustify,
            _tss4,
            this._tsbParagraph,
            this._tsbTabStops,
            this.toolStripSeparator3});
        this._tsRichText.Name = "_tsRichText";
        this._tsRichText.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
        //
        // _tsbAddNote
        //
        resources.ApplyResources(this._tsbAddNote, "_tsbAddNote");
        this._tsbAddNote.Image = global::ClientNoteManagement.Properties.Resources.music;
        this._tsbAddNote.Name = "_tsbAddNote";
        this._tsbAddNote.Click += new System.EventHandler(this._tsbAddNote_Click);
        //
        // _tsbDeleteNote
        //
        resources.ApplyResources(this._tsbDeleteNote, "_tsbDeleteNote");
        this._tsbDeleteNote.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbDeleteNote.Image = global::ClientNoteManagement.Properties.Resources.DeleteHS;
        this._tsbDeleteNote.Name = "_tsbDeleteNote";
        this._tsbDeleteNote.Click += new System.EventHandler(this._tsmiDeleteNote_Click);
        //
        // toolStripSeparator4
        //
        resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
        this.toolStripSeparator4.Name = "toolStripSeparator4";
        //
        // _tsbPrint
        //
        resources.ApplyResources(this._tsbPrint, "_tsbPrint");
        this._tsbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbPrint.Image = global::ClientNoteManagement.Properties.Resources.Print;
        this._tsbPrint.Name = "_tsbPrint";
        this._tsbPrint.Click += new System.EventHandler(this._tsbPrint_Click);
        //
        // _tsbEditProperties
        //
        resources.ApplyResources(this._tsbEditProperties, "_tsbEditProperties");
        this._tsbEditProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbEditProperties.Image = global::ClientNoteManagement.Properties.Resources.PropertiesHS;
        this._tsbEditProperties.Name = "_tsbEditProperties";
        this._tsbEditProperties.Click += new System.EventHandler(this._tsbEditProperties_Click);
        //
        // toolStripSeparator2
        //
        resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        //
        // _tsbCut
        //
        resources.ApplyResources(this._tsbCut, "_tsbCut");
        this._tsbCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbCut.Image = global::ClientNoteManagement.Properties.Resources.CutHS;
        this._tsbCut.Name = "_tsbCut";
        this._tsbCut.Click += new System.EventHandler(this.Cut);
        //
        // _tsbCopy
        //
        resources.ApplyResources(this._tsbCopy, "_tsbCopy");
        this._tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbCopy.Image = global::ClientNoteManagement.Properties.Resources.CopyHS;
        this._tsbCopy.Name = "_tsbCopy";
        this._tsbCopy.Click += new System.EventHandler(this.Copy);
        //
        // _tsbPaste
        //
        resources.ApplyResources(this._tsbPaste, "_tsbPaste");
        this._tsbPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbPaste.Image = global::ClientNoteManagement.Properties.Resources.PasteHS;
        this._tsbPaste.Name = "_tsbPaste";
        this._tsbPaste.Click += new System.EventHandler(this.Paste);
        //
        // _tsbUndo
        //
        resources.ApplyResources(this._tsbUndo, "_tsbUndo");
        this._tsbUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbUndo.Image = global::ClientNoteManagement.Properties.Resources.Undo;
        this._tsbUndo.Name = "_tsbUndo";
        this._tsbUndo.Click += new System.EventHandler(this.Undo);
        //
        // _tsbFont
        //
        resources.ApplyResources(this._tsbFont, "_tsbFont");
        this._tsbFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbFont.Image = global::ClientNoteManagement.Properties.Resources.FontDialogHS;
        this._tsbFont.Name = "_tsbFont";
        this._tsbFont.Click += new System.EventHandler(this.ShowFontDialog);
        //
        // _tscFontName
        //
        resources.ApplyResources(this._tscFontName, "_tscFontName");
        this._tscFontName.Name = "_tscFontName";
        this._tscFontName.SelectedIndexChanged += new System.EventHandler(this.FontCombos_SelectedIndexChanged);
        this._tscFontName.TextChanged += new System.EventHandler(this.ChangeFontName);
        //
        // _tscFontSize
        //
        resources.ApplyResources(this._tscFontSize, "_tscFontSize");
        this._tscFontSize.Items.AddRange(new object[] {
            resources.GetString("_tscFontSize.Items"),
            resources.GetString("_tscFontSize.Items1"),
            resources.GetString("_tscFontSize.Items2"),
            resources.GetString("_tscFontSize.Items3"),
            resources.GetString("_tscFontSize.Items4"),
            resources.GetString("_tscFontSize.Items5"),
            resources.GetString("_tscFontSize.Items6"),
            resources.GetString("_tscFontSize.Items7"),
            resources.GetString("_tscFontSize.Items8"),
            resources.GetString("_tscFontSize.Items9"),
            resources.GetString("_tscFontSize.Items10"),
            resources.GetString("_tscFontSize.Items11"),
            resources.GetString("_tscFontSize.Items12"),
            resources.GetString("_tscFontSize.Items13"),
            resources.GetString("_tscFontSize.Items14"),
            resources.GetString("_tscFontSize.Items15")});
        this._tscFontSize.Name = "_tscFontSize";
        this._tscFontSize.SelectedIndexChanged += new System.EventHandler(this.FontCombos_SelectedIndexChanged);
        this._tscFontSize.TextChanged += new System.EventHandler(this.ChangeFontSize);
        //
        // _tsbBold
        //
        resources.ApplyResources(this._tsbBold, "_tsbBold");
        this._tsbBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbBold.Image = global::ClientNoteManagement.Properties.Resources.boldhs;
        this._tsbBold.Name = "_tsbBold";
        this._tsbBold.Click += new System.EventHandler(this.ToggleBold);
        //
        // _tsbItalic
        //
        resources.ApplyResources(this._tsbItalic, "_tsbItalic");
        this._tsbItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbItalic.Image = global::ClientNoteManagement.Properties.Resources.ItalicHS;
        this._tsbItalic.Name = "_tsbItalic";
        this._tsbItalic.Click += new System.EventHandler(this.ToggleItalic);
        //
        // _tsbUnderline
        //
        resources.ApplyResources(this._tsbUnderline, "_tsbUnderline");
        this._tsbUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbUnderline.Image = global::ClientNoteManagement.Properties.Resources.Underhs;
        this._tsbUnderline.Name = "_tsbUnderline";
        this._tsbUnderline.Click += new System.EventHandler(this.ToggleUnderline);
        //
        // toolStripSeparator1
        //
        resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        //
        // _tsbLeftJustify
        //
        resources.ApplyResources(this._tsbLeftJustify, "_tsbLeftJustify");
        this._tsbLeftJustify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbLeftJustify.Image = global::ClientNoteManagement.Properties.Resources.JustLeftHS;
        this._tsbLeftJustify.Name = "_tsbLeftJustify";
        this._tsbLeftJustify.Click += new System.EventHandler(this.LeftJustify);
        //
        // _tsbCenterJustify
        //
        resources.ApplyResources(this._tsbCenterJustify, "_tsbCenterJustify");
        this._tsbCenterJustify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbCenterJustify.Image = global::ClientNoteManagement.Properties.Resources.JustCenterHS;
        this._tsbCenterJustify.Name = "_tsbCenterJustify";
        this._tsbCenterJustify.Click += new System.EventHandler(this.CenterJustify);
        //
        // _tsbParagraph
        //
        resources.ApplyResources(this._tsbParagraph, "_tsbParagraph");
        this._tsbParagraph.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbParagraph.Image = global::ClientNoteManagement.Properties.Resources.Paragraph;
        this._tsbParagraph.Name = "_tsbParagraph";
        this._tsbParagraph.Click += new System.EventHandler(this.ShowParagraphDialog);
        //
        // _tsbTabStops
        //
        resources.ApplyResources(this._tsbTabStops, "_tsbTabStops");
        this._tsbTabStops.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this._tsbTabStops.Image = global::ClientNoteManagement.Properties.Resources.Tabs;
        this._tsbTabStops.Name = "_tsbTabStops";
        this._tsbTabStops.Click += new System.EventHandler(this.ShowTabStopDialog);
        //
        // toolStripSeparator3
        //
        resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        //
        // _ilAppImages
        //
        this._ilAppImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        resources.ApplyResources(this._ilAppImages, "_ilAppImages");
        this._ilAppImages.TransparentColor = System.Drawing.Color.Transparent;
        //
        // _tbcNotes
        //
        resources.ApplyResources(this._tbcNotes, "_tbcNotes");
        this._tbcNotes.ImageList = this._ilAppImages;
        this._tbcNotes.Name = "_tbcNotes";
        this._tbcNotes.SelectedIndex = 0;
        this._tbcNotes.SelectedIndexChanged += new System.EventHandler(this._tbcNotes_SelectedIndexChanged);
        //
        // _cmsRichText
        //
        resources.ApplyResources(this._cmsRichText, "_cmsRichText");
        this._cmsRichText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmiCut,
            this._tsmiCopy,
            this._tsmiPaste,
            this._tsmiUndo,
            _tss5,
            this._tsmiSelectAll});
        this._cmsRichText.Name = "_cmsRichText";
        this._cmsRichText.Opening += new System.ComponentModel.CancelEventHandler(this._cmsRichText_Opening);
        //
        // _tsmiCut
        //
        resources.ApplyResources(this._tsmiCut, "_tsmiCut");
        this._tsmiCut.Image = global::ClientNoteManagement.Properties.Resources.CutHS;
        this._tsmiCut.Name = "_tsmiCut";
        this._tsmiCut.Click += new System.EventHandler(this.Cut);
        //
        // _tsmiCopy
        //
        resources.ApplyResources(this._tsmiCopy, "_tsmiCopy");
        this._tsmiCopy.Image = global::ClientNoteManagement.Properties.Resources.CopyHS;
        this._tsmiCopy.Name = "_tsmiCopy";
        this._tsmiCopy.Click += new System.EventHandler(this.Copy);
        //
        // _tsmiPaste
        //
        resources.ApplyResources(this._tsmiPaste, "_tsmiPaste");
        this._tsmiPaste.Image = global::ClientNoteManagement.Properties.Resources.PasteHS;
        this._tsmiPaste.Name = "_tsmiPaste";
        this._tsmiPaste.Click += new System.EventHandler(this.Paste);
        //
        // _tsmiUndo
        //
        resources.ApplyResources(this._tsmiUndo, "_tsmiUndo");
        this._tsmiUndo.Image = global::ClientNoteManagement.Properties.Resources.Undo;
        this._tsmiUndo.Name = "_tsmiUndo";
        this._tsmiUndo.Click += new System.EventHandler(this.Undo);
        //
        // _tsmiSelectAll
        //
        resources.ApplyResources(this._tsmiSelectAll, "_tsmiSelectAll");
        this._tsmiSelectAll.Name = "_tsmiSelectAll";
        this._tsmiSelectAll.Click += new System.EventHandler(this.SelectAll);
        //
        // ClientNoteControl
        //
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this._tbcNotes);
        this.Controls.Add(this._tsRichText);
        this.Name = "ClientNoteControl";
        this.Load += new System.EventHandler(this.ClientNoteControl_Load);
        this.Resize += new System.EventHandler(this.ClientNoteControl_Resize);
        this._tsRichText.ResumeLayout(false);
        this._tsRichText.PerformLayout();
        this._cmsRichText.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

      }

      /// <summary>
      /// Owns the image list and the context menu strip, and is disposed with the control.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
    private ToolStrip _tsRichText;
    private ToolStripButton _tsbCut;
    private ToolStripButton _tsbCopy;
    private ToolStripButton _tsbPaste;
    private ToolStripComboBox _tscFontName;
    private ToolStripComboBox _tscFontSize;
    private ToolStripButton _tsbBold;
    private ToolStripButton _tsbItalic;
    private ToolStripButton _tsbUnderline;
    private ToolStripButton _tsbLeftJustify;
    private ToolStripButton _tsbCenterJustify;
    private ToolStripButton _tsbFont;
    private ToolStripButton _tsbParagraph;
    private ToolStripButton _tsbTabStops;
    private ToolStripSeparator toolStripSeparator1;
    /// <summary>
    /// One tab per note. A tab's Name equals its note's AppName, which links tabs and notes
    /// throughout.
    /// </summary>
    private TabControl _tbcNotes;
    /// <summary>
    /// AddClientNote appends one icon per tab, and the tab's ImageIndex points at it.
    /// </summary>
    private ImageList _ilAppImages;
    private ToolStripButton _tsbUndo;
    private ContextMenuStrip _cmsRichText;
    private ToolStripMenuItem _tsmiCut;
    private ToolStripMenuItem _tsmiCopy;
    private ToolStripMenuItem _tsmiPaste;
    private ToolStripMenuItem _tsmiUndo;
    private ToolStripMenuItem _tsmiSelectAll;
    private ToolStripButton _tsbPrint;
    private ToolStripButton _tsbEditProperties;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton _tsbAddNote;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripButton _tsbDeleteNote;
    #endregion
  }
}
