using Infragistics.Win;

namespace TelveTro.Common.Controls.Grid {
    /// <summary>
    /// Draw filter that stops focus rectangles from being drawn on every element it is attached to.
    /// </summary>
    public class NoFocusRect : IUIElementDrawFilter {
        #region IUIElementDrawFilter interface members

        public bool DrawElement(
            DrawPhase drawPhase, ref UIElementDrawParams drawParams) {

            // Return true to skip drawing and prevent the
            // element's default drawing routine from
            // being called.
            //
            return true;
        }

        public DrawPhase GetPhasesToFilter(
            ref UIElementDrawParams drawParams) {
            return DrawPhase.BeforeDrawFocus;
        }

        #endregion
    }
}
