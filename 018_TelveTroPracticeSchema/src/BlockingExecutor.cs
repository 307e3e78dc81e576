/*
 * Holds a global delegate, possibly null, that runs a progress-reporting action with a
 * cancellation source and returns a bool.
 */
using System;
using System.Threading;
using JetBrains.Annotations;
using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
    public static class BlockingExecutor
    {
        [CanBeNull]
        public static Func<Action<ReportProgress>, CancellationTokenSource, bool> Current { get; set; }
    }
}
