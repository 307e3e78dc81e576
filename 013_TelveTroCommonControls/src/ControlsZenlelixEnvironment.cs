using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Methods to manage the environment.
    /// </summary>
    public static class ControlsZenlelixEnvironment
    {
        /// <summary>
        /// Returns true if the control or any of its parents is in design mode.
        /// </summary>
        public static bool IsAnyParentInDesignMode(this Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // Walks up to the top-level control. The first control in design mode ends the walk
            // with true.
            while (control != null)
            {
                if (InDesignMode(control))
                {
                    return true;
                }

                control = control.Parent;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the control or the control's Parent is in design mode.
        /// </summary>
        public static bool IsParentInDesignMode(this Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            var hasParent = false;

            if (InDesignMode(control))
            {
                return true;
            }

            control = control.Parent;

            if (control != null)
            {
                hasParent = true;
            }

            // Only the immediate parent is examined here. Grandparents are not, unlike
            // IsAnyParentInDesignMode.
            if (hasParent && InDesignMode(control))
            {
                return true;
            }

            return false;
        }

        private static bool InDesignMode(Control control)
        {
            // A control with no Site counts as not in design mode.
            var site = control.Site;
            return site != null && site.DesignMode;
        }
    }
}
