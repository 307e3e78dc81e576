/*
 * Compiles the contact office restriction into SQL Server text for a user with no privileges and
 * office key 5, using a schema built from three catalog rows. The whole batch is compared as one
 * string.
 */
using System;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>The contact office restriction, compiled to the SQL Server text it would send.</summary>
    public class ContactOfficeRestrictionTests
    {
        [Fact]
        public void AUserLimitedToTheirOfficeSeesTheContactsLinkedToThatOffice()
        {
            Privileges.Initialize();
            var none = PrivilegesBase.CreateApplicationPrivileges(false).ToString();
            // No privileges are granted, so the office restriction applies; the last argument, 5,
            // is the office that shows up in the SQL.
            var token = new AuthorizationToken(Guid.Empty, 7, Guid.Empty, "JS", "host", none, "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false, 5);

            var restriction = Contact.OfficeSecurityRestriction(token, Privileges.CSP_Data_FileTrans_View_NetFirmCS_MOSO, Fields.ContactKey, null);

            var data = P074.CatalogResultSets.Build();
            var columns = data.Tables["columns"];
            // Only the columns the restriction and the projection use are listed: contact_KEY on
            // Contact, and contact_KEY and office_KEY on the association view.
            columns.Rows.Add("Contact", "BASE TABLE", "contact_KEY", true, "Disallowed", "int", 10, 0, null, false);
            columns.Rows.Add("Contact_Office_Association_View", "VIEW", "contact_KEY", false, "Optional", "int", 10, 0, null, false);
            columns.Rows.Add("Contact_Office_Association_View", "VIEW", "office_KEY", false, "Optional", "int", 10, 0, null, true);
            SchemaMetadata schema;
            using (var reader = data.CreateDataReader())
                schema = new SchemaMetadata(reader);
            // The query keeps only contact_KEY from Contact after the restriction, so the SELECT
            // has that single column. Line endings are normalised and trailing whitespace trimmed
            // before the comparison.
            string sql = new P042.OfflineSqlProvider(schema, "Practice18").ExpressionToQueryText(
                new TableReference("Contact").Restrict(restriction).DropAllBut(Fields.ContactKey));

            // Kept: a contact with an association row for office 5 (or for no office).
            Assert.Equal("-- Batch 1\nSET NOCOUNT ON;\nSELECT _T1.\"contact_KEY\"\nFROM dbo.\"Contact\" AS _T1\n" +
                "WHERE EXISTS (SELECT DISTINCT 1 AS _IDC_\n" +
                "              FROM dbo.\"Contact_Office_Association_View\" AS _T2\n" +
                "              WHERE ((_T2.\"office_KEY\" IS NULL) OR (_T2.\"office_KEY\" = 5)) AND (_T1.\"contact_KEY\" = _T2.\"contact_KEY\"));",
                sql.Replace("\r\n", "\n").TrimEnd());
        }
    }
}
