// Stand-in for the outside grid-toolkit library's toolbar arrow element (not served by any registry): written from this program's calls.
using System.Drawing;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>The drop-down arrow drawn on a toolbar tool; Image is the arrow glyph (white on transparent).</summary>
    public class ArrowUIElement : UIElement
    {
        public enum ArrowOrientation { north, south, east, west }
        public enum ArrowSize { small, medium, large, extraLarge }

        public ArrowUIElement(UIElement parentElement, UltraToolbarsManager toolbarsManager, ArrowOrientation orientation, ArrowSize size) : base(parentElement)
        {
            ToolbarsManager = toolbarsManager; Orientation = orientation; Size = size;
            if (parentElement != null) Rect = parentElement.Rect;
        }

        public UltraToolbarsManager ToolbarsManager { get; }
        public ArrowOrientation Orientation { get; }
        public ArrowSize Size { get; }

        public virtual Image Image
        {
            get
            {
                int n = 2 + 2 * (int)Size;
                var bmp = new Bitmap(2 * n + 1, n + 1);
                using (var g = Graphics.FromImage(bmp)) g.FillPolygon(Brushes.White, new[] { new Point(0, 0), new Point(2 * n, 0), new Point(n, n) });
                if (Orientation == ArrowOrientation.north) bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);
                else if (Orientation == ArrowOrientation.east) bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                else if (Orientation == ArrowOrientation.west) bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                return bmp;
            }
        }

        protected override void DrawImage(ref UIElementDrawParams drawParams)
        {
            using (var image = Image) drawParams.DrawImage(image, Rect, true, GetImageAttributes(ref drawParams));
        }
    }
}
