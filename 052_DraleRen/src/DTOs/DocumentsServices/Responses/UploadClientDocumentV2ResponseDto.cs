/*
 * Returns the ids of the client, project and folder used by an upload, along with the ids of the
 * stored documents.
 */
using System.Collections.Generic;

namespace DraleRen.DTOs.DocumentsServices.Responses
{
    public class UploadClientDocumentV2ResponseDto
    {
        public string ClientId { get; set; }
        
        public string ProjectId { get; set; }
        
        public string FolderId { get; set; }

        public List<string> DocumentsIds { get; set; }
    }
}
