
/*
 * Sets service charge table privileges with CSP_Setup_ServCharge in all four slots of the basic
 * base class, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ServiceChargeTablePrivileges : BasicTablePrivilegesBase
    {
        public ServiceChargeTablePrivileges()
            : base(ServiceChargeEntity.Instance, Privileges.CSP_Setup_ServCharge, Privileges.CSP_Setup_ServCharge, Privileges.CSP_Setup_ServCharge, Privileges.CSP_Setup_ServCharge)
        { }
        public static ServiceChargeTablePrivileges Instance => instance;
        private static readonly ServiceChargeTablePrivileges instance = new ServiceChargeTablePrivileges();
    }
}
