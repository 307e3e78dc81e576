namespace DraleRen.DTOs.DocumentsServices.Requests
{
    /// <summary>
    /// Data transport object for renaming a folder in Data Room
    /// </summary>
    public class UpdateFolderRequest
    {
        /// <summary>
        /// Type of the container that holds the folder, like 'folders' or 'projects'.
        /// </summary>
        public string ContainerType { get; set; }

        /// <summary>
        /// Id of the Folder or Project that holds the folder.
        /// </summary>
        public string ContainerId { get; set; }

        /// <summary>
        /// Id of folder to update
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Folder name
        /// </summary>
        public string Name { get; set; }
    }
}
