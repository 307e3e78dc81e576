/*
 * Publishes process-wide performance counters for object creation rates and SQL call timing under
 * the counter category "FileCabinet CS". Each public method except end_sql first runs init. On
 * first use, init creates the category if it is missing and then opens the five counters into
 * static fields that all callers share. begin_sql returns a start tick stamp that the caller hands
 * back to end_sql. When setup throws, the counters that were not opened stay null and updates to
 * them are skipped.
 */
using System;
using System.Diagnostics;
using System.Data.SqlClient;
using cabioifc;

namespace zenvovia
{
    class FileCabinet_Counters
    {
        /// <summary>
        /// Set before the setup attempt, so init runs its body at most once per process even when
        /// that attempt fails.
        /// </summary>
        static bool s_beenInit = false;
        static PerformanceCounter s_itemio = null;
        static PerformanceCounter s_clientio = null;
        /// <summary>
        /// Bumped by both inc_itemio and inc_clientio, so its rate is the sum of the two creation
        /// rates.
        /// </summary>
        static PerformanceCounter s_all_clientio_interface = null;
        
        static PerformanceCounter s_avg_sqlio = null;
        /// <summary>
        /// Denominator for s_avg_sqlio: each end_sql adds one, so the shown average is total
        /// elapsed ticks divided by completed calls.
        /// </summary>
        static PerformanceCounter s_avg_sqlio_base = null;
        
        public static void inc_itemio()
        {
            init();

            if (s_itemio != null)
                s_itemio.Increment();
            if (s_all_clientio_interface != null)
                s_all_clientio_interface.Increment();
        }
        public static void inc_clientio()
        {
            init();
            if (s_clientio != null)
                s_clientio.Increment();

            if (s_all_clientio_interface != null)
                s_all_clientio_interface.Increment();
        }

        public static Int64 begin_sql()
        {
            init();
            return DateTime.Now.Ticks;
        }
        public static void end_sql(Int64 start)
        {
            // Adds the elapsed DateTime ticks to the timer and one to its base. For example, calls
            // taking 3000 and 5000 ticks leave 8000 over 2, an average of 4000.
            if (s_avg_sqlio != null && s_avg_sqlio_base != null)
            {
                s_avg_sqlio.IncrementBy(DateTime.Now.Ticks - start);
                s_avg_sqlio_base.Increment();
            }
        }

        private static void init()
        {
            if (s_beenInit)
                return;
            s_beenInit = true;

            // Any exception, such as lacking rights to create the category, is swallowed, and
            // counters not yet opened stay null.
            try {
                if (!PerformanceCounterCategory.Exists("FileCabinet CS"))
                {
                    CounterCreationDataCollection ccdc = new CounterCreationDataCollection();

                    ccdc.Add(new CounterCreationData("zenvovia.itemio creations per second", "", PerformanceCounterType.RateOfCountsPerSecond32));
                    ccdc.Add(new CounterCreationData("zenvovia.clientio creations per second", "", PerformanceCounterType.RateOfCountsPerSecond32));
                    ccdc.Add(new CounterCreationData("client io interface object creations per second", "", PerformanceCounterType.RateOfCountsPerSecond32));

                    ccdc.Add(new CounterCreationData("average sql time", "", PerformanceCounterType.AverageTimer32));
                    ccdc.Add(new CounterCreationData("average sql time base", "", PerformanceCounterType.AverageBase));

                    PerformanceCounterCategory.Create("FileCabinet CS", "", PerformanceCounterCategoryType.SingleInstance, ccdc);
                }

                s_itemio = new PerformanceCounter("FileCabinet CS", "zenvovia.itemio creations per second", false);
                s_clientio = new PerformanceCounter("FileCabinet CS", "zenvovia.clientio creations per second", false);
                s_all_clientio_interface = new PerformanceCounter ("FileCabinet CS", "client io interface object creations per second", false);

                s_avg_sqlio = new PerformanceCounter("FileCabinet CS", "average sql time", false);
                s_avg_sqlio_base = new PerformanceCounter("FileCabinet CS", "average sql time base", false);
            }
            catch (Exception) { }
        }
    }
}
