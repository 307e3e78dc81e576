/*
 * Provides test doubles for a data service and for the product brand. Brand.With registers a
 * resource manager that answers "Practice" for every string under brand id "CS", runs a factory,
 * and then restores the previous id, resource manager and languages. MemoryDataService is a
 * RealProxy over IDataService. Install creates one and sets its transparent proxy as
 * ServiceManager.CurrentDataService, so every later interface call lands in Invoke. Invoke tries
 * the Answers handlers first, then a fixed set of method names, then a default. Tests seed the
 * public Tables, Scalar and License fields before running code, and read Updates afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;

namespace Program.Tests.P059
{
    /// <summary>Runs <paramref name="create"/> (a form that reads the product name) under a brand, then restores the one before.</summary>
    internal static class Brand
    {
        /// <summary>
        /// Answers "Practice" for every resource name and culture, so any brand string resolves to
        /// that one word.
        /// </summary>
        private sealed class Named : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => "Practice";
        }

        public static T With<T>(Func<T> create)
        {
            // The brand is captured before Register replaces it; ToArray takes a snapshot, so the
            // restore passes the languages as they were before Register ran.
            string id = BrandManager.BrandId;
            var manager = BrandManager.ResourceManager;
            var languages = BrandManager.SupportedLanguages.ToArray();
            BrandManager.Register("CS", new Named());
            // The finally block restores the brand even when create throws, so a failing test does
            // not leave the test brand in place for later tests.
            try { return create(); }
            finally { BrandManager.Register(id, manager, languages); }
        }
    }

    /// <summary>
    /// A data service with no server: Get and QueryTable answer every row of the table of that name, QueryScalar
    /// answers Scalar, keys are allocated from 1000 up and Update keeps the DataSet it is given. A method named in
    /// Answers answers through its handler instead.
    /// </summary>
    internal sealed class MemoryDataService : RealProxy, ILanguageProvider
    {
        /// <summary>
        /// Get and QueryTable serve copies of the tables held here; the invariant locale keeps
        /// values culture-independent.
        /// </summary>
        public readonly DataSet Tables = new DataSet { Locale = CultureInfo.InvariantCulture };
        /// <summary>
        /// Holds each DataSet passed to Update, in call order, so tests read the latest with
        /// Last().
        /// </summary>
        public readonly List<DataSet> Updates = new List<DataSet>();
        /// <summary>
        /// Returned by every QueryScalar call, whatever its arguments.
        /// </summary>
        public object Scalar;
        /// <summary>
        /// Returned by get_License; it stays null until a test sets it.
        /// </summary>
        public PracticeLicenseData License;
        /// <summary>
        /// Keyed by method name only, so all overloads of a name share one handler, and a handler
        /// takes precedence over the built-in cases in Invoke.
        /// </summary>
        public readonly Dictionary<string, Func<IMethodCallMessage, object>> Answers = new Dictionary<string, Func<IMethodCallMessage, object>>();
        /// <summary>
        /// AllocateUniqueIdentifier hands out 1000, then 1001, and so on.
        /// </summary>
        private int _nextKey = 1000;
        private readonly ServiceLocator _services = new ServiceLocator();

        /// <summary>
        /// Passing typeof(IDataService) makes the transparent proxy implement that interface. The
        /// constructor then registers services and seeds a firm table with one row of four dates,
        /// an empty firm date table, and the active filter schema.
        /// </summary>
        private MemoryDataService() : base(typeof(IDataService))
        {
            _services.Register<ILanguageProvider>(_ => this);
            _services.Register<IFormatProvider>(_ => CultureInfo.InvariantCulture);
            _services.Register<GlossaryTerms>(_ => GlossaryTerms.Instance);
            var firm = Tables.Tables.Add(FirmEntity._TableName);
            foreach (var c in new[] { "period_end_date", "year_end_date", "benefit_year_begin_date", "benefit_year_end_date" })
                firm.Columns.Add(c, typeof(DateTime));
            // The values map by position onto the four columns added above, in the same order.
            firm.Rows.Add(new DateTime(2024, 3, 31), new DateTime(2024, 12, 31), new DateTime(2024, 1, 1), new DateTime(2024, 12, 31));
            Tables.Tables.Add(FirmDateEntity._TableName);
            ActiveFilterEntity.Instance.FillSchema(Tables, false);
        }

        public CultureInfo Language => CultureInfo.InvariantCulture;

        public IDataService Service => (IDataService)GetTransparentProxy();

        /// <summary>Makes a new one the program's current data service.</summary>
        public static MemoryDataService Install()
        {
            var memory = new MemoryDataService();
            // This replaces any earlier instance, so each Install starts with fresh tables,
            // updates and keys.
            ServiceManager.CurrentDataService = memory.Service;
            return memory;
        }

        public override IMessage Invoke(IMessage msg)
        {
            // Every call arrives as a method call message; the cast to MethodInfo is needed to
            // read ReturnType in the default case.
            var call = (IMethodCallMessage)msg;
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            object result = null;
            if (Answers.TryGetValue(method.Name, out var answer))
                return new ReturnMessage(answer(call), null, 0, call.LogicalCallContext, call);
            switch (method.Name)
            {
                case "get_Authorization":
                    // Privileges is initialized before the token is built and returned.
                    Privileges.Initialize();
                    result = new AuthorizationToken(Guid.Empty, 1, Guid.Empty, "ADMIN", "host", string.Empty, "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false);
                    break;
                case "get_LanguageProvider": result = this; break;
                case "get_Services": result = _services; break;
                case "get_License": result = License; break;
                // Clone returns the same proxy, so a clone shares Tables, Updates and the key
                // counter with the original.
                case "Clone": result = GetTransparentProxy(); break;
                case "QueryScalar": result = Scalar; break;
                // Post-increment: the first call returns 1000 and leaves 1001 for the next.
                case "AllocateUniqueIdentifier": result = _nextKey++; break;
                case "Update":
                    // The DataSet is stored as given, with no copy, and is also handed back as the
                    // result.
                    Updates.Add((DataSet)call.Args[0]);
                    result = call.Args[0];
                    break;
                // Get answers a new DataSet that holds a copy of the named table, or an empty
                // DataSet when no table has that name. The copy keeps caller edits out of Tables.
                case "Get":
                    result = new DataSet { Locale = CultureInfo.InvariantCulture };
                    if (Tables.Tables.Contains((string)call.Args[0]))
                        ((DataSet)result).Tables.Add(Tables.Tables[(string)call.Args[0]].Copy());
                    break;
                case "QueryTable":
                    // QueryTable takes its table name from the first string argument. It returns a
                    // copy of that table when it exists, and otherwise a new empty table of that
                    // name.
                    var name = call.Args.OfType<string>().FirstOrDefault();
                    result = name != null && Tables.Tables.Contains(name) ? Tables.Tables[name].Copy() : new DataTable(name);
                    break;
                default:
                    // Unhandled methods with a value-type return get its default (0, false, an
                    // empty struct), so a caller that unboxes a value never receives null;
                    // reference and void returns get null.
                    if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                        result = Activator.CreateInstance(method.ReturnType);
                    break;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
