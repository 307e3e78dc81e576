/*
 * Parses a UTF-8 encoded XML reply from the POD web service into a status code, a description and
 * a checksum. Create builds a PODServiceReturn, whose constructor sets up a PODServiceStatus with
 * a default description for the given culture. Create then fills in whichever of the three values
 * the reply contains. Values missing from the reply keep their defaults.
 */
using System.Globalization;
using System.Xml;
using System.IO;

namespace TelveTro.Common.WebService
{
    /// <summary>
    /// Class wrapper around the WebService return string
    /// </summary>
    public class PODServiceReturn
    {
        private PODServiceStatus _status;

        /// <summary>
        /// Stays empty when the reply has no checksum element.
        /// </summary>
        private string _checksum = string.Empty;

        public PODServiceReturn(CultureInfo language)
        {
            _status = new PODServiceStatus(language);
        }

        public PODServiceStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public string Checksum
        {
            get
            {
                return _checksum;
            }
            set
            {
                _checksum = value;
            }
        }

        /// <summary>
        /// Given a byte array containing an encoded string representing the return code,
        /// initializes an instance of PODServiceReturn using the data.
        /// </summary>
        public static PODServiceReturn Create(byte[] returnCode, CultureInfo language)
        {
            PODServiceReturn podServiceReturn = new PODServiceReturn(language);
            // The bytes are decoded as UTF-8 before parsing, so other encodings would be misread.
            XmlReader reader = XmlReader.Create(new StringReader(System.Text.Encoding.UTF8.GetString(returnCode)));
            
            while (!reader.EOF) {
                switch (reader.Name){
                    // Elements are matched by name at any depth. ReadElementContent* consumes the
                    // whole element and leaves the reader on the next node, so these branches skip
                    // Read; calling it would skip a sibling.
                    case "code":
                        // Throws if the element's content is not an integer.
                        podServiceReturn.Status.Code = reader.ReadElementContentAsInt();
                        break;
                    case "description":
                        podServiceReturn.Status.Description = reader.ReadElementContentAsString();
                        break;
                    case "checksum":
                        podServiceReturn.Checksum = reader.ReadElementContentAsString();
                        break;
                    // Any other node just advances the reader, so the loop moves on until EOF.
                    default:
                        reader.Read();
                        break;
                }
            }
            return podServiceReturn;
        }
    }

    /// <summary>
    /// Class wrapper around the POD WebService return string's status section
    /// </summary>
    public class PODServiceStatus
    {
        /// <summary>
        /// Stays -1 when the reply has no code element.
        /// </summary>
        private int _code = -1;
        private string _description;

        public PODServiceStatus(CultureInfo language)
        {
            // This culture-specific default remains unless the reply supplies a description.
            _description = CommonStrings.PODServiceStatus_DefaultStatusCodeDescription(language);
        }

        public int Code
        {
            get { return _code; }
            set { _code = value;  }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
