// Missing from the tree: written from this program's calls (051's MainForm sets it on the dock workspace).
using Infragistics.Win;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// The draw filter of the shell's dock workspace. The pin buttons of docked panes are drawn by
    /// the workspace itself in the current theme, so no phase is taken over here.
    /// </summary>
    public class ThemedDockPinDrawFilter : IUIElementDrawFilter
    {
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            return false;
        }
    }
}
