/*
 * Gives the lost reason table CSP as its first privilege and CSP_Setup_Retention_LostReason for
 * the other three slots of the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class LostReasonTablePrivileges : BasicTablePrivilegesBase
    {
        public LostReasonTablePrivileges()
            : base(LostReasonEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Retention_LostReason, Privileges.CSP_Setup_Retention_LostReason, Privileges.CSP_Setup_Retention_LostReason)
        { }
        public static LostReasonTablePrivileges Instance => instance;
        private static readonly LostReasonTablePrivileges instance = new LostReasonTablePrivileges();
    }
}
