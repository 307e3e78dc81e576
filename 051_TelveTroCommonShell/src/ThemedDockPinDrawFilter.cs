using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Draw filter of the shell's dock workspace: while a visual-style theme is active, the pane
    /// caption buttons (pin, close) get the theme's toolbar-button background in place of the flat
    /// one; without a theme the dock manager draws them itself.
    /// </summary>
    internal class ThemedDockPinDrawFilter : IUIElementDrawFilter
    {
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return drawParams.Element is PaneCaptionButtonUIElement && XPThemes.IsThemeActive && Application.RenderWithVisualStyles
                ? DrawPhase.BeforeDrawBackColor
                : DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            VisualStyleElement element;
            switch (drawParams.ButtonState)
            {
                case UIElementButtonState.MouseOver: element = VisualStyleElement.ToolBar.Button.Hot; break;
                case UIElementButtonState.MouseDown:
                case UIElementButtonState.MouseDownAndOver: element = VisualStyleElement.ToolBar.Button.Pressed; break;
                default: return false;
            }
            if (drawParams.Graphics == null || !VisualStyleRenderer.IsElementDefined(element))
                return false;
            new VisualStyleRenderer(element).DrawBackground(drawParams.Graphics, drawParams.Element.Rect);
            return true;
        }
    }
}
