/*
 * Tests the SecurePay SOAP client against a local HttpListener endpoint, and the parsing of portal
 * replies. Each SoapEndpoint takes one request on a free loopback port and answers with a canned
 * body wrapped in a SOAP envelope. Its Request task hands back the SOAPAction header and request
 * body, which the tests read after the call returns to check what was sent. The PODServiceReturn
 * tests parse reply XML directly from bytes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using TelveTro.Common.WebService;
using Xunit;

namespace Program.Tests.P075
{
    /// <summary>A one-request SOAP endpoint on 127.0.0.1 that records the request and answers with a fixed body.</summary>
    internal sealed class SoapEndpoint : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Ends with a slash, which HttpListener requires of its prefixes.
        /// </summary>
        public readonly string Url;
        /// <summary>
        /// Completes with the SOAPAction header and the request body joined by "|", once the single
        /// request has been answered.
        /// </summary>
        public Task<string> Request;

        public SoapEndpoint(string responseBody, int status = 200)
        {
            // A TcpListener bound to port 0 gets a free port from the system; it is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/SecurePayWS/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // GetContext blocks on a pool thread until the first request arrives, and only that
            // one request is served.
            Request = Task.Run(() =>
            {
                var context = _listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                // The canned body is placed inside a SOAP 1.1 envelope and Body, so each test
                // supplies only the body's content.
                var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\"><S:Body>" + responseBody + "</S:Body></S:Envelope>");
                // A non-200 status, such as the 500 the fault test passes, lets the client read
                // the body as a SOAP fault.
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                return context.Request.Headers["SOAPAction"] + "|" + body;
            });
        }

        /// <summary>
        /// Closing the listener makes a GetContext that is still waiting throw, which faults the
        /// Request task instead of leaving it blocked.
        /// </summary>
        public void Dispose() => _listener.Close();
    }

    public class SecurePayServiceTests
    {
        /// <summary>
        /// The namespace that qualifies the operation elements in both requests and replies.
        /// </summary>
        private const string Ns = "http://webservices.spcs.wsd.cs.thomson.com/";

        [Fact]
        public void BankLabelsAreAskedForWithTheFirmAndClientAndReadFromTheReply()
        {
            using (var server = new SoapEndpoint("<ns2:getAchBankLabelsResponse xmlns:ns2=\"" + Ns + "\"><return><returnCode>0</returnCode><returnDescription>OK</returnDescription>"
                + "<label><labelId>7</labelId><autoLabel>Checking ...1234</autoLabel></label><label><labelId>9</labelId><autoLabel>Savings ...9876</autoLabel></label></return></ns2:getAchBankLabelsResponse>"))
            {
                var service = new SecurePayService(server.Url);
                // idSpecified must be true for XmlSerializer to write the firm id, which the test
                // then finds as <id>42</id>; the third argument is passed as null.
                var labels = service.getAchBankLabels(new spcsFirm { id = 42, idSpecified = true, product = "practice" },
                    new spcsClient { clientGuid = "g-1", clientName = "Acme", desktopClientId = "ACME", product = "practice" }, null);

                Assert.Equal(0, labels.returnCode);
                Assert.Equal("OK", labels.returnDescription);
                // The two label elements become array items in reply order, so the ids read back
                // as 7 then 9.
                Assert.Equal(new[] { 7, 9 }, Array.ConvertAll(labels.label, l => l.labelId));
                Assert.Equal("Savings ...9876", labels.label[1].autoLabel);
                // Result waits for the endpoint task, which completes only after the client's
                // request has been read and answered.
                var request = server.Request.Result;
                Assert.Contains("<id>42</id>", request);
                Assert.Contains("<desktopClientId>ACME</desktopClientId>", request);
                Assert.Contains("getAchBankLabels xmlns=\"" + Ns + "\"", request);
            }
        }

        [Fact]
        public void AChargeSendsTheAmountOnlyWhenMarkedSpecifiedAndReturnsTheProcessorDocument()
        {
            using (var server = new SoapEndpoint("<ns2:executeChargeResponse xmlns:ns2=\"" + Ns + "\"><return><returnCode>0</returnCode>"
                + "<xdoc><errorcode>0</errorcode><responsecode>1</responsecode><approvalcode>A1</approvalcode><transactionid>T-77</transactionid></xdoc></return></ns2:executeChargeResponse>"))
            {
                var service = new SecurePayService(server.Url);
                // With amountSpecified true, XmlSerializer writes the amount as
                // <amount>12.5</amount>; the flag itself never appears in the request, as the last
                // assertion checks.
                var result = service.executeCharge(new transaction { amount = 12.5m, amountSpecified = true, orderNumber = "INV-3", label = new label { id = 5, idSpecified = true } });

                Assert.Equal(1, result.xdoc.responsecode);
                Assert.Equal("T-77", result.xdoc.transactionid);
                var request = server.Request.Result;
                Assert.Contains("<amount>12.5</amount>", request);
                Assert.Contains("<orderNumber>INV-3</orderNumber>", request);
                Assert.DoesNotContain("amountSpecified", request);
            }
        }

        [Fact]
        public void AFaultFromTheServiceIsThrownAsASoapException()
        {
            using (var server = new SoapEndpoint("<S:Fault><faultcode>S:Server</faultcode><faultstring>Firm not found</faultstring></S:Fault>", 500))
            {
                var service = new SecurePayService(server.Url);
                // The 500 reply with a Fault body surfaces as a SoapException whose message
                // carries the faultstring; ThrowsAny also accepts a subclass.
                var ex = Assert.ThrowsAny<SoapException>(() => service.isAuthenticated("bob"));
                Assert.Contains("Firm not found", ex.Message);
            }
        }

        [Fact]
        public void ThePortalReplyIsReadForItsCodeDescriptionAndChecksum()
        {
            // The indentation in this reply must not reach the values: the code parses to 3 and
            // the description stays "Partly saved".
            var reply = PODServiceReturn.Create(Encoding.UTF8.GetBytes("<result>\n <status>\n  <code>3</code>\n  <description>Partly saved</description>\n </status>\n <checksum>abc</checksum>\n</result>"), CultureInfo.InvariantCulture);
            var empty = PODServiceReturn.Create(Encoding.UTF8.GetBytes("<result/>"), CultureInfo.InvariantCulture);

            Assert.Equal(3, reply.Status.Code);
            Assert.Equal("Partly saved", reply.Status.Description);
            Assert.Equal("abc", reply.Checksum);
            // A reply with no status element gives code -1, while a code that is not a number
            // makes Create throw.
            Assert.Equal(-1, empty.Status.Code);
            Assert.ThrowsAny<Exception>(() => PODServiceReturn.Create(Encoding.UTF8.GetBytes("<result><code>x</code></result>"), CultureInfo.InvariantCulture));
        }

        [Fact]
        public void AReplyWrittenWithoutLineBreaksKeepsItsDescriptionAndChecksum()
        {
            // The compact form must give the same kind of values as the indented one, so parsing
            // does not depend on line breaks.
            var reply = PODServiceReturn.Create(Encoding.UTF8.GetBytes("<result><status><code>0</code><description>Received</description></status><checksum>abc</checksum></result>"), CultureInfo.InvariantCulture);

            Assert.Equal(0, reply.Status.Code);
            Assert.Equal("Received", reply.Status.Description);
            Assert.Equal("abc", reply.Checksum);
        }
    }
}
