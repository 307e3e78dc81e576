/*
 * Client for the security service behind a long-token session. Creating it fetches session
 * bindings, whose routing table then supplies the security service address for token checks and
 * SSO requests. The routing table that callers see is a read-only wrapper over the dictionary this
 * class refills, so updates show through every consumer sharing it. A successful token check also
 * stores the returned user and session ids on the shared wrapper for later requests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using DraleRen.DTOs.SecurityServices.Requests;
using DraleRen.DTOs.SecurityServices.Responses;

namespace DraleRen.SecurityServices
{
    public class Security : MelvabexConsumer
    {
        private const string _vertical = "StaffApplication";
        private readonly IDictionary<string, string> _mutableRoutingTable;

        /// <summary>
        /// Shares the other consumer's wrapper and routing table but holds no refillable table of
        /// its own, so it depends on the other having loaded session bindings.
        /// </summary>
        public Security(MelvabexConsumer other) : base(other)
        {
        }

        private Security(HttpClientWrapper httpClientWrapper, IDictionary<string, string> routingTable)
            : base(httpClientWrapper, PrepareRoutingTableForSharing(routingTable))
        {
            _mutableRoutingTable = routingTable;
        }

        private static IReadOnlyDictionary<string, string> PrepareRoutingTableForSharing(IDictionary<string, string> routingTable)
        {
            // ReadOnlyDictionary wraps rather than copies, so later Clear and Add calls on the
            // source are visible through RoutingTable.
            return new ReadOnlyDictionary<string, string>(routingTable);
        }

        public static Security CreateSecurityService(Guid pageCorrelationId, Guid? parentId, string longToken)
        {
            var security = new Security(HttpClientWrapper.CreateCredentialedWrapperFromToken(longToken, pageCorrelationId, parentId),
                                        new Dictionary<string, string>());

            // Must run before any RoutingTable lookup, because the table starts empty and
            // 'SecurityServices' would otherwise throw KeyNotFoundException. The static Address
            // must also be set beforehand.
            security.GetSessionBindings();

            return security;
        }

        /// <summary>
        /// Checks whether or not the client is still authenticated
        /// by trying to get a valid SecurityResponse based on the
        /// current token
        /// </summary>
        public bool CurrentTokenIsValid()
        {
            try
            {
                var response = GetCurrentTokenValidity();
                // Any failure, including a network error or a missing route, counts as invalid
                // rather than propagating.
                return response != null && !string.IsNullOrEmpty(response.PrismGuid);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public SecurityResponse GetCurrentTokenValidity()
        {
            var uri = RoutingTable["SecurityServices"] + "/v1/sessions";

            try
            {
                var response = HttpClientWrapper.Get<SecurityResponse>(uri, true);
                // From here on, requests from every consumer sharing this wrapper carry x-user-id
                // and x-session-id.
                HttpClientWrapper.UpdateAdditionalHeaderIdsFromSessionPayload(response.PrismGuid, response.SessionId);
                return response;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException("GetCurrentTokenValidity");
            }
        }

        public SessionBindings GetSessionBindings()
        {
            try
            {
                var uri = Address + "/api/security/v1/session-bindings";
                var response = HttpClientWrapper.Get<SessionBindings>(uri, true);
                UpdateRoutingTable(response.RoutingTable);
                return response;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException("GetSessionBindings");
            }
        }

        private void UpdateRoutingTable(Dictionary<string, string> newRoutingTable)
        {
            // Clearing first drops routes missing from the new payload. If the payload has no
            // table, the loop throws after the clear, leaving the table empty.
            _mutableRoutingTable.Clear();
            foreach (var newRouteKvp in newRoutingTable)
            {
                _mutableRoutingTable.Add(newRouteKvp.Key, newRouteKvp.Value);
            }
        }

        public SsoResponse CreateUrlSessionToken(string path)
        {
            var url = RoutingTable["SecurityServices"] + "/v1/sso";

            var ssoRequest = new SSORequest()
            {
                Path = path,
                Vertical = _vertical
            };

            var requestContent = JsonConvert.SerializeObject(ssoRequest);

            try
            {
                var response = this.HttpClientWrapper.Post<SsoResponse>(url, requestContent);
                return response;
            }
            catch (Exception ex)
            {
                throw ex.ToMelvaBexWebException("CreateUrlSessionToken");
            }
        }
    }
}
