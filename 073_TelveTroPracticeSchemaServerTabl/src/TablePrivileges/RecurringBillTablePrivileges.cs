/*
 * Sets recurring bill table privileges with CSP first and CSP_Setup_RecurBill in the remaining
 * three slots, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class RecurringBillTablePrivileges : BasicTablePrivilegesBase
    {
        public RecurringBillTablePrivileges()
            : base(RecurringBillEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_RecurBill, Privileges.CSP_Setup_RecurBill, Privileges.CSP_Setup_RecurBill)
        { }
        public static RecurringBillTablePrivileges Instance => instance;
        private static readonly RecurringBillTablePrivileges instance = new RecurringBillTablePrivileges();
    }
}
