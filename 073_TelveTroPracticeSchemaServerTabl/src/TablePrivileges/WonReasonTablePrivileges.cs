namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    /// <summary>
    /// The class containing the privileges for WonReasonEntity.
    /// </summary>
    public class WonReasonTablePrivileges : BasicTablePrivilegesBase
    {
        /// <summary>
        /// Gets a static instance of WonReasonTablePrivileges.
        /// </summary>
        /// <value>A singleton instance.</value>
        public static WonReasonTablePrivileges Instance => instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="WonReasonTablePrivileges" /> class.
        /// </summary>
        public WonReasonTablePrivileges()
            : base(WonReasonEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Retention_WonReason, Privileges.CSP_Setup_Retention_WonReason, Privileges.CSP_Setup_Retention_WonReason)
        {
        }

        /// <summary>
        /// The single shared instance is built once on first use of the type. The first base
        /// argument is the general privilege; the other three are the won reason retention setup
        /// privilege.
        /// </summary>
        private static readonly WonReasonTablePrivileges instance = new WonReasonTablePrivileges();
    }
}
