/*
 * Checks the SQL text that SqlCompiler produces for a substring form given a string and a start
 * position but no length.
 */
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using Xunit;

namespace Program.Tests.P074
{
    public class SqlCompilerTests
    {
        [Fact]
        public void ASubstringWithNoLengthRunsToTheEndOfTheString()
        {
            var form = SingleList.Make(Symbols.Substring, "Hello", 2);

            var text = SqlCompiler.CompileScalarForm(form, SqlCompiler.Instance).GetScalarText();

            // The start 2 becomes "(2) + 1", and the missing length becomes 2147483647
            // (int.MaxValue), so SUBSTRING reads to the end.
            Assert.Equal("SUBSTRING(N'Hello', (2) + 1, 2147483647)", text);
        }
    }
}
