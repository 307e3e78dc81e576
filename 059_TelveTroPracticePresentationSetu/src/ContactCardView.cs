/*
 * Draws a contact as a card: a block of name lines, then labelled phone, email and address rows,
 * each row RowHeight pixels tall, with a contact-type image beside the first drawn row.
 * CalculateHeight sizes the control from the model's visibility flags. OnPaint lays out the same
 * rows by passing one shared row index by reference through DrawLine and DrawAddress, so both must
 * count rows the same way. SetDataBinding attaches the model and recomputes the height, and
 * Selected chooses the background and border colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ContactCardView : UserControl
    {
        /// <summary>
        /// Bound model; it stays null until SetDataBinding, and OnPaint draws nothing while it is
        /// null.
        /// </summary>
        private ContactCardViewModel _model;
        /// <summary>
        /// Pixel gap above the first row; CalculateHeight adds it to every height and OnPaint
        /// starts the name rows at this y.
        /// </summary>
        private const int DefaultOffset = 3;
        /// <summary>
        /// Extra vertical gap between the name block and the phone, email and address rows. It is
        /// counted in the height only when at least one such row is visible.
        /// </summary>
        private const int AdditionalDataOffset = 5;
        /// <summary>
        /// X of the first column and of the contact-type image; it is also added before the widest
        /// label when the value column is computed.
        /// </summary>
        private const int LeftMargin = 3;
        /// <summary>
        /// Space added after the widest label so that values do not touch their labels.
        /// </summary>
        private const int SecondColumnLeftMargin = 3;
        /// <summary>
        /// Backing field for Selected; it drives the background and border colors.
        /// </summary>
        private bool _selected;

        /// <summary>
        /// User-painted, double-buffered drawing is turned on only outside a Terminal Services
        /// session; in a remote session the control keeps the default painting styles.
        /// </summary>
        public ContactCardView()
        {
            InitializeComponent();

            if (!SystemInformation.TerminalServerSession)
            {
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }
        }

        /// <summary>
        /// Sets Height from the model only when ValidateRows passes and otherwise leaves it
        /// unchanged. The model must already be set, and RowHeight should be set first, because at
        /// its default of zero only the offset would remain.
        /// </summary>
        public void CalculateHeight()
        {
            if (_model.ValidateRows())
            {
                var nameRowCount = CountNewlines(_model.Name1Visible, _model.Name1) +
                                   CountNewlines(_model.Name2Visible, _model.Name2) +
                                   CountNewlines(_model.Name3Visible, _model.Name3) +
                                   CountNewlines(_model.Name4Visible, _model.Name4);
                // Each visible phone, email or address-line flag counts as exactly one row,
                // whatever its text.
                var additionalRowCount = CountTrueValues(
                                   _model.Phone1Visible, _model.Phone2Visible, _model.Phone3Visible, _model.Phone4Visible, _model.Phone5Visible, _model.Phone6Visible, _model.Phone7Visible,
                                   _model.Email1Visible, _model.Email2Visible, _model.Email3Visible,
                                   _model.Address1Line1Visible, _model.Address2Line1Visible, _model.Address3Line1Visible,
                                   _model.Address1Line2Visible, _model.Address2Line2Visible, _model.Address3Line2Visible,
                                   _model.Address1Line3Visible, _model.Address2Line3Visible, _model.Address3Line3Visible);

                // The additional-data gap is added only when some non-name row is visible, giving
                // 3 for names alone and 8 otherwise.
                var offset = DefaultOffset + (additionalRowCount > 0 ? AdditionalDataOffset : 0);

                // Example with RowHeight 16: Name1 visible as "A\r\nB" counts 2, Name2 visible but
                // empty counts 1, and one visible phone counts 1. That gives (3 + 1) * 16 + 8 =
                // 72.
                Height = ((nameRowCount + additionalRowCount) * RowHeight) + offset;
            }
        }

        /// <summary>
        /// Returns the rows a name takes: 0 when hidden and 1 when visible but null or empty.
        /// Otherwise it is the count of non-empty pieces after splitting on the newline characters,
        /// so "A\r\nB" gives 2 and a value made only of newlines gives 0.
        /// </summary>
        private static int CountNewlines(bool isVisible, string value)
        {
            if (isVisible)
            {
                return !string.IsNullOrEmpty(value) ? value.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length : 1;
            }

            return 0;
        }

        private static int CountTrueValues(params bool[] visible)
        {
            return visible.Count(b => b);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing at all is drawn, not even the background, when there is no model or its rows
            // fail validation, because OnPaintBackground is empty.
            if (_model == null || !_model.ValidateRows())
            {
                return;
            }

            var g = e.Graphics;
            // Row counter shared by every DrawLine call below; each drawn row advances it, and the
            // image is drawn only while it is still 0.
            var index = 0;
            // Each name's visibility flag is passed as DrawLine's isVisible argument, while the
            // model's NameNBold flag chooses the font.
            var name1Bold = _model.Name1Visible;
            var name2Bold = _model.Name2Visible;
            var name3Bold = _model.Name3Visible;
            var name4Bold = _model.Name4Visible;
            var backgroundColor = GetBackgroundColor();

            using (var backBrush = new SolidBrush(backgroundColor))
            {
                // Covers the whole client area with the selection-dependent color before any text
                // is drawn.
                g.FillRectangle(backBrush, 0, 0, Width, Height);
            }

            // Bold font derived from the control's Font; it is shared by the label measurement and
            // every bold row, and disposed once the rows are drawn.
            using (var boldFont = new Font(Font, FontStyle.Bold))
            {
                var offset = DefaultOffset;
                // Name rows pass no value, so the name text is drawn as a header in the first
                // column, one row per line of a multi-line name.
                DrawLine(g, _model.Name1, null, _model.Name1Bold, name1Bold, ref index, offset, 0, boldFont);
                DrawLine(g, _model.Name2, null, _model.Name2Bold, name2Bold, ref index, offset, 0, boldFont);
                DrawLine(g, _model.Name3, null, _model.Name3Bold, name3Bold, ref index, offset, 0, boldFont);
                DrawLine(g, _model.Name4, null, _model.Name4Bold, name4Bold, ref index, offset, 0, boldFont);

                // Shifts the remaining rows down by the same gap that CalculateHeight adds when
                // such rows exist.
                offset += AdditionalDataOffset;

                var currentCulture = Formatter.CurrentUICulture;
                var glossaryTerms = GlossaryTerms.Instance;
                // Value column x is LeftMargin, plus the widest translated phone, email or address
                // type description measured in bold with ": " appended, plus
                // SecondColumnLeftMargin; a widest width of 60 gives 66. Union drops duplicate
                // descriptions before translation, and Max throws if all three lists are empty.
                var maxLabelWidth = LeftMargin
                                    + (
                                                    Enumerable.Union(
                                                        Enumerable.Union(currentCulture.GetAllDescriptions(typeof (ContactPhoneType)),
                                                                         currentCulture.GetAllDescriptions(typeof (ContactEmailType))),
                                                                     currentCulture.GetAllDescriptions(
                                                                          typeof (ContactAddressType))).Select(
                                                     s => glossaryTerms.Translate(s)).Max(
                                                     s => (int)g.MeasureString(s + ": ", boldFont).Width))
                                              + SecondColumnLeftMargin;
                // Phone and email rows use the type text as the label and the number or address as
                // the value in the second column; hidden entries take no row.
                DrawLine(g, _model.Phone1Type, _model.Phone1, _model.Phone1Bold, _model.Phone1Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone2Type, _model.Phone2, _model.Phone2Bold, _model.Phone2Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone3Type, _model.Phone3, _model.Phone3Bold, _model.Phone3Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone4Type, _model.Phone4, _model.Phone4Bold, _model.Phone4Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone5Type, _model.Phone5, _model.Phone5Bold, _model.Phone5Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone6Type, _model.Phone6, _model.Phone6Bold, _model.Phone6Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Phone7Type, _model.Phone7, _model.Phone7Bold, _model.Phone7Visible, ref index, offset, maxLabelWidth, boldFont);

                DrawLine(g, _model.Email1Type, _model.Email1, _model.Email1Bold, _model.Email1Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Email2Type, _model.Email2, _model.Email2Bold, _model.Email2Visible, ref index, offset, maxLabelWidth, boldFont);
                DrawLine(g, _model.Email3Type, _model.Email3, _model.Email3Bold, _model.Email3Visible, ref index, offset, maxLabelWidth, boldFont);


                // Each address may span three lines, and DrawAddress labels only the first visible
                // one.
                DrawAddress(g, _model.Address1Line1Type, _model.Address1Bold,
                    _model.Address1Line1, _model.Address1Line2, _model.Address1Line3,
                    _model.Address1Line1Visible, _model.Address1Line2Visible, _model.Address1Line3Visible,
                    ref index, offset, maxLabelWidth, boldFont);
                DrawAddress(g, _model.Address2Line1Type, _model.Address2Bold,
                    _model.Address2Line1, _model.Address2Line2, _model.Address2Line3,
                    _model.Address2Line1Visible, _model.Address2Line2Visible, _model.Address2Line3Visible,
                    ref index, offset, maxLabelWidth, boldFont);
                DrawAddress(g, _model.Address3Line1Type, _model.Address3Bold,
                    _model.Address3Line1, _model.Address3Line2, _model.Address3Line3,
                    _model.Address3Line1Visible, _model.Address3Line2Visible, _model.Address3Line3Visible,
                    ref index, offset, maxLabelWidth, boldFont);
            }

            using (var borderPen = new Pen(GetBorderColor()))
            {
                // Subtracting the pen width keeps the right and bottom edges inside the control,
                // because DrawRectangle covers width plus one pixels.
                g.DrawRectangle(borderPen, 0, 0, Width - borderPen.Width, Height - borderPen.Width);
            }
        }

        private void DrawAddress(Graphics g, string addressType, bool addressBold, string addressLine1, string addressLine2, string addressLine3, bool addressLine1Visible, bool addressLine2Visible, bool addressLine3Visible, ref int index,
                                 int offset, int secondColumnLeftMargin, Font boldFont)
        {
            var drawn = DrawLine(g, addressType, addressLine1, addressBold, addressLine1Visible, ref index, offset, secondColumnLeftMargin, boldFont);
            drawn |= DrawLine(g, drawn ? null : addressType, addressLine2, addressBold, addressLine2Visible, ref index, offset, secondColumnLeftMargin, boldFont);
            DrawLine(g, drawn ? null : addressType, addressLine3, addressBold, addressLine3Visible, ref index, offset, secondColumnLeftMargin, boldFont);
        }

        /// <summary>
        /// Draws one entry and returns true when isVisible; when hidden it draws nothing, leaves
        /// index unchanged and returns false. The header goes in the first column and the value at
        /// secondColumnLeftMargin, both at y = index * RowHeight + offset, and index ends one past
        /// the last row used.
        /// </summary>
        private bool DrawLine(Graphics g, string header, string value, bool isBold, bool isVisible, ref int index, int offset, int secondColumnLeftMargin, Font boldFont)
        {
            if (isVisible)
            {
                var font = isBold ? boldFont : Font;
                // Scale factor from 96 DPI, for example 1.5 at 144 DPI; it is applied only to the
                // header x, not to the value x or to y.
                var dpifactor = g.DpiX/96f;

                var x = LeftMargin;

                // The contact-type image goes beside the first drawn row only, at y = offset, and
                // pushes that row's header right by the image width.
                if (index == 0)
                {
                    var image = Images.ContactTypeImage.GetContactTypeImage(_model.ContactType);
                    if (image != null)
                    {
                        var rectangle = new Rectangle(LeftMargin, offset, image.Width, image.Height);
                        g.DrawImage(image, rectangle);

                        x += image.Width;
                    }
                }

                if (!string.IsNullOrEmpty(header))
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The colon is added only when a value follows, so name rows have none.
                        header += ":";
                    }

                    // A multi-line header takes one row per non-empty line. index moves between
                    // lines but not after the last, so the value shares the last header line's
                    // row. For "Home\r\nWork" with value "555" at index 2, "Home" goes on row 2,
                    // "Work:" and "555" go on row 3, and index ends at 4.
                    var headers = header.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

                    for (var i = 0; i < headers.Length; i++)
                    {
                        g.DrawString(headers[i], font, Brushes.Black, x*dpifactor, (index*RowHeight) + offset);
                        if ((i + 1) < headers.Length)
                        {
                            index++;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(value))
                {
                    g.DrawString(value, font, Brushes.Black, secondColumnLeftMargin, (index*RowHeight) + offset);
                }
                // Advances past this entry even when header and value are both empty, so a visible
                // blank entry still takes a row.
                index++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty: the background is painted by OnPaint instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        public ContactCardViewModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Moves the PropertyChanged handler from the old model to the new one and recomputes
        /// Height for a non-null model. Passing null detaches the handler without changing Height.
        /// </summary>
        public void SetDataBinding(ContactCardViewModel model)
        {
            if (_model != null)
            {
                _model.PropertyChanged -= _model_PropertyChanged;
            }

            _model = model;

            if (_model != null)
            {
                CalculateHeight();
                _model.PropertyChanged += _model_PropertyChanged;
            }
        }

        private void _model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of ContactCardType recomputes Height; other property changes neither
            // resize nor repaint here.
            if (e.PropertyName == "ContactCardType")
            {
                CalculateHeight();
            }
        }

        public bool Selected
        {
            get { return _selected; }
            // A changed value also sets TabStop to match and invalidates so the colors repaint;
            // setting the same value does nothing.
            set
            {
                if (value != _selected)
                {
                    _selected = value;
                    TabStop = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Height of one row in pixels, used by both CalculateHeight and DrawLine; it is 0 until
        /// set.
        /// </summary>
        public int RowHeight { get; set; }

        /// <summary>
        /// Selected cards use the Office 2007 selected nav-pane header color passed through
        /// HSLColor.TranslateLuminosity(0.75); other cards use the system window color.
        /// </summary>
        private Color GetBackgroundColor()
        {
            if (_selected)
            {
                var outlookNavPaneSelectedGroupHeaderGradientDark = Infragistics.Win.Office2007ColorTable.Colors.OutlookNavPaneSelectedGroupHeaderGradientDark;
                var hslBackgroundColor = new TelveTro.Practice.Controls.HSLColor(outlookNavPaneSelectedGroupHeaderGradientDark);
                hslBackgroundColor = hslBackgroundColor.TranslateLuminosity(0.75M);

                return (Color)hslBackgroundColor;
            }

            return SystemColors.Window;
        }

        /// <summary>
        /// Selected cards use the same header color unchanged for the border; other cards use
        /// ControlDark.
        /// </summary>
        private Color GetBorderColor()
        {
            if (_selected)
            {
                return Infragistics.Win.Office2007ColorTable.Colors.OutlookNavPaneSelectedGroupHeaderGradientDark;
            }

            return SystemColors.ControlDark;
        }
    }
}
