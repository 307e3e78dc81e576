using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.WinForms;

// This class definitions are meant to fix a flaw in some Microsoft and 3rd party controls.
// Tuncate (make smaller) the OnSizeChanged with delegate postings to decouple expensive
// processing from the delegate chaining to minimize the Kernel Stack Space.
namespace TelveTro.Common.Controls.KernelStackSpaceProtection
{
    /// <summary>
    /// Each override posts OnSizeChanged back through the message queue once a handle exists, so
    /// nested resize handlers run one at a time instead of deepening the call stack. BeginInvoke
    /// needs a handle, so before one exists the base call runs inline.
    /// </summary>
    public class KernelStackSpaceProtectionTableLayoutPanel : System.Windows.Forms.TableLayoutPanel
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<EventArgs>(args => base.OnSizeChanged(args)), e);
            else
                base.OnSizeChanged(e);
        }
    }

    public class KernelStackSpaceProtectionPanel : System.Windows.Forms.Panel
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<EventArgs>(args => base.OnSizeChanged(args)), e);
            else
                base.OnSizeChanged(e);
        }
    }

    public class KernelStackSpaceProtectionSplitContainer : System.Windows.Forms.SplitContainer
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<EventArgs>(args => base.OnSizeChanged(args)), e);
            else
                base.OnSizeChanged(e);
        }
    }

    public class KernelStackSpaceProtectionTabWorkspace : TabWorkspace
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<EventArgs>(args => base.OnSizeChanged(args)), e);
            else
                base.OnSizeChanged(e);
        }
    }
}
