/*
 * Carries the company, contact, client, project and folder details, plus a document id, for
 * uploading a client document; only the company id is marked required.
 */
using System.ComponentModel.DataAnnotations;
using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class UploadClientDocumentV1Dto
    {
        [Required]
        public string CompanyId { get; set; }

        public string ContactId { get; set; }
        public string ContactGivenName { get; set; }
        public string ContactFamilyName { get; set; }
        public string ClientId { get; set; }
        
        public string ClientCode { get; set; }

        public string ClientName { get; set; }

        /// <summary>
        /// Holds a whole Project object rather than just its id.
        /// </summary>
        public Project Project { get; set; }
        
        public string FolderId { get; set; }

        public string FolderName { get; set; }

        public string DocumentId { get; set; }
    }
}
