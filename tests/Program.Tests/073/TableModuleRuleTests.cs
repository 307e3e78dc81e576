/*
 * Runs table-module row validation without a server. OfflineDataService is a remoting proxy posing
 * as IDataService: it answers the language provider and the service locator itself, and every
 * other call gets a default value, so the modules can still build their error text. RequiredColumn
 * validates an empty row and expects the field-required error on one column, then sets a valid
 * value and expects the error to be gone.
 */
using System;
using System.Data;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P073
{
    /// <summary>A data service without a server: answers the language and format questions the row rules ask.</summary>
    public sealed class OfflineDataService : RealProxy, ILanguageProvider
    {
        /// <summary>
        /// Resolves ILanguageProvider to this proxy and IFormatProvider to the invariant culture
        /// for callers that look them up through Services.
        /// </summary>
        private readonly ServiceLocator _services = new ServiceLocator();

        private OfflineDataService() : base(typeof(IDataService))
        {
            _services.Register<ILanguageProvider>(_ => this);
            _services.Register<IFormatProvider>(_ => CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Callers get the transparent proxy, so every IDataService member access reaches Invoke as
        /// a message.
        /// </summary>
        public static IDataService Create() => (IDataService)new OfflineDataService().GetTransparentProxy();

        public CultureInfo Language => CultureInfo.InvariantCulture;

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            object result;
            switch (call.MethodName)
            {
                case "get_LanguageProvider": result = this; break;
                case "get_Services": result = _services; break;
                default:
                    // Value types get their default, such as 0 or false, and reference types get
                    // null; void is excluded because it counts as a value type yet cannot be
                    // created.
                    var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                    result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                    break;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class TableModuleRuleTests
    {
        private static DataRow NewRow(IEntity entity, out DataSet data)
        {
            data = new DataSet();
            entity.FillSchema(data, true);
            var table = data.Tables[entity.TableName];
            var row = table.NewRow();
            table.Rows.Add(row);
            return row;
        }

        private static void RequiredColumn(IEntity entity, Func<DataSet, IDataService, TableModuleBase> module, string column, object valid)
        {
            var row = NewRow(entity, out var data);
            var rules = module(data, OfflineDataService.Create());
            rules.DataValidation(row);
            // The expected text is the shared field-required message filled with the column's
            // caption, not its name.
            var expected = string.Format(PracticeSchemaStrings.ColumnDescriptorBase_FieldRequiredError(CultureInfo.InvariantCulture), row.Table.Columns[column].Caption);
            Assert.Equal(expected, row.GetColumnError(column));

            // Errors are cleared first so the final check sees only what the second validation
            // leaves.
            row.ClearErrors();
            row[column] = valid;
            rules.DataValidation(row);
            // DataRow.GetColumnError returns an empty string, not null, when the column has no
            // error.
            Assert.Equal("", row.GetColumnError(column));
        }

        [Fact]
        public void StaffNeedsAnId() => RequiredColumn(StaffEntity.Instance, (d, s) => new Staff(d, s), StaffEntity.StaffId, "ABC");

        [Fact]
        public void TimeEntryNeedsAStaff() => RequiredColumn(SheetEntryEntity.Instance, (d, s) => new SheetEntry(d, s), SheetEntryEntity.StaffKey, 3);
    }
}
