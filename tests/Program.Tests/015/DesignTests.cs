/*
 * Calls static members of the report designer assembly through reflection and checks three
 * results. Wizard pictures come back at 309x400, and an unknown name gives null. A designer title
 * string contains a format placeholder. Each report type maps to its parent tree key.
 */
using System;
using System.Drawing;
using System.Reflection;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P015
{
    public class DesignTests
    {
        private static readonly Assembly Design = typeof(PrintJournalManager).Assembly;
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>
        /// Resolves the type by full name, throwing if it is absent, and finds the method whatever
        /// its visibility. It invokes the method with a null target, so only static methods work
        /// here.
        /// </summary>
        private static object Call(string type, string method, params object[] args) =>
            Design.GetType(type, true).GetMethod(method, Any).Invoke(null, args);

        [Theory]
        [InlineData("InvoiceMain")]
        [InlineData("StatementPayStub")]
        public void WizardPicturesFitTheirBoxes(string name)
        {
            // SetWizardImage throws at normal DPI unless the picture is exactly the 309x400 box.
            var image = (Image)Call("TelveTro.Practice.Reports.Design.CustomDesigner", "GetDesignImage", name, true);
            Assert.Equal(new Size(309, 400), image.Size);
            // A picture name that does not exist must yield null rather than an exception.
            Assert.Null(Call("TelveTro.Practice.Reports.Design.CustomDesigner", "GetDesignImage", "NoSuchPicture", true));
        }

        [Fact]
        public void DesignStringsAreEmbedded()
        {
            var strings = Design.GetType("TelveTro.Practice.Reports.Design.DesignStrings", true);
            // The property is static, hence the null target; the placeholder check shows the text
            // is meant to be passed to a format call.
            var text = (string)strings.GetProperty("FormulaEditor_Format_Title", Any).GetValue(null);
            Assert.Contains("{0}", text);
        }

        [Theory]
        [InlineData(ReportType.Invoice, "INVOICE_ROOT")]
        [InlineData(ReportType.Statement, "STATEMENT_ROOT")]
        [InlineData(ReportType.Undefined, null)]
        public void FormatsHangUnderTheirRoot(ReportType type, string parentKey)
        {
            // Invoices and statements sit directly under their roots; types with no layout get no parent.
            Assert.Equal(parentKey, Call("TelveTro.Practice.Reports.Design.ReportTreeManager", "GetParentNodeKey", type, null));
        }
    }
}
