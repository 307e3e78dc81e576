// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports.Export
{
    /// <summary>The text of a page read back in lines (items of about the same top) from left to right.</summary>
    internal static class PageText
    {
        public static List<List<(RectangleF Bounds, string Text, Font Font, TextAlignment Alignment)>> Lines(Page page)
        {
            var lines = new List<List<(RectangleF, string, Font, TextAlignment)>>();
            float lastTop = float.NaN;
            foreach (var t in page.Texts().Where(t => !string.IsNullOrEmpty(t.Text)).OrderBy(t => Math.Round(t.Bounds.Top * 20)).ThenBy(t => t.Bounds.Left))
            {
                if (lines.Count == 0 || Math.Abs(t.Bounds.Top - lastTop) > 0.05f) { lines.Add(new List<(RectangleF, string, Font, TextAlignment)>()); lastTop = t.Bounds.Top; }
                lines[lines.Count - 1].Add(t);
            }
            return lines;
        }

        public static string Plain(Page page) =>
            string.Join(Environment.NewLine, Lines(page).Select(l => string.Join("\t", l.Select(t => t.Text.Replace("\r", "").Replace("\n", " ")))));
    }
}

namespace DataDynamics.ActiveReports.Export.Text
{
    /// <summary>Writes the text of every page, pages separated by a form feed.</summary>
    public class TextExport
    {
        public void Export(Document.Document document, string filePath) => File.WriteAllText(filePath, string.Join("\f" + Environment.NewLine, document.Pages.Cast<Page>().Select(PageText.Plain)), Encoding.UTF8);
    }
}

namespace DataDynamics.ActiveReports.Export.Rtf
{
    /// <summary>Writes the lines of text of every page as an RTF document, one page per RTF page.</summary>
    public class RtfExport
    {
        public void Export(Document.Document document, string filePath) { using (var fs = File.Create(filePath)) Export(document, fs); }
        private static void Export(Document.Document document, Stream stream)
        {
            // Every piece of text is written in Arial at 10 points as tab-separated lines,
            // whatever font and position it had, whereas the library's RTF export keeps the
            // report's fonts and layout.
            var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            bool first = true;
            foreach (Page page in document.Pages)
            {
                if (!first) sb.Append(@"\page ");
                first = false;
                foreach (var line in PageText.Lines(page))
                {
                    foreach (var t in line) sb.Append(Escape(t.Text)).Append(@"\tab ");
                    sb.Append(@"\par ");
                }
            }
            sb.Append('}');
            var bytes = Encoding.ASCII.GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
        private static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append(@"\line ");
                else if (c == '\r') { }
                else if (c > 127) sb.Append(@"\u").Append((short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}

namespace DataDynamics.ActiveReports.Export.Html
{
    /// <summary>Writes the pages as one HTML file of positioned text; with a frameset page, a contents file beside it.</summary>
    public class HtmlExport
    {
        public bool CreateFramesetPage { get; set; }
        /// <summary>
        /// This stub never reads IncludePageMargins, so the HTML comes out the same whichever value
        /// is set; in the library the setting decides whether page margins appear in the output.
        /// </summary>
        public bool IncludePageMargins { get; set; }
        public string Title { get; set; }

        public void Export(Document.Document document, string filePath)
        {
            var sb = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(Title ?? document.Name ?? string.Empty)).Append("</title></head>\n<body style=\"background:#ccc\">\n");
            int number = 0;
            foreach (Page page in document.Pages)
            {
                number++;
                sb.AppendFormat(CultureInfo.InvariantCulture, "<a name=\"page{0}\"></a><div style=\"position:relative;background:#fff;margin:10px auto;width:{1}in;height:{2}in;overflow:hidden\">\n", number, page.Width, page.Height);
                foreach (var t in page.Texts().Where(t => !string.IsNullOrEmpty(t.Text)))
                {
                    string align = t.Alignment == TextAlignment.Right ? "right" : t.Alignment == TextAlignment.Center ? "center" : "left";
                    sb.AppendFormat(CultureInfo.InvariantCulture, "<div style=\"position:absolute;left:{0}in;top:{1}in;width:{2}in;font-family:'{3}';font-size:{4}pt;text-align:{5};white-space:pre-wrap\">{6}</div>\n",
                        t.Bounds.Left, t.Bounds.Top, Math.Max(0.01f, t.Bounds.Width), t.Font.Name, t.Font.SizeInPoints, align, WebUtility.HtmlEncode(t.Text));
                }
                sb.Append("</div>\n");
            }
            sb.Append("</body></html>\n");
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
            // With CreateFramesetPage set, this stub writes only a list of bookmark links in a
            // file ending _toc.htm, and only when the document has bookmarks, while the library
            // writes a frameset page that shows the contents beside the report.
            if (CreateFramesetPage && document.Bookmarks.Count > 0)
            {
                var toc = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"></head><body><ul>\n");
                foreach (Bookmark b in document.Bookmarks)
                    toc.AppendFormat("<li><a href=\"{0}#page{1}\" target=\"report\">{2}</a></li>\n", WebUtility.HtmlEncode(Path.GetFileName(filePath)), b.PageNumber, WebUtility.HtmlEncode(b.Label));
                toc.Append("</ul></body></html>\n");
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), Path.GetFileNameWithoutExtension(filePath) + "_toc.htm"), toc.ToString(), Encoding.UTF8);
            }
        }
    }
}

namespace DataDynamics.ActiveReports.Export.Pdf
{
    public class PdfExportOptions
    {
        public string Application { get; set; }
        public string Author { get; set; }
        public string Title { get; set; }
    }

    /// <summary>Writes the pages as a PDF file: text in Helvetica and the lines, at their places on the page.</summary>
    public class PdfExport
    {
        public PdfExportOptions Options { get; } = new PdfExportOptions();

        public void Export(Document.Document document, string filePath) { using (var fs = File.Create(filePath)) Export(document, fs); }

        private void Export(Document.Document document, Stream stream)
        {
            var latin = Encoding.GetEncoding("ISO-8859-1");
            var offsets = new List<long>();
            var body = new MemoryStream();
            void Write(string s) { var b = latin.GetBytes(s); body.Write(b, 0, b.Length); }
            void Obj(string content) { offsets.Add(body.Position); Write($"{offsets.Count} 0 obj\n{content}\nendobj\n"); }
            string Str(string s) => "(" + new string((s ?? string.Empty).Select(c => c > 255 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", "").Replace("\n", " ") + ")";
            string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
            Write("%PDF-1.4\n");
            int pages = document.Pages.Count;
            // Objects: 1 catalog, 2 page tree, 3 font, 4 bold font, 5 info, then a page and its content per page.
            var kids = string.Join(" ", Enumerable.Range(0, pages).Select(i => $"{6 + 2 * i} 0 R"));
            Obj("<< /Type /Catalog /Pages 2 0 R >>");
            Obj($"<< /Type /Pages /Kids [{kids}] /Count {pages} >>");
            // Every text is drawn in Helvetica or Helvetica-Bold with no font embedded, whatever
            // font the item names, whereas the library's PDF export uses the report's own fonts.
            Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>");
            Obj($"<< /Producer (Report engine) /Creator {Str(Options.Application)} /Author {Str(Options.Author)} /Title {Str(Options.Title ?? document.Name)} >>");
            foreach (Page page in document.Pages)
            {
                float h = page.Height * 72f;
                var c = new StringBuilder();
                // Only text, line and rectangle items are written here, so canvas items of any
                // other kind leave nothing in the PDF; the library's export also carries the
                // report's pictures.
                foreach (var item in page.CanvasItems)
                {
                    if (item is TextItem t && !string.IsNullOrEmpty(t.Text))
                    {
                        float size = t.Font.SizeInPoints;
                        float y = h - t.Bounds.Top * 72f - size;
                        foreach (var line in t.Text.Replace("\r", "").Split('\n'))
                        {
                            // The text width is guessed as half the font size per character, so
                            // right-aligned and centred text lands only near its place, while the
                            // library aligns text by the real widths of the font.
                            float x = t.Bounds.Left * 72f, width = line.Length * size * 0.5f;
                            if (t.Alignment == TextAlignment.Right) x = Math.Max(x, t.Bounds.Right * 72f - width);
                            else if (t.Alignment == TextAlignment.Center) x = Math.Max(x, (t.Bounds.Left + t.Bounds.Width / 2) * 72f - width / 2);
                            c.Append($"BT /{(t.Font.Bold ? "F2" : "F1")} {N(size)} Tf {N(t.Color.R / 255f)} {N(t.Color.G / 255f)} {N(t.Color.B / 255f)} rg {N(x)} {N(y)} Td {Str(line)} Tj ET\n");
                            y -= size * 1.2f;
                        }
                    }
                    else if (item is LineItem l && l.Style != LineStyle.Transparent)
                        c.Append($"{N(l.Color.R / 255f)} {N(l.Color.G / 255f)} {N(l.Color.B / 255f)} RG {N(Math.Max(0.1f, l.Width))} w {N(l.From.X * 72f)} {N(h - l.From.Y * 72f)} m {N(l.To.X * 72f)} {N(h - l.To.Y * 72f)} l S\n");
                    else if (item is RectItem r)
                    {
                        string rect = $"{N(r.Bounds.Left * 72f)} {N(h - r.Bounds.Bottom * 72f)} {N(r.Bounds.Width * 72f)} {N(r.Bounds.Height * 72f)} re";
                        c.Append(r.Fill ? $"{N(r.Color.R / 255f)} {N(r.Color.G / 255f)} {N(r.Color.B / 255f)} rg {rect} f\n" : $"{N(r.Color.R / 255f)} {N(r.Color.G / 255f)} {N(r.Color.B / 255f)} RG {rect} S\n");
                    }
                }
                int contentId = offsets.Count + 2;
                Obj($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {N(page.Width * 72f)} {N(h)}] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents {contentId} 0 R >>");
                string content = c.ToString();
                Obj($"<< /Length {latin.GetByteCount(content)} >>\nstream\n{content}endstream");
            }
            long xref = body.Position;
            Write($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) Write(o.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
            Write($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R /Info 5 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            body.Position = 0;
            body.CopyTo(stream);
        }
    }
}

namespace DataDynamics.ActiveReports.Export.Tiff
{
    /// <summary>Writes the pages as a multi-page TIFF image (8-bit grey, uncompressed).</summary>
    public class TiffExport
    {
        private const float Dpi = 150f;

        public void Export(Document.Document document, string filePath) { using (var fs = File.Create(filePath)) Export(document, fs); }

        private static void Export(Document.Document document, Stream stream)
        {
            var w = new BinaryWriter(stream);
            long start = stream.Position;
            w.Write((byte)'I'); w.Write((byte)'I'); w.Write((short)42);
            long nextIfd = stream.Position;
            w.Write(0);
            var pages = document.Pages.Cast<Page>().ToList();
            if (pages.Count == 0) pages.Add(new Page());
            foreach (Page page in pages)
            {
                int width, height;
                byte[] grey;
                using (var bmp = page.ToBitmap(Dpi)) grey = Grey(bmp, out width, out height);
                long data = stream.Position - start;
                w.Write(grey);
                if ((stream.Position - start) % 2 == 1) w.Write((byte)0);
                long resolution = stream.Position - start;
                w.Write((int)Dpi); w.Write(1);
                long ifd = stream.Position - start;
                stream.Position = nextIfd; w.Write((int)ifd); stream.Position = start + ifd;
                w.Write((short)12);
                void Entry(short tag, short type, int value) { w.Write(tag); w.Write(type); w.Write(1); if (type == 3) { w.Write((short)value); w.Write((short)0); } else w.Write(value); }
                Entry(256, 4, width); Entry(257, 4, height); Entry(258, 3, 8); Entry(259, 3, 1); Entry(262, 3, 1); Entry(273, 4, (int)data);
                Entry(277, 3, 1); Entry(278, 4, height); Entry(279, 4, grey.Length); Entry(282, 5, (int)resolution); Entry(283, 5, (int)resolution); Entry(296, 3, 2);
                nextIfd = stream.Position;
                w.Write(0);
            }
            w.Flush();
        }

        private static byte[] Grey(Bitmap bmp, out int width, out int height)
        {
            width = bmp.Width; height = bmp.Height;
            var data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var argb = new byte[data.Stride * height];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, argb, 0, argb.Length);
                var grey = new byte[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = y * data.Stride + x * 4;
                        grey[y * width + x] = (byte)((argb[i + 2] * 299 + argb[i + 1] * 587 + argb[i] * 114) / 1000);
                    }
                return grey;
            }
            finally { bmp.UnlockBits(data); }
        }
    }
}

namespace DataDynamics.ActiveReports.Export.Xls
{
    /// <summary>Writes the lines of text of the pages as rows of a spreadsheet (SpreadsheetML, which Excel opens).</summary>
    public class XlsExport
    {
        public bool AutoRowHeight { get; set; }
        public bool MultiSheet { get; set; }

        public void Export(Document.Document document, string filePath) { using (var fs = File.Create(filePath)) Export(document, fs); }

        private void Export(Document.Document document, Stream stream)
        {
            // This is XML spreadsheet markup, not the binary .xls workbook that the library
            // writes, and AutoRowHeight is never read.
            var sb = new StringBuilder("<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n");
            var pages = document.Pages.Cast<Page>().ToList();
            var sheets = MultiSheet ? pages.Select(p => new List<Page> { p }).ToList() : new List<List<Page>> { pages };
            int n = 0;
            foreach (var sheet in sheets)
            {
                sb.AppendFormat("<Worksheet ss:Name=\"Sheet{0}\"><Table>\n", ++n);
                foreach (var page in sheet)
                    foreach (var line in PageText.Lines(page))
                    {
                        sb.Append("<Row>");
                        foreach (var t in line)
                        {
                            string type = double.TryParse(t.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out _) && !t.Text.Contains("/") ? "Number" : "String";
                            string value = type == "Number" ? double.Parse(t.Text, NumberStyles.Any, CultureInfo.CurrentCulture).ToString("R", CultureInfo.InvariantCulture) : WebUtility.HtmlEncode(t.Text);
                            sb.AppendFormat("<Cell><Data ss:Type=\"{0}\">{1}</Data></Cell>", type, value);
                        }
                        sb.Append("</Row>\n");
                    }
                sb.Append("</Table></Worksheet>\n");
            }
            sb.Append("</Workbook>\n");
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
