namespace TelveTro.Practice.AppCommon
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.CommonShell;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Controls.SmartControls;
    using TelveTro.Common.Controls.SmartControls.Grid;
    using TelveTro.Common.Controls.SmartControls.UserControl;
    using TelveTro.Common.Controls.States;
    using TelveTro.Common.CustomFieldview;
    using TelveTro.Common.Services;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinSchedule;
    using Microsoft.Practices.CompositeUI;

    /// <summary>
    /// Base class for all of the views to derive from.  Contains common functionality between views.
    /// </summary>
    public partial class BaseView : SmartUserControl
    {
        #region Local Variables
        private Button _acceptButton;
        private Button _cancelButton;
        #endregion // Local Variables

        #region Public Properties

        /// <summary>
        /// User preferences service
        /// </summary>
        [ServiceDependency]
        public IUserPreferencesService CommonUserPreferences { get; set; }

        #endregion // Public Properties

        #region Protected Properties
        #region Refactorable
        /// <summary>
        /// Defines the accept button for the view.
        /// </summary>
        protected Button AcceptButton
        {
            get 
            {
                return _acceptButton;
            }
            set 
            {
                // Clears the default-button look from the previous button before another takes it,
                // so at most one button is drawn as the default.
                if (this._acceptButton != value)
                {
                    if (this._acceptButton != null)
                    {
                        this._acceptButton.NotifyDefault(false);
                    }
                    this._acceptButton = value;
                    if (this._acceptButton != null)
                    {
                        this._acceptButton.NotifyDefault(true); // toggle on
                    }
                }
            }
        }

        /// <summary>
        /// Defines the cancel button for the view.
        /// </summary>
        protected Button CancelButton
        {
            get
            {
                return _cancelButton;
            }
            set 
            {
                _cancelButton = value;
            }
        }
        #endregion

        #endregion // Protected Properties

        #region Protected Methods
        #region Refactorable

        #region State Control Methods
        /// <summary>
        /// Traverses the control hierarchy visiting each control and applying the control-state 
        /// transform to it.
        /// </summary>
        /// <param name="parent">The active SmartUserControl</param>
        /// <param name="control">The current control passed into the function for state update</param>
        /// <param name="enable">Indicates whether the control's state should be enabled or not</param>
        protected virtual void UpdateControlState(SmartUserControl parent, Control control, bool enable)
        {
            // The cast is kept so the nested control can be asked to handle its own state further
            // down.
            SmartUserControl childSmartUserControl = control as SmartUserControl;
            
            if (childSmartUserControl != null)
            {
                // Once inside a nested SmartUserControl, that control becomes the parent for
                // everything beneath it, so its own HandleControlState rules win over the outer
                // view's.
                parent = childSmartUserControl; //If we are in another user control set that as the parent to keep down on exessive unboxing
            }
            
            // The parent gets the first chance to claim a control; a true result means it was
            // handled and its children are left alone.
            if (parent != null && parent.HandleControlState(control, enable))
            {
                return;
            }

            // A nested SmartUserControl that handles its own state as a whole stops the walk here,
            // so its children are not visited again.
            if(childSmartUserControl != null && childSmartUserControl.HandleControlState(enable))
            {
                return;
            }

            if (SmartControlStateChangeHandled(control, enable))
            {
                return;
            }

            // Only containers no handler claimed get here, so their children are visited one by
            // one with the same parent.
            foreach (Control smartControl in control.Controls)
            {
                UpdateControlState(parent, smartControl, enable);
            }
        }

        /// <summary>
        /// Handles the state change of smart controls
        /// </summary>
        /// <param name="mainControl">The smart control</param>
        /// <param name="enable">Indicates whether the control's state should be enabled or not</param>
        /// <returns>True if no other action is required, false if further action is required</returns>
        private bool SmartControlStateChangeHandled(Control mainControl, bool enable)
        {
            CommonPreferenceCombo gridCombo = mainControl as CommonPreferenceCombo;
            if (gridCombo != null)
            {
                gridCombo.ReadOnly = !enable;
                return true;
            }

            SmartCalculatorDropDown calculatorDropDown = mainControl as SmartCalculatorDropDown;
            if (calculatorDropDown != null)
            {
                calculatorDropDown.ReadOnly = !enable;
                return true;
            }

            DropDownCalendar dateCombo = mainControl as DropDownCalendar;
            if (dateCombo != null)
            {
                dateCombo.ReadOnly = !enable;
                return true;
            }

            StateCombo stateCombo = mainControl as StateCombo;
            if (stateCombo != null)
            {
                stateCombo.ReadOnly = !enable;
                return true;
            }

            CustomFieldview customFieldView = mainControl as CustomFieldview;
            if (customFieldView != null)
            {
                customFieldView.ReadOnly = !enable;
                return true;
            }

            SmartGridBase smartGrid = mainControl as SmartGridBase;
            if (smartGrid != null)
            {
                // Grids become either disabled or read-only depending on
                // ShowSmartGridsDisabledNonEditMode; both paths claim the grid so its cells are
                // never walked.
                if (ShowSmartGridsDisabledNonEditMode)
                {
                    smartGrid.Enabled = enable;
                }
                else
                {
                    smartGrid.ReadOnly = !enable;
                }
                return true;
            }

            UltraTextEditor readOnlyTextBox = mainControl as UltraTextEditor;
            if (readOnlyTextBox != null)
            {
                readOnlyTextBox.ReadOnly = !enable;
                return true;
            }

            ContextMenuButton contextMenuButton = mainControl as ContextMenuButton;
            if (contextMenuButton != null)
            {
                // Context menu buttons are only ever switched on here and never off, so they stay
                // usable in read-only mode.
                if (contextMenuButton.Enabled == false && enable == true)
                {
                    contextMenuButton.Enabled = true;
                }

                return true;
            }

            // Leaf controls other than plain labels are treated as editors; labels fall through
            // and are never disabled.
            if (mainControl.Controls.Count == 0 &&
                mainControl.GetType() != typeof(Label) &&
                mainControl.GetType() != typeof(HeaderLabel))
            {
                // Text boxes become read-only instead of disabled, which keeps their text
                // selectable.
                TextBox textBox = mainControl as TextBox;
                if (textBox != null)
                {
                    textBox.ReadOnly = !enable;
                }
                else
                {
                    mainControl.Enabled = enable;
                }

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Intercepts keys
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                Control active = ActiveControl;

                // Walks down through nested containers to the innermost focused control, because
                // the key goes to the outer view first.
                while (active != null &&
                       active.HasChildren &&
                       active is ContainerControl)
                {
                    active = ((ContainerControl)active).ActiveControl;
                }

                if (active != null)
                {
                    // With Enter-as-Tab set, Enter moves focus forward and wraps around; on a
                    // Button it falls through to the normal key handling so the button still gets
                    // the key.
                    if (CommonUserPreferences.EnterAsTab)
                    {
                        if (!(active is Button))
                        {
                            return base.SelectNextControl(active, true, true, true, true);
                        }
                    }
                    else
                    {
                        if (AcceptButton != null && AcceptButton.Enabled == true)
                        {
                            // Commits the pending edit of the focused control first, so the accept
                            // action sees the value just typed.
                            EndCurrentEdit(active);

                            AcceptButton.PerformClick();

                            return true;
                        }
                    }
                }
            }
            else if (keyData == Keys.Escape)
            {
                // Escape only clicks an enabled cancel button; otherwise the base handling runs.
                if (this.CancelButton != null && this.CancelButton.Enabled == true)
                {
                    this.CancelButton.PerformClick();

                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Force a bound controls to commit its cached edits to the bound data source
        /// </summary>
        /// <param name="activeControl"></param>
        protected static void EndCurrentEdit(Control activeControl)
        {
            // Only the first binding is looked at, and only when its source is a BindingSource;
            // other bound sources are not committed.
            if (activeControl.DataBindings.Count > 0)
            {
                Binding b = activeControl.DataBindings[0];

                BindingSource bindingSource = b.DataSource as BindingSource;

                if (bindingSource != null)
                {
                    bindingSource.EndEdit();
                }
            }
        }

        #endregion Refactorable
        #endregion // Protected Methods

        #region Construction/Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseView"/> class.
        /// </summary>
        /// <remarks>
        /// Create a basic BaseView
        /// </remarks>
        public BaseView()
        {
            InitializeComponent();

            //BaseView will not support Glossaries.  Any control that wants to implement this will have to do it themselves.
            this.smartPanelControl.HandleGlossaryChanges = false;
        }

         /// <summary>
         /// Clean up any resources being used.
         /// </summary>
         /// <param name="disposing"></param>
         protected override void Dispose(bool disposing)
         {
             if (disposing)
             {
                 if (components != null)
                 {
                     components.Dispose();
                 }
             }
             // The base class is always disposed, whether or not disposing is true.
             base.Dispose(disposing);
         }
        #endregion // Construction/Destruction

    }
}
