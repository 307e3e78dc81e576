/*
 * Runs 25 rows through the parallel import, with row 7 throwing. The caller must get that row's
 * own InvalidOperationException rather than a wrapper, and only after every other row has run.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Xunit;
using ImportParallel = TelveTro.Practice.Presentation.Main.Import.Parallel;

namespace Program.Tests.P025
{
    public class ImportTests
    {
        [Fact]
        public void ARowThatFailsInParallelReachesTheCallerAsItselfAfterTheOtherRows()
        {
            var imported = new ConcurrentBag<int>();

            var failure = Assert.Throws<InvalidOperationException>(() => ImportParallel.Run(Enumerable.Range(1, 25), row =>
            {
                if (row == 7)
                    throw new InvalidOperationException("row 7");
                imported.Add(row);
            }));

            Assert.Equal("row 7", failure.Message);
            // 25 rows less the failing row 7 leaves 24, so the failure stopped none of the others.
            Assert.Equal(24, imported.Count);
        }
    }
}
