/*
 * Wraps the DocumentServices REST routes for documents held in a container, addressed as
 * "/v1/{containerType}/{containerId}/documents". It also covers folder-ancestor and project
 * lookups. Each method builds its URI by string concatenation from
 * RoutingTable["DocumentServices"], sends one request through HttpClientWrapper, and returns the
 * response's Data, or the bare DTO for the ancestor and project routes. The exceptions are
 * GetDocumentViaUri, which makes a second metadata request when it downloads, and the existence
 * checks, which reduce the returned list to a bool or an id. There is no shared mutable state
 * beyond what MelvabexConsumer supplies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using DraleRen.Annotations;
using DraleRen.DTOs.DocumentsServices.Responses;
using DraleRen.DTOs.DocumentsServices.Requests;
using Responses = DraleRen.DTOs.DocumentsServices.Responses;
using UpdateDocumentRequest = DraleRen.DTOs.DocumentsServices.Requests.UpdateDocumentRequest;

namespace DraleRen.DocumentsServices
{
    /// <summary>
    /// Thin client for the document routes of the "DocumentServices" entry in RoutingTable. Every
    /// call wraps any failure in ToMelvaBexWebException, tagged with the method name.
    /// </summary>
    public class Documents : MelvabexConsumer
    {
        /// <summary>
        /// Copies the routing table and HTTP wrapper setup from an existing consumer through the
        /// base constructor.
        /// </summary>
        public Documents(MelvabexConsumer other) : base(other) { }

        [NotNull]
        public IEnumerable<Responses.Document> GetDocuments(string containerType, string containerId)
        {
            // Segments are concatenated without escaping, so ids or types containing "/" or "?"
            // change the route.
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents";

            try
            {
                // The response is unwrapped from the JsonResponse envelope, so callers only see
                // the Data list.
                var response = HttpClientWrapper.Get<JsonResponse<IEnumerable<Responses.Document>>>(uri, true);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetDocuments");
            }
        }

        /// <summary>
        ///     If directoryPath is null or empty then the resultant file is not downloaded, just the metadata returned
        /// </summary>
        /// <param name="containerType"></param>
        /// <param name="containerId"></param>
        /// <param name="id"></param>
        /// <param name="directoryPath" cref="string">The directory where the file should be downloaded</param>
        /// <returns></returns>
        [NotNull]
        public Responses.Document GetDocument(string containerType, string containerId, string id, string directoryPath = null)
        {
            // Builds the single-document route and delegates, so the download-versus-metadata
            // logic lives only in GetDocumentViaUri.
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/" + id;
            return GetDocumentViaUri(uri, directoryPath);
        }

        [NotNull]
        public Responses.Document GetDocumentViaUri(string uri, string directoryPath = null)
        {
            try
            {
                // The flag passed is true only when no directory is given, so the metadata path
                // and the download path request the same URI differently.
                using (var response = HttpClientWrapper.Get(uri, string.IsNullOrEmpty(directoryPath)))
                {
                    //Request has the file as the response Content
                    if (!string.IsNullOrEmpty(directoryPath))
                    {
                        // A nested call with no directory takes the metadata branch below, so the
                        // recursion goes one level deep. It costs a second HTTP request, used to
                        // learn the stored file name.
                        var metadata = GetDocumentViaUri(uri); //and this is for the metadata of it
                        var fileName = metadata.Name;

                        // Both paths are made absolute so the prefix check compares normalized
                        // forms.
                        var baseDirectory = Path.GetFullPath(directoryPath);
                        var targetPath = Path.GetFullPath(Path.Combine(baseDirectory, fileName));
                        // The trailing separator stops a sibling such as "C:\outx" from matching
                        // base "C:\out". With directoryPath "C:\out" and Name "..\x.txt", the
                        // target resolves to "C:\x.txt", which lacks the prefix "C:\out\", so the
                        // method throws.
                        var basePrefix = baseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        // The comparison ignores case, so a target that differs from the base only
                        // in letter case still passes the check.
                        if (!targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
                            throw new InvalidOperationException("Document name resolves outside the target directory.");

                        // File.Create overwrites an existing file of the same name. Wait() blocks
                        // until the copy ends, and a copy failure surfaces through the catch
                        // below.
                        using (var fs = File.Create(targetPath))
                            response.Content.CopyToAsync(fs).Wait();

                        // The downloaded body is the file itself, so the metadata returned comes
                        // from the nested request.
                        return metadata;
                    }

                    //Request has the metadata in the content now
                    var document = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonResponse<Responses.Document>>(response.Content.ReadAsStringAsync().Result);
                    // In this branch the body holds the JSON envelope, read synchronously via
                    // Result.
                    return document.Data;
                }


            }
            catch (Exception ex)
            {
                // The catch also covers the InvalidOperationException thrown by the path check,
                // which is wrapped like any HTTP failure.
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetDocumentViaUri");
            }
        }

        [NotNull]
        public Responses.Document AddDocument(string containerType, string containerId, string name, string filePath)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents";

            // A GUID in the multipart boundary makes it unlikely to occur inside the file bytes.
            var content = new MultipartFormDataContent("---------" + Guid.NewGuid());
            // The file is read fully into memory before the try, so a missing or unreadable file
            // throws unwrapped.
            var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
            fileContent.Headers.Add("Content-Type", MimeMappingHelper.GetMimeMapping(filePath));

            // The part is named "file[]" and the caller's name is sent as its filename, regardless
            // of the local file name.
            content.Add(fileContent, "file[]", name);

            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<Responses.Document>>(uri, content);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "AddDocument");
            }
        }

        [NotNull]
        public Responses.Document UpdateDocument(string containerType, string containerId, string id, string name = null, string filePath = null)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/" + id;
            try {
                // A non-empty filePath selects a multipart PUT that replaces content. Otherwise a
                // JSON PUT carries only the metadata.
                if (!string.IsNullOrEmpty(filePath))
                {
                    var content = new MultipartFormDataContent("---------" + Guid.NewGuid().ToString());
                    var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
                    fileContent.Headers.Add("Content-Type", MimeMappingHelper.GetMimeMapping(filePath));

                    // Without a name, the local file name is used as the part's filename.
                    content.Add(fileContent, "file[]", string.IsNullOrWhiteSpace(name) ? Path.GetFileName(filePath) : name);

                    var response = HttpClientWrapper.Put<JsonResponse<Responses.Document>>(uri, content);
                    return response.Data;
                }

                // Name may be null here, and it is serialized as is.
                var body = Newtonsoft.Json.JsonConvert.SerializeObject(new UpdateDocumentRequest
                    {
                        ContainerType = containerType,
                        ContainerId = containerId,
                        Name = name,
                        Id = id
                    });

                return HttpClientWrapper.Put<JsonResponse<Responses.Document>>(uri, body).Data;
            }
             catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "UpdateDocument");
            }

        }

        public void DeleteDocument(string containerType, string containerId, string id)
        {
            // The route is the same one GetDocument and UpdateDocument use. Only the HTTP verb
            // differs.
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/" + id;
            try
            {
                HttpClientWrapper.Delete(uri);
            }
            catch (Exception ex)
            {

                throw ExceptionUtilities.ToMelvaBexWebException(ex, "DeleteDocument");
            }
        }

        [NotNull]
        public Responses.Folder GetAncestors(string containerId)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + containerId + "/ancestors";
            try
            {
                // Unlike most calls here, this route is deserialized straight into Folder without
                // the JsonResponse envelope.
                var response = HttpClientWrapper.Get<Responses.Folder>(uri, true);
                return response;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetAncestors");
            }
        }

        [NotNull]
        public Responses.Project GetProject(string containerId)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/projects/" + containerId;
            try
            {
                // This route is also read without the envelope, returning the Project DTO
                // directly.
                var response = HttpClientWrapper.Get<Responses.Project>(uri, true);
                return response;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetProject");
            }
        }



        [NotNull]
        public Responses.Document CopyDocument(string containerType, string containerId, string id, string destinationContainerType, string destinationContainerId, string name = null)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/" + id + "/copy";

            var body = new CopyRequest { DestinationContainerId = destinationContainerId, DestinationContainerType = destinationContainerType };
            // Name is set only when given, so an absent name leaves CopyRequest's default in the
            // body.
            if (!string.IsNullOrEmpty(name))
                body.Name = name;

            var serializedBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<Responses.Document>>(uri, serializedBody);
                return response.Data;
            }

            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "CopyDocument");
            }
        }

        /// <summary>
        /// Checks if docs exist for given container type and container id, with the associated names, all must exist to return true
        /// </summary>
        /// <param name="containerType"></param>
        /// <param name="containerId"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        public bool DocumentExists(string containerType, string containerId, IEnumerable<string> names)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/exists";

            // Names are sent as a bare JSON array in the POST body.
            var namesArray = Newtonsoft.Json.JsonConvert.SerializeObject(names);
            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<IEnumerable<ExistsJson>>>(uri, namesArray);
                // All returns true for an empty Data list, so an empty names input or empty reply
                // counts as "all exist".
                return response.Data.All(e => e.Exists);

            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "DocumentExists");
            }
        }
        /// <summary>
        /// Checks if a document exists for a given container type, container id, and name
        /// </summary>
        /// <param name="containerType"></param>
        /// <param name="containerId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool DocumentExists(string containerType, string containerId, string name)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/exists";

            // The single name is wrapped in a one-element list to reuse the same exists route as
            // the list overload.
            var listNames = new List<string> {name};
            var serializedName = Newtonsoft.Json.JsonConvert.SerializeObject(listNames);
            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<IEnumerable<ExistsJson>>>(uri, serializedName);
                // Only the first returned entry is consulted. An empty reply yields null, which
                // makes the result false.
                var result = response.Data.FirstOrDefault();

                return result != null && result.Exists;

            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "DocumentExists");
            }
        }

        /// <summary>
        /// Checks if a document exists for a given container type, container id, and name, will return the id if it exists
        /// </summary>
        /// <param name="containerType"></param>
        /// <param name="containerId"></param>
        /// <param name="name"></param>
        /// <returns>System.String, will be null if the document does not exist</returns>
        public string GetIdIfDocumentExists(string containerType, string containerId, string name)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/" + containerType + "/" + containerId + "/documents/exists";

            var listNames = new List<string> { name };
            var serializedName = Newtonsoft.Json.JsonConvert.SerializeObject(listNames);
            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<IEnumerable<ExistsJson>>>(uri, serializedName);
                // This repeats the single-name check but returns the entry's Id instead of the
                // flag. Failures are tagged "DocumentExists", the same tag the existence checks
                // use.
                var result = response.Data.FirstOrDefault();

                if (result != null && result.Exists)
                    return result.Id;

                return null;

            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "DocumentExists");
            }
        }
    }
}
