// Missing from the tree (used by 009 IntegrationService and 025 MainApp): written from this program's
// calls. A WM_COPYDATA channel between windows of different programs: a window announces the channels
// it listens on as window properties; Send delivers a serializable object to every other top-level
// window that listens on that channel, where it is raised as DataReceived.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace TelveTro.Common.Windows.CopyData
{
    public class CopyDataObject : NativeWindow, IDisposable
    {
        /// <summary>dwData of the WM_COPYDATA messages sent by channels, so other messages are left alone.</summary>
        internal static readonly IntPtr ChannelMessageMarker = (IntPtr)0x43504441;

        public CopyDataObject()
        {
            Channels = new CopyDataChannels(this);
        }

        /// <summary>The channels this window listens and sends on; null once disposed.</summary>
        public CopyDataChannels Channels { get; private set; }

        /// <summary>Raised on the window's thread for each object that arrives on one of <see cref="Channels"/>.</summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        protected override void OnHandleChange()
        {
            base.OnHandleChange();
            Channels?.AnnounceAll();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_COPYDATA && m.LParam != IntPtr.Zero)
            {
                var data = (NativeMethods.COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.COPYDATASTRUCT));
                if (data.dwData == ChannelMessageMarker)
                {
                    var bytes = new byte[data.cbData];
                    Marshal.Copy(data.lpData, bytes, 0, data.cbData);
                    var entry = (DictionaryEntry)Deserialize(bytes);
                    var channelName = (string)entry.Key;
                    if (Channels != null && Channels.Contains(channelName))
                    {
                        m.Result = (IntPtr)1;
                        DataReceived?.Invoke(this, new DataReceivedEventArgs(channelName, entry.Value));
                    }
                    return;
                }
            }
            base.WndProc(ref m);
        }

        internal static byte[] Serialize(string channelName, object data)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, new DictionaryEntry(channelName, data));
                return stream.ToArray();
            }
        }

        static object Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }

        public void Dispose()
        {
            if (Channels == null) return;
            if (Handle != IntPtr.Zero)
            {
                Channels.WithdrawAll();
                ReleaseHandle();
            }
            Channels = null;
            GC.SuppressFinalize(this);
        }
    }
}
