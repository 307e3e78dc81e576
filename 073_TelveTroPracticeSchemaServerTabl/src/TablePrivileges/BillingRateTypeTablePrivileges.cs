/*
 * Sets table privileges for billing rate types through the basic base class: CSP comes first, and
 * CSP_Setup_BillRates fills the remaining three slots.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class BillingRateTypeTablePrivileges : BasicTablePrivilegesBase
    {
        public BillingRateTypeTablePrivileges()
            : base(BillingRateTypeEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_BillRates, Privileges.CSP_Setup_BillRates, Privileges.CSP_Setup_BillRates)
        { }

        public static BillingRateTypeTablePrivileges Instance => instance;
        private static readonly BillingRateTypeTablePrivileges instance = new BillingRateTypeTablePrivileges();
    }
}
