using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Owin.Infrastructure;
using DraleRen.Annotations;
// ReSharper disable ParameterTypeCanBeEnumerable.Local

using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DocumentsServices
{
    /// <summary>
    /// Contains methods to paginate browse and search for containers
    /// </summary>
    public abstract class Containers : MelvabexConsumer
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Containers"/>.
        /// </summary>
        /// <param name="other">The <see cref="MelvabexConsumer"/> to get information from.</param>
        protected Containers(MelvabexConsumer other) : base(other)
        {
        }

        /// <summary>
        /// Gets children within a container.
        /// </summary>
        /// <param name="containerType">The type of container to retrieve.</param>
        /// <param name="id">The id of the container to get children from.</param>
        /// <param name="fromPage">The page of items to start retrieving from.</param>
        /// <param name="pageSize">Number of items to include per page.</param>
        /// <param name="sortOrder">The property name to sort by</param>
        /// <param name="containersOnly">Only return containsr.</param>
        /// <param name="methodName">Callingmethod for exception reporting.</param>
        /// <returns>The requested page of containers.</returns>
        protected PaginatedResult<Item> GetChildrenImpl([NotNull] string containerType, string id, int fromPage, int pageSize,
            [CanBeNull] string sortOrder, bool containersOnly, string methodName)
        {
            // An empty container type would build a path with an empty segment, like
            // "/v1//{id}/children", so it is rejected before any request is made.
            if (string.IsNullOrEmpty(containerType))
            {
                throw new ArgumentException("Must be a valid container type", "containerType");
            }

            // Pages are 1-based here, so fromPage = 1 asks for the first page. Zero or a negative
            // value is rejected locally instead of being sent to the service.
            if (fromPage < 1)
            {
                throw new ArgumentOutOfRangeException("fromPage");
            }

            // A page size of zero or less can never return items, so it is rejected before the
            // call.
            if (pageSize < 1)
            {
                throw new ArgumentOutOfRangeException("pageSize");
            }

            // The route comes from the "DocumentServices" entry of RoutingTable. The id is placed
            // into the path as given and is not checked, so a null id yields
            // ".../{containerType}//children".
            var method = $"{RoutingTable["DocumentServices"]}/v1/{containerType}/{id}/children";
            // Values are formatted with the invariant culture so the query does not depend on the
            // thread's culture. bool.ToString gives "True" or "False", which is lowered to "true"
            // or "false".
            var parameters = new Dictionary<string, string>
            {
                {"from", fromPage.ToString(CultureInfo.InvariantCulture)},
                {"pageSize", pageSize.ToString(CultureInfo.InvariantCulture)},
                {"containersOnly", containersOnly.ToString(CultureInfo.InvariantCulture).ToLowerInvariant()}
            };
            // The sort key is left out when sortOrder is null or empty, so the service applies its
            // own default order rather than getting "sort=".
            if (!string.IsNullOrEmpty(sortOrder))
            {
                parameters.Add("sort", sortOrder);
            }

            // AddQueryString URL-encodes each key and value and appends them with '?' or '&' as
            // needed. A sort value containing ':' or ',' is therefore escaped.
            method = WebUtilities.AddQueryString(method, parameters);
            try
            {
                // The response is read as a JsonResponse envelope, and only its Data payload is
                // returned to the caller.
                return HttpClientWrapper.Get<JsonResponse<PaginatedResult<Item>>>(method, true).Data;
            }
            catch (Exception ex)
            {
                // Every failure, including transport and deserialization errors, is rethrown as
                // the library's web exception. It is tagged with methodName so the public caller
                // is named, not this helper.
                throw ExceptionUtilities.ToMelvaBexWebException(ex, methodName);
            }
        }
    }
}
