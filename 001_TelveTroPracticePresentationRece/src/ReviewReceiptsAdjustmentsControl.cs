/*
 * Shows ledger entries in a three-level grid for review, lets the user select top-level rows, and
 * approves, posts, unapproves or unposts them through a ReviewReceiptEntryFacade. The top band
 * groups entries by control date, the middle band lists the ledger entries, and the bottom band
 * lists their applications, which are loaded only when a row is expanded. Applying the filter,
 * toggling a check box (after a 2000 ms pause), changing the top-band sort and raising the result
 * limit all end in RefreshData, which reloads the facade and rebinds the grid. Three flags
 * coordinate the grid events: _settingGridDataSource blocks saving grid settings during a rebind,
 * _ignoreSortChange lets the control rewrite the sort without re-entering its own sort handlers,
 * and _isPrintPreviewingGrid cancels sorting while a preview is open. OnLoad creates the facade,
 * so the members that use it only work after the control has loaded outside design mode.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;
using LedgerEntryType = TelveTro.PracticeSchema.Enumerations.LedgerEntryType;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	using ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle;
	using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
	using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;

	public partial class ReviewReceiptsAdjustmentsControl : UserControl, ITranslator
	{
		#region Constructor
		/// <summary>
		/// Loads the two 16x16 images used both as column header images and as cell button images
		/// for the custom field and link columns, and hooks the resize handler that moves the check
		/// boxes between rows.
		/// </summary>
		public ReviewReceiptsAdjustmentsControl()
		{
			InitializeComponent();
			_customFieldsActiveImage = Loader.LoadImage("SetupReceiptAdjustmentCustomFields", ResourceLoader.ImageTypes.Size16x16);
			_linksActiveImage = Loader.LoadImage("SetupLinks", ResourceLoader.ImageTypes.Size16x16);
			_tableLayoutPanel.Resize += _tableLayoutPanel_Resize;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Created in OnLoad and never replaced; its ReviewLedgerEntryData is the data set the grid
		/// is bound to.
		/// </summary>
		private ReviewReceiptEntryFacade _facade;
		/// <summary>
		/// True only while the grid's DataSource is being swapped, so ReviewGrid_GridSettingsSaving
		/// cancels saving the layout changes a rebind causes.
		/// </summary>
		private bool _settingGridDataSource;
		/// <summary>
		/// Check box states as of the last RefreshData; TimerTick compares them with the current
		/// states, so toggling a box twice within the timer interval causes no reload.
		/// </summary>
		private bool _unPostedCheckState;
		private bool _unApprovedCheckState;
		private CaptionUltraCheckEditor _unpostedOnlyUltraCheckEditor;
		private readonly Image _linksActiveImage;
		private readonly Image _customFieldsActiveImage;
		private CaptionUltraCheckEditor _unapprovedOnlyUltraCheckEditor;
		private Button _postButton;
		private Button _approveButton;
		private ContextMenu _contextMenu;
		private MenuItem _approveMenuItem;
		private MenuItem _postMenuItem;
		private MenuItem menuItem1;
		private MenuItem _unapproveMenuItem;
		private MenuItem _unpostMenuItem;
		private MenuItem _actionSelectionSeparatorMenuItem;
		private MenuItem _selectAllMenuItem;
		private MenuItem _deselectAllMenuItem;
		private MenuItem _selectionPrintSeparatorMenuItem;
		private CommonAccessGrid _reviewPracticeAccessGrid;
		private FilterSingleLine _filterSingleLine;
		private Timer timer1;
		private EntryInformationControl _entryInformationControl;
		private MenuItem menuItem2;
		private MenuItem _printGridMenuItem;
        private TableLayoutPanel _tableLayoutPanel;
		private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
		private FlowLayoutPanel flowLayoutPanel2;
		/// <summary>
		/// Held true only inside PrintGrid_Click; ReviewPracticeAccessGridBeforeSortChange cancels
		/// every sort while it is set.
		/// </summary>
		private readonly DynamicallyBindable<bool> _isPrintPreviewingGrid = new DynamicallyBindable<bool>(false);
		/// <summary>
		/// Held true while ClearAndAddControlDateToSortAndRefresh rewrites the sort, so both sort
		/// handlers ignore the changes it makes.
		/// </summary>
		private readonly DynamicallyBindable<bool> _ignoreSortChange = new DynamicallyBindable<bool>(false);
		#endregion

		#region Public Methods
		public void PerformTranslation()
		{
			_unpostedOnlyUltraCheckEditor.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_UnpostedOnlyUltraCheckEditorText;
			_unapprovedOnlyUltraCheckEditor.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_UnapprovedOnlyUltraCheckEditorText;
			_postButton.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_PostLedgerEntryText;
			_approveButton.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_ApproveLedgerEntryText;
			_approveMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_ApproveLedgerEntryText;
			_postMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_PostLedgerEntryText;
			_unapproveMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_UnapproveMenuItemText;
			_unpostMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_UnpostMenuItemText;
			_selectAllMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_SelectAllMenuItemText;
			_deselectAllMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_DeselectAllMenuItemText;
			_printGridMenuItem.Text = ReceiptEntryStrings.ReceiptEntryScreen_ReviewTab_PrintGridMenuItemText;
			// The bands and the facade's tables only exist after binding, so the band captions and
			// the DataColumn captions are set only when a data source is present.
			if (_reviewPracticeAccessGrid.DataSource != null)
			{
				_filterSingleLine.PerformTranslation();
				UltraGridBand grid = _reviewPracticeAccessGrid.DisplayLayout.Bands["FK_review_ledger_entry__Ledger_Entry"];
				grid.Columns["bank_account_KEY"].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.BankAccount).Singular;
				grid.Columns["client_KEY"].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
				// These are the captions of the DataColumns of the Ledger_Entry table, separate
				// from the grid header captions set by TranslateGridBands below.
				foreach (DataColumn column in _facade.ReviewLedgerEntryData.Tables["Ledger_Entry"].Columns)
				{
					column.Caption = GridUtilities.GetReviewGridCaptionValue(column.Table.TableName, column.ColumnName);
				}
			}
			this.TranslateGridBands();
			_reviewPracticeAccessGrid.Refresh();
		}

		public void SetInitialFocus()
		{
			_filterSingleLine.Focus();
		}

		/// <summary>
		/// Captures the current sort of both bands, clears the binding, reloads the facade with the
		/// filter, both check box states, the result limit and that sort, then binds again. The
		/// BeginUpdate/SuspendRowSynchronization pair must stay balanced with the Resume/End calls
		/// at the end.
		/// </summary>
		public void RefreshData()
		{
			BandsCollection bands = _reviewPracticeAccessGrid.DisplayLayout.Bands;
			_reviewPracticeAccessGrid.BeginUpdate();
			_reviewPracticeAccessGrid.SuspendRowSynchronization();

			var userOrderUltraGridBand = bands["review_ledger_entry"];
			var userLedgerOrderUltraGridBand = bands["FK_review_ledger_entry__Ledger_Entry"];

			// Sort elements are read before DataSource is cleared, while the band still holds the
			// user's sort.
			var userOrder = userOrderUltraGridBand.SortedColumns.GetSortElements(null, null);
			// Grid column keys are mapped to the names the facade sorts on; for example a sort on
			// "amount" is sent as Fields.Amount.Name plus "_times_normal_sign", and keys not
			// listed pass through unchanged.
			var userLedger = userLedgerOrderUltraGridBand.SortedColumns.GetSortElements(x =>
			{
				switch (x)
				{
					case "amount":
						return Fields.Amount.Name + "_times_normal_sign";
					case "ledger_entry_type_KEY":
						return "ledger_entry_type__ledger_entry_type_id";
					case "bank_account_KEY":
						return "bank_account__bank_account_id";
					default:
						return x;
				}
			}, null, new[] { "ledger_entry_KEY" });

			_settingGridDataSource = true;
			_reviewPracticeAccessGrid.DataSource = null;
			// Recorded here so TimerTick only reloads when a box differs from what this load used.
			_unApprovedCheckState = _unapprovedOnlyUltraCheckEditor.Checked;
			_unPostedCheckState = _unpostedOnlyUltraCheckEditor.Checked;

			// The top-band sort elements come first in the concatenated order, followed by the
			// ledger band's.
			_facade.Load(_filterSingleLine.CurrentFilter,
				_unapprovedOnlyUltraCheckEditor.Checked, _unpostedOnlyUltraCheckEditor.Checked, this._resultLimitIndicatorPanel.ResultLimit, userOrder.Concat(userLedger));
            // The indicator shows when the loaded row count reaches the limit; with a limit of
            // 500, 500 rows show it and 499 hide it.
            this._resultLimitIndicatorPanel.Visible = this._facade.ReviewLedgerEntryData.Tables["Ledger_Entry"].Rows.Count >= this._resultLimitIndicatorPanel.ResultLimit;

			// DataMember is set before DataSource so that the binding targets the
			// review_ledger_entry table.
			_reviewPracticeAccessGrid.DataMember = "review_ledger_entry";
			_reviewPracticeAccessGrid.DataSource = _facade.ReviewLedgerEntryData;
			_settingGridDataSource = false;
			_reviewPracticeAccessGrid.ResumeRowSynchronization();
			_reviewPracticeAccessGrid.EndUpdate();			
		}

        /// <summary>
        /// Only changes the limit on the indicator panel; the next RefreshData uses it.
        /// </summary>
        internal void ResetResultLimit()
		{
			_resultLimitIndicatorPanel.ResetResultLimit();
        }

        internal void RestoreResultLimit(int resultLimit)
		{
			_resultLimitIndicatorPanel.RestoreResultLimit(resultLimit);
        }
		#endregion

		#region Event Handlers
		/// <summary>
		/// The timer is left stopped here; it only runs after ResetTimer is called by a check box
		/// change.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			timer1.Enabled = true;
			timer1.Stop();
			if (!DesignMode)
			{
				// The grid is first bound to the facade's still-empty data set so that the bands
				// exist, and then the filter is loaded with FilterSingleLine_ApplyFilter as its
				// apply handler, which calls RefreshData.
				_facade = new ReviewReceiptEntryFacade();
				_settingGridDataSource = true;
				_reviewPracticeAccessGrid.DataMember = "review_ledger_entry";
				_reviewPracticeAccessGrid.DataSource = _facade.ReviewLedgerEntryData;
				_settingGridDataSource = false;
				LoadFilterArgs args = new LoadFilterArgs();
				args.FilterListName = "Ledger_Entry";
				args.ApplyFilterEventHandler += FilterSingleLine_ApplyFilter;
				args.FilterSettings = new CommonFilterSettings(_reviewPracticeAccessGrid.GridSettings.Key);
				_filterSingleLine.LoadFilter(args);
			}
		}
		#endregion

		#region ReviewPracticeAccessGridBeforeSortChange

		/// <summary>
		/// Checks to see if the control date has already been sorted on for this grid.  If it has, we want to allow
		/// the user to resort the base grid by preventing the behavior a second time.<br/>
		/// <br/>
		/// If it is not sorted on, we want to automatically add it with the sort and then perform that task again.
		/// This is so the grid doesn't get in some weird state where the child grids don't match the control dates
		/// of the parent.
		/// </summary>
		private void ReviewPracticeAccessGridBeforeSortChange(object sender, BeforeSortChangeEventArgs e)
		{
			// Sorting is blocked for as long as the print preview is open.
			if(_isPrintPreviewingGrid.Value)
			{
				e.Cancel = true;
				return;
			}

			// Sort changes made by ClearAndAddControlDateToSortAndRefresh pass through untouched.
			if (_ignoreSortChange.Value)
			{
				return;
			}				

			if (e.Band.Key != "review_ledger_entry")
			{
				return;
			}

			// The sort is cancelled and rebuilt after this event returns, through BeginInvoke; for
			// example, a click on the entry count header ends with a sort on that column followed
			// by control_date ascending.
			if (!e.SortedColumns.Exists("control_date"))
			{
				BeginInvoke(new ControlDateSortAdder(ClearAndAddControlDateToSortAndRefresh), "review_ledger_entry", e.SortedColumns);
				e.Cancel = true;
			}
		}
		#endregion

		/// <summary>
		/// Approve, Post, Unapprove and Unpost differ only in the facade action they pass to
		/// SaveChanges; the buttons and context menu items share these handlers.
		/// </summary>
		private void Approve_Click(object sender, EventArgs e)
		{
			SaveChanges(ReviewLedgerEntryAction.ApproveLedgerEntries);
		}

		private void Post_Click(object sender, EventArgs e)
		{
			SaveChanges(ReviewLedgerEntryAction.PostLedgerEntries);
		}

		private void Unapprove_Click(object sender, EventArgs e)
		{
			SaveChanges(ReviewLedgerEntryAction.UnapproveLedgerEntries);
		}

		private void Unpost_Click(object sender, EventArgs e)
		{
			SaveChanges(ReviewLedgerEntryAction.UnpostLedgerEntries);
		}

		/// <summary>
		/// Only top-level rows are touched, and only those that are visible, not filtered out and
		/// whose selection cell is editable; UpdateActions then recomputes which actions are
		/// enabled for the new selection.
		/// </summary>
		private void SelectAll_Click(object sender, EventArgs e)
		{
			foreach (UltraGridRow row in _reviewPracticeAccessGrid.Rows)
			{
				if(row.Hidden == false && row.IsFilteredOut == false && row.Cells["selected_for_review"].Activation == Activation.AllowEdit)
				{
					row.Cells["selected_for_review"].Value = true;
				}
			}
			UpdateActions();
		}

		private void DeselectAll_Click(object sender, EventArgs e)
		{
			foreach (UltraGridRow row in _reviewPracticeAccessGrid.Rows)
			{
				if(row.Hidden == false && row.IsFilteredOut == false && row.Cells["selected_for_review"].Activation == Activation.AllowEdit)
				{
					row.Cells["selected_for_review"].Value = false;
				}
			}
			UpdateActions();
		}

		private void PrintGrid_Click(object sender, EventArgs e)
		{
			// The flag is held true only for the duration of the using block around the preview.
			using (_isPrintPreviewingGrid.BoundTo(true))
			{
				_reviewPracticeAccessGrid.PrintPreviewSafely();
			}
		}

		/// <summary>
		/// Each change restarts the 2000 ms timer, so the reload waits until two seconds after the
		/// last toggle of either box.
		/// </summary>
		private void UnapprovedOnly_CheckStateChanged(object sender, EventArgs e)
		{
			ResetTimer();
		}

		private void UnpostedOnly_CheckStateChanged(object sender, EventArgs e)
		{
			ResetTimer();
		}

		/// <summary>
		/// Applications of a ledger entry are loaded into the facade's data only when that entry's
		/// row is expanded.
		/// </summary>
		private void ReviewGrid_BeforeRowExpanded(object sender, CancelableRowEventArgs e)
		{
			if (e.Row.Band.Key.Equals("FK_review_ledger_entry__Ledger_Entry"))
			{
				_facade.LoadLedgerEntryApplications(e.Row.Cells["ledger_entry_KEY"].Value);
			}
		}

		private void ReviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// GridSettings is cleared so the layout work below is not saved as user settings, and
			// a new CommonGridSettings is assigned near the end of this method.
			_reviewPracticeAccessGrid.GridSettings = null;
			PrivilegesBase privileges = ServiceManager.CurrentDataService.Authorization.Privileges;
			UltraGridColumn column;
			CommonDropDownList commonDropDown;

			e.Layout.ViewStyle = ViewStyle.MultiBand;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.Override.AllowColSizing = AllowColSizing.Free;
			e.Layout.Override.AllowDelete = DefaultableBoolean.False;
			e.Layout.Override.RowSelectors = DefaultableBoolean.False;
			UltraGridBand reviewLedgerEntryBand = e.Layout.Bands["review_ledger_entry"];
			// With an external sort the grid does not reorder rows itself; the sort change reaches
			// ReviewPracticeAccessGridAfterSortChange, which reloads data sorted by the facade.
			reviewLedgerEntryBand.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;
			UltraGridBand grid = e.Layout.Bands["FK_review_ledger_entry__Ledger_Entry"];
			grid.Layout.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
			UltraGridBand ledgerEntryApplicationBand =
				e.Layout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"];

			reviewLedgerEntryBand.Override.RowFilterMode = RowFilterMode.AllRowsInBand;

			// The CustomField and LinkColumn unbound columns are added only when missing, so a
			// rebind that raises this event again does not add them twice; both are fixed at 20
			// pixels wide.
			if (!grid.Columns.Exists("CustomField"))
			{
				column = grid.Columns.Add("CustomField", "");
				column.CellActivation = Activation.ActivateOnly;
				column.DataType = typeof(string);
				column.Style = ColumnStyle.Button;
				column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
				column.SortIndicator = SortIndicator.Disabled;
				column.CellButtonAppearance.TextHAlign = HAlign.Center;
				column.CellButtonAppearance.ImageHAlign = HAlign.Center;
				column.Header.Appearance.Image = _customFieldsActiveImage;
				column.LockedWidth = true;
				column.MinWidth = 20;
				column.MaxWidth = 20;
				column.Width = 20;
			}

			if (!grid.Columns.Exists("LinkColumn"))
			{
				column = grid.Columns.Add("LinkColumn", "");
				column.CellActivation = Activation.ActivateOnly;
				column.DataType = typeof(string);
				column.Style = ColumnStyle.Button;
				column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
				column.SortIndicator = SortIndicator.Disabled;
				column.CellButtonAppearance.TextHAlign = HAlign.Center;
				column.CellButtonAppearance.ImageHAlign = HAlign.Center;
				column.Header.Appearance.Image = _linksActiveImage;
				column.LockedWidth = true;
				column.MinWidth = 20;
				column.MaxWidth = 20;
				column.Width = 20;
			}

			// In the top band only the columns listed here stay visible; every other column is
			// hidden.
			foreach (UltraGridColumn bandColumn in reviewLedgerEntryBand.Columns)
			{
				switch (bandColumn.Key)
				{
					case "selected_for_review":
						bandColumn.MaxWidth = 26;
						bandColumn.MinWidth = 26;
						bandColumn.Width = 26;
						bandColumn.SortIndicator = SortIndicator.Disabled;
						bandColumn.Header.Enabled = false;
						break;
					case "control_date":
						bandColumn.CellActivation = Activation.NoEdit;
						break;
					case "entry_count_by_control_date":
						bandColumn.CellActivation = Activation.NoEdit;
						bandColumn.CellAppearance.TextHAlign = HAlign.Right;
						break;
					case "debit_amount_by_control_date":
						GridEffects.SetColumnCalculator(bandColumn, ImpliedDecimalType.Billing);
						bandColumn.CellActivation = Activation.NoEdit;
						bandColumn.CellAppearance.TextHAlign = HAlign.Right;
						break;
					case "credit_amount_by_control_date":
						GridEffects.SetColumnCalculator(bandColumn, ImpliedDecimalType.Billing);
						bandColumn.CellActivation = Activation.NoEdit;
						bandColumn.CellAppearance.TextHAlign = HAlign.Right;
						break;
					case "approved_by_control_date":
						bandColumn.CellActivation = Activation.NoEdit;
						// Approved and posted values are shown through
						// ReceiptEntryApprovedPostedConversionFilter.
						bandColumn.Editor.DataFilter = new ReceiptEntryApprovedPostedConversionFilter();
						break;
					case "posted_by_control_date":
						bandColumn.CellActivation = Activation.NoEdit;
						bandColumn.Editor.DataFilter = new ReceiptEntryApprovedPostedConversionFilter();
						break;
					default:
						bandColumn.Hidden = true;
						break;
				}
			}

			// Every ledger band column gets a minimum width of 20, and after the switch each
			// column still visible is made read-only, including those given drop-down editors.
			foreach (UltraGridColumn bandColumn in grid.Columns)
			{
				bandColumn.MinWidth = 20;
				switch (bandColumn.Key)
				{
					case "bank_account_KEY":
						commonDropDown = new CommonDropDownList();
						commonDropDown.Visible = false;
						ReceiptAdjustmentEntryGridBase.AddBankAccountListControl(Controls, commonDropDown);
						bandColumn.EditorComponent = commonDropDown;
						break;
					case "bank_account__description":
						bandColumn.Hidden = UserPreferences.Instance.ReceiptEntryBankDescriptionHide;
						break;
					case "client__client_id":
						bandColumn.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
						bandColumn.Hidden = false;
						break;
					case "client__description":
						bandColumn.Hidden = UserPreferences.Instance.ReceiptEntryGalsaVelscriptionHide;
						break;
					case "ledger_entry_type_KEY":
						commonDropDown = new CommonDropDownList();
						commonDropDown.Visible = false;
						DropDownListManagerBase.Instance.Configure(commonDropDown, "Ledger_Entry_Type");
						commonDropDown.DisplayMember = LedgerEntryTypeEntity.LedgerEntryTypeId;
						Controls.Add(commonDropDown);
						bandColumn.EditorComponent = commonDropDown;
						break;
					case "ledger_entry_type__description":
						bandColumn.Hidden = UserPreferences.Instance.ReceiptEntryTypeDescriptionHide;
						break;
					case "amount":
						// Amounts are edited with the billing calculator, must be at least 0.01
						// and are sorted by LedgerEntryAmountComparer.
						SmartCalculatorDropDown calculator = GridEffects.SetColumnCalculator(bandColumn, ImpliedDecimalType.Billing);
						calculator.DataFilterWithFormatting = new AppliedAmountDataFilter();
						bandColumn.CellAppearance.TextHAlign = HAlign.Right;
						bandColumn.MinValue = (decimal)0.01;
						bandColumn.SortComparer = new LedgerEntryAmountComparer();
						break;
					case "internal_comments":
						bandColumn.Hidden = true;
						break;
					case "approved__staff__staff_id":
						bandColumn.CellActivation = Activation.NoEdit;
						break;
					case "posted__staff__staff_id":
						bandColumn.CellActivation = Activation.NoEdit;
						break;
					case "live_closed_amount":
						GridEffects.SetColumnCalculator(bandColumn, ImpliedDecimalType.Billing);
						bandColumn.CellActivation = Activation.NoEdit;
						bandColumn.CellAppearance.TextHAlign = HAlign.Right;
						bandColumn.Header.Caption = ReceiptEntryStrings.ReceiptEntryGrid_AppliedColumnText;
						break;
					case "CustomField":
						// The column is hidden if the user's preference hides it or the user lacks
						// the view privilege for it.
						bandColumn.Hidden = UserPreferences.Instance.ReceiptEntryCustomFieldsHide || !privileges.HasRole(Privileges.CSP_Data_Receipt_CustFields_View);
						break;
					case "LinkColumn":
						bandColumn.Hidden = UserPreferences.Instance.ReceiptEntryLinksHide || !privileges.HasRole(Privileges.CSP_Data_Receipt_Links_View);
						break;
					// entry_date, reference and comments keep their current visibility instead of
					// falling to the default case.
					case "entry_date":
						break;
					case "reference":
						break;
					case "comments":
						break;
					default:
						bandColumn.Hidden = true;
						break;
				}
				if (!bandColumn.Hidden)
				{
					bandColumn.CellActivation = Activation.NoEdit;
				}
			}

			// Fixes the order of the ledger band columns, from position 0 to 13.
			grid.Columns["bank_account_KEY"].Header.VisiblePosition = 0;
			grid.Columns["bank_account__description"].Header.VisiblePosition = 1;
			grid.Columns["entry_date"].Header.VisiblePosition = 2;
			grid.Columns["client_KEY"].Header.VisiblePosition = 3;
			grid.Columns["client__description"].Header.VisiblePosition = 4;
			grid.Columns["ledger_entry_type_KEY"].Header.VisiblePosition = 5;
			grid.Columns["ledger_entry_type__description"].Header.VisiblePosition = 6;
			grid.Columns["reference"].Header.VisiblePosition = 7;
			grid.Columns["amount"].Header.VisiblePosition = 8;
			grid.Columns["live_closed_amount"].Header.VisiblePosition = 9;
			grid.Columns["comments"].Header.VisiblePosition = 10;
			grid.Columns["internal_comments"].Header.VisiblePosition = 11;
			grid.Columns["CustomField"].Header.VisiblePosition = 12;
			grid.Columns["LinkColumn"].Header.VisiblePosition = 13;

			// In the application band the applied amount is the only bound column kept visible, at
			// position 10; the other bound columns are hidden.
			foreach (UltraGridColumn bandColumn in ledgerEntryApplicationBand.Columns)
			{
				if (bandColumn.Key == LedgerEntryApplicationEntity.AppliedAmount)
				{
					GridEffects.SetColumnCalculator(bandColumn, ImpliedDecimalType.Billing);
					bandColumn.CellAppearance.TextHAlign = HAlign.Right;
					bandColumn.Header.Caption = ReceiptEntryStrings.ReceiptEntryGrid_AppliedColumnText;
					bandColumn.Header.VisiblePosition = 10;
				}
				// The unbound columns added below outlive a rebind and keep their own visibility.
				else if (bandColumn.IsBound)
				{
					bandColumn.Hidden = true;
				}
				if (!bandColumn.Hidden)
				{
					bandColumn.CellActivation = Activation.NoEdit;
				}
			}

			// These unbound columns are added only once; their values are copied from the linked
			// ledger entry in ReviewGrid_InitializeRow, and each visible one is placed at the
			// applied amount's position.
			if (!ledgerEntryApplicationBand.Columns.Exists("reference"))
			{
			column = ledgerEntryApplicationBand.Columns.Add("reference");
			column.CellActivation = Activation.NoEdit;
			column.DataType = typeof(string);
			column.Header.VisiblePosition = ledgerEntryApplicationBand.Columns[LedgerEntryApplicationEntity.AppliedAmount].Header.VisiblePosition;

			// The drop-down shows ledger entry types through LedgerEntryTypeDataFilter and is
			// added to Controls hidden.
			commonDropDown = new CommonDropDownList();
			commonDropDown.DataFilter = new LedgerEntryTypeDataFilter();
			commonDropDown.Visible = false;
			DropDownListManagerBase.Instance.Configure(commonDropDown, "Ledger_Entry_Type");
			Controls.Add(commonDropDown);
			column = ledgerEntryApplicationBand.Columns.Add("ledger_entry_type_KEY");
			column.CellActivation = Activation.NoEdit;
			column.DataType = typeof(int);
			column.EditorComponent = commonDropDown;
			column.Header.VisiblePosition = ledgerEntryApplicationBand.Columns[LedgerEntryApplicationEntity.AppliedAmount].Header.VisiblePosition;

			// entry_number is filled for every shown application row but stays hidden.
			column = ledgerEntryApplicationBand.Columns.Add("entry_number");
			column.DataType = typeof(int);
			column.Hidden = true;

			column = ledgerEntryApplicationBand.Columns.Add("entry_date");
			column.CellActivation = Activation.NoEdit;
			column.DataType = typeof(DateTime);
			column.Header.VisiblePosition = ledgerEntryApplicationBand.Columns[LedgerEntryApplicationEntity.AppliedAmount].Header.VisiblePosition;

			column = ledgerEntryApplicationBand.Columns.Add("amount");
			GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
			column.CellActivation = Activation.NoEdit;
			column.DataType = typeof(decimal);
			column.CellAppearance.TextHAlign = HAlign.Right;
			column.Header.VisiblePosition = ledgerEntryApplicationBand.Columns[LedgerEntryApplicationEntity.AppliedAmount].Header.VisiblePosition;
			}

			// The band for the other side of an application is hidden; its rows are still read
			// through GetParentRow in ReviewGrid_InitializeRow.
			e.Layout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY"].Hidden = true;

			PerformTranslation();
			_entryInformationControl.PerformTranslation();
			// Widths are capped after the columns are configured, so the fixed 20 and 26 pixel
			// columns keep their widths.
			AdjustColumnWidths();

			_reviewPracticeAccessGrid.GridSettings = new CommonGridSettings("ReceiptAdjustmentReviewGrid");
			var selectForReviewColumn = reviewLedgerEntryBand.Columns["selected_for_review"];
			selectForReviewColumn.Header.Enabled = false;
			selectForReviewColumn.SortIndicator = SortIndicator.Disabled;
			// A sort on the selection column, for example one restored with the grid settings, is
			// removed.
			if (reviewLedgerEntryBand.SortedColumns.Exists("selected_for_review"))
			{
				reviewLedgerEntryBand.SortedColumns.Remove("selected_for_review");
			}

			TranslateGridBands();
		}

		/// <summary>
		/// Sets the header caption of every column in every band from GridUtilities, by band key
		/// and column key.
		/// </summary>
		private void TranslateGridBands()
		{
			// Translate the strings, because we custom set all these values anyway.
			foreach (UltraGridBand band in _reviewPracticeAccessGrid.DisplayLayout.Bands)
			{
				foreach (UltraGridColumn bandColumn in band.Columns)
				{
					bandColumn.Header.Caption = GridUtilities.GetReviewGridCaptionValue(band.Key, bandColumn.Key);
				}
			}
		}

		private void ReviewGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			switch (e.Row.Band.Key)
			{
				// The ledger entry on the other side of the application is found through the "to"
				// relation; its type is compared with the type of the expanded parent entry.
				// Applications from adjustments or direct payments to a cash receipt are hidden,
				// and so are applications from a cash receipt to bills.
				case "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY":
					DataRow ledgerEntryApplicationDataRow =
						((DataRowView)e.Row.ListObject).Row.GetParentRow(
							"FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY");
					LedgerEntryType ledgerEntryType = (LedgerEntryType)ledgerEntryApplicationDataRow["ledger_entry_type_KEY"];
					LedgerEntryType parentType = (LedgerEntryType)e.Row.ParentRow.Cells["ledger_entry_type_KEY"].Value;
					if ((parentType == LedgerEntryType.ReceivableAdjustment ||
						 parentType == LedgerEntryType.DirectPayment ||
						 parentType == LedgerEntryType.ExpenseAdjustment ||
						 parentType == LedgerEntryType.InsuranceReceivableAdjustment)
						&& ledgerEntryType == LedgerEntryType.CashReceipt)
					{
						e.Row.Hidden = true;
						break;
					}
					if ((LedgerEntryType)e.Row.ParentRow.Cells["ledger_entry_type_KEY"].Value == LedgerEntryType.CashReceipt
					&& ledgerEntryType == LedgerEntryType.Bills)
					{
						e.Row.Hidden = true;
						break;
					}

					// Each copy is guarded by Exists, because these cells only exist when the
					// matching unbound column was added.
					if (e.Row.Cells.Exists("reference"))
					{
						e.Row.Cells["reference"].Value = ledgerEntryApplicationDataRow["reference"];
					}
					if (e.Row.Cells.Exists("ledger_entry_type_KEY"))
					{
						e.Row.Cells["ledger_entry_type_KEY"].Value = ledgerEntryApplicationDataRow["ledger_entry_type_KEY"];
					}
					if (e.Row.Cells.Exists("entry_number"))
					{
						e.Row.Cells["entry_number"].Value = ledgerEntryApplicationDataRow["entry_number"];
					}
					if (e.Row.Cells.Exists("entry_date"))
					{
						e.Row.Cells["entry_date"].Value = ledgerEntryApplicationDataRow["entry_date"];
					}
					if (e.Row.Cells.Exists("amount"))
					{
						e.Row.Cells["amount"].Value = ledgerEntryApplicationDataRow["amount"];
					}
					if (e.Row.Cells.Exists("live_open_amount"))
					{
						e.Row.Cells["live_open_amount"].Value = ledgerEntryApplicationDataRow["live_open_amount"];
					}
					break;
				// Session payment and session payment refund entries are hidden, and the rest of
				// their setup is skipped.
				case "FK_review_ledger_entry__Ledger_Entry":
					if (e.Row.Cells.Exists("ledger_entry_type_KEY"))
					{
						if ((LedgerEntryType)e.Row.Cells["ledger_entry_type_KEY"].Value == LedgerEntryType.SessionPayment ||
							(LedgerEntryType)e.Row.Cells["ledger_entry_type_KEY"].Value ==
							LedgerEntryType.SessionPaymentRefund)
						{
							e.Row.Hidden = true;
							break;
						}
					}

					// A button shows its image and tooltip only when the entry has custom values
					// or links; otherwise its cell is disabled with no image.
					if (e.Row.Cells.Exists("CustomField"))
					{
						UltraGridCell cell = e.Row.Cells["CustomField"];
						if (Equals(e.Row.Cells["ledger_entry_has_custom_values"].Value, true))
						{
							cell.ButtonAppearance.Image = _customFieldsActiveImage;
							cell.ToolTipText = ReceiptEntryStrings.ReceiptGrid_CustomFieldsCellToolTip;
						}
						else
						{
							cell.ButtonAppearance.Image = null;
							cell.Activation = Activation.Disabled;
						}
					}

					if (e.Row.Cells.Exists("LinkColumn"))
					{
						UltraGridCell cell = e.Row.Cells["LinkColumn"];
						if (Equals(e.Row.Cells["ledger_entry_has_links"].Value, true))
						{
							cell.ButtonAppearance.Image = _linksActiveImage;
							cell.ToolTipText = ReceiptEntryStrings.ReceiptGrid_LinksCellToolTip;
						}
						else
						{
							cell.ButtonAppearance.Image = null;
							cell.Activation = Activation.Disabled;
						}
					}

					break;
			}
		}

		/// <summary>
		/// Prints landscape without clipping, resizes each visible column in all three bands to fit
		/// its visible rows, and lets the two comments columns wrap onto several lines instead of
		/// being resized.
		/// </summary>
		private void ReviewGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
		{
			e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
			e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
			e.PrintLayout.Override.RowSizing = RowSizing.Free;
			UltraGridBand reviewLedgerBand = e.PrintLayout.Bands["review_ledger_entry"];
			foreach (UltraGridColumn column in reviewLedgerBand.Columns)
			{
				if (!column.Hidden)
				{
					column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
				}
			}
			UltraGridBand ledgerBand = e.PrintLayout.Bands["FK_review_ledger_entry__Ledger_Entry"];
			foreach (UltraGridColumn column in ledgerBand.Columns)
			{
				switch (column.Key)
				{
					case "comments":
					case "internal_comments":
						column.CellMultiLine = DefaultableBoolean.True;
						break;
					default:
						if (!column.Hidden)
						{
							column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
						}
						break;
				}
			}
			UltraGridBand reviewBand = e.PrintLayout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"];
			foreach (UltraGridColumn column in reviewBand.Columns)
			{
				if (!column.Hidden)
				{
					column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
				}
			}
		}

		private void ReviewGrid_ClickCellButton(object sender, CellEventArgs e)
		{
			// If ledger_entry_KEY is null or not an int the cast yields null and the click does
			// nothing.
			var ledgerEntryId = e.Cell.Row.Cells["ledger_entry_KEY"].Value as int?;
			switch (e.Cell.Column.Key)
			{
				case "CustomField":
					if (ledgerEntryId.HasValue)
					{
						CustomFieldsForm.Show(FindForm(), SetupGridUtilities.GetCustomFieldsData(ledgerEntryId.Value, "Ledger_Entry"),
							"Ledger_Entry", string.Empty, ledgerEntryId.Value, true, true, false);
					}
					break;
				case "LinkColumn":
					if (ledgerEntryId.HasValue)
					{
						LinksControl.ShowDialog("Ledger_Entry", ledgerEntryId.Value, FindForm());
					}
					break;
				default:
					break;
			}
		}

		private void ReviewGrid_CellChange(object sender, CellEventArgs e)
		{
			// Only changes to the selection column affect which actions are enabled.
			if (e.Cell.Column.Key == "selected_for_review")
			{
				this.UpdateActions();
			}
		}

		private void UpdateEntryDescriptions()
		{
			UpdateEntryInformation update = _entryInformationControl.UpdateEntryInformationHandler;
			// BeginInvoke runs the entry information update after the current grid event finishes.
			BeginInvoke(update, _reviewPracticeAccessGrid);
		}

		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// UpdateData first commits pending cell edits, so the facade sees the current selection.
		/// Errors are then gathered from every selected, visible, unfiltered top-level row whose
		/// DataRow has a RowError, one line per control date, and shown in one message box.
		/// </summary>
		private void SaveChanges(ReviewLedgerEntryAction reviewAction)
		{
			_reviewPracticeAccessGrid.UpdateData();
			string body = string.Empty;
			string errors;
			_facade.UpdateLedgerEntries(reviewAction);
			UpdateActions();

			// Create embedded errors with the information line per row
			foreach (UltraGridRow ultraGridRow in _reviewPracticeAccessGrid.Rows)
			{
				// The selection is tested by comparing the cell text with true.ToString();
				// DataRow.RowError is an empty string when the row has no error.
				if (ultraGridRow.Hidden == false && ultraGridRow.IsFilteredOut == false && ultraGridRow.Cells["selected_for_review"].Text == true.ToString() &&
					((DataRowView)ultraGridRow.ListObject).Row.RowError != string.Empty)
				{
					body += StringFormatter.Format(
						ReceiptEntryStrings.ReviewReceiptsAdjustmentsControl_EmbeddedSaveErrorMessage,
						((DateTime)ultraGridRow.Cells["control_date"].Value).ToString("d", Formatter.CurrentCulture),
						((DataRowView)ultraGridRow.ListObject).Row.RowError);
				}
			}

			// Create outer errors from the body
			bool errorsPresent = false;
			if (body.Length > 0)
			{
				errors = StringFormatter.Format(ReceiptEntryStrings.ReviewReceiptsAdjustmentsControl_SaveChangesOuterErrorMessage, body);
				MessageBox.Show(FindForm(), errors, BrandManager.GetProductName(Formatter.CurrentUICulture));
				errorsPresent = true;
			}

			// Handle outer only errors
			if (_facade.ReviewLedgerEntryData.HasErrors && !errorsPresent)
			{
				errors = StringFormatter.Format(ReceiptEntryStrings.ReviewReceiptsAdjustmentsControl_SaveChangesOuterErrorMessage, _facade.GetFirstError());
				MessageBox.Show(FindForm(), errors, BrandManager.GetProductName(Formatter.CurrentUICulture));
			}
		}

		/// <summary>
		/// Scans the selected, visible, unfiltered top-level rows. "Partial" enables both the
		/// action and its undo, a value other than "Yes" enables the action, and "Yes" enables the
		/// undo; for example one row with "Yes" and one with "No" enable both approve and
		/// unapprove. The result is then cleared for missing privileges.
		/// </summary>
		private void UpdateActions()
		{
			bool approveEnabled = false;
			bool postEnabled = false;
			bool unapproveEnabled = false;
			bool unpostEnabled = false;

			foreach (UltraGridRow row in _reviewPracticeAccessGrid.Rows)
			{
				if (row.Hidden == false && row.IsFilteredOut == false && row.Cells["selected_for_review"].Text == true.ToString())
				{
					if (row.Cells["approved_by_control_date"].Value.Equals("Partial"))
					{
						approveEnabled = true;
						unapproveEnabled = true;
					}
					else if (!row.Cells["approved_by_control_date"].Value.Equals("Yes"))
					{
						approveEnabled = true;
					}
					else
					{
						unapproveEnabled = true;
					}
					if (row.Cells["posted_by_control_date"].Value.Equals("Partial"))
					{
						postEnabled = true;
						unpostEnabled = true;
					}
					else if (!row.Cells["posted_by_control_date"].Value.Equals("Yes"))
					{
						postEnabled = true;
					}
					else
					{
						unpostEnabled = true;
					}
					// Once all four actions are enabled, further rows cannot change the result, so
					// the scan stops.
					if (approveEnabled & unapproveEnabled & postEnabled & unpostEnabled)
					{
						break;
					}
				}
			}

			if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Approve))
			{
				approveEnabled = false;
				unapproveEnabled = false;
			}

			if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Post))
			{
				postEnabled = false;
				unpostEnabled = false;
			}

			// Unapprove and unpost have no buttons and are only offered in the context menu.
			_approveButton.Enabled = approveEnabled;
			_postButton.Enabled = postEnabled;

			_approveMenuItem.Enabled = approveEnabled;
			_postMenuItem.Enabled = postEnabled;
			_unapproveMenuItem.Enabled = unapproveEnabled;
			_unpostMenuItem.Enabled = unpostEnabled;
		}

		/// <summary>
		/// Sets a width of 100 in the top and application bands and 67 in the ledger band for each
		/// column with no maximum width (0) or a maximum above that width; the 20 and 26 pixel
		/// fixed columns are left alone.
		/// </summary>
		private void AdjustColumnWidths()
		{
			foreach (UltraGridColumn column in _reviewPracticeAccessGrid.DisplayLayout.Bands["review_ledger_entry"].Columns)
			{
				if (column.MaxWidth == 0 || column.MaxWidth > 100)
				{
					column.Width = 100;
				}
			}

			foreach (UltraGridColumn column in _reviewPracticeAccessGrid.DisplayLayout.Bands["FK_review_ledger_entry__Ledger_Entry"].Columns)
			{
				if (column.MaxWidth == 0 || column.MaxWidth > 67)
				{
					column.Width = 67;
				}
			}

			foreach (UltraGridColumn column in
				_reviewPracticeAccessGrid.DisplayLayout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"].
					Columns)
			{
				if (column.MaxWidth == 0 || column.MaxWidth > 100)
				{
					column.Width = 100;
				}
			}
		}

		private void TimerTick(object sender, EventArgs e)
		{
			// Stopping first makes each restart of the timer produce a single tick.
			timer1.Stop();
			if (_unApprovedCheckState != _unapprovedOnlyUltraCheckEditor.Checked ||
				_unPostedCheckState != _unpostedOnlyUltraCheckEditor.Checked)
			{
				RefreshData();
				UpdateActions();
			}
		}

		private void ResetTimer()
		{
			// Stop followed by Start restarts the 2000 ms interval from zero.
			timer1.Stop();
			timer1.Start();
		}

		private void ReviewPracticeAccessGrid_AfterRowActivate(object sender, EventArgs e)
		{
			// Ledger entry and application rows update the entry information panel; any other row
			// clears it.
			if (_reviewPracticeAccessGrid.ActiveRow.Band.Key == "FK_review_ledger_entry__Ledger_Entry"
				|| _reviewPracticeAccessGrid.ActiveRow.Band.Key == "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY")
			{
				UpdateEntryDescriptions();
			}
			else
			{
				_entryInformationControl.ARBalance = null;
				_entryInformationControl.Client = "";
			}
		}

		private void ReviewGrid_GridSettingsSaving(object sender, GridSettingsSavingEventArgs e)
		{
			e.Cancel = _settingGridDataSource;
		}

		/// <summary>
		/// When the panel is no wider than the filter's minimum width plus both check box widths
		/// plus 10, the boxes move to row 1, and back to row 0 otherwise. With the designer sizes
		/// that limit is 640 + 109 + 96 + 10 = 855, so 855 pixels moves them down and 856 moves
		/// them up. The row checks avoid moving them again on every resize.
		/// </summary>
		private void _tableLayoutPanel_Resize(object sender, EventArgs e)
		{
			if (!DesignMode)
			{
				if (_tableLayoutPanel.Width <= (this._filterSingleLine.MinimumSize.Width + _unapprovedOnlyUltraCheckEditor.Width +
								 _unpostedOnlyUltraCheckEditor.Width + 10))
				{
					if (this._tableLayoutPanel.GetRow(this._unpostedOnlyUltraCheckEditor) == 0)
					{
						_tableLayoutPanel.Controls.Remove(this._unpostedOnlyUltraCheckEditor);
						_tableLayoutPanel.Controls.Remove(this._unapprovedOnlyUltraCheckEditor);
						_tableLayoutPanel.Controls.Add(this._unapprovedOnlyUltraCheckEditor, 1, 1);
						_tableLayoutPanel.Controls.Add(this._unpostedOnlyUltraCheckEditor, 2, 1);
					}
				}
				else if(1 == this._tableLayoutPanel.GetRow(this._unpostedOnlyUltraCheckEditor))
				{
					_tableLayoutPanel.Controls.Remove(this._unpostedOnlyUltraCheckEditor);
					_tableLayoutPanel.Controls.Remove(this._unapprovedOnlyUltraCheckEditor);
					_tableLayoutPanel.Controls.Add(this._unapprovedOnlyUltraCheckEditor, 1, 0);
					_tableLayoutPanel.Controls.Add(this._unpostedOnlyUltraCheckEditor, 2, 0);
				}
			}
		}

		#region Private Methods
		/// <summary>
		/// Runs through BeginInvoke after ReviewPracticeAccessGridBeforeSortChange cancelled a sort
		/// without control_date. It rebuilds the band's sort from the requested columns, keeping
		/// their directions, appends control_date ascending, and then reloads once;
		/// _ignoreSortChange keeps both sort handlers out of these edits.
		/// </summary>
		private void ClearAndAddControlDateToSortAndRefresh(string key, SortedColumnsCollection userSortedColumns)
		{
			using (_ignoreSortChange.BoundTo(true))
			{
				UltraGridBand userOrderUltraGridBand = _reviewPracticeAccessGrid.DisplayLayout.Bands[key];
				SortedColumnsCollection sortedUserOrderCollection = userOrderUltraGridBand.SortedColumns;
				sortedUserOrderCollection.Clear();

				foreach (UltraGridColumn userOrderColumn in userSortedColumns)
				{
					sortedUserOrderCollection.Add(userOrderColumn.Key, userOrderColumn.SortIndicator == SortIndicator.Descending);
				}
				sortedUserOrderCollection.Add("control_date", false);
			}

			RefreshData();
		}

		#region Handlers

		/// <summary>
		/// Handles notification because grid.BeforeSortChange() enables ignoring sort so we don't
		/// enter this on notification after the calling thread only method finishes.
		/// </summary>
		private void ReviewPracticeAccessGridAfterSortChange(object sender, BandEventArgs e)
		{
			// A user sort on the top band reloads through BeginInvoke, after the event has
			// finished; sort changes on other bands do not reload.
			if (!_ignoreSortChange.Value && e.Band.Key.Equals("review_ledger_entry"))
			{
				BeginInvoke(new MethodInvoker(RefreshData));
			}
		}
		#endregion

		#endregion

		#region Nested Types
		/// <summary>
		/// Signature used to pass ClearAndAddControlDateToSortAndRefresh to BeginInvoke in the sort
		/// handler.
		/// </summary>
		private delegate void ControlDateSortAdder(string key, SortedColumnsCollection columns);
		#endregion


		internal int ResultLimit
		{
			// The same limit that RefreshData passes to the facade.
			get { return _resultLimitIndicatorPanel.ResultLimit; }
		}

		/// <summary>
		/// A higher limit takes effect through an immediate reload.
		/// </summary>
		private void _resultLimitIndicatorPanel_ResultLimitIncreased(object sender, EventArgs e)
		{
			this.RefreshData();
		}       
    }
}
