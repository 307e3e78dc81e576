/*
 * Applies an action to every item of a sequence, with up to ten calls in flight at once through
 * delegate BeginInvoke. Each completion callback starts the next item under one lock. Run spins
 * until no calls remain and then rethrows the first recorded failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace TelveTro.Practice.Presentation.Main.Import
{
   internal static class Parallel
   {
      public static void Run<T>(IEnumerable<T> dataRows, Action<T> action)
      {
         const int runSize = 10;

         using (var enumer = dataRows.GetEnumerator())
         {
            object locker = new object();
            var running = new List<IAsyncResult>(runSize);
            var errors = new List<Exception>();
            // Failures are collected instead of thrown, so the other items still run; errors[0] is
            // the first to fail in time, not in sequence order.
            Action<T> guarded = item =>
            {
               try
               {
                  action(item);
               }
               catch (Exception e)
               {
                  lock (errors)
                     errors.Add(e);
               }
            };
            for (var i = 0; i < runSize; i++)
               Callback(running, enumer, guarded, null, locker);
            // An empty sequence starts nothing, so the loop exits at once.
            while (running.Count > 0)
            {
               Thread.Sleep(0);
            }
            lock (errors)
            {
               // The first failure is rethrown as itself, as a plain loop would throw it, so a
               // cancel still reaches the caller as a cancel.
               if (errors.Count > 0)
                  ExceptionDispatchInfo.Capture(errors[0]).Throw();
            }
         }
      }

      private static void Callback<T>(ICollection<IAsyncResult> running, IEnumerator<T> enumer, Action<T> action, IAsyncResult x, object lockerX)
      {
         lock (lockerX)
         {
            if (enumer.MoveNext())
            {
               var val = enumer.Current;
               // The next call is added before the finished one is removed, inside the same lock,
               // so the running count never reaches zero while items remain.
               var result = action.BeginInvoke(val, res => Callback(running, enumer, action, res, lockerX), null);
               running.Add(result);
            }
            if (x != null)
               running.Remove(x);
         }
         if (x != null)
            action.EndInvoke(x);
      }
   }
}
