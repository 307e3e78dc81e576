/*
 * A dashboard portlet that shows staff solution links in groups on an explorer bar. It loads
 * groups and their solutions, merges a saved state string into them, and can write the groups back
 * out as XML. RefreshData applies the saved state in _state only on its first run, guarded by
 * _stateProcessed; later runs refresh only the groups. Deserialize chooses between XML parsing and
 * a legacy list separated by '|'. Both paths then push their results to the data layer through
 * Data, and failures are logged rather than thrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinExplorerBar;

namespace TelveTro.Practice.Infolets.SolutionsPortlet {
  [Portlet]
  public class StaffLinksInfolet : SolutionsPortletBaseEx {
    public static string PortletName {
      get { return Strings.StaffLinksInfolet_PortletName; }
    }

    /// <summary>
    /// Builds a new table on each call that maps the "Staff" context key to the privilege needed to
    /// view the portlet.
    /// </summary>
    public static Hashtable ContextPrivileges {
      get {
        Hashtable privileges = new Hashtable();
        privileges["Staff"] = Privileges.CSP_View_StaffDash_Solutions;
        return privileges;
      }
    }

    #region Overrides of SolutionsPortletBaseEx

    protected override string XmlElementName {
      get { return "StaffSolutionsPortletData"; }
    }

    /// <summary>
    /// Writes Groups &gt; Group &gt; Solution elements. Sort is the current index written in
    /// invariant culture, so the third group gets Sort="2". An item's Tag must be a string or null,
    /// or the cast throws.
    /// </summary>
    protected override void SerializeGroups(XmlTextWriter writer) {
      writer.WriteStartElement("Groups");
      foreach (UltraExplorerBarGroup group in Bar.Groups) {
        writer.WriteStartElement("Group");
        writer.WriteAttributeString(
          "Sort", group.Index.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("Description", group.Text);

        foreach (UltraExplorerBarItem item in group.Items) {
          writer.WriteStartElement("Solution");
          writer.WriteAttributeString(
            "Sort", item.Index.ToString(CultureInfo.InvariantCulture));
          writer.WriteAttributeString("Description", item.Text);
          writer.WriteAttributeString("Target", (string) item.Tag);
          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    protected override void DeserializeXml(string text) {
      using(XmlTextReader xml = new XmlTextReader(new StringReader(text))) {
        // A null resolver stops the reader from fetching external resources named in the text.
        xml.XmlResolver = null;
        UltraExplorerBarGroup latestGroup = null;
        while(xml.Read()) {
          // Name checks ignore case and apply only to start elements, so end tags with the same
          // names are skipped.
          if(xml.Name.Equals("Options", StringComparison.OrdinalIgnoreCase)
             && xml.NodeType == XmlNodeType.Element) {
            Bar.GroupSettings.ItemSort =
              SolutionsPortletBaseEx.ReadItemSortType(
                xml.GetAttribute("GroupSettingsItemSort"));
            Bar.ViewStyle =
              SolutionsPortletBaseEx.ReadViewStyle(
                xml.GetAttribute("ViewStyle"));
            Bar.GroupSettings.Style =
              SolutionsPortletBaseEx.ReadGroupStyle(
                xml.GetAttribute("GroupSettingsStyle"));
          }
          else if(xml.Name.Equals("Group", StringComparison.OrdinalIgnoreCase)
                  && xml.NodeType == XmlNodeType.Element) {
            String description = xml.GetAttribute("Description");
            // Groups match by description ignoring case, so "Tools" merges into an existing
            // "tools". A new group takes its key from Data.AllocateGroupKey.
            UltraExplorerBarGroup group = GetGroup(description);
            if(group == null ) {
              group = Bar.Groups.Add(Data.AllocateGroupKey().ToString(
                CultureInfo.InvariantCulture), description);
            }

            // Solution elements that follow are attached to this group until the next Group
            // element.
            latestGroup = group;
          }
          else if(xml.Name.Equals("Solution", StringComparison.OrdinalIgnoreCase)
                  && xml.NodeType == XmlNodeType.Element 
                  && latestGroup != null) {
            String description = xml.GetAttribute("Description");
            String target = xml.GetAttribute("Target");
            // An existing item with the same text is left as it is, including its target, so a
            // repeated solution is not duplicated.
            if(GetItem(latestGroup, description) == null) {
              AddNewItemToGroup(latestGroup, description, target);
            }
          }
        }
      }

      // Every group on the bar is pushed, not only the groups just parsed. A failure is logged at
      // Info level and the loop goes on; message is not used.
      foreach (UltraExplorerBarGroup group in Bar.Groups) {
        String message;
        if (!Data.UpdateGroup(group, out message)) {
          Logger.Info(
            "Could not apply information found in the Staff Solutions Portlet state to the database.");
        }

        if (!Data.UpdateSolutions(group, out message)) {
          Logger.Info(
            "Could not apply information found in the Staff Solutions Portlet state to the database.");
        }
      }
    }

    protected override void Deserialize(string text) {
      if(IsXmlFormat(text)) {
        DeserializeXml(text);
      }
      else {
        DeserializeOriginalFormat(text);
      }
    }

    public override void RefreshData() {
      //If we are loading groups for the first time.
      if (!_stateProcessed) {
        //Load all of the groups without solutions
        RefreshGroups(false);

        //For each group, load all of the solutions for that group.
        foreach (UltraExplorerBarGroup group in Bar.Groups) {
          // Solutions are loaded before Deserialize so that GetItem can see them and skip the ones
          // already present.
          RefreshSolutions(group);
        }

        //Apply the saved state to the current groups
        Deserialize(_state);
        _stateProcessed = true;
      } else {
        //Refresh all of the groups, but not the solutions, because
        //they might have been modified to intentionally be empty
        RefreshGroups(true);
      }
    }

    #endregion

    /// <summary>
    /// Legacy state is a single group of entries separated by '|'. For example,
    /// "C:\a\x.sln|C:\b\y.sln" adds items "x.sln" and "y.sln", each keeping its full path as the
    /// target.
    /// </summary>
    private void DeserializeOriginalFormat(string text) {
      if(String.IsNullOrEmpty(text)) {
        return;
      }

      // the solutions are separated by a |
      String[] fileList = text.Split('|');
      if(fileList.Length == 0) {
        return;
      }

      // only 1 group
      UltraExplorerBarGroup group = (Bar.Groups.Count == 0) ? AddNewGroupToBar() : Bar.Groups[0];

      String errorString;
      foreach (string file in fileList) {
        // Empty segments, as from "a||b" or a trailing '|', add nothing.
        if(!string.IsNullOrEmpty(file)) {
          AddNewItemToGroup(group, Path.GetFileName(file), file);
        }
      }
      if(!Data.UpdateSolutions(group, out errorString)) {
        Logger.Warning("Some solutions could not be loaded.");
      }
    }

    /// <summary>
    /// Returns the first group whose text matches ignoring case, or null. description must not be
    /// null, since Equals is called on it.
    /// </summary>
    private UltraExplorerBarGroup GetGroup(String description) {
      foreach (UltraExplorerBarGroup group in Bar.Groups) {
        if(description.Equals(group.Text, StringComparison.OrdinalIgnoreCase)) {
          return group;
        }
      }

      return null;
    }

    /// <summary>
    /// Compares itemTarget with each item's Text, not its Tag, ignoring case, and returns the first
    /// match or null.
    /// </summary>
    private static UltraExplorerBarItem GetItem(
      UltraExplorerBarGroup group, string itemTarget) {      
      foreach (UltraExplorerBarItem item in group.Items) {
        if(itemTarget.Equals(item.Text, StringComparison.OrdinalIgnoreCase)) {
          return item;
        }
      }

      return null;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing && components != null ) {
        components.Dispose();
      }

      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
