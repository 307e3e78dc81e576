// Missing from the tree: written from this program's calls.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>The title bar of a docked view, drawn like a navigation pane header; its text may hold glossary tokens.</summary>
    public class OutlookNavPaneHeaderLabel : CaptionLabel
    {
        public OutlookNavPaneHeaderLabel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            TextAlign = ContentAlignment.MiddleLeft;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0) return;
            using (var brush = new LinearGradientBrush(ClientRectangle, SystemColors.InactiveCaption, SystemColors.ActiveCaption, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (var pen = new Pen(SystemColors.ControlDark))
                e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
        }
    }
}
