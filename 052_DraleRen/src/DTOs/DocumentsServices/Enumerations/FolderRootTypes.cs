/*
 * Each enum member carries a TextAttribute holding its string form. TextAttribute.GetValueFromEnum
 * turns a member into that text, and GetEnumFromValue maps text back to a member, matching
 * case-insensitively.
 */
using DraleRen.MelvabexCore;

namespace DraleRen.DTOs.DocumentsServices.Enumerations
{
#pragma warning disable 1591
    /// <summary>
    /// These texts are the same strings as the ContainerType constants, so the enum and the
    /// constants name the same endpoint segments.
    /// </summary>
    public enum DataRoomContainerTypes
    {
        [TextAttribute("folders")]
        Folders,

        [TextAttribute("projects")]
        Projects
    }

    public enum DataRoomItemTypes
    {
        [TextAttribute("folder")]
        Folder,

        [TextAttribute("project")]
        Project
    }

    public enum FolderRootTypes
    {
        [TextAttribute("firmTaxAndAccountingLibrary")]
        FirmTaxAndAccountingLibrary,

        [TextAttribute("myTaxAndAccountingLibraries")]
        MyTaxAndAccountingLibraries,

        [TextAttribute("taxaccounting")]
        TaxAccounting
    }

    public enum ProjectProductTypes
    {
        [TextAttribute("Tax")]
        Tax,

        [TextAttribute("DMSClientFolder")]
        DMSClientFolder,

        [TextAttribute("Other")]
        Other,

        [TextAttribute("ClientContactFolder")]
        ClientContactFolder
    }
#pragma warning restore 1591
}
