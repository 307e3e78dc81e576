// Missing from the tree: written from this program's calls. One named WM_COPYDATA channel.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Windows.CopyData
{
    /// <summary>
    /// One named channel of a CopyDataObject. A window counts as listening when it holds a window
    /// property with the channel's name.
    /// </summary>
    public class CopyDataChannel
    {
        readonly CopyDataObject _owner;

        internal CopyDataChannel(CopyDataObject owner, string channelName)
        {
            _owner = owner;
            ChannelName = channelName;
        }

        public string ChannelName { get; private set; }

        /// <summary>
        /// Sends a serializable object to every other top-level window listening on this channel and
        /// returns how many there were.
        /// </summary>
        public int Send(object data)
        {
            byte[] bytes = CopyDataObject.Serialize(ChannelName, data);
            var targets = new List<IntPtr>();
            NativeMethods.EnumWindows((hWnd, lParam) =>
            {
                // The sender's own window is skipped, so it never receives its own message. Any
                // top-level window, in any program, whose property with this name is nonzero
                // counts as a target. Announce sets that property to 1.
                if (hWnd != _owner.Handle && NativeMethods.GetProp(hWnd, ChannelName) != IntPtr.Zero) targets.Add(hWnd);
                return true;
            }, IntPtr.Zero);
            if (targets.Count == 0) return 0;
            // SendMessage does not return until each receiver has handled the message. Freeing the
            // buffer in finally, after the loop, therefore happens only after every target has
            // read it.
            IntPtr buffer = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.Copy(bytes, 0, buffer, bytes.Length);
                // The marker in dwData lets the receiving WndProc tell channel messages apart from
                // other WM_COPYDATA messages.
                var message = new NativeMethods.COPYDATASTRUCT { dwData = CopyDataObject.ChannelMessageMarker, cbData = bytes.Length, lpData = buffer };
                foreach (IntPtr target in targets)
                {
                    NativeMethods.SendMessage(target, NativeMethods.WM_COPYDATA, _owner.Handle, ref message);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            // This is the number of windows the data was sent to. Whether each one accepted it is
            // not checked here.
            return targets.Count;
        }

        /// <summary>
        /// Both calls act on the owner's handle, so they only take effect once the window has one.
        /// </summary>
        internal void Announce() => NativeMethods.SetProp(_owner.Handle, ChannelName, (IntPtr)1);

        internal void Withdraw() => NativeMethods.RemoveProp(_owner.Handle, ChannelName);
    }
}
