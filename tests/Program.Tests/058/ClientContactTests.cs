/*
 * Binds a client contact to one contact row and checks that its Name reads the row's current
 * file_as value, both after an edit and after the edit is rejected.
 */
using System.Data;
using TelveTro.Practice.Integration.Digita;
using Xunit;

namespace Program.Tests.P058
{
    public class ClientContactTests
    {
        [Fact]
        public void RejectedEditOfTheBoundRowRestoresTheName()
        {
            var table = new DataTable("Contact");
            table.Columns.Add("contact_KEY", typeof(int));
            table.Columns.Add("file_as", typeof(string));
            var row = table.Rows.Add(7, "Smith, Ann");
            // Accepting makes the first name the original value that RejectChanges goes back to.
            table.AcceptChanges();
            var contact = new ClientContact { DataSource = row };

            row["file_as"] = "Jones, Ann";
            Assert.Equal("Jones, Ann", contact.Name);

            row.RejectChanges();
            Assert.Equal("Smith, Ann", contact.Name);
        }
    }
}
