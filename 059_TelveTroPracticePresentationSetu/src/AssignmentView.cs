/*
 * Lets a user choose how staff are assigned: to specified staff through a hosted selection
 * control, or to a work queue, with a staff-qualification filter that narrows who can be picked.
 * Callers first hand in the staff control through BindControls, which moves it into the table cell
 * held by a placeholder, and the IAssignmentModel through BindDataSource, which binds the radio
 * buttons and the filter key to it. The radio buttons decide whether the hosted control is
 * editable, and whether it is cleared. The filter key becomes a system filter of active staff,
 * narrowed to the filter's matches; this happens when a model with a current row is bound and each
 * time the filter control validates. ReadOnly and QualificationsVisible push their state into the
 * child controls.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    ///     View to capture/render Assignment data.
    /// </summary>
    public class AssignmentView : UserControl, ITranslator
    {
        #region Private Fields

        private bool _readOnly;
        /// <summary>
        /// Starts true to match the DefaultValue(true) of QualificationsVisible and the designer,
        /// which leaves the radio buttons and filter visible.
        /// </summary>
        private bool _qualificationsVisible = true;

        /// <summary>
        /// Set only through BindDataSource; UpdateBinding dereferences it directly, so
        /// BindDataSource must run before UpdateBinding.
        /// </summary>
        private IAssignmentModel _dataSource;
        /// <summary>
        /// The control moved into the placeholder's cell; null until BindControls runs, and every
        /// member that uses it checks for null first.
        /// </summary>
        private Control _assignedStaffControl;
        /// <summary>
        /// Kept from the last BindControls call; may be null, which skips the work-queue button
        /// move.
        /// </summary>
        private LinkedMultiSelectionControl _linkedMultiSelectionControl;

        private IContainer components;
        private SubFilterControl _subFilterControl;
        private LinkedMultiSelectionControl _assignedStaffControlPlaceHolder;
        private PracticeErrorProvider _errorProvider;
        private TableLayoutPanel tableLayoutPanel1;
        private CaptionLabel _qualificationsLabel;
        private CaptionRadioButton _workQueueRadioButton;
        private CaptionRadioButton _staffRadioButton;

        #endregion

        #region Public

        /// <summary>
        ///     Initializes a new instance of the <see cref="AssignmentView" /> class.
        /// </summary>
        public AssignmentView()
        {
            InitializeComponent();
            // Both buttons share one handler because either change alters whether the staff
            // control is editable; switching between auto-checked radio buttons raises
            // CheckedChanged on both, so the handler can run twice per click.
            _staffRadioButton.CheckedChanged += AssignedRadioButton_Changed;
            _workQueueRadioButton.CheckedChanged += AssignedRadioButton_Changed;
        }

        /// <summary>
        ///     Gets the assigned staff control.
        /// </summary>
        /// <value>The assigned staff control.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control AssignedStaffControl
        {
            get { return _assignedStaffControl; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasErrors
        {
            get { return _errorProvider.HasErrors; }
        }

        /// <summary>
        ///     Gets the description of the current assignment.
        /// </summary>
        /// <value>The description.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description
        {
            get
            {
                // Reports the selection only while the staff method is chosen; with the work-queue
                // method, or a hosted control that isn't an IMultiSelectionControl, the result is
                // empty.
                if (_staffRadioButton.Checked)
                {
                    IMultiSelectionControl multiSelectionControl = _assignedStaffControl as IMultiSelectionControl;

                    if (multiSelectionControl != null)
                        return multiSelectionControl.Description;
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="AssignmentView" /> is read only.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                // Acts only on a real change, so child controls are updated once per toggle.
                if (_readOnly != value)
                {
                    _readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the qualifications label is visible.
        /// </summary>
        /// <value><c>true</c> if Qualifications label is visible; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool QualificationsVisible
        {
            get { return _qualificationsVisible; }
            set
            {
                if (_qualificationsVisible != value)
                {
                    _qualificationsVisible = value;
                    // Hiding qualifications hides both radio buttons and the filter, moves the
                    // staff control up into the filter's cell, and reruns translation so the label
                    // shows the plural staff term instead of the qualifications caption.
                    _staffRadioButton.Visible = value;
                    _subFilterControl.Visible = value;
                    _workQueueRadioButton.Visible = value;
                    UpdateAssignedStaffControlLocation(_qualificationsVisible);
                    PerformTranslation();
                }
            }
        }

        /// <summary>
        ///     Gets the staff qualification filter description.
        /// </summary>
        /// <value>The staff qualification filter description.</value>
        public string StaffQualificationFilterDescription
        {
            get { return _subFilterControl.Description; }
        }

        /// <param name="dataSource">The data source.</param>
        /// <param name="assignedStaffControl">The assigned staff control.</param>
        public void BindData(IAssignmentModel dataSource, LinkedMultiSelectionControl assignedStaffControl)
        {
            // The same control serves as both the laid-out control and the linked selection
            // control.
            BindControls(assignedStaffControl, assignedStaffControl);
            BindDataSource(dataSource);
        }

        /// <summary>
        ///     Binds the child controls.
        /// </summary>
        /// <param name="assignedStaffControl">The assigned staff control.</param>       
        /// <param name="linkedMultiSelectionControl">The multi-selection control derived from <see cref="LinkedMultiSelectionControl" /></param>        
        public void BindControls(Control assignedStaffControl, LinkedMultiSelectionControl linkedMultiSelectionControl)
        {
            if (assignedStaffControl == null)
            {
                throw new ArgumentNullException("assignedStaffControl");
            }
            
            // Binding the same control again skips the relayout; the linked control below is still
            // replaced.
            if (_assignedStaffControl != assignedStaffControl)
            {
                _assignedStaffControlPlaceHolder.Visible = false;
                assignedStaffControl.AutoSize = true;
                assignedStaffControl.BackColor = _assignedStaffControlPlaceHolder.BackColor;
                assignedStaffControl.Dock = DockStyle.Fill;
                assignedStaffControl.Location = new System.Drawing.Point(108, 28);
                assignedStaffControl.Margin = new Padding(0);
                // Takes the placeholder's cell, column 2 row 1, spanning rows 1 and 2 beside both
                // radio buttons.
                tableLayoutPanel1.SetCellPosition(assignedStaffControl, tableLayoutPanel1.GetCellPosition(_assignedStaffControlPlaceHolder));
                tableLayoutPanel1.SetRowSpan(assignedStaffControl, 2);
                tableLayoutPanel1.SetColumnSpan(assignedStaffControl, 1);
                assignedStaffControl.TabIndex = _assignedStaffControlPlaceHolder.TabIndex;
                assignedStaffControl.Visible = true;
                _assignedStaffControl = assignedStaffControl;
                tableLayoutPanel1.Controls.Add(assignedStaffControl);
                // Called after the control is added, so with qualifications hidden it moves at
                // once to the filter's cell.
                UpdateAssignedStaffControlLocation(_qualificationsVisible);

                // Applies the current radio state, so a newly hosted control starts read-only and
                // cleared if the work queue is selected.
                OnAssignedRadioButtonChanged();
            }

            _linkedMultiSelectionControl = linkedMultiSelectionControl;

            // Only for a control that allows several selections and has a primary assignment; the
            // work-queue button then moves from row 2 to row 3 in column 1, below the two rows the
            // staff control spans.
            if (_linkedMultiSelectionControl != null && !linkedMultiSelectionControl.OnlyAllowOneSelection && linkedMultiSelectionControl.HasPrimaryAssignment)
                tableLayoutPanel1.SetCellPosition(_workQueueRadioButton, new TableLayoutPanelCellPosition(1, 3));
        }

        /// <summary>
        ///     Binds the assignment model.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public void BindDataSource(IAssignmentModel dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            // Binding the same model again does nothing; UpdateBinding is the way to refresh
            // values from it.
            if (_dataSource != dataSource)
            {
                _dataSource = dataSource;
                OnBindingChanged();
            }
        }

        /// <summary>
        ///     Updates the bindings.
        /// </summary>
        public void UpdateBinding()
        {
            _errorProvider.UpdateBinding();

            // Controls are refreshed only while the model's row isn't deleted; for a deleted row
            // they keep their current values.
            if (_dataSource.DataSourceRow.RowState != DataRowState.Deleted)
            {
                _staffRadioButton.Checked = _dataSource.IsAssignedStaffMethod;
                _workQueueRadioButton.Checked = _dataSource.IsWorkQueueMethod;
                _subFilterControl.Value = _dataSource.StaffQualificationsFilterKey;
            }
        }

        /// <summary>
        ///     Performs the translation.
        /// </summary>
        public void PerformTranslation()
        {
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            GlossaryTerm staffTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff);

            // With qualifications shown, the label carries the caption of the schedule item's
            // qualification-filter field; otherwise it heads the staff control alone and shows the
            // plural staff term.
            if (QualificationsVisible)
                _qualificationsLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Item", ScheduleItemEntity.StaffQualificationsFilterKey);
            else
                _qualificationsLabel.Text = staffTerm.Plural;

            _staffRadioButton.Text = staffTerm.Plural;
            _workQueueRadioButton.Text = EnumCache.GetTranslatedEnumDescription(StaffAssignmentMethod.WorkQueue);

            // Null check because translation can run before BindControls, for example from the
            // QualificationsVisible setter.
            if (_assignedStaffControl != null)
                _assignedStaffControl.Text = EnumCache.GetTranslatedEnumDescription(StaffAssignmentMethod.SpecifiedStaff);
        }

        #endregion

        #region Protected

        /// <summary>
        ///     Called when the control has been fully loaded.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, so the placeholder stays visible there for layout.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _assignedStaffControlPlaceHolder.Visible = false;
                _errorProvider.UpdateBinding();
            }
        }

        #endregion

        #region Private Methods

        private void OnReadOnlyChanged()
        {
            // The flag reaches the filter, both buttons and the placeholder; the hosted control's
            // state is then recomputed from the flag together with the radio choice.
            _subFilterControl.ReadOnly = _readOnly;
            _staffRadioButton.Enabled = !_readOnly;
            _workQueueRadioButton.Enabled = !_readOnly;
            _assignedStaffControlPlaceHolder.ReadOnly = _readOnly;
            OnAssignedRadioButtonChanged();
        }

        private void OnAssignedRadioButtonChanged()
        {
            if (_assignedStaffControl != null)
            {
                // Editable only when the view isn't read-only and the staff button is checked; for
                // example, with the work queue checked the control is cleared and made read-only,
                // so a work-queue assignment keeps no staff picks.
                bool readOnly = _readOnly || !_staffRadioButton.Checked;
                IMultiSelectionControl multiSelectionControl = _assignedStaffControl as IMultiSelectionControl;

                if (multiSelectionControl != null)
                {
                    if (_workQueueRadioButton.Checked)
                        multiSelectionControl.Clear();

                    multiSelectionControl.ReadOnly = readOnly;
                }
                else
                    _assignedStaffControl.Enabled = !readOnly;

                // A non-editable control is also taken out of the tab order.
                _assignedStaffControl.TabStop = !readOnly;
            }
        }

        private void OnBindingChanged()
        {
            if (_dataSource != null)
            {
                // Old bindings are cleared first because WinForms refuses a second binding on the
                // same control property when a new model is bound.
                _subFilterControl.DataBindings.Clear();
                _staffRadioButton.DataBindings.Clear();
                _workQueueRadioButton.DataBindings.Clear();

                // The filter type key comes from the filter list named "Staff" and is set before
                // Value is bound.
                _subFilterControl.FilterTypeKey = CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID("Staff");
                // OnValidation writes the key back only when the filter control validates, the
                // same moment SubFilterControl_Validating rebuilds the staff filter. An empty filter
                // holds DBNull, which the nullable key takes as null (as .NET's formatting parses it;
                // Mono's binding passes DBNull on).
                _subFilterControl.DataBindings.Add("Value", _dataSource, "StaffQualificationsFilterKey", true, DataSourceUpdateMode.OnValidation)
                    .Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
                // Each radio button's Checked follows its own model flag, so the model decides
                // which method is shown.
                _staffRadioButton.DataBindings.Add("Checked", _dataSource, "IsAssignedStaffMethod");
                _workQueueRadioButton.DataBindings.Add("Checked", _dataSource, "IsWorkQueueMethod");
                // The error provider reads its errors from the same model, which HasErrors
                // reports.
                _errorProvider.DataSource = _dataSource;

                // A position of -1 means the model has no current item, and then no initial filter
                // is applied.
                BindingManagerBase manager = BindingContext[_dataSource];
                if (manager.Position >= 0)
                {
                    // Reads the stored key through the same property the filter control binds to,
                    // so the staff list starts filtered by the saved key.
                    PropertyDescriptor prop = manager.GetItemProperties().Find("StaffQualificationsFilterKey", true);
                    UpdateSystemFilter(prop.GetValue(manager.Current));
                }
            }
        }

        private void UpdateAssignedStaffControlLocation(bool qualificationsLabelVisible)
        {
            if (_assignedStaffControl != null)
            {
                // Qualifications visible gives the placeholder's cell (2,1); hidden gives the
                // filter's cell (2,0), the top row.
                tableLayoutPanel1.SetCellPosition(
                    _assignedStaffControl,
                    tableLayoutPanel1.GetCellPosition(qualificationsLabelVisible ? _assignedStaffControlPlaceHolder : _subFilterControl));
            }
        }

        private void UpdateSystemFilter(object filterKey)
        {
            ISupportsSystemFilter supportsSystemFilter = _assignedStaffControl as ISupportsSystemFilter;

            if (supportsSystemFilter != null)
            {
                // The base filter limits the list to active staff.
                Expression systemFilter = (Expression) Fields.StaffStatusKey == StaffStatus.Active;
                // Only an int key narrows the filter; null or DBNull keep active staff only. For
                // example, key 7 found in the filter table gives active staff whose StaffKey is
                // among those the filter's expression selects, reduced by DropAllBut to the
                // StaffKey field.
                if (filterKey is int)
                {
                    var filterProvider = new FilterProvider(CommonServiceManager.CurrentDataService);
                    var filters = new FilterConfigurationDataSet();
                    // Filter configuration is reloaded from the data service on every call, so
                    // each update sees the stored filters.
                    filterProvider.RefreshFilter(filters);

                    var filterId = (int) filterKey;
                    var dataService = CommonServiceManager.CurrentDataService;
                    var filter = filters.Filter.FindByFilterID(filterId);
                    // A key with no matching filter leaves the list at active staff only.
                    if (filter != null)
                    {
                        systemFilter &= Fields.StaffKey.In(dataService.FilterToExpression(filter).DropAllBut(Fields.StaffKey));
                    }
                }
                // Assigned even when no filter matched, so an earlier qualification filter is
                // replaced.
                supportsSystemFilter.SystemFilter = systemFilter;
            }
        }

        #endregion

        #region Event Handlers

        private void AssignedRadioButton_Changed(object sender, EventArgs e)
        {
            OnAssignedRadioButtonChanged();
        }

        /// <summary>
        /// Runs while the filter control validates, before OnValidation writes its value back to
        /// the model.
        /// </summary>
        private void SubFilterControl_Validating(object sender, CancelEventArgs e)
        {
            ISupportsSystemFilter supportsSystemFilter = _assignedStaffControl as ISupportsSystemFilter;

            if (supportsSystemFilter != null)
            {
                // CheckQualifications is on only for this one filter update, and the finally block
                // turns it off even if the update throws.
                supportsSystemFilter.CheckQualifications = true;
                try
                {
                    UpdateSystemFilter(_subFilterControl.Value);
                }
                finally
                {
                    supportsSystemFilter.CheckQualifications = false;
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        ///     Gets a Size that contains the height and width in pixels.
        /// </summary>
        /// <param name="proposedSize">
        ///     The custom-sized area for a user interface element.<br /> On export, this value will either
        ///     be zero or the minimum size, so your control should get the appropriate size for its minimum size and return that
        ///     value.
        /// </param>
        /// <returns>
        ///     A Size that contains the height and width in pixels.
        /// </returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (_assignedStaffControl != null)
            {
                // The width comes from the table layout and the hosted control's preferred width,
                // capped by a nonzero proposed width. For example, computed 420 with proposed 368
                // gives 368; proposed 0 means unconstrained and gives 420. The height is the
                // table's preferred height.
                int width = ProjectSetupScreen.CalculateTableLayoutWidth(tableLayoutPanel1, _assignedStaffControl.PreferredSize.Width);

                if (proposedSize.Width != 0 && proposedSize.Width < width)
                    width = proposedSize.Width;

                return new Size(width, tableLayoutPanel1.PreferredSize.Height);
            }

            // Before a staff control is bound, sizing falls back to the base UserControl rules.
            return base.GetPreferredSize(proposedSize);
        }

        /// <summary>
        ///     Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl" /> and optionally
        ///     releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 4-column, 5-row grid with fixed 16 and 12 pixel edge columns and a stretching
        /// third column. The label sits at (0,0) spanning two columns, the filter at (2,0), the
        /// staff and work-queue buttons at (1,1) and (1,2), and the placeholder at (2,1) spanning
        /// two rows. The staff button starts checked, and the filter's Validating event drives the
        /// staff system filter.
        /// </summary>
        private void InitializeComponent()
        {
            _qualificationsLabel = new CaptionLabel();
            _workQueueRadioButton = new CaptionRadioButton();
            _staffRadioButton = new CaptionRadioButton();
            _errorProvider = new PracticeErrorProvider();
            tableLayoutPanel1 = new TableLayoutPanel();
            _assignedStaffControlPlaceHolder = new LinkedMultiSelectionControl();
            _subFilterControl = new SubFilterControl();
            ((ISupportInitialize)_errorProvider).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();

            _qualificationsLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(_qualificationsLabel, 2);
            _qualificationsLabel.Dock = DockStyle.Fill;
            _qualificationsLabel.Location = new System.Drawing.Point(0, 0);
            _qualificationsLabel.Margin = new Padding(0);
            _qualificationsLabel.Name = "_qualificationsLabel";
            _qualificationsLabel.Size = new System.Drawing.Size(173, 26);
            _qualificationsLabel.TabIndex = 0;

            _workQueueRadioButton.AutoSize = true;
            _workQueueRadioButton.Dock = DockStyle.Fill;
            _workQueueRadioButton.FlatStyle = FlatStyle.System;
            _errorProvider.SetIconAlignment(_workQueueRadioButton, ErrorIconAlignment.MiddleLeft);
            _workQueueRadioButton.Location = new System.Drawing.Point(19, 55);
            _workQueueRadioButton.Name = "_workQueueRadioButton";
            _workQueueRadioButton.Size = new System.Drawing.Size(151, 20);
            _workQueueRadioButton.TabIndex = 2;

            _staffRadioButton.AddColon = true;
            _staffRadioButton.AutoSize = true;
            _staffRadioButton.Checked = true;
            _staffRadioButton.Dock = DockStyle.Fill;
            _staffRadioButton.FlatStyle = FlatStyle.System;
            _errorProvider.SetIconAlignment(_staffRadioButton, ErrorIconAlignment.MiddleLeft);
            _staffRadioButton.Location = new System.Drawing.Point(19, 29);
            _staffRadioButton.Name = "_staffRadioButton";
            _staffRadioButton.Size = new System.Drawing.Size(151, 20);
            _staffRadioButton.TabIndex = 1;
            _staffRadioButton.TabStop = true;

            _errorProvider.ContainerControl = this;

            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            tableLayoutPanel1.Controls.Add(_workQueueRadioButton, 1, 2);
            tableLayoutPanel1.Controls.Add(_staffRadioButton, 1, 1);
            tableLayoutPanel1.Controls.Add(_assignedStaffControlPlaceHolder, 2, 1);
            tableLayoutPanel1.Controls.Add(_subFilterControl, 2, 0);
            tableLayoutPanel1.Controls.Add(_qualificationsLabel, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(368, 107);
            tableLayoutPanel1.TabIndex = 5;

            _assignedStaffControlPlaceHolder.AutoSize = true;
            _assignedStaffControlPlaceHolder.BackColor = System.Drawing.Color.Transparent;
            _assignedStaffControlPlaceHolder.Dock = DockStyle.Fill;
            _assignedStaffControlPlaceHolder.Location = new System.Drawing.Point(173, 26);
            _assignedStaffControlPlaceHolder.Margin = new Padding(0);
            _assignedStaffControlPlaceHolder.Name = "_assignedStaffControlPlaceHolder";
            _assignedStaffControlPlaceHolder.OnlyAllowOneSelection = false;
            tableLayoutPanel1.SetRowSpan(_assignedStaffControlPlaceHolder, 2);
            _assignedStaffControlPlaceHolder.Size = new System.Drawing.Size(183, 52);
            _assignedStaffControlPlaceHolder.TabIndex = 3;

            _subFilterControl.AutoSize = true;
            _subFilterControl.AutoValidate = AutoValidate.EnableAllowFocusChange;
            _subFilterControl.Dock = DockStyle.Fill;
            _subFilterControl.Location = new System.Drawing.Point(176, 3);
            _subFilterControl.Margin = new Padding(3, 3, 3, 1);
            _subFilterControl.MaximumSize = new System.Drawing.Size(99999, 22);
            _subFilterControl.MinimumSize = new System.Drawing.Size(0, 22);
            _subFilterControl.Name = "_subFilterControl";
            _subFilterControl.Size = new System.Drawing.Size(177, 22);
            _subFilterControl.TabIndex = 0;
            _subFilterControl.Validating += SubFilterControl_Validating;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "AssignmentView";
            Size = new System.Drawing.Size(368, 107);
            ((ISupportInitialize)_errorProvider).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
