using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using TelveTro.Common.Export;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Serializes an Image object to the FileCabinet.
    /// </summary>
    internal class FileCabinetImageExporter
        : FileCabinetExport
    {
        #region Methods - Public (Export)

        /// <summary>
        /// Creates the FileCabinetDocument from an Image object.
        /// </summary>
        /// <param name="image">The Image to use as the page.</param>
        /// <param name="name">The name of this document.</param>
        /// <returns>The FileCabinetDocument containing the given content.</returns>
        public FileCabinetDocument CreateExportDocument(Image image, string name)
        {
            // Used only for its PrinterSettings, which are handed on with the document.
            var document = new PrintDocument();

            // Page size in hundredths of an inch comes from pixels over DPI. For example, 1700 px
            // wide at 200 DPI gives 8.5 in, which is 850. Fractions are truncated.
            return new FileCabinetDocument
                       (
                       name,
                       new[] { image },
                       // imagine the size of the PrintDocument matches the size of the Image.  Must
                       // convert from pixels to hundredths of an inch
                       new PaperSize("Custom Paper Size", (int)((image.Width / image.HorizontalResolution) * 100), (int)((image.Height / image.VerticalResolution) * 100)),
                       document.PrinterSettings
                       );
        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// Returns the page rectangle that the metafile will be drawn on.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="g"></param>
        /// <returns></returns>
        protected override RectangleF GetPageRectangle(object page, Graphics g)
        {
            var image = (Image)page;
            // Here the image's pixel size is divided by its resolution to get inches and scaled to
            // device units. At DpiX 96, a 300 px wide image at 300 DPI becomes 96.
            return new RectangleF(0, 0, image.Width / image.HorizontalResolution * g.DpiX, image.Height / image.VerticalResolution * g.DpiY);
        }

        /// <summary>
        /// Draws the image onto the metafile Graphics object.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="gMeta"></param>
        /// <param name="pageRectangle"></param>
        protected override void DrawPageGraphics(object page, Graphics gMeta, RectangleF pageRectangle)
        {
            var image = (Image)page;

            // Important line here, keeps signature images crisp.
            gMeta.PageScale = 1;

            // The same rectangle is used as source and destination in pixels, so the image is
            // copied 1:1 with no resampling.
            gMeta.DrawImage(image, pageRectangle, pageRectangle, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Converts the given margins (int hundredths of an inch) into a rectangle
        /// suitable for use within a PrintDocument.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        protected override RectangleF CreatePrinterMargins(float left, float top, float right, float bottom)
        {
            // The four values are passed straight through as X, Y, width and height, with no unit
            // conversion.
            return new RectangleF(left, top, right, bottom);
        }

        #endregion

        #region Unsupported Overrides

        /// <summary>
        /// Call <see cref="FileCabinetImageExporter.CreateExportDocument(Image,String)"/> instead.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public override FileCabinetDocument CreateExportDocument(object document)
        {
            // Always throws. An image document needs both the image and a name.
            throw new NotSupportedException("Use method CreateExportDocument(Image, string) instead.");
        }

        /// <summary>
        /// Not used for image files.  Implementation is for interface compliance.
        /// </summary>
        protected override MetafileFrameUnit MetafileUnitOfMeasure
        {
            get
            {
                return MetafileFrameUnit.Pixel;
            }
        }
        #endregion
    }
}
