/*
 * Reads the static Columns property of the client and contact view-info classes by reflection and
 * checks each column's search and visibility settings. Columns are keyed by data column name, so a
 * duplicate name would make ToDictionary throw.
 */
using System;
using System.Linq;
using System.Reflection;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Presentation.ClientManagement;
using Xunit;

namespace Program.Tests.P046
{
    /// <summary>The client and contact tabs search the columns their view infos list (AdditionalSearchFields).</summary>
    public class ClientSearchColumnsTests
    {
        /// <summary>
        /// GetType with true throws if the class is missing from the screen's assembly; the
        /// property is found as public static and read with a null target.
        /// </summary>
        private static GridColumnDescriptor[] Columns(string infoClass) =>
            (GridColumnDescriptor[])typeof(ClientManagementScreen).Assembly
                .GetType("TelveTro.Practice.Presentation.ClientManagement." + infoClass, true)
                .GetProperty("Columns", BindingFlags.Static | BindingFlags.Public).GetValue(null);

        [Fact]
        public void EveryClientColumnIsSearchableAndAddressDetailStartsHidden()
        {
            var columns = Columns("ClientViewInfo").ToDictionary(c => c.DataColumnDescriptor.ColumnName);

            // Every column must support search, whether or not it starts hidden.
            Assert.All(columns.Values, c => Assert.True(c.SupportsSearch));
            Assert.Equal("Client ID", columns["client_id"].Label);
            Assert.False(columns["client_id"].HiddenByDefault);
            // These columns are listed but start hidden; the city column has a longer caption in
            // the column chooser.
            Assert.True(columns["office__description"].HiddenByDefault);
            Assert.True(columns["contact__primary__contact_address__city"].HiddenByDefault);
            Assert.Equal("City (Primary Address)", columns["contact__primary__contact_address__city"].ColumnChooserCaption);
        }

        [Fact]
        public void ContactSearchCoversNameAndPortalLoginButHidesThePortalColumns()
        {
            var columns = Columns("ContactViewInfo").ToDictionary(c => c.DataColumnDescriptor.ColumnName);

            Assert.All(columns.Values, c => Assert.True(c.SupportsSearch));
            Assert.False(columns["file_as"].HiddenByDefault);
            Assert.True(columns["portal_user__login"].HiddenByDefault);
            Assert.DoesNotContain("contact_KEY", columns.Keys);
        }
    }
}
