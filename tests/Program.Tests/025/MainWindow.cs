using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Practice.Presentation.Main;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;

namespace Program.Tests.P025
{
    /// <summary>
    /// The main window with the in-memory firm opened as the start opens one after the logon (OldStart): MainApp puts the
    /// firm's data service in place (InstallNewGlobalDataService), then takes its firm-open steps (HandleFirmOpened);
    /// disposed, it closes the firm as File > Close does. Each dialog shown is closed, as by a user's OK, and noted with
    /// every exception the window's messages raise.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        public readonly MainApp Main;
        internal readonly P037.Firm Firm;
        public readonly Exception FirmOpen;
        public readonly List<Form> Dialogs = new List<Form>();
        public readonly List<Exception> Errors = new List<Exception>();
        private readonly WorkItem _root = new WorkItem();
        private readonly WorkItem _before = SetupControl.WorkItem;
        private readonly IDisposable _brand;
        private readonly Timer _closer = new Timer { Interval = 200 };
        public Timer Closer => _closer;

        /// <summary>
        /// The firm as SQL Server holds a firm in use: its first-use seeding (FirmInitializer) was done, so what it is asked
        /// about exists; a query of tables is answered with each table (every row the firm holds).
        /// </summary>
        private sealed class InUse : RealProxy
        {
            private readonly P037.Firm _firm;
            public InUse(P037.Firm firm) : base(typeof(IDataService)) { _firm = firm; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result; var args = call.Args;   // a forwarded call's out values come back in them
                if (call.MethodName == "Clone") result = GetTransparentProxy();
                else if (call.MethodName == "Exists" && call.ArgCount == 1) result = true;
                else if (call.MethodName == "QueryTables" && call.Args[0] is IEnumerable<TableQuery> queries)
                {
                    var set = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
                    foreach (var q in queries) set.Tables.Add(_firm.Tables.Tables[q.TableName]?.Copy() ?? new DataTable(q.TableName));
                    set.AcceptChanges();
                    result = set;
                }
                else
                    try { result = call.MethodBase.Invoke(_firm.Service, args); }
                    catch (TargetInvocationException x) { return new ReturnMessage(x.InnerException, call); }
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// A service the start sets up before the firm logon (security, licence), as it stands for this firm: the calls
        /// named are answered as given, the others with their type's default.
        /// </summary>
        private sealed class StartService : RealProxy
        {
            private readonly Dictionary<string, object> _answers;
            public StartService(Type type, Dictionary<string, object> answers) : base(type) { _answers = answers; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                if (!_answers.TryGetValue(call.MethodName, out var result) && type.IsValueType && type != typeof(void)) result = Activator.CreateInstance(type);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private readonly TelveTro.Common.Services.ILicenseService _licence = TelveTro.Common.Services.LicenseService.CurrentLicenseService;
        private readonly TelveTro.Common.Services.ApplicationShellSetupBase _shell = TelveTro.Common.Controls.InstanceManagers.ApplicationShellSetupBase;
        private readonly System.Globalization.CultureInfo _culture = Formatter.CurrentCulture, _uiCulture = Formatter.CurrentUICulture;

        public MainWindow()
        {
            var firm = Firm = new P037.Firm("Practice_ab12");
            TelveTro.PracticeSchema.SheetEntryEntity.Instance.FillSchema(firm.Tables);   // the running timers, read at firm open (empty)
            TelveTro.PracticeSchema.UserPreferenceEntity.Instance.FillSchema(firm.Tables);   // the user preferences the dashboards keep their layouts in (none saved)
            TelveTro.PracticeSchema.TimerEntity.Instance.FillSchema(firm.Tables);
            foreach (var date in new[] { 1, 2 }) P037.Firm.Add(UserPreferenceDefaultEntryDateEntity.Instance.FillSchema(firm.Tables, false), (UserPreferenceDefaultEntryDateEntity.Instance.PrimaryKeyName, date));   // seeded in every firm: the preferences' entry dates
            _root.InitializeRootWorkItem(new Builder());
            SetupControl.WorkItem = _root;   // as the start hands these on before the main window
            TelveTro.Common.Controls.InstanceManagers.ApplicationShellSetupBase = new TelveTro.Common.Shell.ApplicationShellSetup();
            _brand = P037.Firm.Brand();
            // The brand whose users choose their language.
            BrandManager.Register("DT", BrandManager.ResourceManager, new[] { System.Globalization.CultureInfo.GetCultureInfo("en-US"), System.Globalization.CultureInfo.GetCultureInfo("fr-CA") });
            // The program's own switch keeps the firm's background tasks from starting: they read the firm's licence
            // files, which only the licence check loads.
            AppConfigFile.ReadConfiguration(CommonApplication.CompanyName, CommonApplication.ProductName,
                new StringDictionarySettingReader(AppDomain.CurrentDomain.BaseDirectory, new StringDictionary { { "SkipFirmSpecificCronTasks", "true" } }), null);
            // The installation's data source list names the firm's server; the licence is the firm's.
            ServiceManager.CurrentSecurityService = (TelveTro.Common.Security.ISecurityService)new StartService(typeof(TelveTro.Common.Security.ISecurityService),
                new Dictionary<string, object> { { "GetDataSourceServerName", @"localhost\PRACTICE" } }).GetTransparentProxy();
            TelveTro.Common.Services.LicenseService.CurrentLicenseService = (TelveTro.Common.Services.ILicenseService)new StartService(typeof(TelveTro.Common.Services.ILicenseService),
                new Dictionary<string, object> { { "GetLicense", firm.Service.License } }).GetTransparentProxy();
            TelveTro.PracticeSchema.Settings.UserPreferences.AvailableStartupWindows.Clear();   // one main window per process
            _closer.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { Dialogs.Add(f); f.Close(); } };
            _closer.Start();
            Application.ThreadException += OnError;

            TelveTro.Practice.Controls.Filters.ActiveFilterManager.ClearInstance();   // as at the start: no other firm's filters
            var service = (IDataService)new InUse(firm).GetTransparentProxy();
            ServiceManager.CurrentDataService = service;   // the custom fieldview lists earlier tests made are read again as the main window is made
            Main = new MainApp();
            Main.ConfigurePracticeMainAppToWorkWithCommonShellBaseClass();
            Main.Show();
            Application.DoEvents();
            var previous = ServiceManager.TryGetCurrentAuthorization;
            try
            {
                typeof(MainApp).GetMethod("InstallNewGlobalDataService", All).Invoke(null, new object[] { Main, service, _root });
                typeof(MainApp).GetMethod("HandleFirmOpened", All).Invoke(Main, new object[] { "Practice_ab12", ServiceManager.TryGetCurrentAuthorization, previous });
            }
            catch (TargetInvocationException x) { FirmOpen = x.InnerException; }
            Run();
        }

        private void OnError(object sender, System.Threading.ThreadExceptionEventArgs e) => Errors.Add(e.Exception);

        private static void Run() { for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(30); } }

        public T Field<T>(string name) => (T)typeof(MainApp).GetField(name, All).GetValue(Main);

        /// <summary>Clicks the tool as the toolbar reports it (the main window's ToolClick handler gets the tool) and lets the window run.</summary>
        public void Click(string key)
        {
            Dialogs.Clear(); Errors.Clear();
            var tool = Field<UltraToolbarsManager>("_menuUltraToolbarsManager").Tools[key];
            typeof(MainApp).GetMethod("MenuUltraToolbarsManager_ToolClick", All).Invoke(Main, new object[] { tool.ToolbarsManager, new ToolClickEventArgs(tool) });
            Run();
        }

        public ScreenBase CurrentScreen => Field<ScreenContainerPanel>("_screenContainerPanel").CurrentScreen;

        public void Dispose()
        {
            typeof(MainApp).GetMethod("CloseOpenFirm", All).Invoke(Main, new object[] { true });
            Main.Dispose();
            _closer.Dispose();
            Application.ThreadException -= OnError;
            _root.Dispose();
            SetupControl.WorkItem = _before;
            AppConfigFile.ReadConfiguration(CommonApplication.CompanyName, CommonApplication.ProductName);
            _brand.Dispose();
            TelveTro.Common.Services.LicenseService.CurrentLicenseService = _licence;
            TelveTro.Common.Controls.InstanceManagers.ApplicationShellSetupBase = _shell;
            Formatter.InitializeCurrentCulture(_culture);
            Formatter.InitializeCurrentUICulture(_uiCulture);
            System.Threading.Thread.CurrentThread.CurrentCulture = _culture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }
    }
}
