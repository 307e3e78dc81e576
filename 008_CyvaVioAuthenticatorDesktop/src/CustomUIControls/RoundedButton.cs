/*
 * Draws a flat button with rounded corners by clipping the control's Region to a rounded path on
 * each paint and stroking that path with a border pen. When BorderRadius is above 2, the border is
 * painted in the parent's background color, or in BorderColor when ForceWhiteButtonBorders is set,
 * and a custom two-ring focus cue is drawn while focused. Otherwise the button stays square with
 * an optional inset border in BorderColor. Property setters invalidate so changes repaint, and the
 * parent's BackColorChanged is hooked once a handle exists so the border follows the parent's
 * color.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace CyvaVio.Authenticator.Desktop.CustomUIControls
{
public class RoundedButton : Button
{
    /// <summary>
    /// Used for the square border and, when ForceWhiteButtonBorders is set, for the rounded border
    /// and the inner focus ring.
    /// </summary>
    Color borderColor;

    #region Public properties
    private int borderSize = 2;
    public int BorderSize
    {
        get => borderSize;
        set
        {
            borderSize = value;
            Invalidate();
        }
    }

    private int borderRadius = 8;
    public int BorderRadius
    {
        get => borderRadius;
        set
        {
            borderRadius = value;
            Invalidate();
        }
    }

    public Color BorderColor
    {
        get => borderColor;
        set
        {
            borderColor = value;
            Invalidate();
        }
    }

    public Color BackgroundColor
    {
        get => BackColor;
        set => BackColor = value;
    }

    public Color TextColor
    {
        get => ForeColor;
        set => ForeColor = value;
    }

    /// <summary>
    /// Turns off the standard dotted focus rectangle; DrawFocusCue paints the focus indication
    /// instead.
    /// </summary>
    protected override bool ShowFocusCues => false;

    [Category("Appearance")]
    [Description("Draw borders as if the button has white background and grey border")]
    public bool ForceWhiteButtonBorders { get; set; } = false;
    #endregion

    public RoundedButton()
    {
        FlatStyle = FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Size = new Size(150, 40);
        BackColor = Color.MediumSlateBlue;
        ForeColor = Color.White;
        Resize += Button_Resize;
    }

    #region Private Methods
    /// <summary>
    /// Clamps the radius to the height only on resize, writing the field directly; for example
    /// Height 30 with radius 40 becomes 30. A BorderRadius set later is not clamped here.
    /// </summary>
    private void Button_Resize(object sender, EventArgs e)
    {
        if(borderRadius > Height)
        {
            borderRadius = Height;
        }
    }

    /// <summary>
    /// Builds a rounded rectangle from four quarter arcs of diameter 2 * radius joined by straight
    /// edges, going clockwise from the top-left corner. For rect 0,0,150,40 and radius 8, the first
    /// arc sits in box 0,0,16,16 and the top edge runs from x 8 to 142.
    /// </summary>
    private GraphicsPath GetFigurePath(Rectangle rect, float radius)
    {
        GraphicsPath path = new GraphicsPath();

        int x = rect.X;
        int y = rect.Y;
        int w = rect.Width;
        int h = rect.Height;
        float ftoi = radius * 2F;
        
        path.AddArc(x, y, ftoi, ftoi, 180, 90);
        path.AddLine(x + radius, y, x + w - radius, y);
        path.AddArc(x + w - ftoi, y, ftoi, ftoi, 270, 90);
        path.AddLine(x + w, y + radius, x + w, y + h - radius);
        path.AddArc(x + w - ftoi, y + h - ftoi, ftoi, ftoi, 0, 90);
        path.AddLine(x + radius, y + h, x + w - radius, y + h);
        path.AddArc(x, y + h - ftoi, ftoi, ftoi, 90, 90);
        path.AddLine(x, y + radius, x, y + h - radius);

        return path;
    }

    #endregion

    protected override void OnPaint(PaintEventArgs pevent)
    {
        // The base button paints its face and text first so the border is drawn on top.
        base.OnPaint(pevent);

        Rectangle rectSurface = ClientRectangle;

        //By default set to minimum borderSize, ensure that focus is visible when button becomes focused.
        int correctedBorderSize = 2;
        // A borderSize of zero or less still gives a pen width of 2 in the rounded branch.
        if (borderSize > 0)
        {
            correctedBorderSize = borderSize;
        }

        //If border radius is too small, some edges become uncessarily sharp.
        if(borderRadius > 2)
        {
            Color parentColor;
            // Painting the border in the parent's background color softens the jagged edge left by
            // the Region clip against what lies behind the button.
            if(ForceWhiteButtonBorders)
            {
                parentColor = BorderColor;
            }
            else
            {
                parentColor = Parent.BackColor;
            }

            //Gahter rectangles of corrected sizes to avoid drawing outside using pevent.Graphics.DrawPath(border, regionPath)
            Rectangle buttonRect = rectSurface;
            // With ForceWhiteButtonBorders the stroked path is shrunk by 1 pixel per side, while
            // buttonRect keeps the full client rectangle for the clip Region.
            if(ForceWhiteButtonBorders)
            {
                int inflationSize = -1;
                rectSurface = Rectangle.Inflate(rectSurface, inflationSize, inflationSize);
            }
            
            using (GraphicsPath regionPath = GetFigurePath(rectSurface, borderRadius))
            using (Pen border = new Pen(parentColor, correctedBorderSize))
            {
                pevent.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The Region is rebuilt on every paint, so pixels outside the rounded path are not
                // drawn.
                Region = new Region(GetFigurePath(buttonRect, borderRadius));
                pevent.Graphics.DrawPath(border, regionPath);
            }

            //Draw focus cue
            if (Focused)
            {
                // The focus cue is only drawn in the rounded branch.
                DrawFocusCue(pevent);
            }
        }
        else 
        {
            pevent.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // Resetting the Region to the full rectangle removes a rounded clip left over from an
            // earlier paint with a larger radius.
            Region = new Region(rectSurface);
            if (borderSize >= 1)
            {
                using (Pen border = new Pen(borderColor, borderSize))
                {
                    // Inset alignment keeps the whole pen width inside the rectangle so it is not
                    // cut off at the control edges.
                    border.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    pevent.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
                }
            }
        }
    }

    /// <summary>
    /// Draws a blue outer ring along the client rectangle shrunk by 1, then an inner ring in white,
    /// or BorderColor under ForceWhiteButtonBorders, shrunk by 3, or 4 under
    /// ForceWhiteButtonBorders, with the radius reduced by 3. For a 150x40 button with radius 8,
    /// the rings follow 1,1,148,38 at radius 8 and 3,3,144,34 at radius 5.
    /// </summary>
    private void DrawFocusCue(PaintEventArgs pevent)
    {
        int borderInflationSize = -1; //Set back small inflation from DrawPath() in OnPaint
        int focusCueRadiusInflationSize = -3;
        if(ForceWhiteButtonBorders)
        {
            focusCueRadiusInflationSize = -4;
        }
        int focusCueRadiusCompensation = 3;
        Color focusCueColor = Color.FromArgb(0, 101, 255);
        Color whiteButtonColor = Color.White;
        if (ForceWhiteButtonBorders)
        {
            whiteButtonColor = BorderColor;
        }

        pevent.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

        //Draw selection cue
        Rectangle rectSurface = ClientRectangle;
        // This local shadows the field; the field is reached through this.borderSize, and the
        // outer ring's width doubles under ForceWhiteButtonBorders.
        float borderSize = this.borderSize;
        if (ForceWhiteButtonBorders)
        {
            borderSize = this.borderSize * 2;
        }

        Rectangle rectBorder = Rectangle.Inflate(rectSurface, borderInflationSize, borderInflationSize);
        using (GraphicsPath pathBorder = GetFigurePath(rectBorder, borderRadius))
        {
            using (Pen penBorder = new Pen(focusCueColor, borderSize))
            {
                //Separate IF so that we use size = 2 for outer border and size = 1 for btn border.
                if (this.borderSize >= 1)
                {
                    //Draw pen path around rectBorder
                    pevent.Graphics.DrawPath(penBorder, pathBorder);
                }
            }
        }
        
        //Draw Thin inner border. Component with size 2 will interpret this as an inner border.
        Rectangle rectFocusCueRadius = Rectangle.Inflate(rectSurface, focusCueRadiusInflationSize, focusCueRadiusInflationSize);
        // Math.Max keeps the inner radius at least 1; with the smallest radius that reaches here,
        // 3, the reduced value 0 becomes 1.
        using (GraphicsPath pathFocusCue = GetFigurePath(rectFocusCueRadius, Math.Max(1, borderRadius - focusCueRadiusCompensation)))
        {
            using (Pen penFocusCue = new Pen(whiteButtonColor, this.borderSize))
            {
                if (this.borderSize >= 1)
                {
                    //Draw pen path around rectFocusCueRadius
                    pevent.Graphics.DrawPath(penFocusCue, pathFocusCue);
                }
            }
        }
    }

    #region Event Region
    /// <summary>
    /// Parent must be set by the time the handle is created, because the rounded border uses the
    /// parent's BackColor and must repaint when it changes.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        Parent.BackColorChanged += Container_BackColorChanged;
    }

    private void Container_BackColorChanged(object sender, EventArgs e)
    {
        Invalidate();
    }
    #endregion
}
}
