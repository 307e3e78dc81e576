/*
 * Checked list box that paints each item itself: a 13-pixel check box, a background under the text
 * only, and the item text. Selected rows use highlight colors, and when AlternatingBackColors is
 * on, odd-indexed rows get the Control color. The flag is read only while drawing, so a change
 * shows on the next repaint.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;


namespace TelveTro.Common.Controls
{
  /// <summary>
  /// Checked list box which can show alternating back colors.
  /// </summary>
  public class ZenlelixCheckedListBox : CheckedListBox
  {
    private System.ComponentModel.Container components;

    /// <summary>
    /// Adding to the container makes the container's disposal dispose this list box.
    /// </summary>
    public ZenlelixCheckedListBox(IContainer container)
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      container.Add(this);
      InitializeComponent();
    }

    public ZenlelixCheckedListBox()
    {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();
    }

    private bool alternatingBackColors;
    /// <summary>
    /// Indicates whether we will show alternating BackColors in the listbox.
    /// </summary>
    [Category("Appearance"), DefaultValue(false), Description("Indicates whether we will show alternating BackColors in the listbox.")]
    public bool AlternatingBackColors
    {
      get { return alternatingBackColors; }
      set 
      {
        alternatingBackColors = value;
      }
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062")]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaceTypes"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) components.Dispose();
      }

      base.Dispose(disposing);
    }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
		}
		#endregion

    protected override void OnDrawItem(DrawItemEventArgs e)
    {

      // Out-of-range indices, such as -1 for an empty list, draw nothing.
      if((e.Index < 0) || (e.Index >= Items.Count))
      {
        return;
      }

      object item = Items[e.Index];

      Rectangle rect = e.Bounds;

      int checkMargin = 1;

      // calculate checkbox's Y position ourselves if Height is too small
      int y = Math.Max((Font.Height + 2 * checkMargin - 13) / 2, 0);
 
      // if Height is too small for GDI to draw checkbox, make the size SM_CYMENUCHECK
      if ((y + 13) > rect.Height)
      {
        y = rect.Height - 13;
      }

      Rectangle checkRect = new Rectangle(rect.X + checkMargin, rect.Y + y, 13, 13);
      if (RightToLeft == RightToLeft.Yes)
      {
        // In right-to-left layout the box sits against the right edge with the same margin.
        checkRect.X = rect.X + rect.Width - 13 - checkMargin;
      }

      ButtonState state = ButtonState.Normal;
      if (!ThreeDCheckBoxes)
      {
        state |= ButtonState.Flat;
      }
      
      if (GetItemChecked(e.Index))
      {
        state |= ButtonState.Checked;
      }

      ControlPaint.DrawCheckBox(e.Graphics, checkRect, state);

      // The text starts 15 pixels (13 plus two margins) after the row's left edge. In
      // right-to-left layout it starts at the row's left edge with the same width, ending just
      // before the box.
      Rectangle textrc = new Rectangle(rect.X + 13 + checkMargin * 2, rect.Y,
        rect.Width - (13 + checkMargin * 2),
        rect.Height);
      if (RightToLeft == RightToLeft.Yes)
      {
        textrc.X = rect.X;
      }

      string s = "";
      Color backColor = BackColor;
      Color foreColor = ForeColor;
      if (!Enabled) foreColor = SystemColors.GrayText;
      Font font = Font;

      // Applies the list's display property to the item; a null result draws as empty text.
      object itemProperty = this.FilterItemOnProperty(item);

      if (itemProperty != null)
      {
        s = itemProperty.ToString();
      }
      // Selection takes precedence over alternation. Odd indices (the second, fourth row and so
      // on) are the alternated ones, and only the text area is filled, never the box area.
      if (SelectionMode != SelectionMode.None && ((e.State & DrawItemState.Selected) == DrawItemState.Selected))
      {
        backColor = SystemColors.Highlight;
        foreColor = SystemColors.HighlightText;
      }
      else if (e.Index % 2 == 1 && AlternatingBackColors)
      {
        backColor = SystemColors.Control;
      }
      using (var backgroundBrush = new SolidBrush(backColor))
      {
        e.Graphics.FillRectangle(backgroundBrush, textrc);
      }

      //fix proper alignment
      RectangleF textLayoutRectangle = new RectangleF(textrc.X + 1, textrc.Y + checkMargin, textrc.Width -1, textrc.Height - checkMargin * 2);

      using (var format = new StringFormat())
      {
        if (this.UseTabStops)
        {
          // Fifteen tab stops, each 3.6 times the font height. The first is shortened by the
          // 15-pixel box offset so the first column lines up from the row's edge. Example:
          // Font.Height 15 gives stops of 54 and a first stop of 39.
          var tableHeight = (float)(3.6 * Font.Height);
          var tabStops = new float[15];
          var delta = -(13 + checkMargin * 2);
          for (int i = 1; i < tabStops.Length; i++)
          {
            tabStops[i] = tableHeight;
          }
          if (Math.Abs(delta) < tableHeight)
          {
            tabStops[0] = tableHeight + delta;
          }
          else
          {
            tabStops[0] = tableHeight;
          }
          format.SetTabStops(0.0f, tabStops);
        }

        // we want the text reversed if we're in RTL mode
        if (RightToLeft == RightToLeft.Yes)
        {
          format.FormatFlags = format.FormatFlags | StringFormatFlags.DirectionRightToLeft;
        }

        // no wrapping at all
        format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;

        using (var brush = new SolidBrush(foreColor))
        {
          e.Graphics.DrawString(s, font, brush, textLayoutRectangle, format);
        }
      }

      // Draw the focus rectangle if the form has focus
      if ((e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
      {
        ControlPaint.DrawFocusRectangle(e.Graphics, textrc, foreColor, backColor);
      }
    }
  }
}
