/*
 * Covers two pieces of TelveTro.Common: the background task queue's completion order when all
 * tasks are cancelled, and the independence of a copied pretty-print dispatch table. The queue
 * test captures posted callbacks in a recording synchronization context and runs them by hand on
 * the test thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.PrettyPrinting;
using Xunit;

namespace Program.Tests.P017
{
    public class QueueAndDispatchCopyTests
    {
        /// <summary>Records posted callbacks so the test runs them by hand, in order.</summary>
        private sealed class RecordingContext : SynchronizationContext
        {
            public readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> Posted =
                new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state) =>
                Posted.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        [Fact]
        public void CancellingAllKeepsTheRunningTasksCompletionBeforeTheQueuedOnes()
        {
            var context = new RecordingContext();
            var previous = SynchronizationContext.Current;
            // The queue is built while the recording context is current, which is how the test
            // receives its completion callbacks; the previous context is put back straight after.
            SynchronizationContext.SetSynchronizationContext(context);
            BackgroundTaskQueue queue;
            try { queue = new BackgroundTaskQueue(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }

            var completions = new List<string>();
            using (var gate = new ManualResetEvent(false))
            {
                // Task A blocks on the gate, so it is still running when everything is cancelled,
                // while B has not started yet.
                queue.EnqueueTask(cancelled => gate.WaitOne(), cancelled => completions.Add("A:" + cancelled));
                queue.EnqueueTask(cancelled => { }, cancelled => completions.Add("B:" + cancelled));
                queue.CancelAllTasksAsync();
                gate.Set();

                // A single post is expected within ten seconds. Running it delivers both
                // completions, A's before B's, each flagged as cancelled.
                Assert.True(context.Posted.TryTake(out var post, TimeSpan.FromSeconds(10)));
                post.Key(post.Value);
            }

            Assert.Equal(new[] { "A:True", "B:True" }, completions);
        }

        [Fact]
        public void AddingAPrettyWriterToACopyLeavesTheSourceTableUnchanged()
        {
            var source = new PrintDispatchTable();
            source.AddPrettyWriter<int>((value, writer) => writer.Write("source"));
            var copy = source.MakeCopy();
            // Priority 1 makes the copy's writer the one used for int in the copy, while the
            // source keeps only its own writer.
            copy.AddPrettyWriter<int>((value, writer) => writer.Write("copy"), priority: 1);

            Assert.Equal("source", Print(5, source));
            Assert.Equal("copy", Print(5, copy));

            // Prints a value through a logical block bound to the given dispatch table and returns
            // the text written.
            string Print(object value, PrintDispatchTable table)
            {
                var text = new StringWriter(CultureInfo.InvariantCulture);
                using (var block = text.LogicalBlock(dispatchTable: table))
                    block.WriteObject(value);
                return text.ToString();
            }
        }
    }
}
