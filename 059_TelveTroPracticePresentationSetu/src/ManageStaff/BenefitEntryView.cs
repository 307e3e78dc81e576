using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Shared;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using JetBrains.Annotations;
using TelveTro.Practice.Resources;
using TelveTro.Common.Services;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using Infragistics.Win.UltraWinCalcManager;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    /// <summary>
    /// Ultra grid to display staff benefit entries
    /// </summary>
    public partial class BenefitEntryView : UserControl, IBenefitEntryView, ITranslator
    {
        private BenefitEntryTypeSearchTextBox _benefitEntryTypeSearchTextBox;

        #region Fields

        private readonly List<NameValuePair> _benefitSelectionTypes;

        /// <summary>
        /// These three keys give the path to the stored selection: screen, then grid, then column.
        /// </summary>
        private const string BenefitEntryViewSettingsKey = "BenefitEntryView";
        private const string BenefitEntryViewFieldSettingsKey = "BenefitEntryViewFields";
        private const string BenefitSelectionTypeSettingsKey = "BenefitSelectionType";

        #endregion
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BenefitEntryView"/> class.
        /// </summary>
        public BenefitEntryView()
        {
            InitializeComponent();

            _benefitSelectionTypeDropDownList.ValueMember = "Value";
            _benefitSelectionTypeDropDownList.DisplayMember = "Name";
            _benefitSelectionTypeDropDownList.RequireValidEntry = true;
            _benefitSelectionTypeDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
            _benefitSelectionTypeDropDownList.AllowPopupMenu = false;
            _benefitSelectionTypeDropDownList.InitializeLayout += _benefitSelectionTypeDropDownList_InitializeLayout;
            _benefitSelectionTypeDropDownList.ValueChanged += _benefitSelectionTypeDropDownList_ValueChanged;

            // Populate report name list
            _benefitSelectionTypes = new List<NameValuePair>();
            // The drop-down lists the enum members in their declared order, with the enum's int
            // value as the Value member.
            foreach (BenefitSelectionType benefitSelectionType in Enum.GetValues(typeof(BenefitSelectionType)).Cast<BenefitSelectionType>().Distinct())
            {
                string name = EnumCache.GetTranslatedEnumDescription(benefitSelectionType);
                _benefitSelectionTypes.Add(new NameValuePair(name, (int)benefitSelectionType));
            }
            _benefitSelectionTypeDropDownList.DataSource = _benefitSelectionTypes;
        }

        /// <summary>
        /// Processes all keyboard messages during dialog handling
        /// </summary>
        /// <param name="keyData">The <see cref="T:System.Windows.Forms.Keys" /> value that specifies the key to process.</param>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // When Enter is not treated as Tab, Enter commits the row only if the active cell has
            // changed; otherwise the key is handled normally.
            if (!UserPreferences.Instance.EnterAsTab && keyData == Keys.Return && benefitEntryGrid.ActiveCell != null && benefitEntryGrid.ActiveCell.DataChanged)
            {
                // Save the data in the grid
                benefitEntryGrid.PerformAction(UltraGridAction.CommitRow);
            }
            return base.ProcessDialogKey(keyData);
        }

        #region IBenefitEntryView implementation

        /// <summary>
        /// This event is fired when the view is loading
        /// </summary>
        public event EventHandler<EventArgs> LoadView;

        /// <summary>
        /// Binding source entity for accessing data source within the control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ModelList<StaffBenefitEntryModel> BenefitEntryDataSource
        {
            get { return (ModelList<StaffBenefitEntryModel>)benefitEntryBindingSource.DataSource; }
            // The getter casts the binding source, so it throws if some other kind of list was
            // assigned.
            set { benefitEntryBindingSource.DataSource = value; }
        }

        /// <summary>
        /// Allow the view to accept new entries
        /// </summary>
        public bool AllowAddNew { get; set; }

        /// <summary>
        /// Text to be displayed above view
        /// </summary>
        public string DialogText { get { return label1.Text; } set { label1.Text = value; } }

        /// <summary>
        /// Benefit selection type shown by the view.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BenefitSelectionType BenefitSelectionType
        {
            // This unboxes the combo's Value straight to the enum, so it throws while nothing is
            // selected. OnLoadView guarantees an int value before LoadView is raised.
            get { return (BenefitSelectionType)_benefitSelectionTypeDropDownList.Value; }
            set { _benefitSelectionTypeDropDownList.Value = (int)value; }
        }

        /// <summary>
        /// This event happens when the benefit selection type changes (BenefitSelectionType property has changed)
        /// </summary>
        public event EventHandler<EventArgs> BenefitSelectionTypeChanged;

        /// <summary>
        /// If set, this allows for filtering the benefit entry types allowed.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BenefitEntryType? BenefitEntryTypeFilter
        {
            // The search box behind this filter is only created in OnInitializeGridLayout, so
            // reading or setting the filter before the grid has laid out its band fails on a null
            // field. A null filter clears the restriction; otherwise the enum's int value is
            // passed as the key.
            get { return _benefitEntryTypeSearchTextBox.FilterByBenefitTypeKey == null ? (BenefitEntryType?)null : (BenefitEntryType)_benefitEntryTypeSearchTextBox.FilterByBenefitTypeKey.Value; }
            set
            {
                if (value == null)
                {
                    _benefitEntryTypeSearchTextBox.FilterByBenefitTypeKey = null;
                }
                else
                {
                    _benefitEntryTypeSearchTextBox.FilterByBenefitTypeKey = (int)value.Value;
                }
            }
        }

        /// <summary>
        /// True if the row selectors should be hidden, false otherwise.  This
        /// setting is not saved from client session to client session.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool RowSelectorsHidden
        {
            // This reads and writes band 0 only, so it assumes the grid already has its band.
            get { return benefitEntryGrid.DisplayLayout.Bands[0].Override.RowSelectors == DefaultableBoolean.False; }
            set
            {
                if (value)
                {
                    benefitEntryGrid.DisplayLayout.Bands[0].Override.RowSelectors = DefaultableBoolean.False;
                }
                else
                {
                    benefitEntryGrid.DisplayLayout.Bands[0].Override.RowSelectors = DefaultableBoolean.True;
                }
            }
        }

        /// <summary>
        /// Updates the UI to reflect the translated language.
        /// </summary>
        public void PerformTranslation()
        {
            // Translate the benefitEntryGrid.
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(benefitEntryGrid.DisplayLayout.Bands),
                BenefitEntryView.ColumnConfigurations);

            // Translate other UI components.
            deleteToolStripMenuItem.Text = SetupStrings.BenefitEntryView_Delete;
            printGridToolStripMenuItem.Text = SetupStrings.BenefitEntryView_PrintGrid;

            _viewLabel.Text = SetupStrings.BenefitEntryView_View;

            if (_benefitEntryTypeSearchTextBox != null)
            {
                _benefitEntryTypeSearchTextBox.PerformTranslation();
            }
            // Only these three values are renamed. Any other enum member keeps the name given in
            // the constructor.
            foreach (var entry in _benefitSelectionTypes)
            {
                if (entry.Value.Equals((int)BenefitSelectionType.Donated))
                {
                    entry.Name = EnumCache.GetTranslatedEnumDescription(BenefitSelectionType.Donated);
                }
                if (entry.Value.Equals((int)BenefitSelectionType.Accrued))
                {
                    entry.Name = EnumCache.GetTranslatedEnumDescription(BenefitSelectionType.Accrued);
                }
                if (entry.Value.Equals((int)BenefitSelectionType.Used))
                {
                    entry.Name = EnumCache.GetTranslatedEnumDescription(BenefitSelectionType.Used);
                }
            }
            // The NameValuePair objects were renamed in place, so the combo must reload them to
            // show the new names.
            _benefitSelectionTypeDropDownList.Rows.Refresh(RefreshRow.ReloadData); // DatabindingError can occur if we don't refresh the source.
        }

        #endregion

        /// <inheritdoc />
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLabelMaxSize();
        }

        /// <summary>
        /// Calculates the maximum preferable with for the description <see cref="Label"/> and sets its
        /// <see cref="Control.MaximumSize"/>.
        /// </summary>
        private void UpdateLabelMaxSize()
        {
            Control[] rightControls = new Control[] { _viewLabel, _benefitSelectionTypeDropDownList };
            // The list width is updated from its translated text first, so longer names reduce the
            // space the label gets.
            _benefitSelectionTypeDropDownList.UpdateMinWidthFromListText();
            int rightControlsWidth = GetCalculatedWidth(rightControls);
            // The description label may take what is left of the panel, for example 643 - 183 =
            // 460. A height of 0 leaves the height unlimited so the text can wrap.
            label1.MaximumSize = new Size(tableLayoutPanel1.Width - rightControlsWidth, 0);
        }

        private static int GetCalculatedWidth(Control[] controls)
        {
            // Each width is the preferred width plus left and right margins. For example, a
            // 61-wide label with no margin and a 119-wide list with margins 3 and 0 give 183.
            return controls.Sum(control => control.PreferredSize.Width + control.Margin.Left + control.Margin.Right);
        }

        #region Events
        /// <summary>
        /// Load event handler
        /// </summary>
        private void BenefitEntryView_Load(object sender, EventArgs e)
        {
            OnLoadView();
        }

        /// <summary>
        /// Fires the <see cref="LoadView"/> event
        /// </summary>
        protected virtual void OnLoadView()
        {
            // Settings and handlers are skipped in the designer.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                RestoreBenefitSelectionTypeSetting();
                // There is no stored choice on first use, so the view falls back to Accrued.
                // Setting Value raises ValueChanged, which saves this choice and notifies
                // listeners before LoadView runs.
                if(!(_benefitSelectionTypeDropDownList.Value is int))
                    _benefitSelectionTypeDropDownList.Value = (int)BenefitSelectionType.Accrued;

                if (LoadView != null)
                {
                    LoadView(this, EventArgs.Empty);
                }

                benefitEntryGrid.CellChange += benefitEntryGrid_CellChange;
                // This handler handles the Comments edit button. It moves to the Comments cell and
                // enters then leaves edit mode so any pending text is committed before the dialog
                // reads it. It assumes an active row, because clicking the button activates one.
                // BeginInvoke delays the dialog until the click has been fully processed.
                benefitEntryGrid.ClickCellButton += (sender, e) =>
                {
                    benefitEntryGrid.ActiveCell = benefitEntryGrid.ActiveRow.Cells["Comments"];
                    benefitEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
                    benefitEntryGrid.PerformAction(UltraGridAction.ExitEditMode);

                    // Make call async so the editor frame doesn't cover up the form.
                    var asyncCall = new LaunchForm(LaunchEditCommentForm);
                    BeginInvoke(asyncCall, new CellEventArgs(benefitEntryGrid.ActiveCell), false);
                };

                // This runs after the current message, once the layout has settled, so the widths
                // used for the label limit are final.
                BeginInvoke(new MethodInvoker(UpdateLabelMaxSize));
            }
        }

        private void benefitEntryGrid_CellChange(object sender, CellEventArgs e)
        {
            var column = e.Cell.Column.Key;
            switch (column)
            {
                case "Comments":
                    Graphics graphics = this.CreateGraphics();
                    AppearanceData appearance = new AppearanceData();
                    e.Cell.ResolveAppearance(ref appearance, AppearancePropFlags.FontData);
                    Font font = appearance.CreateFont(this.Font) ?? this.Font;

                    float textWidth = graphics.MeasureString(e.Cell.Text, font).Width;
                    // The comment dialog opens by itself once the typed text is wider than the
                    // cell's edit area. The width uses the cell's resolved font, so bold or larger
                    // fonts open it sooner.
                    if (textWidth > e.Cell.EditorResolved.ElementBeingEdited.RectInsideBorders.Width)
                    {
                        LaunchEditCommentForm(e, true);
                    }

                    // Only a font created by CreateFont is disposed here. The control's own Font
                    // must stay alive.
                    if(font != this.Font)
                        font.Dispose();
                    graphics.Dispose();
                    break;
                default:
                    break;
            }
        }

        private delegate void LaunchForm(CellEventArgs args, bool isAutoOpen);

        private void LaunchEditCommentForm(CellEventArgs e, bool isAutoOpen)
        {
            var form = new EditCommentForm(e.Cell, false, isAutoOpen)
                           {
                               AllowInsertVariableDate = true
                           };
            // The cell changes only when the dialog is confirmed; cancelling keeps the typed text.
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                e.Cell.Value = form.CommentText;
            }
        }

        /// <summary>
        /// Benefit entry grid initialize layout.
        /// </summary>
        private void benefitEntryGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Override.RowSelectors = DefaultableBoolean.True;
            e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
            e.Layout.BorderStyle = UIElementBorderStyle.InsetSoft;
            e.Layout.Appearance.BorderColor = SystemColors.ControlDark;
            e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.CellsOnly;
            e.Layout.Override.BorderStyleCell = UIElementBorderStyle.Default;
            e.Layout.Override.BorderStyleRow = UIElementBorderStyle.Default;
            e.Layout.Appearance.BackColor = SystemColors.Control;
            e.Layout.Grid.UseFlatMode = DefaultableBoolean.True;
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // The grid settings key chosen here is replaced later in OnInitializeGridLayout
                // when that runs.
                benefitEntryGrid.GridSettings = new CommonGridSettings("StaffManagement.BenefitEntryGrid");
            }
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            OnInitializeGridLayout(e); 
        }

        [NotNull]
        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new[]
            {
                new ColumnConfiguration(
                    "SheetDate",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_SheetDate,
                    column => column.Width = 100),

                new ColumnConfiguration(
                    "EntryDate",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Date,
                    column =>
                    {
                        // Only the EntryDate sort indicator is set here; the running balance
                        // follows whatever row order the grid shows.
                        column.SortIndicator = SortIndicator.Ascending;
                        column.Width = 150;
                    }),

                new ColumnConfiguration(
                    "Description",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Description,
                    column => column.Width = 150),

                new ColumnConfiguration(
                    "HoursEntered",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Hours,
                    column => GridEffects.SetColumnCalculatorHours(
                        column,
                        StaffBenefitEntryEntity.HoursEntered,
                        -99999999.99m,
                        StaffBenefitEntryEntity.HoursEntered.DetermineMaxSupportedValue())),
                
                new ColumnConfiguration(
                    "Hours",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Earned,
                    column =>
                    {
                        // Prevent the hours field from being editable, since the value will always
                        // be driven by the hours earned, accrual rate, and number of hours volunteered.
                        column.CellActivation = Activation.NoEdit;

                        // This applies back colors to the cells when the grid cells are disabled
                        column.CellAppearance.BackColorDisabled = SystemColors.Control;
                        column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;

                        // Set defaults, will be override when setting up view
                        GridEffects.SetColumnCalculatorHours(
                            column,
                            StaffBenefitEntryEntity.Hours);
                    }),
                
                new ColumnConfiguration(
                    "RunningBalance",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Balance,
                    column =>
                    {
                        // RunningBalance has no data field. The designer gives it the formula
                        // sum([Hours(0)]:[Hours]), which adds Hours from the first row down to the
                        // current row. For example, rows with Hours 8, -2 and 4 show balances 8, 6
                        // and 10, so the balances depend on row order.
                        column.CellAppearance.TextHAlign = HAlign.Right;

                        // Prevent the balance field from being editable, since the value is locked.
                        column.CellActivation = Activation.NoEdit;

                        // This applies back colors to the cells when the grid cells are disabled
                        column.CellAppearance.BackColorDisabled = SystemColors.Control;
                        column.CellAppearance.ForeColorDisabled = SystemColors.WindowText;
                    }),
                
                new ColumnConfiguration(
                    "Comments",
                    column => column.Header.Caption = SetupStrings.BenefitEntryView_Comments,
                    column =>
                    {
                        column.Width = 150;
                        // The edit button opens the comment dialog through ClickCellButton.
                        column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;

                        column.CellActivation = Activation.AllowEdit;
                    })
            };
            }
        }

        /// <summary>
        /// Fires the <see cref="InitializeGridLayout"/> event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnInitializeGridLayout(InitializeLayoutEventArgs e)
        {
            e.Layout.GroupByBox.Hidden = true;

            // Disallow add new if that feature is turned off
            if (!AllowAddNew)
            {
                e.Layout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            }
            // Hide the search text if it doesn't have focus
            _benefitEntryTypeSearchTextBox = new BenefitEntryTypeSearchTextBox
                                   {
                                       Visible = false,
                                       AllowAdd = false,
                                       AllowDelete = false,
                                       AllowEdit = false,
                                       DescriptionMember = "Description",
                                       KeyMember = "BenefitEntryTypeKey"
                                   };
            e.Layout.Grid.Controls.Add(_benefitEntryTypeSearchTextBox);
            e.Layout.Grid.DisplayLayout.Bands[0].Columns["Description"].EditorComponent = _benefitEntryTypeSearchTextBox;
            // An empty Description is stored as an empty string.
            e.Layout.Grid.DisplayLayout.Bands[0].Columns["Description"].Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
            // An empty BenefitEntryTypeKey is stored as null, not DBNull or an empty string.
            e.Layout.Grid.DisplayLayout.Bands[0].Columns["BenefitEntryTypeKey"].Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
            GridEffects.InitializeLayout(
                GridEffects.FirstOrDefault(e.Layout.Bands),
                BenefitEntryView.ColumnConfigurations);

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                benefitEntryGrid.GridSettings = new CommonGridSettings("Actions.ManageStaff.StaffBenefitEntry");
            }
            if (InitializeGridLayout != null)
            {
                InitializeGridLayout(this, e);
            }
        }

        private void _benefitSelectionTypeDropDownList_ValueChanged(object sender, EventArgs e)
        {
            OnBenefitSelectionTypeChanged();
        }

        /// <summary>
        /// Fires the <see cref="BenefitSelectionTypeChanged"/> event
        /// </summary>
        protected virtual void OnBenefitSelectionTypeChanged()
        {
            SaveBenefitSelectionTypeSetting(BenefitSelectionType);
            if (BenefitSelectionTypeChanged != null)
            {
                BenefitSelectionTypeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<AddingNewEventArgs> AddingNewEntry;

        void benefitEntryBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            OnAddingNewEntry(e);
        }

        /// <summary>
        /// Fires the <see cref="AddingNewEntry"/> event
        /// </summary>
        /// <param name="addingNewEventArgs">Event arguments</param>
        protected virtual void OnAddingNewEntry(AddingNewEventArgs addingNewEventArgs)
        {
            if (AddingNewEntry != null)
            {
                AddingNewEntry(this, addingNewEventArgs);
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<ManageStaffScreen.ModelEventArgs> CancelEntryUpdate;

        private void benefitEntryGrid_AfterRowCancelUpdate(object sender, RowEventArgs e)
        {
            OnCancelEntryUpdate(e);
        }

        /// <summary>
        /// Fires the <see cref="CancelEntryUpdate"/> event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnCancelEntryUpdate(RowEventArgs e)
        {
            if (CancelEntryUpdate != null)
            {
                CancelEntryUpdate(this, new ManageStaffScreen.ModelEventArgs
                                            {
                                                Model =
                                                    e.Row.ListObject as StaffBenefitEntryModel,
                                                IsAddNewModel = e.Row.IsAddRow
                                            });
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<BeforeRowsDeletedEventArgs> RowsDeleting;

        private void benefitEntryGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // Deleting only the untouched template add row needs no confirmation and no presenter
            // notice.
            if (e.Rows.Length == 1 && e.Rows[0].IsUnmodifiedTemplateAddRow)
            {
                return;
            }
            // The prompt is optional under the "BenefitEntryViewDelete" key. Any answer but Yes
            // cancels the whole delete, and the presenter is only told after a Yes.
            if (ConfigurablePromptDialog.ShowOptionalPrompt(
                   SetupStrings.BenefitEntryView_DeleteEntryConfirmation,
                                                        "BenefitEntryViewDelete",
                                                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                        ConfigurablePromptDialogButtons.YesNo, false) != ConfigurablePromptDialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            OnRowsDeleting(e);
        }

        /// <summary>
        /// Fires the <see cref="RowsDeleting"/> event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnRowsDeleting(BeforeRowsDeletedEventArgs e)
        {
            if (RowsDeleting != null)
            {
                RowsDeleting(this, e);
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<ManageStaffScreen.ModelEventArgs> RowUpdated;

        private void benefitEntryGrid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            // Rows with no bound object are not reported to the presenter.
            if (e.Row.ListObject != null)
            {
                OnRowUpdated((StaffBenefitEntryModel)e.Row.ListObject);
            }
        }

        /// <summary>
        /// Fires the <see cref="RowUpdated"/> event
        /// </summary>
        /// <param name="staffBenefitEntryModel">The updated model</param>
        protected virtual void OnRowUpdated(StaffBenefitEntryModel staffBenefitEntryModel)
        {
            if (RowUpdated != null)
            {
                RowUpdated(this, new ManageStaffScreen.ModelEventArgs
                {
                    IsAddNewModel = false,
                    Model = staffBenefitEntryModel
                });
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<ModelEventArgs<StaffBenefitEntryModel>> RowUpdating;

        private void benefitEntryGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            // Rows without a bound object are never validated or cancelled here.
            if (e.Row.ListObject != null)
            {
                var args = new ModelEventArgs<StaffBenefitEntryModel>
                {
                    Model = e.Row.ListObject as StaffBenefitEntryModel
                };

                // EndEdit pushes pending cell edits into the underlying data row, so the presenter
                // validates the current values rather than the old ones.
                args.Model.DataSourceRow.EndEdit();

                OnRowUpdating(args);
                // When a handler sets Cancel, the grid keeps the row in edit and the update is not
                // committed.
                e.Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Fires the <see cref="RowUpdating"/> event
        /// </summary>
        protected virtual void OnRowUpdating(ModelEventArgs<StaffBenefitEntryModel> e)
        {
            // Earlier errors are cleared so that only what the RowUpdating handlers report in this
            // pass stays on the model.
            if (e.Model.Error.Length > 0)
            {
                e.Model.ClearErrors();
            }

            if (RowUpdating != null)
            {
                RowUpdating(this, e);
            }
        }

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;

        /// <summary>
        /// <see cref="BenefitEntryView"/> is using this event to forward on events to the Presenter.
        /// </summary>
        public event EventHandler<InitializeRowEventArgs> InitializeRow;

        private void benefitEntryGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            OnInitializeRow(e);
        }

        private void benefitEntryGrid_Error(object sender, ErrorEventArgs e)
        {
            if (e.DataErrorInfo.Cell != null)
            {
                if (e.DataErrorInfo.Cell.Column.Key == "HoursEntered")
                {
                    string message;
                    // A parseable number above the maximum gets the range message, which shows
                    // that maximum formatted to the Hours scale. Any other failure, such as text
                    // that is not a number, gets the greater-than-zero message. Cancelling
                    // suppresses the grid's own error dialog.
                    if(double.TryParse(e.DataErrorInfo.Cell.Text, NumberStyles.Number, Formatter.CurrentCulture, out _)
                        && Convert.ToDecimal(e.DataErrorInfo.Cell.Text, Formatter.CurrentCulture) > StaffBenefitEntryEntity.Hours.DetermineMaxSupportedValue())
                    {
                        message = StringFormatter.Format(SetupStrings.BenefitEntryView_BenefitOutOfRangeError,
                                                            Formatter.FormatNumber(StaffBenefitEntryEntity.Hours.DetermineMaxSupportedValue(),
                                                                                    Formatter.CurrentCulture,
                                                                                    StaffBenefitEntryEntity.Hours.Scale));
                    }
                    else
                    {
                        message = StringFormatter.Format(SetupStrings.BenefitEntryView_BenefitGreaterThanZeroError);
                    }
                    MessageBox.Show(this,
                                    message,
                                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                    e.Cancel = true;
                }

                // Revert the value in the datasource to the value in the grid.
                e.DataErrorInfo.Cell.Value = e.DataErrorInfo.Cell.OriginalValue;
            }
        }

        /// <summary>
        /// Fires the <see cref="InitializeRow"/> event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnInitializeRow(InitializeRowEventArgs e)
        {
            if (InitializeRow != null)
            {
                InitializeRow(this, e);
            }
        }

        /// <summary>
        /// Sets the focus on the proper row.
        /// </summary>
        public void SetInitialFocus()
        {
            benefitEntryGrid.Focus();

            // If there is only one record, set the focus to it, so the user can correct
            // errors if NoRecordAvailableView is called from this view.
            if (benefitEntryGrid.Rows.Count == 1)
            {
                // We have to activate the row to see the errors
                benefitEntryGrid.Rows[0].Activate();
            }
                // Set the focus to add new row.
            else if (benefitEntryGrid.DisplayLayout.Override.AllowAddNew != Infragistics.Win.UltraWinGrid.AllowAddNew.No)
            {
                // We need to do this so that the errors will appear
                benefitEntryGrid.Rows.TemplateAddRow.Activate();
            }

            // If there is an active row, do the logic to display the error, and put it in edit mode.
            if (benefitEntryGrid.ActiveRow != null)
            {
                // Unselect the row
                benefitEntryGrid.ActiveRow.Selected = false;
                // The Hours column is the place errors are most likely corrected, so the cursor
                // starts there.
                benefitEntryGrid.ActiveCell = benefitEntryGrid.ActiveRow.Cells["HoursEntered"];
            }

            // Enter edit mode
            benefitEntryGrid.PerformAction(UltraGridAction.EnterEditMode);
            benefitEntryGrid.PerformAction(UltraGridAction.ExitEditMode);
        }

        /// <summary>
        /// Refreshes the grid with any data changes
        /// </summary>
        public void RefreshGrid()
        {
             benefitEntryGrid.DisplayLayout.Rows.Refresh(RefreshRow.FireInitializeRow);
        }

        private void benefitEntryGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (benefitEntryGrid.ActiveCell != null && benefitEntryGrid.ActiveCell.Column.Key == "HoursEntered")
            {
                if(string.IsNullOrEmpty(benefitEntryGrid.ActiveCell.Text))
                {
                    // An emptied HoursEntered cell is stored as 0 instead of null before edit mode
                    // ends, so the row never holds an empty hour value.
                    benefitEntryGrid.ActiveCell.SetValue((decimal)0, true);
                }
            }
        }
        #endregion

        #region Settings

        private static void SaveBenefitSelectionTypeSetting(BenefitSelectionType value)
        {
            // Register the option with client settings
            var screenSettings = 
                ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection[BenefitEntryViewSettingsKey];

            // Create the screen settings if they don't exist
            if (screenSettings == null)
            {
                screenSettings = new ScreenSettings {Key = BenefitEntryViewSettingsKey};
                ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection.Add(screenSettings);
            }

            var gridSettings = 
                screenSettings.GridSettingsCollection[BenefitEntryViewFieldSettingsKey];

            // Create the grid settings if they don't exist
            if (gridSettings == null)
            {
                gridSettings = new GridSettings { Key = BenefitEntryViewFieldSettingsKey };
                screenSettings.GridSettingsCollection.Add(gridSettings);
            }

            // Create the grid control settings if they don't exist
            var columnSettings =
                gridSettings.ColumnSettingsCollection[BenefitSelectionTypeSettingsKey];
            if (columnSettings == null)
            {
                columnSettings = new ColumnSettings { Key = BenefitSelectionTypeSettingsKey };
                gridSettings.ColumnSettingsCollection.Add(columnSettings);
            }
            // Position holds the enum value as an int; RestoreBenefitSelectionTypeSetting casts it
            // back. The screen, grid and column entries are created on first save, so a missing
            // path never blocks saving.
            columnSettings.Position = (int)value;
        }

        private void RestoreBenefitSelectionTypeSetting()
        {
            // Get the settings
            var screenSettings = ClientSettings.
                Instance.
                CurrentStaffSettings.
                ScreenSettingsCollection[BenefitEntryViewSettingsKey];

            // Don't do anything if the screen settings don't exist
            if (screenSettings == null)
            {
                return;
            }

            var gridSettings = 
                screenSettings.GridSettingsCollection[BenefitEntryViewFieldSettingsKey];

            // Don't do anything if the grid settings don't exist
            if (gridSettings == null)
            {
                return;
            }

            var columnSettings =
                gridSettings.ColumnSettingsCollection[BenefitSelectionTypeSettingsKey];

            // Only update the benefit selection type combo box settings if the user has made a selection in the past.
            if (columnSettings != null)
            {
                // The selection is kept in the Position field of a column setting. The number is
                // the enum value, not a column position. Assigning the property raises
                // ValueChanged, so the value is also saved again.
                BenefitSelectionType = (BenefitSelectionType) columnSettings.Position;
            }
        }

        #endregion

        #region Context menu

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // If the row isn't selected, select it
            if (benefitEntryGrid.Selected.Rows.Count == 0 && benefitEntryGrid.ActiveRow != null)
            {
                benefitEntryGrid.ActiveRow.Selected = true;
            }

            // False turns off the grid's own prompt; BeforeRowsDeleted shows the confirmation
            // instead. If nothing is selected, the active row is selected first so the command
            // still has a target.
            benefitEntryGrid.DeleteSelectedRows(false);
        }
        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            benefitEntryGrid.PrintPreviewSafely();
        }

        private static UltraGridRow GetClickedRow([CanBeNull] object sender, [NotNull] MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return null;
            }

            var grid = sender as UltraGrid;
            if (grid == null)
            {
                return null;
            }

            var element = grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            // Clicks on headers or outside any element return no row.
            if (element == null || element is HeaderUIElement)
            {
                return null;
            }

            // A click that is not inside a cell, such as on a row selector, yields no row.
            var cell = element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
            if (cell == null)
            {
                return null;
            }

            return cell.Row;
        }

        private void benefitEntryGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                UltraGridRow row = GetClickedRow(sender, e);

                if (row != null && benefitEntryGrid.ActiveRow != row)
                {
                    // A right-click activates the row under the cursor, so the context menu's
                    // delete acts on that row and not an earlier selection.
                    benefitEntryGrid.Selected.Rows.Clear();
                    row.Activate();
                }
            }
        }

        private void benefitEntryGrid_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            UltraGridRow row = benefitEntryGrid.ActiveRow;

            // Skip validation check on rows that can't be edited.
            if (row.Activation == Activation.NoEdit)
            {
                return;
            }

            // Rows without a bound object are never validated here.
            if (row.ListObject == null)
            {
                return;
            }

            var args = new ModelEventArgs<StaffBenefitEntryModel>
            {
                Model = row.ListObject as StaffBenefitEntryModel
            };

            // This row may have no data row yet, for example the add row, so EndEdit is skipped
            // then. The same validation as BeforeRowUpdate runs so an invalid row cannot be left.
            if (args.Model.DataSourceRow != null)
            {
                args.Model.DataSourceRow.EndEdit();
            }

            // Cancelling here keeps the current row active until its errors are fixed.
            OnRowUpdating(args);
            e.Cancel = args.Cancel;
        }

        private void contextMenuStrip_Popup(object sender, EventArgs e)
        {
            // Delete is offered only when adding is allowed and there is a row to act on. The
            // separator follows it so no lone divider shows.
            deleteToolStripMenuItem.Visible = AllowAddNew
                                              && (benefitEntryGrid.Selected.Rows.Count > 0 ||
                                                  benefitEntryGrid.ActiveRow != null);

            separatorMenuItem.Visible = deleteToolStripMenuItem.Visible;
        }
        #endregion

        #region Search filter layout
        static void _benefitSelectionTypeDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            band.ColHeadersVisible = false;
            ColumnEnumerator enumerator = band.Columns.GetEnumerator();
            while (enumerator.MoveNext())
            {
                UltraGridColumn col = enumerator.Current;
                // Only the Name column is shown, without a header, so the list shows just the
                // translated names.
                if (col.Key == "Name")
                {
                    col.Header.VisiblePosition = 0;
                }
                else
                {
                    col.Hidden = true;
                }
            }
        } 
        #endregion

        private void benefitEntryGrid_AfterRowsDeleted(object sender, EventArgs e)
        {
            if (RowsDeleted != null)
            {
                RowsDeleted(this, e);
            }
        }

        /// <summary>
        /// Raised after a row is deleted from the grid
        /// </summary>
        public event EventHandler RowsDeleted;
    }
}
