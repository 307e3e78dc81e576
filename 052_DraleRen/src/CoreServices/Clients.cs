using System;
using System.Collections.Generic;
using DraleRen.MelvabexCore.Constants;
using DraleRen.DTOs.CoreServices.Requests;
using DraleRen.DTOs.CoreServices.Responses;
using Newtonsoft.Json;

namespace DraleRen.CoreServices
{
    public class Clients: MelvabexConsumer
    {
        public Clients(MelvabexConsumer other) : base(other) { }

        /// <summary>
        /// Get one page of the client list from MelvaBex for a given Filter Search Sort term.
        /// The search term will search on code and name and return any that contain the search term.
        /// </summary>
        /// <param name="companyId">The company id of the logged in user</param>
        /// <param name="searchTerm">The filter search sort term ot use to filter the company list</param>
        /// <returns>A list of clients or null</returns>
        public IList<ClientWithExpansionV3Dto> GetClients(string companyId, string searchTerm)
        {
            // Searches by company; companyId is placed in the path without encoding or validation.
            var path = $"{RoutingTable[RoutingTableKeys.CoreServices]}/v3/companies/{companyId}/clients/search";

            var dto = new PostClientWithExpansionRequestV3Dto
            {
                FilterSearchSort = new FilterSearchSort
                {
                    Search = searchTerm,
                    SearchBy = "code,name"
                }
            };

            // No paging data is sent with this search, so the service decides how many matches
            // come back.
            var jsonDTO = JsonConvert.SerializeObject(dto);
            try
            {
                var rsp = HttpClientWrapper.Post<PagedItemsDto<ClientWithExpansionV3Dto>>(path, jsonDTO);
                // An empty result is returned as null rather than an empty list, so callers must
                // check for null.
                return rsp != null && rsp.Items.Count > 0 ? rsp.Items : null;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: nameof(this.GetClients));
            }
        }

        /// <summary>
        /// Retrieves all Client data associated with a company Id, Client Number, and any other associated data.
        /// </summary>
        public PagedItemsDto<ClientWithExpansionV3Dto> GetPageOfUnfilteredClients(string companyId, int pageIndex, int itemsPerPage)
        {
            // Arguments are checked before any request; pageIndex is 1-based.
            if (string.IsNullOrEmpty(companyId))
                throw new ArgumentException("Must be a valid company Id", nameof(companyId));
            
            if (pageIndex < 1)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            if (itemsPerPage < 1)
                throw new ArgumentOutOfRangeException(nameof(itemsPerPage));

            var path = $"{RoutingTable[RoutingTableKeys.CoreServices]}/v3/companies/{companyId}/clients/search";

            // StartIndex is 0-based: page 3 with 20 items per page gives (3 - 1) * 20 = 40.
            var dto = new PostClientWithExpansionRequestV3Dto
            {
                PagingDataRequest = new PagingDataRequest
                {
                    ItemsPerPage = itemsPerPage,
                    StartIndex = (pageIndex - 1) * itemsPerPage
                }
            };

            var jsonDTO = JsonConvert.SerializeObject(dto);

            try
            {
                return HttpClientWrapper.Post<PagedItemsDto<ClientWithExpansionV3Dto>>(path, jsonDTO);
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: nameof(this.GetPageOfUnfilteredClients));
            }
        }

        /// <summary>
        /// Deletes the given Client from the Database
        /// </summary>
        public void DeleteClient(string companyId, string clientId)
        {
            // Both ids are put into the path without encoding.
            var path = $"{RoutingTable[RoutingTableKeys.CoreServices]}/v3/companies/{companyId}/clients/{clientId}";

            try
            {
                HttpClientWrapper.Delete(path);
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException(exceptionLogLabel: nameof(this.DeleteClient));
            }
        }
    }
}
