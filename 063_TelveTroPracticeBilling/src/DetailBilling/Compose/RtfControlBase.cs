/*
 * Base for rich-text boxes that edit a document field. LoadField copies the field's size, colors,
 * font and text into the box, turning field units into pixels by multiplying by the DPI and
 * rounding up. When AllowSizeToFit is on, content growth resizes the box and writes the new height
 * back to the field inside a document BeginUpdate/EndUpdate pair. Every resize goes through
 * SetSafeClientSize, which stops the box at the bottom of the page's usable area. Subclasses
 * supply the field through Field.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing.DetailBilling.Compose {
   internal abstract class RtfControlBase : RichTextBox {
      private Dpi _dpi;
      private bool _allowSizeToFit;
      private const int HeightChangeMinimum = 0;

      public Dpi Dpi {
         get {
            return _dpi;
         }
         set {
            _dpi = value;
         }
      }

      public bool AllowSizeToFit {
         get {
            return _allowSizeToFit;
         }
         set {
            _allowSizeToFit = value;
         }
      }

      protected abstract DocumentField Field { get; }

      /// <summary>
      /// Auto-sizing is skipped when it is switched off, when there is no field, or when the
      /// vertical DPI is zero, since HandleOnContentsResized divides by it. When the box is
      /// resized, listeners get its new client rectangle instead of the raw content rectangle.
      /// </summary>
      protected override void OnContentsResized(ContentsResizedEventArgs e) {
         if (!_allowSizeToFit || Field == null || _dpi.Y.Equals(0)) {
            return;
         }

         if (HandleOnContentsResized(e.NewRectangle)) {
            base.OnContentsResized(new ContentsResizedEventArgs(ClientRectangle));
            return;
         }

         base.OnContentsResized(e);
      }

      protected virtual bool HandleOnContentsResized(Rectangle newRectangle) {
         // The height never drops below the field's original height. With OriginalHeight 1 and a Y
         // DPI of 96, content 60 pixels tall still yields 96, while content 120 pixels tall yields
         // 120.
         int newHeight = System.Math.Max(newRectangle.Height, (int)System.Math.Ceiling(Field.OriginalHeight * _dpi.Y));
         if (System.Math.Abs(newHeight - ClientRectangle.Height) > 0) {
            SetSafeClientSize(new Size(ClientSize.Width, newHeight));

            if (Field.Document != null) {
               Field.Document.BeginUpdate();
            }

            try {
               // Reads ClientSize after clamping, so the field records the height actually
               // applied, converted back from pixels.
               Field.Height = ClientSize.Height / _dpi.Y;
            }
            finally {
               if (Field.Document != null) {
                  Field.Document.EndUpdate();
               }
            }

            return true;
         }

         return false;
      }

      protected virtual void LoadField() {
         if (Field == null) {
            return;
         }

         // Sizing is off while size, colors and font are applied, so the resize events they raise
         // write no height back to the field. It is restored before the text loads, so the text
         // can still size the box.
         bool oldAllowSizeToFit = _allowSizeToFit;
         _allowSizeToFit = false;
         try {
            SetSafeClientSize(GetFieldClientSize());
            BackColor = GetSafeFieldBackColor();
            ForeColor = Field.ForeColor;
            Font = Field.Font;
         }
         finally {
            _allowSizeToFit = oldAllowSizeToFit;
         }

         SetValue();
      }

      protected Size GetFieldClientSize() {
         return WorldToDeviceSize(Field.Size);
      }

      protected Color GetSafeFieldBackColor() {
         Color backColor = Field.BackColor;
         if (Field.BackColor.IsEmpty || Field.BackColor == Color.Transparent) {
            if (Field.Section.BackColor.IsEmpty || Field.Section.BackColor == Color.Transparent) {
               backColor = Color.White;
            }
            else {
               backColor = Field.Section.BackColor;
            }
         }

         return backColor;
      }

      protected void SetSafeClientSize(Size size) {
         Size correctSize = size;
         if (Field != null && Field.Document != null) {
            #region Math
            // Usable height is the page height less the top and bottom margins. A box whose bottom
            // would pass it is cut to end there; for example, 864 usable pixels and a top at 768
            // limit the height to 96.
            Size pageClientSize = WorldToDeviceSize(Field.Document.PageSize - new SizeF(0, Field.Document.PageMargins.Top + Field.Document.PageMargins.Bottom));
            Point controlLocation = WorldToDevicePoint(Field.Location);
            if (controlLocation.Y + size.Height > pageClientSize.Height) {
               correctSize = new Size(correctSize.Width, pageClientSize.Height - controlLocation.Y);
            }
            #endregion
         }
         SetClientSizeCore(correctSize.Width, correctSize.Height);
      }

      protected Size WorldToDeviceSize(SizeF worldSize) {
         return new Size((int)System.Math.Ceiling(worldSize.Width * _dpi.X), (int)System.Math.Ceiling(worldSize.Height * _dpi.Y));
      }

      Point WorldToDevicePoint(PointF worldPoint) {
         return new Point((int)System.Math.Ceiling(worldPoint.X * _dpi.X), (int)System.Math.Ceiling(worldPoint.Y * _dpi.Y));
      }

      void SetValue() {
         // A null field text leaves the current content in place.
         if (Field.Text == null) {
            return;
         }
         Clear();
         string text = Field.Text;
         if (Field.IsRichText) {
            Rtf = text;
         }
         else {
            Text = text;
         }
      }
   }
}
