/*
 * Tests the filing service client's XML requests against a one-shot HttpListener on loopback, and
 * its XML parsers on fixed strings. RunServer serves exactly one request on a background thread,
 * records its path and body, and replies with the caller's text as text/xml. Each server test then
 * checks both what was sent and what the parser makes of the reply. The remaining tests need no
 * server: they either point at loopback port 9, where no answer is expected, or build index
 * mappings in memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TelveTro.Practice.Integration.GoFileRoom;
using Xunit;

namespace Program.Tests.P058
{
    /// <summary>
    /// The filing service's XML calls, answered by a small HTTP server on 127.0.0.1.
    /// </summary>
    public class GoFileRoomTests
    {
        /// <summary>
        /// Returns "path|body" of the single request received, or null if none arrived before the
        /// ten-second join timed out.
        /// </summary>
        private static string RunServer(Func<string, string, string> answer, Action<GoFileRoomAsyncWebRequest> call)
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released at once so HttpListener can take it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add($"http://127.0.0.1:{port}/");
            http.Start();
            string seen = null;
            // GetContext blocks until the first request arrives, and only that one is answered.
            // The thread is a background thread so it never keeps the process alive.
            var server = new Thread(() =>
            {
                var context = http.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                // seen is written on the server thread and read by the caller only after the Join
                // below.
                seen = context.Request.Url.AbsolutePath + "|" + body;
                var bytes = Encoding.UTF8.GetBytes(answer(context.Request.Url.AbsolutePath, body));
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }) { IsBackground = true };
            server.Start();
            try
            {
                call(new GoFileRoomAsyncWebRequest($"http://127.0.0.1:{port}/", 10000, null, null));
                // The bounded Join keeps a request that was never sent from hanging the test; in
                // that case seen stays null.
                server.Join(10000);
            }
            finally
            {
                // Stopping the listener in finally releases the port even when the call throws.
                http.Stop();
            }

            return seen;
        }

        [Fact]
        public void DrawerListIsRequestedAndParsed()
        {
            string xml = null;
            var seen = RunServer((path, body) =>
                "<GetDrawerList status=\"1\"><dr id=\"0001\"><![CDATA[Tax]]></dr><dr id=\"0002\"><![CDATA[Audit]]></dr></GetDrawerList>",
                session => xml = session.GetDrawerList());

            // The drawer list is requested from its own path with a version 2 body.
            Assert.StartsWith("/CW/getDrawerList.asp|", seen);
            Assert.Contains("<GetDrawerList><version>2</version>", seen);
            // Each dr element is expected to become an item, with its id attribute as Id and its
            // CDATA text as DisplayName.
            var drawers = GoFileRoomXml.ParseGetDrawerList(xml).ToList();
            Assert.Equal(new[] { "0001", "0002" }, drawers.Select(d => d.Id));
            Assert.Equal("Audit", drawers[1].DisplayName);
        }

        [Fact]
        public void ItemListOfAnIndexIsParsedToListItems()
        {
            string xml = null;
            var seen = RunServer((path, body) =>
                "<GetIndexItemList status=\"1\"><val child_list_id=\"3765\"><![CDATA[Financial Review]]></val><val child_list_id=\"12\"><![CDATA[Tax]]></val></GetIndexItemList>",
                session => xml = session.GetIndexItemList("0001", "267"));

            // The index id 267 must travel in the request.
            Assert.Contains("267", seen);
            var items = GoFileRoomXml.ParseGetIndexItemList(xml).ToList();
            Assert.Equal(2, items.Count);
            Assert.Equal("Financial Review", items[0].DisplayName);
            Assert.Equal("3765", items[0].ChildListId);
        }

        [Fact]
        public void DrawerSearchRequestsEveryListedPropertyByName()
        {
            // A minimal empty hit list is enough, because only the request body is checked.
            var seen = RunServer((path, body) => "<HitList status=\"1\" />",
                session => session.SearchDrawer("0001", new IndexMapping[0], new Index[0], Strings.SearchDrawerProperty.PropertyNames, 10, 1));

            // Every name in PropertyNames is expected to be requested with the value 1; two of
            // them are checked here.
            Assert.Contains("<prop name=\"docType\">1</prop>", seen);
            Assert.Contains("<prop name=\"local_file\">1</prop>", seen);
        }

        [Fact]
        public void CancelledOrUnreachableRequestGivesNull()
        {
            // An unreachable port yields null rather than an exception, both with a cancel check
            // that returns true and with none.
            Assert.Null(AsyncWebRequest.SendRequest("http://127.0.0.1:9/x", s => { }, r => r, 2000, null, () => true));
            Assert.Null(AsyncWebRequest.SendRequest("http://127.0.0.1:9/x", s => { }, r => r, 2000, null, null));
            // An empty base address is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new GoFileRoomAsyncWebRequest("", 1, null, null));
        }

        [Fact]
        public void ParentOfAListIndexIsTheIndexThatNamesItAsChild()
        {
            // The parent's second constructor argument "2" matches the child's id "2", and
            // GetParent is expected to find the parent through that link.
            var parent = new IndexMapping(new Index("1", "2", "Year", "list", true, false, 10), new IndexValue("2024"));
            // The type "LIST" is in upper case, yet IsListType is still expected to be true below.
            var child = new IndexMapping(new Index("2", null, "Period", "LIST", false, false, 10), new IndexValue { Value = "Q1", ChildListId = "7" });
            var all = new[] { parent, child };

            Assert.Same(parent, IndexMapping.GetParent(child, all));
            // A mapping that no other index names as its child has no parent.
            Assert.Null(IndexMapping.GetParent(parent, all));
            Assert.True(child.Index.IsListType);
            // Empty is expected to hand out a new instance each time, so changing one empty value
            // cannot change another.
            Assert.Equal(string.Empty, IndexValue.Empty.Value);
            Assert.NotSame(IndexValue.Empty, IndexValue.Empty);
        }

        [Fact]
        public void LookupRowCountGivenAsCdataIsRead()
        {
            // The row count given as CDATA is read as text: one row gives true and two rows give
            // false.
            Assert.True(GoFileRoomXml.ParseGetLookupValues("<getlist version=\"3\"><total_rows><![CDATA[1]]></total_rows><rows /></getlist>"));
            Assert.False(GoFileRoomXml.ParseGetLookupValues("<getlist version=\"3\"><total_rows><![CDATA[2]]></total_rows><rows /></getlist>"));
        }

        [Fact]
        public void IndexLeftWithoutValueIsReportedAsAnError()
        {
            // The session points at loopback port 9, so no server answers during validation.
            var session = new GoFileRoomAsyncWebRequest("http://127.0.0.1:9/", 2000, null, null);
            var mapping = new IndexMapping(new Index("1", null, "Year", "integer", true, false, 4), new IndexValue());
            var error = string.Empty;

            // An index with an empty value fails validation and fills the error text passed by
            // ref.
            Assert.False(Utilities.ValidateIndexValue(session, "0001", mapping, new[] { mapping }, ref error));
            Assert.NotEqual(string.Empty, error);
        }
    }
}
