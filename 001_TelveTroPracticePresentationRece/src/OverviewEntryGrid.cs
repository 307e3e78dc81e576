/*
 * A receipt and adjustment overview grid over the Ledger_Entry band, driven by the shared
 * UserPreferences singleton. The constructor subscribes to its change event and Dispose
 * unsubscribes, so a preference change re-applies the control date column's tab stop and the
 * default control date. OnInitializeLayout sets editors, column order, grouping, translation and
 * sorting. Each new add row gets a control date from the preferences. Changing an entry's type can
 * reset its bank account key to the matching preferred account. Sorting is refused while the
 * current row is incomplete or there is too little data to sort.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;


namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	using LedgerEntryTable = TelveTro.PracticeSchema.LedgerEntryEntity;

	public partial class OverviewEntryGrid : ReceiptAdjustmentEntryGridBase
	{
		#region Variables And Properties
		#endregion
		#region Methods

		#region Protected

        /// <summary>
        /// The singleton's event holds a reference to this grid, so unsubscribing here stops
        /// handlers from running on a disposed grid and lets the grid be collected.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UserPreferences.Instance.UserPreferencesChanged -= new UserPreferencesChangedEventHandler(Instance_UserPreferencesChanged);
            }
            base.Dispose(disposing);
        }


		#endregion		// Protected

		#region Constructors

		public OverviewEntryGrid()
            : base()
		{
            // Paired with the unsubscribe in Dispose; each instance adds exactly one handler.
            UserPreferences.Instance.UserPreferencesChanged += new UserPreferencesChangedEventHandler(Instance_UserPreferencesChanged);
		}

		#endregion		// Constructors

        #region Event Handlers

        /// <summary>
        /// Event handler for UserPreferences changed event.
        /// </summary>
        void Instance_UserPreferencesChanged(object sender, EventArgs e)
        {
            // The check avoids indexing a column the band does not have.
            if (this.Rows.Band.Columns.Contains(LedgerEntryTable.ControlDateColumnDescriptor.ColumnName))
            {
                // When the skip preference is on, tabbing passes over the control date column.
                this.Rows.Band.Columns[LedgerEntryTable.ControlDateColumnDescriptor.ColumnName].TabStop = !UserPreferences.Instance.ReceiptEntrySheetDateSkip;
            }
			
			SetControlDate();
           
        }

		/// <summary>
		/// Picks the control date from the preference. MostRecent takes the latest control date
		/// among the current rows; for two rows a week apart it takes the later one. If the table
		/// is missing or empty, or the top value is not a DateTime, ControlDate is left unchanged.
		/// Today uses today's date, and any other setting sets DateTime.MinValue.
		/// </summary>
		private void SetControlDate()
		{
			switch (UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate)
			{
				case UserPreferenceDefaultSheetDate.MostRecent:
					if (this.DataFacade != null && this.DataFacade.LedgerEntryTable != null)
					{
						// find last sheet date for user
						DataView view = new DataView(this.DataFacade.LedgerEntryTable, null, string.Empty, DataViewRowState.CurrentRows);
						if (view.Count > 0)
						{
							// The descending sort puts the latest control date at index 0.
							view.Sort = string.Format(CultureInfo.InvariantCulture, "{0} {1}", LedgerEntryTable.ControlDateColumnDescriptor.ColumnName, "DESC");
							// A DBNull in the top row fails this test and leaves ControlDate as it
							// was.
							if (view[0][LedgerEntryTable.ControlDateColumnDescriptor.ColumnName] is DateTime)
							{
								ControlDate = (DateTime)view[0][LedgerEntryTable.ControlDateColumnDescriptor.ColumnName];
							}
						}
					}
					break;
				case UserPreferenceDefaultSheetDate.Today:
					ControlDate = DateTime.Today;
					break;
				default:
					ControlDate = DateTime.MinValue;
					break;
			}
		}


        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // Settings are cleared while the layout is built. They are recreated with the
            // ReceiptAdjustmentOverviewGrid key only after columns, order, translation and widths
            // are set.
            this.GridSettings = null;
            
			base.OnInitializeLayout(e);

            // Set appearance and binding
            UltraGridBand band = e.Layout.Bands["Ledger_Entry"];

            foreach (UltraGridColumn column in band.Columns)
            {
                switch (column.Key)
                {
                    case LedgerEntryTable.ControlDate:
                        // Bounds from the schema descriptor limit the dates that can be entered in
                        // this column.
                        DateTimeColumnDescriptor cd = (DateTimeColumnDescriptor)this.DataFacade.LedgerEntry.ColumnDescriptors[LedgerEntryTable.ControlDateColumnDescriptor.ColumnName];
                        (column.EditorComponent as DropDownCalendar).AllowNull = LedgerEntryEntity.ControlDateColumnDescriptor.AllowDBNull;
                        column.TabStop = !UserPreferences.Instance.ReceiptEntrySheetDateSkip;
                        column.Hidden = false;
                        column.MinValue = cd.MinValue;
                        column.MaxValue = cd.MaxValue;
                        break;

					// These listed columns keep their grouping setting; every other column falls
					// to the default branch, which turns group-by off.
					case LedgerEntryTable.LedgerEntryTypeKey:
						break;

					case LedgerEntryTable.BankAccountKey:
						break;

					case LedgerEntryTable.EntryDate:
						break;

					case LedgerEntryTable.ClientClientId:
						break;

					case LedgerEntryTable.Reference:
						break;
					
					default:
                        column.AllowGroupBy = DefaultableBoolean.False;
                        break;

                }
            }

            // Visible positions 0 to 14 fix the left-to-right column order. Each indexer needs its
            // column to exist in the band.
            band.Columns[GridUtilities.InvoiceSearchColumnName].Header.VisiblePosition = 0;
            band.Columns[LedgerEntryTable.ControlDateColumnDescriptor.ColumnName].Header.VisiblePosition = 1;
			band.Columns[LedgerEntryTable.BankAccountKeyColumnDescriptor.ColumnName].Header.VisiblePosition = 2;
			band.Columns[LedgerEntryTable.BankAccountDescription].Header.VisiblePosition = 3;
            band.Columns[LedgerEntryTable.EntryDateColumnDescriptor.ColumnName].Header.VisiblePosition = 4;
			band.Columns[LedgerEntryTable.ClientClientIdColumnDescriptor.ColumnName].Header.VisiblePosition = 5;			
			band.Columns[LedgerEntryTable.GalsaVelscription].Header.VisiblePosition = 6;
			band.Columns[LedgerEntryTable.LedgerEntryTypeKeyColumnDescriptor.ColumnName].Header.VisiblePosition = 7;
			band.Columns[LedgerEntryTable.LedgerEntryTypeDescription].Header.VisiblePosition = 8;
			band.Columns[LedgerEntryTable.ReferenceColumnDescriptor.ColumnName].Header.VisiblePosition = 9;
			band.Columns[LedgerEntryTable.AmountColumnDescriptor.ColumnName].Header.VisiblePosition = 10;
			band.Columns[GridUtilities.AppliedButtonColumnName].Header.VisiblePosition = 11;

            band.Columns[LedgerEntryTable.LiveClosedAmountColumnDescriptor.ColumnName].Header.VisiblePosition = 12;
            band.Columns[LedgerEntryTable.CommentsColumnDescriptor.ColumnName].Header.VisiblePosition = 13;
			band.Columns[LedgerEntryTable.InternalCommentsColumnDescriptor.ColumnName].Header.VisiblePosition = 14;

			// Turn off grouping by for the children grids
            e.Layout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"].Override.AllowGroupBy = DefaultableBoolean.False;
            
			this.PerformTranslation();

            this.HandleUserPreferences();
            this.AdjustColumnWidths(9);
            this.GridSettings = new CommonGridSettings("ReceiptAdjustmentOverviewGrid");

            // Set default sort
            UltraGridColumn sortColumn = band.Columns[GridUtilities.AppliedButtonColumnName];
            // Setting the indicator sorts the band by the applied column. If the band then has
            // sorted columns, editor controls are adjusted first, and the applied column is taken
            // back out of the sorted set.
            sortColumn.SortIndicator = SortIndicator.Descending;
            
			if (band.SortedColumns.Count > 0)
            {
                AdjustEditorControls(band);

                if (band.SortedColumns.Exists(GridUtilities.AppliedButtonColumnName))
                    band.SortedColumns.Remove(GridUtilities.AppliedButtonColumnName);
            }
        }
        
        protected override void OnBeforeSortChange(BeforeSortChangeEventArgs e)
        {
            // An incomplete current row cancels the sort and is reported. The data check below
            // still runs afterwards, and base is always called with the possibly cancelled args.
            if (!this.CheckForCompleteRow())
            {
                e.Cancel = true;
                HandleIncompleteEntry(this, true);
            }
            // Sorting needs data. It is cancelled with no rows, no visible rows, or at most one
            // visible row when the first row is not a group-by row. For example, a single ordinary
            // row blocks the sort, while a single visible group-by row allows it.
            if (e.Band.Layout.Grid.Rows.Count == 0
                || e.Band.Layout.Grid.Rows.VisibleRowCount == 0
                || (e.Band.Layout.Grid.Rows.VisibleRowCount <= 1
                     && !e.Band.Layout.Grid.Rows[0].IsGroupByRow))
            {
                MessageBox.Show(this.FindForm(),
                                ReceiptEntryStrings.OverviewGrid_BeforeSortNoDataErrorMessage,
                                Common.BrandManager.GetProductName(Formatter.CurrentUICulture));
                e.Cancel = true;
            }
            base.OnBeforeSortChange(e);
        }

        protected override void OnInitializeRow(InitializeRowEventArgs e)
        {
            base.OnInitializeRow(e);
            // Only the add row of the top band gets the control date, so each new entry starts
            // with the preferred date.
            if (e.Row.Band.Key == "Ledger_Entry" && !e.Row.IsGroupByRow && e.Row.IsAddRow)
            {
                SetControlDate();
            }
        }

        protected override void OnAfterCellUpdate(CellEventArgs e)
        {
            base.OnAfterCellUpdate(e);
            // ActiveRow must exist because the bank key update writes into it.
            if (e.Cell.Band.Key == "Ledger_Entry" && this.ActiveRow != null)
            {
                string key = e.Cell.Column.Key;
                switch (key)
                {
					case LedgerEntryTable.LedgerEntryTypeKey:
						UpdateBankAccount(e);
						break;
					default:
                        break;
                }
            }
        }

		/// <summary>
		/// compare previous entry ledger type to current entry ledger type. If they are not the same
		/// then updated bank account with default setting
		/// </summary>
        private void UpdateBankAccount(CellEventArgs e)
		{
			// For a saved row, the bank key is reset only when the change crosses between
			// adjustment and non-adjustment types. For a new row with a non-null original type,
			// the key is replaced only if it still equals the computed default, so a key the user
			// picked is kept. Example: the row holds the preferred receipt key and the type
			// changes to an adjustment; the adjustment preference key is then written, unless it
			// is DBNull.
			if ((e.Cell.Value != null) && (e.Cell.Value != DBNull.Value))
			{
				LedgerEntryType originalType;
				LedgerEntryType currType;

				// get this types
				currType = (LedgerEntryType)e.Cell.Value;
				bool currIsAdjustment = currType.IsAdjustment();

				// do we have an original value?
				if (!e.Cell.Row.IsAddRow)
				{
					originalType = (LedgerEntryType)e.Cell.OriginalValue;
					// compare original to current
					if (currIsAdjustment != originalType.IsAdjustment())
					{
						// set default bank account
						SetBankKeyFromUserPreferences(currIsAdjustment);
					}
				}
				else if (e.Cell.OriginalValue != DBNull.Value)
				{
					//handle a new row. Need to override default bank key if they chose a default
					//setting other than none
					DataRowView previousEntry = this.RetrievePreviousEntry();

					//get the key set by the preferences or the key of the previous entry
					object defaultKey = GetDefaultBankKey(previousEntry, e.Cell.OriginalValue);

					//if the current bank key is the same as the default, update to the preferences
					//if there is one setup.
					if (object.Equals(this.ActiveRow.Cells[LedgerEntryTable.BankAccountKeyColumnDescriptor.ColumnName].Value, defaultKey))
					{
						SetBankKeyFromUserPreferences(currIsAdjustment);
					}
				}
			}
		}

		/// <summary>
		/// Only a boxed int passes the is int test. An adjustment original type returns the
		/// adjustment preference key, even when that is DBNull. Otherwise the receipt preference
		/// key is returned, falling back to the previous entry's bank key when no preference is
		/// set.
		/// </summary>
		private static object GetDefaultBankKey(DataRowView previousEntry, object originalType)
		{
			if (originalType is int && LedgerEntryTypeExtensions.IsAdjustment((LedgerEntryType)originalType))
			{
				return UserPreferences.Instance.ReceiptEntryAdjustmentBankAccountKey;
			}

			object defaultKey;
			// if no user preference set, then get ledger key from previous entry
			defaultKey = UserPreferences.Instance.ReceiptEntryBankAccountKey;
			if (defaultKey == DBNull.Value && previousEntry != null)
			{
				defaultKey = previousEntry[LedgerEntryTable.BankAccountKeyColumnDescriptor.ColumnName];
			}
			return defaultKey;
		}

		private void SetBankKeyFromUserPreferences(bool currIsAdjustment)
		{
			object key;
			if (currIsAdjustment)
			{
				// set default bank account
				key = UserPreferences.Instance.ReceiptEntryAdjustmentBankAccountKey;
			}
			else
			{
				// set default bank account
				key = UserPreferences.Instance.ReceiptEntryBankAccountKey;
			}
			// DBNull means no preferred account, so the current bank key is kept.
			if (key != DBNull.Value)
			{
				this.ActiveRow.Cells[LedgerEntryTable.BankAccountKeyColumnDescriptor.ColumnName].Value = key;
			}
		}

		/// <summary>
		/// Override default enter to only call base when entering is not skipped.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			// While the public SkipOnEnter field is true, the base handling of entering the grid
			// is bypassed.
			if (!this.SkipOnEnter)
			{
				base.OnEnter(e);
			}	
		}

        protected override DataRow GetDefaultValues()
        {
            return this.DataFacade.FillDefaultValues();
        }

        protected override string PreviousEntryFilter
        {
            get
            {
                // Builds a NOT IN filter from the integer values of the two enum members. The
                // filter keeps finance charge and adjustment rows out of the previous-entry
                // lookup. The invariant culture keeps the digits free of locale formatting.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} NOT IN ({1}, {2})",
                    LedgerEntryTable.LedgerEntryTypeKeyColumnDescriptor.ColumnName,
                    (int)LedgerEntryType.FinanceCharge,
                    (int)LedgerEntryType.Adjustment
                    );
            }
        }

        #endregion		// Event Handlers

        /// <summary>
        /// Re-applies the current sort to the Ledger_Entry band, adjusting editor controls first
        /// when any column is sorted, as OnInitializeLayout does.
        /// </summary>
        public void RefreshData()
        {
            UltraGridBand band = this.DisplayLayout.Bands["Ledger_Entry"];
            if (band.SortedColumns.Count > 0)
            {
                this.AdjustEditorControls(band);
            }
            band.SortedColumns.RefreshSort(true);
        }

        /// <summary>
        /// Read by OnEnter; callers set it to suppress the base enter behaviour.
        /// </summary>
        public bool SkipOnEnter;

		#endregion		// Methods
    }
}
