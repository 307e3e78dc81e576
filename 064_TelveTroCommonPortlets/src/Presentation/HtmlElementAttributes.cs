using TelveTro.Common.Portlets.Enumerations;

namespace TelveTro.Common.Portlets.Presentation
{
    public class HtmlElementAttributes
    {
        private string _fontName;
        private HtmlFontSize _fontSize;
        private bool _bold;
        private bool _italic;
        private bool _underline;
        private HtmlElementAlignment _alignment;
        private HtmlListFormatType _listFormatType;

        public HtmlElementAttributes(
            string fontName,
            HtmlFontSize fontSize,
            bool bold,
            bool italic,
            bool underline,
            HtmlElementAlignment alignment,
            HtmlListFormatType listFormatType)
        {
            _fontName = fontName;
            _fontSize = fontSize;
            _bold = bold;
            _italic = italic;
            _underline = underline;
            _alignment = alignment;
            _listFormatType = listFormatType;
        }

        public string FontName
        {
            get { return _fontName; }
        }

        public HtmlFontSize FontSize
        {
            get { return _fontSize; }
        }

        public bool Bold
        {
            get { return _bold; }
        }

        public bool Italic
        {
            get { return _italic; }
        }

        public bool Underline
        {
            get { return _underline; }
        }

        public HtmlElementAlignment Alignment
        {
            get { return _alignment; }
        }

        public HtmlListFormatType ListFormatType
        {
            get { return _listFormatType; }
        }
    }
}
