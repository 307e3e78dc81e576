/*
 * Maps each root folder member to its pipe-delimited text for lookups through TextAttribute.
 */
using DraleRen.MelvabexCore;

namespace DraleRen.DTOs.DocumentsServices.Enumerations
{
#pragma warning disable 1591
    public enum RootFolderNames
    {
        [TextAttribute("|firmdocuments|")]

        FirmDocuments,

        [TextAttribute("|mydocuments|")]
        MyDocuments
    }
#pragma warning restore 1591
}
