using System;
using System.Collections.Generic;
using System.Text;
using DraleRen.Annotations;
using DraleRen.MelvabexCore.Constants;
using DraleRen.DocumentsServices.Constants;
using DraleRen.DTOs.DocumentsServices.Enumerations;
using DraleRen.DTOs.DocumentsServices.Responses;
using Newtonsoft.Json;
using PaginatedResult = DraleRen.DTOs.DocumentsServices.Responses.PaginatedResult<DraleRen.DTOs.DocumentsServices.Responses.Item>;

namespace DraleRen.DocumentsServices
{
    /// <summary>
    ///     Containers are virtual Clients in the system. They're data segregates, and will contain nested Folders and Files.
    ///     <para>
    ///         You currently can only have Containers under the root folders. and only two are provided for
    ///         you... this is by design.
    ///         <para>
    ///             You cannot add, delete, or modify containers at the root-level, they're locked.
    ///         </para>
    ///     </para>
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Containers will come with specified GA-products. You'll want to make sure that you verify the current user has
    ///         the correct
    ///         entitlements before using these services on the front-end, in addition to using a [AuthorizationRequired]
    ///         attribute.
    ///     </para>
    /// </remarks>
    public class Projects : Containers
    {
        /// <summary>
        /// Association type sent when a caller gives none; also the type GetProjects(string)
        /// filters on when given a client id.
        /// </summary>
        private const string _primaryAssociationType = "Client";

        public Projects(MelvabexConsumer other)
            : base(other)
        {
        }

        /// <summary>
        ///     Gets the specified container, and all its children, by it's Guid-Id.
        /// </summary>
        /// <param name="id">Guid to search on.</param>
        [NotNull]
        public Project GetProject(string id)
        {
            // The id is appended as is, without URL encoding, so it must already be a path-safe
            // value.
            string path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects/" + id;

            try
            {
                // Only the Data member of the response envelope is returned; any failure,
                // including a missing response, is rethrown below as a MelvaBexWebException.
                return HttpClientWrapper.Get<JsonResponse<Project>>(path).Data;
            }
            catch (Exception ex)
            {
                // Every failure is wrapped so callers catch one exception type; the label names
                // this operation in the log.
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "GetProject");
            }
        }

        /// <summary>
        ///     Gets the complete list of containers. 
        /// </summary>
        /// <param name="primaryAssociationId">(Optional) If null, returns all. If a valid Client-Id, just that Client's Containers.</param>
        [NotNull]
        public IEnumerable<Project> GetProjects(string primaryAssociationId = null)
        {

            // A null or empty id means no filter, so neither query parameter is sent and every
            // project is requested.
            if (!String.IsNullOrEmpty(primaryAssociationId))
                return GetProjects(primaryAssociationId, _primaryAssociationType);

            return this.GetProjects(null, null);
        }

        /// <summary>
        ///     Gets the complete list of containers. 
        /// </summary>
        /// <param name="primaryAssociationId">(Optional) If null, returns all. If a valid Client-Id, just that Client's Containers.</param>
        /// <param name="primaryAssociationType">(Optional) If null, returns all. If a valid Client-Id, just that Client's Containers.</param>
        [NotNull]
        public IEnumerable<Project> GetProjects([CanBeNull] string primaryAssociationId, [CanBeNull] string primaryAssociationType)
        {
            string path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects";

            var sb = new StringBuilder();

            // Each query value is URL encoded and only non-empty values are sent, so passing null
            // for both leaves the bare "/v1/projects" path.
            if (!String.IsNullOrEmpty(primaryAssociationId))
            {
                // The first parameter appended starts the query with "?", any later one is joined
                // with "&"; for example id "abc" and type "Client" give
                // "?primaryAssociationId=abc&primaryAssociationType=Client".
                sb.Append(sb.Length > 0 ? "&" : "?");
                sb.Append("primaryAssociationId=");
                sb.Append(System.Web.HttpUtility.UrlEncode(primaryAssociationId));
            }

            if (!String.IsNullOrEmpty(primaryAssociationType))
            {
                sb.Append(sb.Length > 0 ? "&" : "?");
                sb.Append("primaryAssociationType=");
                sb.Append(System.Web.HttpUtility.UrlEncode(primaryAssociationType));
            }

            if (sb.Length > 0)
                path += sb.ToString();

            try
            {
                return HttpClientWrapper.Get<JsonResponse<IEnumerable<Project>>>(path).Data;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "GetProjects");
            }
        }

        /// <summary>
        ///     Adds product Container to a specified parent.
        /// </summary>
        /// <param name="name">string of the display name. Do not include folder syntax</param>
        /// <param name="primaryAssociationId">clientId or userId</param>
        /// <param name="productType">Valid ProjectProductTypes Enumeration or "userId"</param>
        /// <param name="processingYear">(Optional) produceTypes year. Defaults to "1900" if not passed.</param>
        /// <param name="primaryAssocationType">(Optional) Constants.ContainerType</param>
        [NotNull]
        public string AddProject(string name, string primaryAssociationId, string productType, int processingYear = 1900, string primaryAssocationType = null)
        {
            // The string product type is converted before sending, so an unknown value fails here,
            // before any request is made.
            var project = new Project
            {
                Name = name,
                ProductType = productType.GetProjectProductType(),
                PrimaryAssociationId = primaryAssociationId,
                PrimaryAssociationType = primaryAssocationType ?? _primaryAssociationType,
                ProcessingYear = processingYear
            };

            // Processing year defaults to 1900 and association type to "Client" when the caller
            // leaves them out.
            return AddProject(project);
        }

        /// <summary>
        ///     Adds product Container to a specified parent.
        /// </summary>
        /// <param name="name">string of the display name. Do not include folder syntax</param>
        /// <param name="primaryAssociationId">clientId or userId</param>
        /// <param name="productType">Valid ProjectProductTypes Enumeration or "userId"</param>
        /// <param name="processingYear">(Optional) produceTypes year. Defaults to "1900" if not passed.</param>
        /// <param name="primaryAssocationType">(Optional) Constants.ContainerType</param>
        [NotNull]
        public string AddProject(string name, string primaryAssociationId, ProjectProductTypes productType, int processingYear = 1900, string primaryAssocationType = null)
        {
            var project = new Project
            {
                Name = name,
                ProductType = productType,
                PrimaryAssociationId = primaryAssociationId,
                PrimaryAssociationType = primaryAssocationType ?? _primaryAssociationType,
                ProcessingYear = processingYear
            };

            return AddProject(project);
        }

        /// <summary>
        ///     Adds product Container to a specified parent.
        /// </summary>
        /// <param name="project">Project object with the Name and PrimaryAssociation params filled.</param>
        [NotNull]
        public string AddProject(Project project)
        {
            var path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects";
            // The whole Project is serialized as the request body; the service's reply Data holds
            // the returned string.
            var jsonDTO = JsonConvert.SerializeObject(project);

            try
            {
                return HttpClientWrapper.Post<JsonResponse<string>>(path, jsonDTO).Data;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "AddProject");
            }
        }

        /// <summary>
        ///     Updates a project.
        /// </summary>
        /// <param name="id">Project Id to update.</param>
        /// <param name="name">New name of the project.</param>
        /// <param name="primaryAssociationId">The client's Guid where the parent folder resides.</param>
        /// <param name="productType">Valid ProjectProductTypes enumeration as a string. Throws exception if not valid.</param>
        /// <param name="processingYear">(Optional) updated processing year. Defaults to "1900" if not passed.</param>
        public void UpdateProject(string id, string name, string primaryAssociationId, string productType, int processingYear = 1900, string primaryAssocationType = null)
        {
            // Unlike the add overloads, Id is set here because the update path is built from
            // project.Id.
            var project = new Project
            {
                Name = name,
                Id = id,
                ProductType = productType.GetProjectProductType(),
                PrimaryAssociationId = primaryAssociationId,
                PrimaryAssociationType = primaryAssocationType ?? _primaryAssociationType,
                ProcessingYear = processingYear
            };
            UpdateProject(project);
        }

        /// <summary>
        ///     Updates a product Container.
        /// </summary>
        /// <param name="id">Folder Id to update.</param>
        /// <param name="name">New name of the product Container.</param>
        /// <param name="primaryAssociationId">The client's Guid where the parent product Container resides.</param>
        /// <param name="productType">Valid ProjectProductTypes enum.</param>
        /// <param name="processingYear">(Optional) updated processing year. Defaults to "1900" if not passed.</param>
        public void UpdateProject(string id, string name, string primaryAssociationId, ProjectProductTypes productType, int processingYear = 1900, string primaryAssocationType = null)
        {
            var project = new Project
            {
                Name = name,
                Id = id,
                ProductType = productType,
                PrimaryAssociationId = primaryAssociationId,
                PrimaryAssociationType = primaryAssocationType ?? _primaryAssociationType,
                ProcessingYear = processingYear
            };
            UpdateProject(project);
        }

        /// <summary>
        ///     Updates a product Container.
        /// </summary>
        /// <param name="project">Project object with Id, Name, PrimaryAssociationId, and ProductType filled.</param>
        public void UpdateProject(Project project)
        {
            // project.Id is appended without encoding; a null Id yields a request to the
            // collection path itself.
            var path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects/" + project.Id;
            var json = JsonConvert.SerializeObject(project);

            try
            {
                // The PUT returns nothing to the caller; only a thrown error signals failure.
                HttpClientWrapper.Put(path, json);
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "UpdateProject");
            }
        }

        /// <summary>
        ///     Deletes a specified project. Also deletes all children.
        /// </summary>
        /// <param name="id">ContainerId of the container to delete.</param>
        public void DeleteProject(string id)
        {
            var path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects/" + id;

            try
            {
                // The service removes the container together with all of its children.
                HttpClientWrapper.Delete(path);
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "DeleteProject");
            }
        }

        /// <summary>
        ///     Gets the complete list of Product Containers, for "templating" purposes. These do not get enumerated
        ///     in the basic "/v1/projects" GET.
        /// </summary>
        [NotNull]
        public IEnumerable<Project> GetTemplates()
        {
            // Templates come from their own endpoint and are not listed by GetProjects.
            var path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects/templates";

            try
            {
                return HttpClientWrapper.Get<JsonResponse<IEnumerable<Project>>>(path).Data;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "GetTemplates");
            }
        }

        /// <summary>
        ///     Adds Template container to the Firm server. TAS Users only.
        /// </summary>
        /// <param name="name">string of the display name. Do not include folder syntax</param>
        /// <param name="productType">Valid ProjectProductTypes Enumeration.</param>
        [NotNull]
        public string AddTemplate(string name, string productType)
        {
            // Templates carry only a name and product type; no association or processing year is
            // set.
            var template = new Project
            {
                Name = name,
                ProductType = productType.GetProjectProductType(),
            };

            return AddTemplate(template);
        }

        /// <summary>
        ///     Adds Template container to the Firm server. TAS Users only.
        /// </summary>
        /// <param name="name">string of the display name. Do not include folder syntax</param>
        /// <param name="productType">Valid ProjectProductTypes Enumeration.</param>
        [NotNull]
        public string AddTemplate(string name, ProjectProductTypes productType)
        {
            var template = new Project
            {
                Name = name,
                ProductType = productType
            };

            return AddTemplate(template);
        }

        /// <summary>
        ///     Adds Template container to the Firm server. TAS Users only.
        /// </summary>
        /// <param name="template">Project object with the Name and PrimaryAssociation params filled.</param>
        [NotNull]
        public string AddTemplate(Project template)
        {
            var path = RoutingTable[RoutingTableKeys.DocumentServices] + "/v1/projects/templates";
            var jsonDTO = JsonConvert.SerializeObject(template);

            try
            {
                return HttpClientWrapper.Post<JsonResponse<string>>(path, jsonDTO).Data;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: "AddTemplate");
            }
        }

        /// <summary>
        ///     Gets the child items of a specific folder.
        /// </summary>
        /// <param name="id">Folder identifier to find children for.</param>
        /// <param name="fromPage">First page of results.</param>
        /// <param name="pageSize">Controls the paging. Maximum of 100.</param>
        /// <param name="containersOnly">if true, will filter out files.</param>
        public PaginatedResult GetChildren(string id, int fromPage, int pageSize, bool containersOnly)
        {
            // Passing null for the sort keeps the service's default ordering.
            return GetChildren(id, fromPage, pageSize, containersOnly, null);
        }
        /// <summary>
        ///     Gets the child items of a specific folder.
        /// </summary>
        /// <param name="id">Folder identifier to find children for.</param>
        /// <param name="fromPage">First page of results.</param>
        /// <param name="pageSize">Controls the paging. Maximum of 100.</param>
        /// <param name="containersOnly">if true, will filter out files.</param>
        /// <param name="alternateSort">If not null, "{alternateSort},azContainerId,asc" will be appended to the query.</param>
        public PaginatedResult GetChildren(string id, int fromPage, int pageSize, bool containersOnly, string alternateSort)
        {
            // ContainerType.Projects selects the projects endpoint; the final argument is the
            // label used when logging errors.
            return GetChildrenImpl(ContainerType.Projects, id, fromPage, pageSize, alternateSort, containersOnly, "GetChildren");
        }
    }
}
