using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Common.Shell.Controllers.ViewGotoTools
{
    /// <summary>
    /// Customized ArrowUIElemet for Goto dropdown button.
    /// Implements coloring the arrow in toolbar black instead of white
    /// </summary>
    internal class GotoArrowUIElement : ArrowUIElement
    {
        public GotoArrowUIElement(UIElement parentElement, UltraToolbarsManager toolbarsManager, ArrowOrientation orientation, ArrowSize size) : 
            base(parentElement, toolbarsManager, orientation, size)
        {
        }

        /// <summary>
        /// The base arrow image is copied through image attributes built with a black fore color,
        /// so the toolbar shows a black arrow rather than the default white.
        /// </summary>
        public override System.Drawing.Image Image
        {
            get
            {
                // A throwaway draw params instance only carries the fore color into
                // GetImageAttributes; it is never drawn with.
                UIElementDrawParams tempDrawParams = new UIElementDrawParams();
                tempDrawParams.AppearanceData.ForeColor = System.Drawing.Color.Black;
                return DrawUtility.CopyImage(base.Image, this.GetImageAttributes(ref tempDrawParams));
            }
        }
    }
}
