/*
 * Opens the portal's web browser control and its insert-image and insert-hyperlink dialogs under
 * the shared firm branding. It also checks that a feed fetched over HTTP keeps its multi-byte text
 * and that an address typed without a scheme gains an http prefix. The feed test serves one
 * response from a local HttpListener and reads it through the external feed source, with the data
 * source provider cleared for that call.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Program.Tests.P037;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Presentation;
using Xunit;

namespace Program.Tests.P064
{
    /// <summary>
    /// Joins the collection of tests that share the firm state, so xUnit does not run them in
    /// parallel with one another.
    /// </summary>
    [Collection("037 firm")]
    public class BrowserFormsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every one.
        /// </summary>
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

        [Fact]
        public void AFeedWhoseTextSpansSeveralReadsKeepsItsCharacters()
        {
            // 1500 euro signs take three bytes each in UTF-8, 4500 bytes in all, so the title
            // cannot arrive in one small read.
            string title = new string('\u20ac', 1500);
            byte[] feed = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>"
                + title + "</title><link>http://news.example/</link></channel></rss>");
            // Port 0 lets the system pick a free port; the port is read and released so the
            // HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (Firm.Brand())
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Serves exactly one request; if the listener is closed first, EndGetContext
                // throws and the callback just returns.
                listener.BeginGetContext(ar =>
                {
                    HttpListenerContext context;
                    try { context = listener.EndGetContext(ar); } catch { return; }
                    context.Response.ContentLength64 = feed.Length;
                    context.Response.OutputStream.Write(feed, 0, feed.Length);
                    context.Response.Close();
                }, null);

                FeedChannelModel read = null;
                var source = new ExternalFeedChannelSource();
                // The test relies on AddressChecked being raised before CheckAddress returns,
                // since read is asserted right after the call.
                source.AddressChecked += (s, e) => read = e.FeedChannel;
                // No firm keeps the channel: a provider left by another test would need its database.
                IDataSourceProvider provider = DataSourceManager.Instance.Provider;
                DataSourceManager.Instance.Provider = null;
                try
                {
                    source.CheckAddress("http://127.0.0.1:" + port + "/news.xml");
                }
                finally
                {
                    // The provider is restored even if the check throws, so later tests see it
                    // unchanged.
                    DataSourceManager.Instance.Provider = provider;
                }

                Assert.NotNull(read);
                Assert.Equal(title, read.Title);
            }
        }

        [Fact]
        public void AWebAddressTypedWithoutSchemeBecomesAnHttpLink()
        {
            using (Firm.Brand())
            using (var form = new SelectHyperlinkForm())
            {
                // The text begins with the letters http yet has no scheme, so it still gets the
                // prefix.
                form.Hyperlink = "httpie.io";
                Assert.Equal("http://httpie.io", form.Hyperlink);
            }
        }
    }
}
