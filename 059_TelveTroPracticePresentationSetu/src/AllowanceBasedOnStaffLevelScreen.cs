using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class AllowanceBasedOnStaffLevelScreen : ApplicationScreenBase
	{
		#region private members

		private DataTable _dataTable;
		private bool _readOnly;
		private readonly decimal AllowanceMaxValue = AccruableBenefitAllowanceByStaffLevelEntity.Allowance.DetermineMaxSupportedValue();
		private readonly StaffLevelSearchTextBox _staffLevelSearchTextBox = new StaffLevelSearchTextBox();

		#endregion private members

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BenefitKey { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ActivitySetupFacade ActivityFacade { get; private set; }

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				_readOnly = value;
				// The edit mode is reapplied on every set, even when the value does not change.
				OnReadOnlyChanged();
			}
		}

		internal RecurrenceType RecurrenceType { get; set; }

		#region constructor

		public AllowanceBasedOnStaffLevelScreen()
		{
			InitializeComponent();

			_deleteMenuStrip.Opening += _deleteMenuStrip_Opening;
			_allowanceGrid.BeforeRowUpdate += _allowanceGrid_BeforeRowUpdate;
			_allowanceGrid.BeforeRowsDeleted += _allowanceGrid_BeforeRowsDeleted;
			_allowanceGrid.Error += _allowanceGrid_Error;
			_allowanceGrid.MouseClick += _allowanceGrid_MouseClick;

            _staffLevelSearchTextBox.ContextMenu.Popup += ContextMenu_Popup;
		}

		#endregion constructor

		#region public methods

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			GlossaryTerms instance = GlossaryTerms.Instance;
			string recurrenceText = instance.GetGlossaryTerm(CustomTerm.Schedule, null).Singular;
			string employeeText = instance.GetGlossaryTerm(CustomTerm.Employee, null).Singular;
			string benefitText = instance.GetGlossaryTerm(CustomTerm.Benefit, null).Singular;

			// The label text takes its arguments in the order recurrence, employee, benefit.
			_screenDescriptionLabel.Text = StringFormatter.Format(LabelText, recurrenceText, employeeText, benefitText);

			_deleteMenuStrip.Text = Strings.AllowanceBasedOnStaffLevelScreen_Delete;
			deleteToolStripMenuItem.Text = Strings.AllowanceBasedOnStaffLevelScreen_DeleteEntry;
			_cancelButton.Text = Strings.Cancel;
			_okButton.Text = Strings.OK;

			SetCaptions();
		}

		internal string LabelText
		{
			get
			{
				switch (RecurrenceType)
				{
					case RecurrenceType.None:
						return Strings.AllowanceBasedOnStaffLevelScreen_NoRecurrence_LabelText;
					case RecurrenceType.Daily:
						return Strings.AllowanceBasedOnStaffLevelScreen_Daily_LabelText;
					case RecurrenceType.Weekly:
                        return Strings.AllowanceBasedOnStaffLevelScreen_Weekly_LabelText;
					case RecurrenceType.Monthly:
						return Strings.AllowanceBasedOnStaffLevelScreen_Monthly_LabelText;
					case RecurrenceType.AccruableYearly:
						return Strings.AllowanceBasedOnStaffLevelScreen_Annual_LabelText;
					default:
						// A recurrence type with no label of its own falls back to its enum
						// description.
						return EnumCache.GetEnumDescription(RecurrenceType);
				}
			}
		}

		#region SetDataBinding

		/// <summary>
		/// Use this method to provide data rather than explicitly assign the grid's datasource property.
		/// By supplying this control with a dataset rather than assigning one directly it isolates
		/// this control from future datamodel schema changes.
		/// </summary>
		/// <param name="dataSet">dataset containing all required data for this control</param>
		public void SetDataBinding(DataSet dataSet)
		{
			if (dataSet == null)
                throw new ArgumentNullException("dataSet");

            //
            // Initialize the Activity Setup Facade for editing.
            //
			ActivityFacade = new ActivitySetupFacade();
		    ActivityFacade.Initialize();

            //
            // Merge the activity setup data into the facade and prevent it from becoming dirty 
            // because of the data load.
            //
			ActivityFacade.IsDirtySuspended = true;
			ActivityFacade.Merge(dataSet);
			ActivityFacade.IsDirtySuspended = false;
			CultureInfo currentCulture =  Formatter.CurrentUICulture;

			// Captions are set on the facade before binding, so the grid columns are created with
			// translated headers.
			DesktopEntityExtensions.SetCaptions(currentCulture, ActivityFacade, AccruableBenefitAllowanceByStaffLevelEntity.Instance);
			_dataTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"];

            // True nulls required for required fields are managed through custom validation as null specifies the lack of a column.
            _dataTable.Columns[AccruableBenefitAllowanceByStaffLevelEntity.Allowance].AllowDBNull = true;

            //
            // Assign the activity setup facade as the datasource.
            //
			_allowanceGrid.SetDataBinding(ActivityFacade, "Accruable_Benefit_Allowance_By_Staff_Level");

			//
			// If an error was detected while loading the data, set up the error columns
			//
			if (ActivityFacade.HasErrors)
			{
				foreach (DataRow rowError in _dataTable.GetErrors())
				{
					// The staff-level key column is hidden, so its error is copied onto the
					// visible description column, which is the one the staff-level search box
					// edits; otherwise a load error would not show in the grid.
					rowError.SetColumnError(
						StaffLevelEntity.Description,
						rowError.GetColumnError(AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey));
				}
			}

            //
            // Update the "dirty" state of the screen.
            //
			SetDirty(ActivityFacade.IsDirty);
			// The handler is attached only after the initial SetDirty, so the screen follows later
			// changes to the dirty state of this facade.
			ActivityFacade.IsDirtyChanged += facade_IsDirtyChanged;
		}

		#endregion SetDataBinding

		#region Save / Undo

		/// <summary>
		/// Call this method to save any changes.
		/// </summary>
		internal bool Save()
		{
            //
            // Save the activity setup if it has been changed.
            //
			if (ActivityFacade.IsDirty)
			{
				//
				// Clear any errors that may have been previously set.
				//
				DataSetTools.ClearErrors(ActivityFacade);

				//
				// End any current editing regardless of the location of focus
				// on the screen.
				//
				EndCurrentEdits();

                //
                // Perform all client side data validation before attempting a save.
                //
                AccruableBenefitAllowanceByStaffLevel accrualBenefitAllowance 
                    = new AccruableBenefitAllowanceByStaffLevel(ActivityFacade, ServiceManager.CurrentDataService);
                accrualBenefitAllowance.DataValidation();

                DataTable dataTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"];
                // Validation sets errors on the hidden staff-level key column, so each one is
                // copied to the description column where the user can see it, as on load.
                foreach (DataRow rowError in dataTable.GetErrors())
                {
                    rowError.SetColumnError(
                        StaffLevelEntity.Description,
                        rowError.GetColumnError(AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey));
                }

                // Cancel starts as false, so when validation fails and Saving is never raised,
                // only HasErrors decides the result.
                CancelEventArgs activityBaselineCancelEventArgs = new CancelEventArgs(false);

				if (!ActivityFacade.HasErrors)
				{				
					if (Saving != null)
						Saving(this, activityBaselineCancelEventArgs);
				}

				// HasErrors is checked again after Saving because handlers of that event run
				// against the same facade; the save succeeds only with no errors and no cancel.
				if (!ActivityFacade.HasErrors
					&& !activityBaselineCancelEventArgs.Cancel)
				{
					return true;
				}
				return false;
			}
			// With nothing changed, no validation runs and OK closes the screen at once.
			return true;
		}

		internal bool Undo()
		{
			if (ActivityFacade.IsDirty)
			{
				CancelEventArgs cancelEventArgs = new CancelEventArgs();
				if (Undoing != null)
					Undoing(this, cancelEventArgs);

				if (!cancelEventArgs.Cancel)
					ActivityFacade.Undo();
				// Returns true only when the undo went ahead; Cancel closes the screen only in
				// that case.
				return !cancelEventArgs.Cancel;
			}
			return true;
		}

        /// <summary>
        /// Raised before saving any changes to the activity grid.
        /// <para>You can prevent the save by setting the Cancel property of the event args.</para>
        /// </summary>
		[Category("Action")]
		public event CancelEventHandler Saving;

        /// <summary>
        /// Raised before undoing any unsaved changes to the activity grid.
        /// <para>You can prevent the undo by setting the Cancel property of the event args.</para>
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undoing;

		#endregion Save / Undo

		#endregion public methods

		#region protected overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
			{
				// Deferred with BeginInvoke so edit mode starts after loading finishes and the
				// grid has its rows and template add row.
				BeginInvoke(new MethodInvoker(EnterEditMode));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion protected overrides

		#region private methods

		private void EndCurrentEdits()
		{
			// EndEdit on every row commits pending cell edits wherever focus is, so validation
			// sees the values the user typed.
			foreach (DataRow dataRow in _dataTable.Rows)
			{
				dataRow.EndEdit();
			}
		}

		private void OnReadOnlyChanged()
		{
			//
			// Enable or disable controls that access data and set rows to read-only mode.
			//
			this.SetEditMode(ReadOnly);
			// In read-only mode the template add row is placed at the bottom.
			_allowanceGrid.ReadOnlyTemplateOnBottom = ReadOnly;
		}

		private void EnterEditMode()
		{
			if(!ReadOnly)
			{
				// Dirty tracking is suspended while the template row is activated, so that only
				// placing the cursor for the user does not mark the screen as changed.
				ActivityFacade.IsDirtySuspended = true;

				// Have to activate the control before entering edit mode
				ActiveControl = _allowanceGrid;

				//
				// Move to the template row, assumed to be the last row.
				//
				_allowanceGrid.ActiveRow = _allowanceGrid.Rows.TemplateAddRow;

				//
				// Select the column to be edited first.
				//
				_allowanceGrid.ActiveCell = _allowanceGrid.ActiveRow.Cells[StaffLevelEntity.Description];
				_allowanceGrid.ActiveCell.Activate();

				//
				// Enter edit mode.
				//
				_allowanceGrid.PerformAction(UltraGridAction.EnterEditMode);

				ActivityFacade.IsDirtySuspended = false;
			}
		}

	
		private void DisplayContextMenu()
		{
			//
			// close the row context menu in case it has been activated
			//
			_deleteMenuStrip.Hide();
		}

		#endregion private methods

		#region event handlers

		#region setup facade

		private void _allowanceGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
		{
			//
			// When a new row is added we need to allocate an identifier to it.
			//
			DataColumnDescriptor key = AccruableBenefitAllowanceByStaffLevelEntity.AccruableBenefitAllowanceByStaffLevelKey;
			// Only a row whose key is not yet an int, such as a new row with DBNull, gets an
			// identifier; existing rows keep theirs, and repeated updates of one new row allocate
			// once.
			if (_allowanceGrid.ActiveRow != null && !(_allowanceGrid.ActiveRow.Cells[key].Value is int))
			{
				_allowanceGrid.ActiveRow.Cells[key].Value
					= ServiceManager.CurrentDataService.AllocateUniqueIdentifier(AccruableBenefitAllowanceByStaffLevelEntity.Instance);
			}
		}

		private void _allowanceGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			//
			// if the grid is in read-only mode, cancel any attempts to delete rows.
			//
			if(ReadOnly)
			{
				e.Cancel = true;
				return;
			}

			//
			// Set the flag to not display standard delete row confirmation prompt
			//
			e.DisplayPromptMsg = false;
		}

		#endregion setup facade

		#region screen

		private void facade_IsDirtyChanged(object sender, EventArgs e)
		{
			SetDirty(ActivityFacade.IsDirty);
		}

		private void _cancelButton_Click(object sender, EventArgs e)
		{
			// With no parent form there is nothing to close, and the undo still applies.
			if (Undo() && ParentForm != null)
				ParentForm.DialogResult = DialogResult.Cancel;
		}

		#endregion screen

		#region grid

		private void SetCaptions()
		{
			CultureInfo culture = Formatter.CurrentUICulture;

			DesktopEntityExtensions.SetCaptions(culture, ActivityFacade, AccruableBenefitAllowanceByStaffLevelEntity.Instance);

            // The band check covers calls made before the grid has any layout, for example a
            // translation pass before data is bound.
            if (ActivityFacade != null && _allowanceGrid.DisplayLayout.Bands != null
                && _allowanceGrid.DisplayLayout.Bands.Count > 0)
            {
                UltraGridBand band = _allowanceGrid.DisplayLayout.Bands[0];
                ColumnsCollection columns = band.Columns;

                columns[StaffLevelEntity.Description].Header.Caption
                    = DesktopEntityExtensions.GetCaption(culture, "Accruable_Benefit_Allowance_By_Staff_Level", AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey);
                columns[AccruableBenefitAllowanceByStaffLevelEntity.Allowance].Header.Caption
                    = DesktopEntityExtensions.GetCaption(culture, "Accruable_Benefit_Allowance_By_Staff_Level", AccruableBenefitAllowanceByStaffLevelEntity.Allowance);
			}
		}

        private void _allowanceGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
			// The search box stays hidden and is hosted in the grid so that it can serve as the
			// cell editor for the description column.
			_staffLevelSearchTextBox.Visible = false;
			_allowanceGrid.Controls.Add(_staffLevelSearchTextBox);

			SetCaptions();

			//
			// When AutoFitStyle is set to ExtendLastColumn, AND a new row being added, AND
			// the user has resized the columns by clicking the column borders and dragging...
			// some unusual buggy behavior happens.
			// (The dragged column does resize, and the last column also resizes
			// inversely, but the columns do not align)
			//
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			//
			// Configure the individual grid columns as desired.
			//

			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == StaffLevelEntity.Description)
				{
					//
					// Modify the column properties to make it readonly and add the search control.
					//
					column.Header.VisiblePosition = 0;

					_staffLevelSearchTextBox.KeyMember = AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey;
					_staffLevelSearchTextBox.DescriptionMember = column.Key;
					_staffLevelSearchTextBox.UseDescriptionForDisplayMember = true;

					ContextMenu contextMenu = _staffLevelSearchTextBox.ContextMenu;
					// A separator and a delete entry are added to the search box menu, because the
					// row delete menu is not shown over this editor.
					contextMenu.MenuItems.Add(new MenuItem("-"));
					contextMenu.MenuItems.Add(new MenuItem(Strings.AllowanceBasedOnStaffLevelScreen_DeleteEntry, deleteToolStripMenuItem_Click));

					column.EditorComponent = _staffLevelSearchTextBox;
				}
				else if (column.Key == AccruableBenefitAllowanceByStaffLevelEntity.Allowance.ColumnName)
				{
					//
					// Set the following column properties for the grid column.
					//
					column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Disallow;
					column.Header.VisiblePosition = 1;

					// The calculator limits entry to the column scale and to AllowanceMaxValue; a
					// value outside that range raises the grid Error event handled below.
					GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None,
						false, AccruableBenefitAllowanceByStaffLevelEntity.Allowance.Scale,
						null, AllowanceMaxValue);
				}
				else
				{
					// display benefit node key value if available
					if (column.Key == AccruableBenefitAllowanceByStaffLevelEntity.BenefitKey.ColumnName)
					{
                        // New rows take this screen's benefit key as their default, so BenefitKey
                        // must be set before the grid lays out its columns.
                        column.DefaultCellValue = BenefitKey;
					}
					//
					// Make sure this column is not visible.
					//
					column.Hidden = true;
				}
			}

			// Grid settings are keyed by the parent name, so the screen must be inside a parent
			// when the layout is initialised.
			_allowanceGrid.GridSettings = new CommonGridSettings(Parent.Name);
        }

		#endregion grid

		#region popup menu

		private void ContextMenu_Popup(object sender, EventArgs e)
		{
			//
			// Make the right-clicked cell the active cell.
			//
			_allowanceGrid.ActivateGridCellOnRightClick(_readOnly == false);

            // BeginInvoke to display the context menu because we need to display it after the mouse event is complete.
			BeginInvoke(new MethodInvoker(DisplayContextMenu));
		}

		private void _okButton_Click(object sender, EventArgs e)
		{
			//
			// apply the screen close logic to the OK button.
			//
			if (Save())
			{
                // Close the setup screen
                Form form = FindForm();
                if (form != null)
		        {
					// Setting DialogResult closes a modal form; with no form found, the data stays
					// saved in the facade and nothing closes.
					form.DialogResult = DialogResult.OK;
				}
			}
		}

        /// <summary>
        /// Delete the selected entry from the entire grid.
        /// Called from both the grid cell mouse right click menu and the grid mouse right click menu.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_allowanceGrid.ActiveRow != null && ReadOnly == false)
            {
                _allowanceGrid.ActiveRow.Delete();
            }
        }

        /// <summary>
        /// Prevent the display of grid errors and revert the change that caused
        /// the failure.
        /// Called as a result of explicit data validation exceptions.
        /// </summary>
        private void _allowanceGrid_Error(object sender, ErrorEventArgs e)
        {
            UltraGridCell ultraGridCell = e.DataErrorInfo.Cell;

            if (ultraGridCell != null)
            {
                // Only the allowance column shows the range message and cancels the grid's own
                // error display; for any other column the grid still reports the error.
                if (ultraGridCell.Column.Key == AccruableBenefitAllowanceByStaffLevelEntity.Allowance.ColumnName)
                {
                    // The range shown runs from zero to AllowanceMaxValue, both formatted with the
                    // column scale, so with a scale of 2 the lower bound reads 0.00.
                    String message =
                                StringFormatter.Format(SetupStrings.ErrorMessage_ValidateRangeError,
                                                       Formatter.FormatNumber(0m, Formatter.CurrentCulture,
                                                    AccruableBenefitAllowanceByStaffLevelEntity.Allowance.Scale),
                                                       Formatter.FormatNumber(AllowanceMaxValue,
                                                       Formatter.CurrentCulture,
                                                       AccruableBenefitAllowanceByStaffLevelEntity.Allowance.Scale));

                    MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }

                // Reset the cell value to the original value
                ultraGridCell.Value = ultraGridCell.OriginalValue;
            }
        }

		private void _allowanceGrid_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The clicked cell is activated on right click so the menu acts on that row; false
				// is passed while read-only.
				_allowanceGrid.ActivateGridCellOnRightClick(_readOnly == false);
			}
		}

		private void _deleteMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			//
			// Make the right-clicked cell the active cell.
			//
			_allowanceGrid.ActivateGridCellOnRightClick(_readOnly == false);

			//
			// Do not pop up the row level "delete" context menu if the cell editor
			// has its own context menu (such as the staff level search control).
			//
			UltraGridCell activeCell = _allowanceGrid.ActiveCell;
			bool isAnchoredOffOfSearch = false;
			if (activeCell != null)
			{
				Control editorControl = activeCell.EditorComponentResolved;
				// An editor that carries its own context menu, such as the staff-level search box,
				// takes the right click instead of the row delete menu.
				isAnchoredOffOfSearch = editorControl != null && editorControl.ContextMenu != null;
			}

			//
			// Cancel the popup if
			//     1) the delete is aimed at the unmodified template add row, or
			//     2) something else is meant to have a popup menu, or
			//     3) the grid is read-only
			//
			e.Cancel |= _allowanceGrid.ActiveRow == null || _allowanceGrid.ActiveRow.IsUnmodifiedTemplateAddRow || isAnchoredOffOfSearch || ReadOnly;
		}
		#endregion popup menu

		#endregion event handlers

		#region Component Designer generated code

		private IContainer components;
		private CaptionLabel _screenDescriptionLabel;
		private CommonAccessGrid _allowanceGrid;
		private UltraDataSource ultraDataSource1;
		private ContextMenuStrip _deleteMenuStrip;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private TableLayoutPanel _tableLayoutPanel;
		private Button _cancelButton;
		private Button _okButton;
		private FlowLayoutPanel flowLayoutPanel1;

		private void InitializeComponent()
		{
			components = new Container();
			_screenDescriptionLabel = new CaptionLabel();
			_allowanceGrid = new CommonAccessGrid();
			_deleteMenuStrip = new ContextMenuStrip(components);
			deleteToolStripMenuItem = new ToolStripMenuItem();
			ultraDataSource1 = new UltraDataSource(components);
			_tableLayoutPanel = new TableLayoutPanel();
			_cancelButton = new Button();
			_okButton = new Button();
			flowLayoutPanel1 = new FlowLayoutPanel();
			((ISupportInitialize)_allowanceGrid).BeginInit();
			_deleteMenuStrip.SuspendLayout();
			((ISupportInitialize)ultraDataSource1).BeginInit();
			_tableLayoutPanel.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			//
			// _screenDescriptionLabel
			//
			_screenDescriptionLabel.AutoSize = true;
			_screenDescriptionLabel.Dock = DockStyle.Fill;
			_screenDescriptionLabel.Location = new System.Drawing.Point(3, 0);
			_screenDescriptionLabel.Name = "_screenDescriptionLabel";
			_screenDescriptionLabel.Size = new System.Drawing.Size(453, 13);
			_screenDescriptionLabel.TabIndex = 0;
			_screenDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			_screenDescriptionLabel.AddColon = false;
			//
			// _allowanceGrid
			//
			_allowanceGrid.ContextMenuStrip = _deleteMenuStrip;
			_allowanceGrid.DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
			_allowanceGrid.Dock = DockStyle.Fill;
			_allowanceGrid.Location = new System.Drawing.Point(3, 16);
			_allowanceGrid.Name = "_allowanceGrid";
			_allowanceGrid.Size = new System.Drawing.Size(453, 219);
			_allowanceGrid.TabIndex = 3;
			_allowanceGrid.InitializeLayout += _allowanceGrid_InitializeLayout;
			//
			// _deleteMenuStrip
			//
			_deleteMenuStrip.Items.AddRange(new ToolStripItem[] { deleteToolStripMenuItem });
			_deleteMenuStrip.Name = "_deleteMenuStrip";
			_deleteMenuStrip.RenderMode = ToolStripRenderMode.System;
			_deleteMenuStrip.ShowImageMargin = false;
			_deleteMenuStrip.Size = new System.Drawing.Size(113, 26);
			//
			// deleteToolStripMenuItem
			//
			deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			deleteToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			deleteToolStripMenuItem.Click += deleteToolStripMenuItem_Click;
			//
			// _tableLayoutPanel
			//
			_tableLayoutPanel.ColumnCount = 1;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_screenDescriptionLabel, 0, 0);
			_tableLayoutPanel.Controls.Add(_allowanceGrid, 0, 1);
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 3;
			_tableLayoutPanel.RowStyles.Add(new RowStyle());
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			_tableLayoutPanel.Size = new System.Drawing.Size(459, 270);
			_tableLayoutPanel.TabIndex = 4;
			//
			// _cancelButton
			//
			_cancelButton.AutoSize = true;
			_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_cancelButton.Location = new System.Drawing.Point(381, 3);
			_cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(75, 23);
			_cancelButton.TabIndex = 2;
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += _cancelButton_Click;
			//
			// _okButton
			//
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.Location = new System.Drawing.Point(300, 3);
			_okButton.MinimumSize = new System.Drawing.Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(75, 23);
			_okButton.TabIndex = 1;
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += _okButton_Click;
			//
			// flowLayoutPanel1
			//
			flowLayoutPanel1.Controls.Add(_cancelButton);
			flowLayoutPanel1.Controls.Add(_okButton);
			flowLayoutPanel1.Dock = DockStyle.Bottom;
			flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanel1.Location = new System.Drawing.Point(0, 241);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(459, 29);
			flowLayoutPanel1.TabIndex = 5;
			//
			// AllowanceBasedOnStaffLevelScreen
			//
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(flowLayoutPanel1);
			Controls.Add(_tableLayoutPanel);
			Name = "AllowanceBasedOnStaffLevelScreen";
			Size = new System.Drawing.Size(459, 270);
			((ISupportInitialize)_allowanceGrid).EndInit();
			_deleteMenuStrip.ResumeLayout(false);
			((ISupportInitialize)ultraDataSource1).EndInit();
			_tableLayoutPanel.ResumeLayout(false);
			_tableLayoutPanel.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
