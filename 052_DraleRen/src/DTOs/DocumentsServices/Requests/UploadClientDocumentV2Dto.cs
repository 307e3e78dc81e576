/*
 * Carries an upload request for client documents and validates it: the client to find or create,
 * the project, the target folder and the documents to place.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.ModelBinding;
using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class UploadClientDocumentV2Dto
    {
        [Required]
        public ClientFindOrCreateV1Dto Client { get; set; }
        
        [Required]
        public Project Project { get; set; }

        public string FolderId { get; set; }

        public List<string> ParentFolderNames { get; set; }

        public string FolderName { get; set; }

        [Required]
        public List<DocumentLocator> DocumentLocatorList { get; set; }

        private bool _shareWithContact;
        
        public bool ShareWithContact { get { return _shareWithContact; } set { _shareWithContact = value; } }
        
        public bool TaxMattersContactRequired { get; set; }

        /// <summary>
        /// Runs the helper on this object, applies the cross-field project and folder rules, then
        /// runs the helper on the client and on the locator list; each problem goes into modelState
        /// under a dotted path.
        /// </summary>
        public bool IsValid(ModelStateDictionary modelState)
        {
            var result = ObjectValidationHelper.IsObjectValid(this, modelState);
            
            // A project without an id is one to create, so it needs a name and a primary
            // association type; a project with an id gets no further checks here.
            if (Project != null && string.IsNullOrEmpty(Project.Id))
            {
                if (string.IsNullOrEmpty(Project.Name))
                {
                    modelState.AddModelError($".project.name", "The project name field is required.");
                }
                
                if (string.IsNullOrEmpty(Project.PrimaryAssociationType))
                {
                    modelState.AddModelError($".project.primaryAssociationType", "The project primaryAssociationType field is required.");
                }
            }
            else if (Project == null)
            {
                modelState.AddModelError($".project.id", "The project id field is required when not creating a new project.");
            }

            // The single & evaluates both helper calls, so errors for the client and for the
            // documents are both recorded; the returned flag is the AND of all three helper
            // results.
            result &= ObjectValidationHelper.IsObjectValid(Client, modelState, ".client") & ObjectValidationHelper.IsObjectValid(DocumentLocatorList, modelState, ".documentLocatorList");

            // The folder can be given by id or by name: FolderId "f1" with no name passes, while
            // both empty adds an error.
            if (string.IsNullOrEmpty(FolderName) && string.IsNullOrEmpty(FolderId))
            {
                modelState.AddModelError(".folderName", "The folderName field is required when folderId is not provided.");
            }

            return result;
        }
    }
}
