// Missing from the tree: written from this program's calls.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>Keeps forms on the monitors that are connected now.</summary>
    public static class MultimonitorTools
    {
        /// <summary>True when the bounds have a size and their title bar area lies on some screen.</summary>
        public static bool BoundsAreValid(Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0) return false;
            var titleBar = new Rectangle(bounds.X, bounds.Y, bounds.Width, System.Math.Min(bounds.Height, SystemInformation.CaptionHeight + 8));
            return Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(titleBar));
        }

        /// <summary>Shrinks and moves the form so that it fits the working area of the screen it is on.</summary>
        public static void AdjustFormSizeToScreen(Form form)
        {
            if (form == null) return;
            Rectangle area = Screen.FromControl(form).WorkingArea;
            Rectangle b = form.Bounds;
            b.Width = System.Math.Min(b.Width, area.Width);
            b.Height = System.Math.Min(b.Height, area.Height);
            b.X = System.Math.Max(area.Left, System.Math.Min(b.X, area.Right - b.Width));
            b.Y = System.Math.Max(area.Top, System.Math.Min(b.Y, area.Bottom - b.Height));
            if (b != form.Bounds) form.Bounds = b;
        }
    }
}
