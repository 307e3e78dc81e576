/*
 * Runs a DataServiceOperationBase subclass whose Operation counts its attempts and returns
 * whatever the given delegate decides. RunToEnd starts the operation and blocks until it raises
 * Completed or Failed, and the tests then check how many attempts were made.
 */
using System;
using System.Threading;
using TelveTro.PracticeSchema.Server;
using Xunit;

namespace Program.Tests.P027
{
    public class AsyncWrapperTests
    {
        private sealed class CountingOperation : DataServiceOperationBase
        {
            private readonly Func<int, bool> _attempt;
            public int Attempts;

            public CountingOperation(Func<int, bool> attempt) => _attempt = attempt;

            /// <summary>
            /// The pre-increment passes 1 on the first attempt and 2 on a second one.
            /// </summary>
            protected override bool Operation() => _attempt(++Attempts);
        }

        /// <summary>
        /// Returns false if neither event arrives within 20 seconds; failure holds the exception
        /// from Failed, or null after Completed.
        /// </summary>
        private static bool RunToEnd(CountingOperation operation, out Exception failure)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                // Both handlers are attached before Start, so an operation that ends at once still
                // sets the event.
                operation.Completed += (s, e) => done.Set();
                operation.Failed += (s, e) => { error = e.Exception; done.Set(); };
                operation.Start();
                var finished = done.Wait(TimeSpan.FromSeconds(20));
                failure = error;
                return finished;
            }
        }

        [Fact]
        public void RunsItsOperationOnce()
        {
            var operation = new CountingOperation(_ => true);
            Assert.True(RunToEnd(operation, out var failure));
            Assert.Null(failure);
            Assert.Equal(1, operation.Attempts);
            Assert.True(operation.IsDone);
        }

        [Fact]
        public void AnOrdinaryErrorIsNotRetried()
        {
            var operation = new CountingOperation(_ => throw new InvalidOperationException("broken"));
            Assert.True(RunToEnd(operation, out var failure));
            Assert.IsType<InvalidOperationException>(failure);
            Assert.Equal(1, operation.Attempts);
        }

        [Fact]
        public void NoSqlNumberIsNoFallThrough()
        {
            // With a null argument there is no SQL error number to look at, so the message does
            // not count as fall-through.
            Assert.False(DataServiceOperationBase.IsFallThroughMessage(null));
        }
    }
}
