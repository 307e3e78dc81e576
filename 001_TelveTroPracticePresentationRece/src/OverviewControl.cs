/*
 * Shows ledger entries in a grid that can be filtered and sorted, with a checkbox that limits the
 * list to unaccepted payments and a panel that appears when the row count reaches a result limit.
 * OnLoad initializes the ReceiptEntryFacade, adds sortable string columns, binds the grid and
 * loads the filter. After that, applying the filter, clicking the checkbox, changing the sort and
 * raising the limit all lead to RefreshData, which reloads rows through the facade and then
 * refreshes the grid. Activating a row or editing its client cell updates the entry information
 * below the grid on a later message-loop pass.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	public class OverviewControl : UserControl, ITranslator, IUserPreferencesHandler
	{
		#region Private Fields

		/// <summary>
		/// Set to true only while SetUnacceptedOnlyCheckBoxWithoutRefresh changes the checkbox; the
		/// checkbox handler skips RefreshData while it is true.
		/// </summary>
		private bool _settingUnacceptedOnlyCheckBox;
		private OverviewEntryGrid _overviewEntryGrid;
		private CommonDropDownList _bankAccountDropDownList;
		private CommonDropDownList _ledgerEntryTypeDropDownList;
		private readonly ReceiptEntryFacade _receiptEntryFacade;
		private TableLayoutPanel _tableLayoutPanel;
		private CheckBox _unacceptedOnlyCheckBox;
		private FilterSingleLine _filterSingleLine;
		private EntryInformationControl _entryInformationControl;
		private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Lays out an 8-row, 2-column table: filter and checkbox in row 0, the hidden result-limit
		/// panel in row 2, hidden drop-downs in rows 3 and 4 that the grid uses as its bank account
		/// and entry type lists, the grid in row 6 taking the spare height, and entry information
		/// in row 7.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._unacceptedOnlyCheckBox = new System.Windows.Forms.CheckBox();
			this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._bankAccountDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._ledgerEntryTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._entryInformationControl = new EntryInformationControl();
			this._overviewEntryGrid = new OverviewEntryGrid();
			((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).BeginInit();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._overviewEntryGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// _filterSingleLine
			// 
			this._filterSingleLine.AutoSize = true;
			this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
			this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
			this._filterSingleLine.MonitorParentResizes = false;
			this._filterSingleLine.Name = "_filterSingleLine";
			this._filterSingleLine.ShowSearch = false;
			this._filterSingleLine.Size = new System.Drawing.Size(657, 26);
			this._filterSingleLine.TabIndex = 0;
			// 
			// _unacceptedOnlyCheckBox
			// 
			this._unacceptedOnlyCheckBox.Checked = true;
			this._unacceptedOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._unacceptedOnlyCheckBox.Cursor = System.Windows.Forms.Cursors.Default;
			this._unacceptedOnlyCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._unacceptedOnlyCheckBox.Location = new System.Drawing.Point(657, 0);
			this._unacceptedOnlyCheckBox.Margin = new System.Windows.Forms.Padding(0);
			this._unacceptedOnlyCheckBox.Name = "_unacceptedOnlyCheckBox";
			this._unacceptedOnlyCheckBox.Size = new System.Drawing.Size(211, 29);
			this._unacceptedOnlyCheckBox.TabIndex = 0;
			this._unacceptedOnlyCheckBox.UseVisualStyleBackColor = true;
			this._unacceptedOnlyCheckBox.Click += new System.EventHandler(this.UnacceptedOnlyCheckBox_CheckedChanged);
			// 
			// _resultLimitIndicatorPanel
			// 
			this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
			this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 2);
			this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 32);
			this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
			this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(868, 23);
			this._resultLimitIndicatorPanel.TabIndex = 1;
			this._resultLimitIndicatorPanel.Visible = false;
			this._resultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler(this._resultLimitIndicatorPanel_ResultLimitIncreased);
			// 
			// _bankAccountDropDownList
			// 
			this._bankAccountDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
			this._bankAccountDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			this._bankAccountDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
			this._bankAccountDropDownList.Location = new System.Drawing.Point(3, 61);
			this._bankAccountDropDownList.Name = "_bankAccountDropDownList";
			this._bankAccountDropDownList.Size = new System.Drawing.Size(100, 22);
			this._bankAccountDropDownList.TabIndex = 3;
			this._bankAccountDropDownList.Visible = false;
			// 
			// _ledgerEntryTypeDropDownList
			// 
			this._ledgerEntryTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
			this._ledgerEntryTypeDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
			appearance2.BackColor = System.Drawing.SystemColors.Control;
			this._ledgerEntryTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance2;
			this._ledgerEntryTypeDropDownList.Location = new System.Drawing.Point(3, 89);
			this._ledgerEntryTypeDropDownList.Name = "_ledgerEntryTypeDropDownList";
			this._ledgerEntryTypeDropDownList.Size = new System.Drawing.Size(100, 22);
			this._ledgerEntryTypeDropDownList.TabIndex = 5;
			this._ledgerEntryTypeDropDownList.Visible = false;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.ColumnCount = 2;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.Controls.Add(this._entryInformationControl, 0, 7);
			this._tableLayoutPanel.Controls.Add(this._ledgerEntryTypeDropDownList, 0, 4);
			this._tableLayoutPanel.Controls.Add(this._overviewEntryGrid, 0, 6);
			this._tableLayoutPanel.Controls.Add(this._bankAccountDropDownList, 0, 3);
			this._tableLayoutPanel.Controls.Add(this._unacceptedOnlyCheckBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
			this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 0);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 8;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.Size = new System.Drawing.Size(868, 472);
			this._tableLayoutPanel.TabIndex = 11;
			// 
			// _entryInformationControl
			// 
			this._entryInformationControl.Client = "";
			this._tableLayoutPanel.SetColumnSpan(this._entryInformationControl, 2);
			this._entryInformationControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._entryInformationControl.Location = new System.Drawing.Point(0, 405);
			this._entryInformationControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this._entryInformationControl.Name = "_entryInformationControl";
			this._entryInformationControl.Size = new System.Drawing.Size(868, 64);
			this._entryInformationControl.TabIndex = 0;
			this._entryInformationControl.TabStop = false;
			// 
			// _overviewEntryGrid
			// 
			this._overviewEntryGrid.BankAccountList = this._bankAccountDropDownList;
			this._tableLayoutPanel.SetColumnSpan(this._overviewEntryGrid, 2);
			this._overviewEntryGrid.ControlDate = new System.DateTime(((long)(0)));
			this._overviewEntryGrid.Cursor = System.Windows.Forms.Cursors.Default;
			this._overviewEntryGrid.DataFacade = null;
			appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance3.BorderColor = System.Drawing.SystemColors.Window;
			this._overviewEntryGrid.DisplayLayout.GroupByBox.Appearance = appearance3;
			appearance4.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this._overviewEntryGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this._overviewEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._overviewEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._overviewEntryGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
			this._overviewEntryGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
			this._overviewEntryGrid.DisplayLayout.Override.GroupByRowPadding = 0;
			this._overviewEntryGrid.DisplayLayout.Override.GroupByRowSpacingAfter = 1;
			this._overviewEntryGrid.DisplayLayout.Override.GroupByRowSpacingBefore = 0;
			this._overviewEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			appearance5.BackColor = System.Drawing.SystemColors.Control;
			this._overviewEntryGrid.DisplayLayout.Override.RowAlternateAppearance = appearance5;
			appearance6.BorderColor = System.Drawing.SystemColors.ControlDark;
			this._overviewEntryGrid.DisplayLayout.Override.RowAppearance = appearance6;
			this._overviewEntryGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this._overviewEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._overviewEntryGrid.LedgerEntryTypeList = this._ledgerEntryTypeDropDownList;
			this._overviewEntryGrid.Location = new System.Drawing.Point(0, 115);
			this._overviewEntryGrid.Margin = new System.Windows.Forms.Padding(0, 1, 0, 3);
			this._overviewEntryGrid.Name = "_overviewEntryGrid";
			this._overviewEntryGrid.RowUpdateCancelAction = Infragistics.Win.UltraWinGrid.RowUpdateCancelAction.RetainDataAndActivation;
			this._overviewEntryGrid.Size = new System.Drawing.Size(868, 284);
			this._overviewEntryGrid.TabIndex = 1;
			this._overviewEntryGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OverviewEntryGrid_AfterCellUpdate);
			this._overviewEntryGrid.AfterRowActivate += new System.EventHandler(this.OverviewEntryGrid_AfterRowActivate);
			this._overviewEntryGrid.BeforeSortChange += new Infragistics.Win.UltraWinGrid.BeforeSortChangeEventHandler(this.OverviewEntryGridBeforeSortChange);
			// 
			// OverviewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "OverviewControl";
			this.Size = new System.Drawing.Size(868, 472);
			((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).EndInit();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._overviewEntryGrid)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// The handler must be removed because FirmSettings.FirmSettingsChanged is static and would
		/// otherwise keep this control reachable after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
			}
			base.Dispose(disposing);
		}

		#endregion

		public OverviewControl()
		{
			InitializeComponent();
			// Replaces the designer's SortSingle with ExternalSortMulti so the grid does not sort
			// rows itself; the sort is instead passed to the facade query in RefreshData.
			_overviewEntryGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

			_tableLayoutPanel.Resize += _tableLayoutPanel_Resize;

			// The facade exists from construction, but Initialize waits for OnLoad so that no data
			// access happens in the designer.
			_receiptEntryFacade = new ReceiptEntryFacade();
			_receiptEntryFacade.DataSetName = "ReceiptEntry";
		}

		#region Public Methods

		public void PerformTranslation()
		{
			_unacceptedOnlyCheckBox.Text =
				StringFormatter.Format(ReceiptEntryStrings.OverviewTab_UnacceptedCSPaymentsOnlyCheckBoxText,
					BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture));

			_filterSingleLine.PerformTranslation();
			
			_overviewEntryGrid.PerformTranslation();

			_resultLimitIndicatorPanel.PerformTranslation();
		}

		public void HandleUserPreferences()
		{
			_overviewEntryGrid.HandleUserPreferences();
		}

		/// <summary>
		/// Returns false when validation of any child control fails, which keeps the user in this
		/// control.
		/// </summary>
		public bool CanLeaveControl()
		{
			return ValidateChildren();
		}

		public void HandleIncompleteEntry()
		{
			_overviewEntryGrid.HandleIncompleteEntry(this, true);
		}

		public void SetFocusToActiveCell()
		{
			_overviewEntryGrid.SetFocusToActiveCell(this);
		}

		public void SetInitialFocus()
		{
			_overviewEntryGrid.SetFocusToEntry(this);
		}

		public void RefreshData()
		{
			// Converts grid column keys into query sort names: for example, a sort on "amount"
			// becomes Fields.Amount.Name plus "_times_normal_sign", and "bank_account_KEY" becomes
			// "bank_account__bank_account_id". Any other key passes through unchanged.
			var sortElements = OverviewGrid.DisplayLayout.Bands["Ledger_Entry"]
			                               .SortedColumns
			                               .GetSortElements(c =>
			                               {
				                               switch (c)
				                               {
					                               case "amount":
						                               return Fields.Amount.Name + "_times_normal_sign";
					                               case "ledger_entry_type_KEY":
						                               return "ledger_entry_type__ledger_entry_type_id";
					                               case "bank_account_KEY":
						                               return "bank_account__bank_account_id";
					                               default:
						                               return c;
				                               }
			                               }, null, new[] {"ledger_entry_KEY"});

			_receiptEntryFacade.LoadLedgerEntriesByFilter(
				_filterSingleLine.CurrentFilter,
				_unacceptedOnlyCheckBox.Checked,
				_resultLimitIndicatorPanel.ResultLimit,
				sortElements
				);

			// Reaching the limit exactly also shows the panel, since more rows may exist: with a
			// limit of 500, a result of 500 rows shows it and 499 rows hides it.
			_resultLimitIndicatorPanel.Visible =
				_receiptEntryFacade.Tables["Ledger_Entry"].Rows.Count >= _resultLimitIndicatorPanel.ResultLimit;

			// Runs last so that the grid reads the table just reloaded by the facade.
			_overviewEntryGrid.RefreshData();
		}

		#endregion

		#region Properties

		public OverviewEntryGrid OverviewGrid
		{
			get { return _overviewEntryGrid; }
		}

		internal int ResultLimit
		{
			get { return _resultLimitIndicatorPanel.ResultLimit; }
		}

		#endregion

		#region Private/Protected Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				_receiptEntryFacade.Initialize();
				if (!ZenlelixEnvironment.InVisualStudio)
				{
					// The checkbox is shown only when the firm enables credit card processing and
					// the license is not a practice trial.
					_unacceptedOnlyCheckBox.Visible = FirmSettings.Instance.EnableCreditCardProcessing &&
					                                  !ServiceManager.CurrentDataService.License.IsPracticeTrial;
				}
				
				// Clears the check set by the designer without triggering a reload, before any
				// data is bound.
				SetUnacceptedOnlyCheckBoxWithoutRefresh(false);

				FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
				_overviewEntryGrid.AfterRowUpdate += OverviewEntryGrid_AfterRowUpdate;
				// These columns are added before DataMember and DataFacade are set so the grid
				// sees them on binding. A second OnLoad on the same facade would throw, because
				// DataColumnCollection.Add rejects duplicate names.
				_receiptEntryFacade.LedgerEntryTable.Columns.Add("client__client_id_sortable", typeof (string));
				_receiptEntryFacade.LedgerEntryTable.Columns.Add("ledger_entry_type__ledger_entry_type_id_sortable", typeof (string));
				_receiptEntryFacade.LedgerEntryTable.Columns.Add("bank_account__bank_account_id_sortable", typeof (string));
				_receiptEntryFacade.LedgerEntryTable.Columns.Add("approved__staff__staff_id_sortable", typeof (string));
				_receiptEntryFacade.LedgerEntryTable.Columns.Add("posted__staff__staff_id_sortable", typeof (string));
				_overviewEntryGrid.DataMember = "Ledger_Entry";
				_overviewEntryGrid.DataFacade = _receiptEntryFacade;
				// Filter settings are stored under the grid's settings key, and applying the
				// filter calls back into RefreshData.
				LoadFilterArgs loadFilterArgs = new LoadFilterArgs {FilterListName = "Ledger_Entry", ApplyFilterEventHandler = FilterSingleLine_ApplyFilter, FilterSettings = new CommonFilterSettings(_overviewEntryGrid.GridSettings.Key)};
				_filterSingleLine.LoadFilter(loadFilterArgs);
			}
		}

		private void UpdateEntryDescriptions()
		{
			UpdateEntryInformation updateEntryInformation = _entryInformationControl.UpdateEntryInformationHandler;
			// BeginInvoke runs the update after the current grid event completes, not during it.
			BeginInvoke(updateEntryInformation, _overviewEntryGrid);
		}

		private void SetUnacceptedOnlyCheckBoxWithoutRefresh(bool unacceptedOnly)
		{
			_settingUnacceptedOnlyCheckBox = true;
			_unacceptedOnlyCheckBox.Checked = unacceptedOnly;
			_settingUnacceptedOnlyCheckBox = false;
		}

		internal void ResetResultLimit()
		{
			_resultLimitIndicatorPanel.ResetResultLimit();
		}

		internal void RestoreResultLimit(int resultLimit)
		{
			_resultLimitIndicatorPanel.RestoreResultLimit(resultLimit);
		}

		#endregion

		#region Events

		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			RefreshData();
		}

		private void UnacceptedOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_settingUnacceptedOnlyCheckBox)
			{
				RefreshData();
			}
		}

		void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
		{
			// Uses the same visibility rule as OnLoad, but without the Visual Studio check.
			_unacceptedOnlyCheckBox.Visible = FirmSettings.Instance.EnableCreditCardProcessing &&
			                                  !ServiceManager.CurrentDataService.License.IsPracticeTrial;
		}

		private void OverviewEntryGrid_AfterRowUpdate(object sender, RowEventArgs e)
		{
			ReceiptEntryGridUtilities.UpdateEntries(this, _overviewEntryGrid, _receiptEntryFacade, null);
		}

		private void OverviewEntryGrid_AfterCellUpdate(object sender, CellEventArgs e)
		{
			if (e.Cell.Column.Key == "client_KEY")
			{
				UpdateEntryDescriptions();
			}
		}

		private void OverviewEntryGrid_AfterRowActivate(object sender, EventArgs e)
		{
			UpdateEntryDescriptions();
		}

		private void _tableLayoutPanel_Resize(object sender, EventArgs e)
		{
			if (!DesignMode)
			{
				// With the designer sizes the threshold is 640 + 211 + 10 = 861, so a table 861
				// pixels wide or narrower moves the checkbox to row 1, and a wider one moves it
				// back to row 0.
				if (_tableLayoutPanel.Width <=
				    _filterSingleLine.MinimumSize.Width + _unacceptedOnlyCheckBox.Width + 10)
				{
					// The row checks ensure the checkbox moves only once when the width crosses
					// the threshold, rather than on every resize.
					if (_tableLayoutPanel.GetRow(_unacceptedOnlyCheckBox) == 0)
					{
						_tableLayoutPanel.Controls.Remove(_unacceptedOnlyCheckBox);
						_tableLayoutPanel.Controls.Add(_unacceptedOnlyCheckBox, 1, 1);
					}
				}
				else
				{
					if (1 == _tableLayoutPanel.GetRow(_unacceptedOnlyCheckBox))
					{
						_tableLayoutPanel.Controls.Remove(_unacceptedOnlyCheckBox);
						_tableLayoutPanel.Controls.Add(_unacceptedOnlyCheckBox, 1, 0);
					}
				}
			}
		}

		private void OverviewEntryGridBeforeSortChange(object sender, BeforeSortChangeEventArgs e)
		{
			if (!e.Cancel && e.Band.Key == "Ledger_Entry")
			{
				// The reload is queued so that it runs after the grid applies the new sort,
				// letting RefreshData read the updated SortedColumns.
				this.BeginInvoke((MethodInvoker) RefreshData);
			}
		}

		void _resultLimitIndicatorPanel_ResultLimitIncreased(object sender, EventArgs e)
		{
			// Reloads using the raised limit that the panel now reports through ResultLimit.
			RefreshData();
		}

		#endregion
	}
}
