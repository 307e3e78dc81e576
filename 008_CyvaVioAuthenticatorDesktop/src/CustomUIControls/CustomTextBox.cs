/*
 * Draws a one-pixel border, grey by default, on a standard TextBox by letting the base control
 * handle WM_PAINT first and then painting over it; setting BorderColor invalidates the control so
 * the next paint uses the new color.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CyvaVio.Authenticator.Desktop.CustomUIControls
{
public class CustomTextBox : TextBox
{
    Color borderColor = Color.FromArgb(115, 115, 115);
    readonly int borderSize = 1;

    public Color BorderColor
    {
        get => borderColor;

        set
        {
            borderColor = value;
            Invalidate();
        }
    }

    const int WM_PAINT = 0xF;

    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);

        if (m.Msg == WM_PAINT)
        {
            using (Graphics g = CreateGraphics())
            using (Pen borderPen = new Pen(borderColor, borderSize))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges inside the client area.
                g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
}
