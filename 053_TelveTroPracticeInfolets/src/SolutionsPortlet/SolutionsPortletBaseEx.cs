using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinExplorerBar;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.SolutionsPortlet
{
  /// <summary>
  /// Base of the links portlets: groups of links (files, folders, web addresses) kept in the
  /// client, staff or firm shortcut tables of the dashboard the portlet is on, shown in an
  /// explorer bar. Clicking a link opens it. The portlet state keeps the display options (and,
  /// for derived portlets, anything <see cref="SerializeGroups"/> writes) under
  /// <see cref="XmlElementName"/>.
  /// </summary>
  public class SolutionsPortletBaseEx : ClientPortletBase
  {
    /// <summary>The most links a group may hold.</summary>
    private const int MaxSolutionsPerGroup = 100;

    private IContainer components;
    private UltraExplorerBar _bar;
    private readonly MenuItem _addGroupMenuItem;
    private readonly MenuItem _deleteGroupMenuItem;
    private readonly MenuItem _addSolutionMenuItem;
    private readonly MenuItem _addFolderMenuItem;
    private readonly MenuItem _sortAscendingMenuItem;
    private readonly MenuItem _sortDescendingMenuItem;
    private readonly MenuItem _expandGroupsMenuItem;
    private readonly MenuItem _collapseGroupsMenuItem;
    private readonly MenuItem _optionsMenuItem;

    /// <summary>The saved state given to the portlet; applied once, on the first refresh.</summary>
    protected string _state;

    /// <summary>Whether <see cref="_state"/> has been applied.</summary>
    protected bool _stateProcessed;

    public SolutionsPortletBaseEx()
    {
      InitializeComponent();
      Data = new SolutionData();
      _bar.ItemClick += Bar_ItemClick;

      _addGroupMenuItem = new MenuItem(string.Empty, (s, e) => AddGroup());
      _deleteGroupMenuItem = new MenuItem(string.Empty, (s, e) => DeleteGroup());
      _addSolutionMenuItem = new MenuItem(string.Empty, (s, e) => AddSolution());
      _addFolderMenuItem = new MenuItem(string.Empty, (s, e) => AddFolder());
      _sortAscendingMenuItem = new MenuItem(string.Empty, (s, e) => SortSolutions(ItemSortType.Ascending));
      _sortDescendingMenuItem = new MenuItem(string.Empty, (s, e) => SortSolutions(ItemSortType.Descending));
      _expandGroupsMenuItem = new MenuItem(string.Empty, (s, e) => ExpandGroups(true));
      _collapseGroupsMenuItem = new MenuItem(string.Empty, (s, e) => ExpandGroups(false));
      _optionsMenuItem = new MenuItem(string.Empty, (s, e) => ShowOptions());
    }

    /// <summary>
    /// Name of the element the portlet state is kept under.
    /// </summary>
    protected virtual string XmlElementName
    {
      get { return "SolutionsPortletData"; }
    }

    /// <summary>
    /// The bar showing the groups and their links; a group's key is its shortcut group key, an
    /// item's key its shortcut key and its tag the link target.
    /// </summary>
    protected UltraExplorerBar Bar
    {
      get { return _bar; }
    }

    /// <summary>
    /// Reads and writes the groups and links; configured for the dashboard once the portlet is on it.
    /// </summary>
    internal SolutionData Data { get; set; }

    public override string State
    {
      get
      {
        // A state not yet applied is handed back unchanged.
        if (!_stateProcessed)
          return _state ?? string.Empty;

        var text = new StringWriter(CultureInfo.InvariantCulture);
        using (var writer = new XmlTextWriter(text))
        {
          writer.WriteStartElement(XmlElementName);
          writer.WriteStartElement("Options");
          writer.WriteAttributeString("GroupSettingsItemSort", Bar.GroupSettings.ItemSort.ToString());
          writer.WriteAttributeString("ViewStyle", Bar.ViewStyle.ToString());
          writer.WriteAttributeString("GroupSettingsStyle", Bar.GroupSettings.Style.ToString());
          writer.WriteEndElement();
          SerializeGroups(writer);
          writer.WriteEndElement();
        }
        return text.ToString();
      }
      set
      {
        _state = value;
        _stateProcessed = false;
        base.State = value;
      }
    }

    /// <summary>
    /// Writes the groups into the portlet state; the groups of this base live only in the database.
    /// </summary>
    protected virtual void SerializeGroups(XmlTextWriter writer)
    {
    }

    /// <summary>
    /// Applies the display options of an XML state.
    /// </summary>
    protected virtual void DeserializeXml(string text)
    {
      using (var xml = new XmlTextReader(new StringReader(text)))
      {
        xml.XmlResolver = null;
        while (xml.Read())
        {
          if (xml.NodeType == XmlNodeType.Element && xml.Name.Equals("Options", StringComparison.OrdinalIgnoreCase))
          {
            Bar.GroupSettings.ItemSort = ReadItemSortType(xml.GetAttribute("GroupSettingsItemSort"));
            Bar.ViewStyle = ReadViewStyle(xml.GetAttribute("ViewStyle"));
            Bar.GroupSettings.Style = ReadGroupStyle(xml.GetAttribute("GroupSettingsStyle"));
          }
        }
      }
    }

    /// <summary>
    /// Applies a saved state; only XML states are understood here.
    /// </summary>
    protected virtual void Deserialize(string text)
    {
      if (IsXmlFormat(text))
        DeserializeXml(text);
    }

    /// <summary>
    /// Whether a saved state is XML rather than an older plain format.
    /// </summary>
    protected static bool IsXmlFormat(string text)
    {
      return !string.IsNullOrEmpty(text) && text.TrimStart().StartsWith("<", StringComparison.Ordinal);
    }

    protected static ItemSortType ReadItemSortType(string value)
    {
      return ReadEnum(value, ItemSortType.Default);
    }

    protected static UltraExplorerBarViewStyle ReadViewStyle(string value)
    {
      return ReadEnum(value, UltraExplorerBarViewStyle.Default);
    }

    protected static GroupStyle ReadGroupStyle(string value)
    {
      return ReadEnum(value, GroupStyle.Default);
    }

    /// <summary>
    /// A missing or unknown value reads as the default.
    /// </summary>
    private static T ReadEnum<T>(string value, T defaultValue) where T : struct
    {
      T result;
      return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) ? result : defaultValue;
    }

    /// <summary>
    /// Loads the groups and their links from the database; the saved state is applied on the first
    /// refresh.
    /// </summary>
    public override void RefreshData()
    {
      base.RefreshData();

      RefreshGroups(false);
      foreach (UltraExplorerBarGroup group in Bar.Groups)
        RefreshSolutions(group);

      if (!_stateProcessed)
      {
        Deserialize(_state);
        _stateProcessed = true;
      }
    }

    /// <summary>
    /// Makes the groups on the bar those in the database, in their order. With
    /// <paramref name="keepSolutions"/> the links already in a group stay; otherwise groups are
    /// loaded empty.
    /// </summary>
    protected void RefreshGroups(bool keepSolutions)
    {
      DataTable groups = Data.GetGroups();
      var keys = groups.Rows.Cast<DataRow>()
        .Select(row => Convert.ToString(row[Data.ShortcutGroupEntityShortcutGroupKey], CultureInfo.InvariantCulture))
        .ToList();

      foreach (var stale in Bar.Groups.Cast<UltraExplorerBarGroup>().Where(group => !keys.Contains(group.Key)).ToList())
        Bar.Groups.Remove(stale);

      for (int i = 0; i < groups.Rows.Count; i++)
      {
        var row = groups.Rows[i];
        var description = row[Data.ShortcutGroupEntityDescription] as string ?? string.Empty;
        UltraExplorerBarGroup group;
        if (Bar.Groups.Exists(keys[i]))
        {
          group = Bar.Groups[keys[i]];
          Bar.Groups.Remove(group);
          group.Text = description;
          if (!keepSolutions)
            group.Items.Clear();
        }
        else
        {
          group = new UltraExplorerBarGroup(keys[i]) { Text = description };
        }
        Bar.Groups.Insert(Math.Min(i, Bar.Groups.Count), group);
      }
    }

    /// <summary>
    /// Replaces the links of a group with those in the database.
    /// </summary>
    protected void RefreshSolutions(UltraExplorerBarGroup group)
    {
      DataTable solutions = Data.GetSolutions(int.Parse(group.Key, CultureInfo.InvariantCulture));
      group.Items.Clear();
      foreach (DataRow row in solutions.Rows)
      {
        var item = group.Items.Add(
          Convert.ToString(row[Data.ShortcutEntityShortcutKey], CultureInfo.InvariantCulture),
          row[Data.ShortcutEntityDescription] as string ?? string.Empty);
        item.Tag = row[Data.ShortcutEntityTarget] as string;
        item.ToolTipText = item.Tag as string;
      }
    }

    /// <summary>
    /// Creates a group with a name not yet used on this dashboard, in the database and on the bar.
    /// Returns null when the group could not be created.
    /// </summary>
    protected UltraExplorerBarGroup AddNewGroupToBar()
    {
      var group = Bar.Groups.Add(string.Empty, Data.GetUniqueGroupName());
      string error;
      if (!Data.CreateGroup(group, out error))
      {
        Bar.Groups.Remove(group);
        ShowError(StringFormatter.Format(PortletStrings.SolutionsPortlet_Create_Group_Error, error));
        return null;
      }
      return group;
    }

    /// <summary>
    /// Adds a link to a group on the bar with a new key; the caller saves the group.
    /// </summary>
    protected UltraExplorerBarItem AddNewItemToGroup(UltraExplorerBarGroup group, string description, string target)
    {
      var item = group.Items.Add(Data.AllocateItemKey().ToString(CultureInfo.InvariantCulture), description);
      item.Tag = target;
      item.ToolTipText = target;
      return item;
    }

    /// <summary>
    /// The shortcut tables follow the dashboard the portlet is placed on.
    /// </summary>
    protected override void OnDashboardChanged(EventArgs e)
    {
      base.OnDashboardChanged(e);
      if (Dashboard != null)
        ConfigureData();
    }

    protected override void OnInitialized()
    {
      ContextMenu = new ContextMenu(new[]
      {
        _addSolutionMenuItem, _addFolderMenuItem, new MenuItem("-"),
        _addGroupMenuItem, _deleteGroupMenuItem, new MenuItem("-"),
        _sortAscendingMenuItem, _sortDescendingMenuItem, _expandGroupsMenuItem, _collapseGroupsMenuItem, new MenuItem("-"),
        _optionsMenuItem, new MenuItem("-")
      });
      ContextMenu.MergeMenu(DashboardContextMenu);

      base.OnInitialized();
    }

    public override void PerformTranslation()
    {
      base.PerformTranslation();
      _addGroupMenuItem.Text = PortletStrings.SolutionsPortlet_Add_Group;
      _deleteGroupMenuItem.Text = PortletStrings.SolutionsPortlet_Delete_Group;
      _addSolutionMenuItem.Text = PortletStrings.SolutionsPortlet_Add_Solution;
      _addFolderMenuItem.Text = PortletStrings.SolutionsPortlet_Add_Folder;
      _sortAscendingMenuItem.Text = PortletStrings.SolutionsPortlet_Sort_Solutions_Ascending;
      _sortDescendingMenuItem.Text = PortletStrings.SolutionsPortlet_Sort_Solutions_Descending;
      _expandGroupsMenuItem.Text = PortletStrings.SolutionsPortlet_Expand_Groups;
      _collapseGroupsMenuItem.Text = PortletStrings.SolutionsPortlet_Collapse_Groups;
      _optionsMenuItem.Text = PortletStrings.SolutionsPortlet_Options;
    }

    /// <summary>
    /// Points <see cref="Data"/> at the shortcut tables of the dashboard: the client's links on a
    /// client dashboard, the user's own on a staff dashboard, the firm's otherwise.
    /// </summary>
    private void ConfigureData()
    {
      if (IsClientDashboard)
      {
        ConfigureData(Entities.ClientShortcut, ClientShortcutEntity.Instance, Fields.ClientShortcutKey, ClientShortcutEntity.ClientShortcutKey,
          Entities.ClientShortcutGroup, ClientShortcutGroupEntity.Instance, Fields.ClientShortcutGroupKey, ClientShortcutGroupEntity.ClientShortcutGroupKey,
          Fields.ClientKey, ClientShortcutGroupEntity.ClientKey, () => ClientKey);
      }
      else if (IsStaffDashboard)
      {
        ConfigureData(Entities.StaffShortcut, StaffShortcutEntity.Instance, Fields.StaffShortcutKey, StaffShortcutEntity.StaffShortcutKey,
          Entities.StaffShortcutGroup, StaffShortcutGroupEntity.Instance, Fields.StaffShortcutGroupKey, StaffShortcutGroupEntity.StaffShortcutGroupKey,
          Fields.StaffKey, StaffShortcutGroupEntity.StaffKey, () => ServiceManager.CurrentAuthorization.StaffKey);
      }
      else
      {
        // Firm groups belong to no dashboard owner; the group key stands in for the owner column.
        ConfigureData(Entities.FirmShortcut, FirmShortcutEntity.Instance, Fields.FirmShortcutKey, FirmShortcutEntity.FirmShortcutKey,
          Entities.FirmShortcutGroup, FirmShortcutGroupEntity.Instance, Fields.FirmShortcutGroupKey, FirmShortcutGroupEntity.FirmShortcutGroupKey,
          Fields.FirmShortcutGroupKey, FirmShortcutGroupEntity.FirmShortcutGroupKey, () => 0);
      }
    }

    private void ConfigureData(Expression shortcutTable, IEntity shortcutEntity, FieldReference shortcutKeyField, string shortcutKey,
      Expression groupTable, IEntity groupEntity, FieldReference groupKeyField, string groupKey,
      FieldReference ownerKeyField, string ownerKey, SolutionData.DashboardKeyDelegate dashboardKey)
    {
      Data.ShortcutTable = shortcutTable;
      Data.ShortcutTableShortcutKeyColumn = shortcutKeyField;
      Data.ShortcutTableShortcutGroupKeyColumn = groupKeyField;
      Data.ShortcutEntity = shortcutEntity;
      Data.ShortcutEntityFillSchema = shortcutEntity.FillSchema;
      Data.ShortcutEntityShortcutKey = shortcutKey;
      Data.ShortcutEntityShortcutGroupKey = groupKey;
      Data.ShortcutEntityDescription = "description";
      Data.ShortcutEntityTarget = "target";
      Data.ShortcutEntitySort = "sort";
      Data.ShortcutEntityUpdateDate = "update_date_utc";
      Data.ShortcutEntityUpdateStaffKey = "update__staff_KEY";
      Data.ShortcutGroupTable = groupTable;
      Data.ShortcutGroupTableKeyColumn = groupKeyField;
      Data.ShortcutGroupTableShortcutGroupKeyColumn = groupKeyField;
      Data.ShortcutGroupTableDashboardKeyColumn = ownerKeyField;
      Data.ShortcutGroupEntity = groupEntity;
      Data.ShortcutGroupEntityFillSchema = groupEntity.FillSchema;
      Data.ShortcutGroupEntityShortcutGroupKey = groupKey;
      Data.ShortcutGroupEntityDescription = "description";
      Data.ShortcutGroupEntitySort = "sort";
      Data.ShortcutGroupEntityDashboardKey = ownerKey;
      Data.ShortcutGroupEntityUpdateDate = "update_date_utc";
      Data.ShortcutGroupEntityUpdateStaffKey = "update__staff_KEY";
      Data.DashboardKey = dashboardKey;
    }

    /// <summary>
    /// Opens the clicked link: a file or folder that no longer exists is reported, anything else
    /// (a web address, a program) is handed to the shell.
    /// </summary>
    private void Bar_ItemClick(object sender, ItemEventArgs e)
    {
      var target = e.Item.Tag as string;
      if (string.IsNullOrEmpty(target))
        return;

      try
      {
        if (Path.IsPathRooted(target) && !File.Exists(target) && !Directory.Exists(target))
        {
          ShowError(PortletStrings.SolutionsPortlet_Missing_Solution);
          return;
        }
        Process.Start(target);
      }
      catch (Exception ex) when (ex is Win32Exception || ex is FileNotFoundException || ex is ArgumentException)
      {
        Logger.Warning(ex);
        ShowError(PortletStrings.SolutionsPortlet_Missing_Solution);
      }
    }

    /// <summary>
    /// The group links are added to: the selected group, else the first, else a new one.
    /// </summary>
    private UltraExplorerBarGroup TargetGroup
    {
      get { return Bar.SelectedGroup ?? Bar.Groups.Cast<UltraExplorerBarGroup>().FirstOrDefault() ?? AddNewGroupToBar(); }
    }

    private void AddGroup()
    {
      AddNewGroupToBar();
    }

    private void DeleteGroup()
    {
      var group = Bar.SelectedGroup;
      if (group == null)
        return;

      if (MessageBox.Show(this, StringFormatter.Format(PortletStrings.SolutionsPortlet_Delete_Group_Prompt, group.Text),
            PortletStrings.SolutionsPortlet_Dialog_Box_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        return;

      string error;
      foreach (UltraExplorerBarItem item in group.Items)
      {
        if (!Data.DeleteSolution(int.Parse(item.Key, CultureInfo.InvariantCulture), out error))
        {
          ShowError(StringFormatter.Format(PortletStrings.SolutionsPortlet_Delete_Group_Error, error));
          return;
        }
      }

      if (!Data.DeleteGroup(int.Parse(group.Key, CultureInfo.InvariantCulture), out error))
      {
        ShowError(StringFormatter.Format(PortletStrings.SolutionsPortlet_Delete_Group_Error, error));
        return;
      }
      Bar.Groups.Remove(group);
    }

    private void AddSolution()
    {
      using (var dialog = new OpenFileDialog { Title = PortletStrings.SolutionsPortlet_Select_Solution_to_Add, CheckFileExists = true })
      {
        if (dialog.ShowDialog(this) == DialogResult.OK)
          AddSolution(Path.GetFileName(dialog.FileName), dialog.FileName);
      }
    }

    private void AddFolder()
    {
      using (var dialog = new FolderBrowserDialog())
      {
        if (dialog.ShowDialog(this) == DialogResult.OK)
          AddSolution(Path.GetFileName(dialog.SelectedPath.TrimEnd(Path.DirectorySeparatorChar)), dialog.SelectedPath);
      }
    }

    /// <summary>
    /// Adds a link to the target group and saves the group; a full group takes no more links.
    /// </summary>
    private void AddSolution(string description, string target)
    {
      var group = TargetGroup;
      if (group == null)
        return;

      if (group.Items.Count >= MaxSolutionsPerGroup)
      {
        ShowError(PortletStrings.SolutionsPortlet_100_Solution_Error);
        return;
      }

      var item = AddNewItemToGroup(group, string.IsNullOrEmpty(description) ? target : description, target);
      string error;
      if (!Data.UpdateSolutions(group, out error))
      {
        group.Items.Remove(item);
        ShowError(StringFormatter.Format(PortletStrings.SolutionsPortlet_Update_Solutions_In_Group_Error, error));
      }
    }

    private void SortSolutions(ItemSortType sort)
    {
      Bar.GroupSettings.ItemSort = sort;
    }

    private void ExpandGroups(bool expanded)
    {
      foreach (UltraExplorerBarGroup group in Bar.Groups)
        group.Expanded = expanded;
    }

    private void ShowOptions()
    {
      using (var form = new SolutionsPortletOptionsForm { Bar = Bar, SolutionView = Bar.GroupSettings.Style, PortletTheme = Bar.ViewStyle })
      {
        form.ShowDialog(this);
      }
    }

    private void ShowError(string message)
    {
      MessageBox.Show(this, message, PortletStrings.SolutionsPortlet_Dialog_Box_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this._bar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
      ((System.ComponentModel.ISupportInitialize)(this._bar)).BeginInit();
      this.SuspendLayout();
      // 
      // _bar
      // 
      this._bar.Dock = System.Windows.Forms.DockStyle.Fill;
      this._bar.Location = new System.Drawing.Point(0, 0);
      this._bar.Name = "_bar";
      this._bar.Size = new System.Drawing.Size(300, 250);
      this._bar.TabIndex = 0;
      // 
      // SolutionsPortletBaseEx
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._bar);
      this.Name = "SolutionsPortletBaseEx";
      this.Size = new System.Drawing.Size(300, 250);
      ((System.ComponentModel.ISupportInitialize)(this._bar)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
