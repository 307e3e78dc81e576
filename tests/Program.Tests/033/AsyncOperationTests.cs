/*
 * Tests an asynchronous operation base class by running a subclass whose work steps along on a
 * worker thread while the test thread stands in for a form's message loop. PumpedTarget queues
 * every marshalled call and runs it only when PumpUntil drains the queue, so calls and events
 * routed through the target land on the test thread. StepsOperation's public fields, set before
 * Start, choose the path its work takes: counting steps, throwing after them, or polling until
 * cancellation is requested. Each test starts the operation, pumps until its handlers record an
 * outcome, then checks that outcome.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using Xunit;
using AsyncOperation = TelveTro.Common.ProgressDialog.AsyncOperation;

namespace Program.Tests.P033
{
    /// <summary>A target whose calls run on the test thread when it pumps them, like a form's message loop.</summary>
    internal sealed class PumpedTarget : ISynchronizeInvoke
    {
        /// <summary>
        /// Captured when the target is constructed, so the thread that builds it counts as the
        /// owner; each test builds it on the same thread that later pumps.
        /// </summary>
        private readonly Thread _owner = Thread.CurrentThread;
        /// <summary>
        /// Marshalled calls wait here until PumpUntil takes them; the collection's own locking lets
        /// a worker add while the test thread takes.
        /// </summary>
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        public bool InvokeRequired => Thread.CurrentThread != _owner;

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // Queued without waiting, and null is returned in place of an IAsyncResult, so
            // EndInvoke has nothing to wait on and also returns null.
            _queue.Add(() => method.DynamicInvoke(args));
            return null;
        }

        public object Invoke(Delegate method, object[] args)
        {
            // A call made on the owning thread runs at once; queuing it would block forever, since
            // the only thread that drains the queue would be the one waiting.
            if (!InvokeRequired) return method.DynamicInvoke(args);
            object result = null;
            // The calling worker blocks until the pump has run the delegate and signalled, so the
            // value returned is the delegate's own result.
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() => { result = method.DynamicInvoke(args); done.Set(); });
                done.Wait();
            }
            return result;
        }

        public object EndInvoke(IAsyncResult result) => null;

        public void PumpUntil(Func<bool> finished)
        {
            // Twenty seconds bounds the wait, so a run that never finishes fails the test rather
            // than hanging it.
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!finished())
            {
                Assert.True(DateTime.UtcNow < deadline, "the operation did not finish");
                // TryTake waits at most 50 ms, so finished() is checked again at least that often
                // even when nothing is queued.
                if (_queue.TryTake(out var action, 50)) action();
            }
        }
    }

    /// <summary>
    /// Work shaped by its fields: with WaitForCancel it polls CancelRequested every 10 ms and
    /// acknowledges only if Acknowledge is set; otherwise it runs Steps steps, each marshalled to
    /// the target and reported as progress, then throws Throw if one was given.
    /// </summary>
    internal sealed class StepsOperation : AsyncOperation
    {
        /// <summary>
        /// Filled only by calls marshalled through Target.Invoke, so it records the steps that
        /// actually ran on the pumping thread.
        /// </summary>
        public readonly List<int> DoneOnTarget = new List<int>();
        public int Steps = 4;
        public Exception Throw;
        public bool WaitForCancel;
        public bool Acknowledge = true;

        public StepsOperation(ISynchronizeInvoke target) : base(target) { }

        protected override void DoWork()
        {
            if (WaitForCancel)
            {
                while (!CancelRequested) Thread.Sleep(10);
                if (Acknowledge) AcknowledgeCancel();
                return;
            }
            for (var i = 1; i <= Steps; i++)
            {
                // Invoke blocks this worker until the test thread pumps the call, so each step is
                // recorded before its progress is raised.
                Target.Invoke(new Action<int>(DoneOnTarget.Add), i);
                // Integer division: with 4 steps, step 1 gives 100 / 4 = 25 and step 3 gives 300 /
                // 4 = 75.
                OnProgressChanged(new ProgressIndicatorChangedEventArgs(i * 100 / Steps, "step " + i));
            }
            // Thrown only after every step has run and reported progress.
            if (Throw != null) throw Throw;
        }
    }

    public class AsyncOperationTests
    {
        [Fact]
        public void AnOperationRunsItsWorkReportsProgressAndCompletesOnTheTargetThread()
        {
            var target = new PumpedTarget();
            var op = new StepsOperation(target);
            var progress = new List<string>();
            int? completedOn = null;
            // The add is locked because the test does not fix which thread raises ProgressChanged.
            op.ProgressChanged += (s, e) => { lock (progress) progress.Add(e.PercentComplete + ":" + e.StatusMessage); };
            op.Completed += (s, e) => completedOn = Thread.CurrentThread.ManagedThreadId;
            op.Failed += (s, e) => Assert.Fail(e.Exception.ToString());

            Assert.False(op.IsDone);
            op.Start();
            // Pumping runs the queued step calls and the completion event on this thread.
            target.PumpUntil(() => completedOn != null);

            Assert.Equal(new[] { 1, 2, 3, 4 }, op.DoneOnTarget);
            Assert.Equal(new[] { "25:step 1", "50:step 2", "75:step 3", "100:step 4" }, progress);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, completedOn);
            Assert.True(op.IsDone);
        }

        [Fact]
        public void AnExceptionFromTheWorkIsReportedAsFailedWithThatException()
        {
            var target = new PumpedTarget();
            var boom = new InvalidOperationException("boom");
            var op = new StepsOperation(target) { Steps = 1, Throw = boom };
            Exception failed = null;
            var completed = false;
            op.Failed += (s, e) => failed = e.Exception;
            op.Completed += (s, e) => completed = true;

            op.Start();
            target.PumpUntil(() => failed != null);

            // The exception object itself reaches Failed, not a wrapper around it.
            Assert.Same(boom, failed);
            Assert.False(completed);
        }

        [Fact]
        public void CancelEndsAsCancelledOnlyWhenTheWorkAcknowledgesItAndARunCannotStartTwice()
        {
            var target = new PumpedTarget();
            var op = new StepsOperation(target) { WaitForCancel = true };
            var outcomes = new List<string>();
            op.Cancelled += (s, e) => outcomes.Add("cancelled");
            op.Completed += (s, e) => outcomes.Add("completed");

            op.Start();
            // While the first run still waits for cancellation, a second Start throws.
            Assert.Throws<AsyncOperation.AlreadyRunningException>(() => op.Start());
            // CancelAndWait returns once the work has stopped, so IsDone already holds; the
            // Cancelled event is still queued until the pump below runs it.
            op.CancelAndWait();
            Assert.True(op.IsDone);
            target.PumpUntil(() => outcomes.Count == 1);

            // The same instance starts again once done; work that returns without acknowledging
            // ends as Completed, not Cancelled.
            op.Acknowledge = false;
            op.Start();
            op.Cancel();
            target.PumpUntil(() => outcomes.Count == 2);

            Assert.Equal(new[] { "cancelled", "completed" }, outcomes);
        }

        private sealed class NamedBrand : ResourceManager
        {
            /// <summary>
            /// Answers every lookup with one fixed string, whatever the name or culture.
            /// </summary>
            public override string GetString(string name, CultureInfo culture) => "Product";
        }

        [Fact]
        public void StartDialogShowsProgressUntilTheWorkEndsAndReturnsItsOutcome()
        {
            // Registers only when no manager is registered yet, so one installed earlier in the
            // same process is kept.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", new NamedBrand());
            // With a null target StartDialog returns the outcome itself: OK for the normal run,
            // Abort for the throwing run below, whose Failed handler still receives the exception.
            var ok = new StepsOperation(null).StartDialog(null);
            var failing = new StepsOperation(null) { Steps = 1, Throw = new ApplicationException("no") };
            Exception failure = null;
            failing.Failed += (s, e) => failure = e.Exception;
            var abort = failing.StartDialog(null, false);

            Assert.Equal(DialogResult.OK, ok);
            Assert.Equal(DialogResult.Abort, abort);
            Assert.IsType<ApplicationException>(failure);
        }
    }
}
