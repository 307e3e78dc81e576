using System.Collections.Generic;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// What the printing dialog chose: one entry per exported file list.
    /// </summary>
    public interface ISolbenorPrintingDialogModel
    {
        IEnumerable<ISolbenorFolderListModel> FolderList { get; }
    }
}
