/*
 * Shows time and expense entries picked by a "from" set of criteria in a checkbox grid, and
 * collects a matching "to" set of criteria for moving the checked entries. The view never loads
 * rows itself: applying the filter raises RefreshData, and whoever handles it must set DataSource
 * and, when results were capped, ResultLimitedActualRowCount. Changes to the "from" lookups
 * re-apply the filter. Changes to the "to" lookups, or to the checkboxes, recompute
 * TransferButtonEnabled and raise TransferButtonEnabledChanged. TransferButtonClicked raises
 * TransferSelected, and a cancelled transfer re-applies the filter so the grid is reloaded.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public partial class WipTransferView : System.Windows.Forms.UserControl, TelveTro.Common.Glossary.ITranslator
	{
		/// <summary>
		/// Built in the constructor only when not running in the Visual Studio designer, so it can
		/// be null; Dispose checks for that.
		/// </summary>
		private EditMultipleSearchTextBoxSync _fromSearchTextBoxSync;
		private EditMultipleSearchTextBoxSync _toSearchTextBoxSync;
		/// <summary>
		/// Backing field for TransferButtonEnabled, written only through its private setter so each
		/// write raises TransferButtonEnabledChanged.
		/// </summary>
		private bool _transferButtonEnabled;
		/// <summary>
		/// Null when the loaded rows were not capped; otherwise the real row count behind a capped
		/// result. It drives the result limit panel and SelectedRowCount.
		/// </summary>
		private int? _resultLimitedActualRowCount;

		/// <summary>
		/// Carries the filter arguments out of the view; the grid stays empty until a subscriber
		/// assigns DataSource.
		/// </summary>
		public event System.EventHandler<ApplyFilterEventArgs> RefreshData;

		/// <summary>
		/// A subscriber that sets Cancel makes TransferButtonClicked re-apply the filter.
		/// </summary>
		public event CancelEventHandler TransferSelected;
		public event EventHandler TransferButtonEnabledChanged;

		/// <summary>
		/// Everything after InitializeComponent is skipped in the designer. Hiding the row of a
		/// "from" label also hides the "to" label, "to" box and copy button on that table row. For
		/// example, without the project management license rows 8 and 9 vanish completely.
		/// </summary>
		public WipTransferView()
		{
			InitializeComponent();
			
			if(!ZenlelixEnvironment.InVisualStudio)
			{
				// The amount control reads these column names when SaveAmountValues later passes
				// it a hashtable.
				_editMultipleAmountControl.AmountIsOverriddenColumnName = "AmountIsOverridden";
				_editMultipleAmountControl.AmountColumnName = "Amount";

				_grid.ApplyStandardEffect();

				// Only the destination lookups are limited to active items; the source lookups
				// still list inactive ones, so existing entries can be found.
				_toClientSearchTextBox.FilterActiveOnly = true;
				_toEngagementSearchTextBox.FilterActiveOnly = true;
				_toStaffSearchTextBox.FilterActiveOnly = true;
				_toActivitySearchTextBox.FilterActiveOnly = true;

				_fromStaffSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO;
				_toStaffSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO;

				// Each sync object links one side's client, engagement, project and task boxes;
				// the "to" one is also used by the project copy button.
				_fromSearchTextBoxSync = new EditMultipleSearchTextBoxSync(_fromClientSearchTextBox, _fromEngagementSearchTextBox, _fromProjectSearchTextBox, _fromTaskSearchTextBox);
				_toSearchTextBoxSync = new EditMultipleSearchTextBoxSync(_toClientSearchTextBox, _toEngagementSearchTextBox, _toProjectSearchTextBox, _toTaskSearchTextBox);

				IDataService ds = ServiceManager.CurrentDataService;

				if(!ds.License.IsProjectManagementEnabled)
				{
					_tableLayoutPanel.HideRow(_tableLayoutPanel.GetRow(_fromProjectLabel));
					_tableLayoutPanel.HideRow(_tableLayoutPanel.GetRow(_fromTaskLabel));
				}

				PrivilegesBase principalPrivileges = ds.Authorization.Privileges;
				if(!principalPrivileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_Edit))
				{
					_tableLayoutPanel.HideRow(_tableLayoutPanel.GetRow(_amountLabel));
				}

				if(!principalPrivileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))
				{
					_tableLayoutPanel.HideRow(_tableLayoutPanel.GetRow(_fromStaffLabel));
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(!ZenlelixEnvironment.InVisualStudio)
			{
				// The saved filter state is stored under "WipTransferView_Filter". When none
				// exists, the filter starts as the current period range, and each application goes
				// to FilterSingleLine_ApplyFilter.
				_filterSingleLine.LoadFilter(new LoadFilterArgs
				                             	{
				                             		FilterListName = "Sheet_Entry",
				                             		ApplyFilterEventHandler = this.FilterSingleLine_ApplyFilter,
				                             		FilterSettings = new CommonFilterSettings("WipTransferView_Filter"),
				                             		DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
				                             		                    	{
				                             		                    		FilterBaseTypeId = (int)FilterBaseTypes.PeriodRange,
				                             		                    		FilterRangeTypeId = (int)FilterRangeTypes.CurrentPeriod
				                             		                    	}
				                             	});
			}
		}
		/// <summary>
		/// Each filter run replaces the rows, so the button state and the selected count are
		/// recomputed after the reload request.
		/// </summary>
		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			OnRefreshData(e);
			SelectionChanged();
		}

		private void OnRefreshData(ApplyFilterEventArgs e)
		{
			// Copying the delegate first avoids a null call if the last subscriber detaches
			// between the check and the invoke.
			EventHandler<ApplyFilterEventArgs> handler = this.RefreshData;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Each key getter returns null unless the lookup holds a boxed int, for example when
		/// nothing is chosen.
		/// </summary>
		public int? FromClientKey
		{
			get { return _fromClientSearchTextBox.Key as int?; }
		}

		public int? FromEngagementKey
		{
			get { return _fromEngagementSearchTextBox.Key as int?; }
		}

		public int? ToClientKey
		{
			get { return _toClientSearchTextBox.Key as int?; }
		}

		public int? ToEngagementKey
		{
			get { return _toEngagementSearchTextBox.Key as int?; }
		}

		public int? FromProjectKey
		{
			get { return _fromProjectSearchTextBox.Key as int?; }
		}

		public int? FromTaskKey
		{
			get { return _fromTaskSearchTextBox.Key as int?; }
		}

		public int? ToProjectKey
		{
			get { return _toProjectSearchTextBox.Key as int?; }
		}

		public int? ToTaskKey
		{
			get { return _toTaskSearchTextBox.Key as int?; }
		}

		public int? FromActivityKey
		{
			get { return _fromActivitySearchTextBox.Key as int?; }
		}

		public int? ToActivityKey
		{
			get { return _toActivitySearchTextBox.Key as int?; }
		}

		public int? FromStaffKey
		{
			get { return _fromStaffSearchTextBox.Key as int?; }
		}

		public int? ToStaffKey
		{
			get { return _toStaffSearchTextBox.Key as int?; }
		}

		public DateTime? FromDate
		{
			get { return _fromDateControl.Value as DateTime?; }
		}

		public DateTime? ToDate
		{
			get { return _toDateControl.Value as DateTime?; }
		}

		public DateTime? FromSheetDate
		{
			get { return _fromSheetDateControl.Value as DateTime?; }
		}

		public DateTime? ToSheetDate
		{
			get { return _toSheetDateControl.Value as DateTime?; }
		}

		/// <summary>
		/// The grid is bound to the binding source once, on the first non-null value. Later
		/// assignments only swap the binding source's data; assigning null leaves the grid bound to
		/// an empty source.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataSource
		{
			get { return _bindingSource.DataSource; }
			set
			{
				_bindingSource.DataSource = value;
				if(value != null)
				{
					if(_grid.DataSource != _bindingSource)
					{
						_grid.DataSource = _bindingSource;
					}
				}
			}
		}

		/// <summary>
		/// A new array is built on every read. It is used both to lay out the first band and to
		/// re-caption it in PerformTranslation. Only "Selected" is editable; every other column
		/// only activates.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<ColumnConfiguration> ColumnConfiguration
		{
			get
			{
				return new[]
				{
					new ColumnConfiguration("Selected",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CheckboxColumnHeader,
						c =>
						{
							c.CellActivation = Activation.AllowEdit;
							c.Width = 35;
							c.SortIndicator = SortIndicator.Disabled;
						}),
					new ColumnConfiguration("Client",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
						c => c.CellActivation = Activation.ActivateOnly),
					new ColumnConfiguration("Engagement",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
						c => c.CellActivation = Activation.ActivateOnly),
					new ColumnConfiguration("SheetDate",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader,
						c => c.CellActivation = Activation.ActivateOnly),
					new ColumnConfiguration("Staff",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
						c => c.CellActivation = Activation.ActivateOnly),

					new ColumnConfiguration("Project",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular,
						c =>
						{
							c.CellActivation = Activation.ActivateOnly;
							// This matches the constructor, which hides the project and task
							// criteria rows under the same license check.
							c.Hidden = !ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
						}),
					new ColumnConfiguration("Task",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular,
						c =>
						{
							c.CellActivation = Activation.ActivateOnly;
							c.Hidden = !ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
						}),
					new ColumnConfiguration("Activity",
						c => c.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular,
						c => c.CellActivation = Activation.ActivateOnly),
					new ColumnConfiguration("EntryType",
						c => c.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Sheet_Entry", "sheet_entry_type_KEY"),
						c => c.CellActivation = Activation.ActivateOnly),
					new ColumnConfiguration("Date",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_DateColumnHeader,
						c =>
						{
							c.CellActivation = Activation.ActivateOnly;
							c.FormatInfo = Formatter.CurrentCulture;
							// "d" is the short date pattern of Formatter.CurrentCulture.
							c.Format = "d";
						}),

					new ColumnConfiguration("Units",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.WipTransferView_UnitsColumnHeader,
						c =>
						{
							c.CellActivation = Activation.ActivateOnly;
							// The scale is taken from the units column descriptor, so displayed
							// precision follows the stored units.
							c.SetColumnCalculator(ImpliedDecimalType.None, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
						}),
					new ColumnConfiguration("Amount",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.WipTransferView_AmountColumnHeader,
						c =>
						{
							c.CellActivation = Activation.ActivateOnly;
							c.SetColumnCalculatorCurrency();
						}),

					new ColumnConfiguration("Comment",
						c => c.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CommentColumnHeader,
						c => c.CellActivation = Activation.ActivateOnly)
				};
			}
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The column configuration is applied with no grid settings attached; the settings
			// keyed "WipTransferView_Grid" are attached only after it.
			_grid.GridSettings = null; // disable grid settings
			e.Layout.Bands.FirstOrDefault().InitializeLayout(ColumnConfiguration);
			_grid.GridSettings = new CommonGridSettings("WipTransferView_Grid"); // enable grid settings
		}

		/// <summary>
		/// "From" lookups change which entries are listed, so they re-run the filter rather than
		/// just re-checking the buttons.
		/// </summary>
		private void fromSearchTextBox_KeyChanged(object sender, System.EventArgs e)
		{
			_filterSingleLine.FireRaiseApplyFilterEvent(true);
		}

		/// <summary>
		/// Also wired to the "from" sheet date control.
		/// </summary>
		private void _fromDateControl_ValueChanged(object sender, System.EventArgs e)
		{
			_filterSingleLine.FireRaiseApplyFilterEvent(true);
		}

		private void toSearchTextBox_KeyChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}

		/// <summary>
		/// Also wired to the "to" sheet date control.
		/// </summary>
		private void _toDateControl_ValueChanged(object sender, System.EventArgs e)
		{
			UpdateButtons();
		}

		/// <summary>
		/// Each of the eight criteria pairs passes if the "from" side is empty or the "to" side is
		/// set, and at least one row must be checked. Example: from client key 12 with an empty to
		/// client gives false; both client boxes empty passes that pair. The result is assigned
		/// even when it is unchanged, so TransferButtonEnabledChanged fires on every call.
		/// </summary>
		private void UpdateButtons()
		{
			bool enableTransfer = (_toClientSearchTextBox.Key is int ||
							   	!(_fromClientSearchTextBox.Key is int)) &&
							  	(_toEngagementSearchTextBox.Key is int ||
							   	!(_fromEngagementSearchTextBox.Key is int)) &&
							  	(_toStaffSearchTextBox.Key is int ||
							   	!(_fromStaffSearchTextBox.Key is int)) &&
							  	(_toProjectSearchTextBox.Key is int ||
							   	!(_fromProjectSearchTextBox.Key is int)) &&
							  	(_toTaskSearchTextBox.Key is int ||
							   	!(_fromTaskSearchTextBox.Key is int)) &&
							  	(_toActivitySearchTextBox.Key is int ||
							   	!(_fromActivitySearchTextBox.Key is int)) &&
							  	(_toDateControl.Value is DateTime ||
							   	!(_fromDateControl.Value is DateTime)) &&
							  	(_toSheetDateControl.Value is DateTime ||
							   	!(_fromSheetDateControl.Value is DateTime)) &&
							  	(SelectedRows.Any());
			TransferButtonEnabled = enableTransfer;
		}

		/// <summary>
		/// Lazily evaluated, so each enumeration rereads the grid. Rows whose list object is not a
		/// WipTransferModel are skipped.
		/// </summary>
		public System.Collections.Generic.IEnumerable<WipTransferModel> SelectedRows
		{
			get
			{
				return _grid.Rows
					.Where(r => r.ListObject is WipTransferModel)
					.Select(r => (WipTransferModel)r.ListObject)
					.Where(m => m.Selected);
			}
		}

		#region ITranslator Members

		/// <summary>
		/// Labels take the firm's glossary terms, all eight copy buttons show "&gt;", and the grid
		/// headers are re-captioned from the same column configuration.
		/// </summary>
		public void PerformTranslation()
		{
			string client = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
			string engagement = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
			string staff = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
			string project = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
			string task = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Singular;
			string activity = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;

			_topLabel.Text = TimeAndExpenseEntryStrings.WipTransferView_TopInstructionText;

			_fromCriteriaHeaderLabel.Text = TimeAndExpenseEntryStrings.WipTransferView_FromCriteriaHeaderLabel;
			_toCriteriaHeaderLabel.Text = TimeAndExpenseEntryStrings.WipTransferView_ToCriteriaHeaderLabel;
			
			_fromClientLabel.Text = client;
			_toClientLabel.Text = client;

			_fromEngagementLabel.Text = engagement;
			_toEngagementLabel.Text = engagement;

			_fromSheetDateLabel.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader;
			_toSheetDateLabel.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader;

			_fromStaffLabel.Text = staff;
			_toStaffLabel.Text = staff;

			_fromProjectLabel.Text = project;
			_toProjectLabel.Text = project;

			_fromTaskLabel.Text = task;
			_toTaskLabel.Text = task;

			_fromActivityLabel.Text = activity;
			_toActivityLabel.Text = activity;

			_fromDateLabel.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_DateColumnHeader;
			_toDateLabel.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_DateColumnHeader;

			_clientCopyOverButton.Text = _engagementCopyOverButton.Text = _sheetDateCopyOverButton.Text = _staffCopyOverButton.Text 
				= _projectCopyOverButton.Text = _taskCopyOverButton.Text = _activityCopyOverButton.Text = _dateCopyOverButton.Text = ">";

			_filterHeaderLabel.Text = TimeAndExpenseEntryStrings.WipTransferView_WIPSelectionHeaderLabel;
			_amountLabel.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_AmountColumnHeader;

			_selectAllButton.Text = TimeAndExpenseEntryStrings.ReviewView_SelectAllMenuItemText;
			_deselectAllButton.Text = TimeAndExpenseEntryStrings.ReviewView_DeselectAllMenuItemText;
			UpdateSelectedNumLabelText();

			_grid.DisplayLayout.Bands.FirstOrDefault().PerformTranslation(ColumnConfiguration);
		}

		#endregion

		/// <summary>
		/// SelectedRowCount is used rather than a plain count, so with capped results the label can
		/// show the real total. Pluralizer chooses the resource variant for that count.
		/// </summary>
		private void UpdateSelectedNumLabelText()
		{
			int selectedNum = SelectedRowCount;
			_selectedNumLabel.Text = StringFormatter.Format(Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, selectedNum, "WipTransferView_SelectedNumLabel", Formatter.CurrentUICulture), Formatter.FormatInteger(selectedNum, Formatter.CurrentCulture, true));
		}

		/// <summary>
		/// Example: with a result limit of 500 and all 500 shown rows checked after a capped load
		/// of 1200, this returns 1200. With 499 checked it returns 499, and with no cap it always
		/// returns the raw count.
		/// </summary>
		public int SelectedRowCount
		{
			get
			{
				int numSelected = SelectedRows.Count();
				if(numSelected == FirmSettings.Instance.ResultLimit &&
					_resultLimitedActualRowCount.HasValue)
				{
					// since this is a "fake" multi-edit, there is no max
					// restriction on how many sheets can be transfered so
					// don't bother to hard cap this at the result limit
					numSelected = _resultLimitedActualRowCount.Value;
				}
				return numSelected;
			}
		}

		private void _grid_CellChange(object sender, CellEventArgs e)
		{
			// Row.Update commits the checkbox to the model before SelectionChanged reads
			// SelectedRows; other columns are not editable.
			if(e.Cell.Column.Key == "Selected")
			{
				// for some reason the grid doesn't update the underlying list
				e.Cell.Row.Update();
				SelectionChanged();
			}
		}

		/// <summary>
		/// Has an event handler signature so it can be wired straight to an outside button. If it
		/// is not cancelled, nothing else happens here.
		/// </summary>
		public void TransferButtonClicked(object sender, CancelEventArgs e)
		{
			OnTransferSelected(e);
			if(e.Cancel)
			{
				_filterSingleLine.FireRaiseApplyFilterEvent(true);
			}
		}

		private void OnTransferSelected(CancelEventArgs e)
		{
			CancelEventHandler handler = TransferSelected;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		private void _selectAllButton_Click(object sender, System.EventArgs e)
		{
			ChangeAllSelection(true);
		}

		private void _deselectAllButton_Click(object sender, System.EventArgs e)
		{
			ChangeAllSelection(false);
		}

		/// <summary>
		/// Only models whose flag differs are written. Because the models are changed directly
		/// rather than through grid cells, the display is refreshed before the counts and buttons
		/// are updated.
		/// </summary>
		private void ChangeAllSelection(bool selected)
		{
			foreach(var model in _grid.Rows.Where(r => r.ListObject is WipTransferModel)
					.Select(r => (WipTransferModel)r.ListObject).Where(m => m.Selected != selected))
			{
				model.Selected = selected;
			}
			_grid.Rows.Refresh(RefreshRow.RefreshDisplay);
			SelectionChanged();
		}

		private void SelectionChanged()
		{
			UpdateButtons();
			UpdateSelectedNumLabelText();
		}

		/// <summary>
		/// The setter does not compare values, so subscribers must tolerate repeated notifications
		/// with the same state.
		/// </summary>
		public bool TransferButtonEnabled
		{
			get { return _transferButtonEnabled; }
			private set
			{
				_transferButtonEnabled = value;
				OnTransferButtonEnabledChanged();
			}
		}

		/// <summary>
		/// Null hides the warning panel. A value shows it with the firm result limit and the actual
		/// count; the panel text is left unchanged when null.
		/// </summary>
		[DefaultValue(null)]
		public int? ResultLimitedActualRowCount
		{
			get { return _resultLimitedActualRowCount; }
			set
			{
				_resultLimitedActualRowCount = value;
				_resultLimitPanel.Visible = _resultLimitedActualRowCount.HasValue;
				if(_resultLimitedActualRowCount.HasValue)
				{
					_resultLimitPanel.LeftText = StringFormatter.Format(TimeAndExpenseEntryStrings.WipTransferView_ResultLimitMessage,
						Formatter.FormatInteger(FirmSettings.Instance.ResultLimit, Formatter.CurrentCulture, true), Formatter.FormatInteger(_resultLimitedActualRowCount.Value, Formatter.CurrentCulture, true));
				}
			}
		}

		private void OnTransferButtonEnabledChanged()
		{
			EventHandler handler = TransferButtonEnabledChanged;
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns true only for Yes. The owner window is the control's form, if it has one.
		/// </summary>
		public bool ShowConfirmationPrompt()
		{
			return MessageBox.Show(this.FindForm(), TimeAndExpenseEntryStrings.MultipleUpdatePresenter_DisplayUpdateConfirmationPrompt,
				BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// Fills the caller's hashtable with the amount control's values, using the column names
		/// set in the constructor.
		/// </summary>
		public void SaveAmountValues(Hashtable fieldUpdateValues)
		{
			_editMultipleAmountControl.SaveValues(fieldUpdateValues);
		}

		private void _clientCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toClientSearchTextBox.Key = _fromClientSearchTextBox.Key;
		}

		private void _engagementCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toEngagementSearchTextBox.Key = _fromEngagementSearchTextBox.Key;
		}

		private void _sheetDateCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toSheetDateControl.Value = _fromSheetDateControl.Value;
		}

		private void _staffCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toStaffSearchTextBox.Key = _fromStaffSearchTextBox.Key;
		}

		private void _projectCopyOverButton_Click(object sender, System.EventArgs e)
		{
			// Unlike the other copy buttons, which move one value, this first moves the
			// destination client and engagement to match the source project, and then sets the
			// project.
			_toSearchTextBoxSync.UpdateClientAndEngagementBoxes(_fromProjectSearchTextBox.Key as int?);
			_toProjectSearchTextBox.Key = _fromProjectSearchTextBox.Key;
		}

		private void _taskCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toTaskSearchTextBox.Key = _fromTaskSearchTextBox.Key;
		}

		private void _activityCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toActivitySearchTextBox.Key = _fromActivitySearchTextBox.Key;
		}

		private void _dateCopyOverButton_Click(object sender, System.EventArgs e)
		{
			_toDateControl.Value = _fromDateControl.Value;
		}


		/// <summary>
		/// The two sync objects are disposed along with the designer components; the null checks
		/// cover the designer case, where they are never created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(_fromSearchTextBoxSync != null)
				{
					_fromSearchTextBoxSync.Dispose();
				}
				if(_toSearchTextBoxSync != null)
				{
					_toSearchTextBoxSync.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
