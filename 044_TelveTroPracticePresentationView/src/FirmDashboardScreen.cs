/*
 * Builds a firm-scoped tabbed dashboard screen in which each tab page holds a dashboard plus a
 * client filter bar. AddTabPageControls takes the DashboardControl left in the page's Tag by the
 * base call and replaces it with a FirmTabPageControls pair. The other members read that pair back
 * from a given or active tab to serialize, deserialize, or report the current filter. Applying a
 * filter on any tab stores its arguments in FilterArgs and then calls RefreshData. Layout
 * persistence uses the firm layout column, an embedded default layout resource and the Firm layout
 * type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using static TelveTro.Common.DataSetTools;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Infragistics.Win.UltraWinTabControl;

namespace TelveTro.Practice.Presentation.View
{
    [Screen(@"Firm Dashboard Screen", typeof (object), @"tbd", true, true, true)]
    [CLSCompliant(false)]
    public class FirmDashboardScreen : PracticeTabbedDashboardScreenBase
    {
        /// <summary>
        /// Pairs a tab's dashboard with its filter bar so that both fit in the single TabPage.Tag
        /// slot.
        /// </summary>
        private class FirmTabPageControls
        {
            public readonly DashboardControl DashboardControl;
            public readonly FilterSingleLine FilterSingleLine;

            public FirmTabPageControls(DashboardControl dashboardControl, FilterSingleLine filterSingleLine)
            {
                DashboardControl = dashboardControl;
                FilterSingleLine = filterSingleLine;
            }
        }

        #region Component Designer generated code

        private IContainer components;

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
            ((ISupportInitialize) (_tabControl)).BeginInit();
            _firmNamePanel.SuspendLayout();
            _topStuffPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _tabControl 
            // 
            this._tabControl.TabPageMargins.ForceSerialization = true;
            // 
            // FirmDashboardScreen 
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FirmDashboardScreen";
            ((ISupportInitialize) (_tabControl)).EndInit();
            _firmNamePanel.ResumeLayout(false);
            _topStuffPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        public FirmDashboardScreen()
        {
            // DashboardContext is assigned before InitializeComponent runs.
            DashboardContext = @"Firm";
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Ampersands are doubled so the label shows them literally instead of as mnemonic
            // prefixes; for example, "A & B" becomes "A && B", which displays as "A & B".
            _nameLabel.Text = FirmSettings.Instance.Name1.Replace(@"&", @"&&");
        }

        public override void PerformTranslation()
        {
            // The title is built from the glossary's singular term for the firm, and the header
            // below repeats the same text.
            Text = StringFormatter.Format(ControlStrings.FirmDashboardScreen_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm, null, null).Singular);
            _dashboardHeaderControl.Text = Text;
            base.PerformTranslation();
        }

        protected override string SerializationColumnName => UserPreferenceEntity.FirmDashboardLayout;

        protected override string DefaultLayoutFile => @"TelveTro.Practice.Presentation.View.DefaultFirmDashboardLayout.xml";

        protected override DashboardLayoutType DashboardLayoutType => DashboardLayoutType.Firm;

        protected override string LogCategory => @"Firm Dashboard: ";

        /// <summary>
        /// Every tab's filter bar shares this handler, so the most recently applied filter replaces
        /// FilterArgs for the whole screen before the refresh.
        /// </summary>
        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            FilterArgs = e;
            RefreshData();
        }

        public FilterConfigurationDataSet FilterConfigurationDataSet
        {
            get
            {
                // Yields null when there is no active tab or when the active tab's Tag is not a
                // FirmTabPageControls.
                if (_tabControl.ActiveTab != null)
                {
                    FirmTabPageControls firmTabPageControls = GetFirmTabPage(_tabControl.ActiveTab);
                    if (firmTabPageControls != null)
                    {
                        return firmTabPageControls.FilterSingleLine.CurrentFilterDataSet;
                    }
                }
                return null;
            }
        }

        [CanBeNull]
        private static FirmTabPageControls GetFirmTabPage(UltraTab tab)
        {
            // Returns null for a null tab, a tab with no page, or a page whose Tag holds anything
            // other than the wrapper, including the bare DashboardControl.
            return tab?.TabPage?.Tag as FirmTabPageControls;
        }

        protected override void SerializeTabPageControls(DataSet dataSet, DataRow parentRow, UltraTab tab, Guid tabPageControlsSerializationParentGuid)
        {
            FirmTabPageControls firmTabPageControls = GetFirmTabPage(tab);
            // Tabs without the wrapper are skipped, so nothing is written for them.
            if (firmTabPageControls == null) return;
            firmTabPageControls.DashboardControl.Serialize(dataSet, tabPageControlsSerializationParentGuid);
        }

        /// <summary>
        /// This requires a tab already wrapped by AddTabPageControls and a row whose DataSetThis
        /// column holds a GUID string, because the casts and the Guid parse are unguarded.
        /// </summary>
        protected override void DeserializeTabPageControls(DataSet dataSet, DataRow tabPageRow, UltraTab tab)
        {
            ((FirmTabPageControls) tab.TabPage.Tag).DashboardControl.Deserialize(dataSet, new Guid((string) tabPageRow[@"DataSetThis"]));
        }

        protected override DashboardControl ActiveDashboardControl => _tabControl != null ? GetDashboardControl(_tabControl.ActiveTab) : null;

        protected override DashboardControl GetDashboardControl(UltraTab tab)
        {
            return (tab?.TabPage?.Tag as FirmTabPageControls)?.DashboardControl;
        }

        /// <summary>
        /// The base call must run first, because it leaves the DashboardControl in Tag, and the
        /// final step reads that value and replaces it with the wrapper.
        /// </summary>
        protected override void AddTabPageControls(UltraTabPageControl tabPage)
        {
            base.AddTabPageControls(tabPage);

            FirmDashboardTabFilterControl filterSingleLine = new FirmDashboardTabFilterControl();

            filterSingleLine.Dock = DockStyle.Top;
            filterSingleLine.Location = new Point(0, 0);

            // Filter settings are keyed by screen name and tab text; a tab titled "Clients" stores
            // under "FirmDashboardScreen.Clients", so each tab keeps its own filter, and renaming
            // a tab changes the key.
            LoadFilterArgs loadFilterArgs = new LoadFilterArgs
            {
                FilterListName = @"Client",
                ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                FilterSettings = new CommonFilterSettings(StringFormatter.Format(@"{0}.{1}", @"FirmDashboardScreen", tabPage.Tab.Text))
            };

            filterSingleLine.FilterSingleLineControl.LoadFilter(loadFilterArgs);

            tabPage.Controls.Add(filterSingleLine);
            // WinForms docks controls in reverse z-order, so this index decides where the
            // top-docked filter bar sits relative to the controls already on the page.
            tabPage.Controls.SetChildIndex(filterSingleLine, 1);

            tabPage.Tag = new FirmTabPageControls((DashboardControl) tabPage.Tag, filterSingleLine.FilterSingleLineControl);
        }

        public int FilterId
        {
            get
            {
                if (_tabControl.ActiveTab != null)
                {
                    FirmTabPageControls firmTabPageControls = GetFirmTabPage(_tabControl.ActiveTab);
                    if (firmTabPageControls != null)
                    {
                        return firmTabPageControls.FilterSingleLine.CurrentFilterID;
                    }
                }
                // Zero is returned when there is no active tab or the tab has no wrapper.
                return 0;
            }
        }

        protected override void _addPortletUltraLabel_Click(object sender, EventArgs e)
        {
            DashboardControl dashboardControl = ActiveDashboardControl;
            if (dashboardControl != null)
            {
                // Opening the add-portlet UI runs inside a LargeObjectHeapTestDisabler scope,
                // which is disposed whether the call returns or throws.
                using (new LargeObjectHeapTestDisabler())
                {
                    dashboardControl.OpenAddPortlet();
                }

            }
        }

        /// <summary>
        /// Holds the most recently applied filter's arguments and stays null until a filter is
        /// applied.
        /// </summary>
        public ApplyFilterEventArgs FilterArgs { get; set; }
    }
}
