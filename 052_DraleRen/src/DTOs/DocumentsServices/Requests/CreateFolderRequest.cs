namespace DraleRen.DTOs.DocumentsServices.Requests
{
    /// <summary>
    /// ParentId and ParentType are not checked against each other here.
    /// </summary>
    public class CreateFolderRequest
    {
        /// <summary>
        /// User defined name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id of parent Folder or Project. MUST match field Type.
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// Type of parent. MUST match field ID. Values "Folder" or "Project"
        /// </summary>
        public string ParentType { get; set; }
    }
}
