/*
 * Governs who may change the rows that tie report definitions to security groups. The base
 * ValidateData calls SecurityValidation for every row; holders of the custom-format setup role may
 * add rows outright, and all other changes go through a BasicSecurity check that asks for the
 * security setup role in each of its four slots.
 */
using System.Data;
using TelveTro.PracticeSchema.Online;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using TableModules = TelveTro.PracticeSchema.TableModules;

	/// <summary>
	/// Provides access to the ReportDefinitionSecurityGroup table,
	/// allowing querying, inserting, and updating records.
	/// </summary>
	internal class ReportDefinitionSecurityGroupModule : ServerTableModuleBase
	{
        /// <summary>
        /// Created on first use by the Security property and then reused for this module's
        /// lifetime.
        /// </summary>
        private BasicSecurity _securityGroupSecurity;
        
        public ReportDefinitionSecurityGroupModule(DataSet data, ServerTableModuleContext context)
            : base(new TableModules.ReportDefinitionSecurityGroup(data, context.DataService), context)
        {
        }

        public BasicSecurity Security
        {
            get
            {
                if (_securityGroupSecurity == null)
                {
                    _securityGroupSecurity = new BasicSecurity(DataService,
                                                               Privileges.CSP_Setup_Security,
                                                               Privileges.CSP_Setup_Security,
                                                               Privileges.CSP_Setup_Security,
                                                               Privileges.CSP_Setup_Security);
                }

                return _securityGroupSecurity;
            }
        }

        public override bool SecurityValidation(DataRow row)
        {
			// This shortcut covers added rows only; modified and deleted rows always face the
			// BasicSecurity check.
			if (row.RowState == DataRowState.Added && DataService.Authorization.Privileges.HasRole(Privileges.CSP_Setup_CustFormat))
            {
                return true;
            }
            return Security.ValidateSecurity(row);
        }
	}
}
