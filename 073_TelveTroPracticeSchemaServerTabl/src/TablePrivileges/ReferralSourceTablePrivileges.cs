/*
 * Gives the referral source table CSP as its first privilege and CSP_Setup_Retention_Referral for
 * the other three slots, through the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ReferralSourceTablePrivileges : BasicTablePrivilegesBase
    {
        public ReferralSourceTablePrivileges()
            : base(ReferralSourceEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Retention_Referral, Privileges.CSP_Setup_Retention_Referral, Privileges.CSP_Setup_Retention_Referral)
        { }
        public static ReferralSourceTablePrivileges Instance => instance;
        private static readonly ReferralSourceTablePrivileges instance = new ReferralSourceTablePrivileges();
    }
}
