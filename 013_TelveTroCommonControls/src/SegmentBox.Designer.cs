using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public partial class SegmentBox : UserControl
    {
        private Color LineColor;
        private int MaskWidth, SeperatorWidth;
        private string MaskText, SeperatorText;

        public SegmentBox()
        {
            InitializeComponent();
        }

        public SegmentBox(string inMaskText, Color inMaskColor, 
            int inMaskWidth, string inSeperatorText, int inSeperatorWidth)
        {
            InitializeComponent();

            MaskText = inMaskText;
            SeperatorText = inSeperatorText;
            _segmentTextBox.Text = inMaskText + inSeperatorText;
            MaskWidth = inMaskWidth;
            SeperatorWidth = inSeperatorWidth;
            _segmentTextBox.Width = MaskWidth + inSeperatorWidth;
            Width = _segmentTextBox.Width;
            LineColor = inMaskColor;
        }

        public SegmentBox(string inMaskText, Color inMaskColor, string inSeperatorText)
        {
            InitializeComponent();

            MaskText = inMaskText;
            SeperatorText = inSeperatorText;
            _segmentTextBox.Text = inMaskText + inSeperatorText;
            MaskWidth = MeasureWidth(inMaskText);
            SeperatorWidth = MeasureWidth(inSeperatorText);
            _segmentTextBox.Width = MaskWidth + SeperatorWidth;
            Width = _segmentTextBox.Width;
            LineColor = inMaskColor;
        }

        public void UpdateMaskText(string inMaskText, int inMaskWidth)
        {
            MaskText = inMaskText;
            _segmentTextBox.Text = inMaskText + SeperatorText;
            MaskWidth = inMaskWidth;
            _segmentTextBox.Width = inMaskWidth + SeperatorWidth;
            Width = _segmentTextBox.Width;
        }

        public void UpdateMaskText(string inMaskText)
        {
            UpdateMaskText(inMaskText, MeasureWidth(inMaskText));
        }

        public void UpdateSeperatorText(string inSeperatorText, int inSeperatorWidth)
        {
            SeperatorText = inSeperatorText;
            _segmentTextBox.Text = MaskText + inSeperatorText;
            SeperatorWidth = inSeperatorWidth;
            _segmentTextBox.Width = MaskWidth + inSeperatorWidth;
            Width = _segmentTextBox.Width;
        }

        public void UpdateSeperatorText(string inSeperatorText)
        {
            UpdateSeperatorText(inSeperatorText, MeasureWidth(inSeperatorText));
        }

        public Color MaskColor
        {
            get => LineColor;
            set => LineColor = value;
        }

        public int MeasureWidth(string s)
        {
            if (s.Length > 0)
            {
                using (var graphics = CreateGraphics())
                {
                    var ranges = new[] {new CharacterRange(0, s.Length)};
                    using (var stringFormat = new StringFormat(StringFormat.GenericTypographic))
                    {
                        stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
                        stringFormat.SetMeasurableCharacterRanges(ranges);
                        var rect = new RectangleF(0, 0, 0, 0);
                        var regions = graphics.MeasureCharacterRanges(s, Font, rect, stringFormat);

                        var bounds = regions[0].GetBounds(graphics);
                        return (int) bounds.Width;
                    }
                }
            }
            return 0;
        }

        private void SegmentBox_Paint(object sender, PaintEventArgs e)
        {
            using (var pen = new Pen(new SolidBrush(LineColor), 4))
            {
                e.Graphics.DrawLine(pen, _segmentTextBox.Left, _segmentTextBox.Bottom + 2, 
                    _segmentTextBox.Left + MaskWidth, _segmentTextBox.Bottom + 2);
            }
        }
    }
}
