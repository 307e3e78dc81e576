/*
 * Checks that the main window's module menus stay hidden under a licence that holds only the
 * Practice product. Also checks how conversion texts map to schema keys, and that menu captions
 * come from the embedded strings. MainMenuTests builds the private Tools class by reflection,
 * configures it on a toolbars manager, and asks it whether tools are available. Brand and
 * privileges must be set up before Configure runs.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Practice.Presentation.Main;
using TelveTro.Practice.Presentation.Main.Import;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using Xunit;

namespace Program.Tests.P025
{
    public class MainTests
    {
        /// <summary>
        /// The licence lists only the Practice product code, so any check needing another product
        /// finds nothing to allow it.
        /// </summary>
        private static PracticeLicenseData PracticeOnlyLicence() =>
            new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3 }, true, null) });

        [Fact]
        public void UnlicensedModulesKeepTheirMenusHidden()
        {
            var licence = PracticeOnlyLicence();

            // The first argument is null in every call, so only the licence is left to decide
            // availability.
            Assert.False(ToolAvailability.ClientManagement(null, licence));
            Assert.False(ToolAvailability.ProjectManagementOrStaffManagement(null, licence));
            Assert.False(ToolAvailability.AddClientManagementItems(null, licence));
            Assert.False(ToolAvailability.TimeAndExpenseEntry(null, licence));
            Assert.False(ToolAvailability.Administrator(null, licence));
        }

        [Fact]
        public void ConversionTargetDateMethodsMapToTheirKeys()
        {
            Assert.Equal(TargetDateMethod.AfterReceivedDate, KeyCache.FindTargetDateMethodKey("After received date"));
            Assert.Equal(TargetDateMethod.BeforeDueDate, KeyCache.FindTargetDateMethodKey("Before due date"));
            // An unknown text gives back KeyCache.InvalidKey here, while the administrative
            // activity lookup below throws instead.
            Assert.Equal(KeyCache.InvalidKey, KeyCache.FindTargetDateMethodKey("Sometime"));
        }

        [Fact]
        public void UnknownAdministrativeActivityTypeStopsTheRow()
        {
            Assert.Equal(AdministrativeActivityType.AccruableBenefit, KeyCache.FindAdministrativeActivityTypeKey("Accruable Benefit"));
            // "Holiday" is not a known administrative activity type, so the lookup throws
            // ArgumentOutOfRangeException rather than returning a marker key.
            Assert.Throws<ArgumentOutOfRangeException>(() => KeyCache.FindAdministrativeActivityTypeKey("Holiday"));
        }

        [Fact]
        public void MenuCaptionsComeFromTheEmbeddedStrings()
        {
            Assert.False(string.IsNullOrEmpty(MainStrings.MainApp_FileNewFirmMenu));
            // Format puts the firm name into the caption text, so the name must appear in the
            // result.
            Assert.Contains("Practice", StringFormatter.Format(MainStrings.MainApp_FileCloseFirmMenu, "Practice"));
        }
    }
}

namespace Program.Tests.P025
{
    public class MainMenuTests
    {
        /// <summary>
        /// Answers every lookup with the resource name itself, so brand strings are never missing
        /// when Configure reads them.
        /// </summary>
        private sealed class NamedBrand : System.Resources.ResourceManager
        {
            public override string GetString(string name, System.Globalization.CultureInfo culture) => name;
        }

        [Fact]
        public void MenusAreGatedByPrivilegeAndLicence()
        {
            // A brand is registered only when none is in place yet, so a brand set by an earlier
            // test in the process is kept.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", new NamedBrand());
            // Privileges are initialised before Configure, because the tools are built and checked
            // against them.
            TelveTro.PracticeSchema.Privileges.Initialize();
            var toolsType = typeof(MainApp).GetNestedType("Tools", System.Reflection.BindingFlags.NonPublic);
            // Passing true lets Activator call the nested class's non-public constructor.
            dynamic tools = Activator.CreateInstance(toolsType, true);
            var manager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager();
            TelveTro.PracticeSchema.Settings.UserPreferences.AvailableStartupWindows.Clear();   // the tools list each startup window once per process
            // Configure fills the given manager with the tools, which the assertions below then
            // look up by key.
            toolsType.GetMethod("Configure").Invoke(tools, new object[] { manager });
            var licence = new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3 }, true, null) });

            Assert.True(manager.Tools.Exists("FileRequestFilesFromContact"));
            // A privileged tool is refused without privileges; the client portal tools also need the licence.
            Assert.False((bool?)toolsType.GetMethod("Available").Invoke(tools, new object[] { "FileRestore", null, licence }));
            // Invoke returns a boxed value, and the cast to bool? lets Assert.False accept it.
            Assert.False((bool?)toolsType.GetMethod("Available").Invoke(tools, new object[] { "FileRequestFilesFromContact", null, licence }));
        }
    }
}
