/*
 * Base for scheduled tasks: each instance gets its own Guid, a settable Enable flag and a
 * NextFireTime that subclasses set through ComputeNextFireTime. Fire runs TaskAction only while
 * the task is enabled and not discharged, and it ignores a SecurityException that TaskAction
 * throws.
 */
using System;
using System.Security;

namespace TelveTro.Common
{
    public abstract class CronTask
    {
        private readonly Guid _id = Guid.NewGuid();
        private readonly bool _isOneShot;
        private bool _discharged;

        internal CronTask(bool isOneShot)
        {
            // MaxValue keeps the task from being due until ComputeNextFireTime sets a real time.
            NextFireTime = DateTime.MaxValue;
            _isOneShot = isOneShot;
        }

        public DateTime NextFireTime { get; protected set; }

        public Guid Id => _id;

        internal void Fire()
        {
            if (_discharged)
                return;

            try
            {
                if (Enable)
                    TaskAction();
                // This line is reached even when Enable is false, so a single Fire call uses up a
                // one-shot task whether or not its action ran.
                if (_isOneShot)
                    _discharged = true;
            }
            catch (SecurityException)
            {
            }
        }

        protected abstract void TaskAction();

        public virtual void CancelTask() { }


        public abstract void ComputeNextFireTime(DateTime baseTime);

        public void DisableTaskPermanently() { _discharged = true; }

        /// <summary>
        /// Used to enable or disable a task.  Disabled tasks will not execute their
        /// TaskAction() when they are scheduled for firing. 
        /// </summary>
        public bool Enable { get; set; }
    }
}
