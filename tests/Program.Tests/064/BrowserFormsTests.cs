using System.Windows.Forms;
using Program.Tests.P037;
using TelveTro.Common.Portlets.Presentation;
using Xunit;

namespace Program.Tests.P064
{
    [Collection("037 firm")]
    public class BrowserFormsTests
    {
        public BrowserFormsTests() => Program.Tests.P030.NoDatabase.Install();

        [Fact]
        public void AWebPortletShowsItsBrowserWithItsToolbar()
        {
            using (Firm.Brand())
            using (var form = new Form())
            using (var browser = new InternalWebBrowser())
            {
                form.Controls.Add(browser);
                form.Show();
                Assert.True(browser.Visible);
            }
        }

        [Fact]
        public void TheInsertImageDialogOpens()
        {
            using (Firm.Brand())
            using (var form = new SelectImageSourceForm())
            {
                form.Show();
                Assert.True(form.Visible);
            }
        }

        [Fact]
        public void TheInsertHyperlinkDialogOpens()
        {
            using (Firm.Brand())
            using (var form = new SelectHyperlinkForm())
            {
                form.Show();
                Assert.True(form.Visible);
            }
        }
    }
}
