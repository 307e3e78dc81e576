/*
 * Pairs an optional work action with a result function so the work can run apart from reading the
 * result. DoWorkAndGetResult runs the action and then evaluates the function, on every read.
 */
using System;

namespace TelveTro.Practice.Infolets
{
    public class Deferred <TResult>
    {
        public Deferred(Action doWorkMethod, Func<TResult> getResultMethod)
        {
            GetResultMethod = getResultMethod;
            // A null action becomes a no-op, so DoWork is always callable. The one-argument
            // constructor relies on this.
            DoWorkMethod = doWorkMethod ?? (() => { });
        }
        
        public Deferred(Func<TResult> getResultMethod) : this(null, getResultMethod)
        {
            GetResultMethod = getResultMethod;
        }


        private Action DoWorkMethod { get; set; }
        private Func<TResult> GetResultMethod { get; set; }

        public void DoWork()
        {
            DoWorkMethod.Invoke();
        }

        public TResult Result
        {
            // Nothing is cached: the function runs again on each read.
            get { return GetResultMethod.Invoke(); }
        }

        public TResult DoWorkAndGetResult
        {
            get
            {
                this.DoWork();
                return this.Result;
            }
        }
    }
}
