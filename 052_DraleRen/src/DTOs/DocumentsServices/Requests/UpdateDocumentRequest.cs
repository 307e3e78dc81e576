using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    /// <summary>
    /// Data transport object for updating a document in Data Room
    /// </summary>
    public class UpdateDocumentRequest
    {
        /// <summary>
        /// Type for document container like 'Folder' or 'Project' references by ContainerId property.
        /// </summary>
        /// <seealso cref="DraleRen.DTOs.DocumentsServices.Enumerations.DataRoomContainerTypes"/>
        public string ContainerType { get; set; }

        /// <summary>
        /// Id of Folder or Project. Must match type specified in ContainerType.
        /// </summary>
        public string ContainerId { get; set; }

        /// <summary>
        /// Id of document to update
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Document name
        /// </summary>
        public string Name { get; set; }
    }
}
