using DraleRen.DTOs.DocumentsServices.Enumerations;

namespace DraleRen.DTOs.DocumentsServices.Responses
{
    /// <summary>
    /// A folder container; RootType names the root library it sits under (see FolderRootTypes).
    /// </summary>
    public class Folder : Container
    {
        public Folder()
        {
            ContainerType = DataRoomContainerTypes.Folders;
        }

        public string RootType { get; set; }
    }
}
