/*
 * Tests ToolBarBuilder through MenuBuilder, a subclass that declares its tools in its constructor
 * by wrapping each created tool in helpers. ClickAction attaches a handler that PerformClick runs,
 * Privilege ties the tool to a privilege, and Available adds a callback. The tests then check
 * captions, retranslation, availability under privileges and a licence, and argument errors.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Common.License;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Xunit;

namespace Program.Tests.P041
{
    public class ToolBarBuilderTests
    {
        private sealed class MenuBuilder : ToolBarBuilder<List<string>>
        {
            /// <summary>
            /// The Open caption is read through a lambda, so changing this field and calling
            /// PerformTranslation updates the caption.
            /// </summary>
            public string OpenCaption = "Open";
            public readonly ToolBase Open, Save, Menu;

            public MenuBuilder()
            {
                Open = ClickAction(app => app.Add("open"), CreateButtonTool("Open", () => OpenCaption, "File"));
                Save = Privilege(Privileges.CSP, ClickAction(app => app.Add("save"), CreateButtonTool("Save", () => "Save", "File", getToolTip: () => "Save it")));
                Menu = Privilege(Privileges.CSP, CreatePopupMenuTool("FileMenu", () => "File", "File"));
                // This callback always answers false, whatever the privileges or licence.
                Available((privileges, licence) => false, CreateStateButtonTool("Toggle", () => "Toggle", "View"));
            }

            /// <summary>
            /// Registers a second tool under the key "Open", which the builder rejects.
            /// </summary>
            public void AddOpenAgain() => ClickAction(app => { }, CreateButtonTool("Open", () => "Again", "File"));
        }

        public ToolBarBuilderTests()
        {
            // Runs before any Privileges object is used in a test.
            Privileges.Initialize(); // registers the privilege positions (once per process)
        }

        /// <summary>
        /// A licence that lists only the Practice product.
        /// </summary>
        private static PracticeLicenseData Licence() =>
            new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3 }, true, null) });

        [Fact]
        public void BuildsToolsThatRunTheirHandler()
        {
            var builder = new MenuBuilder();
            var app = new List<string>();

            // PerformClick returns true and runs the handler for a known key, and returns false
            // for an unknown one.
            Assert.True(builder.PerformClick("Open", app));
            Assert.True(builder.PerformClick("Save", app));
            Assert.False(builder.PerformClick("NoSuchTool", app));
            Assert.Equal(new[] { "open", "save" }, app);
            Assert.IsType<ButtonTool>(builder.Open);
            Assert.Equal("Open", builder.Open.SharedProps.Caption);
            Assert.Equal("File", builder.Open.SharedProps.Category);
            Assert.Equal("Save it", builder.Save.SharedProps.ToolTipText);
            // Tools start hidden until their availability is applied.
            Assert.False(builder.Open.SharedProps.Visible);
        }

        [Fact]
        public void TranslationRereadsTheCaptions()
        {
            var builder = new MenuBuilder();
            builder.OpenCaption = "Öffnen";
            builder.PerformTranslation();
            Assert.Equal("Öffnen", builder.Open.SharedProps.Caption);
        }

        [Fact]
        public void PrivilegesAndCallbacksDecideAvailability()
        {
            var builder = new MenuBuilder();
            var licence = Licence();

            Assert.Equal((int)Privileges.CSP, builder.Privilege("Save"));
            Assert.Null(builder.Privilege("FileMenu"));
            // Save is available with all privileges granted, and unavailable when they are denied
            // or missing.
            Assert.True(builder.Available("Save", new Privileges(true), licence));
            Assert.False(builder.Available("Save", new Privileges(false), licence));
            Assert.False(builder.Available("Save", null, licence));
            // Open has no privilege or callback, so there is no answer (null) rather than false.
            Assert.Null(builder.Available("Open", null, licence));
            Assert.Null(builder.Available("FileMenu", null, licence));
            // The callback's false wins even with every privilege granted.
            Assert.False(builder.Available("Toggle", new Privileges(true), licence));
        }

        [Fact]
        public void ErrorPaths()
        {
            var builder = new MenuBuilder();
            // A null key or a null licence is rejected.
            Assert.Throws<ArgumentNullException>(() => builder.Available(null, null, Licence()));
            Assert.Throws<ArgumentNullException>(() => builder.Available("Open", null, null));
            Assert.Throws<ArgumentException>(() => builder.AddOpenAgain());
        }
    }
}
