namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    /// <summary>
    /// The class containing the privileges for TaxingAuthorityEntity.
    /// </summary>
    public class TaxingAuthorityTablePrivileges : BasicTablePrivilegesBase
    {
        /// <summary>
        /// Gets a static instance of TaxingAuthorityTablePrivileges.
        /// </summary>
        /// <value>A singleton instance.</value>
        public static TaxingAuthorityTablePrivileges Instance => instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxingAuthorityTablePrivileges" /> class.
        /// </summary>
        public TaxingAuthorityTablePrivileges()
            : base(TaxingAuthorityEntity.Instance, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes)
        {
        }

        /// <summary>
        /// The single shared instance is built once on first use of the type. All four privilege
        /// arguments are the tax setup privilege, so this table shares one right with the tax area
        /// to taxing authority table.
        /// </summary>
        private static readonly TaxingAuthorityTablePrivileges instance = new TaxingAuthorityTablePrivileges();
    }
}
