/*
 * Keys into RoutingTable, whose entry is the base URL that service request paths are built on.
 */
namespace DraleRen.MelvabexCore.Constants
{
    public class RoutingTableKeys
    {
        public const string CoreServices = "CoreServices";

        public const string DocumentServices = "DocumentServices";

        public const string SecurityServices = "SecurityServices";
    }
}
