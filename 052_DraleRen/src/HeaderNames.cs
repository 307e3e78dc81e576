namespace DraleRen
{
    /// <summary>
    /// General HTTP header names.
    /// </summary>
    public static class HeaderNames
    {
        /// <summary>
        /// The logged in Solbenor user id.
        /// </summary>
        public const string UserId = "x-user-id";

        /// <summary>
        /// The user's Solbenor session Id.
        /// </summary>
        public const string SessionId = "x-session-id";

        /// <summary>
        /// Used to correlate logs for a single http web page request to server generated logs
        /// </summary>
        public const string PageCorrelationId = "x-route-id";

        /// <summary>
        /// The MelvaBex parent log item Id. Used to trace and preserve context when communicating between servers.
        /// </summary>
        public const string ParentId = "x-parent-id";
    }
}
