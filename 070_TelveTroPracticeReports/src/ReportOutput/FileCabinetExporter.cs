/*
 * Adapts ActiveReports documents to the FileCabinetExport base class by filling in its hooks. Each
 * page object is cast to an ActiveReports Page, measured from its own width and height, and drawn
 * onto the given Graphics. The document becomes a FileCabinetDocument from its name, pages and
 * printer settings. Objects of any other type make the casts throw.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using DataDynamics.ActiveReports.Document;
using TelveTro.Common.Export;
using Margins = DataDynamics.ActiveReports.Document.Margins;

namespace TelveTro.Practice.Reports.ReportOutput {
   public class FileCabinetExporter : FileCabinetExport {
      protected override RectangleF GetPageRectangle(object page, Graphics graphics) {
         Page pageRef = (Page)page;
         return new RectangleF(0, 0, pageRef.Width, pageRef.Height);
      }

      protected override void DrawPageGraphics(object page, Graphics gMeta, RectangleF pageRectangle) {
         Page pageRef = (Page)page;
         pageRef.Draw(gMeta, pageRectangle);
      }

      protected override RectangleF CreatePrinterMargins(float left, float top, float right, float bottom) {
         Margins margin = new Margins(left, top, right, bottom);

         // The right and bottom margins go into the rectangle's Width and Height slots.
         return new RectangleF(margin.Left, margin.Top, margin.Right, margin.Bottom);
      }

      public override FileCabinetDocument CreateExportDocument(object document) {
         Document doc = (Document)document;

         // Uses the printer's default paper size when the document's printer has none set.
         return new FileCabinetDocument(doc.Name, (ICollection)(doc.Pages), doc.Printer.PaperSize ?? doc.Printer.DefaultPageSettings.PaperSize, doc.Printer.PrinterSettings);
      }
   }
}
