/*
 * Runs the invoice web service proxy against a local SoapEndpoint, which is given a canned
 * response body and exposes its Url and the captured request text. The tests check both the parsed
 * results and the request the proxy sent. They cover removing invoices, marking them open, and a
 * fault surfacing as SoapException.
 */
using System.Web.Services.Protocols;
using Program.Tests.P075;
using TelveTro.Practice.Core.Facade.OnlineBillPayInvoice;
using Xunit;

namespace Program.Tests.P016
{
    public class OnlineBillPayInvoiceWSServiceTests
    {
        /// <summary>
        /// The same namespace appears in the canned responses and in the request checks; the reply
        /// elements must carry it for the proxy to map them.
        /// </summary>
        private const string Ns = "http://webservices.onlinebillpay.example/";

        [Fact]
        public void RemovingInvoicesSendsProductFirmAndGuidsAndReadsEachInvoicesStatus()
        {
            using (var server = new SoapEndpoint("<ns2:removeInvoicesResponse xmlns:ns2=\"" + Ns + "\">"
                + "<return><invoiceGuid>g-1</invoiceGuid><returnCode>SUCCESS</returnCode></return>"
                + "<return><invoiceGuid>g-2</invoiceGuid><message>Paid online</message><returnCode>INVOICE_PAID</returnCode></return></ns2:removeInvoicesResponse>"))
            {
                var service = new OnlineBillPayInvoiceWSService { Url = server.Url };
                // The firm id 42 is passed with its specified flag true, so the request check
                // below expects a firmId element holding 42.
                var results = service.removeInvoices("key", "OnlineBillPay", 42, true, new[] { "g-1", "g-2" });

                Assert.Equal(2, results.Length);
                Assert.Equal("g-2", results[1].invoiceGuid);
                // The returnCodeSpecified flag tells a present return code apart from the enum's
                // default value.
                Assert.True(results[1].returnCodeSpecified);
                Assert.Equal(removeInvoiceReturnCode.INVOICE_PAID, results[1].returnCode);
                Assert.Equal("Paid online", results[1].message);
                var request = server.Request.Result;
                Assert.Contains("removeInvoices xmlns=\"" + Ns + "\"", request);
                Assert.Matches("<firmId[^>]*>42</firmId>", request);
                Assert.Matches("<invoiceGuids[^>]*>g-1</invoiceGuids><invoiceGuids[^>]*>g-2</invoiceGuids>", request);
            }
        }

        [Fact]
        public void MarkingOpenLeavesOutAnUnspecifiedFirmAndReadsTheOpenStatus()
        {
            using (var server = new SoapEndpoint("<ns2:markInvoicesOpenResponse xmlns:ns2=\"" + Ns + "\">"
                + "<return><invoiceGuid>g-3</invoiceGuid><returnCode>INVOICE_OPEN</returnCode></return></ns2:markInvoicesOpenResponse>"))
            {
                var results = new OnlineBillPayInvoiceWSService { Url = server.Url }.markInvoicesOpen("key", "OnlineBillPay", 42, false, new[] { "g-3" });

                Assert.Equal(removeInvoiceReturnCode.INVOICE_OPEN, Assert.Single(results).returnCode);
                // With the specified flag false, the firmId element is left out entirely even
                // though 42 was passed.
                Assert.DoesNotContain("firmId", server.Request.Result);
            }
        }

        [Fact]
        public void AFaultFromThePortalIsThrownAsASoapException()
        {
            // A Fault body with HTTP status 500 makes the proxy throw instead of returning
            // results, and the fault string ends up in the exception message.
            using (var server = new SoapEndpoint("<S:Fault><faultcode>S:Server</faultcode><faultstring>Unknown product</faultstring></S:Fault>", 500))
            {
                var service = new OnlineBillPayInvoiceWSService { Url = server.Url };
                var ex = Assert.ThrowsAny<SoapException>(() => service.markInvoicesPaid("key", "OnlineBillPay", 1, true, new[] { "g" }));
                Assert.Contains("Unknown product", ex.Message);
            }
        }
    }
}
