/*
 * Opens the output format pattern dialog with a given pattern and reads a private field to check
 * that a custom numeric pattern shows up in the custom text box.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Reports.Design;
using Xunit;

namespace Program.Tests.P015
{
    public class OutputFormatPatternFormTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static Form Open(string pattern)
        {
            var type = typeof(PrintJournalManager).Assembly.GetType("TelveTro.Practice.Reports.Design.OutputFormatPatternForm", true);
            // With these binding flags, Activator.CreateInstance also reaches a non-public
            // constructor that takes the pattern string.
            var form = P059.Brand.With(() => (Form)Activator.CreateInstance(type, Any, null, new object[] { pattern }, null));
            // Showing the form raises its Load event before the test reads any field; the caller's
            // using block disposes it.
            form.Show();
            return form;
        }

        private static object Field(Form form, string name) =>
            form.GetType().GetField(name, Any).GetValue(form);

        [Fact]
        public void ACustomPatternIsShownInTheCustomBox()
        {
            using (var form = Open("0.000E+00"))
                Assert.Equal("0.000E+00", ((Control)Field(form, "_customTypeUltraTextEditor")).Text);
        }
    }
}
