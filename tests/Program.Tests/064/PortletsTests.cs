/*
 * Checks the portlet library in several ways: which exported types carry the portlet attribute and
 * with what captions, how a custom portlet is offered on and withdrawn from the Home screen,
 * argument checks when adding one, parsing of W3C feed dates, and a custom portlet setup screen
 * whose save the data source refuses. The constructor installs a no-database service before each
 * test. Answering<T> builds interface proxies whose calls are answered by method name. The last
 * test uses them to script the data source provider, a template and its configuration, and it puts
 * the shared provider back in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Portlets;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;
using TelveTro.Common.Portlets.Utilities;
using TelveTro.Common.Security;
using Xunit;

namespace Program.Tests.P064
{
    /// <summary>
    /// The first argument is the internal display name that TeamNewsTemplate repeats as
    /// PortletInternalDisplayName.
    /// </summary>
    [Portlet("<<<Team News Portlet>>>", true)]
    public class TeamNewsPortlet : PortletBase
    {
        public static bool IsAvailable => true;
        /// <summary>
        /// Puts the portlet on the Home screen, the screen whose list the second test reads.
        /// </summary>
        public static Hashtable ContextPrivileges => new Hashtable { { ScreenNames.Home, "" } };
    }

    public class TeamNewsTemplate : ICustomPortletTemplate
    {
        public string Description => "Team news";
        /// <summary>
        /// The template points at its portlet by full type name.
        /// </summary>
        public string PortletFullTypeName => typeof(TeamNewsPortlet).FullName;
        public string PortletInternalDisplayName => "<<<Team News Portlet>>>";
        public ICustomPortletConfiguration Configuration => null;
        public Control ConfigurationControl => null;
        public void LoadConfigurationControl(Control parent) { }
        public bool IsAvailable => true;
    }

    public class PortletsTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the no-database service is installed before
        /// every test.
        /// </summary>
        public PortletsTests() => Program.Tests.P030.NoDatabase.Install();

        [Fact]
        public void TheLibraryLoadsByItsNameAndMarksItsPortlets()
        {
            var assembly = Assembly.Load("TelveTro.Common.Portlets");
            // Keeps types that implement IPortlet and declare exactly one PortletAttribute
            // themselves, keyed by simple name; ToDictionary would throw if two shared a name.
            var marked = assembly.GetExportedTypes()
                .Where(t => typeof(IPortlet).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(PortletAttribute), false).Length == 1)
                .ToDictionary(t => t.Name, t => (PortletAttribute)t.GetCustomAttributes(typeof(PortletAttribute), false)[0]);
            Assert.True(marked["WebPagePortlet"].IsCustomPortlet);
            Assert.Equal(WebPageTemplate.PortletCaptionText, marked["WebPagePortlet"].CaptionText);
            Assert.Equal(ExternalNewsFeedTemplate.PortletCaptionText, marked["ExternalFeedPortlet"].CaptionText);
            Assert.False(marked["Arne2Portlet"].IsCustomPortlet);
        }

        [Fact]
        public void ACustomPortletIsOfferedUnderItsDescriptionUntilRemoved()
        {
            Portlets.Instance.AddPortlet(typeof(TeamNewsPortlet));
            var template = new TeamNewsTemplate();
            AddPortletFormUtility.AddCustomPortlet("Team news", template);
            Assert.Contains(Portlets.Instance.GetPortlets(ScreenNames.Home).Cast<PortletData>(), d => d.DisplayName == "Team news");

            AddPortletFormUtility.RemoveCustomPortlet("Team news", template);
            Assert.DoesNotContain(Portlets.Instance.GetPortlets(ScreenNames.Home).Cast<PortletData>(), d => d.DisplayName == "Team news");
        }

        [Fact]
        public void AddingACustomPortletNeedsADescriptionAndATemplate()
        {
            Assert.Throws<ArgumentNullException>(() => AddPortletFormUtility.AddCustomPortlet(null, new TeamNewsTemplate()));
            Assert.Throws<ArgumentNullException>(() => AddPortletFormUtility.AddCustomPortlet("x", null));
        }

        [Fact]
        public void FeedDatesInTheW3CFormAreRead()
        {
            // UTC is local time minus the offset: 12:30 at +02:00 is 10:30 UTC.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 30, 0, DateTimeKind.Utc), W3CDateTime.Parse("2024-03-01T12:30:00+02:00").UtcTime);
            // A date without a time reads as midnight UTC.
            Assert.Equal(new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), W3CDateTime.Parse("2024-03-01").UtcTime);
            // Replace turns the trailing Z into -05:00, so the offset read back is minus five
            // hours.
            Assert.Equal(TimeSpan.FromHours(-5), W3CDateTime.Parse("2024-03-01T07:00Z".Replace("Z", "-05:00")).UtcOffset);
            Assert.Throws<FormatException>(() => W3CDateTime.Parse("1 March 2024"));
            // Month 13 is rejected as a FormatException, not an out-of-range error.
            Assert.Throws<FormatException>(() => W3CDateTime.Parse("2024-13-01"));
        }

        /// <summary>Answers each call by its method name; other calls get the default, and an answered exception is thrown.</summary>
        private sealed class Answering<T> : RealProxy
        {
            /// <summary>
            /// Maps a method name, such as get_Description for a property getter, to its answer.
            /// </summary>
            private readonly Func<string, object> _answer;
            private Answering(Func<string, object> answer) : base(typeof(T)) { _answer = answer; }
            /// <summary>
            /// The only way to get an instance; the proxy is cast to T so every call on it reaches
            /// Invoke.
            /// </summary>
            public static T Create(Func<string, object> answer) => (T)new Answering<T>(answer).GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var result = _answer(call.MethodName);
                // An exception given as the answer is thrown to the caller instead of returned,
                // which is how the provider refuses Add.
                if (result is Exception exception)
                    return new ReturnMessage(exception, call);
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                // A null answer falls back to the return type's default, so a bool member gets
                // false rather than a null that cannot be unboxed; no out arguments are returned.
                return new ReturnMessage(result ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>No database, with an administrator signed in.</summary>
        private sealed class SignedIn : Program.Tests.P030.NoDatabase
        {
            /// <summary>
            /// Only the Authorization getter is answered here, with a token carrying the privileges
            /// from CreateApplicationPrivileges(true); every other call goes to the base service.
            /// </summary>
            public override IMessage Invoke(IMessage msg) => ((IMethodCallMessage)msg).MethodName != "get_Authorization" ? base.Invoke(msg) :
                new ReturnMessage(new AuthorizationToken(Guid.Empty, 1, Guid.Empty, "ADMIN", "host", PrivilegesBase.CreateApplicationPrivileges(true).ToString(), "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false), null, 0, null, (IMethodCallMessage)msg);
        }

        [Fact]
        public void ACustomPortletTheDataSourceRefusesToStoreIsNotReportedAsSaved()
        {
            // Privileges and the signed-in service are set before any screen is created.
            TelveTro.PracticeSchema.Privileges.Initialize();
            CommonServiceManager.Initialize((TelveTro.Common.DataService.ICommonDataService)new SignedIn().GetTransparentProxy());
            // The configuration answers PerformSave with true, so the refusal the test expects
            // comes from the provider alone.
            var configuration = Answering<ICustomPortletConfiguration>.Create(name => name == "PerformSave" ? (object)true : null);
            var template = Answering<ICustomPortletTemplate>.Create(name => name == "get_IsAvailable" ? true : name == "get_Description" ? "Web page" : name == "get_Configuration" ? configuration : null);
            var provider = DataSourceManager.Instance.Provider;
            // The provider offers one template under key 1, holds no custom portlets yet, and
            // answers Add with a PortletsException; the provider saved above is restored in
            // finally because DataSourceManager.Instance is shared.
            DataSourceManager.Instance.Provider = Answering<IDataSourceProvider>.Create(name =>
                name == "get_CustomPortletTemplates" ? new Dictionary<int, ICustomPortletTemplate> { { 1, template } } :
                name == "get_CustomPortlets" ? new List<CustomPortletModel>() :
                name == "Add" ? new PortletsException("The name is in use.") : (object)null);
            try
            {
                Program.Tests.P059.Brand.With(() =>
                {
                    using (var form = new Form())
                    {
                        var screen = new CustomPortletSetupScreen();
                        form.Controls.Add(screen);
                        // The screen is hosted in a shown form before its private _setupView field
                        // is read.
                        form.Show();
                        // The setup view is private, so reflection reaches it to get the edit
                        // sequencer that adds and saves.
                        var sequencer = ((SetupView)typeof(CustomPortletSetupScreen).GetField("_setupView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen)).EditSequencer;
                        Assert.True(sequencer.PerformAdd(string.Empty));
                        screen.Controls.Find("_descriptionUltraTextEditor", true).Single().Text = "Team news";

                        // The data source's refusal keeps the new item open for editing.
                        Assert.False(sequencer.PerformSave(false));
                        Assert.True(sequencer.IsNew);
                    }
                    return 0;
                });
            }
            finally { DataSourceManager.Instance.Provider = provider; }
        }
    }
}
