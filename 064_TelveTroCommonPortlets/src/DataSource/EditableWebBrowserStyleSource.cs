/*
 * Supplies the style sheet file and inline CSS strings for an editable web browser area. The
 * single shared instance creates a portlets folder under the user's local application data when it
 * is built. StyleSheet lazily writes a default sheet from the embedded resources into that folder
 * and returns its path. The two methods build inline style-attribute strings for the editable and
 * non-editable content divs.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.DataSource {
    public class EditableWebBrowserStyleSource {
        private static EditableWebBrowserStyleSource _instance = new EditableWebBrowserStyleSource();

        private string _styleDirectory = null;
        private string _editableWebBrowserStyleSheet = null;

        private EditableWebBrowserStyleSource() {
            _styleDirectory = Path.Combine(AppConfigFile.LocalUserAppDataPath, PortletStrings.PortletsSubdirectory);

            if (!Directory.Exists(_styleDirectory)) {
                Directory.CreateDirectory(_styleDirectory);
            }
        }

        public static EditableWebBrowserStyleSource Instance {
            get { return _instance; }
        }

        public string StyleSheet {
            get {
                if (_editableWebBrowserStyleSheet == null) {
                    // The path is computed once and then cached. The default resource is written
                    // only when the file is missing, so a sheet already on disk is never
                    // overwritten and edits to it are kept.
                    _editableWebBrowserStyleSheet = Path.Combine(_styleDirectory, "EditableWebBrowserStyleSheet.css");

                    if (!File.Exists(_editableWebBrowserStyleSheet)) {
                        using (StreamWriter writer = File.CreateText(_editableWebBrowserStyleSheet)) {
                            writer.Write(Resources.EditableWebBrowserStyleSheet);
                        }
                    }
                }

                return _editableWebBrowserStyleSheet;
            }
        }

        public string ContentEditableDivStyle(Size sizeOfDisplay, Color backgroundColor) {
            StringBuilder result = new StringBuilder();
            result.Append("position : absolute;");
            result.Append("margin-top : -15px;");
            result.Append("padding-top: 10px;");
            result.Append("left: -1px;");
            result.Append("padding-left: 10px;");
            // The width is the display width minus 17 pixels, so a 300-pixel display gives "width:
            // 283px;". The invariant culture writes the numbers the same way under any culture.
            result.AppendFormat(CultureInfo.InvariantCulture, "width: {0}px;", sizeOfDisplay.Width - 17);
            result.AppendFormat(CultureInfo.InvariantCulture, "height: {0}px;", sizeOfDisplay.Height);
            result.Append("overflow-y: none;");
            result.Append("overflow-x: none;");
            // ColorTranslator.ToHtml converts the color into an HTML color string for the CSS
            // value.
            result.AppendFormat("background-color: {0}", ColorTranslator.ToHtml(backgroundColor));

            return result.ToString();
        }

        public string ContentNoneditableDivStyle(Color backgroundColor) {
            StringBuilder result = new StringBuilder();
            result.Append("width: 100%;");
            // Only stretches the div to full width and sets its background color.
            result.Append(StringFormatter.Format("background-color: {0}", ColorTranslator.ToHtml(backgroundColor)));

            return result.ToString();
        }
    }
}
