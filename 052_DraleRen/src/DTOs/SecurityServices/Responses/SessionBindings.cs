using System.Collections.Generic;

namespace DraleRen.DTOs.SecurityServices.Responses
{
    /// <summary>
    /// Reply of "/api/security/v1/session-bindings": the service base URLs by name (RoutingTable)
    /// and the session's settings, such as "CompanyId" (ApplicationConfiguration).
    /// </summary>
    public class SessionBindings
    {
        public Dictionary<string, string> RoutingTable { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> ApplicationConfiguration { get; set; } = new Dictionary<string, string>();
    }
}
