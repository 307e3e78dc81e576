/*
 * Drives a time-and-expense entry grid (a TimeExpenseEntrySmartGridBase) together with a
 * TimeAndExpenseBottomInfoTabs panel, and hands data work to the Presenter cast as
 * TimeAndExpenseBasePresenter. Most public members act on _currentGridRow: row status is stored as
 * the row selector image, and button state is stored as a cell's button image, value and
 * activation, so getters read back what setters wrote. Grid events flow two ways: into the
 * presenter (default values, dialogs, refilling client and engagement from a project or task) and
 * into the bottom tabs (sheet entry key, time recap selection). Column visibility and tab order go
 * through the "Sheet_Entry" band, and a dictionary tracks which rows show the saving icon. The
 * grid and the tabs must be assigned through their properties for their event handlers to be
 * wired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public partial class TimeAndExpenseBaseView : SmartUserControl, ITranslator
    {
        /// <summary>
        /// Images loaded once in OnLoad. The row status getters compare the selector image by
        /// reference against these same instances, so they must not be swapped for other instances
        /// once rows have been marked.
        /// </summary>
        protected Image _timerStartImage;
        protected Image _timerStopImage;
        Image _customFieldsActiveImage;
        protected Image _reportViewerPostInvoiceImage;
        Image _saveImage;
        protected Image _reportViewerApproveInvoiceImage;
        protected Image _transmittedEntryImage;
        protected Image _billedImage;
        protected Image _taskActiveImage;

        /// <summary>
        /// Backing flags for HashTotalsVisible, AllowRateOverride and HideRate. The rate column's
        /// visibility is derived from the last two together in ShowHideRate.
        /// </summary>
        protected bool _hashTotals;
        protected bool _allowRateOverride;
        protected bool _hideRate;
        /// <summary>
        /// Row that the per-row properties read and write: the status flags, the descriptions, the
        /// button states and the amount tooltip. Within this class it is only assigned when
        /// PerformActionPreservingCurrentRow restores it.
        /// </summary>
        protected UltraGridRow _currentGridRow;

        public event EventHandler<EventArgs> UpdateCanceling;

        TimeExpenseEntrySmartGridBase _sheetEntryGrid;
        Image _educationCourseActiveImage;
        /// <summary>
        /// Maps a sheet_entry_KEY to the grid row currently showing the saving icon. The icon can
        /// then be cleared by key even when that row is no longer current. Each key holds at most
        /// one row, because UpdateRowSaving removes the key before adding it.
        /// </summary>
        readonly Dictionary<int, UltraGridRow> _savingRows = new Dictionary<int, UltraGridRow>();
        /// <summary>
        /// task_KEY of the active row, captured when the task column gains focus and compared when
        /// it loses focus to tell whether the task changed.
        /// </summary>
        int? _previousTaskKey;
        /// <summary>
        /// Set by ProcessCmdKey when Tab is pressed and cleared after the next cell activation.
        /// SetDefaultCellValues can therefore tell Tab navigation apart from mouse or other
        /// activation.
        /// </summary>
        bool _isTabButton;
        IContainer components;

        public TimeAndExpenseBaseView()
        {
            InitializeComponent();
            smartPanelControl.HandleGlossaryChanges = false;
        }

        /// <summary>
        /// Runs when the bottom tabs' dirty state changes. If the tabs are now dirty and a grid row
        /// is active, the row is marked dirty too, so the grid treats it as edited. Nothing happens
        /// when the tabs become clean.
        /// </summary>
        void _linksControl_IsDirtyChanged(object sender, EventArgs e)
        {
            if (BottomInfoTabs.IsDirty() && _sheetEntryGrid.ActiveRow != null)
            {
                SetActiveRowDirty();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The image fields stay null until this point. The status and button properties
            // compare against or assign these fields, so they behave as intended only after load.
            _timerStartImage = Loader.LoadImage("TimerStart2");
            _timerStopImage = Loader.LoadImage("TimerStop2");
            _reportViewerPostInvoiceImage = Loader.LoadImage("ReportViewerPostInvoice");
            _saveImage = Loader.LoadImage("FileSave");
            _reportViewerApproveInvoiceImage = Loader.LoadImage("ReportViewerApproveInvoice");
            _transmittedEntryImage = Loader.LoadImage("TransmittedEntry");
            _billedImage = Loader.LoadImage("money2");
            _taskActiveImage = Loader.LoadImage("ActionsAddTask");
            _customFieldsActiveImage = Loader.LoadImage("SetupTimeExpenseCustomFields");
            _educationCourseActiveImage = Loader.LoadImage("EducationCourse");

            // Removing before adding keeps a single subscription even if OnLoad runs more than
            // once. Dispose removes it again, so the preferences singleton does not keep this
            // control referenced.
            UserPreferences.Instance.UserPreferencesChanged -= UserPreferencesChanged;
            UserPreferences.Instance.UserPreferencesChanged += UserPreferencesChanged;

            // Skipped when ZenlelixEnvironment.InVisualStudio is true. Otherwise the bottom tabs
            // call the presenter's PopulateCustomValueData when they need custom field values
            // filled.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                BottomInfoTabs.RefreshCustomFieldsDelegate += ((TimeAndExpenseBasePresenter)Presenter).PopulateCustomValueData;
            }
        }

        /// <summary>
        /// On a preferences change the presenter re-initializes the view first. Data is reloaded
        /// only when three things hold: the view is visible, the set of visible columns changed,
        /// and the presenter allows a refresh for CustomFieldsChanged. A hidden view gets the new
        /// layout without a data reload.
        /// </summary>
        protected virtual void UserPreferencesChanged(object sender, EventArgs e)
        {
            var presenter = ((TimeAndExpenseBasePresenter)Presenter);
            presenter.InitializeView();
            if (Visible && presenter.IsAnyVisibleColumnsChanged() && TimeAndExpenseBasePresenter.AllowRefresh(presenter, RefreshReason.CustomFieldsChanged))
            {
                presenter.TimeAndExpenseEntryView.UnsafeRefreshData();
            }
        }

        #region Properties

        /// <summary>
        /// Status stored as the row selector image. True shows the billed image, locks the row with
        /// NoEdit and sets the tooltip description; false clears the image and description and
        /// re-enables editing. All statuses share the one image slot, so setting any status false
        /// clears whichever status image was shown, and setting one true replaces another. The
        /// getter tests image identity.
        /// </summary>
        public bool Billed
        {
            get { return (_currentGridRow != null && _currentGridRow.RowSelectorAppearance.Image == _billedImage); }
            set
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                {
                    if (value)
                    {
                        _currentGridRow.RowSelectorAppearance.Image = _billedImage;
                        _currentGridRow.Activation = Activation.NoEdit;
                        _currentGridRow.Description = "^" + TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_BilledRowSelectorToolTip;
                    }
                    else
                    {
                        _currentGridRow.RowSelectorAppearance.Image = null;
                        _currentGridRow.Activation = Activation.AllowEdit;
                        _currentGridRow.Description = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Billed, using the post image. Group-by rows read as false and ignore
        /// writes.
        /// </summary>
        public bool Posted
        {
            get
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                    return (_currentGridRow.RowSelectorAppearance.Image == _reportViewerPostInvoiceImage);
                return false;
            }
            set
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                {
                    if (value)
                    {
                        _currentGridRow.RowSelectorAppearance.Image = _reportViewerPostInvoiceImage;
                        _currentGridRow.Activation = Activation.NoEdit;
                        _currentGridRow.Description = "^" + TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_PostedRowSelectorToolTip;
                    }
                    else
                    {
                        _currentGridRow.RowSelectorAppearance.Image = null;
                        _currentGridRow.Activation = Activation.AllowEdit;
                        _currentGridRow.Description = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Posted, using the approve image. An approved row is locked with NoEdit
        /// until the flag is cleared.
        /// </summary>
        public bool Approved
        {
            get
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                    return (_currentGridRow.RowSelectorAppearance.Image == _reportViewerApproveInvoiceImage);
                return false;
            }
            set
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                {
                    if (value)
                    {
                        _currentGridRow.RowSelectorAppearance.Image = _reportViewerApproveInvoiceImage;
                        _currentGridRow.Activation = Activation.NoEdit;
                        _currentGridRow.Description = "^" + TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_ApprovedRowSelectorToolTip;
                    }
                    else
                    {
                        _currentGridRow.RowSelectorAppearance.Image = null;
                        _currentGridRow.Activation = Activation.AllowEdit;
                        _currentGridRow.Description = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as Posted, using the transmitted image. Clearing it re-enables editing of
        /// the row even if another status applied before.
        /// </summary>
        public bool Transmitted
        {
            get
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                    return (_currentGridRow.RowSelectorAppearance.Image == _transmittedEntryImage);
                return false;
            }
            set
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow)
                {
                    if (value)
                    {
                        _currentGridRow.RowSelectorAppearance.Image = _transmittedEntryImage;
                        _currentGridRow.Activation = Activation.NoEdit;
                        _currentGridRow.Description = "^" + TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_TransmittedRowSelectorToolTip;
                    }
                    else
                    {
                        _currentGridRow.RowSelectorAppearance.Image = null;
                        _currentGridRow.Activation = Activation.AllowEdit;
                        _currentGridRow.Description = string.Empty;
                    }
                }
            }
        }
        
        /// <summary>
        /// True when the grid has at least one row and the first row is not the unmodified template
        /// add row. A grid holding only its empty add row reports false.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasData
        {
            get { return _sheetEntryGrid.Rows != null && _sheetEntryGrid.Rows.Count > 0 && !_sheetEntryGrid.Rows[0].IsUnmodifiedTemplateAddRow; }
        }

        public Form FindParentForm()
        {
            return FindForm();
        }

        /// <summary>
        /// Marks the current row's amount cell. When overridden, the text turns red and, if a
        /// calculated amount is supplied, a tooltip shows that amount formatted as currency;
        /// otherwise the color and tooltip are reset. Does nothing for group-by rows or when the
        /// band has no "amount" column.
        /// </summary>
        public void SetAmountOverriddenAndToolTip(bool isOverridden, decimal? calculatedAmount)
        {
            if (_currentGridRow != null && !_currentGridRow.IsGroupByRow
                && _currentGridRow.Band.Columns.Exists("amount"))
            {
                var amountCell = _currentGridRow.Cells["amount"];
                if (isOverridden)
                {
                    amountCell.Appearance.ForeColor = Color.Red;
                    amountCell.ToolTipText = calculatedAmount != null
                        ? TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_AmountCellToolTipText.Format(TelveTro.Common.Formatter.FormatCurrency(calculatedAmount.Value))
                        : null;
                }
                else
                {
                    amountCell.Appearance.ForeColor = SystemColors.WindowText;
                    amountCell.ToolTipText = null;
                }
            }
        }

        /// <summary>
        /// The getter returns the displayed editor text of the "client__description" cell rather
        /// than its Value, and empty for group-by rows. The setter writes Value and ignores
        /// group-by rows. The three description properties below follow the same rules for their
        /// own columns.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string GalsaVelscription
        {
            get { return _currentGridRow.IsGroupByRow ? string.Empty : _currentGridRow.Cells["client__description"].EditorComponent.Text; }
            set { if (!_currentGridRow.IsGroupByRow) _currentGridRow.Cells["client__description"].Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string EngagementDescription
        {
            get { return _currentGridRow.IsGroupByRow ? string.Empty : _currentGridRow.Cells["engagement__description"].EditorComponent.Text; }
            set { if (!_currentGridRow.IsGroupByRow) _currentGridRow.Cells["engagement__description"].Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ActivityDescription
        {
            get { return _currentGridRow.IsGroupByRow ? string.Empty : _currentGridRow.Cells["activity__description"].EditorComponent.Text; }
            set { if (!_currentGridRow.IsGroupByRow) _currentGridRow.Cells["activity__description"].Value = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ProjectDescription
        {
            get { return _currentGridRow.IsGroupByRow ? string.Empty : _currentGridRow.Cells["project__description"].EditorComponent.Text; }
            set { if (!_currentGridRow.IsGroupByRow) _currentGridRow.Cells["project__description"].Value = value; }
        }

        /// <summary>
        /// Editable means the current row's activation is AllowEdit; with no current row the getter
        /// is false.
        /// </summary>
        public bool RecordEnabled
        {
            get { return _currentGridRow != null && _currentGridRow.Activation == Activation.AllowEdit; }
            set
            {
                if (_currentGridRow != null)
                {
                    // Group-by rows and rows with no bound list object are left untouched, so the
                    // buttons and colors below are not re-applied for them.
                    if (_currentGridRow.IsGroupByRow || _currentGridRow.ListObject == null)
                    {
                        return;
                    }
                    if (value) _currentGridRow.Activation = Activation.AllowEdit;
                    else _currentGridRow.Activation = Activation.NoEdit;
                    // Re-runs the button setters after the activation change, because their
                    // ellipsis text depends on RecordEnabled.
                    RecordEnabledChanged();

                    // The lambda reads the activation just set, so AllowEdit gives WindowText and
                    // NoEdit gives GrayText as the disabled fore color. Columns missing from the
                    // band are skipped.
                    Action<string> columnTextAppearance = key =>
                    {
                        if (_currentGridRow.Band.Columns.Exists(key))
                        {
                            _currentGridRow.Cells[key].Appearance.ForeColorDisabled =
                                (_currentGridRow.Activation == Activation.AllowEdit ? SystemColors.WindowText : SystemColors.GrayText);
                        }
                    };
                    columnTextAppearance("client__description");
                    columnTextAppearance("engagement__description");
                    columnTextAppearance("project__description");
                    columnTextAppearance("activity__description");
                }
            }
        }

        /// <summary>
        /// Assigns each button property its own current value so its setter runs again under the
        /// row's new activation. For example, an inactive custom fields button shows the ellipsis
        /// only while RecordEnabled is true. A task or course button cell in NoEdit reads back as
        /// null, so it stays locked.
        /// </summary>
        void RecordEnabledChanged()
        {
            CustomFieldsButtonActive = CustomFieldsButtonActive;
            ProjectTaskButtonActive = ProjectTaskButtonActive;
            EducationCourseButtonActive = EducationCourseButtonActive;
        }

        /// <summary>
        /// Both filters forward to the grid. They read as null when no grid has been assigned, and
        /// writes are dropped in that case.
        /// </summary>
        public ActivityMethod? ActivityMethodFilter
        {
            get { return _sheetEntryGrid == null ? (ActivityMethod?) null : _sheetEntryGrid.ActivityMethodFilter; }
            set
            {
                if (_sheetEntryGrid != null)
                {
                    _sheetEntryGrid.ActivityMethodFilter = value;
                }
            }
        }

        public ClientClass? ClientActivityClassTypeFilter
        {
            get { return _sheetEntryGrid == null ? (ClientClass?) null : _sheetEntryGrid.ClientActivityClassFilter; }
            set
            {
                if (_sheetEntryGrid != null)
                {
                    _sheetEntryGrid.ClientActivityClassFilter = value;
                }
            }
        }

        /// <summary>
        /// Each Skip property is the inverse of a column's TabStop, so true takes the column out of
        /// tab order. Setters do nothing when the layout or the "Sheet_Entry" band is missing;
        /// getters index the band directly and expect it to exist. The Skip properties that follow
        /// repeat this pattern for their columns.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipClient
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__client_id"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__client_id"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipEngagement
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__engagement_template__engagement_template_id"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__engagement_template__engagement_template_id"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipProject
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_template__project_template_id"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_template__project_template_id"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipProjectSolution
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_solution"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_solution"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipTaskSelectionButton
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_link"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_link"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipTask
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task__task_order_description"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task__task_order_description"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipTaskSolution
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task_solution"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task_solution"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipActivity
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__activity_id"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__activity_id"].TabStop = !value;
                }
            }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipDate
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["entry_date"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["entry_date"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipSheetDate
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["sheet_date"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["sheet_date"].TabStop = !value;
                }
            }
        }

        /// <summary>
        /// Targets "billing_rate_type__description", the same column whose visibility HideRate and
        /// AllowRateOverride control.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SkipRate
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["billing_rate_type__description"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["billing_rate_type__description"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipComment
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["comment"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["comment"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipBillerNote
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["biller_note"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["biller_note"].TabStop = !value;
                }
            }
        }

        /// <summary>
        /// Each Hide property maps directly to a column's Hidden flag in the "Sheet_Entry" band.
        /// They use the same guarded setter and direct getter as the Skip properties.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideClient
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__client_id"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__client_id"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideEngagement
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__engagement_template__engagement_template_id"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__engagement_template__engagement_template_id"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideProject
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_template__project_template_id"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_template__project_template_id"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideProjectSolution
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_solution"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_solution"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideTaskSelectionButton
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_link"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project_link"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideTask
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task__task_order_description"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task__task_order_description"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideTaskSolution
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task_solution"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["task_solution"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideActivity
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__activity_id"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__activity_id"].Hidden = value;
                }
            }
        }
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideDate
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["entry_date"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["entry_date"].Hidden = value;
                }
            }
        }

        /// <summary>
        /// Stores the flag and re-derives the rate column's visibility. The getter returns the
        /// stored flag, not the column's Hidden state; the two differ when rate override is off.
        /// </summary>
        public virtual bool HideRate
        {
            get { return _hideRate; }
            set
            {
                _hideRate = value;
                ShowHideRate();
            }
        }

        /// <summary>
        /// The column is hidden when HideRate is set or rate override is not allowed. HideRate
        /// false with AllowRateOverride false still hides it; only HideRate false with
        /// AllowRateOverride true shows it.
        /// </summary>
        protected virtual void ShowHideRate()
        {
            if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
            {
                _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["billing_rate_type__description"].Hidden = _hideRate || !_allowRateOverride;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideComment
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["comment"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["comment"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideBillerNote
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["biller_note"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["biller_note"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideCustomFields
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["custom_fields"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["custom_fields"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipCustomFields
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["custom_fields"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["custom_fields"].TabStop = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideEducationCourseSelection
        {
            get { return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["education_course"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["education_course"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SkipEducationCourseSelection
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["education_course"].TabStop; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["education_course"].TabStop = !value;
                }
            }
        }

        /// <summary>
        /// Shares ShowHideRate with HideRate, so setting either property re-evaluates both flags.
        /// </summary>
        public virtual bool AllowRateOverride
        {
            get { return _allowRateOverride; }
            set
            {
                _allowRateOverride = value;
                ShowHideRate();
            }
        }

        /// <summary>
        /// Writes only on a real change, compared with Equals so that null equals null. Each change
        /// refreshes the time recap, so setting the same staff twice refreshes once.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int? TimeRecapStaff
        {
            get
            {
                return BottomInfoTabs.StaffKey;
            }
            set
            {
                if (!Equals(value, TimeRecapStaff))
                {
                    BottomInfoTabs.StaffKey = value;
                    RefreshTimeRecapGrid();
                }
            }
        }

        /// <summary>
        /// Same change check as TimeRecapStaff. A new sheet date is pushed to the bottom tabs and
        /// then the time recap refreshes.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? TimeRecapSheetDate
        {
            get
            {
                return BottomInfoTabs.SheetDate;
            }
            set
            {
                if (!Equals(value, TimeRecapSheetDate))
                {
                    BottomInfoTabs.SheetDate = value;
                    RefreshTimeRecapGrid();
                }
            }
        }

        /// <summary>
        /// True restores the project, task selection button and task columns' visibility from user
        /// preferences. False hides all three whatever the preferences say.
        /// </summary>
        public virtual void UpdateProjectsVisible(bool value)
        {
            if (value)
            {
                HideProject = UserPreferences.Instance.EntryProjectHide;
                HideTaskSelectionButton = UserPreferences.Instance.EntryTaskSelectionButtonHide;
                HideTask = UserPreferences.Instance.EntryTaskHide;
            }
            else
            {
                HideProject = HideTaskSelectionButton = HideTask = true;
            }
        }

        /// <summary>
        /// Inverse of the amount column's Hidden flag. The setter ignores a missing band; the
        /// getter expects it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AmountCellVisible
        {
            get { return !_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["amount"].Hidden; }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["amount"].Hidden = !value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HideGalsaVelscription
        {
            get
            {
                return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__description"].Hidden;
            }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["client__description"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HideEngagementDescription
        {
            get
            {
                return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__description"].Hidden;
            }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["engagement__description"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HideActivityDescription
        {
            get
            {
                return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__description"].Hidden;
            }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["activity__description"].Hidden = value;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HideProjectDescription
        {
            get
            {
                return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project__description"].Hidden;
            }
            set
            {
                if (_sheetEntryGrid.DisplayLayout != null && _sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["project__description"].Hidden = value;
                }
            }
        }

        /// <summary>
        /// Three-state button on the "project_link" cell. The getter is null when the cell is
        /// NoEdit, otherwise true when its button shows the task image. The setter handles each
        /// state: null clears image and value and locks the cell; true shows the task image; false
        /// shows the ellipsis text while the record is enabled (blank otherwise) and leaves the
        /// cell editable. The tooltip is rebuilt from the glossary's singular Task term on every
        /// write.
        /// </summary>
        public bool? ProjectTaskButtonActive
        {
            get
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("project_link"))
                {
                    var projectLinkCell = _currentGridRow.Cells["project_link"];
                    return (projectLinkCell.Activation == Activation.NoEdit)
                        ? null
                        : (bool?)(projectLinkCell.ButtonAppearance.Image == _taskActiveImage);
                }
                return null;
            }
            set
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("project_link"))
                {
                    var cell = _currentGridRow.Cells["project_link"];
                    cell.ToolTipText = TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_TaskButtonSelectionToolTipText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
                    if (!value.HasValue)
                    {
                        cell.ButtonAppearance.Image = null;
                        cell.Value = null;
                        cell.Activation = Activation.NoEdit;
                        return;
                    }
                    if (value.Equals(true))
                    {
                        cell.ButtonAppearance.Image = _taskActiveImage;
                        cell.Value = null;
                        cell.Activation = Activation.AllowEdit;
                        return;
                    }
                    cell.ButtonAppearance.Image = null;
                    cell.ButtonAppearance.TextHAlign = HAlign.Center;
                    cell.Value = (RecordEnabled ? Strings.Ellipsis : null);
                    cell.Activation = Activation.AllowEdit;
                }
            }
        }

        /// <summary>
        /// Updates the project solution button of the current row. Does nothing without a current
        /// row or a "project_solution" column.
        /// </summary>
        public void UpdateProjectSolutionButtonImage(string solutionTypeName, string solutionPath)
        {
            if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("project_solution"))
            {
                var cell = _currentGridRow.Cells["project_solution"];
                UpdateSolutionButtonImage(solutionTypeName, solutionPath, cell);
            }
        }

        /// <summary>
        /// Returns null, and ignores writes, when there is no current row or no "project_solution"
        /// column.
        /// </summary>
        public string ProjectSolutionButtonToolTip
        {
            get
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("project_solution"))
                {
                    return _currentGridRow.Cells["project_solution"].ToolTipText;
                }
                return null;
            }
            set
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("project_solution"))
                {
                    var cell = _currentGridRow.Cells["project_solution"];
                    cell.ToolTipText = value;
                }
            }
        }

        public void UpdateTaskSolutionButtonImage(string solutionTypeName, string solutionPath)
        {
            if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("task_solution"))
            {
                UltraGridCell cell = _currentGridRow.Cells["task_solution"];
                UpdateSolutionButtonImage(solutionTypeName, solutionPath, cell);
            }
        }

        /// <summary>
        /// Picks the button image from ExternalProcessFactory for the type name and path. When both
        /// inputs are empty the image stays null, so the button is cleared and locked. When the
        /// cell's image Tag already equals the factory's key for the same inputs, the method
        /// returns early and leaves the cell unchanged. A null image from the factory also clears
        /// and locks the cell.
        /// </summary>
        static void UpdateSolutionButtonImage(string solutionTypeName, string solutionPath, UltraGridCell cell)
        {
            object image = null;
            if (!string.IsNullOrEmpty(solutionTypeName) || !string.IsNullOrEmpty(solutionPath))
            {
                var previousImage = cell.ButtonAppearance.Image as Image;
                if (previousImage != null && Equals(previousImage.Tag, ExternalProcessFactory.GetImageKey(solutionTypeName, solutionPath)))
                {
                    return;
                }

                image = ExternalProcessFactory.GetImage(solutionTypeName, solutionPath);
            }
            if (image == null)
            {
                cell.ButtonAppearance.Image = null;
                cell.Activation = Activation.NoEdit;
            }
            else
            {
                cell.ButtonAppearance.Image = image;
                cell.Activation = Activation.AllowEdit;
            }
        }

        /// <summary>
        /// Returns null, and ignores writes, when there is no current row or no "task_solution"
        /// column.
        /// </summary>
        public string TaskSolutionButtonToolTip
        {
            get
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("task_solution"))
                {
                    return _currentGridRow.Cells["task_solution"].ToolTipText;
                }
                return null;
            }
            set
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("task_solution"))
                {
                    _currentGridRow.Cells["task_solution"].ToolTipText = value;
                }
            }
        }

        /// <summary>
        /// Same three states as the task button, except that true is reported for any button image,
        /// not only the course image. The tooltip is the glossary's singular Course term.
        /// </summary>
        public bool? EducationCourseButtonActive
        {
            get
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("education_course"))
                {
                    var cell = _currentGridRow.Cells["education_course"];
                    return (cell.Activation == Activation.NoEdit)
                        ? null
                        : (bool?)(cell.ButtonAppearance.Image != null);
                }
                return null;
            }
            set
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("education_course"))
                {
                    var cell = _currentGridRow.Cells["education_course"];
                    cell.ToolTipText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Course).Singular;
                    if (!value.HasValue)
                    {
                        cell.Activation = Activation.NoEdit;
                        cell.ButtonAppearance.Image = null;
                        cell.Value = null;
                    }
                    else if (value.Value)
                    {
                        cell.Activation = Activation.AllowEdit;
                        cell.ButtonAppearance.Image = _educationCourseActiveImage;
                        cell.Value = null;
                    }
                    else
                    {
                        cell.Activation = Activation.AllowEdit;
                        cell.ButtonAppearance.Image = null;
                        cell.Value = (RecordEnabled ? Strings.Ellipsis : null);
                    }
                }
            }
        }

        /// <summary>
        /// Two-state button. True shows the custom fields image and clears the value; false clears
        /// the image and shows the ellipsis only while the record is enabled. The getter is false
        /// when there is no current row or column.
        /// </summary>
        public bool CustomFieldsButtonActive
        {
            get { return _currentGridRow != null && _currentGridRow.Band.Columns.Exists("custom_fields") && _currentGridRow.Cells["custom_fields"].ButtonAppearance.Image != null; }
            set
            {
                if (_currentGridRow != null && _currentGridRow.Band.Columns.Exists("custom_fields"))
                {
                    var cell = _currentGridRow.Cells["custom_fields"];
                    cell.ToolTipText = TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_CustomFieldEntryButtonToolTipText;
                    if (value)
                    {
                        cell.ButtonAppearance.Image = _customFieldsActiveImage;
                        cell.Value = null;
                    }
                    else
                    {
                        cell.ButtonAppearance.Image = null;
                        cell.Value = (RecordEnabled ? Strings.Ellipsis : null);
                    }
                }
            }
        }

        /// <summary>
        /// Read from the selector image, like the status flags. Writing goes through
        /// SetRowSavingIcon for the current row only and does not touch _savingRows, unlike
        /// UpdateRowSaving.
        /// </summary>
        public bool RowSavingIcon
        {
            get
            {
                if (_currentGridRow == null || _currentGridRow.IsGroupByRow)
                    return false;

                return _currentGridRow.RowSelectorAppearance.Image == _saveImage;
            }
            set
            {
                SetRowSavingIcon(_currentGridRow, value);
            }
        }

        /// <summary>
        /// Same image, activation and description pattern as the status flags, using the save
        /// image; a null row is ignored. Clearing the icon also clears any status image the row
        /// carried and makes it editable.
        /// </summary>
        void SetRowSavingIcon(UltraGridRow row, bool value)
        {
            if (row != null)
            {
                if (value == true)
                {
                    row.RowSelectorAppearance.Image = _saveImage;
                    row.Activation = Activation.NoEdit;
                    row.Description = "^" + TimeAndExpenseEntryStrings.TimeAndExpenseBaseView_SavingRowSelectorToolTipText;
                }
                else
                {
                    row.RowSelectorAppearance.Image = null;
                    row.Activation = Activation.AllowEdit;
                    row.Description = string.Empty;
                }
            }
        }

        /// <summary>
        /// False in design mode. The grid is refreshed and re-enabled only when Enabled actually
        /// changes. Turning entry off also clears the bottom tabs' sheet entry key and re-evaluates
        /// links, which then come out read-only because the key is null.
        /// </summary>
        public bool AllowEntry
        {
            get { return !DesignMode && _sheetEntryGrid.Enabled; }
            set
            {
                if (_sheetEntryGrid.Enabled != value)
                {
                    _sheetEntryGrid.Refresh();
                    _sheetEntryGrid.Enabled = value;
                }
                if (!value)
                {
                    _bottomInfoTabs.SheetEntryKey = null;
                    UpdateLinksReadOnly();
                }
            }
        }

        /// <summary>
        /// Returns the bound DataRowView of the current row, or null in these cases: there is no
        /// current row, the row belongs to a band other than "Sheet_Entry", or it is the unmodified
        /// template add row and includeUnmodifiedTemplateRow is false.
        /// </summary>
        public DataRowView CurrentDataRowView(bool includeUnmodifiedTemplateRow)
        {
            if (_currentGridRow == null || _currentGridRow.Equals(null) || (!includeUnmodifiedTemplateRow && _currentGridRow.IsUnmodifiedTemplateAddRow) || _currentGridRow.Band.Key != "Sheet_Entry")
            {
                return null;
            }

            return (DataRowView)_currentGridRow.ListObject;
        }

        /// <summary>
        /// The setter adds or removes the summaries at once; the getter returns the stored flag.
        /// </summary>
        public virtual bool HashTotalsVisible
        {
            get { return _hashTotals; }
            set
            {
                _hashTotals = value;
                SetupHashTotals(_hashTotals);
            }
        }

        /// <summary>
        /// Moves the four handlers from the old grid to the new one, so each grid holds one
        /// subscription. The grid handlers in this class fire only for a grid assigned through this
        /// property, and assigning null detaches everything.
        /// </summary>
        protected internal TimeExpenseEntrySmartGridBase SheetEntryGrid
        {
            get { return _sheetEntryGrid; }
            set
            {
                if (_sheetEntryGrid != null)
                {
                    _sheetEntryGrid.AfterRowActivate -= _sheetEntryGrid_AfterRowActivate;
                    _sheetEntryGrid.BeforeCellDeactivate -= _sheetEntryGrid_BeforeCellDeactivate;
                    _sheetEntryGrid.ClickCellButton -= _sheetEntryGrid_ClickCellButton;
                    _sheetEntryGrid.AfterCellActivate -= _sheetEntryGrid_AfterCellActivate;
                }
                _sheetEntryGrid = value;
                if (_sheetEntryGrid != null)
                {
                    _sheetEntryGrid.AfterRowActivate += _sheetEntryGrid_AfterRowActivate;
                    _sheetEntryGrid.BeforeCellDeactivate += _sheetEntryGrid_BeforeCellDeactivate;
                    _sheetEntryGrid.ClickCellButton += _sheetEntryGrid_ClickCellButton;
                    _sheetEntryGrid.AfterCellActivate += _sheetEntryGrid_AfterCellActivate;
                }
            }
        }

        /// <summary>
        /// Pushes the active row's sheet_entry_KEY to the bottom tabs, or null when no row is
        /// active or the row is not bound to a DataRowView. The time recap selects the entry date
        /// only when that field holds a DateTime; DBNull is skipped.
        /// </summary>
        void _sheetEntryGrid_AfterRowActivate(object sender, EventArgs e)
        {
            int? sheetEntryKey = null;
            UltraGridRow active = _sheetEntryGrid.ActiveRow;
            if (active != null)
            {
                var row = active.ListObject as DataRowView;
                if (row != null)
                {
                    if (row.Row["entry_date"] is DateTime date)
                    {
                        _bottomInfoTabs.TimeRecapSelectRow(date);
                    }
                    // "as int?" gives null for DBNull or any non-int value instead of throwing.
                    sheetEntryKey = row.Row["sheet_entry_KEY"] as int?;
                }
            }
            BottomInfoTabs.SheetEntryKey = sheetEntryKey;
        }

        void _sheetEntryGrid_ClickCellButton(object sender, CellEventArgs e)
        {
            OnClickCellButton(e.Cell);
        }

        /// <summary>
        /// Ignored without a presenter or when the button is not on the active row. Otherwise the
        /// column key picks the task, custom fields or education course dialog for the row; the
        /// task dialog is opened with false for its second argument. Buttons in other columns do
        /// nothing.
        /// </summary>
        protected virtual void OnClickCellButton(UltraGridCell cell)
        {
            if (Presenter == null || !cell.Row.IsActiveRow) return;

            var view = cell.Row.ListObject as DataRowView;
            if (view != null)
            {
                switch (cell.Column.Key)
                {
                    case "project_link":
                        ((TimeAndExpenseBasePresenter)Presenter).PromptTaskDialog(view, false);
                        break;
                    case "custom_fields":
                        ((TimeAndExpenseBasePresenter)Presenter).PromptCustomFieldsDialog(view);
                        break;
                    case "education_course":
                        ((TimeAndExpenseBasePresenter)Presenter).PromptEducationCourseDialog(view);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs as the active cell is about to lose focus. Leaving the project column fills client
        /// and engagement from the project. Leaving the task column refills from the task and
        /// re-initializes the row only when task_KEY differs from the value captured on entry.
        /// Leaving the activity column with no activity but a task also refills from the task.
        /// </summary>
        void _sheetEntryGrid_BeforeCellDeactivate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var cell = _sheetEntryGrid.ActiveCell;
            if (cell != null)
            {
                var presenter = (TimeAndExpenseBasePresenter)Presenter;
                if (cell.Column.Key == "project_template__project_template_id")
                {
                    var view = (DataRowView)_sheetEntryGrid.ActiveRow.ListObject;
                    presenter.PopulateClientEngagementFromProject(view);
                }
                if (cell.Column.Key == "task__task_order_description")
                {
                    var view = (DataRowView)_sheetEntryGrid.ActiveRow.ListObject;
                    int? taskKey = _previousTaskKey;
                    // Nullable comparison: 5 to 8 triggers the refill, while 5 to 5, or null to
                    // null, does not.
                    if (taskKey != view.Row.Field<int?>("task_KEY"))
                    {
                        presenter.PopulateClientEngagementProjectActivityFromTask(view);
                        presenter.InitializeDataRow(view.Row);
                    }
                }
                else if (cell.Column.Key == "activity__activity_id")
                {
                    var view = (DataRowView)_sheetEntryGrid.ActiveRow.ListObject;
                    if (view.Row.IsNull("activity_KEY") && !view.Row.IsNull("task_KEY"))
                    {
                        presenter.PopulateClientEngagementProjectActivityFromTask(view);
                        presenter.InitializeDataRow(view.Row);
                    }
                }
                else if (CustomFieldValueQueryReference.IsCustomFieldValueColumn(cell.Column.Key))
                {
                    // BeginInvoke posts the refresh to run after the current event handling
                    // returns, once the cell has finished deactivating. The false argument asks
                    // for no full binding refresh.
                    BeginInvoke(new Action<bool>(RefreshCustomFieldsTab), false);
                }
            }
        }

        /// <summary>
        /// On each cell activation, records the task key when entering the task column. It then
        /// lets the presenter set default values for that column, passing whether the row is the
        /// add row and whether the move came from Tab.
        /// </summary>
        void _sheetEntryGrid_AfterCellActivate(object sender, EventArgs e)
        {
            var cell = _sheetEntryGrid.ActiveCell;
            var view = _sheetEntryGrid.ActiveRow.ListObject as DataRowView;
            if (Presenter != null && view != null && cell != null)
            {
                if (cell.Column.Key == "task__task_order_description")
                {
                    _previousTaskKey = view.Row.Field<int?>("task_KEY");
                }

                var presenter = (TimeAndExpenseBasePresenter)Presenter;
                
                presenter.SetDefaultCellValues(view, cell.Column.Key, cell.Row.IsAddRow, _isTabButton);

                // Reset right after use, so only the activation that directly follows a Tab key
                // sees the flag.
                _isTabButton = false;

                // The task dialog opens on its own only when the preference is on, a project is
                // set, and the row is new, detached or has a modified project_KEY. Revisiting a
                // saved row with an unchanged project does not prompt. The presenter is also told
                // whether the user is tabbing backwards.
                if (cell.Column.Key == "project_link")
                {
                    if (UserPreferences.Instance.EntryDisplayTaskSelection && !view.Row.IsNull("project_KEY")
                        && (view.Row.RowState == DataRowState.Added || view.Row.RowState == DataRowState.Detached || view.Row.IsModified("project_KEY")))
                    {
                        presenter.PromptTaskDialog(view, _sheetEntryGrid.IsTabbingToPreviousCell);
                    }
                }

                // The custom fields and education course dialogs open on entry whenever their
                // preferences are on, without the row-state test the task dialog uses.
                if (cell.Column.Key == "custom_fields" && UserPreferences.Instance.EntryDisplayCustomFields)
                {
                    presenter.PromptCustomFieldsDialog(view);
                }

                if (cell.Column.Key == "education_course" && UserPreferences.Instance.EntryDisplayEducationCourseSelection)
                {
                    presenter.PromptEducationCourseDialog(view);
                }
            }
        }

        /// <summary>
        /// Adds or removes one custom summary for each recognized column of the "Sheet_Entry" band;
        /// other columns are left alone. Does nothing when the band is missing. The summary footer
        /// caption is hidden whether totals are turned on or off.
        /// </summary>
        void SetupHashTotals(bool onOff)
        {
            if (_sheetEntryGrid.DisplayLayout == null || !_sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
            {
                return;
            }

            _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Override.SummaryFooterCaptionVisible =
                DefaultableBoolean.False;

            foreach (UltraGridColumn column in _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns)
            {
                switch (column.Key)
                {
                    case "client__client_id":
                        UpdateColumnHashTotal("ClientHash", column, onOff);
                        break;
                    case "engagement__engagement_template__engagement_template_id":
                        UpdateColumnHashTotal("EngagementHash", column, onOff);
                        break;
                    case "activity__activity_id":
                        UpdateColumnHashTotal("ActivityHash", column, onOff);
                        break;
                    // Units and amount totals are right-aligned and replace the default
                    // StringSummaryCalculator(0) with their own calculators; units uses the scale
                    // of the units column.
                    case "units":
                        UpdateColumnHashTotal("UnitHash", column, onOff,
                                              summarySettings =>
                                              {
                                                  summarySettings.Appearance.TextHAlign = HAlign.Right;
                                                  summarySettings.CustomSummaryCalculator =
                                                      new StringSummaryCalculator(SheetEntryEntity.UnitsColumnDescriptor.Scale);
                                              });
                        break;
                    case "amount":
                        UpdateColumnHashTotal("AmountHash", column, onOff,
                                              summarySettings =>
                                              {
                                                  summarySettings.Appearance.TextHAlign = HAlign.Right;
                                                  summarySettings.CustomSummaryCalculator = new AmountSummaryCalculator();
                                              });
                        break;
                    case "project_template__project_template_id":
                        UpdateColumnHashTotal("ProjectHash", column, onOff);
                        break;
                }
            }
        }

        /// <summary>
        /// When turning on, an existing summary with this key is only refreshed, so the setup
        /// callback runs only when the summary is first created. When turning off, the summary is
        /// removed if present. Keys are looked up first, so repeated calls never add duplicates.
        /// </summary>
        void UpdateColumnHashTotal(string key, UltraGridColumn column, bool onOff, Action<SummarySettings> setupSummarySettings = null)
        {
            SummarySettingsCollection summaries = _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Summaries;
            if (onOff)
            {
                if (!summaries.Exists(key))
                {
                    // Places the summary under its own column with display format "{0}", which
                    // shows the calculator's result unchanged.
                    SummarySettings summarySettings = summaries.Add(key, SummaryType.Custom,
                                                                    new StringSummaryCalculator(0), column,
                                                                    SummaryPosition.UseSummaryPositionColumn, column);
                    summarySettings.DisplayFormat = "{0}";
                    if (setupSummarySettings != null)
                    {
                        setupSummarySettings(summarySettings);
                    }
                }
                else
                {
                    summaries[key].Refresh();
                }
            }
            else
            {
                if (summaries.Exists(key))
                {
                    summaries.Remove(summaries[key]);
                }
            }
        }

        public void ResetCurrentEngagementList()
        {
            _sheetEntryGrid.ResetEngagementList();
        }

        public void ResetCurrentProjectList()
        {
            _sheetEntryGrid.ResetProjectList();
        }
        
        /// <summary>
        /// Edit mode is entered only if the grid actually took focus; when Focus does not succeed,
        /// nothing else happens.
        /// </summary>
        public virtual void GoToDefaultRecord()
        {
            _sheetEntryGrid.Focus();
            if (_sheetEntryGrid.Focused)
            {
                _sheetEntryGrid.SuspendLayout();
                _sheetEntryGrid.SetFocusToEntry();
                _sheetEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
                _sheetEntryGrid.ResumeLayout();
            }
        }

        /// <summary>
        /// Returns early when the current row already has this key. Otherwise it searches the
        /// grid's top-level rows for a data row with the key, activates and focuses it, puts its
        /// first visible cell in edit mode and stops. Rows nested under group-by rows are not
        /// visited here, and an unknown key changes nothing.
        /// </summary>
        public void GoToRecord(int sheetEntryKey)
        {
            DataRowView view = CurrentDataRowView(true);
            if (view != null && Equals(view["sheet_entry_KEY"], sheetEntryKey))
            {
                return;
            }

            foreach (var row in _sheetEntryGrid.Rows)
            {
                if (row.IsDataRow && Equals(row.Cells["sheet_entry_KEY"].Value, sheetEntryKey))
                {
                    if (!row.IsActiveRow)
                    {
                        _sheetEntryGrid.ActiveRow = row;
                    }
                    if (!_sheetEntryGrid.Focused)
                    {
                        _sheetEntryGrid.Focus();
                    }
                    // The first visible column is taken in the active column scroll region, so
                    // editing starts at the leftmost shown cell of the row.
                    _sheetEntryGrid.ActiveCell = _sheetEntryGrid.ActiveRow.Cells[_sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].GetFirstVisibleCol(_sheetEntryGrid.ActiveColScrollRegion, false)];
                    _sheetEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
                    return;
                }
            }
        }

        /// <summary>
        /// Repaints the view itself and then the grid, if one has been assigned.
        /// </summary>
        public virtual void ForceRepaint()
        {
            Refresh();
            if (_sheetEntryGrid != null)
            {
                _sheetEntryGrid.Refresh();
            }
        }

        ProgressIndicator _progressIndicator;
        Panel _progressPanel;

        /// <summary>
        /// Creates the overlay panel once and reuses it until HideThrobber disposes it. The panel
        /// fills the view and is brought to front so it covers the grid. Anchor None keeps the
        /// indicator from stretching with the panel.
        /// </summary>
        public virtual void ShowThrobber()
        {
            if (_progressPanel == null)
            {
                _progressIndicator = new ProgressIndicator();
                _progressPanel = new Panel {Size = _progressIndicator.Size, Dock = DockStyle.Fill};
                _progressIndicator.Anchor = AnchorStyles.None;
                _progressPanel.Controls.Add(_progressIndicator);
                Controls.Add(_progressPanel);
            }
            _progressPanel.BringToFront();
            _progressPanel.Show();
        }

        /// <summary>
        /// Hides, disposes and detaches the panel and nulls the field, so the next ShowThrobber
        /// builds a new one. Focus returns to the view only if a panel was showing.
        /// </summary>
        public virtual void HideThrobber()
        {
            ResumeLayout();
            if (_progressPanel != null)
            {
                _progressPanel.Hide();
                _progressPanel.Dispose();
                Controls.Remove(_progressPanel);
                _progressPanel = null;
                Focus();
            }
        }

        /// <summary>
        /// Cancelling an edit on the add row first deletes that row's sheet entry through the
        /// presenter, then raises UpdateCanceling. Existing rows only raise the event.
        /// </summary>
        public virtual void OnUpdateCanceling(UltraGridRow row)
        {
            if (row.IsAddRow)
            {
                ((TimeAndExpenseBasePresenter)Presenter).DeleteRows(new int[] { (int)row.Cells["sheet_entry_KEY"].Value }, false, true);
            }

            UpdateCanceling?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the active row as modified. For the add row, the grid's AddRowModifiedByUser flag
        /// is set. For other rows, update__staff_KEY is changed so the row's data differs: 42
        /// becomes 43, and null becomes the current authorization's staff key. Nothing happens when
        /// no row is active.
        /// </summary>
        public virtual void SetActiveRowDirty()
        {
            var row = _sheetEntryGrid.ActiveRow;
            if (row != null)
            {
                if (row.IsAddRow)
                {
                    _sheetEntryGrid.Rows.AddRowModifiedByUser = true;
                }
                else
                {
                    var cell = row.Cells["update__staff_KEY"];
                    int? staffKey = cell.Value as int?;
                    if (staffKey != null)
                        staffKey++;
                    else
                        staffKey = ServiceManager.CurrentAuthorization.StaffKey;
                    cell.SetValue(staffKey, false);
                }
            }
        }

        /// <summary>
        /// False when no row is active; true only for an active group-by row.
        /// </summary>
        protected bool IsActiveRowGroupByRow()
        {
            var activeRow = _sheetEntryGrid.ActiveRow;
            return activeRow != null && activeRow.IsGroupByRow;
        }

        public void RefreshCustomFieldsTab(bool fullBindingRefresh)
        {
            _bottomInfoTabs.UpdateCustomFieldsTab(fullBindingRefresh);
        }

        protected TimeAndExpenseBottomInfoTabs _bottomInfoTabs;
        /// <summary>
        /// Moves the IsDirtyChanged handler from the old tabs to the new ones, the same way
        /// SheetEntryGrid moves the grid handlers.
        /// </summary>
        protected TimeAndExpenseBottomInfoTabs BottomInfoTabs
        {
            get { return _bottomInfoTabs; }
            set
            {
                if (_bottomInfoTabs != null)
                {
                    _bottomInfoTabs.IsDirtyChanged -= _linksControl_IsDirtyChanged;
                }

                _bottomInfoTabs = value;

                if (_bottomInfoTabs != null)
                {
                    _bottomInfoTabs.IsDirtyChanged += _linksControl_IsDirtyChanged;
                }
            }
        }

        /// <summary>
        /// With no active row, clears the sheet entry key and makes links read-only; otherwise asks
        /// the tabs to reload their links.
        /// </summary>
        public void RefreshLinksTab()
        {
            if (SheetEntryGrid.ActiveRow == null)
            {
                _bottomInfoTabs.SheetEntryKey = null;
                UpdateLinksReadOnly();
            }
            else
            {
                _bottomInfoTabs.UpdateLinksTab();
            }
        }

        /// <summary>
        /// Links become read-only when any one of these holds: the user lacks the links edit role,
        /// the current record is not editable, or no sheet entry key is set. Editing needs all
        /// three to pass.
        /// </summary>
        public void UpdateLinksReadOnly()
        {
            BottomInfoTabs.LinksControlReadOnly = !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_Links_Edit)
                || !RecordEnabled
                || !_bottomInfoTabs.SheetEntryKey.HasValue;
        }

        /// <summary>
        /// Null when the "Sheet_Entry" band does not exist.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortedColumnsCollection SortedColumns
        {
            get
            {
                if (_sheetEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
                {
                    return _sheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].SortedColumns;
                }
                return null;
            }
        }

        public void RefreshTimeRecapGrid()
        {
            _bottomInfoTabs.RefreshTimeRecapIfShowing();
        }

        public void InitializeColumns()
        {
            SheetEntryGrid.InitializeColumns();
        }

        /// <summary>
        /// Loads the time recap filter selection only while the presenter's LoadEnabled is true.
        /// </summary>
        public void ShowingView()
        {
            if (((TimeAndExpenseBasePresenter)Presenter).LoadEnabled)
            {
                BottomInfoTabs.LoadTimeRecapGridFilterSelection();
            }
        }

        /// <summary>
        /// staff_KEY and sheet_date are read with "as", so DBNull values reach the tabs as null.
        /// </summary>
        public virtual void UpdateTimeRecap(DataRow sheetEntryRow)
        {
            _bottomInfoTabs.SetTimeRecapData(sheetEntryRow["staff_KEY"] as int?, sheetEntryRow["sheet_date"] as DateTime?);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int? SheetEntryKey
        {
            get
            {
                return _bottomInfoTabs.SheetEntryKey;
            }
            set
            {
                _bottomInfoTabs.SheetEntryKey = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSet BottomTabsDataSet
        {
            get
            {
                return _bottomInfoTabs.DataSet;
            }
            set
            {
                _bottomInfoTabs.DataSet = value;
            }
        }

        public void ClearAndReloadLinks()
        {
            _bottomInfoTabs.ClearAndReloadLinks();
        }

        /// <summary>
        /// Searches the dictionary's values one by one for the current row. False when there is no
        /// current row.
        /// </summary>
        public bool IsSavingRow()
        {
            return _currentGridRow != null && _savingRows.ContainsValue(_currentGridRow);
        }

        public bool IsSavingRow(int sheetEntryKey)
        {
            return _savingRows.ContainsKey(sheetEntryKey);
        }

        /// <summary>
        /// Enabling checks the current row first, then walks all rows, descending into group-by
        /// rows, and stops at the first match; if no row has the key, nothing is recorded.
        /// Disabling uses the dictionary, so it clears the icon on the recorded row even when that
        /// row is no longer current. Unknown keys are ignored.
        /// </summary>
        public void UpdateRowSaving(int sheetEntryKey, bool enable)
        {
            if (enable)
            {
                if (_currentGridRow != null && !_currentGridRow.IsGroupByRow && _currentGridRow.IsStillValid)
                {
                    // The key is read with "as int?", so a null or DBNull key never equals
                    // sheetEntryKey.
                    var value = _currentGridRow.Cells["sheet_entry_KEY"].Value as int?;
                    if (value == sheetEntryKey)
                    {
                        UpdateRowSaving(_currentGridRow, sheetEntryKey, true);
                        return;
                    }
                }

                foreach (var row in _sheetEntryGrid.Rows)
                {
                    if (UpdateRowSavingRecursive(row, sheetEntryKey))
                    {
                        return;
                    }
                }
            }
            else
            {
                if (_savingRows.TryGetValue(sheetEntryKey, out var row))
                {
                    UpdateRowSaving(row, sheetEntryKey, false);
                }
            }
        }

        /// <summary>
        /// Returns true once a matching data row has been marked. Rows that are not group-by rows
        /// are tested directly; group-by rows recurse through the rows of each child band, and Any
        /// stops at the first match.
        /// </summary>
        bool UpdateRowSavingRecursive(UltraGridRow row, int sheetEntryKey)
        {
            if (!row.IsGroupByRow && row.IsStillValid && row.Band.Columns.Exists("sheet_entry_KEY"))
            {
                var value = row.Cells["sheet_entry_KEY"].Value as int?;
                if (value == sheetEntryKey)
                {
                    UpdateRowSaving(row, sheetEntryKey, true);
                    return true;
                }
            }

            if (row.IsGroupByRow && row.ChildBands != null)
            {
                return row.ChildBands.Cast<UltraGridChildBand>()
                    .SelectMany(childBand => childBand.Rows)
                    .Any(childRow => UpdateRowSavingRecursive(childRow, sheetEntryKey));
            }

            return false;
        }

        /// <summary>
        /// Removing first lets a key be enabled again without Add throwing on a duplicate: enabling
        /// key 17 twice leaves one entry. Disabling removes the entry and clears the row's icon.
        /// </summary>
        void UpdateRowSaving(UltraGridRow row, int sheetEntryKey, bool value)
        {
            if (row != null)
            {
                _savingRows.Remove(sheetEntryKey);
                if (value)
                {
                    _savingRows.Add(sheetEntryKey, row);
                }
                SetRowSavingIcon(row, value);
            }
        }
        #endregion Properties

        /// <summary>
        /// True when no cell is left in edit mode afterwards; false means the active cell stayed in
        /// edit mode after the exit action.
        /// </summary>
        public bool ExitEditMode()
        {
            _sheetEntryGrid.PerformAction(UltraGridAction.ExitEditMode);
            return _sheetEntryGrid.ActiveCell == null || !_sheetEntryGrid.ActiveCell.IsInEditMode;
        }

        public void UpdateCustomFieldTabStops()
        {
            SheetEntryGrid.UpdateCustomFieldTabStops();
        }

        /// <summary>
        /// Moves focus like a Tab or Shift+Tab key press, using the grid's own tab order, which
        /// honours the Skip properties.
        /// </summary>
        public void TabToNextCell(bool tabBackwards)
        {
            _sheetEntryGrid.PerformAction(tabBackwards ? UltraGridAction.PrevCellByTab : UltraGridAction.NextCellByTab);
        }

        public bool IsColumnHidden(string columnName)
        {
            return _sheetEntryGrid.IsColumnHidden(columnName);
        }

        /// <summary>
        /// Reloads row data while keeping _currentGridRow unchanged. Does nothing when no grid or
        /// no rows collection is present.
        /// </summary>
        public virtual void RefreshScreen()
        {
            if (SheetEntryGrid != null && SheetEntryGrid.Rows != null)
            {
                PerformActionPreservingCurrentRow(
                    () => SheetEntryGrid.Rows.Refresh(RefreshRow.ReloadData));
            }
        }

        /// <summary>
        /// The finally block restores the field even when the action throws, undoing any change
        /// made to _currentGridRow while the action ran.
        /// </summary>
        public void PerformActionPreservingCurrentRow(Action action)
        {
            var currentRow = _currentGridRow;
            try
            {
                action();
            }
            finally
            {
                _currentGridRow = currentRow;
            }
        }

        /// <summary>
        /// Translation only re-reads row data through RefreshScreen.
        /// </summary>
        public virtual void PerformTranslation()
        {
            RefreshScreen();
        }

        /// <summary>
        /// The WIP transfer form is shown only if the presenter allows a refresh for
        /// UserIsLeavingScreen. Entry data is reloaded after ShowForm returns.
        /// </summary>
        public void ShowWipTransferScreen()
        {
            var presenter = (TimeAndExpenseBasePresenter) Presenter;
            if (TimeAndExpenseBasePresenter.AllowRefresh(presenter, RefreshReason.UserIsLeavingScreen))
            {
                WipTransferForm.ShowForm(FindForm());
                presenter.TimeAndExpenseEntryView.UnsafeRefreshData();
            }
        }

        /// <summary>
        /// Records Tab before normal key processing, so the cell activation that the Tab causes
        /// sees _isTabButton. Shift+Tab gives a different keyData and does not set the flag.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Tab)
            {
                _isTabButton = true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Unsubscribes the handler added in OnLoad; removing a handler that was never added does
        /// nothing. The designer container is disposed only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            UserPreferences.Instance.UserPreferencesChanged -= UserPreferencesChanged;

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "components", Justification = "Objects created with designer.")]
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion Component Designer generated code
    }
}
