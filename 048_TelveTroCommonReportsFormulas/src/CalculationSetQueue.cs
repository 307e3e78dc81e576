/*
 * A first-in, first-out queue of pending recalculations that skips any entry already present,
 * judged by CalculationInfo equality on key string and reason. Each queue takes a creation index
 * from a static counter shared by all instances, so the first queue built gets 0, the next 1, and
 * so on. Dequeue and Peek return only the container key, while enumeration yields the stored
 * CalculationInfo objects.
 */
using System;
using System.Collections;

namespace TelveTro.Common.Reports.Formulas
{
    public class CalculationSetQueue : IEnumerable
    {
        private readonly Queue queue;

        private static long creationIndexCounter;

        private readonly string _reason;

        private readonly long creationIndex;

        public int Count => queue.Count;

        public string Reason => _reason;

        public long CreationIndex => creationIndex;

        public CalculationSetQueue(string reason)
        {
            creationIndex = creationIndexCounter;
            // checked makes the counter throw OverflowException instead of wrapping to a negative
            // index.
            creationIndexCounter = checked(creationIndexCounter + 1);
            _reason = reason;
            queue = new Queue();
        }

        public void Enqueue(IFormulaContainerKey key, RecalculationReasonBase reason)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (reason == null)
            {
                throw new ArgumentNullException("reason");
            }
            CalculationInfo info = new CalculationInfo(key, reason);
            Enqueue(info);
        }

        public void Enqueue(CalculationInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Contains scans the whole queue, so enqueuing the same key with an equal reason twice
            // leaves one entry, while the same key with a different reason is kept.
            if (!Contains(info))
            {
                queue.Enqueue(info);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the queue is empty; Peek does the same.
        /// </summary>
        public IFormulaContainerKey Dequeue()
        {
            return ((CalculationInfo)queue.Dequeue()).Key;
        }

        public IFormulaContainerKey Peek()
        {
            return ((CalculationInfo)queue.Peek()).Key;
        }

        public void Clear()
        {
            queue.Clear();
        }

        public bool Contains(CalculationInfo info)
        {
            return queue.Contains(info);
        }

        public IEnumerator GetEnumerator()
        {
            return queue.GetEnumerator();
        }
    }
}
