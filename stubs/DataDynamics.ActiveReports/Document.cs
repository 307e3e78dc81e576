// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace DataDynamics.ActiveReports.Document
{
    /// <summary>The printed result of a report: its pages, bookmarks and printer.</summary>
    public class Document : IDisposable
    {
        public Document() { Pages = new PagesCollection(); Bookmarks = new BookmarksCollection(); Printer = new Printer(); UserPreferences = new UserPreferences(); }
        public string Name { get; set; }
        public PagesCollection Pages { get; }
        public BookmarksCollection Bookmarks { get; }
        public Printer Printer { get; }
        public UserPreferences UserPreferences { get; }
        /// <summary>True while the report is still adding pages.</summary>
        public bool InProgress { get; internal set; }
        public event EventHandler PrintProgress;
        public event EventHandler PrintAborted;

        /// <summary>Prints every page on the document's printer; false when the user cancels.</summary>
        public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            // The showPrintProgressDialog and usePrintingThread arguments are ignored in this
            // stub, so printing runs on the calling thread with no progress dialog, whereas the
            // library uses them to show a progress dialog and to print on a separate thread.
            var pd = Printer;
            pd.DocumentName = Name ?? string.Empty;
            {
                if (!string.IsNullOrEmpty(Printer.PrinterName)) pd.PrinterSettings.PrinterName = Printer.PrinterName;
                if (Printer.PaperSize != null) pd.DefaultPageSettings.PaperSize = Printer.PaperSize;
                if (showPrintDialog)
                    using (var dlg = new System.Windows.Forms.PrintDialog { Document = pd, AllowSomePages = true })
                        if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) { PrintAborted?.Invoke(this, EventArgs.Empty); return false; }
                int index = 0;
                PrintPageEventHandler handler = (s, e) =>
                {
                    var b = e.PageBounds;
                    Pages[index].Draw(e.Graphics, new RectangleF(b.X, b.Y, b.Width, b.Height));
                    index++;
                    PrintProgress?.Invoke(this, EventArgs.Empty);
                    e.HasMorePages = index < Pages.Count;
                };
                pd.PrintPage += handler;
                try { if (Pages.Count > 0) pd.Print(); }
                finally { pd.PrintPage -= handler; }
                return true;
            }
        }

        public void Save(string fileName) { using (var fs = File.Create(fileName)) Save(fs); }

        /// <summary>Writes the pages and bookmarks as XML.</summary>
        internal void Save(Stream stream)
        {
            // This stub saves the pages and bookmarks as an XML tree that its own Load reads back,
            // unlike the library, which writes its own binary RDF report format.
            var xml = new XmlDocument();
            var root = (XmlElement)xml.AppendChild(xml.CreateElement("ReportDocument"));
            if (Name != null) root.SetAttribute("Name", Name);
            foreach (Bookmark b in Bookmarks)
            {
                var be = (XmlElement)root.AppendChild(xml.CreateElement("Bookmark"));
                be.SetAttribute("Label", b.Label); be.SetAttribute("Page", b.PageNumber.ToString(CultureInfo.InvariantCulture));
            }
            foreach (Page p in Pages) p.Write((XmlElement)root.AppendChild(xml.CreateElement("Page")));
            xml.Save(stream);
        }

        public void Load(string fileName) { using (var fs = File.OpenRead(fileName)) Load(fs); }

        internal void Load(Stream stream)
        {
            var xml = new XmlDocument();
            xml.Load(stream);
            var root = xml.DocumentElement;
            if (root == null || root.Name != "ReportDocument") throw new InvalidDataException("The file is not a saved report document.");
            Pages.Clear(); Bookmarks.Clear();
            Name = root.HasAttribute("Name") ? root.GetAttribute("Name") : Name;
            foreach (XmlElement be in root.SelectNodes("Bookmark")) Bookmarks.Add(be.GetAttribute("Label"), int.Parse(be.GetAttribute("Page"), CultureInfo.InvariantCulture));
            foreach (XmlElement pe in root.SelectNodes("Page")) Pages.Add(Page.Read(pe));
        }

        public void Dispose() { Pages.Clear(); }
    }

    public class UserPreferences
    {
        public Color HyperLinkForeColor { get; set; } = Color.Blue;
        public bool HyperLinkUnderline { get; set; } = true;
    }

    /// <summary>The printer a document prints on.</summary>
    public class Printer : PrintDocument
    {
        public string PrinterName { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;
        public PaperSize PaperSize { get; set; }
    }

    internal class Bookmark
    {
        public Bookmark(string label, int pageNumber) { Label = label; PageNumber = pageNumber; }
        public string Label { get; }
        public int PageNumber { get; }
    }

    public class BookmarksCollection : IEnumerable
    {
        private readonly List<Bookmark> _list = new List<Bookmark>();
        public int Count => _list.Count;
        internal void Add(string label, int pageNumber) => _list.Add(new Bookmark(label, pageNumber));
        internal void Clear() => _list.Clear();
        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }

    public class PagesCollection : IEnumerable
    {
        private readonly List<Page> _list = new List<Page>();
        public int Count => _list.Count;
        public Page this[int index] => _list[index];
        public void Add(Page page) => _list.Add(page);
        public void Clear() => _list.Clear();
        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>Page margins in inches.</summary>
    public class Margins : ICloneable
    {
        public Margins(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public object Clone() => new Margins(Left, Top, Right, Bottom);
    }

    public enum ControlType { TextBox, Label, Line, Picture, Shape, RichTextBox, SubReport, ChartControl, CheckBox }

    /// <summary>One drawing operation on a page; positions in inches.</summary>
    public abstract class CanvasItem
    {
        protected CanvasItem(RectangleF bounds) { Bounds = bounds; }
        internal RectangleF Bounds { get; set; }
        internal abstract void Draw(Graphics g, Map m);
        internal virtual void Write(XmlElement e) { }
        internal virtual CanvasItem Offset(float dx, float dy) { var c = (CanvasItem)MemberwiseClone(); c.Bounds = new RectangleF(Bounds.X + dx, Bounds.Y + dy, Bounds.Width, Bounds.Height); return c; }
    }

    /// <summary>Marks where the items of a control (a chart) start.</summary>
    public class ControlInfo : CanvasItem
    {
        internal ControlInfo(ControlType controlType, RectangleF bounds) : base(bounds) { ControlType = controlType; }
        public ControlType ControlType { get; }
        internal override void Draw(Graphics g, Map m) { }
    }

    public class ControlInfoEnd : CanvasItem
    {
        internal ControlInfoEnd(RectangleF bounds) : base(bounds) { }
        internal override void Draw(Graphics g, Map m) { }
    }

    /// <summary>An image resource of a page.</summary>
    public class SyncImage
    {
        internal SyncImage(Image image) { Image = image; }
        public Image Image { get; }
    }

    /// <summary>A picture drawn on a page.</summary>
    public class EnhMeta : CanvasItem
    {
        internal EnhMeta(SyncImage image, RectangleF bounds) : base(bounds) { Image = image; }
        internal SyncImage Image { get; }
        internal override void Draw(Graphics g, Map m) { if (Image.Image != null) g.DrawImage(Image.Image, m.R(Bounds)); }
    }

    /// <summary>Maps page inches to the units of the graphics being drawn on.</summary>
    internal struct Map
    {
        public readonly float X, Y, SX, SY;
        public Map(float x, float y, float sx, float sy) { X = x; Y = y; SX = sx; SY = sy; }
        public PointF P(PointF p) => new PointF(X + p.X * SX, Y + p.Y * SY);
        public RectangleF R(RectangleF r) => new RectangleF(X + r.X * SX, Y + r.Y * SY, r.Width * SX, r.Height * SY);
    }

    internal sealed class TextItem : CanvasItem
    {
        public string Text; public string HyperLink; public Font Font; public Color Color; public TextAlignment Alignment; public VerticalTextAlignment VAlign; public bool RightToLeft;
        public TextItem(RectangleF bounds) : base(bounds) { }
        internal override void Draw(Graphics g, Map m)
        {
            using (var brush = new SolidBrush(Color))
            using (var font = new Font(Font.FontFamily, Math.Max(0.5f, Font.SizeInPoints / 72f * m.SY), Font.Style, GraphicsUnit.World))
            using (var format = new StringFormat())
            {
                format.Alignment = Alignment == TextAlignment.Right ? StringAlignment.Far : Alignment == TextAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                format.LineAlignment = VAlign == VerticalTextAlignment.Bottom ? StringAlignment.Far : VAlign == VerticalTextAlignment.Middle ? StringAlignment.Center : StringAlignment.Near;
                if (RightToLeft) format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                var bounds = m.R(Bounds);
                if (bounds.Width <= 0 || bounds.Height <= 0) g.DrawString(Text, font, brush, bounds.Location, format);
                else g.DrawString(Text, font, brush, bounds, format);
            }
        }
    }

    internal sealed class LineItem : CanvasItem
    {
        public PointF From, To; public Color Color; public float Width; public LineStyle Style;
        public LineItem(PointF from, PointF to) : base(RectangleF.FromLTRB(Math.Min(from.X, to.X), Math.Min(from.Y, to.Y), Math.Max(from.X, to.X), Math.Max(from.Y, to.Y))) { From = from; To = to; }
        internal override CanvasItem Offset(float dx, float dy) { var c = (LineItem)base.Offset(dx, dy); c.From = new PointF(From.X + dx, From.Y + dy); c.To = new PointF(To.X + dx, To.Y + dy); return c; }
        internal override void Draw(Graphics g, Map m)
        {
            if (Style == LineStyle.Transparent) return;
            using (var pen = new Pen(Color, Math.Max(1f, Width / 72f * m.SY)) { DashStyle = Style == LineStyle.Dash ? DashStyle.Dash : Style == LineStyle.Dot ? DashStyle.Dot : Style == LineStyle.DashDot ? DashStyle.DashDot : Style == LineStyle.DashDotDot ? DashStyle.DashDotDot : DashStyle.Solid })
                g.DrawLine(pen, m.P(From), m.P(To));
        }
    }

    internal sealed class RectItem : CanvasItem
    {
        public Color Color; public bool Fill; public float Width = 1f;
        public RectItem(RectangleF bounds) : base(bounds) { }
        internal override void Draw(Graphics g, Map m)
        {
            var r = m.R(Bounds);
            if (Fill) using (var b = new SolidBrush(Color)) g.FillRectangle(b, r);
            else using (var p = new Pen(Color, Math.Max(1f, Width / 72f * m.SY))) g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
        }
    }

    /// <summary>A page of a document: a list of drawing operations in inches.</summary>
    public class Page
    {
        public Page() : this(8.5f, 11f) { }
        internal Page(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
        public List<CanvasItem> CanvasItems { get; } = new List<CanvasItem>();
        public Font Font { get; set; } = new Font("Arial", 10f);
        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Transparent;
        public LineStyle PenStyle { get; set; }
        public short PenWidth { get; set; } = 1;
        public TextAlignment TextAlignment { get; set; }
        public VerticalTextAlignment VerticalTextAlignment { get; set; }
        public bool RightToLeft { get; set; }
        public PageOrientation Orientation { get; set; }

        /// <summary>Draws the items of another page over this one.</summary>
        public void Overlay(Page page) => CanvasItems.AddRange(page.CanvasItems);

        internal float ContentBottom { get { float b = 0; foreach (var i in CanvasItems) b = Math.Max(b, i.Bounds.Bottom); return b; } }

        public void DrawText(string text, float x, float y, float width, float height) => DrawText(text, new RectangleF(x, y, width, height));

        public void DrawText(string text, RectangleF bounds) => DrawText(text, bounds, null);

        internal void DrawText(string text, RectangleF bounds, string hyperLink)
        {
            if (BackColor.A != 0) FillRectangle(BackColor, bounds);
            CanvasItems.Add(new TextItem(bounds) { Text = text ?? string.Empty, HyperLink = hyperLink, Font = Font, Color = ForeColor, Alignment = TextAlignment, VAlign = VerticalTextAlignment, RightToLeft = RightToLeft });
        }

        internal string HyperLinkAt(PointF inches)
        {
            for (int i = CanvasItems.Count - 1; i >= 0; i--)
                if (CanvasItems[i] is TextItem t && !string.IsNullOrEmpty(t.HyperLink) && t.Bounds.Contains(inches)) return t.HyperLink;
            return null;
        }

        public void DrawLine(float x1, float y1, float x2, float y2) => CanvasItems.Add(new LineItem(new PointF(x1, y1), new PointF(x2, y2)) { Color = ForeColor, Width = PenWidth, Style = PenStyle });
        internal void DrawImage(Image image, RectangleF bounds) => CanvasItems.Add(new EnhMeta(new SyncImage((Image)image.Clone()), bounds));
        internal void DrawRectangle(RectangleF bounds) { if (PenStyle != LineStyle.Transparent) CanvasItems.Add(new RectItem(bounds) { Color = ForeColor, Width = PenWidth }); }
        internal void FillRectangle(Color color, RectangleF bounds) => CanvasItems.Add(new RectItem(bounds) { Color = color, Fill = true });

        /// <summary>Draws the page scaled into the given rectangle (device units of the graphics).</summary>
        public void Draw(Graphics graphics, RectangleF bounds)
        {
            var state = graphics.Save();
            try
            {
                graphics.SetClip(bounds);
                graphics.FillRectangle(Brushes.White, bounds);
                var map = new Map(bounds.X, bounds.Y, bounds.Width / Width, bounds.Height / Height);
                foreach (var item in CanvasItems) item.Draw(graphics, map);
            }
            finally { graphics.Restore(state); }
        }

        /// <summary>The page drawn as a bitmap at the given resolution.</summary>
        internal Bitmap ToBitmap(float dpi)
        {
            var bmp = new Bitmap(Math.Max(1, (int)(Width * dpi)), Math.Max(1, (int)(Height * dpi)));
            bmp.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                Draw(g, new RectangleF(0, 0, bmp.Width, bmp.Height));
            }
            return bmp;
        }

        internal IEnumerable<(RectangleF Bounds, string Text, Font Font, TextAlignment Alignment)> Texts()
        {
            foreach (var i in CanvasItems) if (i is TextItem t) yield return (t.Bounds, t.Text, t.Font, t.Alignment);
        }

        internal void Write(XmlElement e)
        {
            e.SetAttribute("Width", Width.ToString(CultureInfo.InvariantCulture));
            e.SetAttribute("Height", Height.ToString(CultureInfo.InvariantCulture));
            var fc = new FontConverter();
            foreach (var item in CanvasItems)
            {
                var ie = (XmlElement)e.AppendChild(e.OwnerDocument.CreateElement(item.GetType().Name));
                var b = item.Bounds;
                ie.SetAttribute("Bounds", string.Join(",", new[] { b.X, b.Y, b.Width, b.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
                switch (item)
                {
                    case TextItem t:
                        ie.SetAttribute("Font", fc.ConvertToInvariantString(t.Font)); ie.SetAttribute("Color", t.Color.ToArgb().ToString(CultureInfo.InvariantCulture));
                        ie.SetAttribute("Align", t.Alignment.ToString()); ie.SetAttribute("VAlign", t.VAlign.ToString()); ie.InnerText = t.Text;
                        if (t.HyperLink != null) ie.SetAttribute("HyperLink", t.HyperLink);
                        break;
                    case LineItem l:
                        ie.SetAttribute("Line", string.Join(",", new[] { l.From.X, l.From.Y, l.To.X, l.To.Y, l.Width }.Select(v => v.ToString(CultureInfo.InvariantCulture))));
                        ie.SetAttribute("Color", l.Color.ToArgb().ToString(CultureInfo.InvariantCulture)); ie.SetAttribute("Style", l.Style.ToString()); break;
                    case RectItem r:
                        ie.SetAttribute("Color", r.Color.ToArgb().ToString(CultureInfo.InvariantCulture)); ie.SetAttribute("Fill", r.Fill ? "1" : "0"); break;
                    case EnhMeta m when m.Image.Image != null:
                        using (var ms = new MemoryStream()) { m.Image.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png); ie.InnerText = Convert.ToBase64String(ms.ToArray()); }
                        break;
                    case ControlInfo ci: ie.SetAttribute("ControlType", ci.ControlType.ToString()); break;
                }
            }
        }

        internal static Page Read(XmlElement e)
        {
            float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
            float[] Fs(string s) => s.Split(',').Select(F).ToArray();
            var page = new Page(F(e.GetAttribute("Width")), F(e.GetAttribute("Height")));
            var fc = new FontConverter();
            foreach (XmlElement ie in e.ChildNodes.OfType<XmlElement>())
            {
                var b = Fs(ie.GetAttribute("Bounds"));
                var bounds = new RectangleF(b[0], b[1], b[2], b[3]);
                Color C() => Color.FromArgb(int.Parse(ie.GetAttribute("Color"), CultureInfo.InvariantCulture));
                switch (ie.Name)
                {
                    case nameof(TextItem):
                        page.CanvasItems.Add(new TextItem(bounds) { Text = ie.InnerText, Font = (Font)fc.ConvertFromInvariantString(ie.GetAttribute("Font")), Color = C(),
                            Alignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), ie.GetAttribute("Align")), VAlign = (VerticalTextAlignment)Enum.Parse(typeof(VerticalTextAlignment), ie.GetAttribute("VAlign")),
                            HyperLink = ie.HasAttribute("HyperLink") ? ie.GetAttribute("HyperLink") : null });
                        break;
                    case nameof(LineItem):
                        var l = Fs(ie.GetAttribute("Line"));
                        page.CanvasItems.Add(new LineItem(new PointF(l[0], l[1]), new PointF(l[2], l[3])) { Width = l[4], Color = C(), Style = (LineStyle)Enum.Parse(typeof(LineStyle), ie.GetAttribute("Style")) });
                        break;
                    case nameof(RectItem): page.CanvasItems.Add(new RectItem(bounds) { Color = C(), Fill = ie.GetAttribute("Fill") == "1" }); break;
                    case nameof(EnhMeta): page.CanvasItems.Add(new EnhMeta(new SyncImage(Image.FromStream(new MemoryStream(Convert.FromBase64String(ie.InnerText)))), bounds)); break;
                    case nameof(ControlInfo): page.CanvasItems.Add(new ControlInfo((ControlType)Enum.Parse(typeof(ControlType), ie.GetAttribute("ControlType")), bounds)); break;
                    case nameof(ControlInfoEnd): page.CanvasItems.Add(new ControlInfoEnd(bounds)); break;
                }
            }
            return page;
        }
    }
}
