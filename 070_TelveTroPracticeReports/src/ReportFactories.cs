/*
 * Keeps one process-wide collection of module report class factories, which callers add to, remove
 * from by name and read through Factories.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.Reports;

namespace TelveTro.Practice.Reports
{
    public static class ReportFactories
    {
        public static ModuleReportClassFactoryCollection Factories
        {
            get { return _moduleReportClassFactoryCollection; }
        }

        /// <summary>
        /// Throws ArgumentNullException on null before delegating, whereas
        /// RegisterModuleReportClassFactory adds without that check.
        /// </summary>
        public static void Register(IModuleReportClassFactory reportClassFactory)
        {
            if (reportClassFactory == null)
            {
                throw new ArgumentNullException("reportClassFactory");
            }
                
            RegisterModuleReportClassFactory(reportClassFactory);
        }
        public static void RegisterModuleReportClassFactory(IModuleReportClassFactory reportClassFactory)
        {
            _moduleReportClassFactoryCollection.Add(reportClassFactory);
        }

        /// <summary>
        /// Removal is keyed by a name string, not by the factory instance used when adding.
        /// </summary>
        public static void UnregisterModuleReportClassFactory(string name)
        {
            _moduleReportClassFactoryCollection.Remove(name);
        }

        /// <summary>
        /// One static readonly instance, so all callers share the collection that Factories
        /// returns.
        /// </summary>
        private static readonly ModuleReportClassFactoryCollection _moduleReportClassFactoryCollection = new ModuleReportClassFactoryCollection();
    }
}
