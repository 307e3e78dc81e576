/*
 * Answers the program's IDataService calls from in-memory tables: a RealProxy whose transparent
 * proxy is the service that Service and Open hand out. Invoke dispatches on the method name. Reads
 * come from Tables through Select, the Adapter proxy or the query cases. Update records a copy of
 * the changed set. Any call not handled returns null, or the default of its value return type. The
 * constructor builds the authorization token from the denied roles and seeds the firm row and two
 * period dates; tests then add rows with Add and Preferences, and call Open before any code that
 * uses the current data service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace Program.Tests.P037
{
    /// <summary>
    /// A firm with no server: the data service answers reads from the tables held here (Get by its key
    /// values, with its related tables; a data adapter's Fill and QueryTable with every row of the
    /// tables asked for), hands out keys from 1000 on, and keeps each DataSet passed to Update.
    /// </summary>
    internal sealed class Firm : RealProxy, TelveTro.Common.ILanguageProvider
    {
        /// <summary>
        /// Every table the service can read. Each read hands out copies, so an edit made here shows
        /// in the next read but not in sets already returned.
        /// </summary>
        public readonly DataSet Tables = new DataSet { Locale = CultureInfo.InvariantCulture };
        /// <summary>
        /// One entry per Update call, copied before AcceptChanges so that each keeps its rows'
        /// added, modified and deleted states for the test to inspect.
        /// </summary>
        public readonly List<DataSet> Updates = new List<DataSet>();
        /// <summary>What QueryRow answers for the query it is given; with none set it answers no row.</summary>
        public Func<Expression, DataRow> QueryRow;
        /// <summary>
        /// Built once by the constructor and returned for every Authorization read.
        /// </summary>
        private readonly AuthorizationToken _token;
        /// <summary>
        /// AllocateUniqueIdentifier returns this value and then adds one, so the second key handed
        /// out is 1001.
        /// </summary>
        private int _nextKey = 1000;
        /// <summary>
        /// Returned for the Services property; the constructor registers the glossary terms in it.
        /// </summary>
        private readonly ServiceLocator _services = new ServiceLocator();
        /// <summary>
        /// Returned for the License property: one product, under the practice product code.
        /// </summary>
        private readonly TelveTro.PracticeSchema.License.PracticeLicenseData _license = new TelveTro.PracticeSchema.License.PracticeLicenseData(new[] {
            new TelveTro.Common.License.ProductInformation(TelveTro.PracticeSchema.License.PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3, 4, 5, 6, 7 }, true, null) });

        /// <summary>
        /// Resource manager whose GetString returns the requested name itself, so every branded
        /// text lookup yields its own key.
        /// </summary>
        private sealed class NamedBrand : System.Resources.ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => name;
        }

        /// <summary>Puts a brand in place for forms, which take their title from it, until disposed; then the brand before is back.</summary>
        public static IDisposable Brand()
        {
            // The current brand's id, resources and languages are captured before the replacement,
            // so Restore can register exactly these back.
            string id = TelveTro.Common.BrandManager.BrandId;
            var manager = TelveTro.Common.BrandManager.ResourceManager;
            var languages = TelveTro.Common.BrandManager.SupportedLanguages.ToArray();
            TelveTro.Common.BrandManager.Register("CS", new NamedBrand());
            return new Restore(() => TelveTro.Common.BrandManager.Register(id, manager, languages));
        }

        /// <summary>
        /// Runs the given action on each Dispose; Brand uses it to put the earlier brand back.
        /// </summary>
        private sealed class Restore : IDisposable
        {
            private readonly Action _undo;
            public Restore(Action undo) { _undo = undo; }
            public void Dispose() => _undo();
        }

        /// <summary>
        /// Data adapter handed out by CreateDataAdapter for the table named in that call. It
        /// answers Fill and FillFromQuery; every other call gets 0 back.
        /// </summary>
        private sealed class Adapter : RealProxy
        {
            private readonly Firm _firm;
            private readonly string _table;
            public Adapter(Firm firm, string table) : base(typeof(ICommonDataAdapter)) { _firm = firm; _table = table; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = 0;
                if (call.MethodName == "Fill" || call.MethodName == "FillFromQuery")
                {
                    var target = (DataSet)call.Args[0];
                    // One merge for all the tables, so that the target's relations are checked once parents and children are both in.
                    var set = new DataSet { Locale = CultureInfo.InvariantCulture };
                    // Only target tables that the firm holds are copied; a target table with no
                    // counterpart is left as it is.
                    foreach (DataTable table in target.Tables)
                        if (_firm.Tables.Tables[table.TableName] != null)
                            set.Tables.Add(_firm.Tables.Tables[table.TableName].Copy());
                    // Marks the copied rows unchanged, so they merge in as rows read from a server
                    // rather than as additions.
                    set.AcceptChanges();
                    // MissingSchemaAction.Ignore drops the columns and tables the target does not
                    // define, so the target's schema decides what gets loaded.
                    target.Merge(set, false, MissingSchemaAction.Ignore);
                    // Fill returns the row count of the adapter's own table after the merge, or 0
                    // when the target has no table by that name.
                    result = target.Tables[_table]?.Rows.Count ?? 0;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <param name="deniedRoles">Roles the signed-in staff member (key 7) lacks; every other role is granted.</param>
        public Firm(string catalogName, params Privilege[] deniedRoles) : base(typeof(IDataService))
        {
            Privileges.Initialize();
            _services.Register<TelveTro.Common.Glossary.GlossaryTerms>(_ => TelveTro.Common.Glossary.GlossaryTerms.Instance);
            // One '1' for each role position, 4096 in all. Each denied role's enum value indexes
            // the character that becomes '0', so role values must be below 4096.
            var roles = Enumerable.Repeat('1', 4096).ToArray();
            foreach (var role in deniedRoles)
                roles[(int)role] = '0';
            // Staff key 7 is also the staff member that Preferences writes for. The catalog name
            // given to the constructor goes into the token.
            _token = new AuthorizationToken(Guid.Empty, 7, Guid.Empty, "JS", "host", new string(roles), "test", "test", DateTime.Now, "1", 1, catalogName, "0", "0", false, false);

            // The single firm row, holding its current period's begin and end. Add fills its other
            // non-null columns with type defaults.
            Add(FirmEntity.Instance.FillSchema(Tables, false), ("period_begin_date", new DateTime(2024, 3, 1)), ("period_end_date", new DateTime(2024, 3, 31)));
            // Schema only; the rows come next.
            FirmDateEntity.Instance.FillSchema(Tables, false);
            // Two period-type date rows: the end of the period before, and one equal to the firm
            // row's period_end_date.
            foreach (var periodEnd in new[] { new DateTime(2024, 2, 29), new DateTime(2024, 3, 31) })
                Add(Tables.Tables[FirmDateEntity._TableName], ("firm_date_type_KEY", (int)FirmDateType.Period), ("ending_date", periodEnd));
        }

        /// <summary>Adds a row to the table, with the values given and the column defaults of its type for every other column that takes no null.</summary>
        public static DataRow Add(DataTable table, params (string Column, object Value)[] values)
        {
            var row = table.NewRow();
            // A filler goes only into columns that take no null, are still empty after NewRow (no
            // column default) and are not auto-numbered. The filler is an empty string, the same
            // fixed date the constructor gives period_begin_date, an empty byte array, an empty
            // Guid, or the type's default such as 0 or false.
            foreach (DataColumn c in table.Columns)
                if (!c.AllowDBNull && row.IsNull(c) && !c.AutoIncrement)
                    row[c] = c.DataType == typeof(string) ? (object)string.Empty
                        : c.DataType == typeof(DateTime) ? (object)new DateTime(2024, 3, 1)
                        : c.DataType == typeof(byte[]) ? new byte[0]
                        : c.DataType == typeof(Guid) ? (object)Guid.Empty
                        : Activator.CreateInstance(c.DataType);
            // The given values then overwrite the fillers; a null is stored as DBNull.
            foreach (var (column, value) in values)
                row[column] = value ?? DBNull.Value;
            // The row stays in the Added state here. Every read path copies it and calls
            // AcceptChanges, so readers see it as unchanged.
            table.Rows.Add(row);
            return row;
        }

        /// <summary>The signed-in staff member's time entry preferences.</summary>
        public void Preferences(params (string Column, object Value)[] values)
        {
            // Creates the preference table on first use; later calls reuse it.
            var table = Tables.Tables[UserPreferenceEntity._TableName] ?? UserPreferenceEntity.Instance.FillSchema(Tables, false);
            // Cleared first so that only one preference row exists, for staff key 7. The given
            // values come after the key, so they can override any column of it.
            table.Clear();
            Add(table, new[] { ("staff_KEY", (object)7) }.Concat(values).ToArray());
        }

        public CultureInfo Language => CultureInfo.InvariantCulture;

        /// <summary>
        /// Each access yields the transparent proxy, whose calls all land in Invoke.
        /// </summary>
        public IDataService Service => (IDataService)GetTransparentProxy();

        /// <summary>Makes this firm the program's current one and loads its settings and the user's preferences.</summary>
        public IDataService Open()
        {
            // The refresh follows the switch to this firm, so preferences must be set with
            // Preferences before Open is called.
            ServiceManager.CurrentDataService = Service;
            TelveTro.PracticeSchema.Settings.UserPreferences.Instance.Refresh();
            return Service;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The reflected method supplies the name to dispatch on and, in the default case, the
            // return type.
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            object result = null;
            switch (method.Name)
            {
                case "get_Authorization": result = _token; break;
                case "get_LanguageProvider": result = this; break;
                case "get_License": result = _license; break;
                case "get_Services": result = _services; break;
                // Clone returns the same proxy, so a clone shares these tables, keys and recorded
                // updates.
                case "Clone": result = Service; break;
                case "Get":
                // Both names go to Select, which tells them apart by MethodName.
                case "GetByKey": result = Select(call); break;
                // The second argument names the adapter's table, which is used for Fill's row
                // count.
                case "CreateDataAdapter": result = new Adapter(this, (string)call.Args[1]).GetTransparentProxy(); break;
                case "AllocateUniqueIdentifier": result = _nextKey++; break;
                // With no QueryRow set, the null-conditional call leaves result null.
                case "QueryRow": result = QueryRow?.Invoke((Expression)call.Args[0]); break;
                case "TryGetEntity":   // the table's entity, as SQL Server's data service names it (a facade adds its relations)
                    // The answer is whether an entity came back, not the factory's own return
                    // value.
                    EntityFactory.Instance.TryCreateBusinessEntity((string)call.Args[0], out var entity);
                    // Returns here because the out argument has to travel back in the out-argument
                    // array: table name first, two arguments in all.
                    return new ReturnMessage(entity != null, new object[] { call.Args[0], entity }, 2, call.LogicalCallContext, call);
                case "Update":
                    var data = (DataSet)call.Args[0];
                    // The copy is taken before AcceptChanges so the record keeps the pending
                    // changes. The caller's set is then marked saved and returned as the server's
                    // answer.
                    Updates.Add(data.Copy());
                    data.AcceptChanges();
                    result = data;
                    break;
                case "QueryTables":
                    var tables = new DataSet { Locale = CultureInfo.InvariantCulture };
                    // Each requested table comes back as a copy, or as an empty table of that name
                    // when the firm has none. A repeated name adds a second table with that name,
                    // which DataSet rejects with an exception.
                    foreach (var query in (IEnumerable<TableQuery>)call.Args[0])
                        tables.Tables.Add(Tables.Tables[query.TableName]?.Copy() ?? new DataTable(query.TableName));
                    tables.AcceptChanges();
                    result = tables;
                    break;
                case "QueryTable":
                    // Only a table-name argument is looked up; any other first argument yields an
                    // empty, unnamed table.
                    if (call.Args[0] is string name)
                    {
                        var table = Tables.Tables[name]?.Copy() ?? new DataTable(name);
                        table.AcceptChanges();
                        result = table;
                    }
                    else
                        result = new DataTable();
                    break;
                default:
                    // Value-returning methods get their type's default (0, false) because a null
                    // return cannot be unboxed by the caller. Void and reference-returning methods
                    // get null.
                    if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                        result = Activator.CreateInstance(method.ReturnType);
                    break;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        private DataSet Select(IMethodCallMessage call)
        {
            // The first argument names the table to read.
            var name = (string)call.Args[0];
            var keys = new List<KeyValuePair<string, object>>();
            // GetByKey's last two arguments are the key column and its value.
            if (call.MethodName == "GetByKey")
                keys.Add(new KeyValuePair<string, object>((string)call.Args[call.ArgCount - 2], call.Args[call.ArgCount - 1]));
            // Any NameValuePair arrays among the arguments add further conditions, all of which
            // must hold.
            foreach (var pairs in call.Args.OfType<NameValuePair[]>())
                keys.AddRange(pairs.Select(p => new KeyValuePair<string, object>(p.Name, p.Value)));
            var result = new DataSet { Locale = CultureInfo.InvariantCulture };
            var source = Tables.Tables[name];
            // An unknown table gives an empty set that holds no table.
            if (source == null)
                return result;
            // Clone copies the schema only; matching rows are imported below.
            var table = source.Clone();
            foreach (DataRow row in source.Rows)
                if (keys.All(k => !source.Columns.Contains(k.Key) || Equals(row[k.Key], k.Value is Enum ? Convert.ToInt32(k.Value) : k.Value)))
                    table.ImportRow(row);
            result.Tables.Add(table);
            // Related tables are copied whole, without filtering. Any related table already
            // present is skipped, for example one that names the main table.
            foreach (var related in call.Args.OfType<RelatedTableInfo[]>().SelectMany(r => r))
                if (Tables.Tables[related.TableName] != null && result.Tables[related.TableName] == null)
                    result.Tables.Add(Tables.Tables[related.TableName].Copy());
            result.AcceptChanges();   // as read from a server
            return result;
        }
    }
}
