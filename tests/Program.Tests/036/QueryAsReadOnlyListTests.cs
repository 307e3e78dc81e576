using System;
using TelveTro.Common.DataService;
using Xunit;

namespace Program.Tests.P036
{
    public class QueryAsReadOnlyListTests
    {
        [Fact]
        public void AQueryWithNoRowsIsAnEmptyList()
        {
            // Max over no rows is a database null, which the data service returns as DBNull.
            var memory = P059.MemoryDataService.Install();
            memory.Scalar = DBNull.Value;

            var list = new QueryAsReadOnlyList(memory.Service, new TableReference("Client"), new FieldReference("row_number"));

            Assert.Equal(0, list.Count);
        }
    }
}
