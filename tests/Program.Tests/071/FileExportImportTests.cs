/*
 * Tests the staff, client and GL export services, the messages their presenters show, and report
 * import, all against an in-memory data service. TableDataService is an IDataService proxy that
 * answers Get and GetByKey by copying matching rows from the data set StaffExportTests.Firm
 * builds. UseFirm installs it together with a brand manager that returns each resource name as its
 * text. Staff and client exports write integration files that the tests read back through
 * IntegrationTransform. The GL export writes into the application data export folder, whose files
 * are deleted afterwards. Presenter tests set ScreenThread as the synchronization context and run
 * each posted callback on the test thread until the screen's progress indicator is closed. Every
 * class shares one xUnit collection, so they run one at a time while they replace the same static
 * data service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation.File.Export;
using TelveTro.Practice.Presentation.File.Export.GL;
using TelveTro.Practice.Presentation.File.Export.Staff;
using TelveTro.Practice.Presentation.File.Import.Report;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;
using Strings = TelveTro.Practice.Resources.Strings;
using GridRow = TelveTro.Practice.Presentation.File.Export.Staff.GridRow;
using ClientExport = TelveTro.Practice.Presentation.File.Export.Client;

namespace Program.Tests.P071
{
    /// <summary>A data service with no server: Get and GetByKey answer from the tables given, filtered by the key values asked for.</summary>
    internal sealed class TableDataService : RealProxy
    {
        /// <summary>
        /// Source tables by name; Select hands out copies of their rows, never these tables.
        /// </summary>
        private readonly DataSet _tables;

        /// <summary>
        /// Private, so Create is the way in, returning the transparent proxy typed as IDataService.
        /// </summary>
        private TableDataService(DataSet tables) : base(typeof(IDataService)) { _tables = tables; }

        public static IDataService Create(DataSet tables) => (IDataService)new TableDataService(tables).GetTransparentProxy();

        /// <summary>
        /// The authorization getter, Clone, Get and GetByKey get real answers; any other
        /// value-returning call gets its type's default, other calls get null, and no out arguments
        /// go back.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            object result = null;
            // Privileges are initialised on each authorization read before a fixed token is
            // returned, so code that checks the signed-in user can proceed.
            if (method.Name == "get_Authorization")
            {
                Privileges.Initialize();
                result = new AuthorizationToken(Guid.Empty, 1, Guid.Empty, "ADMIN", "host", string.Empty, "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false);
            }
            else if (method.Name == "Clone")
                result = GetTransparentProxy();
            else if (method.Name == "Get" || method.Name == "GetByKey")
                result = Select(call);
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        /// <summary>
        /// Filters come from GetByKey's last two arguments, a column name and a value, and from
        /// each pair in any NameValuePair[] argument. A row is copied only when object.Equals
        /// matches every filter, so a boxed int 7 matches an int column holding 7 but a boxed long
        /// 7 would not. No filters copies every row, and a table name not in the set gives a data
        /// set with no tables.
        /// </summary>
        private DataSet Select(IMethodCallMessage call)
        {
            var name = (string)call.Args[0];
            var keys = new List<KeyValuePair<string, object>>();
            if (call.MethodName == "GetByKey")
                keys.Add(new KeyValuePair<string, object>((string)call.Args[call.ArgCount - 2], call.Args[call.ArgCount - 1]));
            foreach (var pairs in call.Args.OfType<NameValuePair[]>())
                keys.AddRange(pairs.Select(p => new KeyValuePair<string, object>(p.Name, p.Value)));
            var result = new DataSet { Locale = CultureInfo.InvariantCulture };
            var source = _tables.Tables[name];
            if (source == null)
                return result;
            // Clone copies the schema without rows; ImportRow then adds each match with its values
            // and row state.
            var table = source.Clone();
            foreach (DataRow row in source.Rows)
                if (keys.All(k => Equals(row[k.Key], k.Value)))
                    table.ImportRow(row);
            result.Tables.Add(table);
            return result;
        }
    }

    [Collection("071 data service")]
    public class StaffExportTests
    {
        /// <summary>
        /// Builds every table the exports read: staff 7, active, with contact 70; staff 8 with
        /// level 99 and no contact; contacts 70 and 71 with their emails; client 5 with contact 71,
        /// its phones and address; and a firm row covering March 2024.
        /// </summary>
        private static DataSet Firm()
        {
            var data = new DataSet();
            var staff = data.Tables.Add("Staff");
            foreach (var c in new[] { "staff_id", "description", "first_name", "middle_name", "last_name", "social_security_number", "user_name", "certification_number", "comments" })
                staff.Columns.Add(c, typeof(string));
            staff.Columns.Add("staff_KEY", typeof(int));
            staff.Columns.Add("staff_level_KEY", typeof(int));
            staff.Columns.Add("contact_KEY", typeof(int));
            foreach (var c in new[] { "date_certified", "date_education_met", "date_exam_passed", "date_experience_met", "date_hired", "date_left" })
                staff.Columns.Add(c, typeof(DateTime));
            // Values fill columns in the order added: the nine strings, then staff_KEY 7,
            // staff_level_KEY from StaffStatus.Active and contact_KEY 70; the date columns stay
            // null until date_hired is set below.
            var row = staff.Rows.Add("JS", "John Smith", "John", "A", "Smith", "123-45-6789", "jsmith", "C-1", "note", 7, (int)StaffStatus.Active, 70);
            row["date_hired"] = new DateTime(2020, 3, 1);
            // Level 99 matches no StaffStatus value, and the null contact key leaves this member
            // with no contact row.
            staff.Rows.Add("WEB", "Web user", "", "", "", "", "", "", "", 8, 99, DBNull.Value);

            var contact = data.Tables.Add("Contact");
            foreach (var c in new[] { "name", "title", "salutation", "file_as", "company", "url" })
                contact.Columns.Add(c, typeof(string));
            contact.Columns.Add("contact_KEY", typeof(int));
            foreach (var c in new[] { "mailing__contact_address_type_KEY", "primary__contact_address_type_KEY", "primary__contact_email_type_KEY", "primary__contact_phone_type_KEY" })
                contact.Columns.Add(c, typeof(int));
            // Contact 70 names Email as its primary email type and leaves its other type keys
            // null.
            contact.Rows.Add("John Smith", "CPA", "Mr.", "Smith, John", "Acme", "", 70, DBNull.Value, DBNull.Value, (int)ContactEmailType.Email, DBNull.Value);

            var email = data.Tables.Add("Contact_Email");
            email.Columns.Add("contact_KEY", typeof(int));
            email.Columns.Add("contact_email_type_KEY", typeof(int));
            email.Columns.Add("email", typeof(string));
            email.Rows.Add(70, (int)ContactEmailType.Email, "john@example.com");
            // This Email row belongs to contact 71, the client's contact, not to staff contact 70.
            email.Rows.Add(71, (int)ContactEmailType.Email, "office@example.com");

            var client = data.Tables.Add("Client");
            foreach (var c in new[] { "client_id", "description", "federal_tin", "individual_first_name", "individual_last_name", "spouse_first_name", "spouse_last_name", "name_1", "name_2", "billing_instructions", "comments" })
                client.Columns.Add(c, typeof(string));
            foreach (var c in new[] { "client_KEY", "client_class_KEY", "client_status_KEY", "days_to_due_date", "fiscal_year_end_month", "contact_KEY" })
                client.Columns.Add(c, typeof(int));
            foreach (var c in new[] { "date_opened", "date_left", "individual_date_of_birth", "spouse_date_of_birth" })
                client.Columns.Add(c, typeof(DateTime));
            // Client 5: class and status keys null, 30 days to due date, fiscal year ending in
            // month 2 and contact 71; the four date columns are left null.
            client.Rows.Add("ACME", "Acme Ltd", "12-3456789", "", "", "", "", "Acme", "", "", "", 5, DBNull.Value, DBNull.Value, 30, 2, 71);
            // All four type keys are null, so the client export has no primary address, email or
            // phone type to go by.
            contact.Rows.Add("Acme Ltd", "", "", "Acme", "Acme", "", 71, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            email.Rows.Add(71, (int)ContactEmailType.Email2, "billing@example.com");
            var phone = data.Tables.Add("Contact_Phone");
            phone.Columns.Add("contact_KEY", typeof(int));
            phone.Columns.Add("contact_phone_type_KEY", typeof(int));
            phone.Columns.Add("phone", typeof(string));
            phone.Columns.Add("extension", typeof(string));
            phone.Rows.Add(71, (int)ContactPhoneType.Business, "555-0100", "12");
            // A pager number sits beside the business number; the client test checks only the
            // business one in its slot.
            phone.Rows.Add(71, (int)ContactPhoneType.Pager, "555-0199", "");
            var address = data.Tables.Add("Contact_Address");
            foreach (var c in new[] { "address_1", "address_2", "city", "state_abbreviation", "postal_code", "county", "country" })
                address.Columns.Add(c, typeof(string));
            address.Columns.Add("contact_KEY", typeof(int));
            address.Columns.Add("contact_address_type_KEY", typeof(int));
            address.Rows.Add("1 Main St", "", "Sampleville", "MI", "48000", "", "USA", 71, (int)ContactAddressType.Business);

            var firm = data.Tables.Add("Firm");
            firm.Columns.Add("period_begin_date", typeof(DateTime));
            firm.Columns.Add("period_end_date", typeof(DateTime));
            // The firm's period is March 2024.
            firm.Rows.Add(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));
            return data;
        }

        /// <summary>
        /// Returns each resource name as its own text, so lookups through this brand never miss.
        /// </summary>
        private sealed class NamedBrand : System.Resources.ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => name;
        }

        internal static void UseFirm()
        {
            // Registers a brand only when none exists, keeping one set by another class; the data
            // service is rebuilt from Firm on every call, so each test starts with fresh tables.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", new NamedBrand());
            ServiceManager.CurrentDataService = TableDataService.Create(Firm());
        }

        /// <summary>
        /// A single destination of the Other application type, writing to the given path.
        /// </summary>
        private static List<ExportDestination> OtherFile(string path) =>
            new List<ExportDestination> { new ExportDestination { ApplicationId = Strings.Other, Path = path } };

        [Fact]
        public void StaffExportWritesOneIntegrationFileWithEachStaffMemberAndTheirContact()
        {
            UseFirm();
            string file = Path.GetTempFileName();
            var results = new List<ExportResult>();
            // Both are disposed before the file is read back below.
            using (var service = new ExportStaffService())
            using (var exporter = new StaffExporter())
            {
                // Each progress report carries an ExportResult in UserState; the test expects one
                // per grid row.
                exporter.ExportProgressChanged += (s, e) => results.Add((ExportResult)e.UserState);
                // Keys 7 and 8: one member with a contact and an active level, one with an unknown
                // level and no contact.
                exporter.Export(new ExportStaffArgument(new List<GridRow> { new GridRow { Key = 7, ID = "JS" }, new GridRow { Key = 8, ID = "WEB" } },
                    OtherFile(file), service));
            }

            // Reads the written file back through the Staff integration format.
            var transform = new IntegrationTransform("Staff");
            DataSet read;
            using (var stream = File.OpenRead(file))
                read = transform.TransformXml(stream);
            File.Delete(file);

            // Two results, one per grid row, including the member without a contact.
            Assert.Equal(2, results.Count);
            // Both members land in one file under a single IntegrationData row.
            Assert.Single(read.Tables["IntegrationData"].Rows);
            var staff = read.Tables["Staff"].Rows;
            // Staff rows come back in grid order, with StaffId taken from staff_id.
            Assert.Equal(new[] { "JS", "WEB" }, staff.Cast<DataRow>().Select(r => (string)r["StaffId"]));
            Assert.Equal("Smith", staff[0]["LastName"]);
            Assert.Equal(StaffStatus.Active.GetTranslatedEnumDescription(), staff[0]["StaffStatus"]);
            // An unknown staff level is exported as Webstaff.
            Assert.Equal(StaffStatus.Webstaff.GetTranslatedEnumDescription(), staff[1]["StaffStatus"]);
            var contact = Assert.Single(read.Tables["Contact"].Rows.Cast<DataRow>());
            Assert.Equal("John Smith", contact["Name"]);
            // The only relation into Contact leads back to the first staff row, tying contact 70
            // to member 7.
            Assert.Equal(staff[0], contact.GetParentRow(read.Relations.Cast<DataRelation>().Single(r => r.ChildTable.TableName == "Contact")));
            // Only the email of contact 70 is exported; the other Email row belongs to contact 71.
            Assert.Equal("john@example.com", Assert.Single(read.Tables["ContactEmail"].Rows.Cast<DataRow>())["Email"]);
        }

        [Fact]
        public void AStaffKeyNoLongerInTheDatabaseLeavesAFileWithTheHeaderAlone()
        {
            UseFirm();
            string file = Path.GetTempFileName();
            using (var service = new ExportStaffService())
            {
                // Opens the run with the file as destination and no cancellation.
                service.BeginExport(OtherFile(file), null);
                // Key 42 is in no table, yet Export still returns true and EndExport writes the
                // header alone.
                Assert.True(service.Export(42));
                service.EndExport();
            }

            string xml = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("<IntegrationData", xml);
            Assert.DoesNotContain("<Staff>", xml);
        }

        [Fact]
        public void ExportRunsOnlyBetweenBeginAndEndAndOneRunAtATime()
        {
            UseFirm();
            using (var service = new ExportStaffService())
            {
                // Export returns false outside a run, both before BeginExport and after EndExport,
                // and a second BeginExport while one is open throws.
                Assert.False(service.Export(7));
                service.BeginExport(new List<ExportDestination>(), null);
                Assert.Throws<InvalidOperationException>(() => service.BeginExport(new List<ExportDestination>(), null));
                service.EndExport();
                Assert.False(service.Export(7));
            }
        }

        [Fact]
        public void AnIntegrationFileThatCannotBeWrittenFailsWithAnApplicationException()
        {
            UseFirm();
            // A folder given as the file destination, so the file cannot be written.
            string folder = Path.GetTempPath();
            using (var service = new ExportStaffService())
            {
                service.BeginExport(OtherFile(folder), null);
                service.Export(7);
                // The write error surfaces from EndExport as an ApplicationException, after Export
                // has run.
                Assert.Throws<ApplicationException>(() => service.EndExport());
            }
        }
    }

    [Collection("071 data service")]
    public class ClientExportTests
    {
        [Fact]
        public void ClientExportWritesASimpleClientFileWithContactDetailsInTheirTypedSlots()
        {
            StaffExportTests.UseFirm();
            string file = Path.GetTempFileName();
            using (var service = new TelveTro.Practice.Presentation.File.Export.Client.ExportClientService())
            using (var exporter = new TelveTro.Practice.Presentation.File.Export.Client.ClientExporter())
            {
                // Key 5 is the only client row in Firm.
                var rows = new List<TelveTro.Practice.Presentation.File.Export.Client.GridRow> { new TelveTro.Practice.Presentation.File.Export.Client.GridRow { Key = 5, ID = "ACME" } };
                exporter.Export(new TelveTro.Practice.Presentation.File.Export.Client.ExportClientArgument(rows,
                    new List<ExportDestination> { new ExportDestination { ApplicationId = Strings.Other, Path = file } }, service));
            }

            DataSet read;
            using (var stream = File.OpenRead(file))
                read = new IntegrationTransform("SimpleClient").TransformXml(stream);
            File.Delete(file);

            var client = Assert.Single(read.Tables["SimpleClient"].Rows.Cast<DataRow>());
            Assert.Equal("ACME", client["ClientID"]);
            // No class key is exported as New; the fiscal year ends on the last day of the month.
            Assert.Equal(ClientClass.New.GetTranslatedEnumDescription(), client["Class"]);
            // Fiscal year end month 2 becomes the last day of February this year: 1 March minus
            // one day, the 29th in a leap year.
            Assert.Equal(new DateTime(DateTime.Today.Year, 3, 1).AddDays(-1), client["FYE"]);
            // A TIN shaped like an EIN makes a contact without primary types a business.
            Assert.Equal("Business", client["PrimaryAddressType"]);
            Assert.Equal("555-0100", client["BusinessPhoneNumber"]);
            Assert.Equal("Sampleville", client["BusinessCity"]);
            // Email and Email2 come from contact 71's rows of those two email types.
            Assert.Equal("office@example.com", client["Email"]);
            Assert.Equal("billing@example.com", client["Email2"]);
        }

        /// <summary>The client or staff export screen as its presenter sees it: it keeps what the user is shown.</summary>
        private abstract class Screen<R> : IProgressIndicator, IGridView<R> where R : GridRowBase
        {
            /// <summary>
            /// Every information and error message, in the order shown; the tests expect exactly
            /// one.
            /// </summary>
            public readonly List<string> Shown = new List<string>();
            public bool ProgressClosed;
            public event EventHandler Export;
            /// <summary>
            /// Events the tests never raise; the empty accessors drop their handlers.
            /// </summary>
            public event EventHandler LoadData { add { } remove { } }
            public event EventHandler SelectedDestinationsChanged { add { } remove { } }
            public event EventHandler Canceled { add { } remove { } }
            public event EventHandler<RowSelectedChangedEventArgs<R>> RowSelectedChanged { add { } remove { } }
            public void ClickExport() => Export?.Invoke(this, EventArgs.Empty);
            public bool AllowExport { get; set; }
            public void CleanUp() { }
            /// <summary>
            /// |= keeps ProgressClosed true once progress has been turned off, even if it is turned
            /// on again; the export loop stops on it.
            /// </summary>
            public void IndicateProgress(bool indicate) => ProgressClosed |= !indicate;
            public void IndicateWait(bool indicate) { }
            public void LoadView() { }
            /// <summary>
            /// The screen serves as its own progress indicator and grid, so every call the
            /// presenter makes reaches this object.
            /// </summary>
            public IProgressIndicator ProgressIndicator => this;
            public void ShowInformation(string info) => Shown.Add(info);
            public void ShowError(string error) => Shown.Add(error);
            public IGridView<R> Grid => this;
            public TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow FilterRow => null;
            public bool ExportToFileCabinet => false;
            public bool ExportToToolbox => false;
            /// <summary>
            /// Only the Other destination is chosen, and no paths are given.
            /// </summary>
            public bool ExportToOther => true;
            public bool CreateApplicationFolderInFileCabinet => false;
            public string FileCabinetPath => null;
            public string ToolboxPath => null;
            public string OtherPath => null;
            public List<ExportDestination> ExportDestinations { get; } = new List<ExportDestination>();
            public int PercentComplete { get; set; }
            public string StatusMessage { get; set; }
            public bool AllowCancel { get; set; }
            public bool ImmediateUpdating { get; set; }
            public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e) { }
            public void UpdateProgress(object sender, ProgressChangedEventArgs e) { }
            public void PerformCancel() { }
            public List<R> Rows { get; } = new List<R>();
            public List<R> SelectedRows { get; } = new List<R>();
            public void UpdateGrid() { }
            public void IndicateLoading(bool loading) { }
        }

        /// <summary>
        /// Each screen adds only the view interface its presenter takes.
        /// </summary>
        private sealed class ClientScreen : Screen<ClientExport.GridRow>, ClientExport.IExportClientView { }

        private sealed class StaffScreen : Screen<GridRow>, IExportStaffView { }

        /// <summary>A service whose database cannot be reached once the export starts.</summary>
        private sealed class Unreachable : ClientExport.IExportClientService, IExportStaffService
        {
            /// <summary>
            /// Both record queries return null; the export fails at BeginExport either way.
            /// </summary>
            public IEnumerable<IDataRecord> GetClientRecords(TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow) => null;
            public IEnumerable<IDataRecord> GetStaffRecords(TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow) => null;
            /// <summary>
            /// Fails as soon as an export starts, with a message that is not one of the presenter's
            /// strings; the test expects only the cancelled message to be shown.
            /// </summary>
            public void BeginExport(List<ExportDestination> toDestinations, ICancellation cancellation) => throw new InvalidOperationException("The database is not reachable.");
            public bool Export(int key) => false;
            public void EndExport() { }
            public void CleanUp() { }
            public void Dispose() { }
        }

        /// <summary>
        /// Sets ScreenThread as the current synchronization context, clicks Export on the screen
        /// the presenter was built with, and runs each callback the worker posts until progress is
        /// closed. The previous context is restored even when an assertion throws, and the messages
        /// shown are returned.
        /// </summary>
        private static List<string> ShownAfterExport<R>(Screen<R> screen, Func<IDisposable> presenter) where R : GridRowBase
        {
            StaffExportTests.UseFirm();
            var thread = new GLExportTests.ScreenThread();
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(thread);
            try
            {
                // The presenter is disposed only after the loop, once progress is closed.
                using (presenter())
                {
                    screen.ClickExport();
                    while (!screen.ProgressClosed)
                    {
                        // TryTake waits up to 10000 ms for each post, so a lost callback fails the
                        // test instead of hanging it.
                        Assert.True(thread.Posts.TryTake(out var post, 10000));
                        // A BackgroundThreadException from a posted callback is swallowed so the
                        // loop reaches the post that closes progress.
                        try { post(); } catch (BackgroundThreadException) { }
                    }
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(context); }
            return screen.Shown;
        }

        [Fact]
        public void AnExportThatFailsWithAnUnexpectedErrorIsNotReportedAsASuccess()
        {
            var client = new ClientScreen();
            // Each presenter shows exactly one message, its cancelled message, when BeginExport
            // throws.
            Assert.Equal(Strings.ExportClientPresenter_ExportCancelled,
                Assert.Single(ShownAfterExport(client, () => new ClientExport.ExportClientPresenter(client, new Unreachable()))));
            var staff = new StaffScreen();
            Assert.Equal(Strings.ExportStaffPresenter_ExportCancelled,
                Assert.Single(ShownAfterExport(staff, () => new ExportStaffPresenter(staff, new Unreachable()))));
        }
    }

    [Collection("071 data service")]
    public class GLExportTests
    {
        /// <summary>The GL entries of one accrual-method period, as the service would load them.</summary>
        private sealed class Entries : IExportGLEntryService
        {
            public void Dispose() { }
            public void CleanUp() { }
            /// <summary>
            /// Loading keeps nothing; the find methods always answer the same entries whatever
            /// dates were asked for.
            /// </summary>
            public void LoadEntries(DateTime lowerDate, DateTime upperDate) { }
            /// <summary>
            /// Receipts come before Revenue, which fixes the order of results and fixed-width
            /// lines.
            /// </summary>
            public IEnumerable<GLEntryExportType> FindEntryTypesByMethod(GLEntryExportAccountingMethod method) =>
                new[] { GLEntryExportType.Receipts, GLEntryExportType.Revenue };
            /// <summary>
            /// Receipts: one 250 debit to account 1000. Revenue: a 250 credit to a twelve-character
            /// account and an entry with no amount on account 4100.
            /// </summary>
            public IEnumerable<GLEntry> FindEntries(GLEntryExportType type) => type == GLEntryExportType.Receipts
                ? new[] { new GLEntry(type) { Account = "1000", DebitAmount = 250m } }
                : new[] { new GLEntry(type) { Account = "400000000001", CreditAmount = 250m }, new GLEntry(type) { Account = "4100" } };
            /// <summary>
            /// The enum name serves as description, which is why the fixed-width lines read
            /// Receipts and Revenue.
            /// </summary>
            public string FindEntryDescription(GLEntryExportType type) => type.ToString();
            public ExportGLEntryOptionsInfo FindOptions() => new ExportGLEntryOptionsInfo();
            public void SaveOptions(ExportGLEntryOptionsInfo info) { }
        }

        [Fact]
        public void GLExportWritesTheJournalXmlAndTheFixedWidthFileAndFlagsLongAccounts()
        {
            StaffExportTests.UseFirm();
            // The exporter writes into Data\Export under the application data path, a folder every
            // run shares.
            string folder = Path.Combine(AppConfigFile.AppDataPath, "Data\\Export");
            var results = new List<GLEntryExporter.Result>();
            using (var exporter = new GLEntryExporter())
            {
                exporter.ExportProgressChanged += (s, e) => results.Add((GLEntryExporter.Result)e.UserState);
                // The dates bound the period; the entries returned do not depend on them.
                exporter.Export(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), new Entries());
            }

            // The 033124 in the journal name and the line prefixes matches the 31 March 2024 end
            // date passed to Export.
            string xml = File.ReadAllText(Path.Combine(folder, "Trans.PCSJE GL033124.xml"));
            string[] lines = File.ReadAllLines(Path.Combine(folder, "g99999c0.glt"));
            bool clientFile = File.Exists(Path.Combine(folder, "SimpleClient.xml"));
            // The files are deleted before the asserts, so a failing assert does not leave them in
            // the shared folder.
            foreach (var name in new[] { "Trans.PCSJE GL033124.xml", "g99999c0.glt", "SimpleClient.xml" })
                File.Delete(Path.Combine(folder, name));

            // Three results in order, the second flagged TruncatedAccount: account 400000000001
            // has twelve characters and appears in the fixed-width line cut to eleven,
            // 40000000000.
            Assert.Equal(new[] { GLEntryExporter.ErrorType.None, GLEntryExporter.ErrorType.TruncatedAccount, GLEntryExporter.ErrorType.None },
                results.Select(r => r.ErrorType).ToArray());
            // Credits are negative, and an entry with no amount is left out of the XML.
            Assert.Contains("<Amount>250</Amount>", xml);
            Assert.Contains("<Amount>-250</Amount>", xml);
            Assert.DoesNotContain("4100", xml);
            // The GL export also wrote a SimpleClient.xml, removed above with the others.
            Assert.True(clientFile);
            Assert.Equal(3, lines.Length);
            // Account 1000 is padded with spaces to eleven characters before the description.
            Assert.StartsWith("\"GJCSP1,033124,3 ,1000       Receipts", lines[0]);
            Assert.StartsWith("\"GJCSP1,033124,3 ,40000000000Revenue", lines[1]);
            // The credit closes the Revenue line as a quoted -250.
            Assert.EndsWith("\"-250\"", lines[1]);
        }

        /// <summary>The export screen as the presenter sees it: it keeps what the user is shown.</summary>
        private sealed class Screen : IExportGLEntryView, IProgressIndicator, IGridView<TelveTro.Practice.Presentation.File.Export.GL.GridRow>
        {
            public readonly List<string> Shown = new List<string>();
            public bool ProgressClosed;
            public event EventHandler Export;
            public event EventHandler LoadData { add { } remove { } }
            public event EventHandler OpenJournal { add { } remove { } }
            public event EventHandler Canceled { add { } remove { } }
            public event EventHandler<RowSelectedChangedEventArgs<TelveTro.Practice.Presentation.File.Export.GL.GridRow>> RowSelectedChanged { add { } remove { } }
            public void ClickExport() => Export?.Invoke(this, EventArgs.Empty);
            public bool AllowExport { get; set; }
            public void CleanUp() { }
            /// <summary>
            /// |= keeps ProgressClosed true once progress has been turned off; the test loop stops
            /// on it.
            /// </summary>
            public void IndicateProgress(bool indicate) => ProgressClosed |= !indicate;
            public void IndicateWait(bool indicate) { }
            public void LoadView() { }
            public IProgressIndicator ProgressIndicator => this;
            public void ShowInformation(string info) => Shown.Add(info);
            public void ShowError(string error) => Shown.Add(error);
            public IGridView<TelveTro.Practice.Presentation.File.Export.GL.GridRow> Grid => this;
            /// <summary>
            /// The same March 2024 period whose journal name the next test blocks.
            /// </summary>
            public DateTime? StartDate => new DateTime(2024, 3, 1);
            public DateTime? EndDate => new DateTime(2024, 3, 31);
            public int PercentComplete { get; set; }
            public string StatusMessage { get; set; }
            public bool AllowCancel { get; set; }
            public bool ImmediateUpdating { get; set; }
            public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e) { }
            public void UpdateProgress(object sender, ProgressChangedEventArgs e) { }
            public void PerformCancel() { }
            public List<TelveTro.Practice.Presentation.File.Export.GL.GridRow> Rows { get; } = new List<TelveTro.Practice.Presentation.File.Export.GL.GridRow>();
            public List<TelveTro.Practice.Presentation.File.Export.GL.GridRow> SelectedRows { get; } = new List<TelveTro.Practice.Presentation.File.Export.GL.GridRow>();
            public void UpdateGrid() { }
            public void IndicateLoading(bool loading) { }
        }

        /// <summary>The screen's thread: what the export's worker sends back waits here until the test runs it.</summary>
        internal sealed class ScreenThread : SynchronizationContext
        {
            /// <summary>
            /// Callbacks posted back by the export's worker; the test thread takes and runs them
            /// one at a time.
            /// </summary>
            public readonly BlockingCollection<Action> Posts = new BlockingCollection<Action>();
            /// <summary>
            /// Post queues the callback with its state and returns without running it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Posts.Add(() => d(state));
        }

        [Fact]
        public void AJournalFileThatCannotBeWrittenIsReportedAsAnErrorAndNotAlsoAsASuccess()
        {
            StaffExportTests.UseFirm();
            string folder = Path.Combine(AppConfigFile.AppDataPath, "Data\\Export");
            string journal = Path.Combine(folder, "Trans.PCSJE GL033124.xml");
            Directory.CreateDirectory(folder);
            // The journal must exist for the read-only handle below to open it.
            File.WriteAllText(journal, string.Empty);
            var screen = new Screen();
            var thread = new ScreenThread();
            var context = SynchronizationContext.Current;
            // From here on, work the presenter posts back waits in thread.Posts until the loop
            // runs it.
            SynchronizationContext.SetSynchronizationContext(thread);
            try
            {
                // The journal is open in another program that lets others read it only.
                using (new FileStream(journal, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (new ExportGLEntryPresenter(screen, new Entries()))
                {
                    screen.ClickExport();
                    while (!screen.ProgressClosed)
                    {
                        Assert.True(thread.Posts.TryTake(out var post, 10000));
                        // No catch here, so an exception from any posted callback fails the test.
                        post();
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                // Removes all three export files even when the run failed, since the folder is
                // shared with the other GL test.
                foreach (var name in new[] { "Trans.PCSJE GL033124.xml", "g99999c0.glt", "SimpleClient.xml" })
                    File.Delete(Path.Combine(folder, name));
            }

            // The user is told of the failure, and of nothing else.
            Assert.NotEqual(Strings.ExportGLEntryPresenter_ExportSuccess, Assert.Single(screen.Shown));
        }

        [Fact]
        public void GLExportNeedsBothDates()
        {
            // Export takes nullable dates, and a null start date fails with ArgumentException.
            using (var exporter = new GLEntryExporter())
                Assert.Throws<ArgumentException>(() => exporter.Export(null, DateTime.Today, new Entries()));
        }
    }

    [Collection("071 data service")]
    public class ReportImportTests
    {
        [Fact]
        public void AFileThatIsNotACustomFormatIsNotImportedAndIsKept()
        {
            StaffExportTests.UseFirm();
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "not a layout");
            // Sort is the name the failure message gives for this row.
            var rows = new List<ReportRow> { new ReportRow { FilePath = file, Sort = "Aged receivables" } };

            string message = ReportImporter.DoWork(new ImportReportArgument(rows, true), null);

            // The first failure ends a run that has no importer to report to, and names the row.
            Assert.Equal(StringFormatter.Format(Strings.ReportImporter_FailedToImport, "Aged receivables", TelveTro.Practice.Reports.ReportStrings.Error_InvalidCustomFormatInternal), message);
            // A failed import leaves its source file in place.
            Assert.True(File.Exists(file));
            File.Delete(file);
        }

        /// <summary>A grid that only keeps the rows it is given.</summary>
        private sealed class ListGrid : IGridView<ReportRow>
        {
            public event EventHandler<RowSelectedChangedEventArgs<ReportRow>> RowSelectedChanged { add { } remove { } }
            /// <summary>
            /// GridLoader fills Rows; the test expects one row whose FilePath is the file.
            /// </summary>
            public List<ReportRow> Rows { get; } = new List<ReportRow>();
            public List<ReportRow> SelectedRows { get; } = new List<ReportRow>();
            public void UpdateGrid() { }
            public void IndicateLoading(bool loading) { }
        }

        [Fact]
        public void AReportFileThatAnotherProgramHasOpenForReadingIsStillListed()
        {
            StaffExportTests.UseFirm();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Aged receivables.cfx");
            // Writes a valid custom format file through the export service, so the loader has a
            // real layout to list.
            using (var stream = File.Create(file))
                Assert.True(new TelveTro.Practice.Reports.ImportExport.CustomFormatService().ExportToStream(
                    new TelveTro.Practice.Reports.ImportExport.CustomFormat { Description = "Aged receivables" }, stream));
            var grid = new ListGrid();

            // The file stays open for reading, with read sharing, while the grid loads; the test
            // expects it listed all the same.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                new TelveTro.Practice.Presentation.File.Import.Report.GridLoader().Load(new LoadReportGridArgument(grid, folder));
            Directory.Delete(folder, true);

            Assert.Equal(file, Assert.Single(grid.Rows).FilePath);
        }

        [Fact]
        public void ARowWithoutAFileIsReportedAsFailed()
        {
            StaffExportTests.UseFirm();
            // A row with no FilePath; the message pairs its Sort with the empty-path reason.
            var rows = new List<ReportRow> { new ReportRow { Sort = "Empty" } };

            Assert.Equal(StringFormatter.Format(Strings.ReportImporter_FailedToImport, "Empty", Strings.ReportImporter_EmptyFilePath),
                ReportImporter.DoWork(new ImportReportArgument(rows, false), null));
        }
    }
}
