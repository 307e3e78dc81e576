/*
 * Manages folders through the "/v1/folders" routes of DocumentServices: fetch one, all, or the
 * tree; create, rename, delete, copy; list ancestors; and test names for existence. Request bodies
 * are built from request DTOs and serialized with Newtonsoft. Responses are unwrapped from the
 * JsonResponse envelope. Every HTTP call is wrapped in ToMelvaBexWebException tagged with the
 * method name. Child listing is delegated to the inherited GetChildrenImpl, with "folders" as the
 * route segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using DraleRen.Annotations;
using Responses = DraleRen.DTOs.DocumentsServices.Responses;
using Document = DraleRen.DTOs.DocumentsServices.Responses.Document;
using Folder = DraleRen.DTOs.DocumentsServices.Responses.Folder;

namespace DraleRen.DocumentsServices
{
    public class Folders : Containers
    {
        /// <summary>
        /// Passes the existing consumer to the Containers base, which also supplies
        /// GetChildrenImpl.
        /// </summary>
        public Folders(MelvabexConsumer other) : base(other) { }

        [NotNull]
        public DTOs.DocumentsServices.Responses.Folder GetFolder(string id)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + id;

            try
            {
                var response = HttpClientWrapper.Get<JsonResponse<Responses.Folder>>(uri, true);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetFolder");
            }
        }

        [NotNull]
        public IEnumerable<DTOs.DocumentsServices.Responses.Folder> GetFolders()
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders";
            try
            {
                var response = HttpClientWrapper.Get<JsonResponse<IEnumerable<Responses.Folder>>>(uri, true);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetFolders");
            }
        }

        [NotNull]
        public DTOs.DocumentsServices.Responses.Folder AddFolder(string containerType, string containerId, string name)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders";

            // The target container becomes the folder's parent, so containerType and containerId
            // map to ParentType and ParentId.
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(new DTOs.DocumentsServices.Requests.CreateFolderRequest
            {
                Name = name,
                ParentId = containerId,
                ParentType = containerType,

            });
            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<Responses.Folder>>(uri, body);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "AddFolder");
            }
        }

        /// <summary>
        /// The response body is discarded. Success is only the absence of an exception.
        /// </summary>
        public void UpdateFolder(string containerType, string containerId, string id, string name)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + id;
            // Id is sent both in the URI and in the body.
            var body = Newtonsoft.Json.JsonConvert.SerializeObject(new DTOs.DocumentsServices.Requests.UpdateFolderRequest
            {
                ContainerId = containerId,
                ContainerType = containerType,
                Name = name,
                Id = id
            });

            try
            {
                HttpClientWrapper.Put(uri, body);
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "UpdateFolder");
            }
        }
        public void DeleteFolder(string id)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + id;
            try
            {
                 HttpClientWrapper.Delete(uri);
            }
            catch (Exception ex)
            {

                throw ExceptionUtilities.ToMelvaBexWebException(ex, "DeleteFolder");
            }


        }

        [NotNull]
        public string CopyFolder(string destinationContainerType, string destinationContainerId, string id, string name = null)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + id + "/copy";

            // Name is set only when non-empty, mirroring CopyDocument. This copy route returns a
            // bare string in Data rather than a Folder.
            var body = new CopyRequest { DestinationContainerId = destinationContainerId, DestinationContainerType = destinationContainerType };
            if (!string.IsNullOrEmpty(name))
                body.Name = name;

            var serializedBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<string>>(uri, serializedBody);
                return response.Data;
            }

            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "CopyFolder");
            }
        }

        [NotNull]
        public Folder GetFolderAncestors(string id)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/" + id + "/ancestors";
            try
            {
                // Unlike Documents.GetAncestors, which hits the same route, this one expects the
                // JsonResponse envelope.
                var response = HttpClientWrapper.Get<JsonResponse<Responses.Folder>>(uri, true);
                return response.Data;
            }

            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetFolderAncestors");
            }

        }

        public bool GetAnyFolderExists(string containerType, string containerId, IEnumerable<string> names)
        {
            try
            {
                // Failures from FolderExists arrive already wrapped and are wrapped again under
                // this method's tag.
                var response = FolderExists(containerType, containerId, names);
                // Returns true only when every entry reports Exists. An empty reply gives true.
                return response.All(e => e.Exists);
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetAnyFolderExists");
            }
        }


        public IEnumerable<ExistsJson> FolderExists(string containerType, string containerId, IEnumerable<string> names)
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/exists";

            // The names are copied into a list before the try, so a null names argument throws
            // unwrapped. The container identifiers travel in the body, not the route.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(new DTOs.DocumentsServices.Requests.FolderExistsRequest
            {
                ContainerType = containerType,
                ContainerId = containerId,
                FolderNames = new List<string>(names)
            });

            try
            {
                var response = HttpClientWrapper.Post<JsonResponse<IEnumerable<ExistsJson>>>(uri, json);
                return response.Data;

            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "FolderExists");
            }

        }

        [NotNull]
        public IEnumerable<DTOs.DocumentsServices.Responses.Folder> GetTree()
        {
            var uri = RoutingTable["DocumentServices"] + "/v1/folders/tree";

            try
            {
                var response = HttpClientWrapper.Get<JsonResponse<IEnumerable<Responses.Folder>>>(uri, true);
                return response.Data;
            }
            catch (Exception ex)
            {
                throw ExceptionUtilities.ToMelvaBexWebException(ex, "GetTree");
            }
        }

        /// <summary>
        /// Forwards with a null alternateSort, which leaves the sort order to the shared
        /// implementation.
        /// </summary>
        public DTOs.DocumentsServices.Responses.PaginatedResult<Responses.Item> GetChildren(string id, int fromPage, int pageSize, bool containersOnly)
        {
            return GetChildren(id, fromPage, pageSize, containersOnly, null);
        }

        public DTOs.DocumentsServices.Responses.PaginatedResult<Responses.Item> GetChildren(string id, int fromPage, int pageSize, bool containersOnly, string alternateSort)
        {
            // Note the argument order: alternateSort comes before containersOnly in
            // GetChildrenImpl. "GetChildren" is the tag used for wrapped errors.
            return GetChildrenImpl("folders",id, fromPage, pageSize, alternateSort, containersOnly, "GetChildren");
        }
    }
}
