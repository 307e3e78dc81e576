/*
 * Shows a client dashboard header made of a title, a client search box with a name label and a
 * family-data checkbox, and three link labels for adding a view, selecting portlets and choosing a
 * layout. The public events pass their handlers straight through to the child controls, so
 * subscribers attach to the checkbox, labels and search box directly. The current client key lives
 * only in the search box, and ClientKey, Serialize and Deserialize all read or write it there.
 * Serialize and Deserialize store the key as an invariant-culture string in a one-column table.
 * The link panel width is recomputed from the labels' preferred sizes on load, on resize and after
 * translation.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.View
{
    /// <summary>
    /// Control to allow the user manipulate portlets of a client. 
    /// </summary>
    [CLSCompliant(false)]
    public class ClientDashboardPanel : System.Windows.Forms.UserControl, ITranslator
	{
        /// <summary>
        /// Serialize and Deserialize both look up the table and column by these names, so changing
        /// one without the other makes Deserialize return false.
        /// </summary>
        private class PanelStrings : SerializationStrings
        {
            public const string TableName = "ClientDashboardPanelElement";
            public const string CurrentClientKey = "CurrentClientKey";
        }

        Panel _titlePanel;
        DashboardHeaderControl _dashboardHeaderControl;

		/// <summary>
		/// This is the only link whose click is handled inside this class; the other two links
		/// expose their Click through the AddViewClick and SelectPortletsClick events.
		/// </summary>
		private UltraLabel _selectLayoutLayout;
		UltraLabel _addPortletUltraLabel;
		protected UltraLabel _addTabUltraLabel;
        ClientSearchTextBox _clientSearchTextBox;

		private System.Windows.Forms.Label _clientNameLabel;
        private System.Windows.Forms.CheckBox _includeClientFamilyDataCheckBox;
        private System.Windows.Forms.FlowLayoutPanel _linkPanel;

        private System.Windows.Forms.Panel _clientInfoPanel;

        /// <summary>
        /// The trailing space separates the category from the message, giving log text such as
        /// "ClientDashboardPanel Could not deserialize ClientDashboardPanel".
        /// </summary>
        private const string LogCategory = "ClientDashboardPanel ";

        /// <summary>
        /// The link panel flows right to left, so _selectLayoutLayout, added first, sits at the far
        /// right, followed by the portlet link and then the add-view link.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this._titlePanel = new System.Windows.Forms.Panel();
            this._dashboardHeaderControl = new TelveTro.Common.Dashboard.DashboardHeaderControl();
            this._clientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._clientNameLabel = new System.Windows.Forms.Label();
            this._includeClientFamilyDataCheckBox = new System.Windows.Forms.CheckBox();
            this._selectLayoutLayout = new Infragistics.Win.Misc.UltraLabel();
            this._addPortletUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this._addTabUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            this._linkPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._clientInfoPanel = new System.Windows.Forms.Panel();
            this._titlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).BeginInit();
            this._linkPanel.SuspendLayout();
            this._clientInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _titlePanel
            // 
            this._titlePanel.Controls.Add(this._dashboardHeaderControl);
            this._titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._titlePanel.Location = new System.Drawing.Point(0, 0);
            this._titlePanel.Name = "_titlePanel";
            this._titlePanel.Size = new System.Drawing.Size(509, 24);
            this._titlePanel.TabIndex = 1;
            // 
            // _dashboardHeaderControl
            // 
            this._dashboardHeaderControl.AutoSize = true;
            this._dashboardHeaderControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._dashboardHeaderControl.Location = new System.Drawing.Point(0, 0);
            this._dashboardHeaderControl.Name = "_dashboardHeaderControl";
            this._dashboardHeaderControl.Size = new System.Drawing.Size(509, 24);
            this._dashboardHeaderControl.TabIndex = 0;
            // 
            // _clientSearchTextBox
            // 
            this._clientSearchTextBox.Location = new System.Drawing.Point(3, 3);
            this._clientSearchTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._clientSearchTextBox.MinimumSize = new System.Drawing.Size(112, 21);
            this._clientSearchTextBox.Name = "_clientSearchTextBox";
            this._clientSearchTextBox.Size = new System.Drawing.Size(112, 21);
            this._clientSearchTextBox.TabIndex = 0;
            // 
            // _clientNameLabel
            // 
            this._clientNameLabel.AutoEllipsis = true;
            this._clientNameLabel.AutoSize = true;
            this._clientNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._clientNameLabel.Location = new System.Drawing.Point(121, 0);
            this._clientNameLabel.Name = "_clientNameLabel";
            this._clientNameLabel.Size = new System.Drawing.Size(0, 24);
            this._clientNameLabel.TabIndex = 0;
            // 
            // _includeClientFamilyDataCheckBox
            // 
            this._includeClientFamilyDataCheckBox.AutoSize = true;
            this._includeClientFamilyDataCheckBox.Location = new System.Drawing.Point(3, 27);
            this._includeClientFamilyDataCheckBox.MinimumSize = new System.Drawing.Size(0, 23);
            this._includeClientFamilyDataCheckBox.Name = "_includeClientFamilyDataCheckBox";
            this._includeClientFamilyDataCheckBox.Size = new System.Drawing.Size(15, 23);
            this._includeClientFamilyDataCheckBox.TabIndex = 0;
            // 
            // _selectLayoutLayout
            // 
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.FontData.UnderlineAsString = "True";
            appearance1.ForeColor = System.Drawing.Color.Blue;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this._selectLayoutLayout.Appearance = appearance1;
            this._selectLayoutLayout.AutoSize = true;
            this._selectLayoutLayout.Cursor = System.Windows.Forms.Cursors.Hand;
            this._selectLayoutLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline);
            appearance2.FontData.UnderlineAsString = "True";
            appearance2.ForeColor = System.Drawing.Color.Blue;
            this._selectLayoutLayout.HotTrackAppearance = appearance2;
            this._selectLayoutLayout.Location = new System.Drawing.Point(429, 0);
            this._selectLayoutLayout.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._selectLayoutLayout.MinimumSize = new System.Drawing.Size(77, 26);
            this._selectLayoutLayout.Name = "_selectLayoutLayout";
            this._selectLayoutLayout.Size = new System.Drawing.Size(77, 26);
            this._selectLayoutLayout.TabIndex = 6;
            this._selectLayoutLayout.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this._selectLayoutLayout.WrapText = false;
            this._selectLayoutLayout.Click += new System.EventHandler(this._selectLayoutLayout_Click);
            this._selectLayoutLayout.MouseEnter += new System.EventHandler(this.linkLabel_MouseEnter);
            this._selectLayoutLayout.MouseLeave += new System.EventHandler(this.linkLabel_MouseLeave);
            // 
            // _addPortletUltraLabel
            // 
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.ForeColor = System.Drawing.Color.Blue;
            appearance3.TextHAlignAsString = "Right";
            appearance3.TextVAlignAsString = "Middle";
            this._addPortletUltraLabel.Appearance = appearance3;
            this._addPortletUltraLabel.AutoSize = true;
            this._addPortletUltraLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline);
            appearance4.FontData.UnderlineAsString = "True";
            appearance4.ForeColor = System.Drawing.Color.Blue;
            this._addPortletUltraLabel.HotTrackAppearance = appearance4;
            this._addPortletUltraLabel.Location = new System.Drawing.Point(346, 0);
            this._addPortletUltraLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._addPortletUltraLabel.MinimumSize = new System.Drawing.Size(77, 26);
            this._addPortletUltraLabel.Name = "_addPortletUltraLabel";
            this._addPortletUltraLabel.Size = new System.Drawing.Size(77, 26);
            this._addPortletUltraLabel.TabIndex = 5;
            this._addPortletUltraLabel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this._addPortletUltraLabel.MouseEnter += new System.EventHandler(this.linkLabel_MouseEnter);
            this._addPortletUltraLabel.MouseLeave += new System.EventHandler(this.linkLabel_MouseLeave);
            // 
            // _addTabUltraLabel
            // 
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.ForeColor = System.Drawing.Color.Blue;
            appearance5.TextHAlignAsString = "Right";
            appearance5.TextVAlignAsString = "Middle";
            this._addTabUltraLabel.Appearance = appearance5;
            this._addTabUltraLabel.AutoSize = true;
            this._linkPanel.SetFlowBreak(this._addTabUltraLabel, true);
            this._addTabUltraLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline);
            appearance6.FontData.UnderlineAsString = "True";
            appearance6.ForeColor = System.Drawing.Color.Blue;
            this._addTabUltraLabel.HotTrackAppearance = appearance6;
            this._addTabUltraLabel.Location = new System.Drawing.Point(283, 0);
            this._addTabUltraLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._addTabUltraLabel.MinimumSize = new System.Drawing.Size(57, 26);
            this._addTabUltraLabel.Name = "_addTabUltraLabel";
            this._addTabUltraLabel.Size = new System.Drawing.Size(57, 26);
            this._addTabUltraLabel.TabIndex = 4;
            this._addTabUltraLabel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this._addTabUltraLabel.WrapText = false;
            this._addTabUltraLabel.MouseEnter += new System.EventHandler(this.linkLabel_MouseEnter);
            this._addTabUltraLabel.MouseLeave += new System.EventHandler(this.linkLabel_MouseLeave);
            // 
            // _linkPanel
            // 
            this._linkPanel.Controls.Add(this._selectLayoutLayout);
            this._linkPanel.Controls.Add(this._addPortletUltraLabel);
            this._linkPanel.Controls.Add(this._addTabUltraLabel);
            this._linkPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this._linkPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._linkPanel.Location = new System.Drawing.Point(0, 24);
            this._linkPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._linkPanel.Name = "_linkPanel";
            this._linkPanel.Size = new System.Drawing.Size(509, 53);
            this._linkPanel.TabIndex = 7;
            // 
            // _clientInfoPanel
            // 
            this._clientInfoPanel.AutoSize = true;
            this._clientInfoPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._clientInfoPanel.Controls.Add(this._clientSearchTextBox);
            this._clientInfoPanel.Controls.Add(this._clientNameLabel);
            this._clientInfoPanel.Controls.Add(this._includeClientFamilyDataCheckBox);
            this._clientInfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientInfoPanel.Location = new System.Drawing.Point(0, 24);
            this._clientInfoPanel.Name = "_clientInfoPanel";
            this._clientInfoPanel.Size = new System.Drawing.Size(509, 53);
            this._clientInfoPanel.TabIndex = 8;
            // 
            // ClientDashboardPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._linkPanel);
            this.Controls.Add(this._clientInfoPanel);
            this.Controls.Add(this._titlePanel);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Name = "ClientDashboardPanel";
            this.Size = new System.Drawing.Size(509, 77);
            this._titlePanel.ResumeLayout(false);
            this._titlePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).EndInit();
            this._linkPanel.ResumeLayout(false);
            this._linkPanel.PerformLayout();
            this._clientInfoPanel.ResumeLayout(false);
            this._clientInfoPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Initializes a new ClientDashboardPanel
        /// </summary>
        public ClientDashboardPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Outside design mode the privilege filter is set after InitializeComponent has created
            // the search box.
            if(!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                // The search box is limited by the client-view privilege only at run time; in
                // design mode it keeps its default filter.
                _clientSearchTextBox.FilterByOtherOfficeSecurityPrivilegeOrEngagement = Privileges.CSP_Data_Client_View_MOSO;
            }
        }

        /// <summary>
        /// A flag indicating whether or not to include the portlet from families of the client
        /// </summary>
        /// <value>If true, the portlets will display data from the families of the client</value>
        public bool IncludeClientFamilyData
        {
            // Setting a different value raises the checkbox's CheckedChanged, and with it
            // IncludeClientFamilyDataChanged.
            get { return _includeClientFamilyDataCheckBox.Checked; }
            set { _includeClientFamilyDataCheckBox.Checked = value; }
        }

        /// <summary>
        /// Controls the visibility of the IncludeClientFamilyData checkbox
        /// </summary>
        /// <value>True will make the checkbox visible, false otherwise</value>
        public bool IncludeClientFamilyDataCheckboxVisible
        {
            get { return _includeClientFamilyDataCheckBox.Visible; }
            set { _includeClientFamilyDataCheckBox.Visible = value; }
        }

        /// <summary>
        /// Event that is raised when the checked state of the Include Client Family Data checkbox changes.
        /// </summary>
        public event EventHandler IncludeClientFamilyDataChanged
        {
            // Handlers are attached to the checkbox itself, so the sender they receive is the
            // checkbox, not this panel; the same holds for the label and search box events below.
            add { _includeClientFamilyDataCheckBox.CheckedChanged += value; }
            remove { _includeClientFamilyDataCheckBox.CheckedChanged -= value; }
        }

        /// <summary>
        /// The Add View Click event, raised when the user clicks on the Add View link
        /// </summary>
        public event EventHandler AddViewClick
        {
            // Add View maps to _addTabUltraLabel, while Select Portlets below maps to
            // _addPortletUltraLabel.
            add { _addTabUltraLabel.Click += value; }
            remove { _addTabUltraLabel.Click -= value; }
        }

        /// <summary>
        /// The Select Portlets Click event, raised when the user clicks on the Select Portlets link
        /// </summary>
        public event EventHandler SelectPortletsClick
        {
            add { _addPortletUltraLabel.Click += value; }
            remove { _addPortletUltraLabel.Click -= value; }
        }

        /// <summary>
        /// Represents the method to be called when the search text user control raises the UserChangedValue event.
        /// </summary>
        public event EventHandler ApplyFilterClick
        {
            add { _clientSearchTextBox.UserChangedValue += value; }
            remove { _clientSearchTextBox.UserChangedValue -= value; }
        }

        /// <summary>
        /// Sets the client name to be displayed
        /// </summary>
        /// <value>The name of the client</value>
        public string ClientName
        {
            // There is no getter; the label auto-sizes and shows an ellipsis when the name is cut
            // off.
            set { _clientNameLabel.Text = value; }
        }



        /// <summary>
        /// Gets or sets the client key
        /// </summary>
        public int? ClientKey
        {
            // The "as int?" cast yields null for DBNull.Value or for any key that is not a boxed
            // int, so a cleared box reads back as null.
            get { return _clientSearchTextBox.Key as int?; }
            set
            {
                if (value.HasValue)
                {
                    _clientSearchTextBox.Key = value.Value;
                }
                else
                {
                    // A null value clears the box with DBNull.Value, which the getter above turns
                    // back into null.
                    _clientSearchTextBox.Key = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Gets the id of the selected client.
        /// </summary>
        /// <returns>The id of the selected client</returns>
        public string ClientId
        {
            get { return _clientSearchTextBox.Id; }
        }

        /// <summary>
        /// Gets the description of the selected client.
        /// </summary>
        /// <returns>The description of the selected client</returns>
        public string GalsaVelscription
        {
            get { return _clientSearchTextBox.Description; }
        }

        /// <summary>
        /// Refreshes the translatable content of the control
        /// </summary>
        public void PerformTranslation()
        {
            // The title text is formatted with the glossary's singular term for a client.
            _dashboardHeaderControl.Text = StringFormatter.Format(ViewStrings.ClientDashboardPanel_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            _includeClientFamilyDataCheckBox.Text = ViewStrings.ClientDashboardPanel_IncludeClientFamilyData;
            _addTabUltraLabel.Text = ViewStrings.ClientDashboardPanel_AddView;
            _addPortletUltraLabel.Text = ViewStrings.ClientDashboardPanel_SelectPortlets;
            _selectLayoutLayout.Text = ViewStrings.ClientDashboardPanel_SelectLayout;
            _clientSearchTextBox.PerformTranslation();
            // The link texts have just changed length, so the panel width is recomputed to fit
            // them.
            SetLinkPanelWidth();
        }

        /// <summary>
        /// Columns.Add with only a name creates a string column, which matches the string written
        /// by Serialize.
        /// </summary>
        private static DataTable AddDashboardPanelTable(DataSet dataSet)
        {
            DataTable table = dataSet.Tables.Add(PanelStrings.TableName);
            table.Columns.Add(PanelStrings.CurrentClientKey);
            return table;
        }

        /// <summary>
        /// Serializes the dashboard panel into the specified dataset
        /// </summary>
        /// <param name="dataSet">The dataset to serialize into</param>
        /// <returns>True if the dashboard panel was serialized into the dataset, false
        /// otherwise</returns>
        public bool Serialize(DataSet dataSet)
        {
            DataTable dashboardPanelTable;
            // An existing table is reused, and every call appends a new row; Deserialize accepts
            // only a table holding exactly one row.
            if (!dataSet.Tables.Contains(PanelStrings.TableName))
            {
                dashboardPanelTable = AddDashboardPanelTable(dataSet);
            }
            else
            {
                dashboardPanelTable = dataSet.Tables[PanelStrings.TableName];
            }

            DataRow row = dashboardPanelTable.NewRow();
            // No client is stored as an empty string; key 42 is stored as "42", whatever the
            // current culture.
            row[PanelStrings.CurrentClientKey] = ClientKey.HasValue ? ClientKey.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            dashboardPanelTable.Rows.Add(row);
            // This method has no failing path, so the result is true whenever no exception is
            // thrown.
            return true;
        }

        /// <summary>
        /// Deserializes the dashboard panel from the specified dataset
        /// </summary>
        /// <param name="dataSet">The dataset to deserialize from</param>
        /// <returns>True if the dashboard panel was deserialized from the dataset, false
        /// otherwise</returns>
        public bool Deserialize(DataSet dataSet)
        {
            // Validate the dataset
            if (!dataSet.Tables.Contains(PanelStrings.TableName) || 
                !dataSet.Tables[PanelStrings.TableName].Columns.Contains(PanelStrings.CurrentClientKey) ||
                dataSet.Tables[PanelStrings.TableName].Rows.Count != 1 || 
                dataSet.Tables[PanelStrings.TableName].Rows[0][PanelStrings.CurrentClientKey] == null )
            {
                // The data is rejected when the table or column is missing or the row count is
                // anything but one.
                Logger.Info(LogCategory + "Could not deserialize ClientDashboardPanel");
                return false;
            }

            // "as string" gives null for a non-string cell, and TryParse then fails; the same
            // happens for the empty string written when no client was selected.
            string clientKeyValue = dataSet.Tables[PanelStrings.TableName].Rows[0][PanelStrings.CurrentClientKey] as string;
            int clientKeyInt;
            if (int.TryParse(clientKeyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out clientKeyInt))
            {
                // A parse of "42" sets ClientKey to 42. When parsing fails, the current key is
                // left as it was and the method still returns true.
                ClientKey = clientKeyInt;
            }
            return true;

        }

        /// <summary>
        /// Event handler called when the control is loaded
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The width is computed here as well as on translation, because the labels may have
            // their final text by the time the control loads.
            SetLinkPanelWidth();
        }

        /// <summary>
        /// Event handler called when the control is resized
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetLinkPanelWidth();
        }

        private void SetLinkPanelWidth()
        {
            // The width is the sum of the three labels' preferred widths plus 30 pixels of slack.
            // For example, at the designer minimum sizes of 77, 77 and 57, the width is 241.
            _linkPanel.Width = _addPortletUltraLabel.GetPreferredSize(Size.Empty).Width +
                               _selectLayoutLayout.GetPreferredSize(Size.Empty).Width +
                               _addTabUltraLabel.GetPreferredSize(Size.Empty).Width + 30;
        }

        /// <summary>
        /// Refreshes the data
        /// </summary>
        public void RefreshData()
        {
            // The call goes only to the header control; the client search state is left untouched.
            _dashboardHeaderControl.RefreshData();
        }

        void linkLabel_MouseEnter(object sender, EventArgs args)
        {
            // This sets the cursor of the whole panel, not of the label, and the leave handler
            // restores the default.
            Cursor = Cursors.Hand;
        }

        void linkLabel_MouseLeave(object sender, EventArgs args)
        {
            Cursor = Cursors.Default;
        }

        void _selectLayoutLayout_Click(object sender, EventArgs e)
        {
            // Only a direct parent of this type is found; if the panel is nested deeper, the click
            // does nothing.
            var dashboardControl = Parent as PracticeTabbedDashboardScreenBase;
            if(dashboardControl == null)
            {
                return;
            }

            // The screen is passed both as the target of the call and as its second argument,
            // along with the current data service.
            dashboardControl.SelectLayout(ServiceManager.CurrentDataService, dashboardControl);
        }
    }
}
