/*
 * Builds a two-pane setup screen: a read-only list grid docked on one side, a splitter, and a
 * detail area whose bottom strip holds Enter, Cancel and Done buttons. Row changes in the list
 * drive the detail pane. Before a row is left, pending edits are saved, and a failed save keeps
 * the user on that row. The new row's integer key is then loaded, either during activation or,
 * when LoadOnActivate is set, after activation through a restartable delay timer. The edit state
 * switches which buttons are enabled and sets the form's accept and cancel buttons, while grid
 * sorting is exposed as cancellable SortChanging and SortChanged events. Splitter position and
 * grid layout go through settings objects built from the parent control's name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
    {
        public class DoubleSetupControl : SelectionGridControl, IOnTheFlyControl
        {
            private IContainer components;
            /// <summary>
            /// Width used by LayoutButtons to place the buttons from the right edge; each button
            /// takes ButtonWidth plus ButtonPadding, so 80 pixels per step.
            /// </summary>
            private const int ButtonWidth = 75;
            private const int ButtonPadding = 5;
            /// <summary>
            /// Created once in SetLinkInfo and null until then; the SplitterMoved handler that
            /// writes to it is only attached after it exists.
            /// </summary>
            private CommonSplitterSettings _splitterSettings;

            /// <summary>
            /// Set to true only for the scope of Sort through BoundTo, so the grid's own before and
            /// after sort handlers return early while columns are being rearranged in code.
            /// </summary>
            private readonly DynamicallyBindable<bool> _ignoreSortEvents = new DynamicallyBindable<bool>(false);
            /// <summary>
            /// Set by OnAdding and cleared in ListAfterRowActivate; while set, leaving a row skips
            /// the save check and activating a row skips the immediate item load.
            /// </summary>
            private bool _suspendBeforeRowChangeEvents;
            /// <summary>
            /// True only while LoadItem or ActivateRow(column, value) searches the rows;
            /// ListAfterRowActivate then loads at once instead of starting the delay timer.
            /// </summary>
            private bool _loadingItem;
            /// <summary>
            /// Starts as DockStyle.None and only changes in DockListPaneAtNewPosition; preferred
            /// size, splitter minimum and the resize rules all branch on it.
            /// </summary>
            private DockStyle _lastDockPosition;
            private bool _loadOnActivate;
            /// <summary>
            /// Once set by a PositionDelay of zero or less, the PositionDelay getter reports 0 and
            /// ListAfterRowActivate loads rows immediately.
            /// </summary>
            private bool _positionDelayTimerOff;

            protected System.Windows.Forms.Panel _detailPanel;
            protected System.Windows.Forms.Panel _detailCenterPanel;
            protected System.Windows.Forms.Panel _detailTopPanel;
            private System.Windows.Forms.Splitter _splitter1;
            private OutlookNavPaneHeaderLabel _listDockTextLabel;
            protected System.Windows.Forms.Panel _detailBottomPanel;
            protected System.Windows.Forms.FlowLayoutPanel _detailButtonPanel;
            protected System.Windows.Forms.Button _cancelButton;
            protected System.Windows.Forms.Button _enterButton;
            protected System.Windows.Forms.Panel _detailBorderPanel;
            protected System.Windows.Forms.Button _doneButton;
            /// <summary>
            /// One-shot debounce timer: restarted on every row activation when LoadOnActivate is
            /// on, and stopped in its own Tick handler.
            /// </summary>
            private System.Windows.Forms.Timer _positionDelayTimer;

            /// <summary>
            /// Set at the end of Dispose; most public members check it and throw
            /// ObjectDisposedException, and the button handlers do nothing once it is set.
            /// </summary>
            private bool _disposed;
            private bool _listVisible = true;
            private bool _doneButtonVisible;
            /// <summary>
            /// Only stored and returned here; nothing else in this class reads it.
            /// </summary>
            private ScreenBase _screenBase;
            /// <summary>
            /// The three Allow flags are read only in OnEditStateChanged, so a change shows on the
            /// buttons at the next edit state change.
            /// </summary>
            private bool _allowAdd = true;
            private bool _allowEdit = true;
            private bool _allowDelete = true;

            public DoubleSetupControl()
                {
                InitializeComponent();

                // Removed again in Dispose so the theme event does not keep calling RefreshColors
                // on a disposed control.
                XPThemes.ThemeChanged += XPThemes_ThemeChanged;
                _listUltraGrid.BeforeRowDeactivate += ListBeforeRowDeactivate;
                _listUltraGrid.BeforeRowActivate += ListBeforeRowActivate;
                _listUltraGrid.AfterRowActivate += ListAfterRowActivate;

                // Removing each handler before adding it leaves exactly one subscription, even if
                // the handler was attached earlier.
                _addButton.Click -= _addButton_Click;
                _addButton.Click += _addButton_Click;
                _editButton.Click -= _editButton_Click;
                _editButton.Click += _editButton_Click;
                _deleteButton.Click -= _deleteButton_Click;
                _deleteButton.Click += _deleteButton_Click;
                }

            protected override void Dispose(bool disposing)
                {
                // The lock plus the _disposed check make a second Dispose call return at once; the
                // finally block runs base.Dispose and sets the flag even if releasing components
                // throws.
                lock (this)
                    {
                    if (_disposed)
                        {
                        return;
                        }

                    try
                        {
                        if (disposing)
                            {
                            if (components != null)
                                {
                                components.Dispose();
                                }

                            XPThemes.ThemeChanged -= XPThemes_ThemeChanged;
                            _cancelButton.Click -= _cancelButton_Click;
                            }
                        }
                    finally
                        {
                        base.Dispose(disposing);
                        _disposed = true;
                        }
                    }
                }

            /// <summary>
            /// Builds the control tree: the inherited list panel docked left, a splitter, and a
            /// fill-docked detail panel that nests border, top and center panels above a bottom
            /// panel. The bottom panel holds a right-docked, right-to-left flow of Done, Cancel and
            /// Enter. The list grid is set to a single band with single-row selection, no editing
            /// and multi-column header sorting. The timer's 500 ms interval is the default
            /// PositionDelay. The SetChildIndex calls fix the z-order, which decides the order in
            /// which docked controls claim their space.
            /// </summary>
            private void InitializeComponent()
                {
                components = new System.ComponentModel.Container();
                Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
                Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
                _detailPanel = new System.Windows.Forms.Panel();
                _detailBorderPanel = new System.Windows.Forms.Panel();
                _detailCenterPanel = new System.Windows.Forms.Panel();
                _detailTopPanel = new System.Windows.Forms.Panel();
                _detailBottomPanel = new System.Windows.Forms.Panel();
                _detailButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
                _doneButton = new System.Windows.Forms.Button();
                _cancelButton = new System.Windows.Forms.Button();
                _enterButton = new System.Windows.Forms.Button();
                _splitter1 = new System.Windows.Forms.Splitter();
                _listDockTextLabel = new OutlookNavPaneHeaderLabel();
                _positionDelayTimer = new System.Windows.Forms.Timer(components);
                _listPanel.SuspendLayout();
                _listCenterPanel.SuspendLayout();
                ((ISupportInitialize)_listUltraGrid).BeginInit();
                _listBorderPanel.SuspendLayout();
                _detailPanel.SuspendLayout();
                _detailBorderPanel.SuspendLayout();
                _detailBottomPanel.SuspendLayout();
                _detailButtonPanel.SuspendLayout();
                SuspendLayout();
                //
                // _listPanel
                //
                _listPanel.Dock = System.Windows.Forms.DockStyle.Left;
                _listPanel.Location = new System.Drawing.Point(0, 26);
                _listPanel.Size = new System.Drawing.Size(212, 474);
                //
                // _listCenterPanel
                //
                _listCenterPanel.Size = new System.Drawing.Size(210, 412);
                //
                // _listUltraGrid
                //
                _listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
                _listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
                _listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
                _listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
                _listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
                _listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
                _listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
                _listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
                _listUltraGrid.DisplayLayout.Override.NullText = "";
                rowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
                _listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
                rowAppearance.BackColor = System.Drawing.SystemColors.Window;
                rowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
                _listUltraGrid.DisplayLayout.Override.RowAppearance = rowAppearance;
                _listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
                _listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
                _listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
                _listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
                _listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
                _listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
                _listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
                _listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
                _listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
                _listUltraGrid.ReadOnlyTemplateOnBottom = false;
                _listUltraGrid.Size = new System.Drawing.Size(210, 412);
                _listUltraGrid.InitializeLayout += ListInitializeLayout;
                _listUltraGrid.BeforeSortChange += _listUltraGrid_BeforeSortChange;
                _listUltraGrid.AfterSortChange += _listUltraGrid_AfterSortChange;
                _listUltraGrid.DoubleClick += _listUltraGrid_DoubleClick;
                //
                // _listBorderPanel
                //
                _listBorderPanel.Size = new System.Drawing.Size(212, 443);
                //
                // _detailPanel
                //
                _detailPanel.Controls.Add(_detailBorderPanel);
                _detailPanel.Controls.Add(_detailBottomPanel);
                _detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                _detailPanel.Location = new System.Drawing.Point(212, 26);
                _detailPanel.Name = "_detailPanel";
                _detailPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
                _detailPanel.Size = new System.Drawing.Size(380, 474);
                _detailPanel.TabIndex = 3;
                //
                // _detailBorderPanel
                //
                _detailBorderPanel.Controls.Add(_detailCenterPanel);
                _detailBorderPanel.Controls.Add(_detailTopPanel);
                _detailBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                _detailBorderPanel.Location = new System.Drawing.Point(0, 0);
                _detailBorderPanel.Name = "_detailBorderPanel";
                _detailBorderPanel.Padding = new System.Windows.Forms.Padding(1);
                _detailBorderPanel.Size = new System.Drawing.Size(376, 443);
                _detailBorderPanel.TabIndex = 3;
                //
                // _detailCenterPanel
                //
                _detailCenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                _detailCenterPanel.Location = new System.Drawing.Point(1, 33);
                _detailCenterPanel.Name = "_detailCenterPanel";
                _detailCenterPanel.Padding = new System.Windows.Forms.Padding(5);
                _detailCenterPanel.Size = new System.Drawing.Size(374, 409);
                _detailCenterPanel.TabIndex = 2;
                //
                // _detailTopPanel
                //
                _detailTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
                _detailTopPanel.Location = new System.Drawing.Point(1, 1);
                _detailTopPanel.Name = "_detailTopPanel";
                _detailTopPanel.Size = new System.Drawing.Size(374, 32);
                _detailTopPanel.TabIndex = 1;
                //
                // _detailBottomPanel
                //
                _detailBottomPanel.Controls.Add(_detailButtonPanel);
                _detailBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
                _detailBottomPanel.Location = new System.Drawing.Point(0, 443);
                _detailBottomPanel.Name = "_detailBottomPanel";
                _detailBottomPanel.Size = new System.Drawing.Size(376, 31);
                _detailBottomPanel.TabIndex = 5;
                //
                // _detailButtonPanel
                //
                _detailButtonPanel.AutoSize = true;
                _detailButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                _detailButtonPanel.BackColor = System.Drawing.Color.Transparent;
                _detailButtonPanel.Controls.Add(_doneButton);
                _detailButtonPanel.Controls.Add(_cancelButton);
                _detailButtonPanel.Controls.Add(_enterButton);
                _detailButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
                _detailButtonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
                _detailButtonPanel.Location = new System.Drawing.Point(133, 0);
                _detailButtonPanel.Margin = new System.Windows.Forms.Padding(0);
                _detailButtonPanel.Name = "_detailButtonPanel";
                _detailButtonPanel.Size = new System.Drawing.Size(243, 31);
                _detailButtonPanel.TabIndex = 5;
                _detailButtonPanel.WrapContents = false;
                //
                // _doneButton
                //
                _doneButton.AutoSize = true;
                _doneButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                _doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
                _doneButton.Location = new System.Drawing.Point(165, 3);
                _doneButton.MinimumSize = new System.Drawing.Size(ButtonWidth, 23);
                _doneButton.Name = "_doneButton";
                _doneButton.Size = new System.Drawing.Size(ButtonWidth, 23);
                _doneButton.TabIndex = 4;
                _doneButton.Visible = false;
                _doneButton.Click += _doneButton_Click;
                //
                // _cancelButton
                //
                _cancelButton.AutoSize = true;
                _cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
                _cancelButton.Location = new System.Drawing.Point(84, 3);
                _cancelButton.MinimumSize = new System.Drawing.Size(ButtonWidth, 23);
                _cancelButton.Name = "_cancelButton";
                _cancelButton.Size = new System.Drawing.Size(ButtonWidth, 23);
                _cancelButton.TabIndex = 3;
                _cancelButton.Click += _cancelButton_Click;
                //
                // _enterButton
                //
                _enterButton.AutoSize = true;
                _enterButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                _enterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
                _enterButton.Location = new System.Drawing.Point(3, 3);
                _enterButton.MinimumSize = new System.Drawing.Size(ButtonWidth, 23);
                _enterButton.Name = "_enterButton";
                _enterButton.Size = new System.Drawing.Size(ButtonWidth, 23);
                _enterButton.TabIndex = 2;
                _enterButton.Click += _enterButton_Click;
                //
                // _splitter1
                //
                _splitter1.Location = new System.Drawing.Point(212, 26);
                _splitter1.MinSize = 208;
                _splitter1.Name = "_splitter1";
                _splitter1.Size = new System.Drawing.Size(4, 474);
                _splitter1.TabIndex = 4;
                _splitter1.TabStop = false;
                //
                // _listDockTextLabel
                //
                _listDockTextLabel.Dock = System.Windows.Forms.DockStyle.Top;
                _listDockTextLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                _listDockTextLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
                _listDockTextLabel.Location = new System.Drawing.Point(0, 0);
                _listDockTextLabel.Name = "_listDockTextLabel";
                _listDockTextLabel.Size = new System.Drawing.Size(592, 26);
                _listDockTextLabel.TabIndex = 0;
                _listDockTextLabel.TabStop = false;
                //
                // _positionDelayTimer
                //
                _positionDelayTimer.Interval = 500;
                _positionDelayTimer.Tick += _positionDelayTimer_Tick;
                //
                // DoubleSetupControl
                //
                AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                Controls.Add(_splitter1);
                Controls.Add(_detailPanel);
                Controls.Add(_listDockTextLabel);
                Name = "DoubleSetupControl";
                Size = new System.Drawing.Size(592, 500);
                Controls.SetChildIndex(_listDockTextLabel, 0);
                Controls.SetChildIndex(_listPanel, 0);
                Controls.SetChildIndex(_detailPanel, 0);
                Controls.SetChildIndex(_splitter1, 0);
                _listPanel.ResumeLayout(false);
                _listCenterPanel.ResumeLayout(false);
                ((ISupportInitialize)_listUltraGrid).EndInit();
                _listBorderPanel.ResumeLayout(false);
                _detailPanel.ResumeLayout(false);
                _detailBorderPanel.ResumeLayout(false);
                _detailBottomPanel.ResumeLayout(false);
                _detailBottomPanel.PerformLayout();
                _detailButtonPanel.ResumeLayout(false);
                _detailButtonPanel.PerformLayout();
                ResumeLayout(false);
                }

            /// <summary>
            /// Plain stored reference with no side effects.
            /// </summary>
            [DefaultValue(null)]
            public ScreenBase ControlsScreenBase
                {
                get { return _screenBase; }
                set { _screenBase = value; }
                }
            /// <summary>
            /// Overridable flag; always true here.
            /// </summary>
            public virtual bool ScreenHasListPane
                {
                get { return true; }
                }

            /// <summary>
            /// Text of the header label above both panes; reading or writing it after disposal
            /// throws.
            /// </summary>
            [Browsable(true)]
            [DefaultValue("")]
            public string ListDockText
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _listDockTextLabel.Text;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    _listDockTextLabel.Text = value;
                    }
                }

            /// <summary>
            /// Shows or hides the header label; after disposal both accessors throw.
            /// </summary>
            [Browsable(true)]
            [DefaultValue(true)]
            public bool ListDockTextVisible
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _listDockTextLabel.Visible;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    _listDockTextLabel.Visible = value;
                    }
                }

            /// <summary>
            /// Besides showing the Done button together with DoneButtonVisible, this decides
            /// whether Enter and Cancel also raise OK and Cancel: they do only while the list is
            /// hidden.
            /// </summary>
            [Category("Appearance")]
            [Bindable(true)]
            [Browsable(true)]
            [DefaultValue(true)]
            [Description("Show the list.")]
            public bool ListVisible
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _listVisible;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    // Only a real change raises ListVisibleChanged and re-runs LayoutButtons;
                    // setting the same value does nothing.
                    if (value != _listVisible)
                        {
                        _listVisible = value;
                        OnListVisibleChanged(EventArgs.Empty);
                        }
                    }
                }

            [Category("Property Changed")]
            public event EventHandler ListVisibleChanged;

            /// <summary>
            /// The Done button is visible only when both this flag and ListVisible are true; a
            /// change re-runs LayoutButtons and raises DoneButtonVisibleChanged.
            /// </summary>
            [Category("Appearance")]
            [Bindable(true)]
            [Browsable(true)]
            [DefaultValue(false)]
            [Description("Show the Done button when the List is visible.")]
            public bool DoneButtonVisible
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _doneButtonVisible;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    if (value != _doneButtonVisible)
                        {
                        _doneButtonVisible = value;
                        OnDoneButtonVisibleChanged(EventArgs.Empty);
                        }
                    }
                }

            [Category("Property Changed")]
            public event EventHandler DoneButtonVisibleChanged;

            /// <summary>
            /// Always true for this control.
            /// </summary>
            [Bindable(false)]
            [Browsable(false)]
            public bool HasList
                {
                get { return true; }
                }

            /// <summary>
            /// Changing this does not touch the Add button at once; OnEditStateChanged applies it
            /// on the next edit state change.
            /// </summary>
            [Category("Behavior")]
            [Browsable(true)]
            [DefaultValue(true)]
            [Description("Allow adding of new items.")]
            public bool AllowAdd
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _allowAdd;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    _allowAdd = value;
                    }
                }

            [Category("Behavior")]
            [Browsable(true)]
            [DefaultValue(true)]
            [Description("Allow editing of items.")]
            public bool AllowEdit
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _allowEdit;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    _allowEdit = value;
                    }
                }

            [Category("Behavior")]
            [Browsable(true)]
            [DefaultValue(true)]
            [Description("Allow deleting of items.")]
            public bool AllowDelete
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _allowDelete;
                    }
                set
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    _allowDelete = value;
                    }
                }

            /// <summary>
            /// Returns the data object bound to the active grid row, or null when no row is active.
            /// </summary>
            public object ActiveListObject
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    if (_listUltraGrid.ActiveRow == null)
                        {
                        return null;
                        }
                    return _listUltraGrid.ActiveRow.ListObject;
                    }
                }

            /// <summary>
            /// True only while LoadItem(column, key) or ActivateRow(column, value) is scanning
            /// rows.
            /// </summary>
            public bool IsLoadingItem
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return _loadingItem;
                    }
                }

            /// <summary>
            /// When false, the item loads in BeforeRowActivate, before the row becomes active; when
            /// true, it loads after activation, either at once or through the delay timer.
            /// </summary>
            [Category("Behavior")]
            [Browsable(true)]
            [DefaultValue(false)]
            [Description("True to load the item when the list item becomes active.")]
            public bool LoadOnActivate
                {
                get { return _loadOnActivate; }
                set { _loadOnActivate = value; }
                }
            /// <summary>
            /// Zero or less sets the off flag and leaves the timer interval as it was. A positive
            /// value becomes the timer interval; for example 250 makes a row load 250 ms after the
            /// last activation.
            /// </summary>
            [Category("Behavior")]
            [Browsable(true)]
            [DefaultValue(500)]
            [Description("The delay before changing to a new row if LoadOnActivate is true.")]
            public int PositionDelay
                {
                get { return _positionDelayTimerOff ? 0 : _positionDelayTimer.Interval; }
                set
                    {
                    if (value <= 0)
                        {
                        _positionDelayTimerOff = true;
                        }
                    else
                        {
                        _positionDelayTimer.Interval = value;
                        }
                    }
                }

            [Category("Action")]
            public event EventHandler Close;
            [Category("Action")]
            public event EventHandler Cancel;
            [Category("Action")]
            public event EventHandler OK;

            /// <summary>
            /// Key for storing SortChanging handlers in the component's Events list rather than in
            /// a field.
            /// </summary>
            private static readonly object SortChangingEventKey = new object();
            public event EventHandler<SortChangingEventArgs> SortChanging
                {
                add { Events.AddHandler(SortChangingEventKey, value); }
                remove { Events.RemoveHandler(SortChangingEventKey, value); }
                }
            protected virtual void OnSortChanging(SortChangingEventArgs e)
                {
                var handler = (EventHandler<SortChangingEventArgs>)Events[SortChangingEventKey];
                if (handler != null)
                    {
                    handler(this, e);
                    }
                }
            /// <summary>
            /// Turns the grid's pending sorted columns into SortElements (column key plus an
            /// ascending flag) and lets subscribers cancel the grid's sort by setting Cancel.
            /// </summary>
            private void _listUltraGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
                {
                if (_ignoreSortEvents.Value)
                    {
                    return;
                    }

                var eSortChanging = new SortChangingEventArgs(e.SortedColumns.Cast<UltraGridColumn>()
                    .Select(col => new SortElement(col.Key, col.SortIndicator == SortIndicator.Ascending)));
                OnSortChanging(eSortChanging);
                if (eSortChanging.Cancel)
                    {
                    e.Cancel = true;
                    }
                }

            private static readonly object SortChangedEventKey = new object();
            public event EventHandler<SortChangedEventArgs> SortChanged
                {
                add { Events.AddHandler(SortChangedEventKey, value); }
                remove { Events.RemoveHandler(SortChangedEventKey, value); }
                }
            protected virtual void OnSortChanged(SortChangedEventArgs e)
                {
                var handler = (EventHandler<SortChangedEventArgs>)Events[SortChangedEventKey];
                if (handler != null)
                    {
                    handler(this, e);
                    }
                }
            /// <summary>
            /// Reports the grid's new sort order after a user sort; skipped while Sort applies an
            /// order in code.
            /// </summary>
            private void _listUltraGrid_AfterSortChange(object sender, BandEventArgs e)
                {
                if (_ignoreSortEvents.Value)
                    {
                    return;
                    }

                var eSortChanged = new SortChangedEventArgs(e.Band.SortedColumns.Cast<UltraGridColumn>()
                    .Select(col => new SortElement(col.Key, col.SortIndicator == SortIndicator.Ascending)));
                OnSortChanged(eSortChanged);
                }
            /// <summary>
            /// Raises SortChanging first; if a handler cancels, it returns false and leaves the
            /// grid unchanged. Otherwise it replaces the grid's sorted columns while the ignore
            /// flag is bound, so the grid's own sort handlers don't raise a second pair of events.
            /// It then raises SortChanged once and returns true. An empty sequence clears all
            /// sorting.
            /// </summary>
            public bool Sort(IEnumerable<SortElement> sortElements)
                {
                var eSortChanging = new SortChangingEventArgs(sortElements);
                OnSortChanging(eSortChanging);
                if (eSortChanging.Cancel)
                    {
                    return false;
                    }

                using (_ignoreSortEvents.BoundTo(true))
                    {
                    var sortedColumns = _listUltraGrid.DisplayLayout.Bands[0].SortedColumns;
                    sortedColumns.Clear();
                    foreach (var sortElement in sortElements)
                        {
                        // The second argument to Add means descending, hence the negation. Element
                        // order becomes sort priority, so [("description", true)] sorts by
                        // description ascending.
                        sortedColumns.Add(sortElement.Key, !sortElement.IsAscending);
                        }
                    }

                OnSortChanged(new SortChangedEventArgs(sortElements));
                return true;
                }

            /// <summary>
            /// Re-docks the list pane and its splitter and resizes the list when its orientation
            /// flips. The list size is read before re-docking so it can be compared with the size
            /// after.
            /// </summary>
            public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
                {
                #region Set Panel Size When Docking Position Changes

                int nTempPanelWidth = _listPanel.DisplayRectangle.Width;
                int nTempPanelHeight = _listPanel.DisplayRectangle.Height;

                _listPanel.Dock = newPosition;

                // Order of docking is important
                if (!(newPosition == DockStyle.None))
                    {
                    // The splitter takes the same side as the list so it stays next to it; None
                    // leaves the splitter's dock unchanged.
                    _splitter1.Dock = newPosition;
                    }

                // Do resize if panel just changed orientation from left/right to top/bottom
                if (bForceResize || _lastDockPosition == DockStyle.Left || _lastDockPosition == DockStyle.Right)
                    {
                    if (newPosition == DockStyle.Top || newPosition == DockStyle.Bottom)
                        {
                        // The list is shrunk only if re-docking did not already reduce its height.
                        // Example: old height 474 becomes 237 when forced and 158 otherwise.
                        if (nTempPanelHeight <= _listPanel.DisplayRectangle.Height)
                            {
                            if (bForceResize)
                                {
                                _listPanel.ClientSize = new Size(_listPanel.DisplayRectangle.Width, (nTempPanelHeight / 2));
                                }
                            else
                                {
                                _listPanel.ClientSize = new Size(_listPanel.DisplayRectangle.Width, (nTempPanelHeight / 3));
                                }
                            }
                        }
                    }

                if (_lastDockPosition == DockStyle.Top || _lastDockPosition == DockStyle.Bottom)
                    {
                    if (newPosition == DockStyle.Left || newPosition == DockStyle.Right)
                        {
                        // Going from top or bottom to left or right sets the width to a quarter of
                        // the old one. Example: 592 becomes 148, unless re-docking already made
                        // the panel narrower.
                        if (nTempPanelWidth <= _listPanel.DisplayRectangle.Width)
                            {
                            _listPanel.ClientSize = new Size(nTempPanelWidth / 4, _listPanel.DisplayRectangle.Height);
                            }
                        }
                    }

                // None is never recorded, so the next call still compares against the last real
                // side.
                if (!(newPosition == DockStyle.None))
                    {
                    _lastDockPosition = newPosition;
                    }

                SetListPanelPreferredSize();
                #endregion Set Panel Size When Docking Position Changes
                }

            /// <summary>
            /// When rows exist, the first visible row is activated before Add runs, which goes
            /// through the normal row-change handlers, including the save check on the row being
            /// left. OnAddItem receives the text only when Add returns true.
            /// </summary>
            public bool AddItem(string newItem)
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }

                if (_listUltraGrid.Rows.Count > 0)
                    {
                    UltraGridRow row = _listUltraGrid.Rows.GetRowAtVisibleIndex(0);
                    if (row != null)
                        {
                        row.Activate();
                        }
                    }

                if (Add())
                    {
                    OnAddItem(newItem);
                    return true;
                    }

                return false;
                }
            public bool LoadItem(string primaryKeyColumn, int primaryKey)
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }

                // The flag makes ListAfterRowActivate load the matched row at once instead of
                // waiting for the timer; the finally block clears it on every exit, including the
                // early return.
                _loadingItem = true;
                try
                    {
                    foreach (UltraGridRow row in _listUltraGrid.Rows)
                        {
                        // Linear scan that casts each key cell to int; the first matching row is
                        // activated. Returns false when nothing matches, including an empty grid.
                        if ((int)row.Cells[primaryKeyColumn].Value == primaryKey)
                            {
                            row.Activate();
                            return true;
                            }
                        }
                    }
                finally
                    {
                    _loadingItem = false;
                    }

                return false;
                }
            /// <summary>
            /// Returns null when no row passes the current filter or no row is active; otherwise
            /// the named cell of the active row.
            /// </summary>
            public object GetCurrentValueFromList(string columnName)
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }

                if (_listUltraGrid.Rows.FilteredInRowCount > 0 && _listUltraGrid.ActiveRow != null)
                    {
                    return _listUltraGrid.ActiveRow.Cells[columnName].Value;
                    }

                return null;
                }
            /// <summary>
            /// Compares both sides as culture-formatted strings, so an int cell value 5 matches the
            /// string "5". Only the first matching row is activated; nothing happens when none
            /// match.
            /// </summary>
            public void ActivateRow(string columnName, object itemValue)
                {
                _loadingItem = true;

                try
                    {
                    CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;

                    foreach (UltraGridRow row in _listUltraGrid.Rows)
                        {
                        if (compareInfo.Compare(Convert.ToString(row.Cells[columnName].Value, Formatter.CurrentCulture), Convert.ToString(itemValue, Formatter
                            .CurrentCulture)) == 0)
                            {
                            // The error handler is attached only around the activation, so it
                            // affects only data errors raised by this call.
                            _listUltraGrid.Error += ListUltraGrid_Error;
                            row.Activate();
                            row.Activate();
                            _listUltraGrid.Error -= ListUltraGrid_Error;

                            return;
                            }
                        }
                    }
                finally
                    {
                    _loadingItem = false;
                    }
                }
            /// <summary>
            /// Uses the link's initial key when present, otherwise the first visible row. The tab
            /// index falls back to 0 when it is out of range: index 3 with two tabs selects tab 0.
            /// </summary>
            protected void ActivateRow(string columnName, SetupLinkInfo setupLinkInfo, TabControl tabControl)
                {
                if (setupLinkInfo.InitialItemKey != null)
                    {
                    ActivateRow(columnName, setupLinkInfo.InitialItemKey);
                    }
                else if (_listUltraGrid.Rows.Count > 0)
                    {
                    _listUltraGrid.ActiveRow = _listUltraGrid.Rows.GetRowAtVisibleIndex(0);
                    }

                if (tabControl != null)
                    {
                    tabControl.SelectedIndex = setupLinkInfo.TabSelectedIndex < tabControl.TabCount ? setupLinkInfo.TabSelectedIndex : 0;
                    }
                }
            protected void ActivateRow(SetupLinkInfo setupLinkInfo)
                {
                ActivateRow(setupLinkInfo, _listUltraGrid);
                }
            /// <summary>
            /// Prefers the row stored in the link info; otherwise it takes the first row of the
            /// collection, and leaves the grid alone when it is empty.
            /// </summary>
            internal static void ActivateRow(SetupLinkInfo setupLinkInfo, UltraGridBase ultraGrid)
                {
                if (setupLinkInfo.ListActiveRow != null)
                    {
                    ultraGrid.ActiveRow = setupLinkInfo.ListActiveRow;
                    }
                else if (ultraGrid.Rows.Count > 0)
                    {
                    ultraGrid.ActiveRow = ultraGrid.Rows[0];
                    }
                }

            /// <summary>
            /// Default reports that no on-the-fly data was taken; derived screens override it.
            /// </summary>
            public virtual bool SetData(IAddOnTheFlyData addDataProvider)
                {
                return false;
                }

            protected virtual void OnAddItem(string newItem)
                {
                }
            /// <summary>
            /// Runs the OnLoadItem hook, and on success switches the edit state off so the buttons
            /// show view mode for the newly loaded item.
            /// </summary>
            protected virtual bool LoadItem(int primaryKey, bool showMessage)
                {
                if (OnLoadItem(primaryKey, showMessage))
                    {
                    OnEditStateChanged(false);
                    return true;
                    }

                return false;
                }
            /// <summary>
            /// Raised by the Cancel button only while the list is hidden.
            /// </summary>
            protected virtual void OnCancel(EventArgs e)
                {
                if (Cancel != null)
                    {
                    Cancel(this, e);
                    }
                }
            /// <summary>
            /// Raised by the Done button after a successful save.
            /// </summary>
            protected virtual void OnClose(EventArgs e)
                {
                if (Close != null)
                    {
                    Close(this, e);
                    }
                }
            /// <summary>
            /// Re-runs LayoutButtons before notifying subscribers, so they see the buttons already
            /// moved.
            /// </summary>
            protected virtual void OnDoneButtonVisibleChanged(EventArgs e)
                {
                LayoutButtons();

                EventHandler handler = DoneButtonVisibleChanged;
                if (handler != null)
                    {
                    handler(this, e);
                    }
                }
            protected virtual void OnListVisibleChanged(EventArgs e)
                {
                LayoutButtons();

                EventHandler handler = ListVisibleChanged;
                if (handler != null)
                    {
                    handler(this, e);
                    }
                }

            /// <summary>
            /// Restores the splitter position once, outside design mode and only after the grid has
            /// a data source; then every splitter move is written back. Parent must be set here
            /// because its Name keys the settings.
            /// </summary>
            public virtual void SetLinkInfo(SetupLinkInfo setupLinkInfo)
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }

                if (!DesignMode)
                    {
                    // Get the splitter position only once
                    if (_splitterSettings == null && _listUltraGrid.DataSource != null)
                        {
                        _splitterSettings = new CommonSplitterSettings(Parent.Name);
                        _splitterSettings.Restore(_splitter1);
                        _splitter1.SplitterMoved += Splitter_SplitterMoved;
                        }
                    }
                }
            /// <summary>
            /// Lays out the buttons and applies theme colors once the control loads, then resets
            /// dock padding: none on the list, 4 pixels on the right of the detail panel.
            /// </summary>
            protected override void OnLoad(EventArgs e)
                {
                base.OnLoad(e);

                LayoutButtons();
                RefreshColors();

                _listPanel.DockPadding.All = 0;
                _detailPanel.DockPadding.Bottom = 0;
                _detailPanel.DockPadding.Left = 0;
                _detailPanel.DockPadding.Right = 4;
                _detailPanel.DockPadding.Top = 0;
                }
            /// <summary>
            /// Default reports success without loading anything; derived screens load the item for
            /// the key and return false on failure.
            /// </summary>
            protected virtual bool OnLoadItem(int primaryKey, bool showMessage)
                {
                return true;
                }
            /// <summary>
            /// Raised by the Enter button after a successful save, only while the list is hidden.
            /// </summary>
            protected virtual void OnOK(EventArgs e)
                {
                EventHandler handler = OK;
                if (handler != null)
                    {
                    handler(this, e);
                    }
                }
            /// <summary>
            /// The flag is set before the base runs so that row changes caused by adding skip the
            /// save check and the immediate load; ListAfterRowActivate clears it.
            /// </summary>
            protected override void OnAdding(CancelEventArgs e)
                {
                _suspendBeforeRowChangeEvents = true;
                base.OnAdding(e);
                }
            /// <summary>
            /// While editing, Add, Edit and Delete are disabled, and Enter and Cancel are enabled
            /// if adding or editing is allowed. When not editing, Edit and Delete also need at
            /// least one row: with AllowEdit true and zero rows, Edit stays disabled. The form's
            /// default buttons are then updated to match.
            /// </summary>
            protected override void OnEditStateChanged(bool enabled)
                {
                base.OnEditStateChanged(enabled);

                _addButton.Enabled = !enabled && _allowAdd;
                _editButton.Enabled = !enabled && _allowEdit && _listUltraGrid.Rows.Count > 0;
                _deleteButton.Enabled = !enabled && _allowDelete && _listUltraGrid.Rows.Count > 0;
                _enterButton.Enabled = enabled && (_allowAdd || _allowEdit);
                _cancelButton.Enabled = enabled && (_allowAdd || _allowEdit);

                SetFormDefaultButtons();
                }
            /// <summary>
            /// Re-applies the current sort so a saved item moves to its sorted place in the list.
            /// </summary>
            protected override void OnSaved(EventArgs e)
                {
                base.OnSaved(e);

                _listUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
                }

            /// <summary>
            /// Side by side (also when the dock position was never set), the width is list plus
            /// splitter plus the button strip, for example 212 + 4 + 243 = 459. Stacked, the width
            /// is the larger of list and strip, and the splitter height is added. A nonzero
            /// proposed size that is smaller caps each dimension.
            /// </summary>
            public override Size GetPreferredSize(Size proposedSize)
                {
                int w;
                int h;
                int detailMinWidth = _detailBottomPanel.PreferredSize.Width;

                // The panel on the left or right
                if (_lastDockPosition == DockStyle.None || _lastDockPosition == DockStyle.Left || _lastDockPosition
                     == DockStyle.Right)
                    {
                    w = _listPanel.Width + _splitter1.Width + detailMinWidth;
                    h = _listDockTextLabel.Height + _listPanel.PreferredSize.Height;
                    }
                // The panel above or below
                else
                    {
                    w = Math.Max(_listPanel.PreferredSize.Width, detailMinWidth);
                    h = _listDockTextLabel.Height + _listPanel.PreferredSize.Height + _splitter1.Height;
                    }

                if (proposedSize.Width != 0 && proposedSize.Width < w)
                    {
                    w = proposedSize.Width;
                    }
                if (proposedSize.Height != 0 && proposedSize.Height < h)
                    {
                    h = proposedSize.Height;
                    }

                return new Size(w, h);
                }
            /// <summary>
            /// Applies translated button captions and the ID and description column headers. It
            /// then refreshes the list minimum size once the pane has been docked, and makes the
            /// bottom strip at least as large as the auto-sized buttons need.
            /// </summary>
            public override void PerformTranslation()
                {
                base.PerformTranslation();

                _enterButton.Text = ControlStrings.SetupView_Enter_Button;
                _cancelButton.Text = ControlStrings.SetupView_Cancel_Button;
                _doneButton.Text = ControlStrings.SetupView_Done_Button;

                if (_listUltraGrid.DisplayLayout.Bands != null && _listUltraGrid.DisplayLayout.Bands.Count > 0)
                    {
                    using (ColumnEnumerator colEnum = _listUltraGrid.DisplayLayout.Bands[0].Columns.GetEnumerator())
                        {
                        while (colEnum.MoveNext())
                            {
                            UltraGridColumn column = colEnum.Current;
                            // The ID column key is derived from ItemTableName, while the
                            // description column always has the fixed key "description".
                            if (column.Key == StringTools.GetIdColumnNameFromTableName(ItemTableName))
                                {
                                column.Header.Caption = SetupStrings.DoubleSetupControl_IDColumnHeader;
                                }
                            else if (column.Key == "description")
                                {
                                column.Header.Caption = SetupStrings.DoubleSetupControl_DescriptionColumnHeader;
                                }
                            }
                        }
                    }

                if (_lastDockPosition != DockStyle.None)
                    {
                    SetListPanelPreferredSize();
                    }

                _detailBottomPanel.MinimumSize = _detailButtonPanel.PreferredSize;
                }

            /// <summary>
            /// The list panel's preferred size becomes its minimum size, and the splitter minimum
            /// follows the docking axis: width for left or right, height for top, bottom or None.
            /// </summary>
            private void SetListPanelPreferredSize()
                {
                Size listPanelPreferredSize = GetListPanelPreferredSize();
                _listPanel.MinimumSize = listPanelPreferredSize;
                if (_lastDockPosition == DockStyle.Left || _lastDockPosition == DockStyle.Right)
                    {
                    _splitter1.MinSize = listPanelPreferredSize.Width;
                    }
                else
                    {
                    _splitter1.MinSize = listPanelPreferredSize.Height;
                    }
                }

            /// <summary>
            /// Places the buttons right to left from the bottom panel's right edge. Example with
            /// width 376 and Done visible: Done at 296, Cancel at 216, Enter at 136. With Done
            /// hidden, Done sits at 376, Cancel at 296 and Enter at 216.
            /// </summary>
            private void LayoutButtons()
                {
                _doneButton.Visible = _listVisible && _doneButtonVisible;
                if (_doneButton.Visible)
                    {
                    _doneButton.Left = _detailBottomPanel.Width - ButtonWidth - ButtonPadding;
                    }
                else
                    {
                    _doneButton.Left = _detailBottomPanel.Width;
                    }
                _cancelButton.Left = _doneButton.Left - ButtonWidth - ButtonPadding;
                _enterButton.Left = _cancelButton.Left - ButtonWidth - ButtonPadding;
                }

            /// <summary>
            /// Add, Edit and Delete clicks are ignored after disposal; Delete is called with true.
            /// </summary>
            private void _addButton_Click(object sender, EventArgs e)
                {
                if (!_disposed)
                    {
                    Add();
                    }
                }
            private void _editButton_Click(object sender, EventArgs e)
                {
                if (!_disposed)
                    {
                    Edit();
                    }
                }
            private void _deleteButton_Click(object sender, EventArgs e)
                {
                if (!_disposed)
                    {
                    Delete(true);
                    }
                }
            /// <summary>
            /// Saves the detail item; only in list-less use does a successful save also raise OK to
            /// the host.
            /// </summary>
            private void _enterButton_Click(object sender, EventArgs e)
                {
                if (!_disposed && Save(false))
                    {
                    if (!_listVisible)
                        {
                        OnOK(EventArgs.Empty);
                        }
                    }
                }
            /// <summary>
            /// Undoes pending edits; only when the list is hidden does a successful undo also raise
            /// Cancel to the host.
            /// </summary>
            private void _cancelButton_Click(object sender, EventArgs e)
                {
                if (!_disposed && Undo())
                    {
                    if (!_listVisible)
                        {
                        OnCancel(EventArgs.Empty);
                        }
                    }
                }
            /// <summary>
            /// Unlike Enter, a successful save here always raises Close, whatever the list
            /// visibility.
            /// </summary>
            private void _doneButton_Click(object sender, EventArgs e)
                {
                if (!_disposed && Save(false))
                    {
                    OnClose(EventArgs.Empty);
                    }
                }

            /// <summary>
            /// Immediate-load path, used when LoadOnActivate is off and no add is in progress. The
            /// item is loaded before the row becomes active.
            /// </summary>
            protected virtual void ListBeforeRowActivate(object sender, RowEventArgs e)
                {
                if (!LoadOnActivate && !_suspendBeforeRowChangeEvents)
                    {
                    try
                        {
                        string primaryKeyColumnName = StringTools.GetKeyColumnNameFromTableName(ItemTableName);
                        try
                            {
                            object primaryKey = e.Row.Cells[primaryKeyColumnName].Value;
                            // Keys that are not int, such as a null cell, are skipped without
                            // loading anything.
                            if (primaryKey is int)
                                {
                                var iPrimaryKey = (int)primaryKey;
                                LoadItem(iPrimaryKey, true);
                                }
                            }
                        catch (InvalidCastException)
                            {
                            }
                        }
                    catch (InvalidUserException)
                        {
                        // InvalidUserException is passed on to the caller, while any other failure
                        // is shown to the user in a message box.
                        throw;
                        }
                    catch (Exception ex)
                        {
                        MessageBox.Show(ex.Message);
                        }
                    }
                }
            /// <summary>
            /// Saves pending edits before the active row changes; a failed save cancels the row
            /// change, so the user stays on the row being edited.
            /// </summary>
            private void ListBeforeRowDeactivate(object sender, CancelEventArgs e)
                {
                if (!_suspendBeforeRowChangeEvents)
                    {
                    e.Cancel = !Save(true);
                    }
                }
            private void ListAfterRowActivate(object sender, EventArgs e)
                {
                // Ends the suppression started by OnAdding, so the next row change is checked and
                // loaded again.
                _suspendBeforeRowChangeEvents = false;

                if (LoadOnActivate)
                    {
                    if (IsLoadingItem || PositionDelay <= 0)
                        {
                        ListPositionChanged();
                        }
                    else
                        {
                        // Stop then Start restarts the countdown on each activation. With a 500 ms
                        // delay and rows activated 200 ms apart, only the last row loads, 500 ms
                        // after it became active.
                        _positionDelayTimer.Stop();
                        _positionDelayTimer.Start();
                        }
                    }
                }
            /// <summary>
            /// Loads the active row's item when it has an int key; it is reached from the timer,
            /// from a double-click, or directly after activation. Exceptions are handled the same
            /// way as in ListBeforeRowActivate.
            /// </summary>
            private void ListPositionChanged()
                {
                try
                    {
                    if (_listUltraGrid.ActiveRow != null)
                        {
                        string primaryKeyColumnName = StringTools.GetKeyColumnNameFromTableName(ItemTableName);
                        try
                            {
                            object primaryKey = _listUltraGrid.ActiveRow.Cells[primaryKeyColumnName].Value;
                            if (primaryKey is int)
                                {
                                var iPrimaryKey = (int)primaryKey;
                                LoadItem(iPrimaryKey, true);
                                }
                            }
                        catch (InvalidCastException)
                            {
                            }
                        }
                    }
                catch (InvalidUserException)
                    {
                    throw;
                    }
                catch (Exception ex)
                    {
                    MessageBox.Show(ex.Message);
                    }
                }
            private void _positionDelayTimer_Tick(object sender, EventArgs e)
                {
                // Stopping first makes the timer one-shot; BeginInvoke queues the load so it runs
                // after this tick handler has returned.
                _positionDelayTimer.Stop();
                BeginInvoke(new MethodInvoker(ListPositionChanged));
                }

            /// <summary>
            /// Only acts outside design mode, while the button strip is visible and the control is
            /// on a form.
            /// </summary>
            private void SetFormDefaultButtons()
                {
                if (!DesignMode)
                    {
                    if (_detailBottomPanel.Visible)
                        {
                        Form form = FindForm();
                        if (form != null)
                            {
                            // With the Enter-as-Tab preference, the form gets no accept button so
                            // Enter stays free for moving between fields; otherwise Enter becomes
                            // the accept button only while enabled, and a disabled Enter leaves
                            // the old accept button in place.
                            if (!UserPreferences.Instance.EnterAsTab)
                                {
                                if (_enterButton.Enabled)
                                    {
                                    form.AcceptButton = _enterButton;
                                    }
                                }
                            else
                                {
                                form.AcceptButton = null;
                                }

                            form.CancelButton = _cancelButton;

                            // Keeping DialogResult at None means pressing Cancel on a modal form
                            // runs only its click handler and does not close the form by itself.
                            _cancelButton.DialogResult = DialogResult.None;

                            _enterButton.Invalidate();
                            _editButton.Invalidate();
                            _addButton.Invalidate();
                            }
                        }
                    }
                }

            /// <summary>
            /// Hit-tests the cursor so only double-clicks on a row open it for editing. A pending
            /// delayed load is completed first, so Edit acts on the clicked row's item.
            /// </summary>
            private void _listUltraGrid_DoubleClick(object sender, EventArgs e)
                {
                var element = (UltraGridUIElement)_listUltraGrid.MainUIElement;
                UIElement elemFromPoint = element.ElementFromPoint(_listUltraGrid.PointToClient(Cursor.Position));
                if (elemFromPoint != null)
                    {
                    var row = (UltraGridRow)elemFromPoint.GetContext(typeof(UltraGridRow));
                    if (row != null)
                        {
                        if (_positionDelayTimer.Enabled)
                            {
                            _positionDelayTimer.Stop();
                            ListPositionChanged();
                            }

                        _editButton.PerformClick();
                        }
                    }
                }
            /// <summary>
            /// Detaches grid settings while the layout is changed, then attaches new ones for the
            /// parent. Only the ID and "description" columns stay visible, in positions 0 and 1;
            /// every other column is hidden. The ID column is sorted ascending, and description is
            /// sorted only when there is no ID column. Failures are shown in a message box and the
            /// settings are still reattached.
            /// </summary>
            protected virtual void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
                {
                _listUltraGrid.GridSettings = null;
                try
                    {
                    e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
                    using (ColumnEnumerator colEnum = e.Layout.Bands[0].Columns.GetEnumerator())
                        {
                        while (colEnum.MoveNext())
                            {
                            UltraGridColumn column = colEnum.Current;

                            if (column.Key == StringTools.GetIdColumnNameFromTableName(ItemTableName))
                                {
                                column.SortIndicator = SortIndicator.Ascending;
                                column.Header.VisiblePosition = 0;
                                column.Header.Caption = SetupStrings.DoubleSetupControl_IDColumnHeader;
                                }
                            else if (column.Key == "description")
                                {
                                if (!e.Layout.Bands[0].Columns.Exists(StringTools.GetIdColumnNameFromTableName(ItemTableName)))
                                    {
                                    column.SortIndicator = SortIndicator.Ascending;
                                    }
                                column.Header.VisiblePosition = 1;
                                column.Header.Caption = SetupStrings.DoubleSetupControl_DescriptionColumnHeader;
                                }
                            else
                                {
                                column.Hidden = true;
                                }
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    MessageBox.Show(ex.Message);
                    }

                _listUltraGrid.GridSettings = new CommonGridSettings(Parent.Name);
                }

            /// <summary>
            /// Only checks for disposal here; derived screens override it to set themselves up.
            /// </summary>
            public virtual void Initialize()
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }
                }

            /// <summary>
            /// Hides the inherited property so reading it after disposal throws
            /// ObjectDisposedException.
            /// </summary>
            [Browsable(true)]
            public new Color BackColor
                {
                get
                    {
                    if (_disposed)
                        {
                        throw new ObjectDisposedException(Name);
                        }

                    return base.BackColor;
                    }
                set { base.BackColor = value; }
                }
            /// <summary>
            /// Sets the background back to the system control color.
            /// </summary>
            public void ResetBackColor()
                {
                if (_disposed)
                    {
                    throw new ObjectDisposedException(Name);
                    }

                BackColor = SystemColors.Control;
                }

            /// <summary>
            /// Outer panels and the control use the menu-bar gradient color, and the border panels
            /// use the nav-pane border color. The detail center stays Control when its only child
            /// is a TabControl, and becomes ControlLightLight when an application theme is active.
            /// </summary>
            private void RefreshColors()
                {
                Color panelColor = Office2003Colors.MainMenuBarGradientLight;
                _splitter1.BackColor = panelColor;
                _detailPanel.BackColor = panelColor;
                _listPanel.BackColor = panelColor;

                BackColor = panelColor;

                panelColor = Office2003Colors.OutlookNavPaneBorder;
                _listBorderPanel.BackColor = panelColor;
                _detailBorderPanel.BackColor = panelColor;
                _detailTopPanel.BackColor = SystemColors.Control;

                _listTopPanel.BackColor = SystemColors.Control;
                _listCenterPanel.BackColor = SystemColors.Control;

                if (_detailCenterPanel.Controls.Count == 1 && _detailCenterPanel.Controls[0] is TabControl)
                    {
                    _detailCenterPanel.BackColor = SystemColors.Control;
                    }
                else
                if (XPThemes.IsAppThemeActive)
                    {
                    _detailCenterPanel.BackColor = SystemColors.ControlLightLight;
                    }
                else
                    {
                    _detailCenterPanel.BackColor = SystemColors.Control;
                    }
                }

            /// <summary>
            /// Re-applies all panel colors whenever the theme changes.
            /// </summary>
            private void XPThemes_ThemeChanged(object sender, EventArgs e)
                {
                RefreshColors();
                }

            /// <summary>
            /// Writes the new position under the "SplitPosition" name each time the splitter moves.
            /// </summary>
            private void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
                {
                _splitterSettings.Save("SplitPosition", _splitter1);
                }

            private void ListUltraGrid_Error(object sender, ErrorEventArgs e)
                {
                // This is not completly correct. We can have a error that the grid can not handle, but all we care is that we don't ignore
                // the addition of a new row if there is not active row. Most probably due the fact that the list is empty.
                if (e.ErrorType == ErrorType.Data && e.DataErrorInfo.Source == DataErrorSource.LoadingGroupByRows && e.DataErrorInfo.Row == null)
                    {
                    // Cancelling stops the grid's own error handling; the handler also detaches
                    // itself, so only the first such error in an activation is handled here.
                    e.Cancel = true;
                    _listUltraGrid.Error -= ListUltraGrid_Error;
                    }
                }

            /// <summary>
            /// Explicit interface implementation that forwards to the control's own FindForm.
            /// </summary>
            Form IOnTheFlyControl.FindForm()
                {
                return FindForm();
                }
            }
        }
