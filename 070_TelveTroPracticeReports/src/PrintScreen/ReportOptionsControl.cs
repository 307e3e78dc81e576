/*
 * Edits the per-run options of a custom report layout in a two-tab WinForms control. The selection
 * tab holds date ranges and filters. The layout tab holds a detail-by row, up to six group-by rows
 * and extra per-layout option controls that are added as table rows. LoadUserOptions takes a
 * CustomReportLayout and a UserReportOptions, rebuilds the list data in the shared UltraDataSource
 * and the dynamic controls, then pushes the stored values into them; BuildUserOptions reads the
 * controls back into a fresh UserReportOptions. The group-by controllers are created inside
 * InitializeComponent through the Text setter and initialized in OnLoad, which also adds the root
 * data row every band lookup relies on, so OnLoad must run before any layout is loaded. The nested
 * static classes FilterControls and CustomControls take the control as THIS and work directly on
 * its private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>
    /// Implements ITranslator through PerformTranslation, which has to be called again after the UI
    /// culture changes so captions and column widths follow it.
    /// </summary>
    public class ReportOptionsControl : UserControl, ITranslator
    {
        #region Private Fields: Tab Page Controls

        private TableLayoutPanel _descriptionPanel;
        private CaptionLabel _descriptionLabel;
        private CaptionLabel _descriptionValueLabel;
        private CaptionLabel _descriptionOverrideLabel;
        private UltraTextEditor _descriptionUltraTextEditor;
        private TabControl _optionsTabControl;
        private TabPage _selectionTabPage;
        private Panel _datesPanel;
        private CaptionHeaderLabel _datesHeaderLabel;
        private DateRangePanel _dateRangePanel;
        private Panel _filterPanel;
        private CaptionHeaderLabel _filteringHeaderLabel;
        private Panel _filterContainerPanel;
        private TabPage _layoutTabPage;
        private TableLayoutPanel _layoutPanel;
        private CaptionLabel _sortOnLabel;
        private CaptionLabel _directionLabel;
        private CaptionLabel _pageBreaksLabel;
        private UltraDataSource _optionsUltraDataSource;

        #endregion

        #region Private Fields: Layout Controls

        /// <summary>
        /// Dynamic option controls keyed by control Name. A ComboBox or CheckComboNumeric option's
        /// OptionName maps to its drop-down or calculator, while its caption label and check editor
        /// sit under the suffixed names "_Label" and "_CheckBox". Because entries are added with
        /// Dictionary.Add, two controls with the same name throw.
        /// </summary>
        private readonly Dictionary<string, Control> _customOptionControls = new Dictionary<string, Control>();
        private readonly List<Control> _customOptionControlsDisableIfSelectedDetailLine2 = new List<Control>();
        /// <summary>
        /// Style object of the 8-pixel spacer row above the detail-by row, kept so LoadDetailBy can
        /// collapse it to 0 when the layout has no group levels and restore it otherwise.
        /// </summary>
        private readonly RowStyle _detailBySpacerRowStyle;
        /// <summary>
        /// Designer heights of the spacer row and the detail-by row, read once in the constructor.
        /// Their sum (8 + 24 = 32 with the designer values) is the height of every custom option
        /// row, and the spacer height is added to each custom control's top margin.
        /// </summary>
        private readonly float _detailBySpacerRowHeight;
        private readonly float _detailByOptionRowHeight;
        /// <summary>
        /// Number of designer rows (9); custom option rows start at this index, and RowCount must
        /// equal it whenever no custom rows exist.
        /// </summary>
        private readonly int _firstCustomOptionRowIndex;
        /// <summary>
        /// Read by OnLoad when initializing the group controllers and by LoadGroupBys for the page
        /// breaks header, so DisablePageBreaks only reaches the controllers when called before the
        /// control loads.
        /// </summary>
        private bool _enablePageBreaks = true;

        #endregion

        /// <summary>
        /// Static caches shared by every instance: the translated captions accepted for ComboBox
        /// and CheckComboNumeric custom options. RefreshCaptionLabelTextLists rebuilds them only
        /// when the UI culture name differs from the stored one.
        /// </summary>
        private static string _previousLanguageName;
        private static ReadOnlyCollection<string> _labelDropDownTextList;
        private static ReadOnlyCollection<string> _checkDropDownTextList;

        /// <summary>
        /// Taken from ServiceManager in OnLoad; stays null in design mode.
        /// </summary>
        IDataService _dataService;
        /// <summary>
        /// Custom field rows of the finance and miscellaneous code types, handed to the formulas
        /// that fill the group-by and detail-by lists.
        /// </summary>
        private DataTable _customFields;
        /// <summary>
        /// Layout currently shown. Set by LoadUserOptions and cleared by ReleaseData;
        /// BuildUserOptions and all layout tab loading read it.
        /// </summary>
        private CustomReportLayout _customLayout;
        /// <summary>
        /// Created on the first layout that has filtering and reused for later layouts until
        /// ReleaseData disposes it.
        /// </summary>
        private ReportOptionsFilterContainerControl _filterContainer;
        /// <summary>
        /// Filter ID last loaded or chosen; 0 means none, which makes BuildFilterData take the
        /// container's current filter even when nothing was edited.
        /// </summary>
        private int _currentFilterKey;
        private FilterConfigurationDataSet _currentFilterData;
        /// <summary>
        /// Indexed by group level: 0 is the detail-by row (table row 8) and 1 to 6 are the group
        /// rows (table rows 1 to 6).
        /// </summary>
        private ReadOnlyCollection<GroupByController> _groupByControllers;
        /// <summary>
        /// Same object as element 0 of _groupByControllers.
        /// </summary>
        private readonly GroupByController _detailByController;

        /// <summary>
        /// InitializeComponent ends by assigning the marker string to Text, and the Text override
        /// turns that assignment into building _groupByControllers. The collection is null here
        /// only if that assignment did not run, and then the constructor throws. The row indexes 7
        /// and 8 and the count 9 must match the row styles InitializeComponent gives _layoutPanel.
        /// </summary>
        public ReportOptionsControl()
        {
            InitializeComponent();

            if (_groupByControllers == null)
            {
                throw new InvalidOperationException();
            }

            _detailByController = _groupByControllers[0];

            _detailBySpacerRowStyle = _layoutPanel.RowStyles[7];
            _detailBySpacerRowHeight = _detailBySpacerRowStyle.Height;
            _detailByOptionRowHeight = _layoutPanel.RowStyles[8].Height;
            _firstCustomOptionRowIndex = 9;

            ValidateLayoutPanelRowCount();
        }

        #region Overrides

        // ReSharper disable once FlagArgument
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // The marker string is consumed rather than stored. On the first assignment, while
                // the collection is null, it builds the seven controllers, each bound to its table
                // row. Any other value, or the marker once the collection exists, goes to
                // base.Text. This runs inside InitializeComponent after _layoutPanel already has
                // its row styles.
                if (_groupByControllers == null && value == "InitializeGroupByControllerCollection -- DO NOT DELETE!")
                {
                    _groupByControllers =
                        new List<GroupByController>
                            {
                                new GroupByController(_layoutPanel, 8), // Detail By
                                new GroupByController(_layoutPanel, 1), // Group 1
                                new GroupByController(_layoutPanel, 2), // Group 2
                                new GroupByController(_layoutPanel, 3), // Group 3
                                new GroupByController(_layoutPanel, 4), // Group 4
                                new GroupByController(_layoutPanel, 5), // Group 5
                                new GroupByController(_layoutPanel, 6), // Group 6
                            }.AsReadOnly();
                }
                else
                {
                    base.Text = value;
                }
            }
        }

        // ReSharper disable once FlagArgument
        protected override void Dispose(bool disposing)
        {
            // The UltraDataSource is created on components, so disposing the container also
            // releases the options data source.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Everything below is skipped in the designer, so _dataService stays null there.
            if (!DesignMode)
            {
                _dataService = ServiceManager.CurrentDataService;

                // The selection tab may already be gone through RemoveSelectionTab, which disposes
                // the date range panel with it.
                if (_selectionTabPage != null)
                {
                    _dateRangePanel.Initialize(this);
                }

                for (int i = 0; i < _groupByControllers.Count; i++)
                {
                    var groupByController = _groupByControllers[i];

                    // Level 0 is the detail-by row. It never offers page breaks and uses its own
                    // value-changed handler, which also re-evaluates the group rows. Levels 1 to 6
                    // follow _enablePageBreaks.
                    if (i == 0)
                    {
                        // DetailBy
                        groupByController.Initialize(i, _optionsUltraDataSource,
                                                    DetailByDropDownList_ValueChanged,
                                                    enablePageBreaks: false);
                    }
                    else
                    {
                        // GroupBy1-6
                        groupByController.Initialize(i, _optionsUltraDataSource,
                                                    GroupByDropDownList_ValueChanged,
                                                    enablePageBreaks: _enablePageBreaks);
                    }
                }

                // Adds the single root row of the "Options" band. Every later GetChildRows call
                // goes through Rows[0], so this must happen before any layout is loaded.
                _optionsUltraDataSource.Rows.Add();

                ReloadCustomFields();
            }
        }
        #endregion Overrides

        /// <summary>
        /// Reapplies every caption for the current UI culture and resizes the first two layout
        /// columns to fit the translated text.
        /// </summary>
        public void PerformTranslation()
        {
            _descriptionLabel.Text = ReportStrings.Report_Description;
            _descriptionOverrideLabel.Text = ReportStrings.Report_DescriptionOverride;

            if (_selectionTabPage != null)
            {
                _selectionTabPage.Text = ReportStrings.ReportOption_Selection;
            }

            _datesHeaderLabel.Text = ReportStrings.ReportOption_Dates;
            _filteringHeaderLabel.Text = ReportStrings.ReportOption_Filtering;
            _layoutTabPage.Text = ReportStrings.ReportOption_Layout;
            _sortOnLabel.Text = ReportStrings.ReportOption_SortOn;
            _directionLabel.Text = ReportStrings.ReportOption_Direction;
            _pageBreaksLabel.Text = ReportStrings.ReportOption_PageBreaks;

            RefreshCaptionLabelTextLists();

            // Column 0 gets the widest caption among the group-by captions and the accepted
            // ComboBox caption. Column 1 widens only if the widest CheckComboNumeric check editor,
            // which spans columns 0 and 1, would overflow them, and it never shrinks. With column
            // 0 at 140 and a 300-pixel check editor, column 1 becomes max(300 - 140, 124) = 160.
            _layoutPanel.ColumnStyles[0].Width = GetCaptionLabelMaxWidth(_labelDropDownTextList, GroupByController.CaptionLabelTextList);
            _layoutPanel.ColumnStyles[1].Width =
                Math.Max(GetCheckEditorMaxWidth(_checkDropDownTextList) - (int)_layoutPanel.ColumnStyles[0].Width, (int)_layoutPanel.ColumnStyles[1].Width);

            // With a layout loaded and shown, the current choices are read back and loaded again,
            // so the rebuilt controls pick up the new captions without losing the user's entries.
            // Focus is first moved out of the filter container, whose contents the reload loads
            // again.
            if (_customLayout != null && Visible)
            {
                if (_selectionTabPage != null && ContainsFocus && FilterControls.IsFilterContainer(ActiveControl))
                {
                    _dateRangePanel.SetFocus();
                }

                LoadUserOptions(_customLayout, BuildUserOptions());
            }
        }

        /// <summary>
        /// Returns a new read-only list holding the description table and the layout table on each
        /// call.
        /// </summary>
        public ReadOnlyCollection<TableLayoutPanel> TableLayoutPanels
        {
            get { return new List<TableLayoutPanel> { _descriptionPanel, _layoutPanel }.AsReadOnly(); }
        }

        #region Module Level Methods: Static

        /// <summary>
        /// True when the layout's licensed report definition is one of the six scheduling
        /// definitions; BuildDefaultDetailLineOption uses it to pick scheduling defaults.
        /// </summary>
        public static bool IsSchedulingReport([NotNull] CustomReportLayout customLayout)
        {
            var reportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;

            return reportDefinitionGuid.Equals(ReportDefinition.CalendarListGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.ScheduleItemDetailGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.ScheduleItemListGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.StaffCapacityAnalysisGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid);
        }

        /// <summary>
        /// True for the two Digita VAT definitions; BuildDefaultDetailLineOption uses it to pick
        /// VAT date defaults.
        /// </summary>
        public static bool IsDigitaVATReport([NotNull] CustomReportLayout customLayout)
        {
            var reportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;

            return reportDefinitionGuid.Equals(ReportDefinition.Digita_VATDetailGuid) ||
                   reportDefinitionGuid.Equals(ReportDefinition.Digita_VATSummaryGuid);
        }

        public static UserReportOptions BuildDefaultOptions(CustomReportLayout customLayout)
        {
            var userOptions = CreateUserReportOptions(customLayout, withPredefinedGroups: true);

            ReportOptionFormulas.DefaultOptions(userOptions, customLayout);
            BuildDefaultDetailLineOption(1, userOptions, customLayout);
            BuildDefaultDetailLineOption(2, userOptions, customLayout);
            customLayout.AddLayoutOptionsToUserOptions(userOptions);

            DefaultComboBoxUserOptions(userOptions, customLayout);

            return userOptions;
        }

        #endregion

        /// <summary>
        /// Test entry point. It runs OnLoad directly rather than through a load event, then
        /// translations and filter services; formula initialization uses the data service OnLoad
        /// fetched.
        /// </summary>
        public void InitializeForTests(bool testingReportOptionFormulas)
        {
            OnLoad(new EventArgs());
            PerformTranslation();
            FilterControls.InitializeForTests();

            if (testingReportOptionFormulas)
            {
                ReportOptionFormulas.InitializeForTests(_dataService);
            }
        }

        #region Non-Public Methods

        #region Helper Method: FilterControls

        /// <summary>
        /// Filter handling for the selection tab; each method takes the owning control as THIS.
        /// </summary>
        private static class FilterControls
        {
            internal static bool IsFilterContainer(Control control)
            {
                return control is FilterContainer;
            }

            /// <summary>
            /// Does nothing when no container was ever created. Otherwise binding is suspended
            /// before the data source is cleared and detached. The container and the cached filter
            /// dataset are then disposed and the key is reset to 0, so the next load creates a new
            /// container.
            /// </summary>
            internal static void ReleaseData(ReportOptionsControl THIS)
            {
                if (THIS._filterContainer != null)
                {
                    THIS._filterContainer.SuspendDataBindingBeforeClearingOutDataSource();

                    THIS._filterContainer.DataSource.ClearAndDispose();
                    THIS._filterContainer.DataSource = null;

                    THIS._filterContainer.Dispose();
                    THIS._filterContainer = null;

                    THIS._currentFilterData.ClearAndDispose();
                    THIS._currentFilterData = null;

                    THIS._currentFilterKey = 0;
                }
            }

            internal static void InitializeForTests()
            {
                CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            }

            internal static bool LoadControlsAndOptions(ReportOptionsControl THIS, [NotNull] UserReportOptions options)
            {
                // The filter panel shows only when filtering isn't disabled. Height is set to 0
                // and AutoSize follows visibility, so a hidden panel takes no space and a shown
                // one grows back to its content.
                bool showFilterContainer = THIS._customLayout.Options.FilterBase != FilterBase.Disabled;
                THIS._filterPanel.AutoSize = showFilterContainer;
                THIS._filterPanel.Height = 0;
                THIS._filterPanel.Visible = showFilterContainer;

                if (showFilterContainer)
                {
                    if (THIS._filterContainer == null)
                    {
                        THIS._filterContainer = new ReportOptionsFilterContainerControl();
                        THIS._filterContainerPanel.Controls.Add(THIS._filterContainer);
                    }

                    // Holding Shift while the options load discards the stored filter data.
                    if (ReportUtility.PressingTheShiftKey)
                    {
                        options.ClearFilterData();
                    }

                    THIS._currentFilterKey = options.FilterKey;
                    THIS._currentFilterData = options.FilterDataSet;

                    // Incomplete lines are deleted while walking backwards. AcceptChanges then
                    // commits the deletions, so the container receives only complete lines and no
                    // pending changes.
                    for (int i = THIS._currentFilterData.FilterLine.Count - 1; i >= 0; i--)
                    {
                        FilterConfigurationDataSet.FilterLineRow filterLineRow = THIS._currentFilterData.FilterLine[i];

                        if (!filterLineRow.IsFilterLineComplete())
                        {
                            filterLineRow.Delete();
                        }
                    }
                    THIS._currentFilterData.AcceptChanges();

                    THIS._filterContainer.LoadContainer(THIS._customLayout.Options.FilterBase, THIS._currentFilterKey, THIS._currentFilterData);
                }

                return showFilterContainer;
            }

            /// <summary>
            /// Writes the filter key and filter data into options. The cached data is reused unless
            /// the container is dirty or no key exists yet; in either case the edit is ended and
            /// the key is taken from the container. Only a dirty container produces new data: a
            /// copy without permanent system filter records, filled with the chosen filter, its
            /// complete lines and their subfilters, plus the FilterSelect rows of each copied line.
            /// </summary>
            internal static void BuildFilterData(ReportOptionsControl THIS, [NotNull] UserReportOptions options)
            {
                if (THIS._customLayout.Options.FilterBase != FilterBase.Disabled)
                {
                    var currentFilterData = THIS._currentFilterData;

                    if (THIS._filterContainer.IsDirty || THIS._currentFilterKey == 0)
                    {
                        THIS._filterContainer.EndCurrentEdit();

                        THIS._currentFilterKey = THIS._filterContainer.CurrentFilterID;

                        if (THIS._filterContainer.IsDirty)
                        {
                            FilterConfigurationDataSet filterData = THIS._filterContainer.DataSource;

                            currentFilterData = UserReportOptions.CreateFilterDataWithoutPermanentSystemFilterRecords(filterData);

                            // LoadFilters copies from its first argument into its second, so the
                            // container's data is the source here and the new dataset is the
                            // target.
                            LoadFilters(filterData, currentFilterData, THIS._currentFilterKey);

                            foreach (var filterLineRow in currentFilterData.FilterLine)
                            {
                                // ReSharper disable once UseIndexedProperty
                                currentFilterData.Merge(filterData.FilterSelect.Select(PracticeFormula.FormatSelectEquals("FilterLineID", filterLineRow.FilterLineID)));
                            }
                        }
                    }

                    options.FilterKey = THIS._currentFilterKey;
                    options.FilterDataSet = currentFilterData;
                }
            }

            /// <summary>
            /// Merges the filter row with ID filterKey from the first dataset into the second, then
            /// merges that filter's complete lines. When a complete line points to a subfilter not
            /// yet in the target, the subfilter is copied first by recursion. Each filter row is
            /// merged before its lines are walked, so a subfilter that is already copied, including
            /// one that refers back to an ancestor, is not visited again.
            /// </summary>
            private static void LoadFilters(FilterConfigurationDataSet currentFilterData, FilterConfigurationDataSet filterData, int filterKey)
            {
                filterData.Merge(new DataRow[] { currentFilterData.Filter.FindByFilterID(filterKey) });

                var filterLineRows = (FilterConfigurationDataSet.FilterLineRow[])
                    currentFilterData.FilterLine.Select(PracticeFormula.FormatSelectEquals("FilterID", filterKey));

                var completeFilterLineRows = new ArrayList();

                foreach (var filterLineRow in filterLineRows)
                {
                    if (filterLineRow.IsFilterLineComplete())
                    {
                        if (!filterLineRow.IsSubfilterFilterIDNull() && filterData.Filter.Select(PracticeFormula.FormatSelectEquals("FilterID", filterLineRow.SubfilterFilterID)).Length == 0)
                        {
                            LoadFilters(currentFilterData, filterData, filterLineRow.SubfilterFilterID);
                        }

                        completeFilterLineRows.Add(filterLineRow);
                    }
                }

                filterData.Merge((FilterConfigurationDataSet.FilterLineRow[])completeFilterLineRows.ToArray(typeof(FilterConfigurationDataSet.FilterLineRow)));
            }
        }
        #endregion Helper Method: FilterControls

        #region Helper Method: CustomControls

        /// <summary>
        /// Builds, reads and writes the layout-specific option controls kept in
        /// _customOptionControls.
        /// </summary>
        private static class CustomControls
        {
            /// <summary>
            /// Queries custom fields whose type key is FinanceCode or MiscellaneousCode.
            /// </summary>
            internal static DataTable GetCustomFields(IDataService dataService)
            {
                return dataService.QueryTable((Entities.CustomField.Restrict(Fields.CustomFieldTypeKey.In(CustomFieldType.FinanceCode, CustomFieldType.MiscellaneousCode))));
            }

            internal static void HandleCustomOptionControlsDisableIfSelectedDetailLine2(ReportOptionsControl THIS)
            {
                foreach (var control in THIS._customOptionControlsDisableIfSelectedDetailLine2)
                {
                    control.Enabled = THIS._dateRangePanel.DetailLine2NotSelected;

                    if (!control.Enabled)
                    {
                        var checkEditor = GetCheckEditor(control);

                        if (checkEditor != null)
                        {
                            checkEditor.Checked = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Makes two passes over the layout's custom options. The first creates a table row of
            /// controls for each visible option. The second wires the DisableIfSelected rules,
            /// which can only run once every control exists, because a rule may name an option that
            /// appears later in the list.
            /// </summary>
            internal static void LoadCustomControls(ReportOptionsControl THIS)
            {
                var culture = Formatter.CurrentUICulture;
                var glossaryTerms = GlossaryTerms.Instance;

                foreach (var customReportOption in THIS._customLayout.Options.CustomReportOptions)
                {
                    // The PrintCharts option is hidden when the report contains no chart control.
                    if (customReportOption.OptionName == "PrintCharts")
                    {
                        customReportOption.Hide(!THIS._customLayout.Report.ContainsControlType(typeof(ChartControl)));
                    }

                    if (!customReportOption.IsHidden)
                    {
                        var name = customReportOption.OptionName;
                        var caption = customReportOption.GetTranslatedCaption(glossaryTerms, culture);
                        CaptionLabel captionLabel;

                        // Option types other than these three get no controls.
                        switch (customReportOption.ControlType)
                        {
                            case CustomReportOptionControlType.CheckBox:
                                THIS.AddCustomControls(
                                    new List<Control>
                                        {
                                            GetCustomCheckEditor(name, caption)
                                        }
                                );
                                break;

                            case CustomReportOptionControlType.ComboBox:
                                // ValidateCaption throws NotSupportedException unless the caption
                                // is one of those PerformTranslation measured for column 0, so a
                                // caption column 0 was not sized for is rejected.
                                ValidateCaption(_labelDropDownTextList, caption);

                                captionLabel = GetCustomCaptionLabel(name + "_Label", caption);

                                THIS.AddCustomControls(
                                    new List<Control>
                                        {
                                            captionLabel,
                                            GetCustomDropDownList(name, THIS._optionsUltraDataSource)
                                        }
                                );
                                break;

                            case CustomReportOptionControlType.CheckComboNumeric:
                                // The same rule is applied against the check editor list. The
                                // check editor spans columns 0 and 1, the width PerformTranslation
                                // sized for this list.
                                ValidateCaption(_checkDropDownTextList, caption);

                                var checkEditor = GetCustomCheckEditor(name + "_CheckBox", caption);

                                THIS.AddCustomControls(
                                    new List<Control>
                                        {
                                            checkEditor,
                                            GetCustomCalculatorDropDown(name, checkEditor)
                                        }
                                );
                                break;
                        }
                    }
                }

                // Rules are looked up by OptionName, so a ComboBox or CheckComboNumeric option
                // resolves to its drop-down or calculator, never to its label or check editor.
                foreach (var customReportOption in THIS._customLayout.Options.CustomReportOptions)
                {
                    if (!customReportOption.IsHidden && customReportOption.DisableIfSelected != null)
                    {
                        var control = THIS._customOptionControls[customReportOption.OptionName];

                        if (customReportOption.DisableIfSelected == "DetailLine2")
                        {
                            THIS._customOptionControlsDisableIfSelectedDetailLine2.Add(control);
                        }
                        else
                        {
                            Control disableIfSelectedControl;
                            // Otherwise both sides must resolve to check editors, either directly
                            // or through a calculator's Tag, and checking the named option then
                            // disables and unchecks this one. A named option without a control,
                            // such as a hidden one, leaves the rule unapplied, while a drop-down
                            // on either side throws.
                            if (THIS._customOptionControls.TryGetValue(customReportOption.DisableIfSelected, out disableIfSelectedControl))
                            {
                                var controlCheckEditor = GetCheckEditor(control);
                                var disableIfSelectedCheckEditor = GetCheckEditor(disableIfSelectedControl);

                                if (controlCheckEditor != null && disableIfSelectedCheckEditor != null)
                                {
                                    HandleCheckedChanged(disableIfSelectedCheckEditor, controlCheckEditor);
                                }
                                else
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                    }
                }

                HandleCustomOptionControlsDisableIfSelectedDetailLine2(THIS);
            }

            /// <summary>
            /// Copies stored values into the controls whose names match; stored options for hidden
            /// options are skipped. For a calculator, the value is set first and its check editor
            /// is then ticked only when the value is not null. Through the CheckedChanged handler,
            /// that tick also decides whether the calculator is enabled.
            /// </summary>
            internal static void LoadUserOptions(ReportOptionsControl THIS, [NotNull] UserReportOptions options)
            {
                foreach (var userCustomOptions in options.CustomOptions)
                {
                    Control control;
                    if (THIS._customOptionControls.TryGetValue(userCustomOptions.Name, out control))
                    {
                        var customCheckEditor = control as CaptionUltraCheckEditor;
                        if (customCheckEditor != null)
                        {
                            customCheckEditor.Checked = userCustomOptions.ValueAsBoolean;
                        }
                        else
                        {
                            var customDropDownList = control as CommonDropDownList;
                            if (customDropDownList != null)
                            {
                                customDropDownList.Value = userCustomOptions.Value;
                            }
                            else
                            {
                                var customCalculatorDropDown = control as SmartCalculatorDropDown;
                                if (customCalculatorDropDown != null)
                                {
                                    customCalculatorDropDown.Value = userCustomOptions.ValueAsDecimal;
                                    HandleValueChanged(customCalculatorDropDown);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Produces one user option per custom report option, in layout order. Hidden options
            /// keep the value CreateUserCustomOption gave them. Visible ones read their control,
            /// which must exist under the option name for the indexer to succeed.
            /// </summary>
            internal static UserCustomOptionsCollection BuildUserOptions(ReportOptionsControl THIS)
            {
                UserCustomOptionsCollection result = new UserCustomOptionsCollection();

                foreach (var customReportOption in THIS._customLayout.Options.CustomReportOptions)
                {
                    var userCustomOption = customReportOption.CreateUserCustomOption();

                    if (!customReportOption.IsHidden)
                    {
                        var control = THIS._customOptionControls[customReportOption.OptionName];

                        switch (customReportOption.ControlType)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            case CustomReportOptionControlType.CheckBox:
                                userCustomOption.SetValue(((CaptionUltraCheckEditor)control).Checked);
                                break;

                            case CustomReportOptionControlType.ComboBox:
                                userCustomOption.SetValue(((CommonDropDownList)control).Value);
                                break;

                            case CustomReportOptionControlType.CheckComboNumeric:
                                userCustomOption.SetValue(((SmartCalculatorDropDown)control).DecimalValue);
                                break;
                        }
                    }

                    result.Add(userCustomOption);
                }

                return result;
            }

            private static CaptionLabel GetCustomCaptionLabel(string controlName, string caption)
            {
                var result = new CaptionLabel
                {
                    Name = controlName,
                    Text = caption
                };

                result.AutoSize = true;
                result.Dock = DockStyle.Fill;
                result.Margin = new Padding(0, 0, 4, 1);

                return result;
            }

            private static CaptionUltraCheckEditor GetCustomCheckEditor(string controlName, string caption)
            {
                var result = new CaptionUltraCheckEditor
                {
                    Name = controlName,
                    Text = caption
                };

                result.AutoSize = true;
                result.Dock = DockStyle.Left;
                result.Margin = new Padding(0, 1, 0, 2);

                return result;
            }

            /// <summary>
            /// Each ComboBox option gets its own child band, named after the option, under the root
            /// "Options" row. On a reload the band already exists and its rows are cleared. The
            /// first time, GetChildRows throws ArgumentException, and the band is then created with
            /// Display and Value columns.
            /// </summary>
            private static CommonDropDownList GetCustomDropDownList(string optionName, UltraDataSource optionsUltraDataSource)
            {
                string optionBandName = optionName;
                UltraDataRowsCollection optionListRows;
                try
                {
                    optionListRows = optionsUltraDataSource.Rows[0].GetChildRows(optionBandName);
                    optionListRows.Clear();
                }
                catch (ArgumentException)
                {
                    UltraDataBand optionFieldListBand = new UltraDataBand(optionBandName);

                    optionFieldListBand.Columns.AddRange(
                        new[]
                            {
                                new UltraDataColumn("Display"),
                                new UltraDataColumn("Value"),
                            }
                    );

                    optionsUltraDataSource.Band.ChildBands.AddRange(new[] { optionFieldListBand });

                    optionListRows = optionsUltraDataSource.Rows[0].GetChildRows(optionBandName);
                }

                // The option list is a set of key/value pairs: the pair's value is shown and its
                // key is stored as the option value.
                foreach (var option in UserCustomOption.GetComboBoxOptionList(optionName, Formatter.CurrentUICulture))
                {
                    var row = optionListRows.Add();

                    row["Display"] = option.Value;
                    row["Value"] = option.Key;
                }

                // Grid layout of the drop-down: no column headers, and the Value column hidden.
                UltraGridBand optionListBand = new UltraGridBand(optionBandName, -1);
                UltraGridColumn displayColumn = new UltraGridColumn("Display");
                UltraGridColumn valueColumn = new UltraGridColumn("Value");

                optionListBand.ColHeadersVisible = false;
                displayColumn.Header.VisiblePosition = 0;
                valueColumn.Header.VisiblePosition = 1;
                valueColumn.Hidden = true;

                optionListBand.Columns.AddRange(
                    new object[]
                        {
                            displayColumn,
                            valueColumn
                        }
                );

                var result = new CommonDropDownList();
                result.AllowPopupMenu = false;
                // DataMember walks from the root band key "Options" down to this option's band.
                result.DataMember = "Options." + optionBandName;
                result.DataSource = optionsUltraDataSource;

                result.DisplayLayout.BandsSerializer.Add(optionListBand);
                result.DisplayLayout.Override.CellAppearance = new Infragistics.Win.Appearance { BorderAlpha = Infragistics.Win.Alpha.Transparent };
                result.DisplayLayout.Override.RowAppearance = new Infragistics.Win.Appearance { BorderColor = System.Drawing.SystemColors.ControlDark };

                result.DisplayMember = "Display";
                result.Dock = DockStyle.Fill;
                // DropDownList style together with RequireValidEntry limits the value to entries
                // in the list.
                result.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
                // A list with one entry, or none, is shown but disabled, so there is nothing for
                // the user to change.
                result.Enabled = optionListRows.Count > 1;
                result.Margin = new Padding(0, 0, 4, 2);
                result.Name = optionName;
                result.RequireValidEntry = true;
                result.ValueMember = "Value";

                return result;
            }

            /// <summary>
            /// Builds the numeric half of a CheckComboNumeric option. It starts disabled and
            /// carries its check editor in Tag, where GetCheckEditor finds it. Leaving edit mode
            /// ticks the check editor when a value is present and unticks it when the value is
            /// cleared. Ticking the check editor enables the calculator; unticking it disables the
            /// calculator and clears its value.
            /// </summary>
            private static SmartCalculatorDropDown GetCustomCalculatorDropDown(string optionName, CaptionUltraCheckEditor checkEditor)
            {
                var result = new SmartCalculatorDropDown
                {
                    AllowDBNull = true,
                    Appearance = new Infragistics.Win.Appearance { TextHAlign = Infragistics.Win.HAlign.Right },
                    CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.TextItemsWithClearButton,
                    CalculatorShowMemoryButtons = false,
                    Dock = DockStyle.Fill,
                    Enabled = false,
                    ImpliedDecimal = ImpliedDecimalType.Rate,
                    Margin = new Padding(0, 0, 4, 2),
                    Name = optionName,
                    Tag = checkEditor,
                };

                // ReSharper disable once InconsistentNaming
                SmartCalculatorDropDown _result = result;
                result.AfterExitEditMode += (sender, args) => HandleValueChanged(_result);

                HandleCheckedChanged(checkEditor, result);

                return result;
            }

            /// <summary>
            /// Returns the check editor itself, the check editor stored in a calculator's Tag, or
            /// null for any other control such as a drop-down or label.
            /// </summary>
            private static CaptionUltraCheckEditor GetCheckEditor(Control customControl)
            {
                var customCheckEditor = customControl as CaptionUltraCheckEditor;

                return customCheckEditor ?? GetCheckEditor(customControl as SmartCalculatorDropDown);
            }

            private static CaptionUltraCheckEditor GetCheckEditor(SmartCalculatorDropDown calculatorDropDown)
            {
                // Null in gives null out; a calculator whose Tag is not a check editor makes the
                // cast throw.
                return calculatorDropDown == null ? null : (CaptionUltraCheckEditor)calculatorDropDown.Tag;
            }

            /// <summary>
            /// Keeps the check editor ticked exactly when the calculator holds a value; the
            /// calculator must carry its check editor in Tag.
            /// </summary>
            private static void HandleValueChanged(SmartCalculatorDropDown calculatorDropDown)
            {
                GetCheckEditor(calculatorDropDown).Checked = (calculatorDropDown.Value != null);
            }

            /// <summary>
            /// Checking checkEditor disables otherCheckEditor and unchecks it. Unchecking
            /// re-enables it but leaves it unchecked.
            /// </summary>
            private static void HandleCheckedChanged(CaptionUltraCheckEditor checkEditor, CaptionUltraCheckEditor otherCheckEditor)
            {
                checkEditor.CheckedChanged += (sender, args) =>
                                              {
                                                  otherCheckEditor.Enabled = !checkEditor.Checked;

                                                  if (!otherCheckEditor.Enabled)
                                                  {
                                                      otherCheckEditor.Checked = false;
                                                  }
                                              };
            }

            /// <summary>
            /// The calculator is enabled only while the check editor is ticked; unticking empties
            /// it.
            /// </summary>
            private static void HandleCheckedChanged(CaptionUltraCheckEditor checkEditor, SmartCalculatorDropDown calculatorDropDown)
            {
                checkEditor.CheckedChanged += (sender, args) =>
                                              {
                                                  calculatorDropDown.Enabled = checkEditor.Checked;

                                                  if (!calculatorDropDown.Enabled)
                                                  {
                                                      calculatorDropDown.Value = null;
                                                  }
                                              };
            }
        }
        #endregion Helper Method: CustomControls

        /// <summary>
        /// Measures each distinct text from either list with one reusable label. It returns the
        /// largest preferred width plus the horizontal margin, or 0 when both lists are empty. For
        /// texts of 100 and 130 pixels and a 4-pixel horizontal margin, the result is 134.
        /// </summary>
        internal static int GetCaptionLabelMaxWidth(ReadOnlyCollection<string> textList, ReadOnlyCollection<string> captionLabelTextList)
        {
            int result = 0;

            var captionLabel = new CaptionLabel();
            foreach (var text in captionLabelTextList.Union(textList))
            {
                captionLabel.Text = text;
                result = Math.Max(result, captionLabel.PreferredWidth + captionLabel.Margin.Horizontal);
            }

            return result;
        }

        /// <summary>
        /// Works the same way for check editors; with AutoSize on, Width follows the text set on
        /// each pass.
        /// </summary>
        private static int GetCheckEditorMaxWidth(ReadOnlyCollection<string> textList)
        {
            int result = 0;

            var checkEditor = new CaptionUltraCheckEditor { AutoSize = true };
            foreach (var text in textList)
            {
                checkEditor.Text = text;
                result = Math.Max(result, checkEditor.Width + checkEditor.Margin.Horizontal);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the static caption lists only when the UI culture name has changed since the
        /// last build, so repeated calls in one language do no work. Each list holds a single
        /// translated caption, so only that ComboBox caption and that CheckComboNumeric caption
        /// pass ValidateCaption. The group-by and detail line controllers refresh their own lists
        /// at the same point. The language name is stored last, so a failure part way leaves the
        /// next call to retry.
        /// </summary>
        private static void RefreshCaptionLabelTextLists()
        {
            CultureInfo currentCulture = Formatter.CurrentUICulture;

            if (_previousLanguageName != currentCulture.Name)
            {
                var glossaryTerms = GlossaryTerms.Instance;

                _labelDropDownTextList = new List<string>
                {
                    glossaryTerms.Translate(UserCustomOption.GetCaption("LedgerEntryDebitCredit", currentCulture))
                }.AsReadOnly();

                _checkDropDownTextList = new List<string>
                {
                    glossaryTerms.Translate(UserCustomOption.GetCaption("IncludeStaffLessThanFilterHours", currentCulture))
                }.AsReadOnly();

                GroupByController.RefreshCaptionLabelTextList();
                DetailLineController.RefreshCaptionLabelTextList();

                _previousLanguageName = currentCulture.Name;
            }
        }

        /// <summary>
        /// Uses an exact string match through Contains; any other caption throws
        /// NotSupportedException.
        /// </summary>
        private static void ValidateCaption(ReadOnlyCollection<string> textList, string caption)
        {
            if (!textList.Contains(caption))
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Starts from the layout's predefined groups or from an empty option set, then applies the
        /// layout's default user options to it.
        /// </summary>
        private static UserReportOptions CreateUserReportOptions(CustomReportLayout customLayout, bool withPredefinedGroups)
        {
            UserReportOptions result = withPredefinedGroups
                                           ? customLayout.BuildUserOptionsWithPredefinedGroups(true)
                                           : new UserReportOptions(true);

            return customLayout.Options.DefaultUserReportOptions(result);
        }

        private static void BuildDefaultDetailLineOption(int lineNum, [NotNull] UserReportOptions userOptions, [NotNull] CustomReportLayout customLayout)
        {
            ReportOptions options = customLayout.Options;
            DetailLineOption detailLineOption = DateRangePanel.GetDetailLineOption(lineNum, userOptions, options, true);

            if (detailLineOption != null)
            {
                bool isScheduling = IsSchedulingReport(customLayout);

                bool digitaVAT = IsDigitaVATReport(customLayout);

                userOptions.ReportDateOption = isScheduling
                                                   ? ReportDateOption.PeriodEnd  // Scheduling assumes this option is always chosen.
                                                   : digitaVAT
                                                         ? ReportDateOption.PriorVATPeriodEnd
                                                         : userOptions.ReportDateOption;

                FirmSettings firms = FirmSettings.Instance;
                var reportDate = userOptions.GetActualReportDate(firms);

                if (customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
                {
                    detailLineOption.DateRange = lineNum == 1 ? DetailDateRange.RunDateAndPrevious : DetailDateRange.RunDate;
                    detailLineOption.FromDate = DetailLineController.GetDateFrom(detailLineOption.DateRange, reportDate);
                    detailLineOption.ToDate = reportDate;
                }
                else if (lineNum == 1)
                {
                    // NOTES: IF lineOne then set to previous accounting period. IF lineTwo then leave as is.
                    // Per SPE 3935 - default for vat reports is last calendar period, not last accounting period

                    var dateRange = (isScheduling ? DetailDateRange.NextSevenDays : digitaVAT ? DetailDateRange.LastCalendarPeriod : DetailDateRange.LastAccountingPeriod);

                    // The range pair is computed from the report date and firm settings, with
                    // DateOfServiceLine as the basis and Saturday as the day-of-week argument;
                    // Item1 becomes the from date and Item2 the to date.
                    var dateRangePair = DetailLineOption.GetActualDateRange(reportDate, firms, dateRange, DateRangeBasedOn.DateOfServiceLine, DayOfWeek.Saturday);

                    detailLineOption.DateRange = dateRange;
                    detailLineOption.FromDate = dateRangePair.Item1;
                    detailLineOption.ToDate = dateRangePair.Item2;
                }
                else if (userOptions.DetailLine1 != null)
                {
                    detailLineOption.DateRange = DetailDateRange.RunDate;
                    detailLineOption.FromDate = userOptions.DetailLine1.FromDate;
                    detailLineOption.ToDate = userOptions.DetailLine1.ToDate;
                }
                else
                {
                    throw new InvalidOperationException();
                }

                // The basis passed above only feeds the calculation; the stored line takes the
                // layout's default basis.
                detailLineOption.DateRangeBasedOn = options.DefaultDateRangeBasedOn;
            }
        }

        /// <summary>
        /// Rebuilds the layout tab's list data for the current layout. The two sort directions are
        /// reloaded first. The group-by bands for levels 0 to 6 are then emptied, clearing each
        /// group row's sort child rows before the group rows themselves. Group levels, detail-by
        /// and custom option controls are then filled again.
        /// </summary>
        private void LoadLayoutTabOptionControls()
        {
            UltraDataRow root = _optionsUltraDataSource.Rows[0];
            var sortDirectionRows = root.GetChildRows("SortDirection");

            sortDirectionRows.Clear();
            AddSortDirection(sortDirectionRows, SortDirection.Ascending);
            AddSortDirection(sortDirectionRows, SortDirection.Descending);

            // Level 0 is the detail-by band and levels 1 to 6 are the group bands.
            for (int i = 0; i <= 6; i++)
            {
                string groupByBandName = GroupByController.GetGroupByBandName(i);
                string sortBandName = GroupByController.GetGroupSortBandName(i);

                var groupByRows = root.GetChildRows(groupByBandName);

                for (int j = 0; j < groupByRows.Count; j++)
                {
                    groupByRows[j].GetChildRows(sortBandName).Clear();
                }

                groupByRows.Clear();
            }

            LoadGroupBys();
            LoadDetailBy();
            ClearCustomOptions();
            CustomControls.LoadCustomControls(this);
        }

        /// <summary>
        /// For each level from 1 to GroupByCount, the first options group with that level is
        /// loaded, and a missing level throws. Controllers above the count are disabled; with two
        /// levels, controllers 3 to 6 are switched off. The page breaks header shows only when page
        /// breaks are enabled and there is at least one level.
        /// </summary>
        private void LoadGroupBys()
        {
            for (int i = 1; i <= _customLayout.Options.GroupByCount; i++)
            {
                OptionsGroup optionsGroup = null;

                foreach (var optionsGrp in _customLayout.Options.OptionsGroups)
                {
                    if (optionsGrp.GroupLevel == i)
                    {
                        optionsGroup = optionsGrp;
                        break;
                    }
                }

                if (optionsGroup == null)
                {
                    throw new InvalidOperationException();
                }

                LoadGroupBy(optionsGroup);
            }

            _pageBreaksLabel.Visible = _enablePageBreaks && (_customLayout.Options.GroupByCount > 0);

            for (int i = _customLayout.Options.GroupByCount + 1; i < _groupByControllers.Count; i++)
            {
                _groupByControllers[i].EnableAndRefresh(false);
            }
        }

        /// <summary>
        /// Fills the level's list rows through ReportOptionFormulas and enables the controller for
        /// that level with its options group.
        /// </summary>
        private void LoadGroupBy([NotNull] OptionsGroup optionsGroup)
        {
            string groupByBandName = GroupByController.GetGroupByBandName(optionsGroup.GroupLevel);
            string sortBandName = GroupByController.GetGroupSortBandName(optionsGroup.GroupLevel);
            var groupByRows = _optionsUltraDataSource.Rows[0].GetChildRows(groupByBandName);

            ReportOptionFormulas.LoadGroupBy(optionsGroup.GroupBase, groupByRows, sortBandName, _dataService.License, _customFields);

            _groupByControllers[optionsGroup.GroupLevel].EnableAndRefresh(true, optionsGroup);
        }

        /// <summary>
        /// Fills the detail-by list, adds sort rows under every detail-by row, and collapses the
        /// spacer row to 0 when there are no group levels. The value-changed handler is suppressed
        /// while the controller refreshes. It is then run once explicitly, so the sort list and
        /// group rows follow the final value.
        /// </summary>
        private void LoadDetailBy()
        {
            string groupByBandName = GroupByController.GetGroupByBandName(0);
            string sortBandName = GroupByController.GetGroupSortBandName(0);
            var groupByRows = _optionsUltraDataSource.Rows[0].GetChildRows(groupByBandName);

            ReportOptionFormulas.LoadDetailBy(_customLayout, groupByRows, sortBandName, _dataService.License, _customFields);

            _detailByController.AppendSortingRowsToAllGroupingRows(groupByRows);

            _detailBySpacerRowStyle.Height = _customLayout.Options.GroupByCount > 0 ? _detailBySpacerRowHeight : 0;

            _skipDetailByDropDownListValueChanged = true;
            _detailByController.EnableAndRefresh(true);
            _skipDetailByDropDownListValueChanged = false;

            DetailByDropDownList_ValueChanged(null, null);
        }

        /// <summary>
        /// Throws unless RowCount equals the first custom row index, that is, unless only the
        /// designer rows exist.
        /// </summary>
        private void ValidateLayoutPanelRowCount()
        {
            if (_layoutPanel.RowCount != _firstCustomOptionRowIndex)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Removes the dynamic controls from the table and forgets them. It then drops every row
        /// style from the first custom row onward, last first so indexes stay valid, and resets
        /// RowCount to the remaining styles.
        /// </summary>
        private void ClearCustomOptions()
        {
            foreach (var kvp in _customOptionControls)
            {
                _layoutPanel.Controls.Remove(kvp.Value);
            }
            _customOptionControls.Clear();
            _customOptionControlsDisableIfSelectedDetailLine2.Clear();

            for (int i = _layoutPanel.RowCount - 1; i >= _firstCustomOptionRowIndex; i--)
            {
                _layoutPanel.RowStyles.RemoveAt(i);
            }

            _layoutPanel.RowCount = _layoutPanel.RowStyles.Count;

            ValidateLayoutPanelRowCount();
        }

        /// <summary>
        /// Appends one absolute-height row (spacer plus option height) and places the controls in
        /// it. A leading check editor spans two columns when a calculator follows it and all five
        /// when it stands alone. The spacer height goes into each control's top margin, so the
        /// first part of the row acts as a gap. Each control is then registered by Name.
        /// </summary>
        private void AddCustomControls(List<Control> controls)
        {
            float rowHeight = _detailBySpacerRowHeight + _detailByOptionRowHeight;

            _layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, rowHeight));
            _layoutPanel.RowCount += 1;

            var control = controls[0] as CaptionUltraCheckEditor;

            if (control != null)
            {
                _layoutPanel.SetColumnSpan(control, controls.Count > 1 ? 2 : 5);
            }

            AddCustomControls(_layoutPanel, _layoutPanel.RowCount - 1, controls);

            int extra = (int)_detailBySpacerRowHeight;
            foreach (var customControl in controls)
            {
                var margin = customControl.Margin;
                customControl.Margin = new Padding(margin.Left, margin.Top + extra, margin.Right, margin.Bottom);

                _customOptionControls.Add(customControl.Name, customControl);
            }
        }

        /// <summary>
        /// Lays the controls out left to right, advancing the column by each control's span. Tab
        /// indexes start at rowIndex × 5 + 1, giving each row its own block: row 9 gives 46 and 47
        /// to a check editor and its calculator.
        /// </summary>
        internal static void AddCustomControls([NotNull] TableLayoutPanel panel, int rowIndex, [NotNull] List<Control> controls)
        {
            int columnIndex = 0;
            int tabIndex = rowIndex * 5;

            foreach (var control in controls)
            {
                panel.Controls.Add(control, columnIndex, rowIndex);
                control.TabIndex = ++tabIndex;
                columnIndex += panel.GetColumnSpan(control);
            }
        }

        /// <summary>
        /// Direction holds the enum value and Description its text for the UI culture.
        /// </summary>
        private static void AddSortDirection([NotNull] UltraDataRowsCollection sortDirectionRows, SortDirection sortDirection)
        {
            var row = sortDirectionRows.Add();

            row["Description"] = sortDirection.GetEnumDescription(Formatter.CurrentUICulture);
            row["Direction"] = sortDirection;
        }

        /// <summary>
        /// The detail-by choice is loaded against a level-0 predefined group built from the
        /// layout's DetailBy.
        /// </summary>
        private void LoadLayoutTabDetailByUserOptions(UserReportOptions options)
        {
            PredefinedReportGroup predefinedReportGroup = new PredefinedReportGroup();
            predefinedReportGroup.GroupBy = _customLayout.Options.DetailBy;
            predefinedReportGroup.GroupLevel = 0;

            _detailByController.LoadGroupByOption(options.DetailGroup, predefinedReportGroup);
        }

        /// <summary>
        /// Nothing is loaded when the stored detail-by is the firm. Otherwise a missing group
        /// collection is replaced by an empty one on the options passed in, and levels are loaded
        /// from the highest down. Each level gets the stored group at position level - 1 if one
        /// exists, else null, together with the layout's predefined group for that level. Levels
        /// without a predefined group get their drop-down enabled before loading.
        /// </summary>
        private void LoadLayoutTabGroupByUserOptions(UserReportOptions options)
        {
            if (options.IsDetailByFirm())
            {
                return;
            }

            if (options.ReportGroups == null)
            {
                options.ReportGroups = new ReportGroupsCollection();
            }

            for (int i = _customLayout.Options.GroupByCount; i > 0; i--)
            {
                ReportGroup reportGroup = null;

                if (options.ReportGroups.Count >= i)
                {
                    reportGroup = options.ReportGroups[i - 1];
                }

                PredefinedReportGroup predefinedReportGroup = null;

                foreach (var predefinedReportGrp in _customLayout.Options.PredefinedReportGroups)
                {
                    if (predefinedReportGrp.GroupLevel == i)
                    {
                        predefinedReportGroup = predefinedReportGrp;
                        break;
                    }
                }

                var groupByController = _groupByControllers[i];

                if (predefinedReportGroup == null)
                {
                    groupByController.EnableGroupByDropDownList(true, false);
                }

                groupByController.LoadGroupByOption(reportGroup, predefinedReportGroup);
            }
        }

        /// <summary>
        /// Note that <see cref="ReportOptions.CustomReportOptions"/> and <see cref="_customOptionControls"/> should have exactly the
        /// same <see cref="CustomReportOption.OptionName"/>s and the same number of <see cref="Control"/>s.
        /// </summary>
        private void LoadLayoutTabCustomUserOptions([NotNull] UserReportOptions options)
        {
            // Combo box options missing from the stored set are first added to options, so the
            // call changes the object it is given.
            DefaultComboBoxUserOptions(options, _customLayout);

            CustomControls.LoadUserOptions(this, options);
        }

        /// <summary>
        /// For every ComboBox option, ensures a user option exists, creating it from the report
        /// option when the lookup returns null, and validates it against the report option's
        /// default value.
        /// </summary>
        private static void DefaultComboBoxUserOptions([NotNull] UserReportOptions options, [NotNull] CustomReportLayout customLayout)
        {
            foreach (var customReportOption in customLayout.Options.CustomReportOptions)
            {
                if (customReportOption.ControlType == CustomReportOptionControlType.ComboBox)
                {
                    var userOption = options.CustomOptions[customReportOption.OptionName];

                    if (userOption == null)
                    {
                        userOption = customReportOption.CreateUserCustomOption();
                        options.CustomOptions.Add(userOption);
                    }

                    userOption.ValidateComboBoxDefaultValue(customReportOption.DefaultValue);
                }
            }
        }

        /// <summary>
        /// Creates one group per level from 1 to GroupByCount, in level order, matching the
        /// position level - 1 that LoadLayoutTabGroupByUserOptions reads.
        /// </summary>
        private ReportGroupsCollection BuildGroupOptions()
        {
            ReportGroupsCollection result = new ReportGroupsCollection();

            for (int i = 1; i <= _customLayout.Options.GroupByCount; i++)
            {
                ReportGroup reportGroup = new ReportGroup();

                _groupByControllers[i].BuildGroupByOption(reportGroup);

                result.Add(reportGroup);
            }

            return result;
        }

        private void AdjustGroupByForIsDetailByFirm()
        {
            // Skipped while LoadUserOptions runs and called once at its end.
            if (_skipAdjustGroupByForIsDetailByFirm)
            {
                return;
            }

            bool groupByListValueIsBlank = _detailByController.GroupByListValueIsBlank;

            // Loop in reverse so that we know whether a higher level was set to Firm.
            for (int i = _customLayout.Options.GroupByCount; i > 0; i--)
            {
                bool groupByListIsPredefined = false;

                foreach (var predefinedReportGroup in _customLayout.Options.PredefinedReportGroups)
                {
                    if (predefinedReportGroup.GroupLevel == i)
                    {
                        groupByListIsPredefined = true;
                        break;
                    }
                }

                // A level's drop-down is enabled only when the level has no predefined group, and
                // every level is told whether the detail-by value is blank.
                _groupByControllers[i].EnableGroupByDropDownList(!groupByListIsPredefined, groupByListValueIsBlank);
            }
        }

        /// <summary>
        /// Set only around the controller refresh in LoadDetailBy.
        /// </summary>
        private bool _skipDetailByDropDownListValueChanged;
        private void DetailByDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // Ignored while LoadDetailBy refreshes the controller, or when no row is active.
            if (_skipDetailByDropDownListValueChanged || !_detailByController.GroupByListHasActiveRow)
            {
                return;
            }

            _detailByController.UpdateGroupBySort();
            AdjustGroupByForIsDetailByFirm();
        }

        private void GroupByDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // The drop-down's Tag is used as the index into _groupByControllers; other senders, or
            // a drop-down with no active row, are ignored.
            var groupByDropDownList = sender as CommonDropDownList;
            if (groupByDropDownList == null || groupByDropDownList.ActiveRow == null)
            {
                return;
            }

            var controller = _groupByControllers[(int)groupByDropDownList.Tag];
            controller.UpdateGroupBySort();
        }

        internal void ReloadCustomFields()
        {
            _customFields = CustomControls.GetCustomFields(_dataService);
        }

        /// <summary>
        /// Afterwards _customLayout is null, so PerformTranslation skips its reload, and
        /// LoadUserOptions must run again before BuildUserOptions.
        /// </summary>
        internal void ReleaseData()
        {
            _customFields?.Clear();
            _customFields = null;

            _customLayout = null;

            FilterControls.ReleaseData(this);
        }

        internal void RefreshData()
        {
            _dateRangePanel.RefreshData();
        }

        /// <summary>
        /// Must be called before the control loads for the group controllers to see it.
        /// </summary>
        internal void DisablePageBreaks()
        {
            _enablePageBreaks = false;
        }

        /// <summary>
        /// Set during LoadUserOptions so that intermediate value changes don't adjust the group
        /// drop-downs.
        /// </summary>
        private bool _skipAdjustGroupByForIsDetailByFirm;

        internal void HandleCustomOptionControlsDisableIfSelectedDetailLine2()
        {
            CustomControls.HandleCustomOptionControlsDisableIfSelectedDetailLine2(this);
        }

        internal CaptionLabel DescriptionValueLabel { get { return _descriptionValueLabel; } }

        /// <summary>
        /// Detaches and disposes the selection tab together with its date and filter panels. Later
        /// code skips all selection logic because the field is null.
        /// </summary>
        public void RemoveSelectionTab()
        {
            _optionsTabControl.Controls.Remove(_selectionTabPage);
            _selectionTabPage.Dispose();
            _selectionTabPage = null;
        }

        /// <summary>
        /// Shows the options of a layout. Caption lists are refreshed first because creating custom
        /// controls validates captions against them. Group adjustment is suppressed until
        /// everything is loaded; the finally block resets the flag even if loading throws, and the
        /// adjustment then runs once.
        /// </summary>
        public void LoadUserOptions(CustomReportLayout customLayout, UserReportOptions options, string reportDescription = null)
        {
            _customLayout = customLayout;
            RefreshCaptionLabelTextLists();

            _skipAdjustGroupByForIsDetailByFirm = true;

            try
            {
                // The description label changes only when a description is passed in.
                if (reportDescription != null)
                {
                    _descriptionValueLabel.Text = reportDescription;
                }

                _descriptionUltraTextEditor.Text = options.GetActualReportDescription(string.Empty);

                // Not all layouts have selection tabs.
                if (_selectionTabPage != null)
                {
                    // The dates panel uses the same AutoSize and zero-height collapse as the
                    // filter panel.
                    bool showDatesPanel = _dateRangePanel.LoadControlsAndOptions(_customLayout, options);
                    _datesPanel.AutoSize = showDatesPanel;
                    _datesPanel.Height = 0;
                    _datesPanel.Visible = showDatesPanel;

                    bool showFilterContainer = FilterControls.LoadControlsAndOptions(this, options);

                    // With neither dates nor filters, the selection tab is removed; it is put back
                    // as the first tab when a later layout needs it.
                    if (!showDatesPanel && !showFilterContainer)
                    {
                        _optionsTabControl.TabPages.Remove(_selectionTabPage);
                    }
                    else
                    {
                        if (!_optionsTabControl.TabPages.Contains(_selectionTabPage))
                        {
                            _optionsTabControl.TabPages.Insert(0, _selectionTabPage);
                        }

                        // The scroll minimum is the wider of the dates panel's preferred width and
                        // the filter panel's minimum width (540 in the designer), and the combined
                        // height of both panels.
                        var width = Math.Max(showDatesPanel ? _datesPanel.PreferredSize.Width : 0, showFilterContainer ? _filterPanel.MinimumSize.Width : 0);
                        _selectionTabPage.AutoScrollMinSize = new System.Drawing.Size(width, _datesPanel.Height + _filterPanel.Height);
                    }
                }

                // Controls and list data are built first, and the stored values are loaded into
                // them afterwards.
                LoadLayoutTabOptionControls();
                LoadLayoutTabGroupByUserOptions(options);
                LoadLayoutTabDetailByUserOptions(options);
                LoadLayoutTabCustomUserOptions(options);
            }
            finally
            {
                _skipAdjustGroupByForIsDetailByFirm = false;
            }

            AdjustGroupByForIsDetailByFirm();

            // The scroll extent follows the rebuilt table, whose row count varies with the custom
            // options.
            _layoutTabPage.AutoScrollMinSize = _layoutPanel.PreferredSize;
        }

        /// <summary>
        /// Builds fresh options with the layout's defaults and overwrites them from the controls; a
        /// layout must have been loaded through LoadUserOptions.
        /// </summary>
        public UserReportOptions BuildUserOptions()
        {
            UserReportOptions result = CreateUserReportOptions(_customLayout, withPredefinedGroups: false);

            string reportDescription = _descriptionUltraTextEditor.Text.Trim();
            // A blank or whitespace-only description becomes null; "  Q1 " is stored as "Q1".
            result.DescriptionOverride = reportDescription.Length > 0 ? reportDescription : null;

            // Not all layouts have selection tabs.
            if (_selectionTabPage != null)
            {
                _dateRangePanel.BuildDateRangeOptions(result, _customLayout.Options);
                FilterControls.BuildFilterData(this, result);
            }

            _detailByController.BuildGroupByOption(result.DetailGroup);
            result.ReportGroups = BuildGroupOptions();
            result.CustomOptions = CustomControls.BuildUserOptions(this);

            return result;
        }
        #endregion

        #region Designer Generated Fields

        #region Private Fields from the Windows Forms Designer

        private System.ComponentModel.IContainer components;

        #endregion Private Fields from the Windows Forms Designer

        #region Private Methods from the Windows Forms DEsigner
        /// <summary>
        /// The data source's root band "Options" has one OptionsID column. Its children are a
        /// SortDirection band with Description and an int Direction, plus one list band for
        /// detail-by and one for each of six group levels. Each list band has a sort child band,
        /// and all of them use Description and Variable columns. _layoutPanel has five columns and
        /// nine rows: headers in row 0, group rows 1 to 6, an 8-pixel spacer in row 7 and the
        /// detail-by row in row 8. The final Text assignment hands the marker string to the Text
        /// override.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand47 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("SortDirection");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn895 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn896 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Direction");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand48 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("DetailByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand49 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("DetailBySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn899 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn900 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn894 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn897 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand50 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group1ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand51 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group1BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn903 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn904 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn901 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn902 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand52 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group2ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand53 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group2BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn907 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn908 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn905 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn906 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand54 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group3ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand55 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group3BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn911 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn912 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn909 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn910 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand56 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group4ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand57 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group4BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn915 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn916 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn913 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn914 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand58 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group5ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand59 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group5BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn919 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn920 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn917 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn918 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand60 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group6ByList");
            Infragistics.Win.UltraWinDataSource.UltraDataBand ultraDataBand61 = new Infragistics.Win.UltraWinDataSource.UltraDataBand("Group6BySort");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn923 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn924 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn921 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn922 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Variable");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn893 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OptionsID");
            this._descriptionPanel = new System.Windows.Forms.TableLayoutPanel();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionValueLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionOverrideLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._optionsTabControl = new System.Windows.Forms.TabControl();
            this._selectionTabPage = new System.Windows.Forms.TabPage();
            this._filterPanel = new System.Windows.Forms.Panel();
            this._filteringHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._filterContainerPanel = new System.Windows.Forms.Panel();
            this._datesPanel = new System.Windows.Forms.Panel();
            this._datesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._dateRangePanel = new TelveTro.Practice.Reports.PrintScreen.DateRangePanel();
            this._layoutTabPage = new System.Windows.Forms.TabPage();
            this._layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._sortOnLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._directionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._pageBreaksLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._optionsUltraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._descriptionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            this._optionsTabControl.SuspendLayout();
            this._selectionTabPage.SuspendLayout();
            this._filterPanel.SuspendLayout();
            this._datesPanel.SuspendLayout();
            this._dateRangePanel.SuspendLayout();
            this._layoutTabPage.SuspendLayout();
            this._layoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._optionsUltraDataSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _descriptionPanel
            // 
            this._descriptionPanel.AutoSize = true;
            this._descriptionPanel.ColumnCount = 3;
            this._descriptionPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._descriptionPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 320F));
            this._descriptionPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._descriptionPanel.Controls.Add(this._descriptionLabel, 0, 0);
            this._descriptionPanel.Controls.Add(this._descriptionValueLabel, 1, 0);
            this._descriptionPanel.Controls.Add(this._descriptionOverrideLabel, 0, 1);
            this._descriptionPanel.Controls.Add(this._descriptionUltraTextEditor, 1, 1);
            this._descriptionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._descriptionPanel.Location = new System.Drawing.Point(0, 0);
            this._descriptionPanel.Margin = new System.Windows.Forms.Padding(0);
            this._descriptionPanel.Name = "_descriptionPanel";
            this._descriptionPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 8);
            this._descriptionPanel.RowCount = 2;
            this._descriptionPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._descriptionPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._descriptionPanel.Size = new System.Drawing.Size(638, 56);
            this._descriptionPanel.TabIndex = 0;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(8, 0);
            this._descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 1);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(130, 23);
            this._descriptionLabel.TabIndex = 0;
            // 
            // _descriptionValueLabel
            // 
            this._descriptionValueLabel.AddColon = false;
            this._descriptionValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionValueLabel.Location = new System.Drawing.Point(142, 0);
            this._descriptionValueLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this._descriptionValueLabel.Name = "_descriptionValueLabel";
            this._descriptionValueLabel.Size = new System.Drawing.Size(320, 23);
            this._descriptionValueLabel.TabIndex = 1;
            // 
            // _descriptionOverrideLabel
            // 
            this._descriptionOverrideLabel.AutoSize = true;
            this._descriptionOverrideLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionOverrideLabel.Location = new System.Drawing.Point(8, 24);
            this._descriptionOverrideLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 1);
            this._descriptionOverrideLabel.Name = "_descriptionOverrideLabel";
            this._descriptionOverrideLabel.Size = new System.Drawing.Size(130, 23);
            this._descriptionOverrideLabel.TabIndex = 2;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(142, 25);
            this._descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0, 1, 0, 2);
            this._descriptionUltraTextEditor.MaxLength = 50;
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(320, 21);
            this._descriptionUltraTextEditor.TabIndex = 3;
            // 
            // _optionsTabControl
            // 
            this._optionsTabControl.Controls.Add(this._selectionTabPage);
            this._optionsTabControl.Controls.Add(this._layoutTabPage);
            this._optionsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._optionsTabControl.Location = new System.Drawing.Point(0, 56);
            this._optionsTabControl.Name = "_optionsTabControl";
            this._optionsTabControl.SelectedIndex = 0;
            this._optionsTabControl.Size = new System.Drawing.Size(638, 376);
            this._optionsTabControl.TabIndex = 1;
            // 
            // _selectionTabPage
            // 
            this._selectionTabPage.AutoScroll = true;
            this._selectionTabPage.Controls.Add(this._filterPanel);
            this._selectionTabPage.Controls.Add(this._datesPanel);
            this._selectionTabPage.Location = new System.Drawing.Point(4, 22);
            this._selectionTabPage.Name = "_selectionTabPage";
            this._selectionTabPage.Size = new System.Drawing.Size(630, 350);
            this._selectionTabPage.TabIndex = 0;
            this._selectionTabPage.UseVisualStyleBackColor = true;
            // 
            // _filterPanel
            // 
            this._filterPanel.AutoSize = true;
            this._filterPanel.Controls.Add(this._filterContainerPanel);
            this._filterPanel.Controls.Add(this._filteringHeaderLabel);
            this._filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterPanel.Location = new System.Drawing.Point(0, 224);
            this._filterPanel.MinimumSize = new System.Drawing.Size(540, 0);
            this._filterPanel.Name = "_filterPanel";
            this._filterPanel.Padding = new System.Windows.Forms.Padding(8);
            this._filterPanel.Size = new System.Drawing.Size(630, 56);
            this._filterPanel.TabIndex = 1;
            // 
            // _filteringHeaderLabel
            // 
            this._filteringHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._filteringHeaderLabel.Location = new System.Drawing.Point(8, 8);
            this._filteringHeaderLabel.Name = "_filteringHeaderLabel";
            this._filteringHeaderLabel.Size = new System.Drawing.Size(614, 24);
            this._filteringHeaderLabel.TabIndex = 0;
            // 
            // _filterContainerPanel
            // 
            this._filterContainerPanel.AutoSize = true;
            this._filterContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterContainerPanel.Location = new System.Drawing.Point(8, 32);
            this._filterContainerPanel.Margin = new System.Windows.Forms.Padding(0);
            this._filterContainerPanel.Name = "_filterContainerPanel";
            this._filterContainerPanel.Padding = new System.Windows.Forms.Padding(3, 8, 8, 8);
            this._filterContainerPanel.Size = new System.Drawing.Size(614, 16);
            this._filterContainerPanel.TabIndex = 1;
            // 
            // _datesPanel
            // 
            this._datesPanel.AutoSize = true;
            this._datesPanel.Controls.Add(this._dateRangePanel);
            this._datesPanel.Controls.Add(this._datesHeaderLabel);
            this._datesPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._datesPanel.Location = new System.Drawing.Point(0, 0);
            this._datesPanel.Name = "_datesPanel";
            this._datesPanel.Padding = new System.Windows.Forms.Padding(8);
            this._datesPanel.Size = new System.Drawing.Size(630, 224);
            this._datesPanel.TabIndex = 0;
            // 
            // _datesHeaderLabel
            // 
            this._datesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._datesHeaderLabel.Location = new System.Drawing.Point(8, 8);
            this._datesHeaderLabel.Name = "_datesHeaderLabel";
            this._datesHeaderLabel.Size = new System.Drawing.Size(614, 24);
            this._datesHeaderLabel.TabIndex = 0;
            // 
            // _dateRangePanel
            // 
            this._dateRangePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateRangePanel.Location = new System.Drawing.Point(8, 32);
            this._dateRangePanel.Name = "_dateRangePanel";
            this._dateRangePanel.Size = new System.Drawing.Size(614, 184);
            this._dateRangePanel.TabIndex = 0;
            // 
            // _layoutTabPage
            // 
            this._layoutTabPage.AutoScroll = true;
            this._layoutTabPage.Controls.Add(this._layoutPanel);
            this._layoutTabPage.Location = new System.Drawing.Point(4, 22);
            this._layoutTabPage.Name = "_layoutTabPage";
            this._layoutTabPage.Size = new System.Drawing.Size(630, 350);
            this._layoutTabPage.TabIndex = 1;
            this._layoutTabPage.UseVisualStyleBackColor = true;
            // 
            // _layoutPanel
            // 
            this._layoutPanel.AutoSize = true;
            this._layoutPanel.ColumnCount = 5;
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._layoutPanel.Controls.Add(this._sortOnLabel, 2, 0);
            this._layoutPanel.Controls.Add(this._directionLabel, 3, 0);
            this._layoutPanel.Controls.Add(this._pageBreaksLabel, 4, 0);
            this._layoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._layoutPanel.Location = new System.Drawing.Point(0, 0);
            this._layoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._layoutPanel.Name = "_layoutPanel";
            this._layoutPanel.Padding = new System.Windows.Forms.Padding(8);
            this._layoutPanel.RowCount = 9;
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._layoutPanel.Size = new System.Drawing.Size(630, 216);
            this._layoutPanel.TabIndex = 0;
            // 
            // _sortOnLabel
            // 
            this._sortOnLabel.AutoSize = true;
            this._sortOnLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sortOnLabel.Location = new System.Drawing.Point(256, 8);
            this._sortOnLabel.Margin = new System.Windows.Forms.Padding(0);
            this._sortOnLabel.Name = "_sortOnLabel";
            this._sortOnLabel.Size = new System.Drawing.Size(124, 24);
            this._sortOnLabel.TabIndex = 0;
            // 
            // _directionLabel
            // 
            this._directionLabel.AutoSize = true;
            this._directionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._directionLabel.Location = new System.Drawing.Point(380, 8);
            this._directionLabel.Margin = new System.Windows.Forms.Padding(0);
            this._directionLabel.Name = "_directionLabel";
            this._directionLabel.Size = new System.Drawing.Size(124, 24);
            this._directionLabel.TabIndex = 1;
            // 
            // _pageBreaksLabel
            // 
            this._pageBreaksLabel.AutoSize = true;
            this._pageBreaksLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pageBreaksLabel.Location = new System.Drawing.Point(516, 8);
            this._pageBreaksLabel.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this._pageBreaksLabel.Name = "_pageBreaksLabel";
            this._pageBreaksLabel.Size = new System.Drawing.Size(106, 24);
            this._pageBreaksLabel.TabIndex = 2;
            // 
            // _optionsUltraDataSource
            // 
            ultraDataColumn896.DataType = typeof(int);
            ultraDataBand47.Columns.AddRange(new object[] {
            ultraDataColumn895,
            ultraDataColumn896});
            ultraDataBand49.Columns.AddRange(new object[] {
            ultraDataColumn899,
            ultraDataColumn900});
            ultraDataBand48.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand49});
            ultraDataBand48.Columns.AddRange(new object[] {
            ultraDataColumn894,
            ultraDataColumn897});
            ultraDataBand51.Columns.AddRange(new object[] {
            ultraDataColumn903,
            ultraDataColumn904});
            ultraDataBand50.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand51});
            ultraDataBand50.Columns.AddRange(new object[] {
            ultraDataColumn901,
            ultraDataColumn902});
            ultraDataBand53.Columns.AddRange(new object[] {
            ultraDataColumn907,
            ultraDataColumn908});
            ultraDataBand52.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand53});
            ultraDataBand52.Columns.AddRange(new object[] {
            ultraDataColumn905,
            ultraDataColumn906});
            ultraDataBand55.Columns.AddRange(new object[] {
            ultraDataColumn911,
            ultraDataColumn912});
            ultraDataBand54.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand55});
            ultraDataBand54.Columns.AddRange(new object[] {
            ultraDataColumn909,
            ultraDataColumn910});
            ultraDataBand57.Columns.AddRange(new object[] {
            ultraDataColumn915,
            ultraDataColumn916});
            ultraDataBand56.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand57});
            ultraDataBand56.Columns.AddRange(new object[] {
            ultraDataColumn913,
            ultraDataColumn914});
            ultraDataBand59.Columns.AddRange(new object[] {
            ultraDataColumn919,
            ultraDataColumn920});
            ultraDataBand58.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand59});
            ultraDataBand58.Columns.AddRange(new object[] {
            ultraDataColumn917,
            ultraDataColumn918});
            ultraDataBand61.Columns.AddRange(new object[] {
            ultraDataColumn923,
            ultraDataColumn924});
            ultraDataBand60.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand61});
            ultraDataBand60.Columns.AddRange(new object[] {
            ultraDataColumn921,
            ultraDataColumn922});
            this._optionsUltraDataSource.Band.ChildBands.AddRange(new Infragistics.Win.UltraWinDataSource.UltraDataBand[] {
            ultraDataBand47,
            ultraDataBand48,
            ultraDataBand50,
            ultraDataBand52,
            ultraDataBand54,
            ultraDataBand56,
            ultraDataBand58,
            ultraDataBand60});
            this._optionsUltraDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn893});
            this._optionsUltraDataSource.Band.Key = "Options";
            // 
            // ReportOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._optionsTabControl);
            this.Controls.Add(this._descriptionPanel);
            this.Name = "ReportOptionsControl";
            this.Size = new System.Drawing.Size(638, 432);
            this.Text = "InitializeGroupByControllerCollection -- DO NOT DELETE!";
            this._descriptionPanel.ResumeLayout(false);
            this._descriptionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            this._optionsTabControl.ResumeLayout(false);
            this._selectionTabPage.ResumeLayout(false);
            this._selectionTabPage.PerformLayout();
            this._filterPanel.ResumeLayout(false);
            this._filterPanel.PerformLayout();
            this._datesPanel.ResumeLayout(false);
            this._datesPanel.PerformLayout();
            this._dateRangePanel.ResumeLayout(false);
            this._layoutTabPage.ResumeLayout(false);
            this._layoutTabPage.PerformLayout();
            this._layoutPanel.ResumeLayout(false);
            this._layoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._optionsUltraDataSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Private Methods from the Windows Forms DEsigner

        #endregion Designer Generated Fields

    }
}
