/*
 * Extends the grid control so that shared appearance preferences, saved per-grid settings,
 * pinnable columns, read-only modes, date editors and tab-key navigation are applied to each
 * instance. Setting CommonGridPreference copies the preference's AppearanceBase properties into
 * DisplayLayout.Override and subscribes to its change events, so later preference changes resync
 * the grid. Setting GridSettings raises the restoring event and calls Restore, then subscribes to
 * layout and column sub-object changes, which flow back through OnGridSettingsSaving into Save.
 * OnInitializeLayout repeats the sync, these subscriptions and per-column defaults each time a
 * layout is built. ReadOnlyByColumnDisable is turned into AllowUpdate plus a CellActivation value
 * on each visible column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;
using Infragistics.Win.Misc;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using Column = Infragistics.Win.UltraWinGrid.UltraGridColumn;
using Header = Infragistics.Win.UltraWinGrid.UltraGridColumnHeader;

namespace TelveTro.Common.Controls.Grid
{
    public partial class CommonPreferenceGrid : UltraGrid
    {
        /// <summary>
        /// Raised once for each AppearanceBase-typed property of UltraGridOverride during a sync.
        /// Handlers can cancel the copy of that property or swap in a different SourceAppearance.
        /// </summary>
        public event AppearanceCopyingEventHandler AppearanceCopying;
        /// <summary>
        /// Raised for each layout or column sub-object change while GridSettings is set. Handlers
        /// run before Save and can cancel it.
        /// </summary>
        public event GridSettingsSavingEventHandler GridSettingsSaving;
        /// <summary>
        /// Raised before GridSettings.Restore. Cancelling skips the Restore call, but
        /// GridSettingsRestored is still raised.
        /// </summary>
        public event GridSettingsRestoringEventHandler GridSettingsRestoring;
        /// <summary>
        /// Raised after the restoring flag is cleared, with the same event args that were passed to
        /// GridSettingsRestoring.
        /// </summary>
        public event GridSettingsRestoringEventHandler GridSettingsRestored;
        private ICommonGridPreference _commonGridPreference;
        private IGridSettings _gridSettings;
        /// <summary>
        /// True only while the restoring handlers and Restore run. It is reset in a finally block,
        /// so an exception during restore does not leave it stuck at true.
        /// </summary>
        private bool _gridSettingsAreRestoring;
        /// <summary>
        /// Makes Dispose a no-op after its first run, so cached calendars and events are not
        /// disposed twice.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Backs InOnMouseDown. OnMouseDown binds it to true inside a using block.
        /// </summary>
        private readonly DynamicallyBindable<bool> _inOnMouseDown = new DynamicallyBindable<bool>(false);

        private bool _allowSortTripleState = true;
        /// <summary>
        /// One calendar per column key, shared by every column with that key across all bands.
        /// Entries are disposed and cleared in Dispose.
        /// </summary>
        private readonly Dictionary<string, DropDownCalendar> _cachedDropDownCalendars = new Dictionary<string, DropDownCalendar>();

        private readonly System.ComponentModel.Container components = null;


        public CommonPreferenceGrid()
        {
            // The menu item and its menu are created before CommonGridPreference is assigned
            // below. Its Popup and Click handlers both rely on the point that OnMouseDown saves.
            _pinMenuItem = new MenuItem();
            _pinMenuItem.Click += _pinContextMenu_Click;

            _headerContextMenu = new ContextMenu(new MenuItem[] { _pinMenuItem });
            _headerContextMenu.Popup += _headerContextMenu_Popup;

            // Assigning through the property, not the field, makes the grid sync with the default
            // preference and subscribe to its events right away.
            CommonGridPreference = TelveTro.Common.Controls.Grid.CommonGridPreference.Default;

            // Remove the TAB key action from the KeyActionMappings
            // for cell edit mode. This makes the TAB behavior for an
            // actively edited cell behave like the tab behavior
            // of all other cells in the grid.

            for (int i = KeyActionMappings.Count - 1; i > 0; i--)
            {
                // The loop walks backwards, so removing an entry by index does not shift the
                // entries it has not yet visited. Only Tab mappings that require the InEdit state
                // are removed, which leaves Tab during editing to the ProcessDialogKey override.
                GridKeyActionMapping keyAction = KeyActionMappings[i];
                if (keyAction.KeyCode == Keys.Tab && keyAction.StateRequired == UltraGridState.InEdit)
                {
                    KeyActionMappings.Remove(i);
                }
            }
        }

        /// <summary>
        /// Handles context menu on the header
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Saved here because the context-menu Popup and Click handlers run later and must look
            // up the same header that was clicked.
            _mouseDownMouseLocation = e.Location;

            // The using block spans the whole handler, including the early return after unpinning,
            // so the binding is always disposed when the handler exits.
            using (_inOnMouseDown.BoundTo(true))
            {
                if (AllowPinnedColumns)
                {
                    // right button is the context menu handler, the rest of the work is done
                    // by the context menu handler itself
                    if (e.Button == MouseButtons.Right)
                    {
                        // The menu opens only when the right-click lands on a header element.
                        // Execution still continues into base.OnMouseDown afterwards.
                        var header = GetElement<HeaderUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation));
                        if (header != null)
                        {
                            _headerContextMenu.Show(this, _mouseDownMouseLocation);
                        }
                    }
                    // pinning is already handled so we should not allow infragistics to handle it
                    if (e.Button == MouseButtons.Left)
                    {
                        // not pinned header indicator is clicked
                        var indicator = GetElement<FixedHeaderIndicatorUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation));
                        // A left click on a pinned header's indicator unpins that column directly.
                        // Clicks elsewhere fall through to the base handler.
                        if (indicator != null)
                        {
                            var header = GetElement<HeaderUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation));
                            if (header != null)
                            {
                                header.Header.Fixed = false;
                                // Clearing the indicator keeps the rule set by the pin menu: only
                                // pinned headers show an indicator.
                                header.Header.FixedHeaderIndicator = FixedHeaderIndicator.None;
                                // Returning here skips base.OnMouseDown, so the grid's own
                                // indicator handling does not act on the same click.
                                return;
                            }
                        }
                    }
                }

                // Other buttons, clicks away from headers or indicators, and grids with pinning
                // turned off all reach the base handler.
                base.OnMouseDown(e);
            }
        }

        public bool InOnMouseDown
        {
            // Lets other code tell whether OnMouseDown's using block is currently running.
            get { return _inOnMouseDown.Value; }
        }

        private void _pinContextMenu_Click(object sender, EventArgs e)
        {
            // Looks up the element at the saved mouse-down point again rather than holding the
            // header from the popup. If that point no longer maps to a header, the click does
            // nothing.
            var header = GetElement<HeaderUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation));
            if (header == null) return;
            
            header.Header.Fixed = !header.Header.Fixed;
            // Example: an unpinned column becomes Fixed with its indicator shown InHeader. A later
            // left click on that indicator unpins it through OnMouseDown.
            header.Header.FixedHeaderIndicator = header.Header.Fixed ? FixedHeaderIndicator.InHeader : FixedHeaderIndicator.None;
        }

        private void _headerContextMenu_Popup(object sender, EventArgs e)
        {
            // The item is hidden when the click point was not on a header. Otherwise its text
            // offers the opposite of the header's current Fixed state.
            _pinMenuItem.Visible = GetElement<HeaderUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation)) != null;
            if (_pinMenuItem.Visible)
            {
                var header = GetElement<HeaderUIElement>(DisplayLayout.UIElement.ElementFromPoint(_mouseDownMouseLocation));
                _pinMenuItem.Text = header.Header.Fixed ? ControlStrings.CommonPreferenceGrid__ContextMenuItem_UnpinColumn : ControlStrings.CommonPreferenceGrid__ContextMenuItem_PinColumn;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICommonGridPreference CommonGridPreference
        {
            get { return _commonGridPreference; }
            set
            {
                // Rejecting null lets the sync code use CommonGridPreference.GridOverride without
                // null checks. Assigning the same instance again does nothing.
                if (value == null) throw new ArgumentNullException("value");
                if (_commonGridPreference != value)
                {
                    // The order matters: detach from the old preference, swap it, sync, then
                    // attach to the new one. This way the old object's later changes no longer
                    // resync this grid.
                    UnregisterPropertyChangedDelegates();
                    _commonGridPreference = value;
                    SyncronizeWithCommonGridPreference(true);
                    RegisterPropertyChangedDelegates();
                }
            }
        }

        #region Grid Settings

        [Category("Behavior"),
        Description("Details how the grid behaves in some 'common' fashion."),
        DefaultValue(null)]
        public IGridSettings GridSettings
        {
            get { return _gridSettings; }
            set
            {
                // Reference comparison, so assigning the same settings object again does not
                // restore it a second time.
                if (value != _gridSettings)
                {
                    _gridSettings = value;
                    OnGridSettingsChanged();
                }
            }
        }

        #endregion

        [Category("Behavior"),
        Description("Allows column sorts to be toggled between Asc/Desc/no sort.  Setting value to false only allows for Asc/Desc."),
        DefaultValue(true)]
        public bool AllowSortTripleState
        {
            get { return _allowSortTripleState; }
            // Read by OnBeforeSortChange. When false, clicking a header only alternates between
            // ascending and descending.
            set { _allowSortTripleState = value; }
        }

        public bool GridSettingsAreRestoring { get { return _gridSettingsAreRestoring; } }

        #region ReadOnlyByColumnDisable
        
        /// <summary>
        /// Backing field. The setter reapplies activation only when the value changes, and
        /// OnInitializeLayout reapplies it for new layouts while it is true.
        /// </summary>
        private bool _readOnlyByColumnDisable = false;

        [Category("Behavior"),
        Description("Makes a grid readonly by disabling all the columns and allow update."),
        DefaultValue(false)]
        public bool ReadOnlyByColumnDisable
        {
            get
            {
                return _readOnlyByColumnDisable;
            }
            set
            {
                if (_readOnlyByColumnDisable != value)
                {
                    _readOnlyByColumnDisable = value;
                    OnReadOnlyByColumnDisableChanged();
                }
            }
        }

        #endregion ReadOnlyByColumnDisable

        #region pinned columns

        private readonly ContextMenu _headerContextMenu; 
        private readonly MenuItem _pinMenuItem;

        private Point _mouseDownMouseLocation;

        /// <summary>
        /// Shared by all instances whose AllowPinnedColumns was never set or has been reset.
        /// </summary>
        public static bool AllowPinnedColumnsDefault { get; set; }

        /// <summary>
        /// Null means "follow AllowPinnedColumnsDefault".
        /// </summary>
        private bool? _allowPinnedColumns;

        /// <summary>
        /// If this flag is set, allows columns to be pinned so they will stay visible when you scroll the grid to right
        /// </summary>
        [Category("Behavior"), Description("Determines if columns can be specified by the user to remain visible regardless of the position of the horizontal scrollbar of a grid.")]
        public bool AllowPinnedColumns
        {
            // Example: with the default false and no own value, this returns false. After setting
            // it to true, it returns true whatever the default is, until ResetAllowPinnedColumns
            // clears it.
            get { return _allowPinnedColumns ?? AllowPinnedColumnsDefault; }
            set { _allowPinnedColumns = value; }
        }
        /// <summary>
        /// Follows the designer's ShouldSerialize/Reset naming convention, so only an explicitly
        /// set value is written to the designer code.
        /// </summary>
        public bool ShouldSerializeAllowPinnedColumns()
        {
            return _allowPinnedColumns.HasValue;
        }
        public void ResetAllowPinnedColumns()
        {
            _allowPinnedColumns = null;
        }

        #endregion

        /// <summary>
        /// Created on first request and then only shown or hidden.
        /// </summary>
        Control _loadingIndicator;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LoadingIndicatorVisible 
        {
            get 
            {
                // Reads false when the indicator was never created.
                return _loadingIndicator != null && _loadingIndicator.Visible; 
            }
            set
            {
                if (value)
                {
                    if (_loadingIndicator == null)
                    {
                        var label = new Label()
                        {
                            AutoSize = true,
                            BackColor = SystemColors.Highlight,
                            Font = new Font(Font, FontStyle.Bold),
                            ForeColor = SystemColors.HighlightText,
                            Left = 2,
                            Top = 2,
                            Text = ControlStrings.CommonPreferenceGrid_LoadingText
                        };
                        // Added as a child of the grid at offset (2,2), so it appears over the
                        // grid's top-left corner.
                        Controls.Add(label);

                        // do it when first requested to give the consumer ability to configure
                        // this control before it's displayed
                        _loadingIndicator = label;
                    }
                    _loadingIndicator.Visible = true;
                }
                else
                {
                    if (_loadingIndicator != null)
                    {
                        // Hidden rather than removed, so the same label is reused the next time it
                        // is shown.
                        _loadingIndicator.Visible = false;
                    }
                }
            }
        }

        #region ReadOnlyTemplateOnBottom

        [Category("Behavior"),
        Description("Makes a grid readonly by disabling all the columns, allow update and template on the bottom."),
        DefaultValue(false)]
        public bool ReadOnlyTemplateOnBottom
        {
            get
            {
                // Derived from AllowAddNew instead of being stored, so any code that sets
                // AllowAddNew to No also makes this read true.
                return (DisplayLayout.Override.AllowAddNew == Infragistics.Win.UltraWinGrid.AllowAddNew.No);
            }
            set
            {
                if (ReadOnlyTemplateOnBottom != value)
                {
                    // Also toggles ReadOnlyByColumnDisable. Example: true gives AllowUpdate False,
                    // visible columns Disabled and AllowAddNew No. False gives AllowUpdate True,
                    // activation rebuilt from TabStop, and a fixed add row on top.
                    ReadOnlyByColumnDisable = value;

                    if (value)
                    {
                        DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
                    }
                    else
                    {
                        DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
                    }
                }
            }
        }
        #endregion ReadOnlyTemplateOnBottom

        #region Synchronize With Common Grid Preference

        /// <summary>
        /// Uses reflection to find the public properties of UltraGridOverride whose declared type
        /// is exactly AppearanceBase. For each one it assigns the source value, or a handler's
        /// replacement, to the target. A cancelled property keeps its current target value.
        /// </summary>
        private void CopyAppearanceBaseReferences(UltraGridOverride source, UltraGridOverride target)
        {
            foreach (PropertyInfo propertyInfo in typeof(UltraGridOverride).GetProperties())
            {
                if (propertyInfo.PropertyType == typeof(AppearanceBase))
                {
                    AppearanceBase sourceAppearance = (AppearanceBase)propertyInfo.GetValue(source, null);
                    AppearanceBase targetAppearance = (AppearanceBase)propertyInfo.GetValue(target, null);

                    AppearanceCopyingEventArgs e = new AppearanceCopyingEventArgs(propertyInfo.Name, sourceAppearance, targetAppearance);
                    OnAppearanceCopying(e);
                    if (!e.Cancel)
                        propertyInfo.SetValue(target, e.SourceAppearance, null);
                }
            }
        }

        private void RegisterPropertyChangedDelegates()
        {
            // Both events are attached together here and detached together in
            // UnregisterPropertyChangedDelegates, which keeps the two methods symmetric.
            if (_commonGridPreference != null)
            {
                _commonGridPreference.PropertyChanged += CommonGridPreference_PropertyChanged;
                _commonGridPreference.SubObjectPropChanged += CommonGridPreference_SubObjectPropChanged;
            }
        }

        private void SyncronizeWithCommonGridPreference(bool forceRefresh)
        {
            // Skipped in design mode, so the appearances set in the designer are not replaced by
            // the preference.
            if (!DesignMode)
            {
                // Synchronize settings
                CopyAppearanceBaseReferences(CommonGridPreference.GridOverride, DisplayLayout.Override);

                // The setter and the change handlers pass true. OnInitializeLayout passes false,
                // because the layout is being built at that point. Invalidate(true) also repaints
                // child controls such as the loading indicator.
                if (forceRefresh && Visible) Invalidate(true);
            }
        }

        private void UnregisterPropertyChangedDelegates()
        {
            if (_commonGridPreference != null)
            {
                _commonGridPreference.PropertyChanged -= CommonGridPreference_PropertyChanged;
                _commonGridPreference.SubObjectPropChanged -= CommonGridPreference_SubObjectPropChanged;
            }
        }


        /// <summary>
        /// Removing a delegate that is not attached is a no-op in C#. Remove-then-add therefore
        /// keeps at most one subscription per column across repeated calls. When there are no
        /// settings, the column is only detached.
        /// </summary>
        private void RegisterForColumnPropertyChanges(Column column)
        {
            // Lets first remove the registration incase the layout has
            // been changed to avoid duplicate event handling.
            column.SubObjectPropChanged -= Column_SubObjectPropChanged;
            if (_gridSettings != null)
            {
                column.SubObjectPropChanged += Column_SubObjectPropChanged;
            }
        }

        /// <summary>
        /// Uses the same remove-then-add pattern for the layout. With null settings, the layout is
        /// left detached.
        /// </summary>
        private void RegisterForLayoutPropertyChanges()
        {
            DisplayLayout.SubObjectPropChanged -= DisplayLayout_SubObjectPropChanged;
            if (_gridSettings != null)
            {
                DisplayLayout.SubObjectPropChanged += DisplayLayout_SubObjectPropChanged;
            }
        }

        private void OnGridSettingsChanged()
        {
            // Restore runs only when a settings object is assigned. Assigning null skips it, and
            // the registration calls below then only detach the handlers.
            if (_gridSettings != null)
            {
                OnGridSettingsRestoring(
                    this, 
                    new GridSettingsRestoringEventArgs(DisplayLayout.Bands));
            }

            RegisterForLayoutPropertyChanges();

            // Covers only the columns that exist now. Columns from later layouts are registered in
            // OnInitializeLayout.
            foreach (UltraGridBand band in DisplayLayout.Bands)
            {
                foreach (Column column in band.Columns)
                {
                    RegisterForColumnPropertyChanges(column);
                }
            }
        }

        #endregion

        #region Event Handlers / Delegates

        protected virtual void OnAppearanceCopying(AppearanceCopyingEventArgs e)
        {
            if (AppearanceCopying != null)
                AppearanceCopying(this, e);
        }

        /// <summary>
        /// Handlers run first and may cancel. Save is also skipped while the layout is
        /// initializing, while no DataSource is bound, or while no settings are set. Example: a
        /// column change on a bound grid leads to Save with that column and a null layout.
        /// </summary>
        protected virtual void OnGridSettingsSaving(object sender, GridSettingsSavingEventArgs e)
        {
            if (GridSettingsSaving != null)
                GridSettingsSaving(sender, e);

            if (!e.Cancel && !InInitializeLayout && DataSource != null && _gridSettings != null)
            {
                _gridSettings.Save(e.PropertyId, e.Column, e.Layout);
            }
        }

        protected virtual void OnGridSettingsRestoring(object sender, GridSettingsRestoringEventArgs e)
        {
            // Set before any handler runs, so both the handlers and Restore can read
            // GridSettingsAreRestoring as true.
            _gridSettingsAreRestoring = true;

            try
            {
                if (GridSettingsRestoring != null)
                    GridSettingsRestoring(sender, e);

                if (!e.Cancel && _gridSettings != null)
                {
                    _gridSettings.Restore(e.Bands);
                }
            }
            finally
            {
                _gridSettingsAreRestoring = false;
            }

            // Skipped if Restore or a handler throws, because the exception leaves the method
            // after the finally block.
            if (GridSettingsRestored != null)
                GridSettingsRestored(this, e);
        }

        protected virtual void AddDefaultDropDownCalendar(Column column)
        {
            // Both DateTime and nullable DateTime columns get the cached calendar for their key as
            // editor. The column takes the calendar's Format, so the displayed text matches the
            // editor's format.
            if (column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?))
            {
                DropDownCalendar dropDownCalendar = GetDropDownCalendar(column.Key);
                column.EditorComponent = dropDownCalendar;
                column.Format = dropDownCalendar.Format;
                column.FormatInfo = Formatter.CurrentCulture.DateTimeFormat;
            }
        }

        protected virtual void SetDefaultIntegerFormat(Column column)
        {            
            if (column.DataType == typeof(int) || column.DataType == typeof(int?))
            {
                // "d" is the standard decimal integer format with no group separators. For
                // example, 12345 displays as "12345", using the current culture's number format.
                column.Format = "d";
                column.FormatInfo = Formatter.CurrentCulture.NumberFormat;
            }
        }

        #endregion

        #region GetDropDownCalendar

        /// <summary>
        /// Catch-all method for getting a DropDownCalendar for a
        /// column of a grid.
        /// 
        /// Handles removal of unused key actions and caching.
        /// </summary>
        /// <param name="columnKey">
        /// The key of the column from which to retrieve
        /// the calendar - or for which you require a new
        /// associated calendar.
        /// 
        /// Returning a calendar in this manner allows for
        /// caching of calendars used on the grid. This in
        /// turn helps with performance of the control.
        /// </param>
        public DropDownCalendar GetDropDownCalendar(string columnKey)
        {
            DropDownCalendar dropDownCalendar;
            // A second call with the same key returns the same instance, along with any changes
            // made to it since. Keys are compared with the dictionary's default ordinal,
            // case-sensitive comparer.
            if (_cachedDropDownCalendars.TryGetValue(columnKey, out dropDownCalendar))
                return dropDownCalendar;

            dropDownCalendar = new DropDownCalendar();
            // The calendar is cached before its key mappings are changed, so the returned instance
            // and the cached one are the same object.
            _cachedDropDownCalendars.Add(columnKey, dropDownCalendar);
            
            dropDownCalendar.NullDateLabel = " "; // this is needed for behavioral reasons

            // Matches are only recorded during the loop and removed after it, not during
            // enumeration. If several mappings match one rule, only the last one is kept for
            // removal.
            CalendarCombo.KeyActionMapping timeToTab = null;
            CalendarCombo.KeyActionMapping timeBack = null;
            CalendarCombo.KeyActionMapping dateToTab = null;
            foreach (CalendarCombo.KeyActionMapping keyAction in dropDownCalendar.KeyActionMappings)
            {
                if (keyAction.KeyCode == Keys.Return && keyAction.ActionCode == CalendarComboAction.PerformValidation)
                {
                    dateToTab = keyAction;
                }
                else if (keyAction.KeyCode == Keys.Tab && keyAction.ActionCode == CalendarComboAction.PerformNextDate)
                {
                    timeToTab = keyAction;
                }
                else if (keyAction.KeyCode == Keys.Tab && keyAction.ActionCode == CalendarComboAction.PerformPreviousDate)
                {
                    timeBack = keyAction;
                }
            }

            // After these removals the editor no longer maps Tab to next or previous date, or
            // Return to validation. Those keys are left to the grid's own navigation.
            dropDownCalendar.KeyActionMappings.Remove(timeToTab);
            dropDownCalendar.KeyActionMappings.Remove(timeBack);
            dropDownCalendar.KeyActionMappings.Remove(dateToTab);

            return dropDownCalendar;
        }

        #endregion

        #region Overrides of CommonGrid

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            // Managed cleanup runs only when disposing from code, not from a finalizer.
            if (disposing)
            {
                foreach (var cachedDropDownCalendar in _cachedDropDownCalendars.Values)
                {
                    cachedDropDownCalendar.Dispose();
                }

                _cachedDropDownCalendars.Clear();

                if (components != null)
                {
                    components.Dispose();
                }
                // Detaching matters because a preference object that outlives the grid would
                // otherwise keep referencing it through these handlers.
                UnregisterPropertyChangedDelegates();
            }

            // Set before base.Dispose, so any re-entrant Dispose call made during base cleanup
            // returns at once.
            _disposed = true;
            base.Dispose(disposing);

            if (disposing)
            {
                // These event lists are disposed only after base.Dispose, once the base class has
                // finished with its own handlers.
                EventsOptimized.Dispose();
                Events.Dispose();
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Called after base.OnLeave, so an untouched template add row is removed once focus
            // has left the grid.
            RemoveEmptyTemplateRowIfPossible();
        }

        protected override void OnBeforeRowDeactivate(CancelEventArgs e)
        {
            base.OnBeforeRowDeactivate(e);
            // Removes an untouched template row before another row becomes active.
            RemoveEmptyTemplateRowIfPossible();
        }

        protected override void OnAfterRowCancelUpdate(RowEventArgs e)
        {
            base.OnAfterRowCancelUpdate(e);
            // For lists other than DataRowView or DataRow, a cancelled add row is deleted.
            // Template add rows are deleted whatever the source. Example: cancelling a new row on
            // an object list deletes it, while cancelling one on a DataView does not.
            if ((!(e.Row.ListObject is DataRowView) && !(e.Row.ListObject is DataRow) && e.Row.IsAddRow)
                || e.Row.IsTemplateAddRow)
            {
                if (GridStillInGoodState(e.Row))
                {
                    e.Row.Delete(false);
                }
            }
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // Skipped when any parent is in design mode. The pinned-column setup below still runs
            // in that case.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                SyncronizeWithCommonGridPreference(false);

                e.Layout.ScrollStyle = ScrollStyle.Immediate;
                e.Layout.ScrollBounds = ScrollBounds.ScrollToLastItem;

                // Remove-then-add keeps a single CellDataError subscription, even though this
                // method runs again for every new layout.
                CellDataError -= CommonPreferenceGrid_CellDataError;
                CellDataError += CommonPreferenceGrid_CellDataError;

                // Set default values for all columns in this grid
                foreach (UltraGridBand band in e.Layout.Bands)
                {
                    foreach (Column column in band.Columns)
                    {
                        AddDefaultDropDownCalendar(column);
                        SetDefaultIntegerFormat(column);
                        RegisterForColumnPropertyChanges(column);

                        // Run last, after the per-column defaults are set.
                        HideColumnIfInvisible(column);
                    }
                }

                RegisterForLayoutPropertyChanges();
            }

            if (AllowPinnedColumns)
            {
                foreach (var band in e.Layout.Bands)
                {
                    // Enables fixed headers on every band but hides the indicator, so no pin glyph
                    // appears until a column is pinned from the header menu.
                    band.Layout.UseFixedHeaders = true;
                    band.Layout.Override.FixedHeaderIndicator = FixedHeaderIndicator.None;
                }
            }

            // The base call comes after the defaults, so InitializeLayout handlers can override
            // them.
            base.OnInitializeLayout(e);

            if (ReadOnlyByColumnDisable)
            {
                // Runs after base.OnInitializeLayout, so the read-only activation takes precedence
                // over any CellActivation that handlers set.
                OnReadOnlyByColumnDisableChanged();
            }
        }

        private static void HideColumnIfInvisible(Column column)
        {
            PropertyDescriptor descriptor = column.PropertyDescriptor;
            // Columns without a property descriptor are left as they are. Matching columns are
            // hidden and also removed from the column chooser, so users cannot show them again.
            if (descriptor != null && descriptor.Attributes.Contains(InvisibleAttribute.Yes))
            {
                column.Hidden = true;
                column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
            }
        }

        // overriding this allows us to take advantage of our own error message
        // so no need to worry with conditional translation
        protected override void OnBeforeDisplayDataErrorTooltip(BeforeDisplayDataErrorTooltipEventArgs e)
        {
            // Translated before the base call, so the tooltip shows the translated text.
            e.TooltipText = GlossaryTerms.Instance.Translate(e.TooltipText, null, null);
            base.OnBeforeDisplayDataErrorTooltip(e);
        }

        protected override void OnBeforeCellListDropDown(CancelableCellEventArgs e)
        {
            // Only acts when neither the base nor a handler cancelled the dropdown.
            base.OnBeforeCellListDropDown(e);

            if (!e.Cancel)
            {
                DropDownCalendar dropdownCalendar = e.Cell.EditorComponentResolved as DropDownCalendar;

                // Only continue if the EditorComponentResolved is a DropDownCalendar
                // If it's not, continue no further, it's not our responsibility at this point
                if (dropdownCalendar != null)
                {
                    // Add the calendar/clock buttons (calendar button will be hidden by default)
                    dropdownCalendar.AddDefaultButtons();


                    CalendarComboEditor cellCalendarCombo = e.Cell.EditorResolved as CalendarComboEditor;
                    //Check to insureing cals to avoid "sync errors"
                    if (cellCalendarCombo != null && cellCalendarCombo.IsValid)
                    {
                        string calendarsCellText;
                        // Formats the editor's value with the calendar's own Format in the current
                        // culture. For example, with Format "d" this gives the culture's short
                        // date. The text box is rewritten only when the result differs from the
                        // cell text.
                        calendarsCellText = string.Format(Formatter.CurrentCulture, "{0:" + dropdownCalendar.Format + "}",cellCalendarCombo.Value);
                        if (calendarsCellText != e.Cell.Text) cellCalendarCombo.TextBox.Text = calendarsCellText;
                    }
                }
            }
        }


        protected override bool ProcessDialogKey(Keys keyData)
        {
            KeyEventArgs keyEventArgs = new KeyEventArgs(keyData);
            keyEventArgs.Handled = false;
            switch (keyData)
            {
                case Keys.Enter:
                    // Enter is treated as forward Tab only when the preference's EnterAsTab is
                    // set. Otherwise it goes straight to the base handler.
                    if (!CommonGridPreference.EnterAsTab)
                    {
                        break;
                    }
                    keyEventArgs.Handled = ProcessDirectionalTabs(UltraGridAction.NextCellInBand);
                    break;

                case Keys.Tab:
                    keyEventArgs.Handled = ProcessDirectionalTabs(UltraGridAction.NextCellInBand);
                    break;

                case Keys.Shift | Keys.Tab:
                    keyEventArgs.Handled = ProcessDirectionalTabs(UltraGridAction.PrevCellInBand);
                    break;
            }
            
            // Handled is true when focus stayed in the grid, either moved to another cell or held
            // in an edit that would not exit. At a grid boundary it stays false, and the base
            // handler can move focus to the next control.
            if (keyEventArgs.Handled)
            {
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }
        
        /// <summary>
        /// This is an attempt to allow the use of the TAB button to select nothing if pressed at the grid boundaries.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            base.Select(directed, forward);

            // Applies only to directed selection, such as tabbing into the grid, and only with
            // NextCell tab navigation, while the grid holds focus.
            if (directed && DisplayLayout.TabNavigation == TabNavigation.NextCell)
            {
                if (!ContainsFocus) return;

                // With no active cell, the first cell is activated, taken from the first row or
                // else the visible template add row. A group-by row stops the method before any
                // action.
                if (ActiveCell == null)
                {
                    UltraGridRow row = null;

                    if (Rows.Count > 0)
                    {
                        row = Rows[0];
                    }
                    else if (!Rows.TemplateAddRow.HiddenResolved)
                    {
                        row = Rows.TemplateAddRow;
                    }

                    if (row != null)
                    {
                        if (row.IsGroupByRow) return;

                        if (row.Cells.Count > 0)
                        {
                            ActiveCell = row.Cells[0];
                        }
                    }
                }

                if (forward)
                {
                    PerformAction(UltraGridAction.NextCell);
                }
                else
                {
                    // Shift+Tab into a grid whose bound list allows new rows uses PrevCellByTab.
                    // Other grids use PrevCell.
                    if (AllowAddNew())
                    {
                        PerformAction(UltraGridAction.PrevCellByTab);
                    }
                    else
                    {
                        PerformAction(UltraGridAction.PrevCell);
                    }
                }

                // Entering edit mode right away means tabbing into the grid lands in an editable
                // cell.
                PerformAction(UltraGridAction.EnterEditMode);
            }
        }

        private bool AllowAddNew()
        {
            // Accepts a DataSource that is an IBindingList directly, or a CurrencyManager whose
            // List is one. Example: a BindingList with AllowNew true gives true, while an array
            // gives false. A DataTable is not itself an IBindingList, so it also gives false.
            object source = DataSource;
            var list = source as IBindingList;
            if (list == null)
            {
                var currencyManager = source as CurrencyManager;
                if (currencyManager != null)
                {
                    list = currencyManager.List as IBindingList;
                }
            }

            if (list != null && list.AllowNew)
            {
                return true;
            }

            return false;
        }

        protected override void OnBeforeSortChange(BeforeSortChangeEventArgs e)
        {
            bool itWasUserInput = false;

            // Applies only when the proposed sort has exactly as many columns as the current one,
            // so adding a sort column is not affected.
            if (_allowSortTripleState && e.SortedColumns.Count > 0 && e.SortedColumns.Count == e.Band.SortedColumns.Count)
            {
                // if user is sorting by all the columns then check for ascending on descending order on all columns
                foreach (Column sortedColumnInBand in e.Band.SortedColumns)
                {
                    if (e.SortedColumns.Exists(sortedColumnInBand.Key))
                    {
                        Column column = e.SortedColumns[sortedColumnInBand.Key];
                        // Example: column A is currently Descending, and the user clicks it, which
                        // proposes Ascending. The mismatch removes A from the proposal, which
                        // clears its sort. The cycle becomes Ascending, Descending, none.
                        if (column != null && SortIndicator.Ascending == column.SortIndicator)
                        {
                            if (column.SortIndicator != sortedColumnInBand.SortIndicator)
                            {
                                e.SortedColumns.Remove(column);
                                itWasUserInput = true;
                            }
                        }
                    }
                }
            }

            base.OnBeforeSortChange(e);

            if (!e.Cancel && itWasUserInput)
            {
                // Rows are refreshed with InitializeRow fired again, but only when a column's sort
                // was removed and nothing cancelled the change.
                e.Band.Layout.Grid.Rows.Refresh(RefreshRow.FireInitializeRow);
            }
        }

        #endregion // Overrides of CommonGrid

        #region Private Methods

        private bool ProcessDirectionalTabs(UltraGridAction ultraGridAction)
        {
            // The cell is captured before the move, so the return value can tell whether the
            // action actually changed the active cell.
            var activeCell = ActiveCell;
            if (ActiveCell != null &&
                ActiveCell.CanEnterEditMode &&
                ActiveCell.DataChanged)
            {
                PerformAction(UltraGridAction.ExitEditMode);
                // If the cell stays in edit mode, the move is abandoned and true is returned,
                // which keeps focus on the cell. For example, CommonPreferenceGrid_CellDataError
                // sets StayInEditMode for a bad DateTime entry.
                if (activeCell.IsInEditMode)
                {
                    return true;
                }
            }
            PerformAction(ultraGridAction);
            PerformAction(UltraGridAction.EnterEditMode);
            // Returns false when the action left the same cell active, for example at the last
            // cell. ProcessDialogKey then falls back to the base handler.
            return activeCell != ActiveCell;
        }

        private void OnReadOnlyByColumnDisableChanged()
        {
            if (_readOnlyByColumnDisable)
            {
                // AllowUpdate is always set, but per-column activation is changed only while a
                // DataSource is bound. Columns are not available for that step before binding.
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            }
            else
            {
                DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
            }

            if (DataSource != null)
            {
                foreach (UltraGridBand band in DisplayLayout.Bands.All)
                {
                    foreach (UltraGridColumn column in band.Columns.All)
                    {
                        if (!column.Hidden)
                        {
                            Activation resolvedActivation;
                            if (_readOnlyByColumnDisable)
                            {
                                resolvedActivation = Activation.Disabled;
                            }
                            else
                            {
                                // When re-enabled, TabStop columns become editable and the others
                                // become NoEdit. Hidden columns keep whatever activation they
                                // already had.
                                resolvedActivation = column.TabStop ? Activation.AllowEdit : Activation.NoEdit;
                            }

                            if (column.CellActivation != resolvedActivation)
                            {
                                column.CellActivation = resolvedActivation;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true only when every link from the row's band through its layout and grid to the
        /// grid's DataSource is non-null. This guards deletions while the grid is being unbound.
        /// </summary>
        protected static bool GridStillInGoodState(UltraGridRow row)
        {
            if (row == null)
            {
                return false;
            }
            if (row.Band != null 
                && row.Band.Layout != null 
                && row.Band.Layout.Grid != null 
                && row.Band.Layout.Grid.DataSource != null)
            {
                return true;
            }
            return false;
        }

        private void RemoveEmptyTemplateRowIfPossible()
        {
            // Only an unmodified template add row from a list other than DataRowView or DataRow is
            // removed.
            if (ActiveRow != null &&
                ActiveRow.IsUnmodifiedTemplateAddRow &&
                !(ActiveRow.ListObject is DataRowView) &&
                !(ActiveRow.ListObject is DataRow) &&
                GridStillInGoodState(ActiveRow))
            {
                RemoveEmptyTemplateRowNow();
            }
        }

        /// <summary>
        /// Deletes the row that is active at the moment of the call. Subclasses can override this
        /// to change how the empty row is removed.
        /// </summary>
        protected virtual void RemoveEmptyTemplateRowNow()
        {
            ActiveRow.Delete(false);
        }

        #endregion

        #region Event Handlers

        private void CommonGridPreference_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a replaced GridOverride triggers a resync. Other preference properties, such as
            // EnterAsTab, are read when they are needed.
            if (e.PropertyName == "GridOverride")
            {
                SyncronizeWithCommonGridPreference(true);
            }
        }

        private void CommonGridPreference_SubObjectPropChanged(object sender, SubObjectPropertyChangedEventArgs e)
        {
            // Compared against the current GridOverride instance, so changes to properties inside
            // that object also resync the grid.
            if (sender == CommonGridPreference.GridOverride)
            {
                SyncronizeWithCommonGridPreference(true);
            }
        }

        private void Column_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange)
        {
            // The property id is passed on cast to PropertyIds. Column is null if the change
            // source is not a column.
            OnGridSettingsSaving(this, new GridSettingsSavingEventArgs((PropertyIds)propChange.PropId) { Column = propChange.Source as Column });
        }

        private void DisplayLayout_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange)
        {
            OnGridSettingsSaving(this, new GridSettingsSavingEventArgs((PropertyIds)propChange.PropId) { Layout = propChange.Source as UltraGridLayout });
        }

        private void CommonPreferenceGrid_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            // On a normal exit attempt, only columns typed exactly DateTime are kept in edit mode
            // with a message box. Nullable DateTime and other columns take the default error
            // handling. On a forced exit, only the error event is suppressed.
            if (!e.ForceExit)
            {
                if (ActiveCell != null && ActiveCell.Column.DataType == typeof(DateTime))
                {
                    e.StayInEditMode = true;
                    e.RaiseErrorEvent = false;
                    MessageBox.Show(this, ControlStrings.CommonPreferenceGrid_CellDataError_InvalidDateError, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            else
            {
                e.RaiseErrorEvent = false;
            }
        }

        public virtual void PromptForRowsDeletion(object sender, BeforeRowsDeletedEventArgs e)
        {
            // An already-cancelled deletion is left alone. Either read-only mode cancels the
            // deletion silently. Otherwise the grid's own prompt is replaced by PromptForDelete.
            if (!e.Cancel)
            {
                if (ReadOnlyByColumnDisable || ReadOnlyTemplateOnBottom)
                {
                    e.Cancel = true;
                    return;
                }

                if (e.DisplayPromptMsg)
                {
                    e.DisplayPromptMsg = false;
                    e.Cancel = PromptForDelete();
                }
            }
        }

        public bool PromptForDelete()
        {
            // Returns true when the user answers No, meaning the deletion should be cancelled.
            return MessageBox.Show(FindForm(), ControlStrings.CommonPreferenceGrid_PromptForDelete, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo) == DialogResult.No;
        }
        #endregion
    }
}
