namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    /// <summary>
    /// The class containing the privileges for TrackingDescriptionEntity.
    /// </summary>
    public class TrackingDescriptionTablePrivileges : BasicTablePrivilegesBase
    {
        /// <summary>
        /// Gets a static instance of TrackingDescriptionTablePrivileges.
        /// </summary>
        /// <value>A singleton instance.</value>
        public static TrackingDescriptionTablePrivileges Instance => instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackingDescriptionTablePrivileges" /> class.
        /// </summary>
        public TrackingDescriptionTablePrivileges()
            : base(TrackingDescriptionEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Tracking, Privileges.CSP_Setup_Tracking, Privileges.CSP_Setup_Tracking)
        {
        }

        /// <summary>
        /// The single shared instance is built once on first use of the type. The first base
        /// argument is the general privilege while the other three are the tracking setup
        /// privilege, so the first right is looser than the rest.
        /// </summary>
        private static readonly TrackingDescriptionTablePrivileges instance = new TrackingDescriptionTablePrivileges();
    }
}
