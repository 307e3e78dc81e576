/*
 * Tests FileCabinetExport and FileCabinetDocument through PageExport, a small subclass that
 * returns a fixed page rectangle and margins, builds two-page documents and counts the pages it
 * draws. The first test looks up page descriptions by one-based page number. Pages without a
 * description, and documents built without a description dictionary, give an empty string. The
 * second test expects Export to draw nothing when BeginExport has not run, and expects BeginExport
 * to throw when given only the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using TelveTro.Common.Export;
using Xunit;

namespace Program.Tests.P003
{
    public class FileCabinetExportTests
    {
        private sealed class PageExport : FileCabinetExport
        {
            /// <summary>
            /// Counts DrawPageGraphics calls, so a test can tell whether Export ever reached the
            /// drawing step.
            /// </summary>
            public int PagesDrawn;
            protected override RectangleF GetPageRectangle(object page, Graphics graphics) => new RectangleF(0, 0, 8.5f, 11f);
            protected override void DrawPageGraphics(object page, Graphics gMeta, RectangleF pageRectangle) => PagesDrawn++;
            protected override RectangleF CreatePrinterMargins(float left, float top, float right, float bottom) => RectangleF.FromLTRB(left, top, right, bottom);
            /// <summary>
            /// Every document built here has two pages (the objects 1 and 2), Letter paper of 850
            /// by 1100 hundredths of an inch, and default printer settings. The argument is cast to
            /// string, so it must be one.
            /// </summary>
            public override FileCabinetDocument CreateExportDocument(object document) =>
                new FileCabinetDocument((string)document, new object[] { 1, 2 }, new PaperSize("Letter", 850, 1100), new PrinterSettings());
        }

        [Fact]
        public void ADocumentNamesItsPagesByOneBasedNumberAndOtherwiseGivesAnEmptyNote()
        {
            // Only page 1 has a description, which leaves page 2 to check the empty-string
            // fallback.
            var described = new FileCabinetDocument("Invoice", new object[] { "a", "b" }, new PaperSize("Letter", 850, 1100), new PrinterSettings(),
                new Dictionary<int, string> { { 1, "Cover" } });
            var plain = new PageExport().CreateExportDocument("Statement");

            Assert.True(described.HasPageDescriptions);
            Assert.Equal("Cover", described.PageDescription(1));
            Assert.Equal(string.Empty, described.PageDescription(2));
            Assert.False(plain.HasPageDescriptions);
            Assert.Equal(string.Empty, plain.PageDescription(1));
            Assert.Equal("Statement", plain.DocumentName);
            Assert.Equal(2, plain.Pages.Count);
        }

        [Fact]
        public void WithoutBeginExportNothingIsFiledAndBeginExportNeedsTheFileCabinetServer()
        {
            var export = new PageExport();
            // BeginExport has not been called on this instance; the test only checks the draw
            // count, whatever the other arguments are.
            export.Export(new[] { export.CreateExportDocument("Statement") }, "ACME", "Acme Ltd", "Practice", DateTime.Today);

            Assert.Equal(0, export.PagesDrawn);
            // ThrowsAny accepts any exception type, because only the failure itself matters here.
            Assert.ThrowsAny<Exception>(() => export.BeginExport(System.IO.Path.GetTempPath()));
        }
    }
}
