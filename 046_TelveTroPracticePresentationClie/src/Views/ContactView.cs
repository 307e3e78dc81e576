/*
 * Shows a filterable contact grid above an interaction view in a split container, and relays the
 * user's choices to a host through events. On load the filter fires an apply, which stores the
 * filter and raises RefreshRequested; the host then binds data through SetContactBinding, which
 * restores the saved selection from LinkInfo. Selection changes rewrite LinkInfo and, after a 500
 * ms timer debounce, raise CurrentContactChanged so the host can reload interactions. Add, single
 * edit and confirmed delete actions raise RefreshRequested afterwards. Deletion itself is
 * delegated to ContactDeleting handlers.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using CustomTerm = TelveTro.Common.Glossary.CustomTerm;
using Form = System.Windows.Forms.Form;
using GridSettings = TelveTro.Common.Settings.Client.CommonGridSettings;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace TelveTro.Practice.Presentation.ClientManagement.Views
{
    /// <summary>
    /// The control holds no contact data of its own. It keeps selection, active row and result
    /// limit in a ContactViewLinkInfo, which the host can read or replace, and works out which
    /// contact is current from the grid selection.
    /// </summary>
    internal class ContactView : UserControl, ITranslator
    {
        #region Constructors

        /// <summary>
        /// Builds the designer controls first, because every later line configures or wires them.
        /// It then docks the interaction view into the lower split panel and attaches the grid
        /// handlers that the designer code does not wire.
        /// </summary>
        public ContactView()
        {
            InitializeComponent();
            _linkInfo = new ContactViewLinkInfo();

            _interactionView.AddOnTheFlyData = (IAddOnTheFlyData)Parent;
            _interactionView.Dock = DockStyle.Fill;
            _interactionView.ShowFilter = false;
            // Name is already "ContactView" after InitializeComponent, so the key becomes
            // "ContactView.ContactInteractions".
            _interactionView.GridSettingsKey = Name + ".ContactInteractions";
            _interactionView.TabIndex = 2;
            _interactionView.TabStop = false;
            _interactionView.Margin = new Padding(0);
            _interactionView.Padding = new Padding(0);
            _splitContainer.Panel2.Margin = new Padding(0);
            _splitContainer.Panel2.Controls.Add(_interactionView);
            _contactMenu.ShowImageMargin = false;

            _contactGrid.InitializeLayout += contactViewContactGrid_InitializeLayout;
            _contactGrid.InitializeRow += _contactGrid_InitializeRow;
            _contactGrid.InitializePrintPreview += contactViewContactGrid_InitializePrintPreview;
            _contactGrid.DoubleClickRow += contactGrid_DoubleClickRow;
            _contactGrid.Enter += contactGrid_Enter;
            _interactionView.Grid.Enter += interactionGrid_Enter;
            _contactGrid.AfterSortChange += _contactGrid_AfterSortChange;
            _contactGrid.BeforeRowsDeleted += contactViewContactGrid_BeforeRowsDeleted;
            _contactGrid.KeyDown += _contactGrid_KeyDown;

            PostConstructorInitialization();
        }

        private void PostConstructorInitialization()
        {
            // Closing the column chooser raises RefreshRequested with the current filter. The
            // visible column set, exposed through VisibleColumnNames, can then be picked up by the
            // next load.
            _contactGrid.ApplyColumnChooserOnCloseEffect(
                () =>
                {
                    OnRefreshRequested(_currentContactFilter);
                });
        }

        #endregion

        #region Properties

        /// <summary>
        /// The displayed type-text column is unbound, so a sort on it is reported as a sort on
        /// contact_type_KEY. That lets the host sort by the underlying key instead.
        /// </summary>
        public IEnumerable<SortElement> SortedElements => _contactGrid.DisplayLayout.Bands["Contact"].SortedColumns
            .GetSortElements(x => x == ContactTypeAsTextColumnKey ? "contact_type_KEY" : x, null, new[] { "contact_KEY" });

        public int ResultLimit => _contactResultLimitPanel.ResultLimit;

        public void SetClientInteractionBinding(DataSet dataSource, string dataMember, CustomFieldValueQueryReference customFieldInfo)
        {
            InteractionView.SetInteractionBinding(dataSource, dataMember, customFieldInfo);
        }

        #endregion

        #region Event Handling

        private void _contactGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            OnRefreshRequested(_currentContactFilter);
        }

        /// <summary>
        /// Stores the raised limit in the link info so that a later LinkInfo assignment restores it
        /// through RestoreResultLimit. It then asks for a reload that can return more rows.
        /// </summary>
        private void _contactResultLimitPanel_ResultLimitIncreased(object sender, EventArgs e)
        {
            _linkInfo.ContactGridLinkInfo.ResultLimit = ResultLimit;
            OnRefreshRequested(_currentContactFilter);
        }

        private void _contactGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every row, but only while row selection is enabled on the first band.
            // This keeps the shortcut from selecting rows when the selection type is None.
            if (e.Control && e.KeyCode == Keys.A && _contactGrid.DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None)
            {
                _contactGrid.Selected.Rows.Clear();
                _contactGrid.Selected.Rows.AddRange(_contactGrid.Rows.All);
            }
        }

        /// <summary>
        /// Enter on each grid records which grid had focus last. GetData uses that to decide
        /// whether an interaction or a contact supplies the data.
        /// </summary>
        private void contactGrid_Enter(object sender, EventArgs e)
        {
            _inInteractionGrid = false;
        }

        private void interactionGrid_Enter(object sender, EventArgs e)
        {
            _inInteractionGrid = true;
        }

        private void contactGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            UltraGridRow row = e.Row;

            if (row != null && row.IsDataRow)
            {
                EditContact(e.Row.Cells["contact_KEY"].Value);
            }
        }

        private void contactViewContactGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // The grid's own deletion, for example from the Delete key since AllowDelete is True,
            // is cancelled. The rows go through the same confirmation and ContactDeleting path as
            // the menu command.
            e.Cancel = true;
            DeleteContactRows(e.Rows);
        }

        private static void contactViewContactGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
        {
            e.PrintDocument.DefaultPageSettings.Landscape = true;
            e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
        }

        #endregion

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer, where no filter settings or data are available. Firing the
            // apply at once produces the first RefreshRequested through
            // FilterSingleLine_ApplyFilter.
            if (!DesignMode)
            {
                LoadFilterArgs loadFilterArgs = new LoadFilterArgs
                {
                    FilterListName = "Contact",
                    ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                    FilterSettings = new CommonFilterSettings(ContactGridSettingsKey),
                    AdditionalSearchFields = ContactViewInfo.Columns
                };

                _contactFilter.LoadFilter(loadFilterArgs);
                _contactFilter.FireRaiseApplyFilterEvent(true);
            }
        }

        #endregion

        #region Public Methods

        public void InitPermissions()
        {
            // Collapsing Panel2 hides the whole interaction view when the user lacks the
            // view-interaction permission.
            _splitContainer.Panel2Collapsed = !ClientManagementPermissions.HasViewInteractionTabPermission();
        }

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal ContactViewLinkInfo LinkInfo
        {
            get => _linkInfo;
            // Assigning link info restores the result-limit panel: a stored limit is reapplied,
            // and a missing one resets the panel. The interaction part is passed on to the
            // interaction view.
            set
            {
                _linkInfo = value;

                if (_linkInfo.ContactGridLinkInfo.ResultLimit.HasValue)
                {
                    _contactResultLimitPanel.RestoreResultLimit(_linkInfo.ContactGridLinkInfo.ResultLimit.Value);
                }
                else
                {
                    _contactResultLimitPanel.ResetResultLimit();
                }

                _interactionView.LinkInfo = _linkInfo.InteractionLinkInfo;
            }
        }

        public ApplyFilterEventArgs CurrentContactFilter => _currentContactFilter;

        internal InteractionView InteractionView => _interactionView;

        /// <summary>
        /// Updates the header, caption, column-chooser text and tooltip of every descriptor column
        /// and of the two type columns. Passing refreshRows reloads row data so that cell text
        /// translated in InitializeRow, such as the type description, follows the new language.
        /// </summary>
        public void PerformTranslation(bool refreshRows)
        {
            SetInteractionHeaderText();

            UltraGridBand band = _contactGrid.DisplayLayout.Bands["Contact"];
            var dataColumnsDescriptors = ContactViewInfo.Columns;
            var additionalDataColumnsDescriptors = new []
            {
                GridColumnDescriptor.ForString(ContactTypeAsTextColumnKey, 
                    () => ClientManagementStrings.ContactView_Type,
                    hiddenByDefault: false,
                    () => ClientManagementStrings.ContactView_TypeDescription),
                GridColumnDescriptor.ForString("contact_type_KEY", 
                    () => string.Empty, 
                    hiddenByDefault: false,
                    () => ClientManagementStrings.ContactView_TypeIcon)
            };

            foreach (var gridDataColumnDescriptor in dataColumnsDescriptors.Concat(additionalDataColumnsDescriptors))
            {
                // A null chooser caption stays null. Any other caption is run through the
                // glossary, so custom terms replace the defaults.
                string columnChooserCaption = gridDataColumnDescriptor.ColumnChooserCaption is null
                    ? null
                    : GlossaryTerms.Instance.Translate(gridDataColumnDescriptor.ColumnChooserCaption);
                var column = band.Columns[gridDataColumnDescriptor.DataColumnDescriptor.ColumnName];
                column.ColumnChooserCaption = columnChooserCaption;
                column.Header.ToolTipText = columnChooserCaption;
                column.Header.Caption = gridDataColumnDescriptor.Label;
                System.Console.WriteLine(columnChooserCaption);
            }

            if (refreshRows)
            {
                _contactGrid.Rows.Refresh(RefreshRow.ReloadData, true);
            }
        }

        private void SetInteractionHeaderText()
        {
            string contactName = string.Empty;

            // The name is shown only when exactly one contact is current and a row is selected. In
            // any other case the header is formatted with an empty name.
            if (_currentContactKey.HasValue && _contactGrid.Selected.Rows.Count > 0)
            {
                contactName = _contactGrid.Selected.Rows[0].Cells["name"].Value.ToString();
            }

            _interactionView.Grid.Text = StringFormatter.Format(ClientManagementStrings.ContactView_InteractionHeaderText,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Interaction).Plural,
                contactName);
        }

        /// <summary>
        /// With gridOnly, or a null source, the grid is just rebound: the filter is not refreshed,
        /// no selection is restored, and the result-limit bar is left as it was.
        /// </summary>
        public void SetContactBinding(object dataSource, string dataMember, CustomFieldValueQueryReference customFieldInfo, bool gridOnly = false)
        {
            CustomFieldInfo = customFieldInfo;

            if (!gridOnly)
            {
                _contactFilter.RefreshFilter();
            }

            if (dataSource == null || gridOnly)
            {
                _contactGrid.SetDataBinding(dataSource, dataMember);

                return;
            }

            // Keys and the active key are copied out before binding and reselecting. The grid's
            // AfterSelectChange and AfterRowActivate handlers rewrite these same
            // ContactGridLinkInfo values.
            int[] contactKeys = new int[_linkInfo.ContactGridLinkInfo.Selected.Count];
            if (contactKeys.Length > 0)
            {
                _linkInfo.ContactGridLinkInfo.Selected.CopyTo(contactKeys, 0);
            }

            int? activeRowKey = _linkInfo.ContactGridLinkInfo.Active;

            _contactGrid.SetDataBinding(dataSource, dataMember);
            SelectContactRows(contactKeys, activeRowKey, "contact_KEY");

            // When nothing was saved, the first row is selected so that a contact is current after
            // every fresh load.
            if (contactKeys.Length == 0)
            {
                SelectTopContactRow();
            }

            // The bar appears when the row count reached the limit. For example, with a limit of
            // 500, a load of 500 rows shows it and a load of 499 hides it.
            _resultLimitContainerPanel.Visible = _contactGrid.Rows.Count >= _contactResultLimitPanel.ResultLimit;
        }

        /// <summary>
        /// A null key means the add dialog produced no contact. Otherwise the new key becomes the
        /// only selected and active entry, so the next SetContactBinding selects and activates it.
        /// </summary>
        private void SelectNewContact(object contactKey)
        {
            if (contactKey == null)
            {
                return;
            }

            int newContactKey = (int)contactKey;

            _linkInfo.ContactGridLinkInfo.Selected.Clear();
            _linkInfo.ContactGridLinkInfo.Selected.Add(newContactKey);
            _linkInfo.ContactGridLinkInfo.Active = newContactKey;
        }

        /// <summary>
        /// Selection is cleared first. If grouping puts a group-by row at index 0, no row ends up
        /// selected.
        /// </summary>
        private void SelectTopContactRow()
        {
            if (_contactGrid.DataSource == null)
            {
                return;
            }

            if (_contactGrid.Rows.Count > 0)
            {
                _contactGrid.Selected.Rows.Clear();
                UltraGridRow dataRow = _contactGrid.Rows[0];
                if (dataRow.IsDataRow)
                {
                    dataRow.Selected = true;
                    dataRow.Activate();
                }
            }
        }

        public event EventHandler CurrentContactChanged;
        public event EventHandler<ApplyFilterEventArgs> RefreshRequested;
        public event EventHandler<EnumerableEventArgs<int>> ContactDeleting;

        public IAddOnTheFlyData AddOnTheFlyData
        {
            set => _addOnTheFlyData = value;
        }

        #region Action Methods

        /// <summary>
        /// The interaction grid takes priority when it had focus last and has an active data row.
        /// Otherwise the active contact's key is written into the model. The method returns false
        /// when neither grid has an active data row.
        /// </summary>
        public bool GetData(InteractionModel interactionModel)
        {
            if (_inInteractionGrid && _interactionView.Grid.ActiveRow != null &&
                _interactionView.Grid.ActiveRow.IsDataRow)
            {
                return InteractionView.GetData((int)_interactionView.Grid.ActiveRow.Cells[InteractionEntity.InteractionKey]
                    .Value, interactionModel);
            }

            if (_contactGrid.ActiveRow != null && _contactGrid.ActiveRow.IsDataRow)
            {
                interactionModel.ContactContactKEY = (int?)_contactGrid.ActiveRow.Cells["contact_KEY"].Value;

                return true;
            }

            return false;
        }

        #endregion

        #region Events

        /// <summary>
        /// The filter is stored before the refresh, so later refreshes from sorting, editing or
        /// deleting reuse the same filter.
        /// </summary>
        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            _currentContactFilter = e;
            OnRefreshRequested(e);
        }

        private void contactViewContactGrid_AfterRowActivate(object sender, EventArgs e)
        {
            CommonAccessGrid grid = (CommonAccessGrid)sender;
            // Active is reset first, so a group-by row or no row leaves it null rather than
            // holding a stale key.
            _linkInfo.ContactGridLinkInfo.Active = null;

            if (grid != null)
            {
                UltraGridRow activerow = grid.ActiveRow;
                if (activerow != null)
                {
                    if (activerow.IsDataRow)
                    {
                        _linkInfo.ContactGridLinkInfo.Active = (int?)activerow.Cells["contact_KEY"].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the selected-key list from the grid's data rows and clears the interaction
        /// selection, which belongs to the previous contact. A current contact exists only when
        /// exactly one data row is selected; zero or several rows give null.
        /// </summary>
        private void contactViewContactGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            CommonAccessGrid grid = (CommonAccessGrid)sender;
            _keyDelayTimer.Stop();
            _linkInfo.ContactGridLinkInfo.Selected.Clear();
            _linkInfo.InteractionLinkInfo.InteractionGridLinkInfo.Selected.Clear();
            _linkInfo.InteractionLinkInfo.InteractionGridLinkInfo.Active = null;

            foreach (UltraGridRow rowToBeSelected in grid.Selected.Rows)
            {
                if (rowToBeSelected.IsDataRow)
                {
                    _linkInfo.ContactGridLinkInfo.Selected.Add((int)rowToBeSelected.Cells["contact_KEY"].Value);
                }
            }

            int? currentMultiSelectContactKey = null;

            if (grid.Selected.Rows.Count == 1 && grid.Selected.Rows[0].IsDataRow)
            {
                currentMultiSelectContactKey = (int)grid.Selected.Rows[0].Cells["contact_KEY"].Value;
            }

            if (currentMultiSelectContactKey != _currentContactKey)
            {
                _currentContactKey = currentMultiSelectContactKey;
                _needsInteractionsUpdate = true;
            }

            // Stop followed by Start restarts the 500 ms wait on each selection change. Holding
            // the down arrow across ten rows therefore raises CurrentContactChanged once, after
            // the last move, rather than ten times.
            if (_needsInteractionsUpdate)
            {
                _keyDelayTimer.Interval = 500;
                _keyDelayTimer.Start();
            }
        }

        private void RefreshInteractions()
        {
            CurrentContactChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stopping the timer makes each debounce fire only once. The flag is cleared before
        /// raising the event, so a tick with no pending change does nothing.
        /// </summary>
        private void keyDelayTimer_Tick(object sender, EventArgs e)
        {
            Timer keyDelayTimer = (Timer)sender;
            keyDelayTimer.Stop();

            if (_needsInteractionsUpdate)
            {
                _needsInteractionsUpdate = false;
                RefreshInteractions();
            }
        }

        /// <summary>
        /// Arrow and page keys are turned into explicit cell-navigation actions. Shift and Control
        /// are passed through so they can extend the selection, and Handled stops the grid's
        /// default handling of the key.
        /// </summary>
        private void contactViewContactGrid_KeyDown(object sender, KeyEventArgs e)
        {
            CommonAccessGrid grid = (CommonAccessGrid)sender;

            switch (e.KeyCode)
            {
                case Keys.Up:
                    grid.PerformAction(UltraGridAction.AboveCell, e.Shift, e.Control);
                    e.Handled = true;

                    break;

                case Keys.Down:
                    grid.PerformAction(UltraGridAction.BelowCell, e.Shift, e.Control);
                    e.Handled = true;

                    break;

                case Keys.PageUp:
                    grid.PerformAction(UltraGridAction.PageUpCell, e.Shift, e.Control);
                    e.Handled = true;

                    break;

                case Keys.PageDown:
                    grid.PerformAction(UltraGridAction.PageDownCell, e.Shift, e.Control);
                    e.Handled = true;

                    break;
            }
        }

        /// <summary>
        /// Right-click focuses the grid and hit-tests the point to find the row under the cursor.
        /// It attaches the context menu and makes that row active. Clicking outside any row sets
        /// ActiveRow to null.
        /// </summary>
        private void contactViewContactGrid_MouseDown(object sender, MouseEventArgs e)
        {
            CommonAccessGrid grid = (CommonAccessGrid)sender;

            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            grid.Focus();

            UltraGridRow record = null;
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (element != null)
            {
                record = (UltraGridRow)element.GetContext(typeof(UltraGridRow));

                grid.ContextMenuStrip = _contactMenu;

                // clear selected rows when they right-click if
                // there is no data row or they clicked on an unselected row
                if (record == null || !record.IsDataRow)
                {
                    grid.Selected.Rows.Clear();
                }
                else if (!record.Selected)
                {
                    grid.Selected.Rows.Clear();
                    record.Selected = true;
                }
            }

            grid.ActiveRow = record;
        }

        /// <summary>
        /// Sets the layout defaults and adds the unbound type-text column when it is missing. It
        /// then configures the band and only afterwards attaches the saved grid settings, so those
        /// settings apply over the defaults.
        /// </summary>
        private void contactViewContactGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            CommonAccessGrid grid = (CommonAccessGrid)sender;

            if (grid != null)
            {
                // Prevent restoring of the existing grid settings
                // right before they are going to be applied several lines below
                grid.GridSettings = null;
            }

            e.Layout.Override.AllowAddNew = AllowAddNew.No;
            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
            e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
            e.Layout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            e.Layout.Override.SelectTypeCell = SelectType.None;
            e.Layout.ViewStyle = ViewStyle.SingleBand;
            e.Layout.Override.GroupByColumnsHidden = DefaultableBoolean.False;

            if (!e.Layout.Bands[0].Columns.Exists(ContactTypeAsTextColumnKey))
            {
                e.Layout.Bands[0].Columns.Add(ContactTypeAsTextColumnKey);
            }

            e.Layout.ApplyColumnChooserEffect();

            InitializeContactBand();

            if (grid != null)
            {
                grid.GridSettings = new GridSettings(ContactGridSettingsKey);
                // A first-time layout with no saved sort is sorted ascending by file_as, because
                // the second argument is descending = false.
                if (grid.DisplayLayout.Bands[0].SortedColumns.Count == 0)
                {
                    grid.DisplayLayout.Bands[0].SortedColumns.Add("file_as", false);
                }
            }
        }

        /// <summary>
        /// The text cell is filled from contact_type_KEY for every data row. The key cell itself is
        /// left for the shared initializer, which uses it for the type icon.
        /// </summary>
        private static void _contactGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.IsDataRow)
            {
                e.Row.Cells[ContactTypeAsTextColumnKey].Value = EnumCache.GetTranslatedEnumDescription((ContactType)e.Row.Cells["contact_type_KEY"].Value);
                ContactMultipleSelectionScreen.InitializeRow(e, "contact_type_KEY");
            }
        }

        /// <summary>
        /// Keys are sorted so that each row can be matched with a binary search. For example, {7,
        /// 3} becomes {3, 7}, and a row with key 7 is found in one lookup. The row whose key equals
        /// activeRowKey is also activated. All matches are then applied as one new selection.
        /// </summary>
        private void SelectContactRows(int[] contactKeys, int? activeRowKey, string columnKey)
        {
            if (contactKeys == null || contactKeys.Length == 0)
            {
                return;
            }

            Array.Sort(contactKeys);

            IEnumerable bandRowEnumerator = _contactGrid.DisplayLayout.Bands["Contact"].GetRowEnumerator(GridRowType.DataRow); // band selected is hard coded
            List<UltraGridRow> rowsToBeSelected = new List<UltraGridRow>(contactKeys.Length);

            foreach (UltraGridRow row in bandRowEnumerator)
            {
                object rowKey = row.Cells[columnKey].Value;
                if (Array.BinarySearch(contactKeys, rowKey) >= 0)
                {
                    rowsToBeSelected.Add(row);
                }

                if (rowKey.Equals(activeRowKey))
                {
                    row.Activate();
                }
            }

            _contactGrid.Selected.Rows.Clear();
            _contactGrid.Selected.Rows.AddRange(rowsToBeSelected.ToArray());
        }

        /// <summary>
        /// Does nothing before a data source is bound. External sorting means a header click only
        /// changes the sort state: AfterSortChange raises RefreshRequested so the host can reload
        /// the rows in that order.
        /// </summary>
        private void InitializeContactBand()
        {
            if (_contactGrid.DataSource == null)
            {
                return;
            }

            UltraGridBand band = _contactGrid.DisplayLayout.Bands["Contact"];

            band.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;

            // Every column starts hidden and read-only. A column stays out of the chooser unless
            // it matches a visible custom field; the descriptor columns below are opened up again.
            foreach (UltraGridColumn column in band.Columns)
            {
                column.CellActivation = Activation.NoEdit;
                column.Hidden = true;

                var customField = CustomFieldInfo.Columns[column.Key, false];

                if (customField is null || customField.Invisible)
                {
                    column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                }
            }

            // Positions run in order: type text at 0, type icon at 1, then the descriptor columns
            // from 2. With three descriptors, those take positions 2, 3 and 4.
            int keyPosition = 0;
            UltraGridColumn teamColumn = band.Columns[ContactTypeAsTextColumnKey];
            teamColumn.Header.Caption = ClientManagementStrings.ContactView_Type;
            teamColumn.ColumnChooserCaption = ClientManagementStrings.ContactView_TypeDescription;
            teamColumn.Header.ToolTipText = teamColumn.ColumnChooserCaption;
            teamColumn.Header.VisiblePosition = keyPosition++;
            teamColumn.Hidden = false;
            teamColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;

            // The key column shows only the type icon set in InitializeRow. Its text is made
            // transparent and its width fixed at 20.
            UltraGridColumn keyColumn = band.Columns["contact_type_KEY"];
            keyColumn.Width = 20;
            keyColumn.LockedWidth = true;
            keyColumn.Hidden = false;
            keyColumn.Header.Caption = string.Empty;
            keyColumn.ColumnChooserCaption = ClientManagementStrings.ContactView_TypeIcon;
            keyColumn.Header.ToolTipText = keyColumn.ColumnChooserCaption;
            keyColumn.Header.VisiblePosition = keyPosition++;
            keyColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
            keyColumn.CellActivation = Activation.NoEdit;
            keyColumn.CellAppearance.ImageHAlign = HAlign.Center;
            keyColumn.CellAppearance.ForegroundAlpha = Alpha.Transparent;

            foreach (GridColumnDescriptor gridColumnDescriptor in ContactViewInfo.Columns)
            {
                var column = band.Columns[gridColumnDescriptor.DataColumnDescriptor.ColumnName];
                column.Header.Caption = gridColumnDescriptor.Label;
                column.ColumnChooserCaption = gridColumnDescriptor.ColumnChooserCaption;
                column.Header.ToolTipText = gridColumnDescriptor.ColumnChooserCaption;
                column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
                column.Header.VisiblePosition = keyPosition++;
                column.Hidden = gridColumnDescriptor.HiddenByDefault;
            }

            band.InitializeCustomFieldColumns(CustomFieldInfo);
            band.AddMissingCustomFieldColumns(CustomFieldInfo);
            band.ApplyBooleanCheckImageColumnEffect();

            // Linking the icon column to file_as keeps the two columns together when the user
            // moves either one.
            _contactGrid.ApplyLinkToMoveColumnsTogether(band.Columns["contact_type_KEY"], band.Columns["file_as"]);
        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddContact();
        }

        /// <summary>
        /// One selected data row opens the single-contact editor. Several rows open the
        /// batch-update form, whose presenter and view are linked both ways before loading. A
        /// refresh follows only if the grid data loaded and the dialog was shown.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectedRowsCollection selectedRows = _contactGrid.Selected.Rows;

            if (selectedRows.Count == 1)
            {
                UltraGridRow row = selectedRows[0];

                if (row != null && row.IsDataRow)
                {
                    EditContact(row.Cells["contact_KEY"].Value);
                }
            }
            else if (selectedRows.Count > 1)
            {
                // The key sequence is lazy and is enumerated when LoadGridData reads it.
                var contactKeys = selectedRows.Cast<UltraGridRow>().Select(r => (int)r.Cells["contact_KEY"].Value);

                using (MultipleUpdateFormWithGrid form = new MultipleUpdateFormWithGrid())
                {
                    var presenter = new EditMultipleContactsPresenter();
                    form.MultipleUpdateView.Presenter = presenter;
                    presenter.View = form.MultipleUpdateView;

                    var parent = FindForm();
                    if (presenter.LoadGridData(parent, ServiceManager.CurrentDataService, contactKeys))
                    {
                        presenter.InitializeFieldItems();
                        form.ShowDialog(parent);
                        OnRefreshRequested(_currentContactFilter);
                    }
                }
            }
        }

        /// <summary>
        /// Group-by rows are filtered out, so only real contacts reach the confirmation and
        /// ContactDeleting.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var selectedRows =
                _contactGrid.Selected.Rows.Cast<UltraGridRow>()
                .Where(r => r.IsDataRow);
            DeleteContactRows(selectedRows);
        }

        private void newEmailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddInteraction(InteractionType.Email, string.Empty);
        }

        private void newNoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddInteraction(InteractionType.Note, string.Empty);
        }

        private void newPhoneCallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddInteraction(InteractionType.PhoneCall, string.Empty);
        }

        private void newPhoneMessageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddInteraction(InteractionType.PhoneMessage, string.Empty);
        }

        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _contactGrid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        /// <summary>
        /// The items, including both separators that the designer list lacks, are re-added on each
        /// opening, and visibility is recomputed from the current selection and permissions. Menu
        /// texts are translated last so they follow the current glossary.
        /// </summary>
        private void contactContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip cms = (ContextMenuStrip)sender;
            cms.Items.Clear();
            cms.Items.AddRange(new ToolStripItem[] { _addContactMenuItem, _editContactMenuItem, _deleteContactMenuItem, _contactSeparator, _addNoteMenuItem, _addPhoneCallMenuItem, _addPhoneMessageMenuItem, _addEmailMenuItem, _interactionSeparator, _printContactGridMenuItem });

            HashSet<ContactType> selectedItems = new HashSet<ContactType>();
            foreach (UltraGridRow row in _contactGrid.Selected.Rows)
            {
                if (row != null && row.IsDataRow)
                {
                    selectedItems.Add((ContactType)(int)row.Cells["contact_type_KEY"].Value);
                }
            }
            var addRole = ContactMultipleSelectionScreen.HasAddRole(ContactType.Standalone);
            // With one row selected, Edit needs the view role for that row's type. With several
            // rows, it needs the edit role for at least one selected type. For example, if types A
            // and B are selected, Edit shows when either A or B has the edit role.
            var edit = selectedItems.Any(t => _contactGrid.Selected.Rows.Count == 1 ? ContactMultipleSelectionScreen.HasBasicViewRole(t) : ContactMultipleSelectionScreen.HasBasicEditRole(t));
            var delete = selectedItems.Any(ContactMultipleSelectionScreen.HasBasicEditRole);

            _addContactMenuItem.Visible = addRole;
            _editContactMenuItem.Visible = edit;
            _deleteContactMenuItem.Visible = delete;
            _contactSeparator.Visible = addRole | edit | delete;

            // Interactions can be added only for exactly one selected row, under an unexpired
            // client-management licence and with the add-interaction permission.
            bool canAddInteractions = _contactGrid.Selected.Rows.Count == 1
                && ServiceManager.CurrentDataService.License.IsClientManagementExpired == false
                && ClientManagementPermissions.HasInteractionAddPermission();

            _addEmailMenuItem.Visible = canAddInteractions;
            _addNoteMenuItem.Visible = canAddInteractions;
            _addPhoneMessageMenuItem.Visible = canAddInteractions;
            _addPhoneCallMenuItem.Visible = canAddInteractions;
            _interactionSeparator.Visible = canAddInteractions;

            TranslateMenuItems();
        }

        #endregion

        /// <summary>
        /// The on-the-fly screen returns the new key, or null when nothing was added. The refresh
        /// that follows lets the host rebind and select the new contact.
        /// </summary>
        private void AddContact()
        {
            object contactKey = new OnTheFlyStarter(typeof(ContactOnTheFlyScreen)).AddOnTheFly(this, "contact_KEY", string.Empty);
            SelectNewContact(contactKey);

            OnRefreshRequested(_currentContactFilter);
        }

        /// <summary>
        /// The delegate is copied to a local so that a handler detached between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnRefreshRequested(ApplyFilterEventArgs e)
        {
            var requested = RefreshRequested;

            if (requested != null)
            {
                requested.Invoke(this, _currentContactFilter);
            }
        }

        #region Interactions

        /// <summary>
        /// A refresh follows the editor whether or not anything changed, so the grid shows any
        /// saved edits.
        /// </summary>
        private void EditContact(object contactKey)
        {
            ClientManagementEditOnTheFly.ShowContact(FindForm(), contactKey);
            OnRefreshRequested(_currentContactFilter);
        }

        private void AddInteraction(InteractionType type, string newItem)
        {
            InteractionSetupScreen.AddOnTheFly(this, type, newItem, _addOnTheFlyData);
        }

        /// <summary>
        /// The confirmation defaults to No. Only an explicit Yes continues to raise
        /// ContactDeleting, and then RefreshRequested is raised even when no handler is attached.
        /// </summary>
        private void DeleteContactRows(IEnumerable<UltraGridRow> rows)
        {
            string warningMessage = ClientManagementStrings.ContactView_DeleteSelectedItems;

            if (MessageBox.Show(FindForm(), warningMessage, BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) !=
                DialogResult.Yes)
            {
                return;
            }

            // The keys are lazy and are enumerated when a ContactDeleting handler reads Items,
            // which is after the dialog has closed.
            IEnumerable<int> contactKeys = rows.Where(r => !r.IsGroupByRow).Select(r => (int)r.Cells["contact_KEY"].Value);

            var onContactDeleting = ContactDeleting;

            if (onContactDeleting != null)
            {
                onContactDeleting(this, new EnumerableEventArgs<int> { Items = contactKeys });
            }

            OnRefreshRequested(_currentContactFilter);
        }

        private void TranslateMenuItems()
        {
            var glossary = GlossaryTerms.Instance;

            var contactTerm = glossary.GetGlossaryTerm(CustomTerm.Contact);
            _addContactMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_AddContactMenuItem, contactTerm.Singular);
            // Edit and Delete use the plural term because they can act on several selected
            // contacts; Add uses the singular.
            _editContactMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_EditContactMenuItem, contactTerm.Plural);
            _deleteContactMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_DeleteContactMenuItem, contactTerm.Plural);

            var noteTerm = glossary.GetGlossaryTerm(CustomTerm.Note).Singular;
            var phoneCallTerm = glossary.GetGlossaryTerm(CustomTerm.PhoneCall).Singular;
            var phoneMessageTerm = glossary.GetGlossaryTerm(CustomTerm.PhoneMessage).Singular;

            _addNoteMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_AddNoteMenuItem, noteTerm);
            _addPhoneCallMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_AddPhoneCall, phoneCallTerm);
            _addPhoneMessageMenuItem.Text = StringFormatter.Format(ClientManagementStrings.ContactView_AddPhoneCallMenuItem, phoneMessageTerm);
            _addEmailMenuItem.Text =ClientManagementStrings.ContactView_AddEmailMenuItem;
            _printContactGridMenuItem.Text = ClientManagementStrings.ContactView_PrintGridMenuItem;
        }

        #endregion

        /// <summary>
        /// Both properties forward to the grids' loading indicators, so the host can show progress
        /// while it reloads either grid.
        /// </summary>
        public bool ContactsLoading { get => _contactGrid.LoadingIndicatorVisible; set => _contactGrid.LoadingIndicatorVisible = value; }

        public bool InteractionsLoading { get => _interactionView.Grid.LoadingIndicatorVisible; set => _interactionView.Grid.LoadingIndicatorVisible = value; }

        /// <summary>
        /// Any key press moves focus to the filter box. A single alphanumeric character also starts
        /// the search text, which gives type-to-search from the grid.
        /// </summary>
        private void contactGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            _contactFilter.Focus();
            string input = e.KeyChar.ToString();
            if (input.Length == 1 && StringTools.IsAlphaNumeric(input))
            {
                _contactFilter.DefaultSearchText(input);
            }
        }

        private const string ContactGridSettingsKey = "ContactView.Contacts";
        /// <summary>
        /// Set by the Enter handlers of the two grids; true means the interaction grid had focus
        /// last.
        /// </summary>
        private bool _inInteractionGrid;
        private IAddOnTheFlyData _addOnTheFlyData;
        private ContactViewLinkInfo _linkInfo;
        private readonly InteractionView _interactionView = new InteractionView();
        private ApplyFilterEventArgs _currentContactFilter;
        /// <summary>
        /// Holds the key of the single selected contact. It is null when no data row or several
        /// rows are selected.
        /// </summary>
        private int? _currentContactKey;
        public int? CurrentContactKey => _currentContactKey;
        /// <summary>
        /// Stays true from a change of current contact until the debounce timer has raised
        /// CurrentContactChanged.
        /// </summary>
        private bool _needsInteractionsUpdate;

        /// <summary>
        /// Key of the unbound column added in InitializeLayout, which holds the translated
        /// description of contact_type_KEY.
        /// </summary>
        private const string ContactTypeAsTextColumnKey = "ContactTypeAsText";

        public IEnumerable<string> VisibleColumnNames =>
            _contactGrid.DisplayLayout.Bands["Contact"].GetVisibleColumnNames();
        private CustomFieldValueQueryReference CustomFieldInfo { get; set; }

        public void PerformTranslation() => PerformTranslation(refreshRows: true);

        #region Component Designer generated code

        private IContainer components;
        private Panel _contactFilterPanel;
        private CommonAccessGrid _contactGrid;
        private FilterSingleLine _contactFilter;
        private Timer _keyDelayTimer;
        private ContextMenuStrip _contactMenu;
        private ToolStripMenuItem _addContactMenuItem;
        private ToolStripMenuItem _editContactMenuItem;
        private ToolStripMenuItem _deleteContactMenuItem;
        private ToolStripSeparator _contactSeparator;
        private ToolStripMenuItem _addEmailMenuItem;
        private ToolStripMenuItem _addNoteMenuItem;
        private ToolStripMenuItem _addPhoneCallMenuItem;
        private ToolStripMenuItem _addPhoneMessageMenuItem;
        private ToolStripSeparator _interactionSeparator;
        private ToolStripMenuItem _printContactGridMenuItem;
        private Panel _resultLimitContainerPanel;
        private SplitContainer _splitContainer;
        private ResultLimitIndicatorPanel _contactResultLimitPanel;
        private Panel panel1;

        /// <summary>
        /// Lays out the filter panel docked at the top and a split container whose upper panel
        /// holds the contact grid and the result-limit bar, hidden at first. It wires the
        /// activation, selection, key, mouse, result-limit, timer, menu-opening and menu-click
        /// handlers. The constructor later adds the interaction view to the lower panel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance groupByBoxAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupByPromptAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
            _splitContainer = new SplitContainer();
            _contactGrid = new CommonAccessGrid();
            _resultLimitContainerPanel = new Panel();
            _contactResultLimitPanel = new ResultLimitIndicatorPanel();
            _contactFilterPanel = new Panel();
            _contactFilter = new FilterSingleLine();
            _keyDelayTimer = new Timer(components);
            _contactMenu = new ContextMenuStrip(components);
            _addContactMenuItem = new ToolStripMenuItem();
            _editContactMenuItem = new ToolStripMenuItem();
            _deleteContactMenuItem = new ToolStripMenuItem();
            _addNoteMenuItem = new ToolStripMenuItem();
            _addPhoneCallMenuItem = new ToolStripMenuItem();
            _addPhoneMessageMenuItem = new ToolStripMenuItem();
            _addEmailMenuItem = new ToolStripMenuItem();
            _printContactGridMenuItem = new ToolStripMenuItem();
            _contactSeparator = new ToolStripSeparator();
            _interactionSeparator = new ToolStripSeparator();
            panel1 = new Panel();
            ((ISupportInitialize)_splitContainer).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.SuspendLayout();
            ((ISupportInitialize)_contactGrid).BeginInit();
            _resultLimitContainerPanel.SuspendLayout();
            _contactMenu.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // _splitContainer
            // 
            _splitContainer.Dock = DockStyle.Fill;
            _splitContainer.Location = new Point(0, 27);
            _splitContainer.Name = "_splitContainer";
            _splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            _splitContainer.Panel1.Controls.Add(_contactGrid);
            _splitContainer.Panel1.Controls.Add(_resultLimitContainerPanel);
            _splitContainer.Panel1.Padding = new Padding(0, 2, 0, 0);
            _splitContainer.Size = new Size(743, 537);
            _splitContainer.SplitterDistance = 266;
            _splitContainer.TabIndex = 1;
            // 
            // _contactGrid
            // 
            groupByBoxAppearance.BackColor = SystemColors.Control;
            groupByBoxAppearance.BackColor2 = SystemColors.ControlDark;
            groupByBoxAppearance.BackGradientStyle = GradientStyle.Vertical;
            _contactGrid.DisplayLayout.GroupByBox.Appearance = groupByBoxAppearance;
            groupByPromptAppearance.BackColorAlpha = Alpha.Transparent;
            _contactGrid.DisplayLayout.GroupByBox.PromptAppearance = groupByPromptAppearance;
            _contactGrid.DisplayLayout.MaxBandDepth = 5;
            _contactGrid.DisplayLayout.MaxColScrollRegions = 1;
            _contactGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _contactGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            _contactGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
            _contactGrid.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.True;
            _contactGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            rowAlternateAppearance.BackColor = SystemColors.Control;
            _contactGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
            rowAppearance.BorderColor = SystemColors.ControlDark;
            _contactGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
            _contactGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _contactGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _contactGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _contactGrid.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
            _contactGrid.Dock = DockStyle.Fill;
            _contactGrid.Location = new Point(0, 30);
            _contactGrid.Margin = new Padding(3, 6, 3, 3);
            _contactGrid.Name = "_contactGrid";
            _contactGrid.ReadOnlyTemplateOnBottom = true;
            _contactGrid.Size = new Size(743, 236);
            _contactGrid.TabIndex = 1;
            _contactGrid.AfterRowActivate += contactViewContactGrid_AfterRowActivate;
            _contactGrid.AfterSelectChange += contactViewContactGrid_AfterSelectChange;
            _contactGrid.KeyDown += contactViewContactGrid_KeyDown;
            _contactGrid.KeyPress += contactGrid_KeyPress;
            _contactGrid.MouseDown += contactViewContactGrid_MouseDown;
            // 
            // _resultLimitContainerPanel
            // 
            _resultLimitContainerPanel.Controls.Add(_contactResultLimitPanel);
            _resultLimitContainerPanel.Dock = DockStyle.Top;
            _resultLimitContainerPanel.Location = new Point(0, 2);
            _resultLimitContainerPanel.Name = "_resultLimitContainerPanel";
            _resultLimitContainerPanel.Padding = new Padding(0, 0, 0, 4);
            _resultLimitContainerPanel.Size = new Size(743, 28);
            _resultLimitContainerPanel.TabIndex = 0;
            _resultLimitContainerPanel.Visible = false;
            // 
            // _contactResultLimitPanel
            // 
            _contactResultLimitPanel.BackColor = Color.FromArgb(255, 145, 0);
            _contactResultLimitPanel.Dock = DockStyle.Fill;
            _contactResultLimitPanel.Location = new Point(0, 0);
            _contactResultLimitPanel.Name = "_contactResultLimitPanel";
            _contactResultLimitPanel.Padding = new Padding(1);
            _contactResultLimitPanel.Size = new Size(743, 24);
            _contactResultLimitPanel.TabIndex = 0;
            _contactResultLimitPanel.ResultLimitIncreased += _contactResultLimitPanel_ResultLimitIncreased;
            // 
            // _contactFilterPanel
            // 
            _contactFilterPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _contactFilterPanel.AutoSize = true;
            _contactFilterPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _contactFilterPanel.Location = new Point(20, 49);
            _contactFilterPanel.Margin = new Padding(0);
            _contactFilterPanel.Name = "_contactFilterPanel";
            _contactFilterPanel.Size = new Size(0, 0);
            _contactFilterPanel.TabIndex = 0;
            // 
            // _contactFilter
            // 
            _contactFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _contactFilter.Location = new Point(0, 3);
            _contactFilter.Margin = new Padding(0);
            _contactFilter.Name = "_contactFilter";
            _contactFilter.Size = new Size(743, 24);
            _contactFilter.TabIndex = 0;
            // 
            // _keyDelayTimer
            // 
            _keyDelayTimer.Tick += keyDelayTimer_Tick;
            // 
            // _contactMenu
            // 
            _contactMenu.Items.AddRange(new ToolStripItem[] { _addContactMenuItem, _editContactMenuItem, _deleteContactMenuItem, _addNoteMenuItem, _addPhoneCallMenuItem, _addPhoneMessageMenuItem, _addEmailMenuItem, _printContactGridMenuItem });
            _contactMenu.Name = "contactContextMenuStrip";
            _contactMenu.RenderMode = ToolStripRenderMode.System;
            _contactMenu.ShowImageMargin = false;
            _contactMenu.Size = new Size(158, 180);
            _contactMenu.Opening += contactContextMenuStrip_Opening;
            // 
            // _addContactMenuItem
            // 
            _addContactMenuItem.Name = "_addContactMenuItem";
            _addContactMenuItem.Size = new Size(157, 22);
            _addContactMenuItem.Click += addToolStripMenuItem_Click;
            // 
            // _editContactMenuItem
            // 
            _editContactMenuItem.Name = "_editContactMenuItem";
            _editContactMenuItem.Size = new Size(157, 22);
            _editContactMenuItem.Click += editToolStripMenuItem_Click;
            // 
            // _deleteContactMenuItem
            // 
            _deleteContactMenuItem.Name = "_deleteContactMenuItem";
            _deleteContactMenuItem.Size = new Size(157, 22);
            _deleteContactMenuItem.Click += deleteToolStripMenuItem_Click;
            // 
            // _addNoteMenuItem
            // 
            _addNoteMenuItem.Name = "_addNoteMenuItem";
            _addNoteMenuItem.Size = new Size(157, 22);
            _addNoteMenuItem.Click += newNoteToolStripMenuItem_Click;
            // 
            // _addPhoneCallMenuItem
            // 
            _addPhoneCallMenuItem.Name = "_addPhoneCallMenuItem";
            _addPhoneCallMenuItem.Size = new Size(157, 22);
            _addPhoneCallMenuItem.Click += newPhoneCallToolStripMenuItem_Click;
            // 
            // _addPhoneMessageMenuItem
            // 
            _addPhoneMessageMenuItem.Name = "_addPhoneMessageMenuItem";
            _addPhoneMessageMenuItem.Size = new Size(157, 22);
            _addPhoneMessageMenuItem.Click += newPhoneMessageToolStripMenuItem_Click;
            // 
            // _addEmailMenuItem
            // 
            _addEmailMenuItem.Name = "_addEmailMenuItem";
            _addEmailMenuItem.Size = new Size(157, 22);
            _addEmailMenuItem.Click += newEmailToolStripMenuItem_Click;
            // 
            // _printContactGridMenuItem
            // 
            _printContactGridMenuItem.Name = "_printContactGridMenuItem";
            _printContactGridMenuItem.Size = new Size(157, 22);
            _printContactGridMenuItem.Click += printGridToolStripMenuItem_Click;
            // 
            // _contactSeparator
            // 
            _contactSeparator.Name = "_contactSeparator";
            _contactSeparator.Size = new Size(6, 6);
            // 
            // _interactionSeparator
            // 
            _interactionSeparator.Name = "_interactionSeparator";
            _interactionSeparator.Size = new Size(6, 6);
            // 
            // panel1
            // 
            panel1.AutoSize = true;
            panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel1.Controls.Add(_contactFilter);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(743, 27);
            panel1.TabIndex = 0;
            // 
            // ContactView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_splitContainer);
            Controls.Add(panel1);
            Controls.Add(_contactFilterPanel);
            Name = "ContactView";
            Size = new Size(743, 564);
            _splitContainer.Panel1.ResumeLayout(false);
            ((ISupportInitialize)_splitContainer).EndInit();
            _splitContainer.ResumeLayout(false);
            ((ISupportInitialize)_contactGrid).EndInit();
            _resultLimitContainerPanel.ResumeLayout(false);
            _contactMenu.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
