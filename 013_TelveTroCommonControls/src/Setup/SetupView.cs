/*
 * A setup screen control that shows a sequencer list on the left and a detail editor on the right,
 * both acting on one SetupScreenSequencer. The Add, Edit, Delete, Enter, Cancel and Done buttons
 * call the sequencer's Perform methods. The sequencer's change events feed back into
 * SetButtonStates, which enables the buttons and, when not embedded, sets the parent form's accept
 * and cancel buttons. Assigning SequencerDetail hosts the detail, gives it the sequencer and
 * installs its list, so that switching rows first tries to save. Button layout is scaled by a DPI
 * factor computed on first load, and the layout methods do nothing before that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Common.Controls.Setup
{
    public partial class SetupView : System.Windows.Forms.UserControl, TelveTro.Common.Glossary.ITranslator
    {
        /// <summary>
        /// Set once the ScreenChange listener has been attached, so later ShowScreen events do not
        /// attach another handler.
        /// </summary>
        private bool handlingScreenChange;
        /// <summary>
        /// True after Add was clicked and cleared by Edit or Delete; RemainInAddMode reads it to
        /// start another add.
        /// </summary>
        private bool inAddMode;
        private bool _doneButtonVisible = true;

        /// <summary>
        /// InitializeComponent must run first because it creates _editSequencer, which the Text
        /// assignment below reads.
        /// </summary>
        public SetupView()
        {
            InitializeComponent();
            RefreshColors();
            Text = EditSequencer.ScreenName;

            ScreenEventListener listener = new ScreenEventListener(this);
            listener.ShowScreen += new TelveTro.Common.Controls.IUI.ScreenEventHandler(screen_ShowScreen);

            // Theme changes come through a static event, so Dispose must remove this handler;
            // removing a new delegate works because delegates compare equal by target and method.
            Infragistics.Win.XPThemes.ThemeChanged += new EventHandler(XPThemes_ThemeChanged);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Infragistics.Win.XPThemes.ThemeChanged -= new EventHandler(XPThemes_ThemeChanged);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [Browsable(true),
        DefaultValue("")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The header label mirrors the text and is hidden when the text is empty.
                base.Text = value;
                HeaderLabel.Text = value;
                HeaderLabel.Visible = value.Length > 0;
            }
        }

        /// <summary>
        /// Starts a fresh add only if the last list action was Add; after Edit or Delete it does
        /// nothing.
        /// </summary>
        public void RemainInAddMode()
        {
            if (inAddMode)
            {
                EditSequencer.PerformAdd(string.Empty);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer, button states and the DPI-based layout are skipped.
            if (!ControlsZenlelixEnvironment.IsParentInDesignMode(this))
            {
                SetButtonStates();
                // The factor is computed only on the first load, so reloading does not redo the
                // layout; for example 144 DPI gives 1.5.
                if (_xFactor == null)
                {
                    using (Graphics graphics = CreateGraphics())
                    {
                        _xFactor = graphics.DpiX / 96d;
                    }
                    RefreshColors();
                    LayoutLeftButtons();
                    LayoutRightButtons();
                }
            }
            base.OnLoad(e);
        }

        #region Events

        #region Action

        [Category("Action")]
        public event EventHandler Done;

        [Category("Action")]
        public event EventHandler EnterButtonPressed;

        #endregion Action

        #region Property Changed

        [Category("Property Changed")]
        public event EventHandler DoneButtonVisibleChanged;

        [Category("Property Changed")]
        public event EventHandler EmbeddedChanged;

        [Category("Property Changed")]
        public event EventHandler ReadOnlyChanged;

        [Category("Property Changed")]
        public event EventHandler ListPanelWidthChanged;

        #endregion Property Changed

        #region Protected Event Method Invokers

        /// <summary>
        /// Raised by DoneButton_Click only after the sequencer saves successfully.
        /// </summary>
        protected virtual void OnDone(EventArgs e)
        {
            if (this.Done != null)
            {
                this.Done(this, e);
            }
        }

        protected virtual void OnEnterButton(EventArgs e)
        {
            if (this.EnterButtonPressed != null)
            {
                this.EnterButtonPressed(this, e);
            }
        }

        protected virtual void OnDoneButtonVisibleChanged(EventArgs e)
        {
            // The buttons are laid out again before handlers run, so they see the new positions.
            LayoutRightButtons();
            if (this.DoneButtonVisibleChanged != null)
            {
                this.DoneButtonVisibleChanged(this, e);
            }
        }

        /// <summary>
        /// Passes the flag to the sequencer and hides the right-hand button row. Both button rows
        /// are then laid out again, because embedded mode hides Edit and widens the remaining
        /// buttons.
        /// </summary>
        protected virtual void OnEmbeddedChanged(EventArgs e)
        {
            EditSequencer.Embedded = _embedded;
            RightButtonPanel.Visible = !_embedded;
            LayoutLeftButtons();
            LayoutRightButtons();
            if (this.EmbeddedChanged != null)
            {
                this.EmbeddedChanged(this, e);
            }
        }

        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            // Turning read-only on undoes any add or edit in progress; turning it off starts an
            // edit on the sequencer.
            if (_readOnly)
            {
                EditSequencer.PerformUndo();
            }
            else
            {
                EditSequencer.PerformEdit();
            }
            SetButtonStates();
            if (this.ReadOnlyChanged != null)
            {
                this.ReadOnlyChanged(this, e);
            }
        }

        #endregion Protected Event Method Invokers

        #endregion Events

        #region Methods

        /// <summary>
        /// Embedded views enable the list buttons unless read-only; other views enable them only
        /// while the sequencer is neither adding nor editing. Enter and Cancel are always the
        /// opposite. Edit and Delete also need a list that has items. For example, a non-embedded
        /// view with IsEdit true disables Add, Edit and Delete and enables Enter and Cancel.
        /// </summary>
        protected virtual void SetButtonStates()
        {
            bool buttonsEnabled;
            if (_embedded)
            {
                buttonsEnabled = !_readOnly;
            }
            else
            {
                buttonsEnabled = !EditSequencer.IsNew && !EditSequencer.IsEdit;
            }
            AddButton.Enabled = buttonsEnabled && EditSequencer.AllowAdd;
            EditButton.Enabled = buttonsEnabled && EditSequencer.AllowEdit
                && SequencerList != null && SequencerList.HasItems;
            DeleteButton.Enabled = buttonsEnabled && EditSequencer.AllowDelete
                && SequencerList != null && SequencerList.HasItems;
            EnterButton.Enabled = !buttonsEnabled;
            CancelButton.Enabled = !buttonsEnabled;

            // Only a non-embedded view takes over the parent form's accept and cancel buttons.
            if (!_embedded)
            {
                SetDefaultButtons(EditSequencer.IsNew || EditSequencer.IsEdit);
            }
        }

        /// <summary>
        /// Does nothing without a parent form. While editing, Enter saves and Escape cancels.
        /// Otherwise Enter triggers Edit when the list has items and Add when it does not, and
        /// Escape is unbound.
        /// </summary>
        protected void SetDefaultButtons(bool doingEdit)
        {
            Form parentForm = FindForm();
            if (parentForm == null)
            {
                return;
            }

            if (doingEdit)
            {
                parentForm.AcceptButton = EnterButton;
                EnterButton.NotifyDefault(true);
                parentForm.CancelButton = CancelButton;
                // Making a button the form's CancelButton gives it DialogResult.Cancel; setting it
                // back to None keeps Cancel from closing a modal parent.
                CancelButton.DialogResult = DialogResult.None;
            }
            else
            {
                if (SequencerList != null && SequencerList.HasItems)
                {
                    parentForm.AcceptButton = EditButton;
                    EditButton.NotifyDefault(true);
                }
                else
                {
                    parentForm.AcceptButton = AddButton;
                    AddButton.NotifyDefault(true);
                    // With no list or an empty list, Edit and Delete are forced off here as well.
                    EditButton.Enabled = false;
                    DeleteButton.Enabled = false;
                }
                parentForm.CancelButton = null;
            }

        }

        /// <summary>
        /// Does nothing until OnLoad has set the DPI factor. Widths are scaled from 96 DPI, and the
        /// buttons are packed left to right with a scaled margin.
        /// </summary>
        protected void LayoutLeftButtons()
        {
            if (_xFactor == null)
            {
                return;
            }
            double xFactor = _xFactor.Value;
            int buttonMargin = (int)(4 * xFactor);

            if (_embedded)
            {
                int buttonWidth = (int)(75 * xFactor);
                AddButton.MinimumSize = new Size(buttonWidth, AddButton.Height);
                EditButton.Visible = false;
                DeleteButton.MinimumSize = AddButton.MinimumSize;
                // Edit is hidden in embedded mode, so Delete sits directly after Add.
                DeleteButton.Location = new Point(AddButton.Location.X + AddButton.Width + buttonMargin, DeleteButton.Location.Y);
            }
            else
            {
                int buttonWidth = (int)(64 * xFactor);
                AddButton.MinimumSize = new Size(buttonWidth, AddButton.Height);
                // Uses Add's actual auto-sized size, so Edit and Delete are at least as wide and
                // as tall as Add.
                EditButton.MinimumSize = AddButton.Size;
                EditButton.Visible = true;
                EditButton.Location = new Point(AddButton.Location.X + AddButton.Width + buttonMargin, EditButton.Location.Y);
                DeleteButton.MinimumSize = AddButton.Size;
                DeleteButton.Location = new Point(EditButton.Location.X + EditButton.Width + buttonMargin, DeleteButton.Location.Y);
            }
            // Worked example at factor 1.5: margin 6, Add at 4 with width 96, Edit at 106, Delete
            // at 208, so the minimum is 310.
            Splitter.MinSize = DeleteButton.Location.X + DeleteButton.Width + buttonMargin;
            LeftPanel.MinimumSize = new Size(Splitter.MinSize, AddButton.Height * 4);
            // Every relayout resets the list panel to this minimum width, replacing any width set
            // through ListPanelWidth.
            Splitter.SplitPosition = this.Splitter.MinSize;
        }

        /// <summary>
        /// Lays buttons out from the right edge: Done first, then Cancel to its left, then Enter.
        /// </summary>
        protected void LayoutRightButtons()
        {
            // 
            // LayoutRightButtons - Set the button widths so that when the Text is changed
            // on an already displayed control, the button controls will grow properly when
            // the display is moved to a database that has larger strings.  Any control that
            // is overlapped by an adjacent left control will also be moved into place.
            //
            if (_xFactor == null)
            {
                return;
            }
            double xFactor = _xFactor.Value;
            int buttonWidth = (int)(75 * xFactor);
            int buttonMargin = (int)(4 * xFactor);

            // Done is shown only when the list panel is visible and DoneButtonVisible is true.
            if (this.ListPanel.Visible && _doneButtonVisible)
            {
                DoneButton.MinimumSize = new Size(buttonWidth, DoneButton.Height);
                // Example at factor 1 with a panel width of 308 and 75-wide buttons: Done at 229,
                // Cancel at 150, Enter at 71.
                DoneButton.Left = RightButtonPanel.Width - DoneButton.Width - buttonMargin;
                DoneButton.Visible = true;
            }
            else
            {
                // A hidden Done is parked at the right edge, so Cancel then lines up one margin
                // from that edge.
                DoneButton.Left = RightButtonPanel.Width;
                DoneButton.Visible = false;
            }

            // Cancel and Enter take Done's height even when Done is hidden.
            CancelButton.MinimumSize = new Size(buttonWidth, DoneButton.Height);
            EnterButton.MinimumSize = new Size(buttonWidth, DoneButton.Height);
            CancelButton.Left = DoneButton.Left - CancelButton.Width - buttonMargin;
            EnterButton.Left = CancelButton.Left - EnterButton.Width - buttonMargin;
        }

        /// <summary>
        ///  Returns the width this control needs to show its panels and buttons.
        /// </summary>
        public int PreferredWidth
        {
            // Adds the horizontal margins of the listed controls, the splitter's minimum left
            // width and the widths of the three right-hand buttons. Done's width counts even when
            // it is hidden.
            get
            {
                return (new Control[] { 
                    LeftButtonPanel, LeftPanel, // left
                    CancelButton, DoneButton, EnterButton, RightButtonPanel, RightPanel // right
                    }).Sum(control => control.Margin.Left + control.Margin.Right)
                    + Splitter.MinSize
                    + EnterButton.Width + CancelButton.Width + DoneButton.Width;
            }
        }

        #region Event Handlers

        /// <summary>
        /// The flag is set after PerformAdd, which RemainInAddMode later relies on.
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            EditSequencer.PerformAdd(string.Empty);
            inAddMode = true;
        }

        private void EditButton_Click(object sender, EventArgs e)
        {
            inAddMode = false;
            EditSequencer.PerformEdit();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            inAddMode = false;
            EditSequencer.PerformDelete(true);
        }

        /// <summary>
        /// EnterButtonPressed is raised only if the save succeeds.
        /// </summary>
        private void EnterButton_Click(object sender, EventArgs e)
        {
            if (EditSequencer.PerformSave(false))
            {
                OnEnterButton(EventArgs.Empty);
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            EditSequencer.PerformUndo();
        }

        /// <summary>
        /// Same save as Enter, but success raises Done instead.
        /// </summary>
        private void DoneButton_Click(object sender, EventArgs e)
        {
            if (EditSequencer.PerformSave(false))
            {
                OnDone(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shared by the sequencer's allow-add, allow-edit, allow-delete, is-edit and is-new change
        /// events.
        /// </summary>
        private void EditSequencer_SetButtonStates(object sender, EventArgs e)
        {
            SetButtonStates();
        }

        /// <summary>
        /// After a delete the list may be empty, so Edit and Delete may need to be disabled.
        /// </summary>
        private void EditSequencer_Deleted(object sender, EditSequencerEventArgs e)
        {
            SetButtonStates();
        }

        private void EditSequencer_ScreenNameChanged(object sender, EventArgs e)
        {
            Text = EditSequencer.ScreenName;
        }

        /// <summary>
        /// Cancels the row change when the save fails, which keeps the user on the row with unsaved
        /// changes.
        /// </summary>
        private void _sequencerList_CurrentChanging(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !EditSequencer.PerformSave(true);
        }

        /// <summary>
        /// A double-click acts as Edit only when Edit is enabled; PerformClick runs
        /// EditButton_Click, which also clears inAddMode.
        /// </summary>
        private void _sequencerList_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (EditButton.Enabled)
            {
                EditButton.PerformClick();
            }
        }
        /// <summary>
        /// Serves both border panels. The one-pixel padding leaves room for this frame. The width
        /// and height are reduced by 1 because DrawRectangle covers one pixel more than its size.
        /// No border is drawn in embedded mode.
        /// </summary>
        private void PaintBorder(object sender, PaintEventArgs e)
        {
            if (!_embedded)
            {
                Control control = (Control)sender;
                using (Pen pen = new Pen(Office2003Colors.OutlookNavPaneBorder))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, control.Width - 1, control.Height - 1);
                }
            }
        }

        private void screen_ShowScreen(object sender, ScreenEventArgs e)
        {
            if (!handlingScreenChange)
            {
                // Attached only on the first ShowScreen, guarded by handlingScreenChange.
                ScreenEventListener listener = new ScreenEventListener(this);
                listener.ScreenChange += new TelveTro.Common.Controls.IUI.ScreenChangeEventHandler(SetupView_ScreenChange);
                handlingScreenChange = true;
            }
            // Button states and default buttons are refreshed every time the screen is shown.
            SetButtonStates();
        }

        /// <summary>
        /// When the screen changes, the form's accept or cancel button is cleared if it lies on the
        /// screen being left. This keeps Enter and Escape from firing a button that is no longer
        /// shown.
        /// </summary>
        private void SetupView_ScreenChange(object sender, ScreenChangeEventArgs e)
        {
            Form parentForm = FindForm();
            if (parentForm == null)
            {
                return;
            }

            if (parentForm.AcceptButton is Control &&
                IUI.ScreenBase.GetContainingScreen((Control)parentForm.AcceptButton) == e.OldScreen)
            {
                parentForm.AcceptButton = null;
            }
            if (parentForm.CancelButton is Control &&
                IUI.ScreenBase.GetContainingScreen((Control)parentForm.CancelButton) == e.OldScreen)
            {
                parentForm.CancelButton = null;
            }
        }

        private void XPThemes_ThemeChanged(object sender, EventArgs e)
        {
            RefreshColors();
        }

        private void ListPanel_SizeChanged(object sender, EventArgs e)
        {
            // Fires on any size change of ListPanel, including a height-only change.
            if (this.ListPanelWidthChanged != null)
            {
                this.ListPanelWidthChanged(this, EventArgs.Empty);
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Skipped inside Visual Studio. The control's background depends on embedded mode, and the
        /// detail area's background depends on whether an application theme is active.
        /// </summary>
        private void RefreshColors()
        {
            if (TelveTro.Common.ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            if (_embedded)
            {
                BackColor = SystemColors.ControlLightLight;
            }
            else
            {
                Color color = Office2003Colors.MainMenuBarGradientLight;
                BackColor = color;
            }

            if (Infragistics.Win.XPThemes.IsAppThemeActive)
            {
                DetailPanel.BackColor = SystemColors.ControlLightLight;
            }
            else
            {
                DetailPanel.BackColor = SystemColors.Control;
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The SequencerList control displayed to the Left of the edit area.
        /// </summary>
        protected virtual ISequencerList SequencerList
        {
            get
            {
                return _sequencerList;
            }
            set
            {
                // Anything other than null must be a Control, because it is docked inside
                // ListPanel.
                if (value != null)
                {
                    if (value is Control is false)
                    {
                        throw new ArgumentException("The supplied object must be of type Control.", nameof(SequencerList));
                    }
                }
                // Assigning the current list again does nothing. The old list's handlers are
                // detached and the old list is removed before the new one is added and wired.
                if (_sequencerList != value)
                {
                    if (_sequencerList != null)
                    {
                        _sequencerList.CurrentChanging -= new System.ComponentModel.CancelEventHandler(_sequencerList_CurrentChanging);
                        _sequencerList.DoubleClickRow -= new DoubleClickRowEventHandler(_sequencerList_DoubleClickRow);
                        ListPanel.Controls.Remove((Control)_sequencerList);
                    }
                    _sequencerList = value;
                    if (_sequencerList != null)
                    {
                        ListPanel.Controls.Add((Control)_sequencerList);
                        (_sequencerList as Control).Dock = DockStyle.Fill;
                        _sequencerList.CurrentChanging += new System.ComponentModel.CancelEventHandler(_sequencerList_CurrentChanging);
                        _sequencerList.DoubleClickRow += new DoubleClickRowEventHandler(_sequencerList_DoubleClickRow);
                    }
                }
            }
        }

        [Category("Appearance"),
        Bindable(true),
        Browsable(true),
        DefaultValue(true),
        Description("Show the Done button when the List is visible.")]
        public bool DoneButtonVisible
        {
            get
            {
                return _doneButtonVisible;
            }
            set
            {
                // Only an actual change relays the buttons out and raises the event.
                if (value != _doneButtonVisible)
                {
                    _doneButtonVisible = value;
                    this.OnDoneButtonVisibleChanged(EventArgs.Empty);
                }
            }
        }

        [Category("Behavior"),
        Bindable(true),
        Browsable(true),
        DefaultValue(false),
        Description("Set to true if this setup view is embedded in another setup view.")]
        public bool Embedded
        {
            get
            {
                return _embedded;
            }
            set
            {
                // Only an actual change runs OnEmbeddedChanged.
                if (value != _embedded)
                {
                    _embedded = value;
                    this.OnEmbeddedChanged(EventArgs.Empty);
                }
            }
        }

        [Category("Behavior"),
        Bindable(true),
        Browsable(true),
        DefaultValue(false),
        Description("Whether this view is read only or not.")]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Only an actual change runs OnReadOnlyChanged, which undoes the edit or starts a
                // new one.
                if (value != _readOnly)
                {
                    _readOnly = value;
                    this.OnReadOnlyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Set or get the width of the left panel that holds the sequencer list.
        /// </summary>
        [Category("Appearance"),
        Bindable(false),
        Browsable(true),
        DefaultValue(208),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("The width of the left side panel that contains the list.")]
        public int ListPanelWidth
        {
            get
            {
                // Reads and writes LeftPanel directly; LayoutLeftButtons can later override the
                // width through the splitter.
                return LeftPanel.Width;
            }
            set
            {
                LeftPanel.Width = value;
            }
        }

        [DefaultValue(null),
        Browsable(false)]
        public ISequencerDetail SequencerDetail
        {
            get
            {
                return _sequencerDetail;
            }
            set
            {
                // Like SequencerList, any non-null value must be a Control so it can be docked
                // into DetailPanel.
                if (value != null)
                {
                    if (value is Control is false)
                    {
                        throw new ArgumentException("The supplied object must be of type Control.", nameof(SequencerDetail));
                    }
                }
                if (_sequencerDetail != value)
                {
                    Control ctrl;
                    if (_sequencerDetail != null)
                    {
                        // The outgoing detail is removed and its sequencer link is cleared.
                        ctrl = _sequencerDetail as Control;
                        DetailPanel.Controls.Remove(ctrl);
                        _sequencerDetail.EditSequencer = null;
                    }
                    _sequencerDetail = value;
                    if (_sequencerDetail != null)
                    {
                        ctrl = _sequencerDetail as Control;
                        DetailPanel.Controls.Add(ctrl);
                        ctrl.Dock = DockStyle.Fill;
                        // The new detail receives this view's sequencer, and its own list becomes
                        // the left-hand SequencerList.
                        _sequencerDetail.EditSequencer = EditSequencer;
                        SequencerList = _sequencerDetail.SequencerList;
                    }
                }
            }
        }

        /// <summary>
        /// The SetupScreenSequencer that this setup view control acts upon.
        /// </summary>
        [Category("Data")]
        public SetupScreenSequencer EditSequencer
        {
            // Created in InitializeComponent; there is no setter.
            get
            {
                return _editSequencer;
            }
        }
        #endregion Properties

        #region ITranslator members

        /// <summary>
        /// Sets the translated captions and lays out both rows again, because auto-sized buttons
        /// change width with the text. Before load the layout calls do nothing.
        /// </summary>
        public void PerformTranslation()
        {
            AddButton.Text = ControlStrings.SetupView_Add_Button;
            EditButton.Text = ControlStrings.SetupView_Edit_Button;
            DeleteButton.Text = ControlStrings.SetupView_Delete_Button;
            EnterButton.Text = ControlStrings.SetupView_Enter_Button;
            CancelButton.Text = ControlStrings.SetupView_Cancel_Button;
            DoneButton.Text = ControlStrings.SetupView_Done_Button;
            LayoutLeftButtons();
            LayoutRightButtons();
        }

        #endregion ITranslator members

    }
}
