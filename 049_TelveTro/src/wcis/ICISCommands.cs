using System.Runtime.InteropServices;

namespace wcis
{
    /// <summary>This interface is designed to be used by Practice to perform repair,
    /// delete, and encryption based commands that the data driver (server) delegates
    /// to the client to perform.
    ///
    /// Once instantiated and with a standard call to init, many commands available
    /// here do not rely directly on the Section or ICISClient objects.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("84C4284D-595F-11D4-9CD7-00C04F8B8EF1")]
    public interface ICISCommands
    {
        /// <summary>Causes the CCISCommands Object to be instantiated and hooked to the
        /// CISClient Object. This method needs to be called as part of initializing the
        /// DataShare library.
        /// </summary>
        [PreserveSig]
        [DispId(1)]
        sbyte init([MarshalAs(UnmanagedType.IDispatch)] object applicationInterface);

        /// <summary>Renames the client at the server to the new client ID passed. Practice
        /// must complete this operation by updating its own stored information as appropriate.
        /// </summary>
        [PreserveSig]
        [DispId(2)]
        void renameClient([MarshalAs(UnmanagedType.BStr)] string oldClientID, [MarshalAs(UnmanagedType.BStr)] string newClientID, System.DateTime clientFYE);

        /// <summary>
        /// Deletes the client identified by ID and fiscal year end at the server. Callers pass a
        /// fixed no-fiscal-year-end value when none applies.
        /// </summary>
        [PreserveSig]
        [DispId(4)]
        void deleteClient([MarshalAs(UnmanagedType.BStr)] string clientID, System.DateTime clientFYE);

        /// <summary>This explicityly pops the data driver's error utility dialog. Normally
        /// it is manipulated by the data driver itself. In boh instances they both must
        /// set the debug flag in the installation's users address book to display debug information.
        /// This flag is currently: "relayFromClient".
        /// </summary>
        [PreserveSig]
        [DispId(5)]
        void launchDebugDlg([MarshalAs(UnmanagedType.BStr)] string defaultClientID, System.DateTime defaultClientFYE);

        /// <summary>The "Help Repair Delete TIN" has Practice send a request for "HELP", but it
        /// send list of TINS that should be deleted without their knowledge. This allows
        /// the user to review a list of potentially incorrect TINS (HELP repair) that can
        /// be deleted. This method pops the UI for that.
        /// </summary>
        [PreserveSig]
        [DispId(6)]
        void helpRepairDeleteTINList();

        /// <summary>
        /// This is the method called to begin encryption during standard DataSharing update
        /// processes.
        /// </summary>
        /// <returns>Returns: -1, 1, or 0. CISCommands::eSuccess == -1</returns>
        [PreserveSig]
        [DispId(10)]
        sbyte encryptionBegin();

        /// <summary>
        /// This method is called with every TIN to allow the user to potentially delete a
        /// TIN list. The TIN (practice ID + client TIN will be encrypted.
        /// </summary>
        [PreserveSig]
        [DispId(11)]
        void encryptionConvertClient([MarshalAs(UnmanagedType.BStr)] string clientID, System.DateTime clientFYE);

        /// <summary>
        /// This method is called to end encryption during standard DataSharing updates. This
        /// allows the UI to encrypt the linked practice IDs that are affected.
        /// </summary>
        [PreserveSig]
        [DispId(12)]
        void encryptionEnd();
    }
}
