/*
 * Label that draws an etched horizontal line to the right of its text, like a group header. Its
 * ForeColor reports OtherOffice2003Colors.GroupBoxForeColor until a color is set explicitly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public class HeaderLabel : System.Windows.Forms.Label
    {
        /// <summary>
        /// True until the ForeColor setter runs; ResetForeColor turns it back on.
        /// </summary>
        bool _isForeColorReset = true;

        public override void ResetForeColor()
        {
            // The flag is set after the base call, so it stays true even if the base reset goes
            // through the ForeColor setter.
            base.ResetForeColor();

            _isForeColorReset = true;
        }

        public override Color ForeColor
        {
            get
            {
                if (_isForeColorReset) return OtherOffice2003Colors.GroupBoxForeColor;
                return base.ForeColor;
            }
            set
            {
                _isForeColorReset = false;
                base.ForeColor = value;
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The line is drawn only when the control is wider than its text needs.
            if (Width > PreferredWidth)
            {
                // Leaves a 2 px gap after the text and 5 px at the right edge. Example: Width 200
                // and PreferredWidth 80 draw the line from 82 to 195.
                int lineStartX = PreferredWidth + 2;
                const int rightMargin = 5;
                int lineEndX = Width - rightMargin;

                if (lineEndX > lineStartX)
                {
                    int lineY = Height/2;

                    // In a label taller than its text, the line lines up with the text row.
                    // Example: Height 40 and PreferredHeight 16 give y 8 for top, 20 for middle
                    // and 32 for bottom alignment.
                    if (Height > PreferredHeight)
                    {
                        switch (TextAlign)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.TopCenter:
                            case ContentAlignment.TopRight:
                                lineY = PreferredHeight/2;
                                break;
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.MiddleCenter:
                            case ContentAlignment.MiddleRight:
                                break;
                            case ContentAlignment.BottomLeft:
                            case ContentAlignment.BottomCenter:
                            case ContentAlignment.BottomRight:
                                lineY = Height - PreferredHeight/2;
                                break;
                        }
                    }

                    Pen ControlDarkPen = new Pen(SystemBrushes.ControlDark, 1);
                    Pen ControlLightPen = new Pen(SystemBrushes.ControlLightLight, 1);
                    // A dark line with a light line one pixel below it gives the etched look.
                    e.Graphics.DrawLine(ControlDarkPen, lineStartX, lineY, lineEndX, lineY);
                    e.Graphics.DrawLine(ControlLightPen, lineStartX, lineY + 1, lineEndX, lineY + 1);
                }
            }
        }
    }
}
