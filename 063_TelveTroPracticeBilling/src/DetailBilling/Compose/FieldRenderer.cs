/*
 * Measures and renders a single document field inside a rich text control that has no border and
 * no scroll bars. Callers first pass a field to LoadField. MeasureAndSize then raises a
 * contents-resized event with the size the content needs, and GetBitmap returns a picture of the
 * field. Both methods choose one of three paths: an italic placeholder for a text field whose text
 * was never set, the rich text control printed through the Win32 EM_FORMATRANGE message for rich
 * text, or GDI+ string drawing for plain text. The text paths keep the field's client width and
 * never report less than its client height.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TelveTro.Practice.Presentation.View;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{

	//----------------------------------------------------------------------------
	internal class FieldRenderer : RtfControlBase
	{
		#region	Win32 Structures

		//----------------------------------------------------------------------------
		private struct STRUCT_CHARRANGE                 
		{
			public int cpMin;          // First character of range (0 for start of doc)
			public int cpMax;          // Last character of range (-1 for end of doc)
		}

		//----------------------------------------------------------------------------
		private struct STRUCT_FORMATRANGE
		{
			public IntPtr hdc;             // Actual DC to draw on 
			public IntPtr hdcTarget;       // Target DC for determining text formatting 
			public STRUCT_RECT rc;         // Region of the DC to draw to (in twips) 
			public STRUCT_RECT rcPage;     // Region of the whole DC (page size) (in twips) 
			public STRUCT_CHARRANGE chrg;  // Range of text to draw (see earlier declaration) 
		}

		//----------------------------------------------------------------------------
		private struct STRUCT_RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}	

		#endregion

		//----------------------------------------------------------------------------
		private DocumentField _field;

		/// <summary>
		/// EM_FORMATRANGE is WM_USER + 57, that is 0x0400 + 0x39 = 0x0439.
		/// </summary>
		private const int WM_USER = 0x0400;
		private const int EM_FORMATRANGE = WM_USER + 57;

		//----------------------------------------------------------------------------
		public FieldRenderer()
		{
			// With no tab stop, scroll bars or border, the control's client rectangle is the whole
			// area that SendFormatRange turns into a bitmap.
			TabStop = false;
			ScrollBars = RichTextBoxScrollBars.None;
			BorderStyle = BorderStyle.None;
		}

		//----------------------------------------------------------------------------
		public void MeasureAndSize()
		{
			// AllowSizeToFit is forced on and the control is shown for the measurement; the
			// finally block restores the old setting and hides the control even if measuring
			// throws.
			bool tempAllowSizeToFix = AllowSizeToFit;
			AllowSizeToFit = true;

			Show();
			try
			{
				// An uninitialised text field is measured as the placeholder string in italic
				// Arial at the field's point size, so an empty field still gets room for the
				// placeholder.
				if (!Field.TextIsInitialized && Field.DataType == DocumentFieldDataType.Text)
				{
					MeasureAndSizeText(BillingStrings.Compose_NullText, new Font("Arial", Field.Font.SizeInPoints, FontStyle.Italic), StringAlignment.Near, GetFieldClientSize());
				}
				else if (Field.IsRichText)
				{
					MeasureAndSizeRtf();
				}
				else
				{
					MeasureAndSizeText();
				}
			}
			finally
			{
				AllowSizeToFit = tempAllowSizeToFix;
				Hide();
			}
		}

		//----------------------------------------------------------------------------
		public Bitmap GetBitmap()
		{
			// Same three-way choice as MeasureAndSize; the placeholder is drawn in the system
			// grey-text colour on the colour GetSafeFieldBackColor returns.
			if (!Field.TextIsInitialized && Field.DataType == DocumentFieldDataType.Text)
			{
				return GetTextBitmap(BillingStrings.Compose_NullText, new Font("Arial", Field.Font.SizeInPoints, FontStyle.Italic), StringAlignment.Near, SystemColors.GrayText, GetSafeFieldBackColor(), GetFieldClientSize());
			}
			if (Field.IsRichText)
			{
				return GetRtfBitmap();
			}

			return GetTextBitmap();
		}

		//----------------------------------------------------------------------------
		public void LoadField(DocumentField field)
		{
			// Every field is stored, but only rich text is loaded into the control now; plain text
			// is read from Field when it is measured or drawn. MeasureAndSize and GetBitmap read
			// Field, so this must be called first.
			_field = field;

			if (Field.IsRichText)
			{
				LoadField();
			}
		}

		//----------------------------------------------------------------------------
		#region	Win32 Functions

		[DllImport("user32.dll")]
		private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

		#endregion

		//----------------------------------------------------------------------------
		protected override DocumentField Field
		{
			get { return _field; }
		}

		#region	Rich Text Measurement & Rendering

		//----------------------------------------------------------------------------
		private void MeasureAndSizeRtf()
		{
			LoadField();
		}

		//----------------------------------------------------------------------------
		private Bitmap GetRtfBitmap()
		{
			Bitmap image;
			// With measureOnly false, EM_FORMATRANGE draws the text into the bitmap's device
			// context instead of only measuring it.
			SendFormatRange(false, out image);

			return image;
		}

		//----------------------------------------------------------------------------
		private void SendFormatRange(bool measureOnly, out Bitmap bitmap)
		{
			// The bitmap matches the control's current client size, so the control must already be
			// sized to its content before this runs.
			bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			
			//specify range of character to format
			STRUCT_CHARRANGE charRange;
			charRange.cpMin = 0;
			charRange.cpMax = Text.Length;

			//specify the area inside the page margins
			STRUCT_RECT clientRectangle;
			clientRectangle.top = 0;
			clientRectangle.left = 0;
			// EM_FORMATRANGE takes rectangles in twips; a bitmap 96 pixels high at 96 dpi gives a
			// bottom of 1440.
			clientRectangle.bottom = ConvertPixelsToTwips(bitmap.Height, Dpi.Y);
			clientRectangle.right  = ConvertPixelsToTwips(bitmap.Width,  Dpi.X);

			//specify the area of the whole page
			STRUCT_RECT pageRectangle;
			pageRectangle.top = clientRectangle.top;
			pageRectangle.bottom = clientRectangle.bottom;
			pageRectangle.left = clientRectangle.left;
			pageRectangle.right = clientRectangle.right;

			using (Graphics g=Graphics.FromImage(bitmap))
			{
				// The background is painted with GDI+ before GetHdc, because the Graphics object
				// can't be drawn on while its device context is checked out.
				using (SolidBrush backBrush = new SolidBrush(BackColor))
				{
					g.FillRectangle(backBrush, 0, 0, bitmap.Width, bitmap.Height);
				}

				IntPtr hdc = g.GetHdc();
				try
				{
					STRUCT_FORMATRANGE format_range;
					format_range.chrg = charRange;
					format_range.hdc = hdc;
					format_range.hdcTarget = hdc;
					format_range.rc = clientRectangle;
					format_range.rcPage = pageRectangle;

					// The struct is copied into unmanaged memory because SendMessage takes it as a
					// raw pointer; the finally block frees the buffer and the control's cached
					// formatting data even if the call throws.
					IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(format_range));
					Marshal.StructureToPtr(format_range, lParam, false);
					try
					{
						SendMessage(Handle, EM_FORMATRANGE, measureOnly ? 0 : 1, lParam);
					}
					finally
					{
						Marshal.FreeCoTaskMem(lParam);
						FreeCachedResources();				
					}
				}
				finally
				{
					g.ReleaseHdc(hdc);
				}
			}
		}
		#endregion

		#region Text Measurement & Rendering

		//----------------------------------------------------------------------------
		private void MeasureAndSizeText()
		{
			MeasureAndSizeText(Field.Text, Field.Font, TranslateFieldAlignment(), GetFieldClientSize());
		}

		//----------------------------------------------------------------------------
		private void MeasureAndSizeText(string text, Font font, StringAlignment alignment, Size fieldSize)
		{
			Size measuredSize;
			using (StringFormat stringFormat=new StringFormat(StringFormat.GenericTypographic))
			{
				stringFormat.Alignment = alignment;
				// GenericTypographic sets LineLimit, so the XOR clears it, and a last line that
				// only partly fits is still measured and drawn.
				stringFormat.FormatFlags ^= StringFormatFlags.LineLimit;

				using (Graphics g=CreateGraphics())
				{
					// Passing the field width as the layout width wraps the text to that width, so
					// only the height depends on the text.
					measuredSize = g.MeasureString(text, font, fieldSize.Width, stringFormat).ToSize();
				}
			}

			// The width stays the field width and the height never drops below the field height. A
			// 200 by 40 field whose text needs 65 reports 200 by 65; one whose text needs 20
			// reports 200 by 40.
			measuredSize = new Size(fieldSize.Width, Math.Max(fieldSize.Height, measuredSize.Height));
			OnContentsResized(new ContentsResizedEventArgs(new Rectangle(new Point(), measuredSize)));
		}

		//----------------------------------------------------------------------------
		private Bitmap GetTextBitmap()
		{
			return GetTextBitmap(Field.Text, Field.Font, TranslateFieldAlignment(), Field.ForeColor, GetSafeFieldBackColor(), GetFieldClientSize());
		}

		//----------------------------------------------------------------------------
		private Bitmap GetTextBitmap(string text, Font font, StringAlignment alignment, Color foreColor, Color backColor, Size fieldSize)
		{
			using (StringFormat stringFormat=new StringFormat(StringFormat.GenericTypographic))
			{
				stringFormat.Alignment = alignment;
				stringFormat.FormatFlags ^= StringFormatFlags.LineLimit;

				// Determine new size
				Size size;
				using (Graphics g = CreateGraphics())
				{
					size = g.MeasureString(text, font, fieldSize.Width, stringFormat).ToSize();
				}

				size = new Size(fieldSize.Width, Math.Max(fieldSize.Height, size.Height));

				// Fire resized event
				OnContentsResized(new ContentsResizedEventArgs(new Rectangle(new Point(), size)));

				// Return properly sized bitmap
				Bitmap image = new Bitmap(size.Width, size.Height);
				using (Graphics g = Graphics.FromImage(image))
				{
					g.Clear(backColor);
					using (Brush foreBrush = new SolidBrush(foreColor))
					{
						g.DrawString(text, font, foreBrush, new RectangleF(0, 0, size.Width, size.Height), stringFormat);
					}

					// Returning inside the using block disposes only the Graphics; the bitmap goes
					// to the caller, who must dispose it.
					return image;
				}
			}			
		}

		//----------------------------------------------------------------------------
		private StringAlignment TranslateFieldAlignment()
		{
			// Left maps to Near and Right maps to Far; any value other than the three listed also
			// falls back to Near.
			switch (Field.Alignment)
			{
				case HorizontalAlignment.Center:	return StringAlignment.Center;
				case HorizontalAlignment.Left:		return StringAlignment.Near;
				case HorizontalAlignment.Right:		return StringAlignment.Far;
				default:							return StringAlignment.Near;
			}
		}
		#endregion

		//----------------------------------------------------------------------------
		private void FreeCachedResources()
		{
			// EM_FORMATRANGE with a null lParam tells the rich edit control to free the formatting
			// information it has cached.
			SendMessage(Handle, EM_FORMATRANGE, 0, IntPtr.Zero);
		}

		//----------------------------------------------------------------------------
		private static int ConvertPixelsToTwips(int pixels, float dpi)
		{
			// Inches times 1440 twips per inch, rounded up: 100 pixels at 96 dpi is 100/96*1440 =
			// 1500 twips.
			return (int)Math.Ceiling(pixels/dpi*1440);
		}
	}

}
