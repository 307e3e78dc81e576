/*
 * Tests how CopyDataObject handles WM_COPYDATA by building the message in the same process.
 * Receiver serialises a channel name and an object as a DictionaryEntry, lays out a COPYDATASTRUCT
 * in unmanaged memory and passes the message to the protected WndProc. A channel listed in
 * Channels is expected to give result 1 and a DataReceived event. A removed channel, or one never
 * added, gives result zero and no event. The tests also check that channel lookup ignores case and
 * that Dispose sets Channels to null.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using TelveTro.Common.Windows.CopyData;
using TelveTro.Practice.Com;
using Xunit;

namespace Program.Tests.P009
{
    public class CopyDataObjectTests
    {
        const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Subclassed only to reach the protected WndProc.
        /// </summary>
        class Receiver : CopyDataObject
        {
            public IntPtr Deliver(int msg, IntPtr marker, string channel, object data)
            {
                // What another program's Send puts in the WM_COPYDATA message: the channel name and the object.
                byte[] bytes;
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, new DictionaryEntry(channel, data));
                    bytes = stream.ToArray();
                }
                // The structure takes three pointer-sized slots: dwData, cbData and lpData. cbData
                // is a 32-bit int, but on 64-bit it is padded to pointer size, so this layout fits
                // both sizes.
                IntPtr body = Marshal.AllocHGlobal(bytes.Length), cds = Marshal.AllocHGlobal(IntPtr.Size * 3);
                try
                {
                    Marshal.Copy(bytes, 0, body, bytes.Length);
                    Marshal.WriteIntPtr(cds, 0, marker);
                    // The byte count goes at offset IntPtr.Size. On 64-bit it fills the first four
                    // bytes of its padded slot.
                    Marshal.WriteInt32(cds, IntPtr.Size, bytes.Length);
                    Marshal.WriteIntPtr(cds, IntPtr.Size * 2, body);
                    // No window handle is needed. LParam carries the structure's address, as in a
                    // real WM_COPYDATA message.
                    var m = Message.Create(IntPtr.Zero, msg, IntPtr.Zero, cds);
                    WndProc(ref m);
                    // WndProc sets m.Result, which is returned to the caller as the message
                    // result.
                    return m.Result;
                }
                finally
                {
                    // Both blocks are freed whether or not WndProc throws.
                    Marshal.FreeHGlobal(body);
                    Marshal.FreeHGlobal(cds);
                }
            }
        }

        /// <summary>
        /// Sent in dwData; every delivery in these tests uses the same value.
        /// </summary>
        static readonly IntPtr ChannelMarker = (IntPtr)0x43504441;

        [Fact]
        public void AnImportRequestSentOnTheImportChannelArrivesAtTheListeningWindow()
        {
            var receiver = new Receiver();
            receiver.Channels.Add(IntegrationService.ImportCopyDataChannelName);
            DataReceivedEventArgs received = null;
            receiver.DataReceived += (s, e) => received = e;

            IntPtr result = receiver.Deliver(WM_COPYDATA, ChannelMarker, IntegrationService.ImportCopyDataChannelName,
                new FileImportRequest(@"C:\import\staff.xml", "Staff"));

            // A result of 1 means the window accepted the message.
            Assert.Equal((IntPtr)1, result);
            Assert.Equal(IntegrationService.ImportCopyDataChannelName, received.ChannelName);
            var request = Assert.IsType<FileImportRequest>(received.Data);
            Assert.Equal(@"C:\import\staff.xml", request.FileName);
            Assert.Equal("Staff", request.IntegrationDataType);
        }

        [Fact]
        public void DataOnAChannelTheWindowDoesNotListenOnIsNotRaised()
        {
            var receiver = new Receiver();
            // "{b}" is added and then removed, so the checks cover both a removed channel and
            // "{c}", which was never added.
            receiver.Channels.Add("{a}");
            receiver.Channels.Add("{b}");
            receiver.Channels.Remove("{b}");
            int raised = 0;
            receiver.DataReceived += (s, e) => raised++;

            Assert.Equal(IntPtr.Zero, receiver.Deliver(WM_COPYDATA, ChannelMarker, "{b}", "text"));
            Assert.Equal(IntPtr.Zero, receiver.Deliver(WM_COPYDATA, ChannelMarker, "{c}", "text"));
            Assert.Equal(0, raised);
            // Added as lowercase "{a}" and found as "{A}", so lookup ignores case.
            Assert.True(receiver.Channels.Contains("{A}"));
            // The indexer returns null for a name it does not hold, rather than throwing.
            Assert.Null(receiver.Channels["{b}"]);
            receiver.Dispose();
            Assert.Null(receiver.Channels);
        }
    }
}
