/*
 * Access rules for the Staff_Billing_Rate table, built on StaffSecurity, with the table privileges
 * fetched once per type. Viewing requires the staff rates view role and a data set whose
 * Staff_Rate_Table relation cascades deletes while constraints are enforced. Changing requires
 * only the edit role. Ownership is resolved through the staff key of the parent rate table row,
 * and the office check never flags a row.
 */
#region

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.TableModules;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules;

internal class StaffBillingRateSecurity : StaffSecurity
{
    private static readonly ITablePrivileges _tablePrivileges = TablePrivilegesFactory.Instance.ForTable("Staff_Billing_Rate");

    public StaffBillingRateSecurity(IDataService dataService) : base(dataService) { }

    protected override ITablePrivileges TablePrivileges => _tablePrivileges;

    public override bool HasViewTableAccess(DataTable dataTable)
    {
        if (dataTable.TableName.Equals("Staff_Billing_Rate", StringComparison.Ordinal))
        {
            if (DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Rates_View))
            {
                DataSet dataSet = dataTable.DataSet;
                DataRelation dataRelation = dataSet.FindDataRelation("Staff_Rate_Table", "Staff_Billing_Rate", StaffRateTableEntity.StaffRateTableKey, StaffBillingRateEntity.StaffRateTableKey);

                // All three conditions must hold. Any other table name, a missing role or
                // relation, or a non-cascading delete rule returns false.
                if (dataSet.EnforceConstraints && (dataRelation != null) && (dataRelation.ChildKeyConstraint.DeleteRule == Rule.Cascade))
                {
                    return true;
                }
            }
        }

        return false;
    }
    public override bool HasChangeTableAccess(DataTable dataTable) => DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Rates_Edit);
    public override bool IsOtherStaff(DataRow row, DataRowVersion version)
    {
        if (!row.Table.TableName.Equals("Staff_Billing_Rate", StringComparison.Ordinal))
        {
            return false;
        }

        DataTable staffRateTable = row.Table.DataSet.Tables["Staff_Rate_Table"];
        if (staffRateTable != null)
        {
            // The parent row is found by primary key, using the requested version of the child's
            // key. Rows.Find needs a primary key on Staff_Rate_Table.
            DataRow staffRateRow = staffRateTable.Rows.Find(row[StaffBillingRateEntity.StaffRateTableKey, version]);

            if (staffRateRow != null)
            {
                DataRowVersion staffKeyVersion;

                // A deleted parent row has no Current version, so its Original staff key is used
                // instead.
                if (staffRateRow.HasVersion(DataRowVersion.Current))
                {
                    staffKeyVersion = DataRowVersion.Current;
                }
                else
                {
                    staffKeyVersion = DataRowVersion.Original;
                }

                return (int)staffRateRow[StaffRateTableEntity.StaffKey, staffKeyVersion] != DataService.Authorization.StaffKey;
            }
        }

        // When the rate table or the parent row is absent, the row is treated as belonging to
        // another staff.
        return true;
    }
    public override bool IsOtherStaffOffice(DataRow row, DataRowVersion version) => false;
}
