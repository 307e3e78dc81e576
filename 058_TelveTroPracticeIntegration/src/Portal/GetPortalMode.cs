namespace TelveTro.Practice.Integration.Portal
{
    /// <summary>
    /// Which kind of portal user PortalUserPortalOperation is downloading.
    /// </summary>
    internal enum GetPortalMode
    {
        Staff,
        Client,
    }

    internal static class GetPortalModeExtensions
    {
        /// <summary>
        /// The word for the kind of user, put into the operation's status messages.
        /// </summary>
        public static string GetEnumDescription(this GetPortalMode mode) => mode == GetPortalMode.Staff ? "staff" : "client";
    }
}
