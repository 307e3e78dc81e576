#pragma warning disable BMA0001
namespace TelveTro.Practice.Presentation.Setup
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;

	using TelveTro.Common;
	using TelveTro.Common.Controls;
	using TelveTro.Common.Controls.Grid;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Settings.Client;
	using TelveTro.Practice.Controls;
	using TelveTro.Practice.Controls.Extensions;
	using TelveTro.Practice.Controls.Grid;
	using TelveTro.Practice.Core.Facade;
	using TelveTro.Practice.Presentation.DataFilters;
	using TelveTro.Practice.Resources;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.TableModules;

	using Infragistics.Win;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.UltraWinGrid;
	using ColumnStyle = System.Windows.Forms.ColumnStyle;

	#region DataSource
#pragma warning disable BMA0001
	/// <summary>
	/// Comp time allowance factor setup screen
	/// </summary>
	public class CompTimeAllowanceFactorSetupScreen : ApplicationScreenBase
	{
		/// <summary>
		/// Key of the hidden column holding the calculated day of the year.
		/// </summary>
		private const string CalcualteFromDayColumn = "CalculateFromDay";

		/// <summary>
		/// Upper bound for the calculated day of the year.
		/// </summary>
		private const int DaysInYear = 366;

		/// <summary>
		/// Binding manager for the Benefit_Factor list. It is assigned in OnLoad, so the edit
		/// methods depend on OnLoad having run first.
		/// </summary>
		private BindingManagerBase _itemBindingManager;

		/// <summary>
		/// The Ok Button.
		/// </summary>
		private Button _okButton;

		/// <summary>
		/// The Cancel button.
		/// </summary>
		private Button _cancelButton;

		private CommonAccessGrid _compTimeAllowanceGrid;

		private PracticeErrorProvider _errorProvider;

		/// <summary>
		/// Read only or editable
		/// </summary>
		private bool _readOnly;

		/// <summary>
		/// Setup facade.
		/// </summary>
		private FirmSetupFacade _dataSource;

		// Component designer variable.
		private System.ComponentModel.IContainer components;

		private ContextMenuStrip _deleteContextMenuStrip;

		private ToolStripMenuItem _deleteToolStripMenuItem;
		/// <summary>
		/// Set when a date change leaves later rows selected for removal. BeforeRowsDeleted reads
		/// it to pick the prompt, and AfterRowsDeleted clears it.
		/// </summary>
		private bool _deleteSelectedRows = false;

		private DateTime _fiscalYearStartDate;
		private TableLayoutPanel _tableLayoutPanel;
		private UltraComboEditor _dayComboBox;
		private FlowLayoutPanel _flowLayoutPanel1;

		/// <summary>
		/// Required designer method.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			_cancelButton = new Button();
			_okButton = new Button();
			_errorProvider = new PracticeErrorProvider();
			_compTimeAllowanceGrid = new CommonAccessGrid();
			_deleteContextMenuStrip = new ContextMenuStrip(components);
			_deleteToolStripMenuItem = new ToolStripMenuItem();
			_tableLayoutPanel = new TableLayoutPanel();
			_flowLayoutPanel1 = new FlowLayoutPanel();
			((ISupportInitialize)_errorProvider).BeginInit();
			((ISupportInitialize)_compTimeAllowanceGrid).BeginInit();
			_deleteContextMenuStrip.SuspendLayout();
			_tableLayoutPanel.SuspendLayout();
			_flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _cancelButton
			// 
			_cancelButton.AutoSize = true;
			_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_cancelButton.FlatStyle = FlatStyle.System;
			_cancelButton.Location = new System.Drawing.Point(523, 3);
			_cancelButton.Margin = new Padding(3, 3, 2, 3);
			_cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(75, 23);
			_cancelButton.TabIndex = 11;
			_cancelButton.Click += this._cancelButton_Click;
			// 
			// _okButton
			// 
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.FlatStyle = FlatStyle.System;
			_okButton.Location = new System.Drawing.Point(442, 3);
			_okButton.MinimumSize = new System.Drawing.Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new System.Drawing.Size(75, 23);
			_okButton.TabIndex = 10;
			_okButton.Click += this._okButton_Click;
			// 
			// _errorProvider
			// 
			_errorProvider.ContainerControl = this;
			// 
			// _compTimeAllowanceGrid
			// 
			_compTimeAllowanceGrid.DisplayLayout.MaxColScrollRegions = 1;
			_compTimeAllowanceGrid.DisplayLayout.MaxRowScrollRegions = 1;
			_compTimeAllowanceGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			_compTimeAllowanceGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			_compTimeAllowanceGrid.Dock = DockStyle.Fill;
			_compTimeAllowanceGrid.Location = new System.Drawing.Point(3, 3);
			_compTimeAllowanceGrid.Name = "_compTimeAllowanceGrid";
			_compTimeAllowanceGrid.ReadOnlyTemplateOnBottom = true;
			_compTimeAllowanceGrid.Size = new System.Drawing.Size(594, 287);
			_compTimeAllowanceGrid.TabIndex = 12;
			_compTimeAllowanceGrid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this._compTimeAllowanceGrid_Error);
			// 
			// _deleteContextMenuStrip
			// 
			_deleteContextMenuStrip.Items.AddRange(new ToolStripItem[] { _deleteToolStripMenuItem });
			_deleteContextMenuStrip.Name = "_deleteContextMenuStrip";
			_deleteContextMenuStrip.RenderMode = ToolStripRenderMode.System;
			_deleteContextMenuStrip.ShowImageMargin = false;
			_deleteContextMenuStrip.Size = new System.Drawing.Size(113, 26);
			// 
			// _deleteToolStripMenuItem
			// 
			_deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
			_deleteToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
			_deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// _tableLayoutPanel
			// 
			_tableLayoutPanel.ColumnCount = 1;
			_tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.Controls.Add(_compTimeAllowanceGrid, 0, 0);
			_tableLayoutPanel.Dock = DockStyle.Fill;
			_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			_tableLayoutPanel.RowCount = 2;
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			_tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			_tableLayoutPanel.Size = new System.Drawing.Size(600, 325);
			_tableLayoutPanel.TabIndex = 13;
			// 
			// _flowLayoutPanel1
			// 
			_flowLayoutPanel1.Controls.Add(_cancelButton);
			_flowLayoutPanel1.Controls.Add(_okButton);
			_flowLayoutPanel1.Dock = DockStyle.Bottom;
			_flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			_flowLayoutPanel1.Location = new System.Drawing.Point(0, 296);
			_flowLayoutPanel1.Name = "_flowLayoutPanel1";
			_flowLayoutPanel1.Size = new System.Drawing.Size(600, 29);
			_flowLayoutPanel1.TabIndex = 14;
			// 
			// CompTimeAllowanceFactorSetupScreen
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_flowLayoutPanel1);
			Controls.Add(_tableLayoutPanel);
			Name = "CompTimeAllowanceFactorSetupScreen";
			Size = new System.Drawing.Size(600, 325);
			((ISupportInitialize)_errorProvider).EndInit();
			((ISupportInitialize)_compTimeAllowanceGrid).EndInit();
			_deleteContextMenuStrip.ResumeLayout(false);
			_tableLayoutPanel.ResumeLayout(false);
			_flowLayoutPanel1.ResumeLayout(false);
			_flowLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}
		#endregion	// DataSource

		/// <summary>
		/// Gets or sets whether the screen is in read only mode.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			set
			{
				// OnReadOnlyChanged runs only on an actual change.
				if (_readOnly != value)
				{
					_readOnly = value;
					OnReadOnlyChanged();
				}
			}

			get
			{
				return _readOnly;
			}
		}

		/// <summary>
		/// Gets the Data Source for the setup panel.
		/// </summary>
		/// <value>A FirmSetupFacade object.</value>
		public FirmSetupFacade DataSource
		{
			get
			{
				return _dataSource;
			}
		}

		/// <summary>
		/// Gets the start date of the fiscal year, January 1, 2000.
		/// </summary>
		public DateTime FiscalYearStartDate
		{
			get
			{
				return _fiscalYearStartDate;
			}
		}

		/// <summary>
		/// Get the Benefit Key for New Entry.
		/// </summary>
		[DefaultValue(0)]
		public int BenefitKey
		{
			get;
			set;
		}

		/// <summary>
		/// Cancels current edit of row being modified.
		/// </summary>
		public void CancelCurrentEdit()
		{
			_itemBindingManager.CancelCurrentEdit();
			SetDirty(false);
		}

		/// <summary>
		/// Ends current edit of row being modified.
		/// </summary>
		public void EndCurrentEdit()
		{
			if (_dataSource != null)
			{
				_itemBindingManager.EndCurrentEdit();
			}
		}

		/// <summary>
		/// Save the changes made on the setup panel.
		/// </summary>
		/// <returns>A value indicating whether the data was successfully saved.</returns>
		public virtual bool Save()
		{
			// Pending grid edits are committed and old errors cleared before validation, so
			// HasErrors reflects only the current rows.
			EndCurrentEdit();
			DataSetTools.ClearErrors(_dataSource);


			BenefitFactor benefitFactor = new BenefitFactor(_dataSource, ServiceManager.CurrentDataService);
			benefitFactor.DataValidation();

			CancelEventArgs e = new CancelEventArgs();

			if (!_dataSource.HasErrors)
			{
				// Saving is raised only when there are no errors and something has changed. A
				// handler can block the save by setting Cancel.
				if (IsDirty && Saving != null)
				{
					Saving(this, e);
				}
			}

			// Returns false if validation failed or a Saving handler cancelled.
			return ((!_dataSource.HasErrors) && (!e.Cancel));
		}

		/// <summary>
		/// Undo the changes made on the setup panel.
		/// </summary>
		/// <returns>A value indicating whether the changes was successfully undone.</returns>
		public virtual bool Undo()
		{
			// the the change you made have NOT yet been saved,
			// revert back to the original
			if (_dataSource.IsDirty)
			{
				CancelEventArgs e = new CancelEventArgs();

				if (Undoing != null)
				{
					Undoing(this, e);
				}

				if (!e.Cancel)
				{
					_dataSource.Undo();
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CompTimeAllowanceFactorSetupScreen()
		{
			this.InitializeComponent();

			// Fixed to a leap year so that February 29 is valid and day-of-year values run from 1
			// to 366.
			_fiscalYearStartDate = new DateTime(2000, 1, 1);

			_compTimeAllowanceGrid.InitializeLayout += this._compTimeAllowanceGrid_InitializeLayout;
			_compTimeAllowanceGrid.AfterCellUpdate += this._compTimeAllowanceGrid_AfterCellUpdate;
			_compTimeAllowanceGrid.AfterRowActivate += this._compTimeAllowanceGrid_AfterRowActivate;
			_compTimeAllowanceGrid.BeforeRowsDeleted += this._compTimeAllowanceGrid_BeforeRowsDeleted;
			_compTimeAllowanceGrid.AfterRowsDeleted += this._compTimeAllowanceGrid_AfterRowsDeleted;

			_compTimeAllowanceGrid.ContextMenuStrip = _deleteContextMenuStrip;
			// Right-clicking activates the cell under the pointer, except in read-only mode.
			_deleteContextMenuStrip.Opening += (sender, e) => _compTimeAllowanceGrid.ActivateGridCellOnRightClick(!ReadOnly);
		}

		/// <summary>
		/// Sets the binding between the setup panel and the setup facade.
		/// </summary>
		/// <param name="setupFacade">Dataset containing data sources used by control as well as subtypes.</param>
		public void SetDataBinding(DataSet setupFacade)
		{
			_dataSource = new FirmSetupFacade();
			_dataSource.Initialize();
			_dataSource.Merge(setupFacade);

			// Keeps the screen's dirty state in step with the facade.
			_dataSource.IsDirtyChanged += (sender, e) => SetDirty(_dataSource.IsDirty);

			_compTimeAllowanceGrid.SetDataBinding(_dataSource, "Benefit_Factor");

			foreach (UltraGridRow currentRow in _compTimeAllowanceGrid.Rows)
			{
				// Seeds the hidden day-of-year column from each row's end month and day. The
				// column is added in the grid's InitializeLayout, which must already have run by
				// this point.
				currentRow.Cells[CalcualteFromDayColumn].Value = ConvertMonthDayToInt(_fiscalYearStartDate.Year,
						(int)currentRow.Cells[BenefitFactorEntity.ToMonth].Value,
						(int)currentRow.Cells[BenefitFactorEntity.ToDay].Value);
				currentRow.Update();
			}
		}

		/// <summary>
		/// Establishes the databindings
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!this.DesignMode)
			{
				Form myForm = this.FindForm();

				if (myForm != null)
				{
					myForm.CancelButton = _cancelButton;
					myForm.AcceptButton = _okButton;
				}

				_itemBindingManager = BindingContext[_dataSource, "Benefit_Factor"];

				if(_dataSource.Tables["Benefit"].Rows.Count > 0)
				{
					// New rows inherit the key of the first Benefit row. It stays 0 when there is
					// no Benefit row.
					this.BenefitKey = (int)_dataSource.Tables["Benefit"].Rows[0][BenefitFactorEntity.BenefitKey];
				}

				// Deferred with BeginInvoke so the grid has finished loading before the last row's
				// To Month cell enters edit mode.
				BeginInvoke(new MethodInvoker(EnterEditMode));

				// Clears the dirty flag that binding and seeding the hidden column may have
				// raised.
				SetDirty(false);
			}
		}

		/// <summary>
		/// Occurs when the ReadOnly property has changed.
		/// </summary>
		private void OnReadOnlyChanged()
		{
			_compTimeAllowanceGrid.ReadOnlyByColumnDisable = _readOnly;
		}

		/// <summary>
		/// Converts the month and day to integer an offset value from the start of the fiscal year.
		/// </summary>
		/// <param name="year">The year specified of when converting to integer to determine how many days in a month per year.</param>
		/// <param name="month">The month to be converted to an integer.</param>
		/// <param name="day">The day to be converted to an integer.</param>
		/// <returns></returns>
		private static int ConvertMonthDayToInt(int year, int month, int day)
		{
			// Returns the 1-based day of the year. Year 2000 is a leap year, so March 1 gives 31 +
			// 29 + 1 = 61 and December 31 gives 366, which matches DaysInYear.
			int days = day;

			for (int i = 1; i < month; i++)
			{
				days += DateTime.DaysInMonth(year, i);
			}

			return days;
		}

		/// <summary>
		/// Converts the calculated days of the year to a month and day parts of the date.
		/// </summary>
		/// <param name="days">The integer value of the day converted to a date.</param>
		/// <returns></returns>
		private DateTime ConvertToMonthAndDay(int days)
		{
			// Adding a 1-based day-of-year to January 1 lands on the following day. For example,
			// 59 (February 28) gives February 29, so the result is the start date of the next
			// range.
			return _fiscalYearStartDate.AddDays(days);
		}

		/// <summary>
		/// The error message displayed when a user tries to save and there are errors.
		/// </summary>
		/// <returns>returns the message to be displayed.</returns>
		protected virtual string OnGetSaveFailurePrompt()
		{
			string retVal = DataSetTools.GetFirstRowError(_dataSource);
			if (retVal.Length <= 0)
			{
				if (!_errorProvider.CheckForErrors(this))
				{
					return retVal;
				}
				retVal = DataSetTools.GetFirstColumnError(_dataSource);
				if (retVal.Length <= 0)
				{
					retVal = Common.Controls.ControlStrings.SetupView_UnableToSavePrompt;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Enter Edit Mode for New Row Creation.
		/// </summary>
		private void EnterEditMode()
		{
			if (!this.ReadOnly)
			{
				ActiveControl = _compTimeAllowanceGrid;
				int rowCount = _compTimeAllowanceGrid.Rows.Count;
				if (rowCount > 0)
				{
					this._compTimeAllowanceGrid.ActiveRow = this._compTimeAllowanceGrid.Rows[rowCount - 1];
					this._compTimeAllowanceGrid.ActiveCell = this._compTimeAllowanceGrid.ActiveRow.Cells[BenefitFactorEntity.ToMonth];
					this._compTimeAllowanceGrid.ActiveCell.Activate();
					this._compTimeAllowanceGrid.PerformAction(UltraGridAction.EnterEditMode);
				}
			}
		}

		/// <summary>
		/// Sets the day pulldown to max day in month if the current value exceeds.
		/// </summary>
		/// <param name="e">Provides event data.</param>
		/// <param name="month">The month to be converted</param>
		private void SetDayToDaysInMonthIfCurrentValueExceeds(CellEventArgs e, int month)
		{
			int daysInMonth = System.DateTime.DaysInMonth(_fiscalYearStartDate.Year, month);
			// Writes to the cell being edited. The clamp only has an effect when that cell is To
			// Day.
			if ((int)e.Cell.Row.Cells[BenefitFactorEntity.ToDay].Value > daysInMonth)
			{
				e.Cell.Value = daysInMonth;
			}
		}

		/// <summary>
		/// Mark rows for deletion if the next grid row's date is less than the current grid row's date.
		/// </summary>
		/// <param name="e">Event arguments</param>
		/// <param name="calculatedDays">Number of calculated days from one date to the next date</param>
		private void MarkRowsToDeletedIfNextRowsDateSmallerThanCurrentRow(CellEventArgs e, int calculatedDays)
		{
			// Walks forward through following rows and selects each one whose end is on or before
			// the new end. It stops at the first row that ends later, or at the last row.
			if (e.Cell.Row.HasNextSibling())
			{
				_compTimeAllowanceGrid.Selected.Rows.Clear();
				UltraGridRow row = e.Cell.Row.GetSibling(SiblingRow.Next);
				while (true)
				{

					int nextRowCalculatedDayFrom = ConvertMonthDayToInt(_fiscalYearStartDate.Year,
						(int)row.Cells[BenefitFactorEntity.ToMonth].Value, (int)row.Cells[BenefitFactorEntity.ToDay].Value);

					// Fills in rows whose day-of-year has not been computed yet.
					if (object.Equals(row.Cells[CalcualteFromDayColumn].Value, null))
					{
						row.Cells[CalcualteFromDayColumn].Value = nextRowCalculatedDayFrom;
					}

					// if the next row's day in the year is smaller than the current row
					// then we need to delete the next row and
					// adjust the next next row after it's deleted
					bool selectedIsUsedCheckBox = (calculatedDays >= nextRowCalculatedDayFrom);
					if (selectedIsUsedCheckBox)
					{
						row.Selected = true;
					}

					if (!selectedIsUsedCheckBox || !row.HasNextSibling())
					{
						break;
					}

					row = row.GetSibling(SiblingRow.Next);
				}
				// The selection is cleared before the walk, so the flag reflects only the rows
				// selected by this walk.
				_deleteSelectedRows = _compTimeAllowanceGrid.Selected.Rows.Count > 0;
			}
		}

		/// <summary>
		/// When month pulldown is modified update the day pulldown.
		/// </summary>
		/// <param name="e">Event arguments</param>
		/// <param name="cellToday">The particular cell being modified.</param>
		private void UpdateDaysDropDownBasedOnSelectedMonth(CellEventArgs e, UltraGridCell cellToday)
		{
			if (e.Cell.Column.Key == BenefitFactorEntity.ToMonth)
			{
				int daysInMonth = DateTime.DaysInMonth(_fiscalYearStartDate.Year, (int)e.Cell.Value);
				UltraComboEditor editor = (UltraComboEditor)e.Cell.Row.Cells[BenefitFactorEntity.ToDay].Column.EditorComponent;
				// The day editor is shared by the From Day and To Day columns. Its item list is
				// trimmed or extended to exactly the number of days in the chosen month, for
				// example 29 for February in year 2000.
				if ((int)cellToday.Value > daysInMonth || editor.Items.Count > daysInMonth)
				{
					// remove days if current day's value exceeds number of days in month or list in combo box
					// is greater than the number of days in month
					for (int i = editor.Items.Count; i > daysInMonth; i--)
					{
						editor.Items.RemoveAt(i - 1);
					}
				}
				else if ((int)cellToday.Value < daysInMonth || editor.Items.Count < daysInMonth)
				{
					// add days if list in combo box is less than the number of days in month
					for (int i = editor.Items.Count + 1; i <= daysInMonth; i++)
					{
						editor.Items.Add(i, Formatter.FormatInteger(i));
					}
				}
				// if the current value exceeds the day of the month then replace
				// the value to the number of days in month
				if (daysInMonth < (int)e.Cell.Row.Cells[BenefitFactorEntity.ToDay].Value)
				{
					// Clamps the end day, for example 31 down to 30 when the month changes to
					// April.
					e.Cell.Row.Cells[BenefitFactorEntity.ToDay].Value = daysInMonth;
				}
			}
		}

		/// <summary>
		/// The the user presses the Ok button.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event data.</param>
		private void _okButton_Click(object sender, System.EventArgs e)
		{
			if (this.Save())
			{
				Form myForm = this.FindForm();
				if (myForm != null)
				{
					myForm.DialogResult = System.Windows.Forms.DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// The the user presses the Cancel button.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments.</param>
		private void _cancelButton_Click(object sender, System.EventArgs e)
		{
			this.CancelCurrentEdit();
			if (this.Undo())
			{
				Form myForm = this.FindForm();
				if (myForm != null)
				{
					myForm.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				}
			}
		}

		private void _compTimeAllowanceGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			if (_dayComboBox == null)
			{
				_dayComboBox = new UltraComboEditor();
				_dayComboBox.AddValueListItems(ValueListItemName.Days);
				_dayComboBox.LimitToList = true;
				_dayComboBox.Visible = false;
				_dayComboBox.TabStop = false;
				this.Controls.Add(_dayComboBox);
			}

			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				if (column.Key == BenefitFactorEntity.FromDay)
				{
					column.Header.Caption = SetupStrings.CompTimeAllowanceFactorSetupScreen_FromDayColumnHeader;
					column.TabStop = false;
					column.CellActivation = Activation.Disabled;
					column.CellAppearance.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
					column.CellAppearance.BackColorDisabled = System.Drawing.SystemColors.Control;
					column.EditorComponent = _dayComboBox;
				}
				else if (column.Key == BenefitFactorEntity.FromMonth)
				{
					column.Header.Caption = SetupStrings.CompTimeAllowanceFactorSetupScreen_FromMonthColumnHeader;
					column.TabStop = false;
					column.CellActivation = Activation.Disabled;
					column.CellAppearance.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
					column.CellAppearance.BackColorDisabled = System.Drawing.SystemColors.Control;
					// From Month is shown through a data filter and is never edited directly.
					column.EditorComponent = new UltraTextEditor { DataFilter = new CompTimeDataFilter() };
				}
				else if (column.Key == BenefitFactorEntity.ToDay)
				{
					column.Header.Caption = SetupStrings.CompTimeAllowanceFactorSetupScreen_ToDayColumnHeader;
					column.TabStop = true;
					column.MinValue = 1;
					column.MaxValue = 31;
					column.EditorComponent = _dayComboBox;
				}
				else if (column.Key == BenefitFactorEntity.ToMonth)
				{
					column.Header.Caption = SetupStrings.CompTimeAllowanceFactorSetupScreen_ToMonthColumnHeader;
					column.TabStop = true;
					column.MinValue = 1;
					column.MaxValue = 12;
					UltraComboEditor toMonthEditor = new UltraComboEditor();
					toMonthEditor.AddValueListItems(ValueListItemName.MonthsAsNames);
					toMonthEditor.LimitToList = true;
					column.EditorComponent = toMonthEditor;
				}
				else if (column.Key == BenefitFactorEntity.Factor)
				{
					column.Header.Caption = SetupStrings.CompTimeAllowanceFactorSetupScreen_AllowanceFactorColumnHeader;
					GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, BenefitFactorEntity.Factor.Scale,
						BenefitFactor.FactorColumnDescriptor.MinValue, BenefitFactorEntity.Factor.DetermineMaxSupportedValue());
					column.TabStop = true;
				}
				else
				{
					column.Hidden = true;
				}
				column.CellAppearance.TextHAlign = HAlign.Right;
			}
			// Fixes the column order whatever the order in the table.
			e.Layout.Bands[0].Columns[BenefitFactorEntity.FromMonth].Header.VisiblePosition = 0;
			e.Layout.Bands[0].Columns[BenefitFactorEntity.FromDay].Header.VisiblePosition = 1;
			e.Layout.Bands[0].Columns[BenefitFactorEntity.ToMonth].Header.VisiblePosition = 2;
			e.Layout.Bands[0].Columns[BenefitFactorEntity.ToDay].Header.VisiblePosition = 3;
			e.Layout.Bands[0].Columns[BenefitFactorEntity.Factor].Header.VisiblePosition = 4;

			// Hidden, unbound day-of-year column used for all range comparisons.
			UltraGridColumn column1 = e.Layout.Bands[0].Columns.Add(CalcualteFromDayColumn);
			column1.DataType = typeof(Int32);
			column1.Hidden = true;

			_compTimeAllowanceGrid.GridSettings = new CommonGridSettings(Parent.Name);
		}

		/// <summary>
		/// Convert the calculated days of the year to a month and day parts of the date.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments.</param>
		private void _compTimeAllowanceGrid_AfterRowActivate(object sender, System.EventArgs e)
		{
			// Runs on every row activation so the shared day list matches the active row's month.
			UltraGridCell cellMonth = _compTimeAllowanceGrid.ActiveRow.Cells[BenefitFactorEntity.ToMonth];
			UltraGridCell cellToday = _compTimeAllowanceGrid.ActiveRow.Cells[BenefitFactorEntity.ToDay];

			int daysInMonth = System.DateTime.DaysInMonth(_fiscalYearStartDate.Year, (int)cellMonth.Value);
			// A missing day-of-year is filled with the month's day count, not a full day-of-year
			// value.
			if (_compTimeAllowanceGrid.ActiveRow.Cells[CalcualteFromDayColumn].Value == null)
			{
				_compTimeAllowanceGrid.ActiveRow.Cells[CalcualteFromDayColumn].Value = daysInMonth;
			}

			UltraComboEditor editor = (UltraComboEditor)cellToday.Column.EditorComponent;
			if ((int)cellToday.Value > daysInMonth || editor.Items.Count > daysInMonth)
			{
				for (int i = editor.Items.Count; i > daysInMonth; i--)
				{
					editor.Items.RemoveAt(i - 1);
				}
			}
			else if ((int)cellToday.Value < daysInMonth || editor.Items.Count < daysInMonth)
			{
				for (int i = editor.Items.Count + 1; i <= daysInMonth; i++)
				{
					editor.Items.Add(i, Formatter.FormatInteger(i));
				}
			}
		}

		/// <summary>
		/// Delete rows if it's applicable. Convert Month And Day to calculated days.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments.</param>
		private void _compTimeAllowanceGrid_AfterCellUpdate(object sender, CellEventArgs e)
		{
			// Reacts only to edits the user makes in the cell. Programmatic updates to these cells
			// below do not re-enter this logic.
			if (e.Cell.IsInEditMode)
			{
				if (e.Cell.Column.Key == BenefitFactorEntity.ToDay || e.Cell.Column.Key == BenefitFactorEntity.ToMonth)
				{
					UltraGridCell cellToday = e.Cell.Row.Cells[BenefitFactorEntity.ToDay];
					int month = (int)e.Cell.Row.Cells[BenefitFactorEntity.ToMonth].Value;
					int calculatedDays = ConvertMonthDayToInt(_fiscalYearStartDate.Year, month, (int)cellToday.Value);
					// Steps run in this order: remove overtaken rows, refresh the day list, reject
					// an end that is not after the previous row's end, push the start date forward
					// to the next row, then append a trailing row if the year is not yet covered.
					MarkRowsToDeletedIfNextRowsDateSmallerThanCurrentRow(e, calculatedDays);
					if (_deleteSelectedRows)
					{
						// If the user cancels in BeforeRowsDeleted, the flag is still set
						// afterwards, so the handler stops here and leaves the rows alone.
						_compTimeAllowanceGrid.DeleteSelectedRows(false);
						if (_deleteSelectedRows)
						{
							_deleteSelectedRows = false;
							return;
						}
					}
					UpdateDaysDropDownBasedOnSelectedMonth(e, cellToday);

					if (e.Cell.Row.HasPrevSibling())
					{
						UltraGridRow prevRow = e.Cell.Row.GetSibling(SiblingRow.Previous);
						// A row's end must fall strictly after the previous row's end. Otherwise
						// the whole row edit is rolled back.
						if ((int)prevRow.Cells[CalcualteFromDayColumn].Value >= calculatedDays)
						{
							e.Cell.Row.CancelUpdate();
							return;
						}
					}
					if (e.Cell.Row.Cells[BenefitFactorEntity.ToMonth].Value != DBNull.Value &&
						  cellToday.Value != DBNull.Value)
					{
						SetDayToDaysInMonthIfCurrentValueExceeds(e, month);
						calculatedDays = ConvertMonthDayToInt(_fiscalYearStartDate.Year, month,
														(int)e.Cell.Row.Cells[BenefitFactorEntity.ToDay].Value);

						e.Cell.Row.Cells[CalcualteFromDayColumn].Value = calculatedDays;

						// Day 366 is December 31, so a row ending there has no next start date to
						// pass on.
						if (e.Cell.Row.HasNextSibling() && calculatedDays < DaysInYear)
						{
							// set the next row's date if current row's date is changed and next row's exist
							System.DateTime nextRowDate = ConvertToMonthAndDay(calculatedDays);

							UltraGridRow row = e.Cell.Row.GetSibling(SiblingRow.Next);
							row.Cells[BenefitFactorEntity.FromMonth].Value = nextRowDate.Month.ToString(Formatter.CurrentCulture);
							row.Cells[BenefitFactorEntity.FromDay].Value = nextRowDate.Day.ToString(Formatter.CurrentCulture);

							row.Cells[CalcualteFromDayColumn].Value = ConvertMonthDayToInt(_fiscalYearStartDate.Year,
								(int)row.Cells[BenefitFactorEntity.ToMonth].Value, (int)row.Cells[BenefitFactorEntity.ToDay].Value);
							row.Update();
						}
					}

					// if the new row is added to the end of the grid
					// we need to set Month and Day to default because default is
					// needed for setup application to work
					if (!e.Cell.Row.HasNextSibling() && (int)e.Cell.Row.Cells[CalcualteFromDayColumn].Value < DaysInYear)
					{
						DataRow newRow = _dataSource.Tables["Benefit_Factor"].NewRow();

						// A key comes from the data service because the row is added straight to
						// the table, not through the grid.
						newRow[BenefitFactorEntity.BenefitFactorKey] =
							ServiceManager.CurrentDataService.AllocateUniqueIdentifier(BenefitFactorEntity.Instance);

						// Move to next day
						System.DateTime nextRowDate = ConvertToMonthAndDay(calculatedDays);

						newRow[BenefitFactorEntity.FromMonth] = nextRowDate.Month;
						newRow[BenefitFactorEntity.FromDay] = nextRowDate.Day;

						// Set last day
						newRow[BenefitFactorEntity.ToMonth] = 12;
						newRow[BenefitFactorEntity.ToDay] = 31;

						// Set default factor
						newRow[BenefitFactorEntity.Factor] = 1.00m;

						newRow[BenefitFactorEntity.BenefitKey] = this.BenefitKey;

						newRow[BenefitFactorEntity.BenefitEntryTypeKey] = 3;

						_dataSource.Tables["Benefit_Factor"].Rows.Add(newRow);
					}
				}
			}
		}

		/// <summary>
		/// Mark rows for deletion if applicable.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments.</param>
		private void _compTimeAllowanceGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// The grid's built-in prompt is turned off so that one of the prompts below is shown
			// instead.
			e.DisplayPromptMsg = false;

			// A delete is refused in read-only mode, and also when only one row is left, so at
			// least one range always exists.
			if (ReadOnly || _compTimeAllowanceGrid.Rows.Count == 1)
			{
				e.Cancel = true;
				return;
			}

			DialogResult result;

			if (_deleteSelectedRows)
			{
				// user has modified the current date upto far where some are scheduled for deletion
				result = MessageBox.Show(this.FindForm(),
				SetupStrings.CompTimeAllowanceFactorSetupScreen_ConfirmDeletePromptUnexpectedChange,
				BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel);

				// if not okay then cancel and put back rows that were marked for deletion
				if (result != DialogResult.OK)
				{
					e.Cancel = true;
					foreach (UltraGridRow row in _compTimeAllowanceGrid.Rows)
					{
						// Cancelling here rolls back pending edits on every row and clears the
						// selection, undoing the date change that caused the deletion.
						row.CancelUpdate();
					}
					_compTimeAllowanceGrid.Selected.Rows.Clear();
					return;
				}
			}
			else
			{
				// confirm asking user if they want to delete selected row(s)
				result = MessageBox.Show(this.FindForm(),
				SetupStrings.CompTimeAllowanceFactorSetupScreen_ConfirmDeletePrompt,
				BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OKCancel);

				if (result != DialogResult.OK)
				{
					e.Cancel = true;
					return;
				}
			}

			// if there are multiple rows, set the next row's date accordingly
			// if there are multiple rows, set the next next row's date to the next row
			// if the next row is the last row, then set the previous row's date accordingly
			foreach (UltraGridRow row in e.Rows)
			{
				if (row.HasNextSibling())
				{
					UltraGridRow nextRow = row.GetSibling(SiblingRow.Next);
					if (!nextRow.IsDeleted)
					{
						if (row.HasPrevSibling())
						{
							UltraGridRow prevRow = row.GetSibling(SiblingRow.Previous);
							// The row after the deleted one starts the day after the previous
							// row's end, which closes the gap.
							int calculatedDays = (int)prevRow.Cells[CalcualteFromDayColumn].Value;
							System.DateTime date = ConvertToMonthAndDay(calculatedDays);
							UltraGridRow newRow = row.GetSibling(SiblingRow.Next);
							newRow.Cells[BenefitFactorEntity.FromMonth].Value = date.Month;
							newRow.Cells[BenefitFactorEntity.FromDay].Value = date.Day;
							newRow.Update();
						}
					}
				}
				else if (!row.HasNextSibling())
				{
					// The deleted row is the last one, so the previous row is extended to December
					// 31.
					UltraGridRow prevRow = row.GetSibling(SiblingRow.Previous);
					if ((int)prevRow.Cells[BenefitFactorEntity.ToMonth].Value != 12)
					{
						prevRow.Cells[BenefitFactorEntity.ToMonth].Value = 12;
					}
					if ((int)prevRow.Cells[BenefitFactorEntity.ToDay].Value != 31)
					{
						prevRow.Cells[BenefitFactorEntity.ToDay].Value = 31;
					}
					prevRow.Cells[CalcualteFromDayColumn].Value = ConvertMonthDayToInt(_fiscalYearStartDate.Year, 12, 31);
				}
			}
		}

		/// <summary>
		/// After rows are deleted ensure that remaining rows are up to date for setup application to work.
		/// </summary>
		/// <param name="sender">The sender of the event</param>
		/// <param name="e">The event arguments.</param>
		private void _compTimeAllowanceGrid_AfterRowsDeleted(object sender, EventArgs e)
		{
			// Restores the rules after deletion: the first row starts January 1, the last row ends
			// December 31, and each row starts the day after the previous row's end.
			foreach (UltraGridRow row in this._compTimeAllowanceGrid.Rows)
			{
				if (!row.HasNextSibling())
				{
					// The row.Index == 0 test limits the January 1 reset to a row that is also the
					// first row.
					if ((int)row.Cells[BenefitFactorEntity.FromMonth].Value != 1 && row.Index == 0)
					{
						row.Cells[BenefitFactorEntity.FromMonth].Value = 1;
					}
					if ((int)row.Cells[BenefitFactorEntity.FromDay].Value != 1 && row.Index == 0)
					{
						row.Cells[BenefitFactorEntity.FromDay].Value = 1;
					}
					if ((int)row.Cells[BenefitFactorEntity.ToMonth].Value != 12)
					{
						row.Cells[BenefitFactorEntity.ToMonth].Value = 12;
					}
					if ((int)row.Cells[BenefitFactorEntity.ToDay].Value != 31)
					{
						row.Cells[BenefitFactorEntity.ToDay].Value = 31;
					}
					row.Cells[CalcualteFromDayColumn].Value = ConvertMonthDayToInt(_fiscalYearStartDate.Year, 12, 31);
				}
				else if (!row.HasPrevSibling())
				{
					if ((int)row.Cells[BenefitFactorEntity.FromMonth].Value != 1 && row.Index == 0)
					{
						row.Cells[BenefitFactorEntity.FromMonth].Value = 1;
					}
					if ((int)row.Cells[BenefitFactorEntity.FromDay].Value != 1 && row.Index == 0)
					{
						row.Cells[BenefitFactorEntity.FromDay].Value = 1;
					}
				}
				else if (row.HasNextSibling())
				{
					int days = (ConvertMonthDayToInt(_fiscalYearStartDate.Year,
					(int)row.Cells[BenefitFactorEntity.ToMonth].Value, (int)row.Cells[BenefitFactorEntity.ToDay].Value));
					System.DateTime date = ConvertToMonthAndDay(days);
					UltraGridRow newRow = row.GetSibling(SiblingRow.Next);
					newRow.Cells[BenefitFactorEntity.FromMonth].Value = date.Month;
					newRow.Cells[BenefitFactorEntity.FromDay].Value = date.Day;
				}
				row.Update();
			}
			_deleteSelectedRows = false;
		}

		private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (_compTimeAllowanceGrid.Selected.Rows.Count > 0)
			{
				var rows = _compTimeAllowanceGrid.Selected.Rows;
				// Deletes in reverse order so the indices of rows still waiting to be deleted stay
				// valid.
				for (var i = rows.Count - 1; i >= 0; i--)
				{
					var index = rows[i].Index;
					_compTimeAllowanceGrid.Rows[index].Delete(false);
				}
			}
			else if (_compTimeAllowanceGrid.ActiveRow != null)
			{
				_compTimeAllowanceGrid.ActiveRow.Delete(false);
			}
		}

		private void _compTimeAllowanceGrid_Error(object sender, ErrorEventArgs e)
		{
			// Pops up to indicate the error message when an invalid data is entered beside undoing the modified data
			string errorMessage = string.Empty;
			// These are literal column keys and must match the table's column names.
			if (e.DataErrorInfo.Cell.Column.Key == "to_day")
			{
				errorMessage = SetupStrings.CompTimeAllowanceFactorSetupScreen_InvalidDayError;
			}
			else if (e.DataErrorInfo.Cell.Column.Key == "to_month")
			{
				errorMessage = SetupStrings.CompTimeAllowanceFactorSetupScreen_InvalidMonthError;
			}
			else if (e.DataErrorInfo.Cell.Column.Key == "factor")
			{
				errorMessage = SetupStrings.CompTimeAllowanceFactorSetupScreen_EnterValueGreaterThanZeroError;
			}

			MessageBox.Show(this.FindForm(),
				errorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			// The rejected value is reverted and the grid's own error handling is cancelled, so
			// only this message is shown.
			e.DataErrorInfo.Cell.Value = e.DataErrorInfo.Cell.OriginalValue;
			e.Cancel = true;
		}

		/// <summary>
		/// The event that is fired when save on the setup facade are occurring.
		/// </summary>
		[Category("Action")]
		public event CancelEventHandler Saving;

		/// <summary>
		/// The event that is fired when cancellation of the setup facade are occurring
		/// </summary>
		[Category("Action")]
		public event CancelEventHandler Undoing;

		/// <summary>
		/// Perform the translation of all visual properties.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_deleteToolStripMenuItem.Text = SetupStrings.CompTimeAllowanceFactorSetupScreen_DeleteEntryMenuText;

			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;
		}
	}
	#pragma warning restore BMA0001
}
#pragma warning restore BMA0001
