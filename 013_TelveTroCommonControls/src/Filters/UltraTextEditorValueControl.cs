using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.Filters
{
    public class UltraTextEditorValueControl : Infragistics.Win.UltraWinEditors.UltraTextEditor,
        IValueControlEx
    {
        public string TextForLabel { get { return this.Text; } }

        /// <summary>
        /// stores the value of the control on enter to determine if the value has changed on exit.
        /// </summary>
        private string _valueOnEnter;

        #region IValueControl

        event EventHandler IValueControl.ValueChanged
        {
            add { this.ValueChanged += value; }
            remove { this.ValueChanged -= value; } 
        }
        event EventHandler IValueControl.Leave 
        {
            add { this.Leave += value; }
            remove { this.Leave -= value; } 
        }
        event KeyEventHandler IValueControl.KeyUp 
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; } 
        }
        
        #endregion

        #region IValueControlEx

        /// <summary>
        /// Occurs when the value is changed in response to user input.
        /// </summary>
        public event EventHandler UserChangedValue;

        #endregion

        /// <summary>
        /// Raises the Validated event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);

            // Only a value that differs from the one captured on enter counts as a user change;
            // tabbing through without editing raises nothing.
            if (_valueOnEnter != this.Text)
            {
                //This has to be called after the query engine recheck so we defer it.
                this.SafeBeginInvoke(FireUserChangedValue);
            }
        }


        protected override void OnEnter(EventArgs e)
        {
            // Captured before the base raises Enter so handlers that change the text do not affect
            // the comparison.
            this._valueOnEnter = this.Text;
            base.OnEnter(e);
        }

        /// <summary>
        /// Raises the TextChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Text set while the control has no focus (for example by picking from a dropdown or
            // by code) is reported at once, since no enter/validate pair will follow.
            if (!this.Focused)
            {
                //This has to be called after the query engine recheck so we defer it.
                this.SafeBeginInvoke(FireUserChangedValue);
            }
        }


        /// <summary>
        /// Raises the KeyUp event.
        /// </summary>
        /// <param name="e">A KeyEventArgs that contains the event data.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Return reports the current value immediately, without waiting for the control to
            // lose focus, so the same value may be reported again on validation.
            if (e.KeyCode == Keys.Return)
            {
                this.FireUserChangedValue();
            }

            base.OnKeyUp(e);
        }


        private void FireUserChangedValue()
        {
            // Copying the delegate keeps a handler removed on another thread from leaving a null
            // between the check and the call.
            EventHandler temp = UserChangedValue;

            if (temp != null)
            {
                temp(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Queues the action on the UI thread so it runs after the current event handling finishes;
        /// without a window handle BeginInvoke would throw, so the action runs synchronously
        /// instead.
        /// </summary>
        protected void SafeBeginInvoke(Action action)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(action));
            }
            else
            {
                action();
            }
        }
    }
}
