/*
 * Shared delegates, enums and a native interop struct used across the library; none of them hold
 * logic.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace TelveTro.Common
{
    /// <summary>
    /// Copies row errors from the source DataRow onto the destination DataRow.
    /// </summary>
    public delegate void RowErrorCopier(DataRow source, DataRow destination);

    public enum NumberStyle
    {
        Number,
        Currency,
        Percent,
        PercentFormat,
        PerMille,
        PerMilleFormat
    }

    /// <summary>
    /// Some names share one value (USER_ABORT, LOGON and LOGIN, AMBIGUOUS and AMBIG), so turning a
    /// number back into a name can give either alias.
    /// </summary>
    public enum MapiErrorCode
    {
        SUCCESS_SUCCESS = 0x00000000,
        MAPI_USER_ABORT = 0x00000001,
        MAPI_E_USER_ABORT = 0x00000001,
        MAPI_E_FAILURE = 0x00000002,
        MAPI_E_LOGON_FAILURE = 0x00000003,
        MAPI_E_LOGIN_FAILURE = 0x00000003,
        MAPI_E_DISK_FULL = 0x00000004,
        MAPI_E_INSUFFICIENT_MEMORY = 0x00000005,
        MAPI_E_ACCESS_DENIED = 0x00000006,
        MAPI_E_TOO_MANY_SESSIONS = 0x00000008,
        MAPI_E_TOO_MANY_FILES = 0x00000009,
        MAPI_E_TOO_MANY_RECIPIENTS = 0x0000000A,
        MAPI_E_ATTACHMENT_NOT_FOUND = 0x0000000B,
        MAPI_E_ATTACHMENT_OPEN_FAILURE = 0x0000000C,
        MAPI_E_ATTACHMENT_WRITE_FAILURE = 0x0000000D,
        MAPI_E_UNKNOWN_RECIPIENT = 0x0000000E,
        MAPI_E_BAD_RECIPTYPE = 0x0000000F,
        MAPI_E_NO_MESSAGES = 0x00000010,
        MAPI_E_INVALID_MESSAGE = 0x00000011,
        MAPI_E_TEXT_TOO_LARGE = 0x00000012,
        MAPI_E_INVALID_SESSION = 0x00000013,
        MAPI_E_TYPE_NOT_SUPPORTED = 0x00000014,
        MAPI_E_AMBIGUOUS_RECIPIENT = 0x00000015,
        MAPI_E_AMBIG_RECIP = 0x00000015,
        MAPI_E_MESSAGE_IN_USE = 0x00000016,
        MAPI_E_NETWORK_FAILURE = 0x00000017,
        MAPI_E_INVALID_EDITFIELDS = 0x00000018,
        MAPI_E_INVALID_RECIPS = 0x00000019,
        MAPI_E_NOT_SUPPORTED = 0x0000001A,
    }

    public enum NameOrder
    {
        FirstInitialLast,
        LastFirstInitial
    }

    /// <summary>
    /// Sequential layout keeps the fields in the Win32 OSVERSIONINFOEX order; the caller sets
    /// dwOSVersionInfoSize to the marshaled size before the native call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct OSVersionInfoEx
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;

        /// <summary>
        /// Marshaled inline as a fixed 128-character buffer, wide or narrow per CharSet.Auto.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public Int16 wServicePackMajor;
        public Int16 wServicePackMinor;
        public Int16 wSuiteMask;
        public byte wProductType;
        public byte wReserved;
    }

    /// <summary>
    /// Progress callback taking a percentage and a status text.
    /// </summary>
    public delegate void ReportProgress(int percentComplete, string statusMessage);
}
