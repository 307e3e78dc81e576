/*
 * Provides the setup screen for VAT periods. A read-only grid lists every period from the shared
 * ListFacade "Digita_Vat_Period" table, and the detail panel edits one period held in a
 * VatPeriodsSetupFacade. OnLoad loads the list and the first period into the facade, and only then
 * creates the bindings. OnLoadItem, OnSave and OnDelete keep the grid row and the facade row in
 * step by key. Edit rules are decided by comparing start dates across all periods: a closed period
 * cannot be edited, the start date is editable only on the earliest period, the end date only on
 * the latest, and only the latest can be deleted. OnAdd chains a new period onto the latest one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class GarrirelVatPeriodsControl : DoubleSetupControl, ISetupScreenControl
    {
        #region Private Properties

        /// <summary>
        /// Row shown in the detail panel, or null when the current item is not a DataRowView.
        /// Callers such as RefreshData and _GetPeriodWhere check Position before reading it.
        /// </summary>
        private DataRowView _CurrentDataRowView
        {
            get { return _itemBindingManager.Current as DataRowView; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds only the period being edited. Its "Digita_Vat_Period" table is what the detail
        /// controls, the error provider and _itemBindingManager bind to.
        /// </summary>
        private readonly VatPeriodsSetupFacade _facade;
        /// <summary>
        /// Both binding managers stay null until OnLoad runs outside design mode.
        /// </summary>
        private BindingManagerBase _listBindingManager;
        private BindingManagerBase _itemBindingManager;
        /// <summary>
        /// Set when the end-date warning is first shown, so the warning appears once per loaded
        /// item; OnLoadItem clears it.
        /// </summary>
        private bool _shownEndDateWarning;
        /// <summary>
        /// True between OnUndoing and OnUndone, so end-date values restored by an undo pass
        /// _SuppressToDateChange without a warning or a reset.
        /// </summary>
        private bool _isUndoing;

        /// <summary>
        /// Comparison for _GetPeriodWhere that keeps the aggregate while its start date is earlier,
        /// so the fold ends on the earliest start. A missing date on either side returns false,
        /// which makes Aggregate take the row; equal dates also take the row.
        /// </summary>
        private readonly Func<DateTime?, DateTime?, bool> _firstPeriod = (min, dateTime) =>
        {
            if (!(min.HasValue & dateTime.HasValue))
            {
                return false;
            }
            else
            {
                return min < dateTime;
            }
        };
 
        /// <summary>
        /// Mirror of _firstPeriod that keeps the later start. With starts in January, April and
        /// February: January against April gives April, then April against February keeps April.
        /// </summary>
        private readonly Func<DateTime?, DateTime?, bool> _lastPeriod = (min, dateTime) =>
        {
            if (!(min.HasValue & dateTime.HasValue))
            {
                return false;
            }
            else
            {
                return min > dateTime;
            }
        };

        #endregion

        #region Constructors

        public GarrirelVatPeriodsControl()
        {
            InitializeComponent();

            // Setting the invariant locale makes comparisons and expressions in the facade's
            // tables independent of the user's culture.
            _facade = new VatPeriodsSetupFacade
            {
                DataSetName = "Digita_Vat_Periods",
                Locale = CultureInfo.InvariantCulture
            };

            // Forwards the facade's dirty state to the base control, so the base's save and undo
            // handling follows edits made through the bindings.
            _facade.IsDirtyChanged += _FacadeIsDirtyChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Counts the grid's rows, so the result follows the list and not the facade.
        /// </summary>
        public bool IsListEmpty
        {
            get { return _listUltraGrid.Rows.Count <= 0; }
        }

        /// <summary>
        /// Explicit interface member that forwards to the control's own Size.
        /// </summary>
        System.Drawing.Size ISetupScreenControl.Size
        {
            get { return Size; }
            set { Size = value; }
        }

        #endregion

        #region Public Methods

        public override void PerformTranslation()
        {
            CultureInfo currentCulture = Formatter.CurrentUICulture;
            string header = DesktopEntityExtensions.GetPluralCaption(currentCulture, "Digita_Vat_Period");

            // The plural entity caption serves as both the dock text and the control text.
            ListDockText = Text = header;
           
            _idHeaderLabel.Text = Strings.CalendarCategoryControl_Identification;
            _dateRangeLabel.Text = DesktopEntityExtensions.GetCaption(currentCulture, "Digita_Vat_Period", DigitaVatPeriodEntity.DateRange);

            _isCashBasisLabel.Text = DesktopEntityExtensions.GetCaption(currentCulture, "Digita_Vat_Period", DigitaVatPeriodEntity.IsCashBasis);
            _isClosedCheckbox.Text = DesktopEntityExtensions.GetCaption(currentCulture, "Digita_Vat_Period", DigitaVatPeriodEntity.IsClosed);
            _standardRateLabel.Text = DesktopEntityExtensions.GetCaption(currentCulture, "Digita_Vat_Period", DigitaVatPeriodEntity.StandardVatRate);

            // A fresh list is built so the combo texts follow the current language. The existing
            // binding is cleared first because WinForms rejects a second binding to the same
            // property, and OnLoad may already have added one.
            _accountingSystemCombo.DataSource = _GetSystemComboDataSource();
            _accountingSystemCombo.DataBindings.Clear();
            _accountingSystemCombo.DataBindings.Add("SelectedValue", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.IsCashBasis.ColumnName);

            // Applies culture-specific captions to the facade table's columns.
            // base.PerformTranslation runs after all local captions are set.
            DesktopEntityExtensions.SetCaptions(currentCulture, _facade.VatPeriodTable, DigitaVatPeriodEntity.Instance);

            base.PerformTranslation();
        }

        public void RefreshData()
        {
            // Nothing is reloaded when the save fails. On success the list is reloaded, and the
            // facade is reloaded with the key of the current detail row.
            if (Save(true))
            {
                ListFacade.Instance.LoadList("Digita_Vat_Period", true);
                if (_itemBindingManager.Position >= 0 && _CurrentDataRowView != null)
                {
                    int currentGarrirelVatPeriodKey = (int)_CurrentDataRowView.Row[DigitaVatPeriodEntity.DigitaVatPeriodKey];
                    _facade.Load(currentGarrirelVatPeriodKey);
                }
            }
        }

        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            // Records the active grid row so that a later SetLinkInfo call can restore it.
            setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
        }

        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            // The base handles the link info first, and then the matching grid row is activated.
            ActivateRow(setupLinkInfo);
        }

        #endregion
        #region Private Fields

        /// <summary>
        /// Item type for _accountingSystemCombo. Id is the value stored in IsCashBasis; Text is
        /// what the user sees.
        /// </summary>
        private class PeriodBasis
            {
            #region Public Properties

            /// <summary>
            /// The getters are read only by data binding, through ValueMember "Id" and
            /// DisplayMember "Text".
            /// </summary>
            public bool Id { [UsedImplicitly] get; set; }

            public string Text { [UsedImplicitly] get; set; }

            #endregion
        }

        #endregion

        #region Private static Methods

        /// <summary>
        /// Builds a new two-item list on each call: true for cash basis, false for accrual.
        /// </summary>
        private static List<PeriodBasis> _GetSystemComboDataSource()
        {
            return new List<PeriodBasis>
            {
                new PeriodBasis
                {
                    Id = true,
                    Text = SetupStrings.DigitaVatPeriodsControl_Basis_Cash
                },
                new PeriodBasis
                {
                    Id = false,
                    Text = SetupStrings.DigitaVatPeriodsControl_Basis_Accrual
                }
            };
        }

        private static DateTime? _GetStartDate(DataRow row)
        {
            // A DBNull start date becomes null, which both period comparisons treat as "take the
            // other row".
            if (row[DigitaVatPeriodEntity.StartDate] is DBNull)
            {
                return null;
            }

            return (DateTime?)row[DigitaVatPeriodEntity.StartDate];
        }

        /// <summary>
        /// Used by DateSortComparer. DateTime.CompareTo compares ticks and ignores Kind.
        /// </summary>
        private static int _Compare(DateTime firstDate, DateTime secondDate)
        {
            return firstDate.CompareTo(secondDate);
        }

        #endregion

        #region Private Methods

        private bool _SuppressToDateChange()
        {
            // True means the end-date change may stand: during an undo, while the combo is
            // read-only, or when the current item has the latest start date.
            if (_isUndoing || _toDateCalendarCombo.ReadOnly || _IsLastPeriod())
            {
                return true;
            }

            if (!_shownEndDateWarning)
            {
                _shownEndDateWarning = true;
                // Only the first blocked change per item shows this message; later ones are
                // reverted silently.
                MessageBox.Show(
                    this,
                    SetupStrings.DigitaVatPeriodsControl_CanOnlyChangeEndDateForLastPeriod,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            // False makes _ToDateCalendarComboValueChanged write the row's stored end date back
            // into the combo.
            return false;
        }

        private bool _IsClosed()
        {
            // Reads IsClosed from the current detail row as a bool.
            return (bool)_CurrentDataRowView[DigitaVatPeriodEntity.IsClosed];
        }

        private bool _IsLastPeriod()
        {
            // Returns false when there is no binding manager or it has no rows. Otherwise "latest"
            // means the latest start date among the list rows plus the row being edited, and a
            // null result counts as last.
            if (_itemBindingManager == null || _itemBindingManager.Count == 0)
            {
                return false;
            }

            var latestEndPeriod = _GetPeriodWhere(_lastPeriod);
            var currentGarrirelVatPeriodKey = _CurrentDataRowView[DigitaVatPeriodEntity.DigitaVatPeriodKey];
            return (latestEndPeriod == null) || currentGarrirelVatPeriodKey.Equals(latestEndPeriod[DigitaVatPeriodEntity.DigitaVatPeriodKey]);
        }

        private bool _IsFirstPeriod()
        {
            // Same test as _IsLastPeriod, but with the earliest start. OnEditStateChanged uses it
            // to lock the from-date.
            if (_itemBindingManager == null || _itemBindingManager.Count == 0)
            {
                return false;
            }

            var earliestStartPeriod = _GetPeriodWhere(_firstPeriod);
            var currentGarrirelVatPeriodKey = _CurrentDataRowView[DigitaVatPeriodEntity.DigitaVatPeriodKey];
            return (earliestStartPeriod == null) || currentGarrirelVatPeriodKey.Equals(earliestStartPeriod[DigitaVatPeriodEntity.DigitaVatPeriodKey]);
        }

        private DataRow _GetLatestEndPeriod()
        {
            // Selects the period with the latest start date; OnAdd reads that row's end date.
            return _GetPeriodWhere(_lastPeriod);
        }

        /// <summary>
        /// Folds all periods to one row by comparison(agg, row) ? agg : row. Returns null when
        /// nothing is current.
        /// </summary>
        private DataRow _GetPeriodWhere(Func<DateTime?, DateTime?, bool> comparison)
        {
            if (_itemBindingManager.Position < 0)
            {
                return null;
            }

            // Union adds the edited row so its unsaved start date takes part in the comparison.
            // DataRow compares by reference and the facade row belongs to another table, so it is
            // appended even when the list holds the same period. Because it comes last, it wins
            // ties, and the key check still matches.
            var existingPeriods = ListFacade.Instance.Tables["Digita_Vat_Period"].Rows.Cast<DataRow>().Union(
                new[]
                {
                    _CurrentDataRowView.Row
                }).ToArray();

            if (!existingPeriods.Any())
            {
                return null;
            }

            // Aggregate without a seed starts from the first row.
            return existingPeriods.Aggregate(
                (agg, row) =>
            {
                var aggDateTimeValue = _GetStartDate(agg);
                var rowDateTimeValue = _GetStartDate(row);

                return comparison(aggDateTimeValue, rowDateTimeValue) ? agg : row;
            });
        }

        private void _ToDateCalendarComboValueChanged(object sender, EventArgs e)
        {
            // Wired to ValueChanged in the designer. When the change is not allowed, the combo is
            // reset from the row.
            if (!_SuppressToDateChange())
            {
                _toDateCalendarCombo.Value = _CurrentDataRowView[DigitaVatPeriodEntity.EndDate];
            }
        }

        /// <summary>
        /// Wired to Click rather than CheckedChanged, so setting Checked through the binding does
        /// not raise it. Only checking the box prompts, and the default answer is No.
        /// </summary>
        private void _IsClosedCheckboxCheckedChanged(object sender, EventArgs e)
        {
            if (_isClosedCheckbox.Checked)
            {
                var res = MessageBox.Show(
                    this,
                    SetupStrings.DigitaVatPeriodsControl__ClosedPeriodsCannotBeReopened,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);

                if (res == DialogResult.No)
                {
                    // Resets both the bound row value and the control, so the two agree on false.
                    _CurrentDataRowView[DigitaVatPeriodEntity.IsClosed] = false;
                    _isClosedCheckbox.Checked = false;
                }
            }
        }

        #endregion

        #region Protected Methods

        protected override bool OnEdit()
        {
            // A closed period shows a message and returns false instead of entering edit mode.
            if (_IsClosed())
            {
                MessageBox.Show(
                    this,
                    SetupStrings.DigitaVatPeriodsControl__ClosedPeriodsCannotBeEdited,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return false;
            }

            return true;
        }

        protected override void OnEditStateChanged(bool enabled)
        {
            bool readOnly = !enabled;
            // The from-date stays read-only unless editing is enabled and the item has the
            // earliest start. For a middle period in edit mode, only the to-date becomes editable,
            // and _SuppressToDateChange still checks each change to it.
            _fromDateCalendarCombo.ReadOnly = !_IsFirstPeriod() || readOnly;
            _toDateCalendarCombo.ReadOnly = readOnly;
            _accountingSystemCombo.Enabled = enabled;
            _isClosedCheckbox.Enabled = enabled;
            _standardRateEditor.Enabled = enabled;

            if (enabled)
            {
                // When adding, focus always moves into the detail panel; when editing, it moves
                // only if focus is outside the panel.
                bool moveFocus = true;
                if (!AddingItem)
                {
                    moveFocus = !IsDescendent(_detailCenterPanel, ActiveControl);
                }

                if (moveFocus)
                {
                    FindNextTabStop(this, _detailCenterPanel).Focus();
                }
            }

            base.OnEditStateChanged(enabled);
        }

        protected override void OnUndoing(CancelEventArgs e)
        {
            // Paired with OnUndone; together they bracket the undo for _SuppressToDateChange.
            _isUndoing = true;
        }

        protected override void OnUndone(EventArgs e)
        {
            _isUndoing = false;
        }

        protected override string OnGetDeletePrompt()
        {
            return SetupStrings.DigitaVatPeriodsControl_DeletePrompt;
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            return SetupStrings.DigitaVatPeriodsControl_DeleteFailurePrompt;
        }

        protected override string OnGetSavePrompt()
        {
            return SetupStrings.DigitaVatPeriodsControl_SavePrompt;
        }

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // Messages are tried in order: the facade row error, then the column error when the
            // error provider shows none, then the base prompt. When the provider has errors and
            // the row error is empty, the empty string is returned.
            string failureMessage = _facade.GetRowError();
            if (failureMessage.Length <= 0 && !_vatPeriodsErrorProvider.HasErrors)
            {
                failureMessage = _facade.GetColumnError();
                if (failureMessage.Length <= 0)
                {
                    failureMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return failureMessage;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Moves the disabled key combo to a negative x, outside the visible area of the bottom
            // panel; OnDelete still sets its value.
            _keyComboBox.Left = -100;

            if (!DesignMode)
            {
                _facade.Initialize();
                ListFacade.Instance.LoadList("Digita_Vat_Period", true);

                var vatPeriodTable = ListFacade.Instance.Tables["Digita_Vat_Period"];
                // Only the first list row is loaded; with an empty list the facade stays empty.
                if (vatPeriodTable.Rows.Count > 0)
                {
                    _facade.Load((int)vatPeriodTable.Rows[0][DigitaVatPeriodEntity.DigitaVatPeriodKey]);
                }

                SetItemTableName("Digita_Vat_Period");
                // Bindings must be created after the facade is initialized and loaded, because the
                // binding managers resolve the "Digita_Vat_Period" member at this point.
                _itemBindingManager = BindingContext[_facade, "Digita_Vat_Period"];
                _listBindingManager = BindingContext[ListFacade.Instance, "Digita_Vat_Period"];

                DataBindingManagers.Add(_itemBindingManager);
                ListBindingManagers.Add(_listBindingManager);

                _listUltraGrid.DataMember = "Digita_Vat_Period";
                _listUltraGrid.DataSource = ListFacade.Instance;

                _vatPeriodsErrorProvider.DataMember = "Digita_Vat_Period";
                _vatPeriodsErrorProvider.DataSource = _facade;

                _fromDateCalendarCombo.DataBindings.Add("Value", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.StartDate.ColumnName, true);
                _toDateCalendarCombo.DataBindings.Add("Value", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.EndDate.ColumnName, true);
                _standardRateEditor.DataBindings.Add("Value", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.StandardVatRate.ColumnName, true);
                _accountingSystemCombo.DataSource = _GetSystemComboDataSource();
                // ValueMember "Id" replaces the designer's "Method", so SelectedValue is the bool
                // from PeriodBasis.
                _accountingSystemCombo.ValueMember = "Id";
                _accountingSystemCombo.DisplayMember = "Text";
                _accountingSystemCombo.DataBindings.Add("SelectedValue", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.IsCashBasis.ColumnName);
                _isClosedCheckbox.DataBindings.Add("Checked", _facade, "Digita_Vat_Period." + DigitaVatPeriodEntity.IsClosed.ColumnName);
            }
        }

        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            // Clearing first leaves only the requested period in the facade, and the warning flag
            // is reset for the new item.
            _facade.Clear();
            _facade.Load(primaryKey);
            _shownEndDateWarning = false;
            return base.OnLoadItem(primaryKey, showMessage);
        }

        protected override bool OnUndo()
        {
            // The facade reverts its data before the base undo runs.
            _facade.Undo();
            return base.OnUndo();
        }

        protected override bool OnValidateCurrentRow()
        {
            DataRowView currentRow = null;
            if (_listBindingManager.Position >= 0)
            {
                currentRow = _listBindingManager.Current as DataRowView;
            }

            DataRowView itemCurrentRow = null;
            if (_itemBindingManager.Position >= 0)
            {
                itemCurrentRow = _itemBindingManager.Current as DataRowView;
            }
            DataColumnDescriptor idColumn = DigitaVatPeriodEntity.DigitaVatPeriodKey;
            // The grid and the detail panel must show the same period key. If either has no
            // current row or the keys differ, the user is told, data is refreshed, and validation
            // fails.
            if (currentRow == null || itemCurrentRow == null || !currentRow[idColumn].Equals(itemCurrentRow[idColumn]))
            {
                MessageBox.Show(FindForm(), SetupStrings.DigitaVatPeriodsControl_PeriodNotAvailable,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                RefreshData();
                return false;
            }

            return true;
        }

        protected override bool OnBeforeDelete()
        {
            // Only the period with the latest start date may be deleted.
            if (!_IsLastPeriod())
            {
                MessageBox.Show(
                    this,
                    SetupStrings.DigitaVatPeriodsControl_CanOnlyDeleteLastPeriod,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return false;
            }

            return base.OnBeforeDelete();
        }

        protected override bool OnDelete()
        {
            var currentGarrirelVatPeriodKey = (int)_CurrentDataRowView[DigitaVatPeriodEntity.DigitaVatPeriodKey];

            UltraGridRow rowToTransferTo = null;
            // The neighbour is chosen before the list row is removed, while grid indices are
            // unchanged. It is the next row, or the previous row when the active row is last. With
            // three rows, deleting index 0 or index 2 both move to index 1; with one row there is
            // no neighbour.
            if (_listUltraGrid.ActiveRow.Index >= _listUltraGrid.Rows.Count - 1)
            {
                if (_listUltraGrid.ActiveRow.Index > 0)
                {
                    rowToTransferTo = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                rowToTransferTo = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }

            // On success the neighbour is loaded into the facade, the deleted key's rows are
            // removed from the list table, and then the neighbour is activated.
            if (_facade.Delete(DigitaVatPeriodEntity.Instance, currentGarrirelVatPeriodKey))
            {
                if (rowToTransferTo != null)
                {
                    _facade.Load((int)rowToTransferTo.Cells[DigitaVatPeriodEntity.DigitaVatPeriodKey].Value);
                }

                // Builds a filter on the key column; every matching list row is removed.
                var selectedRows = ListFacade.Instance.Tables["Digita_Vat_Period"].Select(
                    string.Format(new DataSetExpressionFormatter(),
                                  "{0:@} = {1}",
                                  DigitaVatPeriodEntity.DigitaVatPeriodKey,
                                  currentGarrirelVatPeriodKey));

                foreach (var row in selectedRows)
                {
                    ListFacade.Instance.Tables["Digita_Vat_Period"].Rows.Remove(row);
                }

                if (rowToTransferTo != null)
                {
                    rowToTransferTo.Activate();
                }

                return true;
            }

            // On failure, pending facade changes are discarded and the key combo is set back to
            // the key that failed to delete.
            _facade.RejectChanges();

            _keyComboBox.SelectedValue = currentGarrirelVatPeriodKey;

            return false;
        }

        protected override bool OnSave()
        {
            // The grid row is captured before the facade saves.
            DataRowView listCurrent = (DataRowView)_listBindingManager.Current;

            if (_facade.Save())
            {
                var currentGarrirelVatPeriodKey = _CurrentDataRowView.Row[DigitaVatPeriodEntity.DigitaVatPeriodKey];
                // Looks up the saved period in the facade table by the key of the current detail
                // row.
                var savedRow = _facade.Tables["Digita_Vat_Period"].Rows.Cast<DataRow>().FirstOrDefault(r => r[DigitaVatPeriodEntity.DigitaVatPeriodKey].Equals(currentGarrirelVatPeriodKey));
                if (savedRow != null && listCurrent != null)
                {
                    // Copies the saved key, dates, basis and closed flag into the grid row.
                    // AcceptChanges then leaves that row unmodified in the list table.
                    listCurrent[DigitaVatPeriodEntity.DigitaVatPeriodKey] = savedRow[DigitaVatPeriodEntity.DigitaVatPeriodKey];
                    listCurrent[DigitaVatPeriodEntity.StartDate] = savedRow[DigitaVatPeriodEntity.StartDate];
                    listCurrent[DigitaVatPeriodEntity.EndDate] = savedRow[DigitaVatPeriodEntity.EndDate];
                    listCurrent[DigitaVatPeriodEntity.IsCashBasis] = savedRow[DigitaVatPeriodEntity.IsCashBasis];
                    listCurrent[DigitaVatPeriodEntity.IsClosed] = savedRow[DigitaVatPeriodEntity.IsClosed];
                    _listBindingManager.EndCurrentEdit();
                    listCurrent.Row.AcceptChanges();
                    return true;
                }

                // Without a matching saved row or a current grid row, the whole list is reloaded
                // instead.
                ListFacade.Instance.LoadList("Digita_Vat_Period", true);
                return true;
            }

            return false;
        }

        protected override bool OnAdd()
        {
            // One new key is allocated before any row is added and is written into each new detail
            // row.
            var newPrimaryKey = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(DigitaVatPeriodEntity.Instance);
            // Must run before AddNew: afterwards the current row is the blank new one, and its
            // missing start date would make _lastPeriod pick it.
            var previousEndPeriod = _GetLatestEndPeriod();

            foreach (BindingManagerBase bindingManager in ListBindingManagers)
            {
                bindingManager.AddNew();
            }

            foreach (BindingManagerBase bindingManager in DataBindingManagers)
            {
                bindingManager.AddNew();
                ((DataRowView)bindingManager.Current)[DigitaVatPeriodEntity.DigitaVatPeriodKey] = newPrimaryKey;
            }

            // With no existing period, the new row is left blank and the add succeeds.
            if (previousEndPeriod == null)
            {
                return true;
            }

            var previousEndPeriodDateTime = previousEndPeriod[DigitaVatPeriodEntity.EndDate] as DateTime?;
            // If the latest period has no end date, the add returns false after the new rows were
            // already added, with no dates filled in.
            if (!previousEndPeriodDateTime.HasValue)
            {
                return false;
            }

            // The start date goes into the row before the to-date combo is set. When that combo's
            // ValueChanged runs, the new row already has the latest start, and _IsLastPeriod lets
            // the end date through.
            _CurrentDataRowView[DigitaVatPeriodEntity.StartDate] = previousEndPeriodDateTime.Value.AddDays(1);

            var startDateTime = previousEndPeriodDateTime.Value.AddDays(1);
            _fromDateCalendarCombo.Value = startDateTime;

            // The end date is the last day of the start's month. A previous end on day 14 gives a
            // start on day 15 and an end at that month's end. A previous end on a month's last day
            // gives day 1 of the next month and that month's last day.
            var endDateTime = new DateTime(startDateTime.Year, startDateTime.Month, 1).AddMonths(1).AddDays(-1);
            _toDateCalendarCombo.Value = endDateTime;

            // The cash or accrual basis is copied from the latest period.
            _accountingSystemCombo.SelectedValue = previousEndPeriod[DigitaVatPeriodEntity.IsCashBasis];
            

            return true;
        }

        #endregion

        #region Private Methods

        private void _FacadeIsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_facade.IsDirty);
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// GridSettings is cleared while the columns are set up, then replaced with settings keyed
        /// by the parent's name.
        /// </summary>
        protected override void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _listUltraGrid.GridSettings = null;
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

            foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
            {
                // The id column comes first, sorted ascending, with the generic ID caption.
                if (col.Key == StringTools.GetIdColumnNameFromTableName(ItemTableName))
                {
                    col.SortIndicator = SortIndicator.Ascending;
                    col.Header.VisiblePosition = 0;
                    col.Header.Caption = SetupStrings.DoubleSetupControl_IDColumnHeader;
                }
                else if (col.Key == "start_date")
                {
                    // The start date shows the ascending indicator only when there is no id column
                    // to carry it.
                    if (!e.Layout.Bands[0].Columns.Exists(StringTools.GetIdColumnNameFromTableName(ItemTableName)))
                    {
                        col.SortIndicator = SortIndicator.Ascending;
                    }

                    col.SortComparer = new DateSortComparer();
                    col.Header.VisiblePosition = 1;
                    col.Header.Caption = SetupStrings.DigitaVatPeriodsControl_StartDate;
                }
                else if (col.Key == "end_date")
                {                    
                    col.SortComparer = new DateSortComparer();
                    col.Header.VisiblePosition = 2;
                    col.Header.Caption = SetupStrings.DigitaVatPeriodsControl_EndDate;
                }
                else if (col.Key == "is_closed")
                {
                    col.Header.VisiblePosition = 3;
                    col.Header.Caption = SetupStrings.DigitaVatPeriodsControl_IsClosed;
                }
                else
                {
                    // Every column other than id, start, end and closed is hidden.
                    col.Hidden = true;
                }
            }

            _listUltraGrid.GridSettings = new CommonGridSettings(Parent.Name);
        }

        #endregion

        #region DateSortComparer Class

        /// <summary>
        /// Compares date cells for the list sort. Anything that is not a grid cell compares as
        /// equal. A cell without a date sorts before one with a date.
        /// </summary>
        private class DateSortComparer : System.Collections.IComparer
        {
            #region IComparer Implementation

            public int Compare(object firstObject, object secondObject)
            {
                UltraGridCell firstCell = firstObject as UltraGridCell;
                if (firstCell == null)
                {
                    return 0;
                }

                UltraGridCell secondCell = secondObject as UltraGridCell;
                if (secondCell == null)
                {
                    return 0;
                }

                // The as-casts turn DBNull or any non-date value into null.
                var firstDate = firstCell.Value as DateTime?;
                var secondDate = secondCell.Value as DateTime?;
                if (!firstDate.HasValue || !secondDate.HasValue)
                {
                    return System.Nullable.Compare(firstDate, secondDate);
                }

                // Both cells hold dates, so the outer _Compare helper decides the order.
                return _Compare(firstDate.Value, secondDate.Value);
            }

            #endregion
        }

        #endregion
    }
}
