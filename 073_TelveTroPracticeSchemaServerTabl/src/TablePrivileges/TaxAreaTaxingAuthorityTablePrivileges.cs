namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    /// <summary>
    /// The class containing the privileges for TaxAreaTaxingAuthorityEntity.
    /// </summary>
    public class TaxAreaTaxingAuthorityTablePrivileges : BasicTablePrivilegesBase
    {
        /// <summary>
        /// Gets a static instance of TaxAreaTaxingAuthorityTablePrivileges.
        /// </summary>
        /// <value>A singleton instance.</value>
        public static TaxAreaTaxingAuthorityTablePrivileges Instance => instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxAreaTaxingAuthorityTablePrivileges" /> class.
        /// </summary>
        public TaxAreaTaxingAuthorityTablePrivileges()
            : base(TaxAreaTaxingAuthorityEntity.Instance, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes, Privileges.CSP_Setup_Taxes)
        {
        }

        /// <summary>
        /// The single shared instance is built once when the type is first used. All four privilege
        /// arguments passed to the base are the same tax setup privilege, so viewing and every kind
        /// of change to this table need the same right.
        /// </summary>
        private static readonly TaxAreaTaxingAuthorityTablePrivileges instance = new TaxAreaTaxingAuthorityTablePrivileges();
    }
}
