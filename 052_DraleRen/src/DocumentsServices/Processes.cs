using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using DraleRen.Annotations;
using DraleRen.DTOs;
using DraleRen.DTOs.CoreServices.Responses;
using DraleRen.DTOs.DocumentsServices.Enumerations;
using DraleRen.DTOs.DocumentsServices.Requests;
using DraleRen.DTOs.DocumentsServices.Responses;
using Newtonsoft.Json;
using System;
using System.Text;
using Project = DraleRen.DTOs.DocumentsServices.Responses.Project;

namespace DraleRen.DocumentsServices
{
    /// <summary>
    /// Builds the v2 client upload process request: a multipart of JSON metadata plus an optional
    /// file.
    /// </summary>
    public class Processes : MelvabexConsumer
    {
        /// <summary>
        /// This media type is applied to the metadata part of the multipart body.
        /// </summary>
        private const string ContentType = @"application/json";

        public Processes(MelvabexConsumer other) : base(other) { }


        /// <summary>
        /// Uploads a document with the given metadata
        /// </summary>
        /// <param name="clientName"> The allowed maximum length of this parameter is any length.</param>
        /// <param name="clientCode">The allowed maximum length of this parameter is any length.</param>
        /// <param name="projectName">The allowed maximum length of this parameter is any length.</param>
        /// <param name="folderName">The allowed maximum length of this parameter is any length.</param>
        /// <param name="fileName">The allowed maximum length of this parameter is any length.</param>
        /// <param name="filePath">The allowed maximum length of this parameter is any length.</param>
        /// <param name="processingYear"></param>
        /// <param name="productType"></param>
        /// <param name="entityType"></param>
        /// <param name="nationalIdentityKind"></param>
        /// <param name="nationalIdentity"></param>
        /// <param name="emailAddress"></param>
        /// <returns>The client upload response</returns>
        [NotNull]
        public UploadClientDocumentV2ResponseDto ClientUpload(string clientName, string clientCode, string projectName, string folderName, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder, string entityType = "INDIVIDUAL", string nationalIdentityKind = "US-SSN", string nationalIdentity = null, string emailAddress = null)
        {

            //Make Client Request Dto
            var uploadClientDocument = new UploadClientDocumentV2Dto();


            //If we have a Client Search 
            if (!string.IsNullOrEmpty(clientCode))
            {
                // The Client is found or created by its code. The contact details are sent for the
                // create case.
                uploadClientDocument.Client = new ClientFindOrCreateV1Dto
                {
                    Code = clientCode,
                    EntityType = new NamedReferenceDto { Id = entityType },

                    ClientContact = new ClientFindOrCreateContactV1Dto
                    {
                        Name = new ContactNameV1Dto { FullName = clientName },
                        EmailAddress = emailAddress,
                        NationalIdentityKind = new NamedReferenceDto { Id = nationalIdentityKind },
                        NationalIdentity = nationalIdentity,
                    }
                };
            }
            return MakeFindClientRequest(uploadClientDocument, projectName, folderName, fileName, filePath, processingYear, productType);


        }

        [NotNull]
        public UploadClientDocumentV2ResponseDto ClientUpload(string clientName, string clientCode, string projectName, List<string> folderNames, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder, string entityType = "INDIVIDUAL", string nationalIdentityKind = "US-SSN", string nationalIdentity = null, string emailAddress = null)
        {

            //Make Client Request Dto
            var uploadClientDocument = new UploadClientDocumentV2Dto();


            //If we have a Client Search 
            if (!string.IsNullOrEmpty(clientCode))
            {
                uploadClientDocument.Client = new ClientFindOrCreateV1Dto
                {
                    Code = clientCode,
                    EntityType = new NamedReferenceDto { Id = entityType },
                    
                    ClientContact = new ClientFindOrCreateContactV1Dto
                    {
                        Name = new ContactNameV1Dto { FullName = clientName },
                        EmailAddress = emailAddress,
                        NationalIdentityKind = new NamedReferenceDto { Id = nationalIdentityKind },
                        NationalIdentity = nationalIdentity,
                    }
                };
            }

            return MakeFindClientRequest(uploadClientDocument, projectName, folderNames, fileName, filePath, processingYear, productType);

        }

        [NotNull]
        public UploadClientDocumentV2ResponseDto ClientUpload(string clientId, string projectName, string folderName, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder)
        {
            //Make Client Request Dto
            var uploadClientDocument = new UploadClientDocumentV2Dto();

            //Client Search via clientId


            if (!string.IsNullOrEmpty(clientId))
            {
                uploadClientDocument.Client = new ClientFindOrCreateV1Dto { ClientId = clientId };
            }
            else
            {
                throw new System.ArgumentException("Client id misuage");
            }

            return MakeFindClientRequest(uploadClientDocument, projectName, folderName, fileName, filePath, processingYear, productType);

        }

        /// <summary>
        ///     Makes the client upload request with the given client information, if project, folderName, and fileName are provided, and filePath as well, file is uploaded for storage as well, else only metadata is sent
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="projectName"></param>
        /// <param name="folderNames">One or more names of folders getting hierarchically created in DMS destination folder</param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="processingYear"></param>
        /// <param name="productType"></param>
        /// <returns></returns>
        [NotNull]
        public UploadClientDocumentV2ResponseDto ClientUpload(string clientId, string projectName, List<string> folderNames, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder)
        {
            //Make Client Request Dto
            var uploadClientDocument = new UploadClientDocumentV2Dto();

            //Client Search via clientId


            if (!string.IsNullOrEmpty(clientId))
            {
                uploadClientDocument.Client = new ClientFindOrCreateV1Dto { ClientId = clientId };
            }
            else
            {
                throw new System.ArgumentException("Client id misuage");
            }

            return MakeFindClientRequest(uploadClientDocument, projectName, folderNames, fileName, filePath, processingYear, productType);
        }

        /// <summary>
        /// Makes the Client Upload Request only with One folder
        /// </summary>
        /// <param name="uploadClientDocument"></param>
        /// <param name="projectName"></param>
        /// <param name="folderName"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="processingYear"></param>
        /// <param name="productType"></param>
        /// <returns></returns>
        private UploadClientDocumentV2ResponseDto MakeFindClientRequest(UploadClientDocumentV2Dto uploadClientDocument, string projectName, string folderName, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder)
        {
            // A null folderName still yields a one-element list, so FolderName is sent as null.
            var folderNames = new List<string> { folderName };
            return MakeFindClientRequest(uploadClientDocument, projectName, folderNames, fileName, filePath, processingYear, productType);
        }

        /// <summary>
        /// Makes the Client Upload 
        /// </summary>
        /// <param name="uploadClientDocument"></param>
        /// <param name="projectName"></param>
        /// <param name="folderNames"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="processingYear"></param>
        /// <param name="productType"></param>
        /// <returns></returns>
        private UploadClientDocumentV2ResponseDto MakeFindClientRequest(UploadClientDocumentV2Dto uploadClientDocument, string projectName, List<string> folderNames, string fileName, string filePath, int processingYear = 1900, ProjectProductTypes productType = ProjectProductTypes.DMSClientFolder)
        {
            //Make Request
            var uri = RoutingTable["DocumentServices"] + "/v2/processes/clientupload";


            // The Project is only set when a name is given, so processingYear and productType are
            // otherwise dropped.
            if (!string.IsNullOrEmpty(projectName))
            {
                uploadClientDocument.Project = new Project
                {
                    Name = projectName,
                    PrimaryAssociationType = "Client",
                    ProcessingYear = processingYear,
                    ProductType = productType
                };
            }

            // One name goes in FolderName. Any other count, including zero, goes in
            // ParentFolderNames as the folder chain. For example, ["2023","Tax"] nests Tax under
            // 2023. A null list throws here.
            if (folderNames.Count == 1)
            {
                uploadClientDocument.FolderName = folderNames[0];
            }
            else
            {
                uploadClientDocument.ParentFolderNames = folderNames;
            }

            // The locator names the document inside the metadata. An empty list means a
            // metadata-only request.
            if (!string.IsNullOrEmpty(fileName))
            {
                uploadClientDocument.DocumentLocatorList = new List<DocumentLocator>
                {
                    new DocumentLocator
                    {
                        Name = fileName
                    }
                };
            }
            else
            {
                uploadClientDocument.DocumentLocatorList = new List<DocumentLocator>();
            }

            var content = new MultipartFormDataContent("---------" + System.Guid.NewGuid());
            var jsonContent = new StringContent(JsonConvert.SerializeObject(uploadClientDocument), Encoding.UTF8, ContentType);
            // The metadata part must be named "metadata" and is added before the file part.
            content.Add(jsonContent, "metadata");

            // File bytes are attached only when both the name and the path are present. A name
            // alone sends a locator with no file.
            if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(filePath))
            {
                // The file is read fully into memory. A read failure occurs outside the try and is
                // not wrapped.
                var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
                fileContent.Headers.Add("Content-Type", MimeMappingHelper.GetMimeMapping(filePath));
                content.Add(fileContent, "file[]", fileName);
            }

            try
            {
                return HttpClientWrapper.Post<JsonResponse<UploadClientDocumentV2ResponseDto>>(uri, content).Data;
            }
            catch(Exception e)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(e, "ClientUpload");
            }
            
        }
    }
}
