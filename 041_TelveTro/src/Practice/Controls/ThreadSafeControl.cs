/*
 * Wraps a WinForms Control so that a delegate runs on the control's UI thread when called from
 * another thread, and is called directly otherwise. The implicit conversion lets a Control be
 * passed wherever this wrapper is expected.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    public class ThreadSafeControl
    {
        readonly Control _control;

        public static implicit operator ThreadSafeControl(Control control)
        {
            return new ThreadSafeControl(control);
        }

        public ThreadSafeControl(Control control)
        {
            _control = control;
        }

        public IWin32Window FindForm()
        {
            return _control.FindForm();
        }


        public bool InvokeRequired { get { return _control.InvokeRequired; } }

        public object InvokeIfRequired(Delegate method)
        {
            // Control.Invoke blocks until the delegate finishes on the UI thread and returns its
            // result; DynamicInvoke returns the result on the calling thread.
            return _control.InvokeRequired ? _control.Invoke(method) : method.DynamicInvoke();
        }

        public object InvokeIfRequired(Delegate method, params object[] args)
        {
            return _control.InvokeRequired ? _control.Invoke(method, args) : method.DynamicInvoke(args);
        }
    }
}
