using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Portlets;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.Templates;
using TelveTro.Common.Portlets.Utilities;
using Xunit;

namespace Program.Tests.P064
{
    /// <summary>
    /// The same name text as the template's PortletInternalDisplayName.
    /// </summary>
    [Portlet("<<<Team News Portlet>>>", true)]
    public class TeamNewsPortlet : PortletBase
    {
        public static bool IsAvailable => true;
        /// <summary>
        /// This registers the portlet for the Home screen, which the test below lists.
        /// </summary>
        public static Hashtable ContextPrivileges => new Hashtable { { ScreenNames.Home, "" } };
    }

    public class TeamNewsTemplate : ICustomPortletTemplate
    {
        public string Description => "Team news";
        public string PortletFullTypeName => typeof(TeamNewsPortlet).FullName;
        public string PortletInternalDisplayName => "<<<Team News Portlet>>>";
        public ICustomPortletConfiguration Configuration => null;
        public Control ConfigurationControl => null;
        public void LoadConfigurationControl(Control parent) { }
        public bool IsAvailable => true;
    }

    public class PortletsTests
    {
        public PortletsTests() => Program.Tests.P030.NoDatabase.Install();

        [Fact]
        public void TheLibraryLoadsByItsNameAndMarksItsPortlets()
        {
            var assembly = Assembly.Load("TelveTro.Common.Portlets");
            var marked = assembly.GetExportedTypes()
                .Where(t => typeof(IPortlet).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(PortletAttribute), false).Length == 1)
                .ToDictionary(t => t.Name, t => (PortletAttribute)t.GetCustomAttributes(typeof(PortletAttribute), false)[0]);
            Assert.True(marked["WebPagePortlet"].IsCustomPortlet);
            Assert.Equal(WebPageTemplate.PortletCaptionText, marked["WebPagePortlet"].CaptionText);
            Assert.Equal(ExternalNewsFeedTemplate.PortletCaptionText, marked["ExternalFeedPortlet"].CaptionText);
            // A portlet built into the library is not custom.
            Assert.False(marked["Arne2Portlet"].IsCustomPortlet);
        }

        [Fact]
        public void ACustomPortletIsOfferedUnderItsDescriptionUntilRemoved()
        {
            Portlets.Instance.AddPortlet(typeof(TeamNewsPortlet));
            var template = new TeamNewsTemplate();
            // The portlet type is registered first, and the custom entry is offered under its
            // description.
            AddPortletFormUtility.AddCustomPortlet("Team news", template);
            Assert.Contains(Portlets.Instance.GetPortlets(ScreenNames.Home).Cast<PortletData>(), d => d.DisplayName == "Team news");

            // Removal uses the same description and template as the add, so no entry is left for
            // other tests.
            AddPortletFormUtility.RemoveCustomPortlet("Team news", template);
            Assert.DoesNotContain(Portlets.Instance.GetPortlets(ScreenNames.Home).Cast<PortletData>(), d => d.DisplayName == "Team news");
        }

        [Fact]
        public void AddingACustomPortletNeedsADescriptionAndATemplate()
        {
            // Both a null description and a null template are refused.
            Assert.Throws<ArgumentNullException>(() => AddPortletFormUtility.AddCustomPortlet(null, new TeamNewsTemplate()));
            Assert.Throws<ArgumentNullException>(() => AddPortletFormUtility.AddCustomPortlet("x", null));
        }

        [Fact]
        public void FeedDatesInTheW3CFormAreRead()
        {
            // 12:30 at +02:00 is 10:30 UTC.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 30, 0, DateTimeKind.Utc), W3CDateTime.Parse("2024-03-01T12:30:00+02:00").UtcTime);
            // A date with no time reads as midnight UTC.
            Assert.Equal(new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), W3CDateTime.Parse("2024-03-01").UtcTime);
            // After Replace this reads 07:00-05:00; the offset is kept as given.
            Assert.Equal(TimeSpan.FromHours(-5), W3CDateTime.Parse("2024-03-01T07:00Z".Replace("Z", "-05:00")).UtcOffset);
            // Text in another form, and month 13, are refused with FormatException.
            Assert.Throws<FormatException>(() => W3CDateTime.Parse("1 March 2024"));
            Assert.Throws<FormatException>(() => W3CDateTime.Parse("2024-13-01"));
        }
    }
}
