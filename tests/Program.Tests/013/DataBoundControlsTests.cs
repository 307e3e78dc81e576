/*
 * Tests that AutoPictureBox saves its image bytes into the current bound row, and that
 * DataAutoCompleter clears its pending state after a failed search. UnreachableDatabase is a
 * RealProxy for ICommonDataService. It answers every call with a ReturnMessage carrying an
 * InvalidOperationException, so any method called through the transparent proxy throws.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.DataService;
using Xunit;

namespace Program.Tests.P013
{
    public class DataBoundControlsTests
    {
        /// <summary>A data service whose database cannot be reached: every call fails.</summary>
        private class UnreachableDatabase : RealProxy
        {
            public UnreachableDatabase() : base(typeof(ICommonDataService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                // A ReturnMessage built with an exception makes the proxy throw that exception to
                // the caller.
                return new ReturnMessage(new InvalidOperationException("The database cannot be reached."), (IMethodCallMessage)msg);
            }
        }

        [Fact]
        public void APictureIsSavedToTheCurrentRecord()
        {
            var data = new DataSet();
            var table = data.Tables.Add("Pictures");
            table.Columns.Add("Photo", typeof(byte[]));
            table.Rows.Add(DBNull.Value);
            table.Rows.Add(DBNull.Value);
            var source = new BindingSource(data, "Pictures");
            // The second row is current. Row 0 must stay DBNull, which shows that the save wrote
            // only to the current row.
            source.Position = 1;
            using (var box = new AutoPictureBox())
            {
                box.DataBindings.Add("Image", source, "Photo", true);
                box.Image = new Bitmap(2, 2);
                // These bytes, not an encoding of the bitmap, are what the current row is expected
                // to hold.
                box.ImageData = new byte[] { 1, 2, 3 };
                box.SaveImage();
                Assert.Equal(DBNull.Value, table.Rows[0]["Photo"]);
                Assert.Equal(new byte[] { 1, 2, 3 }, table.Rows[1]["Photo"]);
            }
        }

        [Fact]
        public void AutoCompleteRunsAgainAfterAFailedSearch()
        {
            var completer = new DataAutoCompleter("client", "client_KEY", new[] { "client_id" })
            {
                DataService = (ICommonDataService)new UnreachableDatabase().GetTransparentProxy()
            };
            // Any exception type is accepted; the check is only that the failed search surfaces.
            Assert.ThrowsAny<Exception>(() => completer.AutoComplete("ab", true));
            // The pending flag is cleared after the failure, so a later AutoComplete call is not
            // blocked.
            Assert.False(completer.IsPending);
        }
    }
}
