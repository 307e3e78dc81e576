/*
 * Hosts one tab per open report layout, each with its own CustomFormatDesigner, and keeps one
 * designer current, wired to a shared PropertyGrid and field selection tree. Loading, reloading,
 * switching tabs and closing all end in ChangeCurrentDesigner. That method raises a cancellable
 * changing event, unhooks the old designer, fills the grid from the new one's selection and hooks
 * the new one. Initialize must supply the grid and tree before any designer becomes current,
 * because switching uses both. Most tab and report members throw ObjectDisposedException after
 * disposal. A static test routine builds a report with every section and control type to check the
 * collected property descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.Annotations;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Design;
using Infragistics.Win;

using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Reports.Design
{
    internal class LayoutDesigner : UserControl
    {
        #region Fields (7)

        /// <summary>
        /// Set after base disposal has run; CheckForDisposal reads it, and it turns a second
        /// Dispose into a no-op.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Only ChangeCurrentDesigner assigns this, so it is null when no tab is open and after
        /// CloseAllLayouts.
        /// </summary>
        private CustomFormatDesigner _currentDesigner;
        private DesignerFieldSelectionTree _designerFieldSelectionTree;
        private PropertyGrid _designerPropertyGrid;
        private TelveTro.Common.Controls.KernelStackSpaceProtection.KernelStackSpaceProtectionPanel _designersPanel;
        private TabControl _designerTabControl;
        /// <summary>
        /// Created on the first read of FormulaEngine from the current data service, then reused.
        /// </summary>
        private PracticeReportMinimalEngine _formulaEngine;

        #endregion Fields

        #region Constructors (1)

        public LayoutDesigner()
        {
            InitializeComponent();

            Infragistics.Win.XPThemes.ThemeChanged += XPThemes_ThemeChanged;
        }

        #endregion Constructors

        #region Destructors (1)

        protected override void Dispose(Boolean disposing)
        {
            // The lock makes concurrent Dispose calls run the body only once.
            lock (this)
            {
                if (_isDisposed)
                {
                    return;
                }

                try
                {
                    if (disposing)
                    {
                        // The theme event is static, so without this the control would stay
                        // reachable and keep getting theme changes after disposal.
                        Infragistics.Win.XPThemes.ThemeChanged -= XPThemes_ThemeChanged;
                    }
                }
                finally
                {
                    // Base disposal runs in finally, so it still happens if unhooking throws; the
                    // flag is set only after it.
                    base.Dispose(disposing);
                    _isDisposed = true;
                }
            }
        }

        #endregion Destructors

        #region Events (2)

        /// <summary>
        /// CurrentDesignerChanging comes before each switch and can veto it through Cancel;
        /// CurrentDesignerChanged follows only a switch that went through.
        /// </summary>
        internal event EventHandler CurrentDesignerChanged;
        internal event CancelEventHandler CurrentDesignerChanging;

        #endregion Events

        #region Properties (6)

        internal PracticeReportMinimalEngine FormulaEngine
        {
            get
            {
                if (_formulaEngine == null)
                {
                    _formulaEngine = new PracticeReportMinimalEngine(ServiceManager.CurrentDataService);
                }
                return _formulaEngine;
            }
        }

        /// <summary>
        /// Gets the current custom layout designer.
        /// </summary>
        /// <value>The current custom layout designer.</value>
        internal CustomFormatDesigner CurrentDesigner
        {
            get
            {
                CheckForDisposal();
                return _currentDesigner;
            }
        }

        /// <summary>
        /// Gets the description of the current report.
        /// </summary>
        /// <value>The text of the selected tab.</value>
        internal string CurrentMainReportDescription
        {
            get
            {
                CheckForDisposal();
                // Needs a selected tab: with none, GetSelectedTab returns null and reading Text
                // throws.
                return GetSelectedTab().Text;
            }
        }

        /// <summary>
        /// Updates any changes to the report layout and returns the
        /// report definition and updated custom layout.
        /// </summary>
        /// <value>The current report layout.</value>
        internal Tuple<DataRow, CustomReportLayout> CurrentMainReportUpdated
        {
            get
            {
                CheckForDisposal();
                // Ends any rich text box editing by clearing the designer's selection before the
                // tab's report is updated.
                CloseRichTextBoxInEditMode();
                DesignerTabPage designerTabPage = GetSelectedTab();
                // A true result leads to ReloadReport, which reloads the selected tab and makes
                // its designer current again before the row and layout are read.
                if (designerTabPage.UpdateReport())
                {
                    // If the report's SQL changed, reload the form.
                    ReloadReport();
                }

                return new Tuple<DataRow, CustomReportLayout>(designerTabPage.MainReportDefinition, designerTabPage.MainReportLayout);
            }
        }

        internal DataRow CurrentMainReportDefinition
        {
            get
            {
                CheckForDisposal();
                return GetSelectedTab().MainReportDefinition;
            }
        }

        internal PropertyGrid PropertyGrid
        {
            // Returns whatever Initialize stored, which is null before Initialize is called.
            get { return _designerPropertyGrid; }
        }

        #endregion Properties

        #region Methods (13)

        /// <summary>
        /// Must run before any designer becomes current, since ChangeCurrentDesigner and
        /// SubscribeToDesignerEvents use both of these.
        /// </summary>
        internal void Initialize(DesignerFieldSelectionTree fieldSelectionTree, PropertyGrid propertyGrid)
        {
            _designerFieldSelectionTree = fieldSelectionTree;
            _designerPropertyGrid = propertyGrid;
        }

        /// <summary>
        /// Gets a list of the report definition that have open tabs.
        /// </summary>
        /// <returns>A list of the report definition Guids that have open tabs.</returns>
        internal List<Guid> GetLoadedReports()
        {
            CheckForDisposal();

            List<Guid> loadedReports = new List<Guid>();
            foreach (DesignerTabPage designerTabPage in _designerTabControl.TabPages)
            {
                // Assumes every page is a DesignerTabPage whose row holds a Guid in
                // report_definition_guid. The list follows tab order, and LoadLayouts can take it
                // back.
                loadedReports.Add((Guid)designerTabPage.MainReportDefinition["report_definition_guid"]);
            }

            return loadedReports;
        }

        internal void LoadLayout(DataRow reportDefinition, ReportGUIPresenter reportPresenter)
        {
            CheckForDisposal();

            // First check to see if this report definition has been loaded already.
            foreach (DesignerTabPage designerTabPage in _designerTabControl.TabPages)
            {
                // LoadLayout never opens a second tab for a report that is already open; it only
                // selects the existing tab.
                if (designerTabPage.MainReportGuidEquals(reportDefinition))
                {
                    _designerTabControl.SelectedTab = designerTabPage;
                    return;
                }
            }

            // At this point, the selected report definition has not been
            // loaded in a tab, so load it.
            DesignerTabPage tabPage = AddDesignerTabPageToTabControl(reportDefinition, reportPresenter);

            // With exactly one page, the new tab is already the selected one, so the designer is
            // switched directly. Otherwise, selecting the new tab raises SelectedIndexChanged, and
            // SelectedDesignerChanged does the switch.
            if (_designerTabControl.TabPages.Count == 1)
            {
                ChangeCurrentDesigner(tabPage.CurrentDesigner);
            }
            else
            {
                _designerTabControl.SelectedTab = tabPage;
            }
        }

        /// <summary>
        /// Reopens tabs from a list of GUIDs and skips any GUID the presenter no longer resolves to
        /// a row. A null list does nothing, not even a designer switch.
        /// </summary>
        internal void LoadLayouts(List<Guid> loadedReports, ReportGUIPresenter reportPresenter)
        {
            CheckForDisposal();

            if (loadedReports != null)
            {
                foreach (Guid reportGuid in loadedReports)
                {
                    DataRow reportDefinition = reportPresenter.GetReportDefinitionRowByGuid(reportGuid);
                    if (reportDefinition != null)
                    {
                        AddDesignerTabPageToTabControl(reportDefinition, reportPresenter);
                    }
                }

                // Tabs are added without being selected, so the current designer is set once at
                // the end, from whichever tab is selected.
                ChangeCurrentDesignerToSelectedTab();
            }
        }

        /// <summary>
        /// Called when the FormulaBar does something that might require reloading the layout, i.e, changes to variables.
        /// </summary>
        internal void ReloadReport()
        {
            CheckForDisposal();

            // Only the selected tab is reloaded, with false. Its CurrentDesigner is then read
            // again, so the grid and tree follow whatever designer the reload leaves there.
            GetSelectedTab().ReloadReport(false);

            ChangeCurrentDesignerToSelectedTab();
        }

        internal void ReloadFieldSelectionTreeForCurrentDesigner(CustomFormatDesigner designer)
        {
            // Acts only when the passed designer says it is the current layout designer, and then
            // reloads the tree from _currentDesigner, not from the argument. After disposal the
            // call is ignored rather than throwing.
            if (!_isDisposed && designer.IsCurrentLayoutDesigner)
            {
                _currentDesigner.LoadFieldSelectionTree(_designerFieldSelectionTree);
            }
        }

        /// <summary>
        /// Maps each type to its property descriptors. UpdateDesignerPropertyGrid passes it to
        /// AppendGridItemPropertyDescriptors on each non-empty grid selection, and
        /// ResetGridItemPropertyDescriptors walks it.
        /// </summary>
        internal Dictionary<Type, HashSet<PropertyDescriptor>> _gridItemPropertyDescriptors = new Dictionary<Type, HashSet<PropertyDescriptor>>();
        internal void ResetGridItemPropertyDescriptors(Boolean test = false)
        {
            // In test mode the dictionary must hold exactly these counts of types and descriptors;
            // any other count throws InvalidOperationException.
            const Int32 kExpectedTypeCount = 16;
            const Int32 kExpectedPropertyDescriptorCount = 83;

            var typeCount = 0;
            var propertyDescriptorCount = 0;

            foreach (var kvp in _gridItemPropertyDescriptors)
            {
                foreach (var propertyDescriptor in kvp.Value)
                {
                    ReportExtensionReflectionMethods.ResetCategoryAndDescription(propertyDescriptor);
                    ++propertyDescriptorCount;
                }
                ++typeCount;
            }

            if (test)
            {
                if (typeCount != kExpectedTypeCount || propertyDescriptorCount != kExpectedPropertyDescriptorCount)
                {
                    // If there are differences between the count here and
                    // the count in ReportExtensionReflectionMethods, there
                    // is a (!) marker next to the Name property in the grid.
                    throw new InvalidOperationException();
                }
            }

            // The grid is refreshed in both modes so the reset categories and descriptions show.
            // This needs the grid set by Initialize.
            _designerPropertyGrid.Refresh();
        }

        /// <summary>
        /// Builds a throwaway report with one section per SectionType and eight kinds of control in
        /// Detail. It selects each one through a dummy designer so the descriptor dictionary fills,
        /// then checks the counts.
        /// </summary>
        internal static void TestPropertyGrid([NotNull]PracticeReportMinimalEngine formulaEngine)
        {
            var propertyGrid = new PropertyGrid();
            ReportExtensionReflectionMethods.SetSizeRatio(propertyGrid, 40);
            ReportExtensionReflectionMethods.SetUserSized(propertyGrid, true);

            // Create an executable section, which fills in all description dictionaries.
            var dataDynamicReport = new ActiveReport();
            var reportLayout = new CustomReportLayout();
            reportLayout.SourceData.PrimaryTable = "Firm";
            foreach (SectionType sectionType in Enum.GetValues(typeof(SectionType)))
            {
                // Each section is named after its enum value, which lets Detail be looked up by
                // name below.
                var section = dataDynamicReport.Sections.Add(sectionType, sectionType.ToString());
                reportLayout.Sections.Add(new ReportSection { Section = section });
            }

            // Put a control of each type into the executable section, which fills in the PropertyDescriptor hash sets.
            var executableSection = (Detail)dataDynamicReport.Sections["Detail"];
            executableSection.Controls.AddRange(new ARControl[]
                                                    {
                                                        new ChartControl { Name = "ChartControl" },
                                                        new DataDynamics.ActiveReports.Label { Name = "Label" },
                                                        new Line { Name = "Line" },
                                                        new Picture { Name = "Picture" },
                                                        new DataDynamics.ActiveReports.RichTextBox { Name = "RichTextBox" },
                                                        new Shape { Name = "Shape" },
                                                        new SubReport { Name = "SubReport" },
                                                        new DataDynamics.ActiveReports.TextBox { Name = "TextBox" },
                                                    });

            var detailSection = reportLayout.Sections["Detail"];
            foreach (ARControl item in executableSection.Controls)
            {
                // The custom layout mirrors each report control, so the designer's Detail section
                // holds the same controls.
                detailSection.Controls.Add(new ReportControl { Control = item });
            }
            reportLayout.Report = dataDynamicReport;

            // Create a dummy designer to get the Property Descriptors setup.
            var designer = new LayoutDesigner();
            // Wired in the same order as normal use: the layout is loaded, Initialize gets the
            // grid, and then the designer is made current. Making it current hooks this control to
            // the designer's SelectionChanged, so the selections below reach
            // UpdateDesignerPropertyGrid.
            var customDesigner = new CustomFormatDesigner(designer);
            customDesigner.LoadLayout(reportLayout, formulaEngine, propertyGrid);
            designer.Initialize(new DesignerFieldSelectionTree(), propertyGrid);
            designer.ChangeCurrentDesigner(customDesigner);

            // Select everything, to fill in the description dictionaries.
            foreach (Section section in dataDynamicReport.Sections)
            {
                customDesigner.Selection.Select(section);
            }
            foreach (ARControl arControl in executableSection.Controls)
            {
                // This is equivalent to handling a click in the designer.
                customDesigner.Selection.Select(arControl);
            }
            // Passing true turns on the count check after the descriptors are reset.
            designer.ResetGridItemPropertyDescriptors(true);
        }

        internal void CloseRichTextBoxInEditMode()
        {
            if (_currentDesigner != null)
            {
                // Leaving edit mode is done by clearing the whole selection. Nothing happens when
                // no designer is current or no rich text box is being edited.
                if (_currentDesigner.GetRichTextBoxInEditMode() != null)
                {
                    _currentDesigner.Selection.Clear();
                }
            }
        }

        internal void CloseDeletedLayout(DataRow reportDefinition)
        {
            CheckForDisposal();

            // Finds the tab by report GUID, undoes its changes with true, then removes it. If the
            // report isn't open, nothing happens.
            for (Int32 i = 0; i < _designerTabControl.TabPages.Count; ++i)
            {
                DesignerTabPage designerTabPage = (DesignerTabPage)_designerTabControl.TabPages[i];
                if (designerTabPage.MainReportGuidEquals(reportDefinition))
                {
                    designerTabPage.UndoReportChanges(true);
                    RemoveTabPage(designerTabPage, i);
                    return;
                }
            }
        }

        internal DialogResult CloseCurrentLayout()
        {
            CheckForDisposal();

            CloseRichTextBoxInEditMode();

            DesignerTabPage designerTabPage = GetSelectedTab();
            DialogResult result = designerTabPage.CloseReport();
            // Only Yes or No close the tab; any other result, such as Cancel, keeps it open and is
            // passed back to the caller.
            if (result == DialogResult.Yes || result == DialogResult.No)
            {
                RemoveTabPage(designerTabPage, _designerTabControl.SelectedIndex);
            }

            return result;
        }

        internal Boolean CloseAllLayouts()
        {
            CheckForDisposal();

            CloseRichTextBoxInEditMode();

            // Walks backwards so RemoveTabPage can drop a tab without shifting the indexes still
            // to visit.
            for (Int32 i = _designerTabControl.TabPages.Count - 1; i >= 0; --i)
            {
                DesignerTabPage designerTabPage = (DesignerTabPage)_designerTabControl.TabPages[i];

                // Read before CloseReport runs, so the decision below uses the row state from
                // before the close.
                Boolean isNewReportDefinition = designerTabPage.MainReportDefinition.RowState == DataRowState.Added;

                // Cancel on any tab returns false at once, leaving every tab still in the control.
                // No removes a tab whose row is in Added state and otherwise reloads it with true.
                // Yes leaves the tab for the disposal pass below.
                switch (designerTabPage.CloseReport())
                {
                    case DialogResult.Cancel:
                        return false;
                    case DialogResult.Yes:
                        continue;
                    case DialogResult.No:
                        if (isNewReportDefinition)
                        {
                            RemoveTabPage(designerTabPage, i);
                        }
                        else
                        {
                            designerTabPage.ReloadReport(true);
                        }
                        break;
                }
            }

            // Force all custom designers to be closed.
            ChangeCurrentDesigner(null);

            // SelectedIndexChanged is unhooked while pages are disposed and cleared, so removing
            // them does not switch designers. The finally block rehooks it even on failure, so new
            // tabs work afterwards.
            try
            {
                _designerTabControl.SelectedIndexChanged -= SelectedDesignerChanged;

                // Need to dispose each tab
                foreach (DesignerTabPage designerTabPage in _designerTabControl.TabPages)
                {
                    // The handler passed to each page's constructor is removed before the page is
                    // disposed.
                    designerTabPage.SelectedDesignerChanged -= SelectedDesignerChanged;

                    designerTabPage.Dispose();
                }

                _designerTabControl.TabPages.Clear();
                _designerTabControl.SelectedTab = null;
            }
            finally
            {
                _designerTabControl.SelectedIndexChanged += SelectedDesignerChanged;
            }

            return true;
        }

        internal DialogResult SaveLayout()
        {
            CheckForDisposal();

            CloseRichTextBoxInEditMode();

            DialogResult result = GetSelectedTab().Save(false);
            return result;
        }

        #endregion Methods

        #region Overrides (1)

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Colors are applied only at run time, not inside the Windows Forms designer.
            if (!DesignMode)
            {
                RefreshColors();
            }
        }

        #endregion Overrides

        #region Private Methods (11)

        private void CheckForDisposal()
        {
            if (_isDisposed)
            {
                // The control's Name is reported as the disposed object's name.
                throw new ObjectDisposedException(Name);
            }
        }

        /// <summary>
        /// The tab control sits inside the panel, and both fill the control. SelectedIndexChanged
        /// is wired here to SelectedDesignerChanged, the same handler CloseAllLayouts removes for a
        /// while.
        /// </summary>
        private void InitializeComponent()
        {
            this._designersPanel = new TelveTro.Common.Controls.KernelStackSpaceProtection.KernelStackSpaceProtectionPanel();
            this._designerTabControl = new System.Windows.Forms.TabControl();
            this._designersPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _designersPanel
            // 
            this._designersPanel.Controls.Add(this._designerTabControl);
            this._designersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._designersPanel.Location = new System.Drawing.Point(0, 0);
            this._designersPanel.Name = "_designersPanel";
            this._designersPanel.Size = new System.Drawing.Size(760, 472);
            this._designersPanel.TabIndex = 1;
            // 
            // _designerTabControl
            // 
            this._designerTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._designerTabControl.Location = new System.Drawing.Point(0, 0);
            this._designerTabControl.Name = "_designerTabControl";
            this._designerTabControl.SelectedIndex = 0;
            this._designerTabControl.Size = new System.Drawing.Size(760, 472);
            this._designerTabControl.TabIndex = 0;
            this._designerTabControl.SelectedIndexChanged += SelectedDesignerChanged;
            // 
            // LayoutDesigner
            // 
            this.Controls.Add(this._designersPanel);
            this.Name = "LayoutDesigner";
            this.Size = new System.Drawing.Size(760, 472);
            this._designersPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DesignerTabPage AddDesignerTabPageToTabControl(DataRow reportDefinition,
            ReportGUIPresenter reportPresenter)
        {
            // The page gets this control and SelectedDesignerChanged so it can report a designer
            // change from inside itself.
            DesignerTabPage tabPage = new DesignerTabPage(reportDefinition, reportPresenter, this, SelectedDesignerChanged);
            _designerTabControl.TabPages.Add(tabPage);

            return tabPage;
        }

        private DesignerTabPage GetSelectedTab()
        {
            // Null when no tab is selected or the selected page is not a DesignerTabPage.
            return _designerTabControl.SelectedTab as DesignerTabPage;
        }

        private void ChangeCurrentDesignerToSelectedTab()
        {
            DesignerTabPage selectedTab = GetSelectedTab();
            // With no selected tab, the current designer becomes null and the grid selection is
            // cleared.
            ChangeCurrentDesigner(selectedTab == null ? null : selectedTab.CurrentDesigner);
        }

        private void ChangeCurrentDesigner(CustomFormatDesigner newDesigner)
        {
            // A new CancelEventArgs starts with Cancel false, so with no Changing subscribers the
            // switch always happens.
            var e = new CancelEventArgs();
            if (CurrentDesignerChanging != null)
            {
                CurrentDesignerChanging.Invoke(this, e);
            }

            // When cancelled, nothing changes: the old designer stays current and hooked, and
            // Changed is not raised.
            if (!e.Cancel)
            {
                // Unsubscribe from any events that the current designer might have.
                UnsubscribeFromDesignerEvents();

                // The old designer is unhooked, and saves the tree, before the field is replaced,
                // so the save goes to the outgoing designer.
                _currentDesigner = newDesigner;

                if (_currentDesigner != null)
                {
                    // The grid is filled from the new designer's selection before Changed
                    // listeners run.
                    UpdateDesignerPropertyGrid();
                }
                else
                {
                    // Make sure we clear out the property grid selection.
                    _designerPropertyGrid.SelectedObject = null;
                }

                // Changed is raised before the new designer is hooked, so listeners see the new
                // CurrentDesigner while the tree still holds the outgoing designer's state.
                if (CurrentDesignerChanged != null)
                {
                    CurrentDesignerChanged.Invoke(this, EventArgs.Empty);
                }

                // Subscribe to any events that the new designer might have.
                SubscribeToDesignerEvents();
            }
        }

        private void RemoveTabPage(DesignerTabPage designerTabPage, Int32 tabPageIndex)
        {
            // Picks another tab before removing this one: the previous tab if this is the last,
            // otherwise the next. For example, with 3 tabs, closing index 2 selects 1 and closing
            // index 0 selects 1. Selecting raises SelectedIndexChanged, which switches designers.
            // For the only tab, the designer is cleared directly.
            Int32 tabCount = _designerTabControl.TabPages.Count;

            if (tabCount == 1)
            {
                ChangeCurrentDesigner(null);
            }
            else
            {
                _designerTabControl.SelectedIndex = tabCount == tabPageIndex + 1
                                                        ? tabPageIndex - 1
                                                        : tabPageIndex + 1;
            }

            // Removed only after the neighbor is selected, so the switch away happens while the
            // page is still present.
            _designerTabControl.TabPages.Remove(designerTabPage);

            designerTabPage.SelectedDesignerChanged -= SelectedDesignerChanged;
            // Unhooked before disposal so the page cannot call back into this control.
            designerTabPage.Dispose();
        }

        private void RefreshColors()
        {
            // Make the background color same as the toolbar.
            BackColor = Office2003Colors.MainMenuBarGradientLight;

            // The inner panel keeps the system control color, while the outer background follows
            // the toolbar.
            _designersPanel.BackColor = SystemColors.Control;
        }

        private void SubscribeToDesignerEvents()
        {
            if (_currentDesigner != null)
            {
                // Double-click handling, layout and selection events and the grid-update callback
                // are attached here and detached in matching pairs in
                // UnsubscribeFromDesignerEvents.
                _currentDesigner.SubscribeToDoubleClick(true);
                _currentDesigner.LayoutChanged += CurrentDesigner_LayoutChanged;
                _currentDesigner.SelectionChanged += CurrentDesigner_SelectionChanged;
                _currentDesigner.UpdateDesignerPropertyGrid = UpdateDesignerPropertyGrid;

                // Fills the shared tree from the incoming designer; UnsubscribeFromDesignerEvents
                // saves it back to that designer when it is replaced.
                _currentDesigner.LoadFieldSelectionTree(_designerFieldSelectionTree);
            }
        }

        private void UnsubscribeFromDesignerEvents()
        {
            if (_currentDesigner != null)
            {
                _currentDesigner.SubscribeToDoubleClick(false);
                _currentDesigner.LayoutChanged -= CurrentDesigner_LayoutChanged;
                _currentDesigner.SelectionChanged -= CurrentDesigner_SelectionChanged;
                // The callback is set to null so the outgoing designer keeps no delegate to this
                // control.
                _currentDesigner.UpdateDesignerPropertyGrid = null;

                _currentDesigner.SaveFieldSelectionTree(_designerFieldSelectionTree);
            }
        }

        private void UpdateDesignerPropertyGrid()
        {
            var layout = _currentDesigner.CustomLayout;
            var selectionCount = _currentDesigner.Selection.Count;
            // One grid object per selected item, at the same index.
            var designerLayouts = new Object[selectionCount];
            try
            {
                for (var i = 0; i < selectionCount; ++i)
                {
                    // Sections, Report
                    var thisObject = _currentDesigner.Selection[i];
                    // Items are mapped by type: a report gets a new DesignerLayout, and a section
                    // or control gets one from GetSection or GetControl. Anything else leaves its
                    // slot null.
                    var report = thisObject as ActiveReport;
                    if (report != null)
                    {
                        designerLayouts.SetValue(new DesignerLayout(report, this), i);
                        continue;
                    }

                    var dataDynamicSection = thisObject as Section;
                    if (dataDynamicSection != null)
                    {
                        designerLayouts.SetValue(DesignerLayout.GetSection(dataDynamicSection, layout, this), i);
                        continue;
                    }

                    // Non-section control
                    var control = thisObject as ARControl;
                    if (control != null)
                    {
                        designerLayouts.SetValue(DesignerLayout.GetControl(control, layout, this), i);
                    }
                }

                // A single null slot empties the whole array. For example, three selected items
                // with the second unmapped give the grid zero objects.
                foreach (var value in designerLayouts)
                {
                    // One of the columns doesn't have any properties, so clear the list
                    // and let the user know it.
                    if (value == null)
                    {
                        designerLayouts = new Object[0];
                        break;
                    }
                }

                _designerPropertyGrid.SelectedObjects = designerLayouts;
                if (designerLayouts.Length != 0)
                {
                    // Descriptors are collected only when the grid shows at least one object.
                    ReportExtensionReflectionMethods.AppendGridItemPropertyDescriptors(_designerPropertyGrid, _gridItemPropertyDescriptors);
                }
            }
            catch (Exception exception)
            {
                // Any exception in mapping or in assigning the grid is shown in a message box and
                // not rethrown.
                ReportUtility.ShowErrorMessageBox(this, StringFormatter.Format(DesignStrings.ErrorFormat_PropertyGridSelectionError,
                                                                          exception.Message));
            }
        }

        #endregion Private Methods

        #region Event Handling (4)

        /// <summary>
        /// Event handler for when a section moved or a control sized/moved.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">The event.</param>
        private void CurrentDesigner_LayoutChanged(Object sender, LayoutChangedArgs e)
        {
            // Any section move or control move or resize marks the designer dirty.
            _currentDesigner.SetDirty();
        }

        private void CurrentDesigner_SelectionChanged()
        {
            // The designer validates the change before the grid is rebuilt from the new selection.
            _currentDesigner.ValidateSelectionChanged();

            UpdateDesignerPropertyGrid();
        }

        /// <summary>
        /// Event handler for when the selected tab changes.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">The event.</param>
        private void SelectedDesignerChanged(Object sender, EventArgs e)
        {
            // Runs while _currentDesigner is still the outgoing designer, so its rich text editing
            // ends before the switch.
            CloseRichTextBoxInEditMode();

            ChangeCurrentDesignerToSelectedTab();
        }

        /// <summary>
        /// Event handler for when the theme is changed.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">The event.</param>
        private void XPThemes_ThemeChanged(Object sender, EventArgs e)
        {
            // Applies the toolbar-matched background again after a theme change.
            RefreshColors();
        }

        #endregion Event Handling
    }
}
