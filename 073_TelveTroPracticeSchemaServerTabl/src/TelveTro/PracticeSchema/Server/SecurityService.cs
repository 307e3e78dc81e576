using System.Data;

namespace TelveTro.PracticeSchema.Server
{
    public sealed partial class SecurityService
    {
        // The privilege string that the login procedure returns with the user's session; empty (no privileges) when it has none.
        private static string GetPrivilegeData(string catalogName, DataRow sessionRow)
        {
            return sessionRow.Table.Columns.Contains("privilege_data") ? sessionRow["privilege_data"] as string ?? string.Empty : string.Empty;
        }
    }
}
