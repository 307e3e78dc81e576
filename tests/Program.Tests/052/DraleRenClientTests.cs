/*
 * Drives the web-service clients against a local HTTP listener on the loopback address. Each
 * handler first answers the session-bindings request with a routing table that points the
 * security, documents and core services back at the same listener, and then answers the call under
 * test, which is recorded second. The tests check the path, query, authorization header and body
 * that were sent, the parsing of a page of items, error mapping, paging checks, and the
 * container-type mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DraleRen;
using DraleRen.CoreServices;
using DraleRen.DocumentsServices;
using DraleRen.DTOs.DocumentsServices.Enumerations;
using DraleRen.DTOs.DocumentsServices.Responses;
using DraleRen.MelvabexCore;
using DraleRen.SecurityServices;
using Xunit;

namespace Program.Tests.P052
{
    /// <summary>
    /// Answers each request on 127.0.0.1 with the handler's status and JSON, and records what came in.
    /// </summary>
    internal sealed class LocalJsonServer : IDisposable
    {
        /// <summary>
        /// Requests and Authorizations are filled together under one lock on Requests, so equal
        /// indexes belong to the same request; a missing header is recorded as null.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string, Tuple<int, string>> handler;
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Authorizations = new List<string>();

        public LocalJsonServer(Func<HttpListenerRequest, string, Tuple<int, string>> handler)
        {
            this.handler = handler;
            // A TcpListener bound to port 0 is given a free port by the system; it is stopped at
            // once so that the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            // Requests are served one at a time on a background thread, which does not keep the
            // test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public string Root => "http://127.0.0.1:" + Port;

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is closed, and that ends the loop.
                try { context = listener.GetContext(); } catch { return; }
                string body;
                // The whole body is read before the handler runs, so handlers receive it as a
                // string.
                using (var reader = new System.IO.StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
                lock (Requests)
                {
                    Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
                    Authorizations.Add(context.Request.Headers["Authorization"]);
                }
                var answer = handler(context.Request, body);
                // A null answer is sent as an empty body, and the length is set before writing, so
                // the response is not chunked.
                var bytes = Encoding.UTF8.GetBytes(answer.Item2 ?? string.Empty);
                context.Response.StatusCode = answer.Item1;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContext throw, which stops Serve.
            listener.Close();
        }
    }

    public class DraleRenClientTests
    {
        /// <summary>
        /// The routing table maps each service to a path under the given root: /sec, /docs and
        /// /core.
        /// </summary>
        private static string Bindings(string root) =>
            "{\"RoutingTable\":{\"SecurityServices\":\"" + root + "/sec\",\"DocumentServices\":\"" + root + "/docs\",\"CoreServices\":\"" + root + "/core\"},\"ApplicationConfiguration\":{\"CompanyId\":\"c-1\"}}";

        [Fact]
        public void FolderChildrenRequestCarriesPagingAndTokenAndItsPageIsParsed()
        {
            using (var server = new LocalJsonServer((request, body) =>
            {
                if (request.Url.AbsolutePath == "/api/security/v1/session-bindings")
                    return Tuple.Create(200, Bindings("http://127.0.0.1:" + request.Url.Port));
                return Tuple.Create(200, "{\"apiVersion\":\"1\",\"data\":{\"currentItemCount\":2,\"itemsPerPage\":25,\"totalItems\":2,\"pageIndex\":1,\"totalPages\":1," +
                    "\"items\":[{\"id\":\"f-2\",\"name\":\"Tax 2023\",\"itemType\":\"folder\"},{\"id\":\"d-9\",\"name\":\"return.pdf\",\"itemType\":\"document\"}]}}");
            }))
            {
                // Address is static, so each test points it at its own server before it builds the
                // security service.
                MelvabexConsumer.Address = server.Root;
                var security = Security.CreateSecurityService(Guid.NewGuid(), null, "long-token");
                var page = new Folders(security).GetChildren("f-1", 1, 25, true, "name:asc");

                // Paging and sort go out as query parameters, with the colon in "name:asc" escaped
                // as %3A; the token uses the UDSLongToken scheme.
                Assert.Equal("GET /docs/v1/folders/f-1/children?from=1&pageSize=25&containersOnly=true&sort=name%3Aasc", server.Requests[1]);
                Assert.Equal("UDSLongToken long-token", server.Authorizations[1]);
                Assert.Equal(2, page.TotalItems);
                Assert.Equal(new[] { "Tax 2023", "return.pdf" }, page.Items.Select(i => i.Name).ToArray());
                Assert.Equal("folder", page.Items[0].ItemType);
            }
        }

        [Fact]
        public void TheFirstPageOfClientsStartsAtTheFirstClient()
        {
            string sent = null;
            using (var server = new LocalJsonServer((request, body) =>
            {
                if (request.Url.AbsolutePath == "/api/security/v1/session-bindings")
                    return Tuple.Create(200, Bindings("http://127.0.0.1:" + request.Url.Port));
                sent = body;
                return Tuple.Create(200, "{}");
            }))
            {
                MelvabexConsumer.Address = server.Root;
                new Clients(Security.CreateSecurityService(Guid.NewGuid(), null, "t")).GetPageOfUnfilteredClients("c-1", 1, 20);

                Assert.Equal("POST /core/v3/companies/c-1/clients/search", server.Requests[1]);
                // Page 1 is sent as StartIndex 0, so page numbers count from one and indexes from
                // zero.
                Assert.Contains("\"StartIndex\":0", sent);
            }
        }

        [Fact]
        public void FailedCallBecomesWebExceptionWithStatusAndBadPagingIsRefusedBeforeAnyRequest()
        {
            using (var server = new LocalJsonServer((request, body) =>
                request.Url.AbsolutePath == "/api/security/v1/session-bindings"
                    ? Tuple.Create(200, Bindings("http://127.0.0.1:" + request.Url.Port))
                    : Tuple.Create(404, "{\"error\":\"no such folder\"}")))
            {
                MelvabexConsumer.Address = server.Root;
                var folders = new Folders(Security.CreateSecurityService(Guid.NewGuid(), null, "t"));

                var error = Assert.Throws<MelvaBexWebException>(() => folders.GetFolder("missing"));
                Assert.Equal(HttpStatusCode.NotFound, error.HttpStatusCode);
                Assert.Contains("GetFolder", error.Message);

                // A page index of 0 or a page size of 0 throws before anything is sent; the count
                // of two requests, bindings plus GetFolder, confirms this.
                Assert.Throws<ArgumentOutOfRangeException>(() => folders.GetChildren("f", 0, 25, false));
                Assert.Throws<ArgumentOutOfRangeException>(() => folders.GetChildren("f", 1, 0, false));
                Assert.Equal(2, server.Requests.Count);
            }
        }

        [Fact]
        public void ContainerTypesMapToItemTypesBothWays()
        {
            Assert.Equal(DataRoomContainerTypes.Projects, DataRoomContainerTypeUtility.GetDataRoomContainerType("project"));
            Assert.Equal("folder", DataRoomContainerTypeUtility.GetDataRoomContainerTypeString(DataRoomContainerTypes.Folders));
            // The lookup is case-sensitive: "Folder" with a capital letter is not a key and throws
            // KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => DataRoomContainerTypeUtility.GetDataRoomContainerType("Folder"));

            var a = new Project { Id = "p", Name = "N", ProductType = ProjectProductTypes.Tax, PrimaryAssociationId = "c" };
            var b = new Project { Id = "p", Name = "N", ProductType = ProjectProductTypes.Tax, PrimaryAssociationId = "c" };
            // == on Project compares field values, so changing Name alone makes the two unequal.
            Assert.True(a == b);
            b.Name = "Other";
            Assert.False(a == b);
        }
    }
}
