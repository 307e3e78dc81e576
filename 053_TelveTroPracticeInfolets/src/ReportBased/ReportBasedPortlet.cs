/*
 * Shows one report inside a dashboard portlet, picking the report from the custom portlet record
 * whose description matches the portlet's display name. The State string carries that name plus an
 * XML block with the user's report options, the report GUID and the report key, and setting State
 * rebuilds the displayed report from it. RefreshData looks up the GUID and key, shows a warning
 * panel when either is missing, resets the cached layout and options when the report changed, and
 * prompts for options when none are held. It then builds a report request through
 * ReportRequestBuilder, with AddReportRequest as the callback, and queues the preview on the UI
 * thread. A shared context menu offers options, a toolbar toggle and printing.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Images;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.Misc;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.ReportBased
{
    /// <summary>
    /// Represents a portlet that is used to display a report.
    /// </summary>
    [Portlet("<<<Report-Based Portlet>>>", true)]
    public class ReportBasedPortlet : ClientPortletBase
    {
        // constants
        private const string XmlTagReportBasedPortletOptions = "ReportBasedPortletOptions";
        /// <summary>
        /// Element names written by Serialize and matched case-insensitively by Deserialize;
        /// renaming any of them leaves that element unread in states that were already saved.
        /// </summary>
        private const string XmlTagUserReportOptions = "UserReportOptions";
        /// <summary>
        /// This value is also passed as the memberName of the GUID query in
        /// GetReportDefinitionGuid.
        /// </summary>
        private const string XmlTagReportDefinitionGuid = "GetReportDefinitionGuid";
        private const string XmlTagReportDefinitionKey = "ReportDefinitionKey";
        // fields
        private readonly ReportGUIPresenter _reportPresenter = new ReportGUIPresenter();
        /// <summary>
        /// The three menu items are built once in the constructor; their texts are reset by
        /// PerformTranslation, and the toolbar item's text is set again on every popup.
        /// </summary>
        private readonly MenuItem _optionsMenuItem;
        private readonly MenuItem _toolbarVisibleMenuItem;
        private readonly MenuItem _printMenuItem;
        private readonly ICommonDataService _dataService;
        /// <summary>
        /// Set only by SetReport when a definition row is found, and passed to the options dialog.
        /// </summary>
        private string _reportDescription;
        /// <summary>
        /// Cleared by SetReport and re-read from the definition row; GetFilterFieldNameForClientKey
        /// and GetFilterFieldNameForStaffKey pass it to the filter formulas, so both depend on
        /// SetReport having run.
        /// </summary>
        private CustomReportLayout _customLayout;
        /// <summary>
        /// Null means the next RefreshData prompts for options, and AddReportRequest falls back to
        /// default options built from the firm period dates.
        /// </summary>
        private UserReportOptions _userOptions;
        /// <summary>
        /// Item1 is the report definition key and Item2 its GUID; both null means no report is set.
        /// </summary>
        private Tuple<int?, Guid?> _displayedReport = new Tuple<int?, Guid?>(null, null);
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public ReportBasedPortlet()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            this._optionsMenuItem = new MenuItem(PortletStrings.ReportBasedPortlet_Options, this._optionsMenuItem_Clicked);
            this._toolbarVisibleMenuItem = new MenuItem(PortletStrings.ReportBasedPortlet_Toggle_Toolbar, this._toolbarVisibleMenuItem_Clicked);
            this._printMenuItem = new MenuItem(PortletStrings.ReportBasedPortlet_Print, this._printMenuItem_Clicked);
            // The data service is captured once here and used by every query and by
            // UserReportOptions.Deserialize.
            this._dataService = ServiceManager.CurrentDataService;
        }
        /// <summary>
        /// Joins custom portlet to report-based portlet to report definition, keeps the row whose
        /// description equals the display name, and projects the GUID; returns null when no row
        /// matches or the value is not a Guid.
        /// </summary>
        private Guid? GetReportDefinitionGuid()
        {
            object scalar = this._dataService.QueryScalar(
                Entities.CustomPortlet.DropAllBut(Fields.Description, Fields.CustomPortletKey)
                    .Join(Entities.ReportBasedPortlet.DropAllBut(Fields.CustomPortletKey, Fields.ReportDefinitionKey),
                          Fields.CustomPortletKey)
                    .Join(Entities.ReportDefinition.DropAllBut(Fields.ReportDefinitionKey, Fields.ReportDefinitionGuid),
                          Fields.ReportDefinitionKey)
                    .Restrict(Fields.Description == this.CustomPortletDisplayName)
                    .DropAllBut(Fields.ReportDefinitionGuid), memberName: XmlTagReportDefinitionGuid);
            if (scalar == null || !(scalar is Guid))
                return null;
            return (Guid)scalar;
        }
        /// <summary>
        /// Same join as GetReportDefinitionGuid but projects the integer key; any non-int result,
        /// including null, gives null.
        /// </summary>
        private int? GetReportDefinitionKey()
        {
            object scalar = this._dataService.QueryScalar(
                Entities.CustomPortlet.DropAllBut(Fields.Description, Fields.CustomPortletKey)
                    .Join(Entities.ReportBasedPortlet.DropAllBut(Fields.CustomPortletKey, Fields.ReportDefinitionKey),
                          Fields.CustomPortletKey)
                    .Join(Entities.ReportDefinition.DropAllBut(Fields.ReportDefinitionKey, Fields.ReportDefinitionGuid),
                          Fields.ReportDefinitionKey)
                    .Restrict(Fields.Description == this.CustomPortletDisplayName)
                    .DropAllBut(Fields.ReportDefinitionKey), memberName: "GetReportDefinitionKey");
            if (scalar is int)
                return (int)scalar;
            return null;
        }
        /// <summary>
        /// Reads the FilterByDashboardContext flag for the row matching both the display name and
        /// the displayed key. Returns false when no key is displayed, no row matches, or the value
        /// is not a bool.
        /// </summary>
        private bool FilterByDashboardContext()
        {
            if (this._displayedReport.Item1.HasValue)
            {
                object result = this._dataService.QueryScalar(
                    Entities.ReportBasedPortlet.Join(Entities.CustomPortlet, Fields.CustomPortletKey)
                        .Restrict(Fields.Description == this.CustomPortletDisplayName)
                        .Restrict(Fields.ReportDefinitionKey == this._displayedReport.Item1.Value)
                        .DropAllBut(Fields.FilterByDashboardContext));
                if (result is bool)
                    return (bool)result;
            }

            return false;
        }
        protected override void OnInitialized()
        {
            base.OnInitialized();

            // The "-" item is a separator between this portlet's three items and the dashboard
            // items merged in next.
            ContextMenu menu = new ContextMenu(new MenuItem[] { this._optionsMenuItem, this._toolbarVisibleMenuItem, this._printMenuItem, new MenuItem("-") });
            menu.Popup += this.contextMenu_Popup;
            menu.MergeMenu(this.DashboardContextMenu);

            // The viewer is set to a compact single-page view; the toolbar starts hidden and is
            // shown only through the toggle item.
            this._reportViewer.ReportViewer.AllowSplitter = false;
            this._reportViewer.ReportViewer.RulerVisible = false;
            this._reportViewer.ReportViewer.MultiplePageMode = false;
            this._reportViewer.Toolbar.Visible = false;

            // The same menu is attached to the portlet and to each viewer part, so a right-click
            // anywhere in the portlet opens it.
            this.ContextMenu = menu;
            this._reportViewer.ContextMenu = menu;
            this._reportViewer.ReportViewer.ContextMenu = menu;
            this._reportViewer.Toolbar.ContextMenu = menu;
            this._reportViewer.TableOfContents.ContextMenu = menu;

            // Gives the warning label its image, vertically centred with the text set in
            // PerformTranslation.
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            appearance.Image = Loader.LoadImage("Warning");
            appearance.TextVAlign = VAlign.Middle;
            this._warningUltraLabel.Appearance = appearance;
        }
        /// <summary>
        /// Gets or sets the display name of the <see cref="CustomPortlet"/> that was used to create this portlet.
        /// </summary>
        private string CustomPortletDisplayName
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the state information for this portlet.
        /// </summary>
        public override string State
        {
            get
            {
                // Produces "name|xml"; the setter takes the text before the first '|' as the name
                // and the second part as the XML.
                return StringFormatter.Format("{0}|{1}", this.CustomPortletDisplayName, this.Serialize());
            }

            set
            {
                // A null or empty value leaves the name and report unchanged, yet StateInitialized
                // is still set below.
                if (!String.IsNullOrEmpty(value))
                {
                    string[] stateParts = value.Split('|');

                    if (stateParts.Length > 0)
                        this.CustomPortletDisplayName = stateParts[0];

                    // An empty XML part skips Deserialize, so the current report and options stay
                    // as they are.
                    if (stateParts.Length > 1 && !string.IsNullOrEmpty(stateParts[1]))
                        this.Deserialize(stateParts[1]);
                }

                this.StateInitialized = true;
            }
        }
        /// <summary>
        /// Serializes the state of the portlet.
        /// </summary>
        /// <returns></returns>
        [NotNull]
        private string Serialize()
        {
            // Writes a root element holding three child elements; each null value becomes empty
            // text, which Deserialize turns into a cleared report.
            StringBuilder builder = new StringBuilder();

            using (XmlWriter writer = XmlWriter.Create(builder))
            {
                if (writer != null)
                {
                    writer.WriteStartElement(ReportBasedPortlet.XmlTagReportBasedPortletOptions);

                    writer.WriteStartElement(ReportBasedPortlet.XmlTagUserReportOptions);
                    // The serialized options string is written as escaped text, so it round-trips
                    // as a text node that Deserialize reads back.
                    writer.WriteString(this._userOptions == null ? string.Empty : UserReportOptions.Serialize(this._userOptions));
                    writer.WriteEndElement();

                    writer.WriteStartElement(ReportBasedPortlet.XmlTagReportDefinitionGuid);
                    // Format "D" gives the hyphenated 36-character form that the Guid(string)
                    // constructor in Deserialize accepts.
                    writer.WriteString(this._displayedReport.Item2.HasValue ? this._displayedReport.Item2.Value.ToString("D", CultureInfo.InvariantCulture) : string.Empty);
                    writer.WriteEndElement();

                    writer.WriteStartElement(ReportBasedPortlet.XmlTagReportDefinitionKey);
                    // Invariant culture keeps the key free of group separators, matching the
                    // invariant parse in Deserialize.
                    writer.WriteString(this._displayedReport.Item1.HasValue ? this._displayedReport.Item1.Value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }

            return builder.ToString();
        }
        /// <summary>
        /// Deserializes the state of the portlet.
        /// </summary>
        /// <param name="state"></param>
        private void Deserialize([CanBeNull] string state)
        {
            // Ideally, persistence of configuration and UserReportOptions would be done using the CustomPortletDisplayName.
            string elementName = string.Empty;
            // Parsed values are gathered here and applied together at the end, so the order of the
            // elements in the XML does not matter.
            UserReportOptions userOptions = null;
            int? reportDefinitionKey = null;
            Guid? reportDefinitionGuid = null;
            if (!string.IsNullOrEmpty(state))
            {
                // The reader remembers the last element name and assigns each text node to it;
                // empty elements yield no text node, so their value stays null, and unknown
                // elements are ignored.
                XmlReader reader = XmlReader.Create(new StringReader(state));

                while (reader.Read())
                {
                    // see what we're dealing with
                    if (reader.NodeType == XmlNodeType.Element)
                        elementName = reader.Name;

                    // now what's inside
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (string.Equals(ReportBasedPortlet.XmlTagUserReportOptions, elementName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Options deserialization gets the data service along with the text.
                            userOptions = UserReportOptions.Deserialize(reader.Value, this._dataService);
                        }
                        else if (string.Equals(ReportBasedPortlet.XmlTagReportDefinitionGuid, elementName, StringComparison.OrdinalIgnoreCase))
                        {
                            // A malformed GUID is swallowed and leaves the GUID null, which makes
                            // the final step clear the report.
                            try
                            {
                                reportDefinitionGuid = new Guid(reader.Value);
                            }
                            catch (FormatException)
                            {
                                // the guid is corrupt; no problem
                            }
                            catch (OverflowException)
                            {
                                // okay really, the guid has to be corrupt unless our code broke
                            }
                        }
                        else if (string.Equals(ReportBasedPortlet.XmlTagReportDefinitionKey, elementName, StringComparison.OrdinalIgnoreCase))
                        {
                            int elementKey;

                            // A key that fails to parse leaves reportDefinitionKey null with the
                            // same clearing effect.
                            if (Int32.TryParse(reader.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out elementKey))
                                reportDefinitionKey = elementKey;
                        }
                    }
                }
            }

            // All three values must be present; for example, a state whose UserReportOptions
            // element is empty resets the key, GUID and options, so the next RefreshData prompts
            // again.
            if (reportDefinitionKey != null && reportDefinitionGuid != null && userOptions != null)
                this.SetReport(reportDefinitionKey, reportDefinitionGuid, userOptions);
            else
                this.SetReport(null, null, null);
        }
        /// <summary>
        /// Maps the four dashboard context names to one and the same view privilege; a new table is
        /// built on every read.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                Hashtable hashtable = new Hashtable();

                hashtable["Home"] = Privileges.CSP_View_HomeDash_CustPort_ReportView;
                hashtable["Firm"] = Privileges.CSP_View_HomeDash_CustPort_ReportView;
                hashtable["Staff"] = Privileges.CSP_View_HomeDash_CustPort_ReportView;
                hashtable["Client"] = Privileges.CSP_View_HomeDash_CustPort_ReportView;

                return hashtable;
            }
        }

        /// <summary>
        /// Reports whether to make this portlet available to the dashboard or not.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Translates, titles the pane with the display name, then checks that the custom portlet
        /// still resolves to a report before building and previewing the request.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();
            this.PerformTranslation();

            this.Pane.Text = this.CustomPortletDisplayName;

            // Two separate queries run with the same join and filter, one for each column.
            Guid? reportDefinitionGuid = this.GetReportDefinitionGuid();
            int? reportDefinitionKey = this.GetReportDefinitionKey();
            // When either value is missing, the warning panel is shown over the viewer and the
            // method returns without touching the displayed report or options.
            if (reportDefinitionGuid == null || reportDefinitionKey == null)
            {
                this._warningPanel.Visible = true;

                return;
            }

            this._warningPanel.Visible = false;

            // If the custom portlet has changed, we need to make sure that we're not displaying the old one.
            bool reportDefinitionChanged = this._displayedReport.Item2 != reportDefinitionGuid || this._displayedReport.Item1 != reportDefinitionKey;
            // Passing null options forces the prompt below for the new report.
            if (reportDefinitionChanged)
                this.SetReport(reportDefinitionKey, reportDefinitionGuid, null);

            // We want default options based on the dashboard context from which the client was selected.
            // We're just going to prompt again rather than trying to deal with default options from this portlet
            // and then transition from one of its sets of options to another.
            if (this._userOptions == null || this._displayedReport.Item1 == null || this._displayedReport.Item2 == null)
            {
                this.BuildUserOptions();
            }

            // Builds the request for the found GUID, with AddReportRequest as the callback that
            // fills the request table; a null result skips the preview.
            DataSet reportRequestSet = ReportRequestBuilder.BuildReportRequest(
                reportDefinitionGuid.Value,
                this.AddReportRequest);

            if (reportRequestSet != null)
            {
                // BeginInvoke queues the preview and then a repaint on the UI thread to run after
                // this method returns; the last two preview arguments are passed as null.
                this.BeginInvoke(new Action<Control, DataSet, DataSet, EventHandler<ReportUpdateDataExceptionEventArgs>>(this._reportViewer.PreviewReports), this, reportRequestSet, null, null);
                this.BeginInvoke(new Action(this.Refresh));
            }
        }
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            this._reportViewer.PerformTranslation();
            // Resets the fixed texts; the toolbar item's text is replaced again on each popup to
            // match the toolbar's visibility.
            this._warningUltraLabel.Text = PortletStrings.ReportBasedPortlet_CustomPortletNoLongerExists;

            this._optionsMenuItem.Text = PortletStrings.ReportBasedPortlet_Options;
            this._toolbarVisibleMenuItem.Text = PortletStrings.ReportBasedPortlet_Toggle_Toolbar;
            this._printMenuItem.Text = PortletStrings.ReportBasedPortlet_Print;
        }
        private string GetFilterFieldNameForClientKey(bool filterByDashboardContext)
        {
            // A client filter field is returned only when the flag is set and this is a client
            // dashboard; an empty string means no client filter.
            if (filterByDashboardContext && this.IsClientDashboard)
                return ReportOptionFilterFormulas.GetFilterFieldNameForClientKey(this._customLayout, this.IncludeClientFamilyData);
            return string.Empty;
        }
        private string GetFilterFieldNameForStaffKey(bool filterByDashboardContext)
        {
            // Same rule for the staff dashboard; an empty string means no staff filter.
            if (filterByDashboardContext && this.IsStaffDashboard)
                return ReportOptionFilterFormulas.GetFilterFieldNameForStaffKey(this._customLayout);
            return string.Empty;
        }
        /// <summary>
        /// Shows the options dialog and stores its result; returns true only when the dialog
        /// returned options, and otherwise keeps the earlier options.
        /// </summary>
        private bool BuildUserOptions()
        {
            bool filterByDashboardContext = this.FilterByDashboardContext();

            // The client filter wins over the staff filter. For example, on a client dashboard
            // with the flag set, the hint reads with the glossary's singular client term; with
            // neither filter it is empty.
            String uiFilterByText =
                this.GetFilterFieldNameForClientKey(filterByDashboardContext).Length > 0
                    ? StringFormatter.Format(
                        PortletStrings.ReportBasedPortlet_Filtered_By_Client,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular)
                    : this.GetFilterFieldNameForStaffKey(filterByDashboardContext).Length > 0
                          ? StringFormatter.Format(
                              PortletStrings.ReportBasedPortlet_Filtered_By_Staff,
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)
                          : string.Empty;

            // The dialog caption holds the portlet's display name.
            string customPortletName = StringFormatter.Format(
                PortletStrings.ReportBasedPortlet_Portlet_Options,
                this.CustomPortletDisplayName);

            UserReportOptions userOptions = PreviewSelectStandardForm.ShowDialogAndBuildUserOptions(
                this._reportDescription,
                this._customLayout,
                this._userOptions,
                this._reportPresenter,
                this._displayedReport.Item1,
                customPortletName,
                uiFilterByText,
                false,
                this);

            if (userOptions != null)
            {
                this._userOptions = userOptions;
                return true;
            }

            return false;
        }
        private void AddReportRequest(DataRow reportDefinitionRow, DataTable reportRequestTable)
        {
            // The layout is read afresh from the row for the request, while the filter field names
            // below come from the cached _customLayout.
            CustomReportLayout customLayout = CustomReportLayout.Deserialize(reportDefinitionRow);

            ReportSourceData sourceData = new ReportSourceData();
            UserReportOptions userOptions = this._userOptions ?? ReportRequestBuilder.CreateUserReportOptions(customLayout, FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate);

            bool filterByDashboardContext = this.FilterByDashboardContext();

            // Apply the client's key as a filter if applicable
            string clientKeyFilterField = this.GetFilterFieldNameForClientKey(filterByDashboardContext);
            // When a client filter field exists, the staff filter is never used, even if no client
            // is selected; in that case no key filter is added at all.
            if (clientKeyFilterField.Length > 0)
            {
                // only add if a client is selected
                if (this.IsClientSelected)
                    sourceData.AddFilterForKey(clientKeyFilterField, this.ClientKey);
            }
            else
            {
                string staffKeyFilterField = this.GetFilterFieldNameForStaffKey(filterByDashboardContext);

                if (staffKeyFilterField.Length > 0)
                    sourceData.AddFilterForKey(staffKeyFilterField, ServiceManager.CurrentAuthorization.StaffKey);
            }

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequestTable, reportDefinitionRow, sourceData, userOptions, customLayout);
        }
        private void SetReport(int? reportKey, Guid? reportGuid, UserReportOptions userOptions)
        {
            // Replaces the key and GUID pair as a whole; both null marks "no report".
            this._displayedReport = new Tuple<int?, Guid?>(reportKey, reportGuid);
            // reset our cached layout
            this._customLayout = null;
            // set the options to what the portlet situation calls for; don't use the field to allow resetting the options to nothing
            this._userOptions = userOptions;

            // The lookup runs only when both parts are present; when no row is found,
            // _customLayout stays null and _reportDescription keeps its earlier value.
            if (reportKey != null && reportGuid != null)
            {
                DataRow row = ReportGUIPresenter.GetReportDefinitionRowByGuid(reportGuid.Value, this._dataService);

                if (row != null)
                {
                    this._reportDescription = ReportUtility.GetTranslatedDescription(row);
                    this._customLayout = CustomReportLayout.Deserialize(row);
                }
            }
        }
        private void contextMenu_Popup(object sender, EventArgs e)
        {
            // Text and enabled state are recomputed each time the menu opens, so they match the
            // viewer at that moment.
            this._toolbarVisibleMenuItem.Text = this._reportViewer.Toolbar.Visible ? PortletStrings.ReportBasedPortlet_Hide_Toolbar : PortletStrings.ReportBasedPortlet_Show_Toolbar;
            this._printMenuItem.Enabled = this._reportViewer.AllowPrintingForCurrentReport();
        }
        private void _optionsMenuItem_Clicked(object sender, EventArgs e)
        {
            // Refreshes only when the dialog returned options, so cancelling leaves the current
            // preview in place.
            if (this.BuildUserOptions())
            {
                this.RefreshData();
            }
        }
        private void _toolbarVisibleMenuItem_Clicked(object sender, EventArgs e)
        {
            this._reportViewer.Toolbar.Visible = !this._reportViewer.Toolbar.Visible;
            // The repaint is queued so that it runs after the toolbar's visibility change has been
            // applied.
            this.BeginInvoke(new Action(this.Refresh));
        }
        private void _printMenuItem_Clicked(object sender, EventArgs e)
        {
            this._reportViewer.PrintCurrentReport();
        }
        private void _warningPanel_Resize(object sender, EventArgs e)
        {
            // Centers the label with integer division; for a 354 by 324 panel and a 182 by 23
            // label, the location is (86, 150).
            this._warningUltraLabel.Location = new System.Drawing.Point((this._warningPanel.Width - this._warningUltraLabel.Width) / 2, (this._warningPanel.Height - this._warningUltraLabel.Height) / 2);
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base class
            // clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Designer Generated
        private MultiReportViewer _reportViewer;
        /// <summary>
        /// Fills the control like the viewer but sits at the front of the z-order, so while it is
        /// visible it covers the viewer completely.
        /// </summary>
        private Panel _warningPanel;
        private UltraLabel _warningUltraLabel;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._reportViewer = new MultiReportViewer();
            this._warningPanel = new System.Windows.Forms.Panel();
            this._warningUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // _reportViewer
            // 
            this._reportViewer.BackColor = System.Drawing.SystemColors.Window;
            this._reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportViewer.Location = new System.Drawing.Point(0, 0);
            this._reportViewer.Name = "_reportViewer";
            this._reportViewer.Size = new System.Drawing.Size(654, 685);
            this._reportViewer.TabIndex = 0;
            // 
            // _warningPanel
            // 
            this._warningPanel.Controls.Add(this._warningUltraLabel);
            this._warningPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._warningPanel.Location = new System.Drawing.Point(0, 0);
            this._warningPanel.Name = "_warningPanel";
            this._warningPanel.Size = new System.Drawing.Size(354, 324);
            this._warningPanel.TabIndex = 2;
            this._warningPanel.Visible = false;
            this._warningPanel.Resize += new System.EventHandler(this._warningPanel_Resize);
            // 
            // _warningUltraLabel
            // 
            this._warningUltraLabel.Location = new System.Drawing.Point(89, 147);
            this._warningUltraLabel.Name = "_warningUltraLabel";
            this._warningUltraLabel.Size = new System.Drawing.Size(182, 23);
            this._warningUltraLabel.TabIndex = 4;
            // 
            // ReportBasedPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._warningPanel);
            this.Controls.Add(this._reportViewer);
            this.Name = "ReportBasedPortlet";
            this.Size = new System.Drawing.Size(654, 685);
            this.Controls.SetChildIndex(this._reportViewer, 0);
            this.Controls.SetChildIndex(this._warningPanel, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
