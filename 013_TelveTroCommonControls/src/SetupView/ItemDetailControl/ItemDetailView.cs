using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.ItemDetailControl;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.UserControl;

namespace TelveTro.Common.Controls.SetupView.ItemDetailControl
{
    [SmartPart]
    public class ItemDetailView : SmartUserControl, IItemDetailView
    {
        #region private fields

        private bool _setDirtyFlagOnControlValueChange;

        #endregion

        #region public SmartUserControl methods
        public ItemDetailView()
        {
            InitializeComponent();

            this.Load += ItemDetailControl_Load;
        }

        /// <summary>
        /// Controls can only be disabled if a petition can edit group or item petition exists and user has write or admin privileges.
        /// Petition and privilege check is done at the view level. Controls are disabled if the view is disabled.
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="handlingPageUpDownFeature"></param>
        public void UpdateViewEnabledState(
            bool enabled,
            bool handlingPageUpDownFeature)
        {
            // While the user is paging up or down, the enabled state of the controls is left as it
            // is, and only focus is refreshed.
            if (!handlingPageUpDownFeature)
            {
                UpdateControlState(this, enabled, ShowSmartGridsDisabledNonEditMode);
            }

            // Focus is only moved when the work item is active, so an inactive view does not take
            // focus.
            if (enabled && WorkItem.Status == WorkItemStatus.Active)
            {
                var handledEvent = new HandledEventArgs();
                // Subscribers can set Handled to choose their own focus target. Only when none
                // does is the first field selected.
                EventHandler<HandledEventArgs> handler = CabSetDefaultFocus;
                if (handler != null)
                {
                    handler(this, handledEvent);
                }

                if (handledEvent.Handled)
                {
                    return;
                }

                SelectFirstControl();
            }
        }


        public void ClearErrorProviders()
        {
            // The finally block clears the formatted and search text box errors even when there is
            // no tab workspace or a tab view throws.
            try
            {
                IWorkspace tabDeck = _itemDetailMainDeck.ActiveSmartPart as IWorkspace;
                if (tabDeck == null)
                {
                    return;
                }

                foreach (var view in tabDeck.SmartParts)
                {
                    var hasErrors = view as IViewWithErrorHandling;
                    if (hasErrors != null)
                    {
                        hasErrors.ClearErrors();
                    }
                }
            }
            finally
            {
                Tools.ClearErrorsFromFormattedTextBoxes(this);
                Tools.ClearErrorsFromSearchUltraTextEditors(this);
            }
        }

        public bool ShowErrors()
        {
            IWorkspace tabDeck = _itemDetailMainDeck.ActiveSmartPart as IWorkspace;
            if (tabDeck == null)
            {
                return false;
            }

            //please keep if statements out (i.e. keep in the order of code)
            foreach (var smartPart in tabDeck.SmartParts)
            {
                var viewModel = smartPart as IViewWithErrorHandling;
                // Tabs are checked in the order the workspace lists them. Activate runs only after
                // a view has found an error control, so the first tab with an error is the one
                // shown.
                if (viewModel != null && viewModel.SetFocusToFirstControlWithError())
                {
                    tabDeck.Activate(smartPart);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This will attempt to show the user where the errors are located.  It 
        /// will first attempt to show them on the current view. If not succesful,
        /// then it will go through the other views and show the first one with errors.
        /// </summary>
        /// <returns>True if an error was found.</returns>
        public bool ShowErrorsInActiveTab()
        {
            IWorkspace deck = _itemDetailMainDeck.ActiveSmartPart as IWorkspace;
            if (deck == null)
            {
                return false;
            }

            // The tab the user is on is checked first, so focus does not jump to another tab when
            // the current one has its own error.
            IViewWithErrorHandling activeTabView = deck.ActiveSmartPart as IViewWithErrorHandling;
            if (activeTabView != null && activeTabView.SetFocusToFirstControlWithError())
            {
                return true;
            }

            return ShowErrors();
        }

        #endregion

        #region public composite user control methods

        [EventPublication("Item detail set default focus", PublicationScope.WorkItem)]
        public event EventHandler<HandledEventArgs> CabSetDefaultFocus;


        [EventSubscription("Added item")]
        public void CabAddEditDeleteAdd(object sender, DataEventArgs<DataRow> e)
        {
            SelectFirstTab();
        }

        private void ItemDetailControl_Load(object sender, EventArgs e)
        {
            if (Loading != null)
                Loading(sender, e);
        }

        public event EventHandler Loading;

        public event EventHandler<DataEventArgs<bool>> SetDirtyFlag;

        #endregion

        #region Dirty Flag Methods

        private void ItemDetailView_CellChange(object sender, CellEventArgs e)
        {
            var handler = SetDirtyFlag;
            if (handler != null)
            {
                handler(this, new DataEventArgs<bool>(true));
            }
        }

        /// <summary>
        /// This sets the dirty flag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemDetailControl_ValueChanged(object sender, EventArgs e)
        {
            var handler = SetDirtyFlag;
            if (handler != null)
            {
                handler(this, new DataEventArgs<bool>(true));
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// this causes values from controls to set to the DataSource just as if you left the control.
        /// it is useful when you change tabs and you need to save the information the user places 
        /// in those controls
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("End current edit on focused control")]
        public void CabEndCurrentEditOnFocusedControl(object sender, CancelEventArgs e)
        {
            Control controlWithFocus = Tools.FindFocus(this);
            if (controlWithFocus != null)
            {
                Form form = controlWithFocus.FindForm();

                // When Validate fails, the tab change is cancelled through e.Cancel and the user's
                // pending edit stays in the control.
                if (form != null && !form.Validate())
                {
                    e.Cancel = true;
                    return;
                }

                // A focused cell editor is usually a child of the grid, so the parent is checked
                // as well.
                SmartGridBase smartGrid = controlWithFocus as SmartGridBase ??
                                          controlWithFocus.Parent as SmartGridBase;

                if (smartGrid != null && smartGrid.ActiveCell != null)
                {
                    if (smartGrid.ActiveCell.IsInEditMode)
                    {
                        smartGrid.PerformAction(UltraGridAction.ExitEditMode);
                        // Exiting edit mode can be refused, for example when the cell value is
                        // invalid. In that case the cell is still editing, and the change is
                        // cancelled.
                        if (smartGrid.ActiveCell.IsInEditMode)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                //this code should not be removed.  it fixes some bugs and it is needed to 
                //save new rows and possible other rows
                if (smartGrid != null && smartGrid.ActiveRow != null)
                {
                    // Updating the active row commits it, including a new row, to the data source.
                    // Grids return here, so the binding write below is not reached for them.
                    smartGrid.ActiveRow.Update();
                    return;
                }

                //for issue with controls without focus not showing values correctly
                foreach (Binding bind in controlWithFocus.DataBindings)
                {
                    // This pushes the focused control's current value to its data source without
                    // waiting for focus to leave the control.
                    bind.WriteValue();
                }
            }
        }


        [ServiceDependency]
        public WorkItem WorkItem { get; set; }
        #endregion
        private void SelectFirstTab()
        {
            CommonTabWorkspace tabDeck = _itemDetailMainDeck.ActiveSmartPart as CommonTabWorkspace;
            if (tabDeck != null)
            {
                // Index 0 means the first tab. This does nothing when the active deck is not a
                // CommonTabWorkspace.
                tabDeck.SelectTab(0);
            }
        }

        /// <summary>
        /// gets the first control in tab order and selects it.
        /// be careful when using this because it takes focust even if the user is
        /// typing in another control.
        /// </summary>
        protected void SelectFirstControl()
        {
            IWorkspace tabDeck = _itemDetailMainDeck.ActiveSmartPart as IWorkspace;
            Control activeControl = null;
            while (tabDeck != null)
            {
                // This drills through nested workspaces, such as a deck holding a tab workspace,
                // down to the innermost active smart part. That part is the view whose first field
                // gets focus.
                activeControl = tabDeck.ActiveSmartPart as Control;
                tabDeck = activeControl as IWorkspace;
            }

            Control firstControl = activeControl;
            if (activeControl != null)
            {
                firstControl = FirstControlInTabOrder(activeControl);
            }
            if (firstControl != null)
            {
                firstControl.Focus();
                firstControl.Select();
                var firstControlAsTextBox = firstControl as TextBoxBase;
                if (firstControlAsTextBox != null)
                {
                    // The existing text is selected so that typing replaces it.
                    firstControlAsTextBox.SelectAll();
                }
                var smartGrid = firstControl as UltraGrid;
                if (smartGrid != null)
                {
                    //for some reason if a tab is not clicked on, the grid will not select
                    smartGrid.PerformAction(UltraGridAction.ActiveCellFirstQualified);
                    // The grid is given an active cell and put into edit mode so it takes input;
                    // focusing the grid alone does not select a cell.
                    smartGrid.PerformAction(UltraGridAction.EnterEditMode);
                }
            }
        }

        private static Control FirstControlInTabOrder(Control parentControl)
        {
            // A control with no children is its own first control. This is also what stops the
            // recursion in the check below.
            if (parentControl.Controls.Count == 0)
            {
                return parentControl;
            }
            Control firstControl = parentControl.GetNextControl(null, true);
            // The loop stops as soon as firstControl has TabStop, so it returns the first tab stop
            // in order. A candidate counts only if it can take focus itself or has a focusable
            // descendant.
            for (Control currentControl = parentControl.GetNextControl(firstControl, true);
                !firstControl.TabStop && currentControl != null;
                 currentControl = parentControl.GetNextControl(currentControl, true))
            {
                if (currentControl.TabStop)
                {
                    // The recursive call returns the control itself when it has no children. A
                    // result other than currentControl therefore means a focusable child was found
                    // inside a container.
                    if (currentControl.CanSelect || FirstControlInTabOrder(currentControl) != currentControl)
                        firstControl = currentControl;
                }
            }
            return firstControl;
        }

        /// <summary>
        /// Disables this control and all controls contained within it.  In addition, this
        /// exclusively disables branches that are non null and contain children.
        /// 
        /// If a branch has children the control gets set to false and no recursion nor other
        /// settings happens.
        ///
        /// This should NOT be used for fields, buttons, smart grids, week calendars, color calendars,
        /// or anything else that know how to disable itself properly.  Contained controls within these
        /// items should be exclusively disabled.
        /// 
        /// Smart Grids should be disabled separately, otherwise sweeper will not work.
        /// </summary>
        protected virtual void UpdateControlState(Control mainControl, bool enable, bool showSmartGridsDisabledNonEditMode)
        {
            ISmartUserControlBase asSmartUserControl = mainControl as ISmartUserControlBase;

            var customHandle = mainControl as IControlWithPrivileges;
            if (customHandle != null && customHandle.CanBeEdited != null)
            {
                // Edit rights can only narrow enable. A control whose CanBeEdited returns false
                // stays locked even when the view is enabled.
                enable = enable && customHandle.CanBeEdited();
            }

            //Switch it up, let's set it visible/invisible accordingly before the children are disabled/enabled
            ISmartControl mainControlAsSmartControl = mainControl as ISmartControl;
            if (mainControlAsSmartControl != null)
            {
                SetControlVisibility(mainControlAsSmartControl);
            }

            if (asSmartUserControl != null)
            {
                // When the smart user control reports that it handled its own state, the tree
                // below it is not walked at all.
                if (asSmartUserControl.HandleControlState(enable))
                {
                    return;
                }

                //Force the call down the whole tree for smart grids to display properly
                // The call down the tree must be here in the else
                // statement above if is not in the if, because the 'sweeper' 
                // will not work
                showSmartGridsDisabledNonEditMode = asSmartUserControl.ShowSmartGridsDisabledNonEditMode;
            }

            if (SmartControlStateChangeHandled(mainControl, enable, showSmartGridsDisabledNonEditMode))
            {
                return;
            }

            WorkItem workitem = WorkItem;
            SetupViewWorkItemBase setupWorkItem = workitem as SetupViewWorkItemBase;
            Control focusedControl = null;

            foreach (Control control in mainControl.Controls)
            {
                // The focused child is held back and updated last, after its siblings, so that
                // disabling and re-enabling the tree does not move focus away from it.
                if (control.Focused)
                {
                    //sets the enabled status for the focused control after all others are set.  This
                    //is to help avoid focus-losing happenings when all control's get disabled...
                    //then enabled again
                    focusedControl = control;
                    continue;
                }

                SetControlEnabledState(enable, showSmartGridsDisabledNonEditMode, control, setupWorkItem);
            }

            if (focusedControl != null)
            {
                SetControlEnabledState(enable, showSmartGridsDisabledNonEditMode, focusedControl, setupWorkItem);
            }
        }

        private void SetControlEnabledState(bool enable, bool showSmartGridsDisabledNonEditMode, Control control, SetupViewWorkItemBase setupViewWorkItem)
        {
            //Make sure all the controls are properly set before adjusting the windw
            var eventDirector = setupViewWorkItem == null ? null : setupViewWorkItem.GetEventDirector(control);
            // Children of a tab that is not live are not updated now. The update is queued on the
            // event director and runs later, with the same enable and grid-mode values.
            if (eventDirector != null && !eventDirector.IsLiveTab)
            {
                Control controlToUpdate = control;
                Action action = () => UpdateControlState(controlToUpdate, enable, showSmartGridsDisabledNonEditMode);
                eventDirector.AddNonEventActionForLater(action);
                return;
            }

            UpdateControlState(control, enable, showSmartGridsDisabledNonEditMode);
        }

        /// <summary>
        /// Set the visibility for the smart control\
        /// </summary>
        /// <param name="smartControl"></param>
        protected virtual void SetControlVisibility(ISmartControl smartControl)
        {

        }

        private static bool SmartControlStateChangeHandled(Control mainControl, bool enable, bool showSmartGridsDisabledNonEditMode)
        {
            ISmartControl smartControl = mainControl as ISmartControl;
            if (smartControl != null)
            {
                // IsEditable is set on every smart control. Only controls with SupportInterface
                // stop the walk here; any other smart control falls through to the type checks
                // below.
                smartControl.IsEditable = enable;
                if (smartControl.SupportInterface)
                {
                    return true;
                }
            }

            CommonPreferenceCombo preferenceCombo = mainControl as CommonPreferenceCombo;
            if (preferenceCombo != null)
            {
                preferenceCombo.ReadOnly = !enable;
                return true;
            }

            ZenlelixCalculatorDropDown calculatorDropDown = mainControl as ZenlelixCalculatorDropDown;
            if (calculatorDropDown != null)
            {
                calculatorDropDown.ReadOnly = !enable;
                return true;
            }

            DropDownCalendar dropDownCalendar = mainControl as DropDownCalendar;
            if (dropDownCalendar != null)
            {
                dropDownCalendar.ReadOnly = !enable;
                return true;
            }

            States.StateCombo stateCombo = mainControl as States.StateCombo;
            if (stateCombo != null)
            {
                stateCombo.ReadOnly = !enable;
                return true;
            }

            SmartGridBase smartGrid = mainControl as SmartGridBase;
            if (smartGrid != null)
            {
                //Holding down control key in smartGrid makes cells whiteout, following line fixes that.
                if (showSmartGridsDisabledNonEditMode)
                {
                    //If showSmartGridsDisabledNonEditMode is true then 
                    //we do not want to make all cells non editable. This is because
                    // the controls highlight differently due to what is edit mode
                    smartGrid.Enabled = enable;
                }
                else
                {
                    smartGrid.ReadOnly = !enable;
                }
                return true;
            }

            UltraTextEditor ultraTextEditor = mainControl as UltraTextEditor;
            if (ultraTextEditor != null)
            {
                ultraTextEditor.ReadOnly = !enable;
                return true;
            }

            ContextMenuButton contextMenuButton = mainControl as ContextMenuButton;
            if (contextMenuButton != null)
            {
                // This only ever turns the button on. Locking the view leaves an enabled context
                // menu button enabled.
                if (!contextMenuButton.Enabled && enable)
                {
                    contextMenuButton.Enabled = true;
                }
                return true;
            }

            // A FlowLayoutPanel is neither changed nor stopped, so the caller goes on to walk its
            // children.
            if (mainControl is FlowLayoutPanel)
            {
            }
            else if (mainControl.Controls.Count == 0 &&
                     !(mainControl is Label) &&
                     !(mainControl is HeaderLabel))
            {
                TextBox textBox = mainControl as TextBox;
                if (textBox != null)
                {
                    textBox.ReadOnly = !enable;
                    return true;
                }

                mainControl.Enabled = enable;
            }

            return false;
        }

        #region stuff added by visual studio

        private CommonDeckWorkspace _itemDetailMainDeck;
        private System.ComponentModel.IContainer components;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._itemDetailMainDeck = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this.smartPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this._itemDetailMainDeck);
            this.smartPanelControl.Size = new System.Drawing.Size(487, 500);
            // 
            // _itemDetailMainDeck
            // 
            this._itemDetailMainDeck.CurrentSmartPart = null;
            this._itemDetailMainDeck.Dock = System.Windows.Forms.DockStyle.Fill;
            this._itemDetailMainDeck.Location = new System.Drawing.Point(0, 0);
            this._itemDetailMainDeck.Name = "_itemDetailMainDeck";
            this._itemDetailMainDeck.Size = new System.Drawing.Size(487, 500);
            this._itemDetailMainDeck.TabIndex = 1;
            this._itemDetailMainDeck.TabStop = false;
            this._itemDetailMainDeck.Text = "_itemDetailMainDeck";
            // 
            // ItemDetailView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ItemDetailView";
            this.Size = new System.Drawing.Size(487, 500);
            this.smartPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// This will go off and set all of the IDV's properties to pick up on changes to the valuess.
        /// </summary>
        public bool SetDirtyFlagOnControlValueChange
        {
            set
            {
                _setDirtyFlagOnControlValueChange = value;

                // Setting false only records the value. Handlers attached by an earlier true stay
                // attached, so the dirty flag keeps firing.
                if (!_setDirtyFlagOnControlValueChange)
                {
                    return;
                }
                RegisterControlValueChangedEvents(this);
            }
        }

        public void ExcludeControlFromDirtyFlag(Control control)
        {
            UltraCheckEditor checkEditor = control as UltraCheckEditor;
            if (checkEditor != null)
            {
                checkEditor.CheckedChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is UltraTextEditor)
            {
                ((UltraTextEditor)control).ValueChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is CheckBox)
            {
                ((CheckBox)control).CheckedChanged -= ItemDetailControl_ValueChanged;
            }
            else if(control is TextBox)
            {
                control.TextChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is ComboBox)
            {
                ((ComboBox) control).SelectedValueChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is UltraCombo)
            {
                ((UltraCombo)control).ValueChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is UltraGrid)
            {
                ((UltraGrid)control).CellChange -= ItemDetailView_CellChange;
            }
            else if (control is UltraCalculatorDropDown)
            {
                ((UltraCalculatorDropDown)control).ValueChanged -= ItemDetailControl_ValueChanged;
            }
            else if (control is SmartCalendarDropDown)
            {
                control.TextChanged -= ItemDetailControl_ValueChanged;
            }
            // Recursion continues into the children even when this control matched a branch above,
            // so every nested field under an excluded container is also detached.
            foreach (Control c in control.Controls)
            {
                ExcludeControlFromDirtyFlag(c);
            }
        }

        private void RegisterControlValueChangedEvents( Control currentControl)
        {
            foreach (Control c in currentControl.Controls)
            {
                var sc = c as ISmartControl;
                // Controls that are not ISmartControl are always hooked. Smart controls are hooked
                // only when they opt in through SetDirtyFlagOnValueChange. The recursion below
                // still runs for children either way.
                if (sc == null || sc.SetDirtyFlagOnValueChange)
                {
                    // UltraCheckEditor is tested before CheckBox and the other branches, and each
                    // control gets at most one subscription per call. The branch order must match
                    // ExcludeControlFromDirtyFlag, or an exclusion would detach a handler that was
                    // never attached.
                    var checkEditor = c as UltraCheckEditor; 
                    if (checkEditor != null)
                    {
                        checkEditor.CheckedChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is UltraTextEditor)
                    {
                        ((UltraTextEditor)c).ValueChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is CheckBox)
                    {
                        ((CheckBox) c).CheckedChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is TextBox)
                    {
                        c.TextChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is ComboBox)
                    {
                        ((ComboBox) c).SelectedValueChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is UltraCombo)
                    {
                        ((UltraCombo)c).ValueChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is UltraGrid)
                    {
                        ((UltraGrid)c).CellChange += ItemDetailView_CellChange;
                    }
                    else if (c is UltraCalculatorDropDown)
                    {
                        ((UltraCalculatorDropDown)c).ValueChanged += ItemDetailControl_ValueChanged;
                    }
                    else if (c is SmartCalendarDropDown)
                    {
                        c.TextChanged += ItemDetailControl_ValueChanged;
                    }
                }
                // Each call walks the whole tree and adds handlers with +=. Setting
                // SetDirtyFlagOnControlValueChange to true twice subscribes every field twice, and
                // SetDirtyFlag then fires twice per change.
                RegisterControlValueChangedEvents(c);
            }
        }
    }
}
