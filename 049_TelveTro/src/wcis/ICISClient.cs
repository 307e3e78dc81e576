using System.Runtime.InteropServices;

namespace wcis
{
    /// <summary>This interface is designed to be implemented from the COM side (C++) so that
    /// C# clients (Practice) can call through to the COM-side methods and
    /// receive events from the server.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("84C4285A-595F-11D4-9CD7-00C04F8B8EF1")]
    public interface ICISClient
    {
        /// <summary>Called for a section whose data has changed during an update.
        /// </summary>
        [PreserveSig]
        [DispId(1)]
        void dataChanged([MarshalAs(UnmanagedType.IDispatch)] object section);

        /// <summary>A Section must first be initialized using the 'm_pSection->init' method.
        /// Pressing a specific data update button in practice will cause a data update
        /// request to be made to the COM-side library. A full data update request occurs
        /// when the Update button is pulled and causes the COM-side to update all available sections.
        /// </summary>
        [PreserveSig]
        [DispId(2)]
        sbyte init([MarshalAs(UnmanagedType.BStr)] string clientID, System.DateTime clientFYE, [MarshalAs(UnmanagedType.BStr)] string clientName);

        /// <summary>Removes all stored section information. This deallocates memory.
        /// </summary>
        [PreserveSig]
        [DispId(3)]
        void removeAll();

        /// <summary>
        /// Requesting a fulluUpdate causes the COM library to perform a DataShare poll to
        /// the server. The fullUpdate request will populate all available sections.
        /// </summary>
        [PreserveSig]
        [DispId(4)]
        void fullUpdateInit();

        /// <summary>
        /// All sections for the client will need to be added by the Section implementation.
        /// </summary>
        [PreserveSig]
        [DispId(5)]
        void fullUpdateAddSection([MarshalAs(UnmanagedType.IDispatch)] object section);

        /// <summary>
        /// Commiting the request actually causes an implementation of this interface to
        /// be called. The section objects will have their 'm_pIClient->dataChanged' method
        /// called.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        sbyte fullUpdateCommit(int bExplicitUpdate);

        /// <summary>
        /// Performs an explicit repair command to the server.
        /// </summary>
        [PreserveSig]
        [DispId(7)]
        void helpRepairInit();

        /// <summary>
        /// Adds a section to a repair request - only non-empty sections will be considered
        /// by the driver (server). If no section is invalid, the entire request will be
        /// invalid.
        /// </summary>
        [PreserveSig]
        [DispId(8)]
        void helpRepairAddSection([MarshalAs(UnmanagedType.IDispatch)] object section);
        /// <summary>
        /// Commiting the request causes the entire request to be sent to the server, and
        /// the data driver server will attempt to update the server from the request.
        /// Calling this sends or commits the repair request to the server.
        /// </summary>
        [PreserveSig]
        [DispId(9)]
        void helpRepairCommit();
    }
}
