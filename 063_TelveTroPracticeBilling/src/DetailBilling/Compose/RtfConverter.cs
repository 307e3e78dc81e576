/*
 * Converts between plain text and RTF using a private RichTextBox that is never shown and is
 * disposed with the component. The box can start empty, carry the given colors, font and
 * alignment, or be preloaded with RTF whose formatting new text then takes on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;

namespace TelveTro.Practice.Billing.DetailBilling.Compose {
   internal class RtfConverter : Component {
      readonly RichTextBox _richTextBox = new RichTextBox();
      readonly HorizontalAlignment _alignment;
      readonly bool _matchRtf;

      public RtfConverter() {
      }

      public RtfConverter(Color backColor, Color foreColor, Font font, HorizontalAlignment alignment) {
         _richTextBox.BackColor = backColor;
         _richTextBox.ForeColor = foreColor;
         _richTextBox.Font = font;
         _alignment = alignment;
      }

      public RtfConverter(string rtf) {
         _richTextBox.Rtf = rtf;
         _matchRtf = true;
      }

      /// <summary>
      /// Text that does not begin with the RTF header, including null, is returned unchanged.
      /// </summary>
      public string ConvertToText(string rtf) {
         if (StringIsRichText(rtf)) {
            _richTextBox.Rtf = rtf;
            return _richTextBox.Text;
         }
         return rtf;
      }

      public string ConvertFromText(string text) {
         // Replacing the whole selection keeps the formatting already in the box. Alignment is
         // forced only when no RTF template was given, and it is Left for the parameterless
         // constructor.
         _richTextBox.SelectAll();
         _richTextBox.SelectedText = text;
         if (!_matchRtf) {
            _richTextBox.SelectAll();
            _richTextBox.SelectionAlignment = _alignment;
         }
         return _richTextBox.Rtf;
      }

      public static bool StringIsRichText(string text) {
         return text != null && StringOrdinal.StartsWith(text, "{\\rtf");
      }

      protected override void Dispose(bool disposing) {
         if (disposing && _richTextBox != null) {
            _richTextBox.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
