/*
 * Sets tax area table privileges with CSP_Setup_Taxes in all four slots of the basic base class,
 * exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class TaxAreaTablePrivileges : BasicTablePrivilegesBase
    {
        public TaxAreaTablePrivileges()
            : base(TaxAreaEntity.Instance, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes)
        { }
        public static TaxAreaTablePrivileges Instance => instance;
        private static readonly TaxAreaTablePrivileges instance = new TaxAreaTablePrivileges();
    }
}
