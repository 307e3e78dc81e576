using CyvaVio.Authenticator.Desktop;

namespace CyvaVio.Authenticator.Desktop.Enums
{
    /// <summary>
    /// Flags enum: values must stay powers of two so they can be combined.
    /// </summary>
    [System.Flags]
    public enum AlternateAuthenticationFlags
    {
        None = 0,

        /// <summary>
        /// When set, the client does not timeout after a certain amount of time, or when
        /// the application loses focus. The client then has to be explicitly told when
        /// activity occurs, and when to log out.
        /// </summary>
        NoTimeoutBehavior = 1
    }
}
