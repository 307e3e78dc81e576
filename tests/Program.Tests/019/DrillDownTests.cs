/*
 * Covers the report class factory that maps layout drill-down names to handler classes. It checks
 * loading the factory by reflection, creating a handler for each known name, refusing other names,
 * and the error raised when the factory has no assembly to search. Configuration reads a
 * non-public property by reflection so a test can compare the name each handler was set up with.
 */
using System;
using System.Reflection;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.DrillDown;
using Xunit;

namespace Program.Tests.P019
{
    public class DrillDownTests
    {
        // The drill-down names a report layout's text box can carry (its DrillDownType).
        private static readonly string[] Names =
            { "DrillDownToDialog", "DrillDownToInvoice", "DrillDownToLedgerEntry", "DrillDownToScreen", "DrillDownToReport" };

        // CustomReport checks this against the layout's DrillDownType before building a drill-down.
        private static string Configuration(DrillDownBase drillDown) =>
            (string)typeof(DrillDownBase).GetProperty("DrillDownConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(drillDown);

        [Fact]
        public void Reports_LoadTheDrillDownFactoryByAssemblyName()
        {
            // The factory is expected to be created by reflection, with ContainingAssembly set to
            // the assembly that holds the factory type.
            IModuleReportClassFactory factory = ReportExtensionReflectionMethods.CreatePCSReportClassFactory();

            Assert.IsType<PCSReportClassFactory>(factory);
            Assert.Equal("Practice CS", factory.Name);
            Assert.Same(typeof(PCSReportClassFactory).Assembly, factory.ContainingAssembly);
        }

        [Fact]
        public void EachName_GivesAHandlerConfiguredUnderThatName()
        {
            var factory = new PCSReportClassFactory();
            // For every name, the factory must report that it can create the class, the handler
            // must hold that name as its configuration, and the handler must accept a hyperlink.
            // The name is the assertion message, so a failure shows which name broke.
            foreach (string name in Names)
            {
                Assert.True(factory.CanCreateDrillDownClass(name), name);
                DrillDownBase drillDown = factory.CreateDrillDownClass(name);
                Assert.Equal(name, Configuration(drillDown));
                Assert.True(factory.CanHandleHyperlink("link", drillDown), name);
            }
            // The screen drill-down is found under a shorter name than its class.
            Assert.Equal("DrillDownToScreenLink", factory.CreateDrillDownClass("DrillDownToScreen").GetType().Name);
        }

        /// <summary>
        /// Matching is case-sensitive and by drill-down name, not class name. A lower-cased name,
        /// the screen handler's class name and an empty string are all refused, and creating one
        /// throws NotSupportedException.
        /// </summary>
        [Theory]
        [InlineData("drilldowntoreport")]
        [InlineData("DrillDownToScreenLink")]
        [InlineData("")]
        public void OtherNames_AreRefused(string name)
        {
            var factory = new PCSReportClassFactory();

            Assert.False(factory.CanCreateDrillDownClass(name));
            Assert.Throws<NotSupportedException>(() => factory.CreateDrillDownClass(name));
        }

        [Fact]
        public void LayoutLookup_WithoutAnAssembly_NamesTheCaller()
        {
            // Clearing ContainingAssembly leaves the layout lookup nothing to search. The expected
            // MemberAccessException message includes the name of the method that was called.
            var factory = new PCSReportClassFactory { ContainingAssembly = null };

            var e = Assert.Throws<MemberAccessException>(() => factory.CanCreateCustomReportLayout("Aging.xml"));
            Assert.Contains("CanCreateCustomReportLayout", e.Message);
        }
    }
}
