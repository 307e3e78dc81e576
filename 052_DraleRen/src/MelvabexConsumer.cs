/*
 * Base for service clients, holding an HTTP wrapper and a read-only routing table from service
 * names to base addresses. The copy constructor passes both to a new consumer, so the two share
 * one wrapper and one table. Address is static and shared by every consumer in the process.
 */
using System.Collections.Generic;

namespace DraleRen
{
    public abstract class MelvabexConsumer
    {
        public static string Address { get; set; }
        public IReadOnlyDictionary<string, string> RoutingTable { get; }
        private readonly HttpClientWrapper _httpClientWrapper;
        protected HttpClientWrapper HttpClientWrapper => _httpClientWrapper;

        protected MelvabexConsumer(HttpClientWrapper httpClientWrapper, IReadOnlyDictionary<string, string> routingTable)
        {
            _httpClientWrapper = httpClientWrapper;
            RoutingTable = routingTable;
        }

        protected MelvabexConsumer(MelvabexConsumer other)
            : this(other.HttpClientWrapper, other.RoutingTable)
        {
        }
    }
}
