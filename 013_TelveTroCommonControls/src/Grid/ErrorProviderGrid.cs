/*
 * Extends UltraGrid to show IDataErrorInfo errors: rows and bound cells whose list objects report
 * an error get the error-provider icon, and hovering over that icon shows the error text as a
 * tooltip. When the layout initializes, the grid fetches one CurrencyManager per band and
 * subscribes to each IBindingList's ListChanged. Any change then re-fires InitializeRow, which
 * recomputes the icons. For lists without change notification the grid refreshes on focus and on
 * mouse entry instead. ErrorOccurring lets handlers cancel an icon, and ErrorTextChanging lets
 * them rewrite the tooltip text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using TelveTro.Common;
using System.Drawing;
using Infragistics.Shared;

namespace TelveTro.Common.Controls.Grid {
    public class ErrorProviderGrid : UltraGrid {

        #region Private Fields

        /// <summary>
        /// One entry per band, each at its band's index. It holds the lists the grid is subscribed
        /// to, so the same lists can be unsubscribed later.
        /// </summary>
        private CurrencyManager[] _currencyManagers;
        /// <summary>
        /// Bitmap copy of the error-provider icon. Row selector images are compared against this
        /// instance to detect an error row.
        /// </summary>
        private readonly System.Drawing.Image _errorImage;
        private readonly System.Windows.Forms.ToolTip _toolTip;
        private readonly System.ComponentModel.Container components;

        #endregion

        #region Public Events

        // Public delegate for ErrorOccurring event.
        public event ErrorOccurringEventHandler ErrorOccurring;

        // Public delegate for ErrorTextChanging event.
        public event ErrorTextChangingEventHandler ErrorTextChanging;
        #endregion
        #region Instance Constructor/Destructor

        public ErrorProviderGrid() {
            using (ErrorProvider errorProvider = new ErrorProvider()) {
                // required for Windows.Forms Class Composition Designer support
                this.components = new System.ComponentModel.Container();

                // The icon is copied to a bitmap before the ErrorProvider is disposed at the end
                // of the using block, so the grid owns its image and disposes it in Dispose.
                _errorImage = errorProvider.Icon.ToBitmap();
                // Created inside the components container so it is disposed together with it.
                _toolTip = new System.Windows.Forms.ToolTip(this.components);

                // An empty array rather than null lets OnGotFocus and OnMouseEnterElement read
                // Length before any layout has been initialized.
                _currencyManagers = new CurrencyManager[0];
            }

            // Add draw filter to the grid.
            this.DrawFilter = new ErrorProviderGridDrawFilter();
        }
        #endregion
        #region Event Methods

        /// <summary>
        /// Handlers receive the same args instance and may set Cancel; callers read the flag after
        /// this returns.
        /// </summary>
        protected virtual void OnErrorOccurring(ErrorOccurringEventArgs e) {
            // If event handler is attached, raise event.
            if (this.ErrorOccurring != null)
                ErrorOccurring(this, e);

        }

        /// <summary>
        /// Handlers may replace Text; OnMouseEnterElement shows whatever Text holds afterwards.
        /// </summary>
        protected virtual void OnErrorTextChanging(ErrorTextChangingEventArgs e) {
            // If event handler is attached, raise event.
            if (this.ErrorTextChanging != null)
                ErrorTextChanging(this, e);

        }

        #endregion

        /// <summary>
        /// Registers the list changed delegates.
        /// </summary>
        /// <param name="bands">The bands.</param>
        /// <remarks>
        /// Registers the IBindingList.ListChanged event handler if
        /// the associated list implements the IBindingList interface.
        /// </remarks>
        ///
        private void RegisterListChangedDelegates(
            BandsCollection bands) {


            // To make sure always removing old currency managers,
            // call this method.
            //
            this.UnregisterListChangedDelegates();

            // Sized to the current band count. The previous managers were unsubscribed just above,
            // so only these lists stay hooked.
            _currencyManagers = new CurrencyManager[bands.Count];

            for (int i = 0; i < _currencyManagers.Length; i++) {
                // A band's binding path is its own key, prefixed by each ancestor band's key.
                var path = bands[i].Key;

                // Under a DataView the root band has no data member, so its path is empty and the
                // root key is never prefixed. For example, bands A and child B give paths "A" and
                // "A.B" for a DataSet, but "" and "B" for a DataView.
                if (i == 0 && this.DataSource is DataView)
                    path = "";

                for (UltraGridBand parent = bands[i].ParentBand;
                     parent != null;
                     parent = parent.ParentBand) {
                    // Apply .Net Binding : Add parent mapping name to childMapName

                    // for DataSet binding
                    //
                    if (parent != parent.Layout. Bands[0] || !(this.DataSource is DataView))
                        path = StringFormatter.Format("{0}.{1}",parent.Key, path);
                }

                // Looks up the CurrencyManager for this data source and path in the grid's
                // BindingContext.
                _currencyManagers[i] = (CurrencyManager)BindingContext[this.DataSource, path];
                IBindingList bindingList = _currencyManagers[i].List as IBindingList;
                // Lists that do not implement IBindingList cannot notify, so they are left to the
                // refreshes in OnGotFocus and OnMouseEnterElement.
                if (bindingList != null) {
                    bindingList.ListChanged += IBindingList_ListChanged;
                }
            }
        }

        /// <summary>
        /// Removes the list changed delegates.
        /// </summary>
        private void UnregisterListChangedDelegates() {
            // Lists that are not IBindingList are skipped here, just as they were when
            // subscribing.
            if (_currencyManagers != null) {
                foreach (CurrencyManager cm in _currencyManagers) {
                    IBindingList bindingList = cm.List as IBindingList;
                    if (bindingList != null) {
                        bindingList.ListChanged -= IBindingList_ListChanged;
                    }
                }
            }
        }


        #region Public Methods

        protected override void Dispose(bool disposing) {
            if (disposing) {

                if (components != null) {
                    components.Dispose();
                }
                if (_errorImage != null) {
                    _errorImage.Dispose();
                }
                // Detaches from the bound lists so their ListChanged events no longer reference or
                // call into this grid.
                UnregisterListChangedDelegates();
            }
            base.Dispose(disposing);
        }

        #endregion



        #region Public Overrides

        // Overridden to watch the bound lists for changes.
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e) {
            base.OnInitializeLayout(e);

            // Skipped at design time, so only running grids subscribe to their lists.
            if (!DesignMode) {
                RegisterListChangedDelegates(e.Layout.Bands);
            }
        }

        // Overridden to add error functionality.
        protected override void OnInitializeRow(InitializeRowEventArgs e) {
            base.OnInitializeRow(e);

            // Initialize row's error icon
            //
            if (!DesignMode) {
                // Only list objects implementing IDataErrorInfo get icons. Other rows keep the
                // appearance they already have.
                IDataErrorInfo dataErrorInfo = e.Row.ListObject as IDataErrorInfo;

                // Initialize row's error icon
                //
                if (dataErrorInfo != null) {
                    // Get row level error status
                    //
                    string error = dataErrorInfo.Error;

                    // Raise cancelable error occurring event for row
                    //
                    ErrorOccurringEventArgs originalErrorOccurringEventArgs = new ErrorOccurringEventArgs(e.Row, null);

                    // The row-level event has a null column. If a handler cancels it, the row is
                    // treated as error-free.
                    OnErrorOccurring(originalErrorOccurringEventArgs);

                    // Check cancel flag.
                    //
                    if (originalErrorOccurringEventArgs.Cancel)
                        error = "";

                    // An empty error string clears the icon. A non-empty one sets the shared
                    // bitmap, which OnMouseEnterElement later recognizes.
                    if (error.Length == 0) {
                        // Don't have any error so, reset error icon
                        //
                        e.Row.RowSelectorAppearance.ResetImage();
                    }
                    else {
                        // Set error icon
                        //
                        e.Row.RowSelectorAppearance.Image = _errorImage;
                    }

                    // Initialize cell's error icon
                    //
                    using (ColumnEnumerator columnEnumerator = e.Row.Band.Columns.GetEnumerator()) {
                        while (columnEnumerator.MoveNext()) {
                            UltraGridColumn column = columnEnumerator.Current;

                            // Unbound and chaptered (child-band) columns have no field to look up
                            // through the IDataErrorInfo indexer, so they are skipped.
                            if (column.IsBound && !column.IsChaptered) {
                                UltraGridCell cell = e.Row.Cells[column];

                                // Get column level error status
                                //
                                error = dataErrorInfo[column.Key];

                                // Raise cancelable error occurring event for column
                                //
                                originalErrorOccurringEventArgs = new ErrorOccurringEventArgs(e.Row, column);

                                // Each cell raises its own cancelable event, so a handler can hide
                                // one column's icon while keeping the others.
                                OnErrorOccurring(originalErrorOccurringEventArgs);

                                // Check cancel flag.
                                //
                                if (originalErrorOccurringEventArgs.Cancel)
                                    error = "";

                                if (error.Length == 0) {
                                    // Don't have any error so, reset error icon
                                    //
                                    cell.Appearance.ResetImage();
                                }
                                else {
                                    // Set error icon
                                    //
                                    cell.Appearance.Image = _errorImage;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Overridden to refresh to reflect the latest validation status on my IBindingList.ListChanged.
        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);

            // Lists without ListChanged give no signal when their validation changes. So if any
            // band's list lacks IBindingList, every row re-fires InitializeRow on focus. One
            // refresh covers all bands, hence the break.
            if (_currencyManagers.Length > 0) {
                foreach (CurrencyManager currencyManager in _currencyManagers) {
                    if (!(currencyManager.List is IBindingList)) {
                        Rows.Refresh(RefreshRow.FireInitializeRow, true);
                        break;
                    }
                }
            }
        }

        #endregion

        protected override void OnMouseEnterElement(UIElementEventArgs e) {
            base.OnMouseEnterElement(e);

            if (DesignMode)
                return;

            // The same refresh as in OnGotFocus, run for every element the mouse enters, so
            // non-notifying lists show current icons before a tooltip is chosen.
            if (_currencyManagers.Length > 0) {
                foreach (CurrencyManager currencyManager in _currencyManagers) {
                    if (!(currencyManager.List is IBindingList)) {
                        Rows.Refresh(RefreshRow.FireInitializeRow, true);
                        break;
                    }
                }
            }

            // if row selector
            if (e.Element is RowSelectorUIElement rowSelectorElem) {
                // if error occurred..
                if (rowSelectorElem .Row.RowSelectorAppearance  != null &&
                    rowSelectorElem.       Row.RowSelectorAppearance.Image !=  null &&
                    _errorImage != null && rowSelectorElem.Row.RowSelectorAppearance.Image.Equals(_errorImage) &&
                    rowSelectorElem.Row.ListObject is IDataErrorInfo ) {
                    // The row counts as in error only when its selector image is the shared error
                    // bitmap. The tooltip text is the row's Error string, possibly rewritten by an
                    // ErrorTextChanging handler.
                    var dataErrorInfo = (IDataErrorInfo)rowSelectorElem.Row.ListObject;

                    // Raise cancelable error message changing event.
                    var args = new ErrorTextChangingEventArgs(rowSelectorElem.Row, null, dataErrorInfo.Error);
                    OnErrorTextChanging(args);
                    string text = args.Text;
                    if (text.Length >= 0) {
                        // A zero initial delay makes the tooltip appear as soon as the pointer
                        // rests on the icon.
                        _toolTip.InitialDelay = 0;
                        _toolTip.SetToolTip(rowSelectorElem.Control, text);
                    }
                }
            }

            // if cell image
            else if (e.Element is ImageUIElement imageUIElem) {
                // An image element counts only when it lies inside a cell. Its text comes from the
                // IDataErrorInfo indexer for that cell's column key.
                if (imageUIElem. GetAncestor (typeof (CellUIElement)) is CellUIElement cellUIElement) {
                    // if error occurred..
                    if (cellUIElement.Row.ListObject is IDataErrorInfo dataErrorInfo
                        && cellUIElement.Column.IsBound) {

                        // Raise cancelable error occurring event for cell image.
                        var args = new ErrorTextChangingEventArgs(cellUIElement.Row, cellUIElement.Column, dataErrorInfo[cellUIElement.Column.Key]);
                        OnErrorTextChanging(args);

                        // The tooltip is reassigned only when the text differs from what the
                        // control already shows.
                        if (args.Text.Length >= 0
                            && _toolTip.GetToolTip(cellUIElement.Control) != args.Text) {
                            _toolTip.InitialDelay = 0;
                            _toolTip.SetToolTip(cellUIElement.Control, args.Text);
                        }
                    }
                }
            }
            else
                _toolTip.RemoveAll();
        }

        #region Private Methods

        // Refreshes the grid control when the attached list notifies that its data was changed.
        private void IBindingList_ListChanged(object sender, ListChangedEventArgs e) {
            // Re-fires InitializeRow for all rows, including descendant bands, so OnInitializeRow
            // recomputes every error icon after any list change.
            Rows.Refresh(RefreshRow.FireInitializeRow, true);
        }

        #endregion

    }


    /// <summary>
    /// Adds a focus rectangle around the check box of the active cell; ErrorProviderGrid installs
    /// it as its DrawFilter.
    /// </summary>
    public class ErrorProviderGridDrawFilter : IUIElementDrawFilter {
        #region IUIElementDrawFilter interface members

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParameters) {
            // Only check indicator elements are filtered, and only in the phase after focus
            // drawing, so all other elements draw normally.
            if (drawParameters.Element is CheckIndicatorUIElement)
                return DrawPhase.AfterDrawFocus;
            return DrawPhase.None;

        }

        public bool DrawElement(
            DrawPhase drawPhase, ref UIElementDrawParams drawParameters) {
            // Draw focus rect for focused cell with CheckIndicator.
            if (drawPhase == DrawPhase.AfterDrawFocus) {
                UltraGridCell cell = (UltraGridCell)           drawParameters.Element.GetContext(typeof(UltraGridCell));

                if (cell != null && cell.Activated) {
                    // Shrinks the rectangle by one pixel on each side: an element at (0,0) sized
                    // 16×16 gets a focus rectangle at (1,1) sized 14×14.
                    Rectangle rect = drawParameters.Element. Rect;
                    rect.Offset(1, 1);
                    rect.Width -= 2;
                    rect.Height -= 2;
                    drawParameters.DrawFocusRectangle(rect);
                }
            }

            // Returning false keeps the default drawing for this phase.
            return false;
        }
        #endregion
    }

}
