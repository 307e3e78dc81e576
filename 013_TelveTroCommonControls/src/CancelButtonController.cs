using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Controls whether the button is a true "Cancel" button (no validation is performed on
    /// what has been entered in the control that has the focus) or a "Back out" button (validation
    /// *is* performed on whatever has been entered in the control that had the focus.
    /// </summary>
    public class CancelButtonController
    {
        // The control being validated on "back-out" (as opposed to "true cancel").
        private System.Windows.Forms.Control controlToValidate;

        // Was the mouse down (for our purposes, we're not considering the mouse to be down until the
        // mouse button is pressed and then released over the button)?
        private bool mouseDown = false;

        // Ensure that the mouse down has been completed before trying to back-out.
        private bool mouseClick = false;

        private readonly Control _button;

        /// <summary>
        /// Returns true when the control focused on this thread has CausesValidation off. That is
        /// the case while the button this class wraps holds focus. A null focus result means
        /// validation runs.
        /// </summary>
        static public bool SkipValidation(System.Windows.Forms.Control controlWeWantToValidate)
        {
            System.Windows.Forms.Control focused = Tools.FindFocusOnThisThread(controlWeWantToValidate);
            if (focused != null && !focused.CausesValidation)
                return true;
            return false;
        }

        public CancelButtonController(System.Windows.Forms.Control button)
        {
            _button = button;
            // The button starts with CausesValidation off, so pressing it does not validate the
            // control that loses focus. This is the true cancel behaviour.
            _button.CausesValidation = false;
            _button.MouseEnter += new System.EventHandler(Button_MouseEnter);
            _button.MouseDown += new System.Windows.Forms.MouseEventHandler(Button_MouseDown);
            _button.MouseLeave += new System.EventHandler(Button_MouseLeave);
            _button.Click += new System.EventHandler(Button_Click);
        }

        /// <summary>
        /// The control that will be validated on back-out.
        /// </summary>
        public System.Windows.Forms.Control ControlToValidate
        {
            get { return controlToValidate; }
        }

        #region Event Handlers
        /// <summary>
        /// Back-out applies only when the button was pressed and the pointer left before a Click
        /// was raised, and only if a focused control was captured on entry.
        /// </summary>
        private void Button_MouseLeave(object sender, System.EventArgs e)
        {
            // If we have a mouse down and no mouse click and we're actually pointing to a control to validate, do back-out validation.
            if (mouseDown && !mouseClick && controlToValidate != null)
            {
                // validate the original control (the one that the button could have stolen focus from)
                _button.CausesValidation = true;
                // Order matters. CausesValidation is switched on first, so moving focus from the
                // original control back to the button raises that control's Validating. It is
                // switched off again so a later click stays a true cancel.
                controlToValidate.Focus();
                _button.Focus();
                _button.CausesValidation = false;
            }
        }

        private void Button_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouseDown = true;
        }

        private void Button_MouseEnter(object sender, System.EventArgs e)
        {
            // The focused control is captured as the pointer enters, before a press can move focus
            // to the button. Both flags are reset so each visit is tracked on its own.
            controlToValidate = Tools.FindFocus();
            // reset our trackers that follow Mouse Down and Mouse Click logic
            mouseDown = false;
            mouseClick = false;
        }

        private void Button_Click(object sender, System.EventArgs e)
        {
            mouseClick = true;
        }
        #endregion
    }
}
