/*
 * Declares the dual COM interface through which COM callers, early- or late-bound, open the
 * service, import an XML file, list import methods, read results and close it.
 */
using System;
using System.Runtime.InteropServices;

namespace TelveTro.Practice.Com
{
    /// <summary>
    /// The fixed Guid is the interface identifier COM clients bind to.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("DF086532-8A0D-476b-A1F7-F93A416C4CE3")]
    [System.ComponentModel.Description("Supports integrating various data into Practice CS using XML files.")]
    public interface IIntegrationService
    {
        /// <summary>
        /// Fixed DispIds keep dispatch identifiers stable for late-bound callers; strings cross as
        /// BSTRs and the owner window as a raw handle.
        /// </summary>
        [DispId(1000)]
        [System.ComponentModel.Description("Imports the specified file, returning true if successful.")]
        bool ImportFromFile(
            [In, MarshalAs(UnmanagedType.BStr)] string importMethod,
            [In, MarshalAs(UnmanagedType.BStr)] string xmlFileName,
            [In] IntPtr ownerWindowHandle);

        [DispId(1001)]
        [System.ComponentModel.Description("Lists the import methods currently supported.")]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ListImportMethods();

        [DispId(1002)]
        [System.ComponentModel.Description("Opens services required by the import.")]
        bool Open();

        [DispId(1003)]
        [System.ComponentModel.Description("Close services required by the import.")]
        bool Close();

        [DispId(1004)]
        [System.ComponentModel.Description("Returns the results of last import.")]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResults();
    }
}
