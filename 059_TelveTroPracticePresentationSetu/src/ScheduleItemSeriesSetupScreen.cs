/*
 * Edits a ScheduleItemSeriesViewModel in a WinForms user control: how the series recurs, its
 * recurrence rule, target dates, expiration, when the next item is generated, and which project
 * and task details are copied into generated items. Nearly every editor is bound in
 * InitializeComponent to _bindingSource, and SetDataBinding points that source at the live model.
 * The model's PropertyChanged events then drive visibility, row heights and tab stops that simple
 * bindings cannot express. HideRecurrence and HideProject collapse whole sections, and
 * UpdateMinWidth keeps MinimumSize wide enough for the widest visible section plus a scrollbar.
 * PerformTranslation fills every caption from SetupStrings and glossary terms, then recomputes
 * that width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Implements ITranslator through PerformTranslation, which a host calls to (re)apply all
    /// captions after construction.
    /// </summary>
    [Screen("<ScheduleItem> Series", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
    public class ScheduleItemSeriesSetupScreen : UserControl, ITranslator
    {
        #region Fields

        /// <summary>
        /// Recurrence panel height as laid out by the designer, captured once in the constructor so
        /// OnHideProjectChanged can restore it after shrinking the panel.
        /// </summary>
        private readonly int _originalRecurrenceHeight;
        /// <summary>
        /// Backing field for HideRecurrence; only OnHideRecurrenceChanged reacts to it.
        /// </summary>
        private bool _hideRecurrence;
        /// <summary>
        /// Backing field for HideProject; read by OnHideProjectChanged and by UpdateMinWidth to
        /// decide whether the project options count toward the minimum width.
        /// </summary>
        private bool _hideProject;
        /// <summary>
        /// The bound view model, null until SetDataBinding runs; every Update* helper dereferences
        /// it, so they must not run before a model is bound.
        /// </summary>
        private ScheduleItemSeriesViewModel _model;

        /// <summary>
        /// Each of the three group makers holds its own set of check editors, so a choice in one
        /// section does not affect the editors of another section.
        /// </summary>
        private readonly CheckEditorToRadioButtonGroupMaker _recurrenceCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
        private readonly CheckEditorToRadioButtonGroupMaker _expirationCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();
        private readonly CheckEditorToRadioButtonGroupMaker _generationCheckEditorToRadioButtonGroup = new CheckEditorToRadioButtonGroupMaker();

        #endregion

        #region Designer Fields

        private IContainer components;
        private CaptionUltraCheckEditor _noRecurrenceRadioButton;
        private CaptionHeaderLabel _recurrenceHeaderLabel;
        private Panel _recurrencePanel;
        private CaptionUltraCheckEditor _useProjectTemplateRadioButton;
        private CaptionUltraCheckEditor _useSpecifiedRuleRadioButton;
        private RecurrenceControl _recurrenceControl;
        private CaptionHeaderLabel _fequencyHeaderLabel;
        private Panel _generationPanel;
        private CaptionHeaderLabel _generationHeaderLabel;
        private NumericEditor _generationDayNumericUpDown;
        private NumericEditor _generationMonthNumericUpDown;
        private CaptionLabel _generationDayLabel;
        private CaptionLabel _generationMonthLabel;
        private CaptionUltraCheckEditor _completionGenerateRadioButton;
        private CaptionUltraCheckEditor _manualGenerationRadioButton;
        private CaptionUltraCheckEditor _specifiedGenerationRadioButton;
        private CaptionUltraCheckEditor _generateAllRadioButton;
        private CaptionLabel _generateLabel;
        private CaptionHeaderLabel _projectGenerationOptionsHeaderLabel;
        private Panel _projectGenerationOptions;
        private UltraCheckEditor _generateLinksFromProjectUltraCheckEditor;
        private UltraCheckEditor _generateAssignedFromProjectUltraCheckEditor;
        private UltraCheckEditor _generateNotesFromProjectUltraCheckEditor;
        private UltraCheckEditor _generateEngagementFromProjectUltraCheckEditor;
        private UltraCheckEditor _generateDescriptionsFromProjectUltraCheckEditor;
        private CaptionLabel _generateFromProjectLabel;
        private UltraTextEditor _generateBudgetedAmountFactorUltraTextEditor;
        private CaptionLabel _generateBudgetedAmountsFactorLabel;
        private CaptionLabel _budgetAdjustementFactorLabel;
        private CommonDropDownList _budgetGenerationDropDownList;
        private CommonDropDownList _budgetGenerationUnboundDropDownList;
        private UltraCheckEditor _generateBudgetedFromProjectUltraCheckEditor;
        private UltraCheckEditor _generateTasksFromProjectUltraCheckEditor;
        private Panel _mainPanel;
        private BindingSource _bindingSource;
        private CaptionUltraCheckEditor _noEndDateExpirationRadioButton;
        private CaptionUltraCheckEditor _endByDateExpirationRadioButton;
        private CaptionUltraCheckEditor _endAfterCountExpirationRadioButton;
        private CaptionHeaderLabel _expirationHeaderLabel;
        private CaptionLabel _occurrencesLabel;
        private NumericEditor _expirationOccurencesNumericEditor;
        private DateTimeComboBox _expirationDateDropDownCalendar;
        private ErrorProvider _errorProvider;
        private Panel panel2;
        private CommonDropDownList _completeTargetDateTypeDropDownList;
        private CommonDropDownList _startTargetDateTypeDropDownList;
        private CaptionLabel _completeTargetDateLabel;
        private NumericEditor _targetCompleteDayNumericUpDown;
        private NumericEditor _targetCompleteMonthNumericUpDown;
        private CaptionLabel _targetCompleteDayLabel;
        private CaptionLabel _targetCompleteMonthLabel;
        private CaptionLabel _startTargetDateLabel;
        private NumericEditor _targetStartDayNumericUpDown;
        private NumericEditor _targetStartMonthNumericUpDown;
        private CaptionLabel _targetStartDayLabel;
        private CaptionLabel _targetStartMonthLabel;
        private CaptionHeaderLabel _targetDatesHeaderLabel;
        private UltraCheckEditor _generateCalendarEntriesFromProjectUltraCheckEditor;
        private TableLayoutPanel _targetDatesTableLayoutPanel;
        private CaptionLabel _targetStartDayBeforeCompleteDateLabel;
        private TableLayoutPanel _expirationTableLayoutPanel;
        private FlowLayoutPanel _beforeNextOccurrenceFlowLayoutPanel;
        private TableLayoutPanel _projectGenerationOptionsTableLayoutPanel;
        private TableLayoutPanel _generationTableLayoutPanel;
        private FlowLayoutPanel _budgetInfoFlowLayoutPanel;
        private UltraCheckEditor _generateCustomValuesFromProjectUltraCheckEditor;
        private UltraTextEditor _generateBudgetedHoursFactorUltraTextEditor;
        private CaptionLabel _generateBudgetedHoursFactorLabel;
        private UltraCheckEditor _generateGroupingsFromProjectUltraCheckEditor;
        private TableLayoutPanel _taskGenerationOptionsTableLayoutPanel;
        private UltraCheckEditor _generateCustomValuesFromTaskUltraCheckEditor;
        private UltraCheckEditor _generateLinksFromTaskUltraCheckEditor;
        private UltraCheckEditor _generateNotesFromTaskUltraCheckEditor;
        private UltraCheckEditor _generateCalendarEntriesFromTaskUltraCheckEditor;
        private UltraCheckEditor _generateDescriptionsFromTasksUltraCheckEditor;
        private UltraCheckEditor _generateAssingedFromTaskUltraCheckEditor;
        private CaptionLabel _generateFromTaskLabel;
        private CaptionHeaderLabel _taskGenerationOptionsHeaderLabel;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the designer layout first, because the range limits, saved height and groupings
        /// below all touch controls that InitializeComponent creates.
        /// </summary>
        public ScheduleItemSeriesSetupScreen()
        {
            InitializeComponent();

            // Copies the allowed ranges from the schema column descriptors so the spin editors
            // cannot hold a month or day value the ScheduleItemSeries columns would reject.
            _targetStartMonthNumericUpDown.MinValue = ScheduleItemSeries.TargetStartMonthColumnDescriptor.MinValue;
            _targetStartMonthNumericUpDown.MaxValue = ScheduleItemSeries.TargetStartMonthColumnDescriptor.MaxValue;
            _targetStartDayNumericUpDown.MinValue = ScheduleItemSeries.TargetStartDayColumnDescriptor.MinValue;
            _targetStartDayNumericUpDown.MaxValue = ScheduleItemSeries.TargetStartDayColumnDescriptor.MaxValue;
            _targetCompleteMonthNumericUpDown.MinValue = ScheduleItemSeries.TargetCompleteMonthColumnDescriptor.MinValue;
            _targetCompleteMonthNumericUpDown.MaxValue = ScheduleItemSeries.TargetCompleteMonthColumnDescriptor.MaxValue;
            _targetCompleteDayNumericUpDown.MinValue = ScheduleItemSeries.TargetCompleteDayColumnDescriptor.MinValue;
            _targetCompleteDayNumericUpDown.MaxValue = ScheduleItemSeries.TargetCompleteDayColumnDescriptor.MaxValue;
            _generationMonthNumericUpDown.MinValue = ScheduleItemSeries.GenerationMonthColumnDescriptor.MinValue;
            _generationMonthNumericUpDown.MaxValue = ScheduleItemSeries.GenerationMonthColumnDescriptor.MaxValue;
            _generationDayNumericUpDown.MinValue = ScheduleItemSeries.GenerationDayColumnDescriptor.MinValue;
            _generationDayNumericUpDown.MaxValue = ScheduleItemSeries.GenerationDayColumnDescriptor.MaxValue;

            // Read after InitializeComponent and before OnLoad can call OnHideProjectChanged, so
            // it holds the full designer height (85) rather than a shrunken one.
            _originalRecurrenceHeight = _recurrencePanel.Height;

            // Registers the three recurrence choices together; the designer binds each one's
            // Checked to a separate Is* property on the model.
            _recurrenceCheckEditorToRadioButtonGroup.AddRange(new[] {
                _noRecurrenceRadioButton,
                _useSpecifiedRuleRadioButton,
                _useProjectTemplateRadioButton});

            // Groups the three expiration choices, which bind to the RecurrenceExpirationMethodIs*
            // properties.
            _expirationCheckEditorToRadioButtonGroup.AddRange(new[] {
                _noEndDateExpirationRadioButton,
                _endAfterCountExpirationRadioButton,
                _endByDateExpirationRadioButton});

            // Groups the four generation choices; the completion choice stays in the group even
            // when UpdateCompletionGenerateRadioButtonVisible hides it.
            _generationCheckEditorToRadioButtonGroup.AddRange(new[] {
                _specifiedGenerationRadioButton,
                _completionGenerateRadioButton,
                _manualGenerationRadioButton,
                _generateAllRadioButton});
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the recurrence panel plus the end-by-date option and its calendar; the setter only
        /// reacts when the value actually changes.
        /// </summary>
        [DefaultValue(false)]
        public bool HideRecurrence
        {
            get
            {
                return _hideRecurrence;
            }

            set
            {
                // Skipping equal values avoids relayout on redundant sets; because the default
                // false never changes anything, OnLoad applies the initial state itself.
                if (_hideRecurrence != value)
                {
                    _hideRecurrence = value;

                    OnHideRecurrenceChanged();
                }
            }
        }

        /// <summary>
        /// Hides the project template option, the project and task generation options and the
        /// completion target date row; it also switches the start-day label column.
        /// </summary>
        [DefaultValue(false)]
        public bool HideProject
        {
            get
            {
                return _hideProject;
            }

            set
            {
                // Same change check as HideRecurrence, so setting the default before load does
                // nothing and OnLoad applies it instead.
                if (_hideProject != value)
                {
                    _hideProject = value;

                    OnHideProjectChanged();
                }
            }
        }

        /// <summary>
        /// Reports only errors inside the recurrence control; errors shown by _errorProvider for
        /// other bound fields are not included.
        /// </summary>
        public bool HasErrors
        {
            get 
            {
                return _recurrenceControl.HasErrors();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes the ErrorProvider re-read errors from its data source, _bindingSource, so messages
        /// refresh after the model changes its error state.
        /// </summary>
        public void RefreshErrors()
        {
            _errorProvider.UpdateBinding();
        }

        /// <summary>
        /// Swaps the model behind every designer binding; the model must be non-null, since its
        /// PropertyChanged event is subscribed to without a check.
        /// </summary>
        public void SetDataBinding([NotNull] ScheduleItemSeriesViewModel model)
        {
            // Detaching from the previous model stops a replaced model from still driving this
            // control's layout.
            if (_model != null)
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }

            _model = model;
            // Assigning the instance replaces the design-time type on _bindingSource, so every
            // binding created in InitializeComponent now reads and writes this model.
            _bindingSource.DataSource = _model;

            _model.PropertyChanged += _model_PropertyChanged;

            // PropertyChanged only reports later changes, so each derived visibility and tab stop
            // is refreshed here once from the new model's current values.
            UpdateCompletionGenerateRadioButtonVisible();
            UpdateBudgetGenerationVisible();
            UpdateTabStopForRecurrenceExpirationMethodEndAfterCount();
            UpdateTabStopForRecurrenceExpirationMethodEndByDate();
            UpdateTabStopForRecurrenceGenerationMethodSpecified();
            UpdateTabStopForGenerateBudgetInformationFromProject();
        }

        /// <summary>
        /// Routes model property names to the helper that owns each piece of state that cannot be
        /// expressed as a binding; names not listed are ignored because bindings already handle
        /// them. The case strings must match the model's property names exactly or the update
        /// silently never happens.
        /// </summary>
        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SupportsGenerationOnCompletion":
                    UpdateCompletionGenerateRadioButtonVisible();

                    break;

                case "GenerateBudgetInformationFromProject":
                    UpdateBudgetGenerationVisible();

                    break;

                case "ReadOnlyRecurrenceExpirationMethodEndAfterCount":
                    UpdateTabStopForRecurrenceExpirationMethodEndAfterCount();

                    break;

                case "ReadOnlyRecurrenceExpirationMethodEndByDate":
                    UpdateTabStopForRecurrenceExpirationMethodEndByDate();

                    break;

                case "ReadOnlyRecurrenceGenerationMethodSpecified":
                    UpdateTabStopForRecurrenceGenerationMethodSpecified();

                    break;

                case "ReadOnlyGenerateBudgetInformationFromProject":
                    UpdateTabStopForGenerateBudgetInformationFromProject();

                    break;
            }
        }

        /// <summary>
        /// Shows the completion-generation option only when the model supports it, and removes it
        /// from the tab order when hidden.
        /// </summary>
        private void UpdateCompletionGenerateRadioButtonVisible()
        {
            var visible = _model.SupportsGenerationOnCompletion;

            _completionGenerateRadioButton.Visible = visible;
            _completionGenerateRadioButton.TabStop = visible;

            // Collapse the completion row in the _generationTableLayoutPanel when generation on completion is not supported.
            RowStyle completeRadioButtonRowStyle = _generationTableLayoutPanel.RowStyles[_generationTableLayoutPanel.GetRow(_completionGenerateRadioButton)];
            // The visible height is copied from the before-next-occurrence row rather than
            // hard-coded; with the designer's 24-pixel rows, hiding sets the row to 0 and the rows
            // below move up by 24.
            if (visible)
            {
                RowStyle beforeNextOccurrenceFlowLayoutPanelRowStyle = _generationTableLayoutPanel.RowStyles[_generationTableLayoutPanel.GetRow(_beforeNextOccurrenceFlowLayoutPanel)];
                completeRadioButtonRowStyle.Height = beforeNextOccurrenceFlowLayoutPanelRowStyle.Height;
            }
            else
            {
                completeRadioButtonRowStyle.Height = 0;
            }
        }

        /// <summary>
        /// Exactly one of the two budget drop-downs is shown: the bound one when budget information
        /// comes from the project, otherwise the unbound read-only one that OnLoad fixes at 999.
        /// </summary>
        private void UpdateBudgetGenerationVisible()
        {
            _budgetGenerationUnboundDropDownList.Visible = !_model.GenerateBudgetInformationFromProject;
            _budgetGenerationDropDownList.Visible = _model.GenerateBudgetInformationFromProject;
        }

        /// <summary>
        /// Read-only editors are taken out of the tab order so keyboard focus skips the budget
        /// drop-down and both factor editors while they cannot be edited.
        /// </summary>
        private void UpdateTabStopForGenerateBudgetInformationFromProject()
        {
            var newTabStop = !_model.ReadOnlyGenerateBudgetInformationFromProject;
            _budgetGenerationDropDownList.TabStop = newTabStop;
            _generateBudgetedHoursFactorUltraTextEditor.TabStop = newTabStop;
            _generateBudgetedAmountFactorUltraTextEditor.TabStop = newTabStop;
        }

        /// <summary>
        /// Keeps the month and day generation editors out of the tab order while their ReadOnly
        /// binding makes them uneditable.
        /// </summary>
        private void UpdateTabStopForRecurrenceGenerationMethodSpecified()
        {
            var newTabStop = !_model.ReadOnlyRecurrenceGenerationMethodSpecified;
            _generationMonthNumericUpDown.TabStop = newTabStop;
            _generationDayNumericUpDown.TabStop = newTabStop;
        }

        /// <summary>
        /// Tab stop for the expiration date follows the same read-only property its ReadOnly
        /// binding uses.
        /// </summary>
        private void UpdateTabStopForRecurrenceExpirationMethodEndByDate()
        {
            var newTabStop = !_model.ReadOnlyRecurrenceExpirationMethodEndByDate;
            _expirationDateDropDownCalendar.TabStop = newTabStop;
        }

        /// <summary>
        /// Tab stop for the occurrence count follows the same read-only property its ReadOnly
        /// binding uses.
        /// </summary>
        private void UpdateTabStopForRecurrenceExpirationMethodEndAfterCount()
        {
            var newTabStop = !_model.ReadOnlyRecurrenceExpirationMethodEndAfterCount;
            _expirationOccurencesNumericEditor.TabStop = newTabStop;
        }
        /// <summary>
        /// Sets all captions from SetupStrings, substituting the glossary's singular project,
        /// schedule item, task, engagement and assigned terms so the screen uses the configured
        /// wording.
        /// </summary>
        public void PerformTranslation()
        {
            var glossaryTerms = GlossaryTerms.Instance;
            // Looked up once and reused, since several captions need the same term.
            var projectTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular;
            var scheduleItemTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItem).Singular;
            var taskTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Singular;
            var engagementTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular;

            _recurrenceHeaderLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_RecurrenceHeaderLabel;
            _noRecurrenceRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_RecurrenceNoneRadioButton;
            _useSpecifiedRuleRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_RecurrenceUseSpecifiedRuleRadioButton;
            _useProjectTemplateRadioButton.Text = StringFormatter.Format(
                SetupStrings.ScheduleItemSeriesSetupScreen_RecurrenceUseProjectTemplateRadioButton,
                projectTerm);

            _fequencyHeaderLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_FrequencyHeaderLabel;

            _targetDatesHeaderLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesHeaderLabel;
            _startTargetDateLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesStartLabel;
            _targetStartMonthLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesStartMonthsLabel;
            _targetStartDayLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesStartDaysLabel;
            _targetStartDayBeforeCompleteDateLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesStartDaysBeforeCompleteDate;

            _completeTargetDateLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesCompleteLabel;
            _targetCompleteDayLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesCompleteDaysLabel;
            _targetCompleteMonthLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_TargetDatesCompleteMonthsLabel;

            _expirationHeaderLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_ExpirationHeaderLabel;
            _noEndDateExpirationRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_ExpirationNoEndDateRadioButton;
            _endAfterCountExpirationRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_ExpirationEndAfterRadioButton;
            _occurrencesLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_ExpirationEndAfterOcurrencesLabel;
            _endByDateExpirationRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_ExpirationEndByRadioButton;

            _generationHeaderLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerationHeaderLabel;
            _generateLabel.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerationGenerateTheNextScheduleItemLabel, scheduleItemTerm);
            _completionGenerateRadioButton.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerationWhenTheCurrentScheduleItemIsCompleteRadioButton, scheduleItemTerm);
            _generationMonthLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerationMonthsLabel;
            _generationDayLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerationDaysBeforeNextOccurrenceLabel;
            _manualGenerationRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerationWhenIManuallyCreateItRadioButton;
            _generateAllRadioButton.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerationGenerateAllRadioButton;

            _projectGenerationOptionsHeaderLabel.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_ProjectGenerationOptionsHeaderLabel, projectTerm);
            _generateFromProjectLabel.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerateUsingTheCurrentProjectsLabel, projectTerm);
            _generateDescriptionsFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateDescriptionsCheckBox;
            // The engagement option shows the glossary term itself rather than a formatted
            // resource string.
            _generateEngagementFromProjectUltraCheckEditor.Text = engagementTerm;
            _generateGroupingsFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateGroupingSelectionsCheckBox;
            _generateAssignedFromProjectUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerationAssignedSelectionsCheckBox, glossaryTerms.GetGlossaryTerm(CustomTerm.Assigned).Singular);
            _generateCalendarEntriesFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateCalendarEntriesCheckBox;
            _generateNotesFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateNotesCheckBox;
            _generateLinksFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateLinksCheckBox;
            _generateCustomValuesFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateCustomFieldsValuesCheckBox;
            _generateTasksFromProjectUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GnerateTaskIinformationCheckBox, taskTerm);
            _generateBudgetedFromProjectUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateBudgetInformationCheckBox;
            _budgetAdjustementFactorLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateBudgetAdjustmentFactorsLabel;
            _generateBudgetedHoursFactorLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateHoursLabel;
            _generateBudgetedAmountsFactorLabel.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateAmountLabel;

            _taskGenerationOptionsHeaderLabel.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_TaskGenerationOptionsHeaderLabel, taskTerm);
            _generateFromTaskLabel.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerateUsingTheCurrentTasksLabel, taskTerm);
            _generateDescriptionsFromTasksUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateDescriptionsCheckBox;
            _generateAssingedFromTaskUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.ScheduleItemSeriesSetupScreen_GenerationAssignedSelectionsCheckBox, glossaryTerms.GetGlossaryTerm(CustomTerm.Assigned).Singular);
            _generateCalendarEntriesFromTaskUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateCalendarEntriesCheckBox;
            _generateNotesFromTaskUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateNotesCheckBox;
            _generateLinksFromTaskUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateLinksCheckBox;
            _generateCustomValuesFromTaskUltraCheckEditor.Text = SetupStrings.ScheduleItemSeriesSetupScreen_GenerateCustomFieldsValuesCheckBox;

            // Drop-down minimum widths depend on their list text, so they are recomputed after
            // translation may have changed that text.
            _budgetGenerationDropDownList.UpdateMinWidthFromListText();
            _budgetGenerationUnboundDropDownList.UpdateMinWidthFromListText();
            _completeTargetDateTypeDropDownList.UpdateMinWidthFromListText();
            _startTargetDateTypeDropDownList.UpdateMinWidthFromListText();

            // The recurrence control is translated before UpdateMinWidth because its MinimumSize
            // feeds the width calculation.
            _recurrenceControl.PerformTranslation();
            UpdateMinWidth();
        }

        /// <summary>
        /// Derives MinimumSize.Width from the widest visible section and keeps the current minimum
        /// height. For example, recurrence minimum 500, target dates preferred 878 and project
        /// options preferred 377 give 878, and a 17-pixel scrollbar makes it 895.
        /// </summary>
        private void UpdateMinWidth()
        {
            // Controls the minimum width of the overall screen.
            int minimumWidth = Math.Max(
                _recurrenceControl.MinimumSize.Width,
                _targetDatesTableLayoutPanel.PreferredSize.Width);

            // If the _projectGenerationOptions are visible, act like their minimum width is a requirement and not just the _targetDatesTableLayoutPanel width.
            if (!_hideProject)
            {
                // When HideProject is true the project options panel is hidden, so its width is
                // left out and cannot force extra width.
                minimumWidth = Math.Max(
                    minimumWidth,
                    _projectGenerationOptionsTableLayoutPanel.PreferredSize.Width);
            }

            // Leave room for the vertical scrollbar.
            minimumWidth += SystemInformation.VerticalScrollBarWidth;

            // Set the control minimum size.
            MinimumSize = new Size(minimumWidth, MinimumSize.Height);
        }

        /// <summary>
        /// Applies both hide settings on load because the property setters never fire for the
        /// default value of false.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Apply the current recurrence visibility.
            OnHideRecurrenceChanged();

            // Apply the current project visibility.
            OnHideProjectChanged();

            // Skipped in the Visual Studio designer, where drop-down configuration and the
            // size-change hookup are not run.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Setup drop down list for Target_Date_Method
                var dropDownListManager = DropDownListManagerBase.Instance;
                // Both target-date drop-downs share the "Target_Date_Method" list; they bind to
                // separate model keys.
                dropDownListManager.Configure(_completeTargetDateTypeDropDownList, "Target_Date_Method", true);
                dropDownListManager.Configure(_startTargetDateTypeDropDownList, "Target_Date_Method", true);

                // Setup drop down list for Budget_Generation
                dropDownListManager.Configure(_budgetGenerationDropDownList, "Budget_Generation", true);
                // Adds a filter on the BudgetGenerationKey column of band 0 that drops rows whose
                // key equals 1000 from the bound drop-down, and tags it with "SYSTEM_NOTEMPLATE".
                var noTemplateFilterCondition =
                    _budgetGenerationDropDownList.DisplayLayout.Bands[0].ColumnFilters[BudgetGenerationEntity.BudgetGenerationKey].FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.NotEquals, 1000);
                noTemplateFilterCondition.Tag = "SYSTEM_NOTEMPLATE";
                // The unbound drop-down has no data binding; it is configured with the same list
                // and given a fixed value of 999 to show while project budget generation is off.
                dropDownListManager.Configure(_budgetGenerationUnboundDropDownList, "Budget_Generation", true);
                _budgetGenerationUnboundDropDownList.Value = 999;

                // Monitor size changes to update minimum width.
                _recurrenceControl.SizeChanged -= _recurrenceControl_SizeChanged;
                // Unsubscribing first means a repeated OnLoad leaves a single handler, so resizing
                // the recurrence control recomputes the minimum width once.
                _recurrenceControl.SizeChanged += _recurrenceControl_SizeChanged;
            }
        }

        /// <summary>
        /// Applies HideProject to every dependent control and to the recurrence panel height; it
        /// also runs from OnLoad with the current value.
        /// </summary>
        private void OnHideProjectChanged()
        {
            bool visible = !_hideProject;
            _useProjectTemplateRadioButton.Visible = visible;
            _projectGenerationOptions.Visible = visible;
            _targetStartDayLabel.Visible = visible;
            // This label's visibility is the inverse of the others, so exactly one of the two
            // start-day labels is shown at a time.
            _targetStartDayBeforeCompleteDateLabel.Visible = _hideProject;

            // The _targetStartDayBeforeCompleteDateLabel takes the place
            // of _targetStartDayLabel when the project is hidden.
            ColumnStyle targetStartDayLabelColumnStyle = _targetDatesTableLayoutPanel.ColumnStyles[_targetDatesTableLayoutPanel.GetColumn(_targetStartDayLabel)];
            ColumnStyle targetStartDayBeforeCompleteDateLabelColumnStyle = _targetDatesTableLayoutPanel.ColumnStyles[_targetDatesTableLayoutPanel.GetColumn(_targetStartDayBeforeCompleteDateLabel)];
            if (visible)
            {
                targetStartDayLabelColumnStyle.Width = 0;
                targetStartDayBeforeCompleteDateLabelColumnStyle.Width = _targetStartDayBeforeCompleteDateLabel.PreferredWidth;
            }
            else
            {
                targetStartDayLabelColumnStyle.Width = _targetStartDayLabel.PreferredWidth;
                targetStartDayBeforeCompleteDateLabelColumnStyle.Width = 0;
            }

            // The start target-method drop-down is disabled as well as hidden, so it cannot take
            // focus while the project is hidden.
            _startTargetDateTypeDropDownList.Visible = visible;  // Show start target method.
            _startTargetDateTypeDropDownList.Enabled = visible;

            _completeTargetDateLabel.Visible = visible;
            _targetCompleteDayNumericUpDown.Visible = visible;
            _targetCompleteMonthLabel.Visible = visible;
            _targetCompleteMonthNumericUpDown.Visible = visible;
            _targetCompleteDayLabel.Visible = visible;
            _targetCompleteDayNumericUpDown.Visible = visible;
            _completeTargetDateTypeDropDownList.Visible = visible;  // Show complete target method.

            // Without the project template option, the recurrence panel ends below the specified rule option.
            var newHeight = visible
                                ? _originalRecurrenceHeight
                                : _useSpecifiedRuleRadioButton.Location.Y + _useSpecifiedRuleRadioButton.Height;
            // With the designer layout the shrunken height is 44 + 17 = 61 instead of 85, which
            // cuts the hidden template option off the bottom of the panel.
            _recurrencePanel.Height = newHeight;
        }

        /// <summary>
        /// Hiding recurrence also hides the end-by-date choice and its calendar; the other
        /// expiration choices stay visible.
        /// </summary>
        private void OnHideRecurrenceChanged()
        {
            var visible = !_hideRecurrence;
            _recurrencePanel.Visible = visible;
            _endByDateExpirationRadioButton.Visible = visible;
            _expirationDateDropDownCalendar.Visible = visible;
        }

        /// <summary>
        /// Recomputes the minimum width whenever the recurrence control resizes; this handler is
        /// attached only outside the designer.
        /// </summary>
        private void _recurrenceControl_SizeChanged(object sender, EventArgs e)
        {
            UpdateMinWidth();
        }

        #endregion

        #region Events

        /// <summary>
        /// After an edit of the occurrence count, if the editor is editable and the model has no
        /// expiration date, the model is switched to the no-end-date method.
        /// </summary>
        private void _expirationOccurencesNumericEditor_Validated(object sender, EventArgs e)
        {
            // A read-only editor is skipped, so validation that runs while this option is not
            // selected leaves the model unchanged.
            if (!_expirationOccurencesNumericEditor.ReadOnly)
            {
                if (_model.ExpirationDateLocal == null)
                {
                    _model.RecurrenceExpirationMethodIsNoEndDate = true;
                }
            }
        }

        /// <summary>
        /// If an editable expiration date is left empty, the model is switched to the no-end-date
        /// method so the series is not left ending by a missing date.
        /// </summary>
        private void _expirationDateDropDownCalendar_Validated(object sender, EventArgs e)
        {
            if (!_expirationDateDropDownCalendar.ReadOnly)
            {
                if (_model.ExpirationDateLocal == null)
                {
                    _model.RecurrenceExpirationMethodIsNoEndDate = true;
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the components container, which owns _bindingSource and _errorProvider, before
        /// the base class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out all controls. Every binding goes through _bindingSource, which
        /// starts with only the model type until SetDataBinding assigns an instance, and uses
        /// OnPropertyChanged so edits reach the model at once rather than on validation.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            Infragistics.Win.Appearance customValuesFromTaskAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance linksFromTaskAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance notesFromTaskAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance calendarEntriesFromTaskAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance descriptionsFromTasksAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance tasksFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance assignedFromTaskAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance descriptionsFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance customValuesFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance calendarEntriesFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance engagementFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupingsFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance assignedFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance linksFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance notesFromProjectAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance budgetedFromProjectAppearance = new Infragistics.Win.Appearance();
            _noRecurrenceRadioButton = new CaptionUltraCheckEditor();
            _bindingSource = new BindingSource(components);
            _recurrenceHeaderLabel = new CaptionHeaderLabel();
            _recurrencePanel = new Panel();
            _useProjectTemplateRadioButton = new CaptionUltraCheckEditor();
            _useSpecifiedRuleRadioButton = new CaptionUltraCheckEditor();
            _fequencyHeaderLabel = new CaptionHeaderLabel();
            _generationPanel = new Panel();
            _generationTableLayoutPanel = new TableLayoutPanel();
            _generateAllRadioButton = new CaptionUltraCheckEditor();
            _beforeNextOccurrenceFlowLayoutPanel = new FlowLayoutPanel();
            _specifiedGenerationRadioButton = new CaptionUltraCheckEditor();
            _generationMonthNumericUpDown = new NumericEditor();
            _generationMonthLabel = new CaptionLabel();
            _generationDayNumericUpDown = new NumericEditor();
            _generationDayLabel = new CaptionLabel();
            _manualGenerationRadioButton = new CaptionUltraCheckEditor();
            _completionGenerateRadioButton = new CaptionUltraCheckEditor();
            _generateLabel = new CaptionLabel();
            panel2 = new Panel();
            _generationHeaderLabel = new CaptionHeaderLabel();
            _projectGenerationOptionsHeaderLabel = new CaptionHeaderLabel();
            _projectGenerationOptions = new Panel();
            _taskGenerationOptionsTableLayoutPanel = new TableLayoutPanel();
            _generateCustomValuesFromTaskUltraCheckEditor = new UltraCheckEditor();
            _generateLinksFromTaskUltraCheckEditor = new UltraCheckEditor();
            _generateNotesFromTaskUltraCheckEditor = new UltraCheckEditor();
            _generateCalendarEntriesFromTaskUltraCheckEditor = new UltraCheckEditor();
            _generateDescriptionsFromTasksUltraCheckEditor = new UltraCheckEditor();
            _generateTasksFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateAssingedFromTaskUltraCheckEditor = new UltraCheckEditor();
            _generateFromTaskLabel = new CaptionLabel();
            _taskGenerationOptionsHeaderLabel = new CaptionHeaderLabel();
            _projectGenerationOptionsTableLayoutPanel = new TableLayoutPanel();
            _generateDescriptionsFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateBudgetedAmountFactorUltraTextEditor = new UltraTextEditor();
            _generateCustomValuesFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateBudgetedHoursFactorUltraTextEditor = new UltraTextEditor();
            _generateBudgetedAmountsFactorLabel = new CaptionLabel();
            _generateCalendarEntriesFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateEngagementFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateBudgetedHoursFactorLabel = new CaptionLabel();
            _generateGroupingsFromProjectUltraCheckEditor = new UltraCheckEditor();
            _budgetAdjustementFactorLabel = new CaptionLabel();
            _generateAssignedFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateLinksFromProjectUltraCheckEditor = new UltraCheckEditor();
            _generateNotesFromProjectUltraCheckEditor = new UltraCheckEditor();
            _budgetInfoFlowLayoutPanel = new FlowLayoutPanel();
            _generateBudgetedFromProjectUltraCheckEditor = new UltraCheckEditor();
            _budgetGenerationDropDownList = new CommonDropDownList();
            _budgetGenerationUnboundDropDownList = new CommonDropDownList();
            _generateFromProjectLabel = new CaptionLabel();
            _mainPanel = new Panel();
            _expirationTableLayoutPanel = new TableLayoutPanel();
            _expirationDateDropDownCalendar = new DateTimeComboBox();
            _endByDateExpirationRadioButton = new CaptionUltraCheckEditor();
            _occurrencesLabel = new CaptionLabel();
            _endAfterCountExpirationRadioButton = new CaptionUltraCheckEditor();
            _expirationOccurencesNumericEditor = new NumericEditor();
            _noEndDateExpirationRadioButton = new CaptionUltraCheckEditor();
            _targetDatesTableLayoutPanel = new TableLayoutPanel();
            _completeTargetDateTypeDropDownList = new CommonDropDownList();
            _startTargetDateTypeDropDownList = new CommonDropDownList();
            _completeTargetDateLabel = new CaptionLabel();
            _targetCompleteDayLabel = new CaptionLabel();
            _targetCompleteMonthLabel = new CaptionLabel();
            _targetCompleteDayNumericUpDown = new NumericEditor();
            _startTargetDateLabel = new CaptionLabel();
            _targetStartDayNumericUpDown = new NumericEditor();
            _targetStartMonthNumericUpDown = new NumericEditor();
            _targetCompleteMonthNumericUpDown = new NumericEditor();
            _targetStartMonthLabel = new CaptionLabel();
            _targetStartDayBeforeCompleteDateLabel = new CaptionLabel();
            _targetStartDayLabel = new CaptionLabel();
            _targetDatesHeaderLabel = new CaptionHeaderLabel();
            _expirationHeaderLabel = new CaptionHeaderLabel();
            _recurrenceControl = new RecurrenceControl();
            _errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)_noRecurrenceRadioButton).BeginInit();
            ((ISupportInitialize)_bindingSource).BeginInit();
            _recurrencePanel.SuspendLayout();
            ((ISupportInitialize)_useProjectTemplateRadioButton).BeginInit();
            ((ISupportInitialize)_useSpecifiedRuleRadioButton).BeginInit();
            _generationPanel.SuspendLayout();
            _generationTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_generateAllRadioButton).BeginInit();
            _beforeNextOccurrenceFlowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_specifiedGenerationRadioButton).BeginInit();
            ((ISupportInitialize)_generationMonthNumericUpDown).BeginInit();
            ((ISupportInitialize)_generationDayNumericUpDown).BeginInit();
            ((ISupportInitialize)_manualGenerationRadioButton).BeginInit();
            ((ISupportInitialize)_completionGenerateRadioButton).BeginInit();
            _projectGenerationOptions.SuspendLayout();
            _taskGenerationOptionsTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_generateCustomValuesFromTaskUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateLinksFromTaskUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateNotesFromTaskUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateCalendarEntriesFromTaskUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateDescriptionsFromTasksUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateTasksFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateAssingedFromTaskUltraCheckEditor).BeginInit();
            _projectGenerationOptionsTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_generateDescriptionsFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateBudgetedAmountFactorUltraTextEditor).BeginInit();
            ((ISupportInitialize)_generateCustomValuesFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateBudgetedHoursFactorUltraTextEditor).BeginInit();
            ((ISupportInitialize)_generateCalendarEntriesFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateEngagementFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateGroupingsFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateAssignedFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateLinksFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_generateNotesFromProjectUltraCheckEditor).BeginInit();
            _budgetInfoFlowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_generateBudgetedFromProjectUltraCheckEditor).BeginInit();
            ((ISupportInitialize)_budgetGenerationDropDownList).BeginInit();
            ((ISupportInitialize)_budgetGenerationUnboundDropDownList).BeginInit();
            _mainPanel.SuspendLayout();
            _expirationTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_endByDateExpirationRadioButton).BeginInit();
            ((ISupportInitialize)_endAfterCountExpirationRadioButton).BeginInit();
            ((ISupportInitialize)_expirationOccurencesNumericEditor).BeginInit();
            ((ISupportInitialize)_noEndDateExpirationRadioButton).BeginInit();
            _targetDatesTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)_completeTargetDateTypeDropDownList).BeginInit();
            ((ISupportInitialize)_startTargetDateTypeDropDownList).BeginInit();
            ((ISupportInitialize)_targetCompleteDayNumericUpDown).BeginInit();
            ((ISupportInitialize)_targetStartDayNumericUpDown).BeginInit();
            ((ISupportInitialize)_targetStartMonthNumericUpDown).BeginInit();
            ((ISupportInitialize)_targetCompleteMonthNumericUpDown).BeginInit();
            ((ISupportInitialize)_errorProvider).BeginInit();
            SuspendLayout();
            // 
            // _noRecurrenceRadioButton
            // 
            _noRecurrenceRadioButton.AutoSize = true;
            _noRecurrenceRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceMethodIsNone", true, DataSourceUpdateMode.OnPropertyChanged));
            _noRecurrenceRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _noRecurrenceRadioButton.Location = new Point(16, 22);
            _noRecurrenceRadioButton.Margin = new Padding(0);
            _noRecurrenceRadioButton.Name = "_noRecurrenceRadioButton";
            _noRecurrenceRadioButton.Size = new Size(161, 17);
            _noRecurrenceRadioButton.TabIndex = 1;
            // 
            // _bindingSource
            // 
            _bindingSource.DataSource = typeof(ScheduleItemSeriesViewModel);
            // 
            // _recurrenceHeaderLabel
            // 
            _recurrenceHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _recurrenceHeaderLabel.Location = new Point(5, 2);
            _recurrenceHeaderLabel.Name = "_recurrenceHeaderLabel";
            _recurrenceHeaderLabel.Size = new Size(590, 16);
            _recurrenceHeaderLabel.TabIndex = 0;
            // 
            // _recurrencePanel
            // 
            _recurrencePanel.Controls.Add(_useProjectTemplateRadioButton);
            _recurrencePanel.Controls.Add(_useSpecifiedRuleRadioButton);
            _recurrencePanel.Controls.Add(_noRecurrenceRadioButton);
            _recurrencePanel.Controls.Add(_recurrenceHeaderLabel);
            _recurrencePanel.Dock = DockStyle.Top;
            _recurrencePanel.Location = new Point(0, 0);
            _recurrencePanel.Name = "_recurrencePanel";
            _recurrencePanel.Size = new Size(600, 85);
            _recurrencePanel.TabIndex = 0;
            // 
            // _useProjectTemplateRadioButton
            // 
            _useProjectTemplateRadioButton.AutoSize = true;
            _useProjectTemplateRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceMethodIsUseProjectTemplate", true, DataSourceUpdateMode.OnPropertyChanged));
            _useProjectTemplateRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _useProjectTemplateRadioButton.Location = new Point(16, 66);
            _useProjectTemplateRadioButton.Margin = new Padding(0);
            _useProjectTemplateRadioButton.Name = "_useProjectTemplateRadioButton";
            _useProjectTemplateRadioButton.Size = new Size(191, 17);
            _useProjectTemplateRadioButton.TabIndex = 3;
            // 
            // _useSpecifiedRuleRadioButton
            // 
            _useSpecifiedRuleRadioButton.AutoSize = true;
            _useSpecifiedRuleRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceMethodIsUseSpecificRule", true, DataSourceUpdateMode.OnPropertyChanged));
            _useSpecifiedRuleRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "Enabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _useSpecifiedRuleRadioButton.Location = new Point(16, 44);
            _useSpecifiedRuleRadioButton.Margin = new Padding(0);
            _useSpecifiedRuleRadioButton.Name = "_useSpecifiedRuleRadioButton";
            _useSpecifiedRuleRadioButton.Size = new Size(178, 17);
            _useSpecifiedRuleRadioButton.TabIndex = 2;
            // 
            // _fequencyHeaderLabel
            // 
            _fequencyHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _fequencyHeaderLabel.Location = new Point(5, 2);
            _fequencyHeaderLabel.Name = "_fequencyHeaderLabel";
            _fequencyHeaderLabel.Size = new Size(590, 16);
            _fequencyHeaderLabel.TabIndex = 0;
            // 
            // _generationPanel
            // 
            _generationPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _generationPanel.Controls.Add(_generationTableLayoutPanel);
            _generationPanel.Controls.Add(_generateLabel);
            _generationPanel.Controls.Add(panel2);
            _generationPanel.Location = new Point(0, 318);
            _generationPanel.Name = "_generationPanel";
            _generationPanel.Size = new Size(600, 121);
            _generationPanel.TabIndex = 7;
            // 
            // _generationTableLayoutPanel
            // 
            _generationTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _generationTableLayoutPanel.ColumnCount = 2;
            _generationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _generationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _generationTableLayoutPanel.Controls.Add(_generateAllRadioButton, 1, 3);
            _generationTableLayoutPanel.Controls.Add(_beforeNextOccurrenceFlowLayoutPanel, 1, 1);
            _generationTableLayoutPanel.Controls.Add(_manualGenerationRadioButton, 1, 2);
            _generationTableLayoutPanel.Controls.Add(_completionGenerateRadioButton, 1, 0);
            _generationTableLayoutPanel.Location = new Point(0, 24);
            _generationTableLayoutPanel.Margin = new Padding(0);
            _generationTableLayoutPanel.Name = "_generationTableLayoutPanel";
            _generationTableLayoutPanel.RowCount = 5;
            _generationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _generationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _generationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _generationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _generationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _generationTableLayoutPanel.Size = new Size(600, 94);
            _generationTableLayoutPanel.TabIndex = 2;
            // 
            // _generateAllRadioButton
            // 
            _generateAllRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _generateAllRadioButton.AutoSize = true;
            _generateAllRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceGenerationMethodIsGenerateAll", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAllRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledRecurrenceGenerationMethodGenerateAll", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAllRadioButton.Location = new Point(16, 72);
            _generateAllRadioButton.Margin = new Padding(0);
            _generateAllRadioButton.Name = "_generateAllRadioButton";
            _generateAllRadioButton.Size = new Size(147, 24);
            _generateAllRadioButton.TabIndex = 3;
            // 
            // _beforeNextOccurrenceFlowLayoutPanel
            // 
            _beforeNextOccurrenceFlowLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _beforeNextOccurrenceFlowLayoutPanel.Controls.Add(_specifiedGenerationRadioButton);
            _beforeNextOccurrenceFlowLayoutPanel.Controls.Add(_generationMonthNumericUpDown);
            _beforeNextOccurrenceFlowLayoutPanel.Controls.Add(_generationMonthLabel);
            _beforeNextOccurrenceFlowLayoutPanel.Controls.Add(_generationDayNumericUpDown);
            _beforeNextOccurrenceFlowLayoutPanel.Controls.Add(_generationDayLabel);
            _beforeNextOccurrenceFlowLayoutPanel.Location = new Point(16, 24);
            _beforeNextOccurrenceFlowLayoutPanel.Margin = new Padding(0);
            _beforeNextOccurrenceFlowLayoutPanel.Name = "_beforeNextOccurrenceFlowLayoutPanel";
            _beforeNextOccurrenceFlowLayoutPanel.Size = new Size(584, 24);
            _beforeNextOccurrenceFlowLayoutPanel.TabIndex = 1;
            _beforeNextOccurrenceFlowLayoutPanel.WrapContents = false;
            // 
            // _specifiedGenerationRadioButton
            // 
            _specifiedGenerationRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _specifiedGenerationRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceGenerationMethodIsSpecified", true, DataSourceUpdateMode.OnPropertyChanged));
            _specifiedGenerationRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _specifiedGenerationRadioButton.Location = new Point(0, 0);
            _specifiedGenerationRadioButton.Margin = new Padding(0);
            _specifiedGenerationRadioButton.Name = "_specifiedGenerationRadioButton";
            _specifiedGenerationRadioButton.Size = new Size(16, 27);
            _specifiedGenerationRadioButton.TabIndex = 1;
            // 
            // _generationMonthNumericUpDown
            // 
            _generationMonthNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "GenerationMonth", true, DataSourceUpdateMode.OnPropertyChanged));
            _generationMonthNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyRecurrenceGenerationMethodSpecified", true, DataSourceUpdateMode.OnPropertyChanged));
            _generationMonthNumericUpDown.Location = new Point(19, 3);
            _generationMonthNumericUpDown.MaskInput = "nn";
            _generationMonthNumericUpDown.Name = "_generationMonthNumericUpDown";
            _generationMonthNumericUpDown.PromptChar = ' ';
            _generationMonthNumericUpDown.Size = new Size(40, 21);
            _generationMonthNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _generationMonthNumericUpDown.SpinWrap = true;
            _generationMonthNumericUpDown.TabIndex = 2;
            // 
            // _generationMonthLabel
            // 
            _generationMonthLabel.AddColon = false;
            _generationMonthLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _generationMonthLabel.AutoSize = true;
            _generationMonthLabel.Location = new Point(65, 0);
            _generationMonthLabel.Name = "_generationMonthLabel";
            _generationMonthLabel.Size = new Size(119, 27);
            _generationMonthLabel.TabIndex = 3;
            // 
            // _generationDayNumericUpDown
            // 
            _generationDayNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "GenerationDay", true, DataSourceUpdateMode.OnPropertyChanged));
            _generationDayNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyRecurrenceGenerationMethodSpecified", true, DataSourceUpdateMode.OnPropertyChanged));
            _generationDayNumericUpDown.Location = new Point(190, 3);
            _generationDayNumericUpDown.MaskInput = "nn";
            _generationDayNumericUpDown.Name = "_generationDayNumericUpDown";
            _generationDayNumericUpDown.PromptChar = ' ';
            _generationDayNumericUpDown.Size = new Size(40, 21);
            _generationDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _generationDayNumericUpDown.SpinWrap = true;
            _generationDayNumericUpDown.TabIndex = 4;
            // 
            // _generationDayLabel
            // 
            _generationDayLabel.AddColon = false;
            _generationDayLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _generationDayLabel.AutoSize = true;
            _generationDayLabel.Location = new Point(236, 0);
            _generationDayLabel.Name = "_generationDayLabel";
            _generationDayLabel.Size = new Size(108, 27);
            _generationDayLabel.TabIndex = 5;
            // 
            // _manualGenerationRadioButton
            // 
            _manualGenerationRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _manualGenerationRadioButton.AutoSize = true;
            _manualGenerationRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceGenerationMethodIsManually", true, DataSourceUpdateMode.OnPropertyChanged));
            _manualGenerationRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _manualGenerationRadioButton.Location = new Point(16, 48);
            _manualGenerationRadioButton.Margin = new Padding(0);
            _manualGenerationRadioButton.Name = "_manualGenerationRadioButton";
            _manualGenerationRadioButton.Size = new Size(183, 24);
            _manualGenerationRadioButton.TabIndex = 2;
            // 
            // _completionGenerateRadioButton
            // 
            _completionGenerateRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _completionGenerateRadioButton.AutoSize = true;
            _completionGenerateRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceGenerationMethodIsCompletion", true, DataSourceUpdateMode.OnPropertyChanged));
            _completionGenerateRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _completionGenerateRadioButton.Location = new Point(16, 0);
            _completionGenerateRadioButton.Margin = new Padding(0);
            _completionGenerateRadioButton.Name = "_completionGenerateRadioButton";
            _completionGenerateRadioButton.Size = new Size(192, 24);
            _completionGenerateRadioButton.TabIndex = 0;
            // 
            // _generateLabel
            // 
            _generateLabel.AutoSize = true;
            _generateLabel.Location = new Point(10, 0);
            _generateLabel.Name = "_generateLabel";
            _generateLabel.Size = new Size(81, 13);
            _generateLabel.TabIndex = 0;
            // 
            // panel2
            // 
            panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panel2.Location = new Point(16, 24);
            panel2.Name = "panel2";
            panel2.Size = new Size(584, 94);
            panel2.TabIndex = 1;
            // 
            // _generationHeaderLabel
            // 
            _generationHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _generationHeaderLabel.Location = new Point(5, 298);
            _generationHeaderLabel.Name = "_generationHeaderLabel";
            _generationHeaderLabel.Size = new Size(590, 21);
            _generationHeaderLabel.TabIndex = 6;
            // 
            // _projectGenerationOptionsHeaderLabel
            // 
            _projectGenerationOptionsHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _projectGenerationOptionsHeaderLabel.Location = new Point(5, 0);
            _projectGenerationOptionsHeaderLabel.Name = "_projectGenerationOptionsHeaderLabel";
            _projectGenerationOptionsHeaderLabel.Size = new Size(590, 16);
            _projectGenerationOptionsHeaderLabel.TabIndex = 0;
            // 
            // _projectGenerationOptions
            // 
            _projectGenerationOptions.Controls.Add(_taskGenerationOptionsTableLayoutPanel);
            _projectGenerationOptions.Controls.Add(_generateFromTaskLabel);
            _projectGenerationOptions.Controls.Add(_taskGenerationOptionsHeaderLabel);
            _projectGenerationOptions.Controls.Add(_projectGenerationOptionsTableLayoutPanel);
            _projectGenerationOptions.Controls.Add(_projectGenerationOptionsHeaderLabel);
            _projectGenerationOptions.Controls.Add(_generateFromProjectLabel);
            _projectGenerationOptions.Dock = DockStyle.Fill;
            _projectGenerationOptions.Location = new Point(0, 525);
            _projectGenerationOptions.Name = "_projectGenerationOptions";
            _projectGenerationOptions.Size = new Size(600, 267);
            _projectGenerationOptions.TabIndex = 2;
            // 
            // _taskGenerationOptionsTableLayoutPanel
            // 
            _taskGenerationOptionsTableLayoutPanel.AutoSize = true;
            _taskGenerationOptionsTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _taskGenerationOptionsTableLayoutPanel.ColumnCount = 6;
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _taskGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateCustomValuesFromTaskUltraCheckEditor, 4, 3);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateLinksFromTaskUltraCheckEditor, 4, 2);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateNotesFromTaskUltraCheckEditor, 4, 1);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateCalendarEntriesFromTaskUltraCheckEditor, 3, 3);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateDescriptionsFromTasksUltraCheckEditor, 2, 1);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateTasksFromProjectUltraCheckEditor, 1, 0);
            _taskGenerationOptionsTableLayoutPanel.Controls.Add(_generateAssingedFromTaskUltraCheckEditor, 2, 2);
            _taskGenerationOptionsTableLayoutPanel.Location = new Point(0, 175);
            _taskGenerationOptionsTableLayoutPanel.Name = "_taskGenerationOptionsTableLayoutPanel";
            _taskGenerationOptionsTableLayoutPanel.RowCount = 4;
            _taskGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _taskGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _taskGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _taskGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _taskGenerationOptionsTableLayoutPanel.Size = new Size(108, 88);
            _taskGenerationOptionsTableLayoutPanel.TabIndex = 21;
            // 
            // _generateCustomValuesFromTaskUltraCheckEditor
            // 
            _generateCustomValuesFromTaskUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            customValuesFromTaskAppearance.TextVAlignAsString = "Middle";
            _generateCustomValuesFromTaskUltraCheckEditor.Appearance = customValuesFromTaskAppearance;
            _generateCustomValuesFromTaskUltraCheckEditor.AutoSize = true;
            _generateCustomValuesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateCustomValuesFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCustomValuesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledFromTasks", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCustomValuesFromTaskUltraCheckEditor.Location = new Point(75, 69);
            _generateCustomValuesFromTaskUltraCheckEditor.Name = "_generateCustomValuesFromTaskUltraCheckEditor";
            _generateCustomValuesFromTaskUltraCheckEditor.Size = new Size(14, 16);
            _generateCustomValuesFromTaskUltraCheckEditor.TabIndex = 27;
            // 
            // _generateLinksFromTaskUltraCheckEditor
            // 
            _generateLinksFromTaskUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            linksFromTaskAppearance.TextVAlignAsString = "Middle";
            _generateLinksFromTaskUltraCheckEditor.Appearance = linksFromTaskAppearance;
            _generateLinksFromTaskUltraCheckEditor.AutoSize = true;
            _generateLinksFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateLinksFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateLinksFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledFromTasks", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateLinksFromTaskUltraCheckEditor.Location = new Point(75, 47);
            _generateLinksFromTaskUltraCheckEditor.Name = "_generateLinksFromTaskUltraCheckEditor";
            _generateLinksFromTaskUltraCheckEditor.Size = new Size(14, 16);
            _generateLinksFromTaskUltraCheckEditor.TabIndex = 26;
            // 
            // _generateNotesFromTaskUltraCheckEditor
            // 
            _generateNotesFromTaskUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            notesFromTaskAppearance.TextVAlignAsString = "Middle";
            _generateNotesFromTaskUltraCheckEditor.Appearance = notesFromTaskAppearance;
            _generateNotesFromTaskUltraCheckEditor.AutoSize = true;
            _generateNotesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateNotesFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateNotesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledFromTasks", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateNotesFromTaskUltraCheckEditor.Location = new Point(75, 25);
            _generateNotesFromTaskUltraCheckEditor.Name = "_generateNotesFromTaskUltraCheckEditor";
            _generateNotesFromTaskUltraCheckEditor.Size = new Size(14, 16);
            _generateNotesFromTaskUltraCheckEditor.TabIndex = 25;
            // 
            // _generateCalendarEntriesFromTaskUltraCheckEditor
            // 
            _generateCalendarEntriesFromTaskUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            calendarEntriesFromTaskAppearance.TextVAlignAsString = "Middle";
            _generateCalendarEntriesFromTaskUltraCheckEditor.Appearance = calendarEntriesFromTaskAppearance;
            _generateCalendarEntriesFromTaskUltraCheckEditor.AutoSize = true;
            _generateCalendarEntriesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateCalendarEntriesFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCalendarEntriesFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "GenerateCalendarEntriesFromTaskEnabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCalendarEntriesFromTaskUltraCheckEditor.Location = new Point(55, 69);
            _generateCalendarEntriesFromTaskUltraCheckEditor.Name = "_generateCalendarEntriesFromTaskUltraCheckEditor";
            _generateCalendarEntriesFromTaskUltraCheckEditor.Size = new Size(14, 16);
            _generateCalendarEntriesFromTaskUltraCheckEditor.TabIndex = 24;
            // 
            // _generateDescriptionsFromTasksUltraCheckEditor
            // 
            _generateDescriptionsFromTasksUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            descriptionsFromTasksAppearance.TextVAlignAsString = "Middle";
            _generateDescriptionsFromTasksUltraCheckEditor.Appearance = descriptionsFromTasksAppearance;
            _generateDescriptionsFromTasksUltraCheckEditor.AutoSize = true;
            _taskGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateDescriptionsFromTasksUltraCheckEditor, 2);
            _generateDescriptionsFromTasksUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateDescriptionsFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateDescriptionsFromTasksUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledFromTasks", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateDescriptionsFromTasksUltraCheckEditor.Location = new Point(36, 25);
            _generateDescriptionsFromTasksUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateDescriptionsFromTasksUltraCheckEditor.Name = "_generateDescriptionsFromTasksUltraCheckEditor";
            _generateDescriptionsFromTasksUltraCheckEditor.Size = new Size(33, 16);
            _generateDescriptionsFromTasksUltraCheckEditor.TabIndex = 22;
            // 
            // _generateTasksFromProjectUltraCheckEditor
            // 
            _generateTasksFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tasksFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateTasksFromProjectUltraCheckEditor.Appearance = tasksFromProjectAppearance;
            _generateTasksFromProjectUltraCheckEditor.AutoSize = true;
            _taskGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateTasksFromProjectUltraCheckEditor, 3);
            _generateTasksFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateTasksFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateTasksFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateTasksFromProjectUltraCheckEditor.Location = new Point(16, 3);
            _generateTasksFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateTasksFromProjectUltraCheckEditor.Name = "_generateTasksFromProjectUltraCheckEditor";
            _generateTasksFromProjectUltraCheckEditor.Size = new Size(53, 16);
            _generateTasksFromProjectUltraCheckEditor.TabIndex = 21;
            // 
            // _generateAssingedFromTaskUltraCheckEditor
            // 
            _generateAssingedFromTaskUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            assignedFromTaskAppearance.TextVAlignAsString = "Middle";
            _generateAssingedFromTaskUltraCheckEditor.Appearance = assignedFromTaskAppearance;
            _generateAssingedFromTaskUltraCheckEditor.AutoSize = true;
            _taskGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateAssingedFromTaskUltraCheckEditor, 2);
            _generateAssingedFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateAssignedFromTask", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAssingedFromTaskUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledFromTasks", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAssingedFromTaskUltraCheckEditor.Location = new Point(36, 47);
            _generateAssingedFromTaskUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateAssingedFromTaskUltraCheckEditor.Name = "_generateAssingedFromTaskUltraCheckEditor";
            _generateAssingedFromTaskUltraCheckEditor.Size = new Size(33, 16);
            _generateAssingedFromTaskUltraCheckEditor.TabIndex = 23;
            // 
            // _generateFromTaskLabel
            // 
            _generateFromTaskLabel.AutoSize = true;
            _generateFromTaskLabel.Location = new Point(10, 158);
            _generateFromTaskLabel.Name = "_generateFromTaskLabel";
            _generateFromTaskLabel.Size = new Size(128, 13);
            _generateFromTaskLabel.TabIndex = 20;
            // 
            // _taskGenerationOptionsHeaderLabel
            // 
            _taskGenerationOptionsHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _taskGenerationOptionsHeaderLabel.Location = new Point(5, 142);
            _taskGenerationOptionsHeaderLabel.Name = "_taskGenerationOptionsHeaderLabel";
            _taskGenerationOptionsHeaderLabel.Size = new Size(590, 16);
            _taskGenerationOptionsHeaderLabel.TabIndex = 19;
            // 
            // _projectGenerationOptionsTableLayoutPanel
            // 
            _projectGenerationOptionsTableLayoutPanel.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _projectGenerationOptionsTableLayoutPanel.ColumnCount = 10;
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _projectGenerationOptionsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateDescriptionsFromProjectUltraCheckEditor, 1, 0);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateBudgetedAmountFactorUltraTextEditor, 6, 3);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateCustomValuesFromProjectUltraCheckEditor, 3, 2);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateBudgetedHoursFactorUltraTextEditor, 6, 2);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateBudgetedAmountsFactorLabel, 5, 3);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateCalendarEntriesFromProjectUltraCheckEditor, 2, 4);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateEngagementFromProjectUltraCheckEditor, 1, 1);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateBudgetedHoursFactorLabel, 5, 2);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateGroupingsFromProjectUltraCheckEditor, 1, 2);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_budgetAdjustementFactorLabel, 4, 1);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateAssignedFromProjectUltraCheckEditor, 1, 3);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateLinksFromProjectUltraCheckEditor, 3, 1);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_generateNotesFromProjectUltraCheckEditor, 3, 0);
            _projectGenerationOptionsTableLayoutPanel.Controls.Add(_budgetInfoFlowLayoutPanel, 4, 0);
            _projectGenerationOptionsTableLayoutPanel.Location = new Point(0, 31);
            _projectGenerationOptionsTableLayoutPanel.Margin = new Padding(0);
            _projectGenerationOptionsTableLayoutPanel.Name = "_projectGenerationOptionsTableLayoutPanel";
            _projectGenerationOptionsTableLayoutPanel.RowCount = 6;
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            _projectGenerationOptionsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _projectGenerationOptionsTableLayoutPanel.Size = new Size(377, 110);
            _projectGenerationOptionsTableLayoutPanel.TabIndex = 18;
            // 
            // _generateDescriptionsFromProjectUltraCheckEditor
            // 
            _generateDescriptionsFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            descriptionsFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateDescriptionsFromProjectUltraCheckEditor.Appearance = descriptionsFromProjectAppearance;
            _generateDescriptionsFromProjectUltraCheckEditor.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateDescriptionsFromProjectUltraCheckEditor, 2);
            _generateDescriptionsFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateDescriptionsFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateDescriptionsFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateDescriptionsFromProjectUltraCheckEditor.Location = new Point(16, 3);
            _generateDescriptionsFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateDescriptionsFromProjectUltraCheckEditor.Name = "_generateDescriptionsFromProjectUltraCheckEditor";
            _generateDescriptionsFromProjectUltraCheckEditor.Size = new Size(34, 16);
            _generateDescriptionsFromProjectUltraCheckEditor.TabIndex = 2;
            // 
            // _generateBudgetedAmountFactorUltraTextEditor
            // 
            _generateBudgetedAmountFactorUltraTextEditor.DataBindings.Add(new Binding("Value", _bindingSource, "GenerateBudgetedAmountFactor", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedAmountFactorUltraTextEditor.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyGenerateBudgetInformationFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedAmountFactorUltraTextEditor.Location = new Point(297, 66);
            _generateBudgetedAmountFactorUltraTextEditor.Margin = new Padding(0);
            _generateBudgetedAmountFactorUltraTextEditor.Name = "_generateBudgetedAmountFactorUltraTextEditor";
            _generateBudgetedAmountFactorUltraTextEditor.ReadOnly = true;
            _generateBudgetedAmountFactorUltraTextEditor.Size = new Size(48, 21);
            _generateBudgetedAmountFactorUltraTextEditor.TabIndex = 16;
            // 
            // _generateCustomValuesFromProjectUltraCheckEditor
            // 
            _generateCustomValuesFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            customValuesFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateCustomValuesFromProjectUltraCheckEditor.Appearance = customValuesFromProjectAppearance;
            _generateCustomValuesFromProjectUltraCheckEditor.AutoSize = true;
            _generateCustomValuesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateCustomValuesFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCustomValuesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCustomValuesFromProjectUltraCheckEditor.Location = new Point(56, 47);
            _generateCustomValuesFromProjectUltraCheckEditor.Name = "_generateCustomValuesFromProjectUltraCheckEditor";
            _generateCustomValuesFromProjectUltraCheckEditor.Size = new Size(14, 16);
            _generateCustomValuesFromProjectUltraCheckEditor.TabIndex = 9;
            // 
            // _generateBudgetedHoursFactorUltraTextEditor
            // 
            _generateBudgetedHoursFactorUltraTextEditor.DataBindings.Add(new Binding("Value", _bindingSource, "GenerateBudgetedHoursFactor", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedHoursFactorUltraTextEditor.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyGenerateBudgetInformationFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedHoursFactorUltraTextEditor.Location = new Point(297, 44);
            _generateBudgetedHoursFactorUltraTextEditor.Margin = new Padding(0);
            _generateBudgetedHoursFactorUltraTextEditor.Name = "_generateBudgetedHoursFactorUltraTextEditor";
            _generateBudgetedHoursFactorUltraTextEditor.ReadOnly = true;
            _generateBudgetedHoursFactorUltraTextEditor.Size = new Size(48, 21);
            _generateBudgetedHoursFactorUltraTextEditor.TabIndex = 14;
            // 
            // _generateBudgetedAmountsFactorLabel
            // 
            _generateBudgetedAmountsFactorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _generateBudgetedAmountsFactorLabel.AutoSize = true;
            _generateBudgetedAmountsFactorLabel.Location = new Point(96, 66);
            _generateBudgetedAmountsFactorLabel.Name = "_generateBudgetedAmountsFactorLabel";
            _generateBudgetedAmountsFactorLabel.Size = new Size(198, 22);
            _generateBudgetedAmountsFactorLabel.TabIndex = 15;
            // 
            // _generateCalendarEntriesFromProjectUltraCheckEditor
            // 
            _generateCalendarEntriesFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            calendarEntriesFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateCalendarEntriesFromProjectUltraCheckEditor.Appearance = calendarEntriesFromProjectAppearance;
            _generateCalendarEntriesFromProjectUltraCheckEditor.AutoSize = true;
            _generateCalendarEntriesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateCalendarEntriesFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCalendarEntriesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "GenerateCalendarEntriesEnabled", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateCalendarEntriesFromProjectUltraCheckEditor.Location = new Point(36, 91);
            _generateCalendarEntriesFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateCalendarEntriesFromProjectUltraCheckEditor.Name = "_generateCalendarEntriesFromProjectUltraCheckEditor";
            _generateCalendarEntriesFromProjectUltraCheckEditor.Size = new Size(14, 16);
            _generateCalendarEntriesFromProjectUltraCheckEditor.TabIndex = 6;
            // 
            // _generateEngagementFromProjectUltraCheckEditor
            // 
            _generateEngagementFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            engagementFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateEngagementFromProjectUltraCheckEditor.Appearance = engagementFromProjectAppearance;
            _generateEngagementFromProjectUltraCheckEditor.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateEngagementFromProjectUltraCheckEditor, 2);
            _generateEngagementFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateEngagementFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateEngagementFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateEngagementFromProjectUltraCheckEditor.Location = new Point(16, 25);
            _generateEngagementFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateEngagementFromProjectUltraCheckEditor.Name = "_generateEngagementFromProjectUltraCheckEditor";
            _generateEngagementFromProjectUltraCheckEditor.Size = new Size(34, 16);
            _generateEngagementFromProjectUltraCheckEditor.TabIndex = 3;
            // 
            // _generateBudgetedHoursFactorLabel
            // 
            _generateBudgetedHoursFactorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _generateBudgetedHoursFactorLabel.AutoSize = true;
            _generateBudgetedHoursFactorLabel.Location = new Point(96, 44);
            _generateBudgetedHoursFactorLabel.Name = "_generateBudgetedHoursFactorLabel";
            _generateBudgetedHoursFactorLabel.Size = new Size(198, 22);
            _generateBudgetedHoursFactorLabel.TabIndex = 13;
            // 
            // _generateGroupingsFromProjectUltraCheckEditor
            // 
            _generateGroupingsFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupingsFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateGroupingsFromProjectUltraCheckEditor.Appearance = groupingsFromProjectAppearance;
            _generateGroupingsFromProjectUltraCheckEditor.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateGroupingsFromProjectUltraCheckEditor, 2);
            _generateGroupingsFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateGroupingsFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateGroupingsFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateGroupingsFromProjectUltraCheckEditor.Location = new Point(16, 47);
            _generateGroupingsFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateGroupingsFromProjectUltraCheckEditor.Name = "_generateGroupingsFromProjectUltraCheckEditor";
            _generateGroupingsFromProjectUltraCheckEditor.Size = new Size(34, 16);
            _generateGroupingsFromProjectUltraCheckEditor.TabIndex = 4;
            // 
            // _budgetAdjustementFactorLabel
            // 
            _budgetAdjustementFactorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _budgetAdjustementFactorLabel.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_budgetAdjustementFactorLabel, 5);
            _budgetAdjustementFactorLabel.Location = new Point(73, 22);
            _budgetAdjustementFactorLabel.Margin = new Padding(0, 0, 3, 0);
            _budgetAdjustementFactorLabel.Name = "_budgetAdjustementFactorLabel";
            _budgetAdjustementFactorLabel.Size = new Size(285, 22);
            _budgetAdjustementFactorLabel.TabIndex = 12;
            // 
            // _generateAssignedFromProjectUltraCheckEditor
            // 
            _generateAssignedFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            assignedFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateAssignedFromProjectUltraCheckEditor.Appearance = assignedFromProjectAppearance;
            _generateAssignedFromProjectUltraCheckEditor.AutoSize = true;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_generateAssignedFromProjectUltraCheckEditor, 2);
            _generateAssignedFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateAssignedFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAssignedFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateAssignedFromProjectUltraCheckEditor.Location = new Point(16, 69);
            _generateAssignedFromProjectUltraCheckEditor.Margin = new Padding(0, 3, 3, 3);
            _generateAssignedFromProjectUltraCheckEditor.Name = "_generateAssignedFromProjectUltraCheckEditor";
            _generateAssignedFromProjectUltraCheckEditor.Size = new Size(34, 16);
            _generateAssignedFromProjectUltraCheckEditor.TabIndex = 5;
            // 
            // _generateLinksFromProjectUltraCheckEditor
            // 
            _generateLinksFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            linksFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateLinksFromProjectUltraCheckEditor.Appearance = linksFromProjectAppearance;
            _generateLinksFromProjectUltraCheckEditor.AutoSize = true;
            _generateLinksFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateLinksFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateLinksFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateLinksFromProjectUltraCheckEditor.Location = new Point(56, 25);
            _generateLinksFromProjectUltraCheckEditor.Name = "_generateLinksFromProjectUltraCheckEditor";
            _generateLinksFromProjectUltraCheckEditor.Size = new Size(14, 16);
            _generateLinksFromProjectUltraCheckEditor.TabIndex = 8;
            // 
            // _generateNotesFromProjectUltraCheckEditor
            // 
            _generateNotesFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            notesFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateNotesFromProjectUltraCheckEditor.Appearance = notesFromProjectAppearance;
            _generateNotesFromProjectUltraCheckEditor.AutoSize = true;
            _generateNotesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateNotesFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateNotesFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateNotesFromProjectUltraCheckEditor.Location = new Point(56, 3);
            _generateNotesFromProjectUltraCheckEditor.Name = "_generateNotesFromProjectUltraCheckEditor";
            _generateNotesFromProjectUltraCheckEditor.Size = new Size(14, 16);
            _generateNotesFromProjectUltraCheckEditor.TabIndex = 7;
            // 
            // _budgetInfoFlowLayoutPanel
            // 
            _budgetInfoFlowLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _budgetInfoFlowLayoutPanel.AutoSize = true;
            _budgetInfoFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _projectGenerationOptionsTableLayoutPanel.SetColumnSpan(_budgetInfoFlowLayoutPanel, 5);
            _budgetInfoFlowLayoutPanel.Controls.Add(_generateBudgetedFromProjectUltraCheckEditor);
            _budgetInfoFlowLayoutPanel.Controls.Add(_budgetGenerationDropDownList);
            _budgetInfoFlowLayoutPanel.Controls.Add(_budgetGenerationUnboundDropDownList);
            _budgetInfoFlowLayoutPanel.Location = new Point(73, 0);
            _budgetInfoFlowLayoutPanel.Margin = new Padding(0);
            _budgetInfoFlowLayoutPanel.Name = "_budgetInfoFlowLayoutPanel";
            _budgetInfoFlowLayoutPanel.Size = new Size(288, 22);
            _budgetInfoFlowLayoutPanel.TabIndex = 10;
            _budgetInfoFlowLayoutPanel.WrapContents = false;
            // 
            // _generateBudgetedFromProjectUltraCheckEditor
            // 
            _generateBudgetedFromProjectUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            budgetedFromProjectAppearance.TextVAlignAsString = "Middle";
            _generateBudgetedFromProjectUltraCheckEditor.Appearance = budgetedFromProjectAppearance;
            _generateBudgetedFromProjectUltraCheckEditor.AutoSize = true;
            _generateBudgetedFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Checked", _bindingSource, "GenerateBudgetInformationFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedFromProjectUltraCheckEditor.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _generateBudgetedFromProjectUltraCheckEditor.Location = new Point(3, 3);
            _generateBudgetedFromProjectUltraCheckEditor.Name = "_generateBudgetedFromProjectUltraCheckEditor";
            _generateBudgetedFromProjectUltraCheckEditor.Size = new Size(14, 16);
            _generateBudgetedFromProjectUltraCheckEditor.TabIndex = 11;
            // 
            // _budgetGenerationDropDownList
            // 
            _budgetGenerationDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            _budgetGenerationDropDownList.DataBindings.Add(new Binding("Value", _bindingSource, "BudgetGenerationKey", true, DataSourceUpdateMode.OnPropertyChanged));
            _budgetGenerationDropDownList.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyGenerateBudgetInformationFromProject", true, DataSourceUpdateMode.OnPropertyChanged));
            _budgetGenerationDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            _budgetGenerationDropDownList.Location = new Point(20, 0);
            _budgetGenerationDropDownList.Margin = new Padding(0);
            _budgetGenerationDropDownList.Name = "_budgetGenerationDropDownList";
            _budgetGenerationDropDownList.Size = new Size(88, 22);
            _budgetGenerationDropDownList.TabIndex = 12;
            _budgetGenerationDropDownList.Visible = false;
            // 
            // _budgetGenerationUnboundDropDownList
            // 
            _budgetGenerationUnboundDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            _budgetGenerationUnboundDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            _budgetGenerationUnboundDropDownList.Location = new Point(108, 0);
            _budgetGenerationUnboundDropDownList.Margin = new Padding(0);
            _budgetGenerationUnboundDropDownList.Name = "_budgetGenerationUnboundDropDownList";
            _budgetGenerationUnboundDropDownList.ReadOnly = true;
            _budgetGenerationUnboundDropDownList.Size = new Size(88, 22);
            _budgetGenerationUnboundDropDownList.TabIndex = 11;
            _budgetGenerationUnboundDropDownList.TabStop = false;
            // 
            // _generateFromProjectLabel
            // 
            _generateFromProjectLabel.AutoSize = true;
            _generateFromProjectLabel.Location = new Point(10, 16);
            _generateFromProjectLabel.Name = "_generateFromProjectLabel";
            _generateFromProjectLabel.Size = new Size(137, 13);
            _generateFromProjectLabel.TabIndex = 1;
            // 
            // _mainPanel
            // 
            _mainPanel.Controls.Add(_expirationTableLayoutPanel);
            _mainPanel.Controls.Add(_targetDatesTableLayoutPanel);
            _mainPanel.Controls.Add(_targetDatesHeaderLabel);
            _mainPanel.Controls.Add(_expirationHeaderLabel);
            _mainPanel.Controls.Add(_fequencyHeaderLabel);
            _mainPanel.Controls.Add(_recurrenceControl);
            _mainPanel.Controls.Add(_generationPanel);
            _mainPanel.Controls.Add(_generationHeaderLabel);
            _mainPanel.Dock = DockStyle.Top;
            _mainPanel.Location = new Point(0, 85);
            _mainPanel.Name = "_mainPanel";
            _mainPanel.Size = new Size(600, 440);
            _mainPanel.TabIndex = 1;
            // 
            // _expirationTableLayoutPanel
            // 
            _expirationTableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _expirationTableLayoutPanel.ColumnCount = 5;
            _expirationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _expirationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _expirationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _expirationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _expirationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _expirationTableLayoutPanel.Controls.Add(_expirationDateDropDownCalendar, 2, 2);
            _expirationTableLayoutPanel.Controls.Add(_endByDateExpirationRadioButton, 1, 2);
            _expirationTableLayoutPanel.Controls.Add(_occurrencesLabel, 3, 1);
            _expirationTableLayoutPanel.Controls.Add(_endAfterCountExpirationRadioButton, 1, 1);
            _expirationTableLayoutPanel.Controls.Add(_expirationOccurencesNumericEditor, 2, 1);
            _expirationTableLayoutPanel.Controls.Add(_noEndDateExpirationRadioButton, 1, 0);
            _expirationTableLayoutPanel.Location = new Point(0, 220);
            _expirationTableLayoutPanel.Margin = new Padding(0);
            _expirationTableLayoutPanel.Name = "_expirationTableLayoutPanel";
            _expirationTableLayoutPanel.RowCount = 4;
            _expirationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _expirationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _expirationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            _expirationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _expirationTableLayoutPanel.Size = new Size(600, 75);
            _expirationTableLayoutPanel.TabIndex = 5;
            // 
            // _expirationDateDropDownCalendar
            // 
            _expirationDateDropDownCalendar.AutoValidate = AutoValidate.EnablePreventFocusChange;
            _expirationDateDropDownCalendar.BackColor = SystemColors.Window;
            _expirationTableLayoutPanel.SetColumnSpan(_expirationDateDropDownCalendar, 2);
            _expirationDateDropDownCalendar.DataBindings.Add(new Binding("Value", _bindingSource, "ExpirationDateLocal", true, DataSourceUpdateMode.OnPropertyChanged));
            _expirationDateDropDownCalendar.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyRecurrenceExpirationMethodEndByDate", true, DataSourceUpdateMode.OnPropertyChanged));
            _expirationDateDropDownCalendar.HideTime = true;
            _expirationDateDropDownCalendar.Location = new Point(232, 50);
            _expirationDateDropDownCalendar.Margin = new Padding(3, 2, 3, 3);
            _expirationDateDropDownCalendar.Name = "_expirationDateDropDownCalendar";
            _expirationDateDropDownCalendar.Size = new Size(96, 19);
            _expirationDateDropDownCalendar.TabIndex = 3;
            _expirationDateDropDownCalendar.Value = new DateTime(2004, 11, 18, 0, 0, 0, 0);
            _expirationDateDropDownCalendar.Validated += _expirationDateDropDownCalendar_Validated;
            // 
            // _endByDateExpirationRadioButton
            // 
            _endByDateExpirationRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _endByDateExpirationRadioButton.AutoSize = true;
            _endByDateExpirationRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceExpirationMethodIsEndByDate", true, DataSourceUpdateMode.OnPropertyChanged));
            _endByDateExpirationRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _endByDateExpirationRadioButton.Location = new Point(16, 48);
            _endByDateExpirationRadioButton.Margin = new Padding(0);
            _endByDateExpirationRadioButton.Name = "_endByDateExpirationRadioButton";
            _endByDateExpirationRadioButton.Size = new Size(213, 24);
            _endByDateExpirationRadioButton.TabIndex = 2;
            // 
            // _occurrencesLabel
            // 
            _occurrencesLabel.AddColon = false;
            _occurrencesLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _occurrencesLabel.AutoSize = true;
            _occurrencesLabel.Location = new Point(278, 24);
            _occurrencesLabel.Name = "_occurrencesLabel";
            _occurrencesLabel.Size = new Size(98, 24);
            _occurrencesLabel.TabIndex = 3;
            // 
            // _endAfterCountExpirationRadioButton
            // 
            _endAfterCountExpirationRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _endAfterCountExpirationRadioButton.AutoSize = true;
            _endAfterCountExpirationRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceExpirationMethodIsEndAfterCount", true, DataSourceUpdateMode.OnPropertyChanged));
            _endAfterCountExpirationRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _endAfterCountExpirationRadioButton.Location = new Point(16, 24);
            _endAfterCountExpirationRadioButton.Margin = new Padding(0);
            _endAfterCountExpirationRadioButton.Name = "_endAfterCountExpirationRadioButton";
            _endAfterCountExpirationRadioButton.Size = new Size(213, 24);
            _endAfterCountExpirationRadioButton.TabIndex = 1;
            // 
            // _expirationOccurencesNumericEditor
            // 
            _expirationOccurencesNumericEditor.DataBindings.Add(new Binding("Value", _bindingSource, "ExpirationOccurrences", true, DataSourceUpdateMode.OnPropertyChanged));
            _expirationOccurencesNumericEditor.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyRecurrenceExpirationMethodEndAfterCount", true, DataSourceUpdateMode.OnPropertyChanged));
            _expirationOccurencesNumericEditor.Location = new Point(232, 26);
            _expirationOccurencesNumericEditor.Margin = new Padding(3, 2, 3, 3);
            _expirationOccurencesNumericEditor.MaskInput = "nn";
            _expirationOccurencesNumericEditor.Name = "_expirationOccurencesNumericEditor";
            _expirationOccurencesNumericEditor.PromptChar = ' ';
            _expirationOccurencesNumericEditor.Size = new Size(40, 21);
            _expirationOccurencesNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _expirationOccurencesNumericEditor.SpinWrap = true;
            _expirationOccurencesNumericEditor.TabIndex = 2;
            _expirationOccurencesNumericEditor.Validated += _expirationOccurencesNumericEditor_Validated;
            // 
            // _noEndDateExpirationRadioButton
            // 
            _noEndDateExpirationRadioButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            _noEndDateExpirationRadioButton.AutoSize = true;
            _expirationTableLayoutPanel.SetColumnSpan(_noEndDateExpirationRadioButton, 3);
            _noEndDateExpirationRadioButton.DataBindings.Add(new Binding("Checked", _bindingSource, "RecurrenceExpirationMethodIsNoEndDate", true, DataSourceUpdateMode.OnPropertyChanged));
            _noEndDateExpirationRadioButton.DataBindings.Add(new Binding("Enabled", _bindingSource, "EnabledBecauseRecurring", true, DataSourceUpdateMode.OnPropertyChanged));
            _noEndDateExpirationRadioButton.Location = new Point(16, 0);
            _noEndDateExpirationRadioButton.Margin = new Padding(0);
            _noEndDateExpirationRadioButton.Name = "_noEndDateExpirationRadioButton";
            _noEndDateExpirationRadioButton.Size = new Size(197, 24);
            _noEndDateExpirationRadioButton.TabIndex = 0;
            // 
            // _targetDatesTableLayoutPanel
            // 
            _targetDatesTableLayoutPanel.AutoSize = true;
            _targetDatesTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _targetDatesTableLayoutPanel.ColumnCount = 9;
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            _targetDatesTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _targetDatesTableLayoutPanel.Controls.Add(_completeTargetDateTypeDropDownList, 7, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_startTargetDateTypeDropDownList, 7, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_completeTargetDateLabel, 1, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_targetCompleteDayLabel, 5, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_targetCompleteMonthLabel, 3, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_targetCompleteDayNumericUpDown, 4, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_startTargetDateLabel, 1, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_targetStartDayNumericUpDown, 4, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_targetStartMonthNumericUpDown, 2, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_targetCompleteMonthNumericUpDown, 2, 1);
            _targetDatesTableLayoutPanel.Controls.Add(_targetStartMonthLabel, 3, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_targetStartDayBeforeCompleteDateLabel, 6, 0);
            _targetDatesTableLayoutPanel.Controls.Add(_targetStartDayLabel, 5, 0);
            _targetDatesTableLayoutPanel.Location = new Point(0, 146);
            _targetDatesTableLayoutPanel.Margin = new Padding(0);
            _targetDatesTableLayoutPanel.Name = "_targetDatesTableLayoutPanel";
            _targetDatesTableLayoutPanel.RowCount = 3;
            _targetDatesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _targetDatesTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _targetDatesTableLayoutPanel.RowStyles.Add(new RowStyle());
            _targetDatesTableLayoutPanel.Size = new Size(878, 56);
            _targetDatesTableLayoutPanel.TabIndex = 3;
            // 
            // _completeTargetDateTypeDropDownList
            // 
            _completeTargetDateTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            _completeTargetDateTypeDropDownList.DataBindings.Add(new Binding("Value", _bindingSource, "CompleteTargetDateMethodKey", true, DataSourceUpdateMode.OnPropertyChanged));
            _completeTargetDateTypeDropDownList.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _completeTargetDateTypeDropDownList.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _completeTargetDateTypeDropDownList.Location = new Point(739, 31);
            _completeTargetDateTypeDropDownList.Name = "_completeTargetDateTypeDropDownList";
            _completeTargetDateTypeDropDownList.Size = new Size(120, 22);
            _completeTargetDateTypeDropDownList.TabIndex = 11;
            // 
            // _startTargetDateTypeDropDownList
            // 
            _startTargetDateTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            _startTargetDateTypeDropDownList.DataBindings.Add(new Binding("Value", _bindingSource, "StartTargetDateMethodKey", true, DataSourceUpdateMode.OnPropertyChanged));
            _startTargetDateTypeDropDownList.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _startTargetDateTypeDropDownList.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _startTargetDateTypeDropDownList.Location = new Point(739, 3);
            _startTargetDateTypeDropDownList.Name = "_startTargetDateTypeDropDownList";
            _startTargetDateTypeDropDownList.Size = new Size(120, 22);
            _startTargetDateTypeDropDownList.TabIndex = 5;
            // 
            // _completeTargetDateLabel
            // 
            _completeTargetDateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _completeTargetDateLabel.AutoSize = true;
            _completeTargetDateLabel.Location = new Point(16, 28);
            _completeTargetDateLabel.Margin = new Padding(0);
            _completeTargetDateLabel.Name = "_completeTargetDateLabel";
            _completeTargetDateLabel.Size = new Size(136, 28);
            _completeTargetDateLabel.TabIndex = 6;
            // 
            // _targetCompleteDayLabel
            // 
            _targetCompleteDayLabel.AddColon = false;
            _targetCompleteDayLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _targetCompleteDayLabel.AutoSize = true;
            _targetCompleteDayLabel.Location = new Point(393, 28);
            _targetCompleteDayLabel.Name = "_targetCompleteDayLabel";
            _targetCompleteDayLabel.Size = new Size(129, 28);
            _targetCompleteDayLabel.TabIndex = 10;
            // 
            // _targetCompleteMonthLabel
            // 
            _targetCompleteMonthLabel.AddColon = false;
            _targetCompleteMonthLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _targetCompleteMonthLabel.AutoSize = true;
            _targetCompleteMonthLabel.Location = new Point(201, 28);
            _targetCompleteMonthLabel.Name = "_targetCompleteMonthLabel";
            _targetCompleteMonthLabel.Size = new Size(140, 28);
            _targetCompleteMonthLabel.TabIndex = 8;
            // 
            // _targetCompleteDayNumericUpDown
            // 
            _targetCompleteDayNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "TargetCompleteDay", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteDayNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteDayNumericUpDown.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteDayNumericUpDown.Location = new Point(347, 31);
            _targetCompleteDayNumericUpDown.MaskInput = "nn";
            _targetCompleteDayNumericUpDown.Name = "_targetCompleteDayNumericUpDown";
            _targetCompleteDayNumericUpDown.PromptChar = ' ';
            _targetCompleteDayNumericUpDown.Size = new Size(40, 21);
            _targetCompleteDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _targetCompleteDayNumericUpDown.SpinWrap = true;
            _targetCompleteDayNumericUpDown.TabIndex = 9;
            // 
            // _startTargetDateLabel
            // 
            _startTargetDateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _startTargetDateLabel.AutoSize = true;
            _startTargetDateLabel.Location = new Point(16, 0);
            _startTargetDateLabel.Margin = new Padding(0);
            _startTargetDateLabel.Name = "_startTargetDateLabel";
            _startTargetDateLabel.Size = new Size(136, 28);
            _startTargetDateLabel.TabIndex = 0;
            // 
            // _targetStartDayNumericUpDown
            // 
            _targetStartDayNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "TargetStartDay", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartDayNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartDayNumericUpDown.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartDayNumericUpDown.Location = new Point(347, 3);
            _targetStartDayNumericUpDown.MaskInput = "nn";
            _targetStartDayNumericUpDown.Name = "_targetStartDayNumericUpDown";
            _targetStartDayNumericUpDown.PromptChar = ' ';
            _targetStartDayNumericUpDown.Size = new Size(40, 21);
            _targetStartDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _targetStartDayNumericUpDown.SpinWrap = true;
            _targetStartDayNumericUpDown.TabIndex = 3;
            // 
            // _targetStartMonthNumericUpDown
            // 
            _targetStartMonthNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "TargetStartMonth", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartMonthNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartMonthNumericUpDown.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetStartMonthNumericUpDown.Location = new Point(155, 3);
            _targetStartMonthNumericUpDown.MaskInput = "nn";
            _targetStartMonthNumericUpDown.Name = "_targetStartMonthNumericUpDown";
            _targetStartMonthNumericUpDown.PromptChar = ' ';
            _targetStartMonthNumericUpDown.Size = new Size(40, 21);
            _targetStartMonthNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _targetStartMonthNumericUpDown.SpinWrap = true;
            _targetStartMonthNumericUpDown.TabIndex = 1;
            // 
            // _targetCompleteMonthNumericUpDown
            // 
            _targetCompleteMonthNumericUpDown.DataBindings.Add(new Binding("Value", _bindingSource, "TargetCompleteMonth", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteMonthNumericUpDown.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteMonthNumericUpDown.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _targetCompleteMonthNumericUpDown.Location = new Point(155, 31);
            _targetCompleteMonthNumericUpDown.MaskInput = "nn";
            _targetCompleteMonthNumericUpDown.Name = "_targetCompleteMonthNumericUpDown";
            _targetCompleteMonthNumericUpDown.PromptChar = ' ';
            _targetCompleteMonthNumericUpDown.Size = new Size(40, 21);
            _targetCompleteMonthNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _targetCompleteMonthNumericUpDown.SpinWrap = true;
            _targetCompleteMonthNumericUpDown.TabIndex = 7;
            // 
            // _targetStartMonthLabel
            // 
            _targetStartMonthLabel.AddColon = false;
            _targetStartMonthLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _targetStartMonthLabel.AutoSize = true;
            _targetStartMonthLabel.Location = new Point(201, 0);
            _targetStartMonthLabel.Name = "_targetStartMonthLabel";
            _targetStartMonthLabel.Size = new Size(140, 28);
            _targetStartMonthLabel.TabIndex = 2;
            // 
            // _targetStartDayBeforeCompleteDateLabel
            // 
            _targetStartDayBeforeCompleteDateLabel.AddColon = false;
            _targetStartDayBeforeCompleteDateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _targetStartDayBeforeCompleteDateLabel.AutoSize = true;
            _targetStartDayBeforeCompleteDateLabel.Location = new Point(528, 0);
            _targetStartDayBeforeCompleteDateLabel.Name = "_targetStartDayBeforeCompleteDateLabel";
            _targetStartDayBeforeCompleteDateLabel.Size = new Size(205, 28);
            _targetStartDayBeforeCompleteDateLabel.TabIndex = 4;
            _targetStartDayBeforeCompleteDateLabel.Visible = false;
            // 
            // _targetStartDayLabel
            // 
            _targetStartDayLabel.AddColon = false;
            _targetStartDayLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _targetStartDayLabel.AutoSize = true;
            _targetStartDayLabel.Location = new Point(393, 0);
            _targetStartDayLabel.Name = "_targetStartDayLabel";
            _targetStartDayLabel.Size = new Size(129, 28);
            _targetStartDayLabel.TabIndex = 4;
            // 
            // _targetDatesHeaderLabel
            // 
            _targetDatesHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _targetDatesHeaderLabel.Location = new Point(5, 130);
            _targetDatesHeaderLabel.Name = "_targetDatesHeaderLabel";
            _targetDatesHeaderLabel.Size = new Size(590, 16);
            _targetDatesHeaderLabel.TabIndex = 2;
            // 
            // _expirationHeaderLabel
            // 
            _expirationHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _expirationHeaderLabel.Location = new Point(5, 200);
            _expirationHeaderLabel.Name = "_expirationHeaderLabel";
            _expirationHeaderLabel.Size = new Size(590, 21);
            _expirationHeaderLabel.TabIndex = 4;
            // 
            // _recurrenceControl
            // 
            _recurrenceControl.DataBindings.Add(new Binding("BasedOnFiscalYearEnd", _bindingSource, "GenerationDateBasedOnFiscalYearEnd", true, DataSourceUpdateMode.OnPropertyChanged));
            _recurrenceControl.DataBindings.Add(new Binding("MustOccurOnWeekDays", _bindingSource, "GenerationDateMustOccurOnWeekdays", true, DataSourceUpdateMode.OnPropertyChanged));
            _recurrenceControl.DataBindings.Add(new Binding("Value", _bindingSource, "RecurrenceRule", true, DataSourceUpdateMode.OnPropertyChanged));
            _recurrenceControl.DataBindings.Add(new Binding("ReadOnly", _bindingSource, "ReadOnlyBecauseNotUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _recurrenceControl.DataBindings.Add(new Binding("TabStop", _bindingSource, "EnabledBecauseUseSpecific", true, DataSourceUpdateMode.OnPropertyChanged));
            _recurrenceControl.Location = new Point(0, 18);
            _recurrenceControl.Margin = new Padding(0);
            _recurrenceControl.Name = "_recurrenceControl";
            _recurrenceControl.Size = new Size(1024, 112);
            _recurrenceControl.TabIndex = 1;
            // 
            // _errorProvider
            // 
            _errorProvider.ContainerControl = this;
            _errorProvider.DataSource = _bindingSource;
            // 
            // ScheduleItemSeriesSetupScreen
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_projectGenerationOptions);
            Controls.Add(_mainPanel);
            Controls.Add(_recurrencePanel);
            Name = "ScheduleItemSeriesSetupScreen";
            Size = new Size(600, 792);
            ((ISupportInitialize)_noRecurrenceRadioButton).EndInit();
            ((ISupportInitialize)_bindingSource).EndInit();
            _recurrencePanel.ResumeLayout(false);
            _recurrencePanel.PerformLayout();
            ((ISupportInitialize)_useProjectTemplateRadioButton).EndInit();
            ((ISupportInitialize)_useSpecifiedRuleRadioButton).EndInit();
            _generationPanel.ResumeLayout(false);
            _generationPanel.PerformLayout();
            _generationTableLayoutPanel.ResumeLayout(false);
            _generationTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_generateAllRadioButton).EndInit();
            _beforeNextOccurrenceFlowLayoutPanel.ResumeLayout(false);
            _beforeNextOccurrenceFlowLayoutPanel.PerformLayout();
            ((ISupportInitialize)_specifiedGenerationRadioButton).EndInit();
            ((ISupportInitialize)_generationMonthNumericUpDown).EndInit();
            ((ISupportInitialize)_generationDayNumericUpDown).EndInit();
            ((ISupportInitialize)_manualGenerationRadioButton).EndInit();
            ((ISupportInitialize)_completionGenerateRadioButton).EndInit();
            _projectGenerationOptions.ResumeLayout(false);
            _projectGenerationOptions.PerformLayout();
            _taskGenerationOptionsTableLayoutPanel.ResumeLayout(false);
            _taskGenerationOptionsTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_generateCustomValuesFromTaskUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateLinksFromTaskUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateNotesFromTaskUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateCalendarEntriesFromTaskUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateDescriptionsFromTasksUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateTasksFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateAssingedFromTaskUltraCheckEditor).EndInit();
            _projectGenerationOptionsTableLayoutPanel.ResumeLayout(false);
            _projectGenerationOptionsTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_generateDescriptionsFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateBudgetedAmountFactorUltraTextEditor).EndInit();
            ((ISupportInitialize)_generateCustomValuesFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateBudgetedHoursFactorUltraTextEditor).EndInit();
            ((ISupportInitialize)_generateCalendarEntriesFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateEngagementFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateGroupingsFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateAssignedFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateLinksFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_generateNotesFromProjectUltraCheckEditor).EndInit();
            _budgetInfoFlowLayoutPanel.ResumeLayout(false);
            _budgetInfoFlowLayoutPanel.PerformLayout();
            ((ISupportInitialize)_generateBudgetedFromProjectUltraCheckEditor).EndInit();
            ((ISupportInitialize)_budgetGenerationDropDownList).EndInit();
            ((ISupportInitialize)_budgetGenerationUnboundDropDownList).EndInit();
            _mainPanel.ResumeLayout(false);
            _mainPanel.PerformLayout();
            _expirationTableLayoutPanel.ResumeLayout(false);
            _expirationTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_endByDateExpirationRadioButton).EndInit();
            ((ISupportInitialize)_endAfterCountExpirationRadioButton).EndInit();
            ((ISupportInitialize)_expirationOccurencesNumericEditor).EndInit();
            ((ISupportInitialize)_noEndDateExpirationRadioButton).EndInit();
            _targetDatesTableLayoutPanel.ResumeLayout(false);
            _targetDatesTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)_completeTargetDateTypeDropDownList).EndInit();
            ((ISupportInitialize)_startTargetDateTypeDropDownList).EndInit();
            ((ISupportInitialize)_targetCompleteDayNumericUpDown).EndInit();
            ((ISupportInitialize)_targetStartDayNumericUpDown).EndInit();
            ((ISupportInitialize)_targetStartMonthNumericUpDown).EndInit();
            ((ISupportInitialize)_targetCompleteMonthNumericUpDown).EndInit();
            ((ISupportInitialize)_errorProvider).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
