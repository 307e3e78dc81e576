// Missing from the tree: written from this program's calls (013 Log.Logger, 025, 060). Sends mail through the
// system's Simple MAPI library; where there is none, Logon fails with MAPI_E_FAILURE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace TelveTro.Common {
    /// <summary>One mail through Simple MAPI: log on, add recipients and attachments, send (with the mail dialog unless silent).</summary>
    public class Mapi {
        /// <summary>
        /// A class rather than a struct, so passing it by value to MAPISendMail marshals a pointer
        /// to it. The sequential layout and ANSI strings must match the native Simple MAPI message
        /// record field for field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage {
            public int Reserved; public string Subject; public string NoteText; public string MessageType;
            public string DateReceived; public string ConversationID; public int Flags; public IntPtr Originator;
            public int RecipCount; public IntPtr Recips; public int FileCount; public IntPtr Files;
        }

        /// <summary>
        /// One recipient. Instances are copied back to back into unmanaged memory by Block, so the
        /// field order and sizes must stay as Simple MAPI defines them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc {
            public int Reserved; public int RecipClass; public string Name; public string Address; public int EIDSize; public IntPtr EntryID;
        }

        /// <summary>
        /// One attachment, laid out like Simple MAPI's file descriptor for the same contiguous
        /// array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc {
            public int Reserved; public int Flags; public int Position; public string PathName; public string FileName; public IntPtr FileType;
        }

        /// <summary>
        /// On success, the native call writes the new session handle into the ref argument.
        /// </summary>
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)] private static extern int MAPILogon(IntPtr uiParam, string profile, string password, int flags, int reserved, ref IntPtr session);
        [DllImport("MAPI32.DLL")] private static extern int MAPILogoff(IntPtr session, IntPtr uiParam, int flags, int reserved);
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)] private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// MapiLogonUI lets logon or send show the profile prompt. MapiDialog shows the compose
        /// dialog. MapiTo and MapiCc are the recipient classes.
        /// </summary>
        private const int MapiLogonUI = 0x1, MapiDialog = 0x8, MapiTo = 1, MapiCc = 2;
        private readonly List<MapiRecipDesc> _recips = new List<MapiRecipDesc>();
        private readonly List<string> _files = new List<string>();
        /// <summary>
        /// A zero session means not logged on. Logoff tests this, and the window handle is reused
        /// as the parent for logoff and send.
        /// </summary>
        private IntPtr _session = IntPtr.Zero, _window = IntPtr.Zero;

        public MapiErrorCode ErrorCode { get; private set; }

        /// <summary>True when Simple MAPI can be loaded on this machine.</summary>
        public static bool IsMapiAvailable(IntPtr windowHandle) {
            // Tests availability with a throwaway logon and logoff, so a missing library or a
            // refused logon both give false.
            var mapi = new Mapi();
            if (!mapi.Logon(windowHandle)) return false;
            mapi.Logoff();
            return true;
        }

        public bool Logon(IntPtr windowHandle) {
            _window = windowHandle;
            // Call turns a library that cannot be loaded into MAPI_E_FAILURE instead of an
            // exception.
            return Call(() => MAPILogon(windowHandle, null, null, MapiLogonUI, 0, ref _session));
        }

        public void Logoff() {
            if (_session == IntPtr.Zero) return;
            Call(() => MAPILogoff(_session, _window, 0, 0));
            // Clearing the handle makes a second Logoff do nothing.
            _session = IntPtr.Zero;
        }

        public void AddRecip(string name, string address, bool carbonCopy) {
            // An empty address leaves Address null and only the name is sent; otherwise the
            // address gets the "SMTP:" type prefix.
            _recips.Add(new MapiRecipDesc { RecipClass = carbonCopy ? MapiCc : MapiTo, Name = name, Address = string.IsNullOrEmpty(address) ? null : "SMTP:" + address });
        }

        public void Attach(string path) {
            _files.Add(path);
        }

        /// <summary>Sends the mail; not silent shows the mail dialog so the user can change or cancel it.</summary>
        public bool Send(string subject, string body, bool silent) {
            var blocks = new List<IntPtr>();
            try {
                var message = new MapiMessage { Subject = subject, NoteText = body };
                message.RecipCount = _recips.Count;
                // Recips points to the unmanaged array Block builds, or to zero when there are no
                // recipients.
                message.Recips = Block(_recips.ConvertAll(r => (object)r), typeof(MapiRecipDesc), blocks);
                message.FileCount = _files.Count;
                // A Position of -1 attaches the file without placing it at a point in the body
                // text.
                message.Files = Block(_files.ConvertAll(f => (object)new MapiFileDesc { Position = -1, PathName = f, FileName = Path.GetFileName(f) }), typeof(MapiFileDesc), blocks);
                // Silent mode sends with no flags. Otherwise the compose dialog and logon prompt
                // may appear, and the user may cancel.
                return Call(() => MAPISendMail(_session, _window, message, silent ? 0 : MapiDialog | MapiLogonUI, 0));
            } finally {
                // The unmanaged arrays are freed after the native call returns, even if it throws.
                blocks.ForEach(Marshal.FreeHGlobal);
            }
        }

        public string ErrorMessage(CultureInfo language) {
            // The resource key is built from the numeric code; for example, a code of 2 looks up
            // "Mapi_Error_2". An unknown key falls back to the generic message.
            return CommonStrings.ResourceManager.GetString("Mapi_Error_" + (int)ErrorCode, language) ?? CommonStrings.Mapi_ErrorMessage_Unknown(language);
        }

        private static IntPtr Block(List<object> items, Type type, List<IntPtr> blocks) {
            // An empty list allocates nothing and yields the null pointer.
            if (items.Count == 0) return IntPtr.Zero;
            int size = Marshal.SizeOf(type);
            // One contiguous block holds all items. For three recipients of size s, it is 3s bytes
            // with items at offsets 0, s and 2s.
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            blocks.Add(block);
            // The last argument is false because the fresh memory holds no old structure to
            // release first.
            for (int i = 0; i < items.Count; i++) Marshal.StructureToPtr(items[i], block + i * size, false);
            return block;
        }

        private bool Call(Func<int> call) {
            try {
                // The native return value is stored as the error code, so every call updates
                // ErrorCode.
                ErrorCode = (MapiErrorCode)call();
            } catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is BadImageFormatException) {
                // A missing, incomplete or wrong-bitness library counts as a general failure.
                ErrorCode = MapiErrorCode.MAPI_E_FAILURE;
            }
            // Only SUCCESS_SUCCESS counts as success; every other code gives false.
            return ErrorCode == MapiErrorCode.SUCCESS_SUCCESS;
        }
    }
}
