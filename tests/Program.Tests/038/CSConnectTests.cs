/*
 * Tests of the CSConnect licence and update code against a temporary application directory. Each
 * test instance creates its own temporary root with a lic folder and a PCSvers.dat naming the
 * product and the installed version, and hands it to the code through the AppInfo stub. Dispose
 * deletes that root. The "CS" brand is registered when another brand is active, and one test swaps
 * in NamedBrand and restores the previous resource manager in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.CSConnectMui;
using Xunit;

namespace Program.Tests.P038
{
    public class CSConnectTests : IDisposable
    {
        /// <summary>
        /// Stub for the application information: the three directories are settable per test, and
        /// the licence extension and world are fixed.
        /// </summary>
        private sealed class AppInfo : IApplicationInformation
        {
            public string ApplicationBaseDirectory { get; set; }
            public string ApplicationModificationDirectory { get; set; }
            public string LicenseDirectory { get; set; }
            public string LicenseExtension => ".lic";
            public int ConnectWorld => CSConnectWorld.PracticeCSWorld;
            public string Jwt => string.Empty;
        }

        /// <summary>
        /// Returns "Product" for every resource name, so any text the code reads through the brand
        /// comes back as "Product".
        /// </summary>
        private sealed class NamedBrand : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => "Product";
        }

        /// <summary>
        /// The "N" Guid format gives every test instance its own folder, so files written by one
        /// test never appear in another.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "cscon" + Guid.NewGuid().ToString("N"));
        private readonly AppInfo _info;

        public CSConnectTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "lic"));
            _info = new AppInfo { ApplicationBaseDirectory = _root, ApplicationModificationDirectory = Path.Combine(_root, "mod"), LicenseDirectory = Path.Combine(_root, "lic") };
            // First line is the product, second the installed version 2024.1.0.
            // GetProductCodeVersions reports this version, and IsUnappliedUpdate compares update
            // names against it.
            File.WriteAllText(Path.Combine(_root, "PCSvers.dat"), "Practice\n2024.1.0\n");
            // Falls back to CommonStrings when no resource manager has been registered yet.
            if (BrandManager.BrandId != "CS") BrandManager.Register("CS", BrandManager.ResourceManager ?? CommonStrings.ResourceManager);
        }

        /// <summary>
        /// A recursive delete also removes files a test wrote, such as csiupd.exe.
        /// </summary>
        public void Dispose() { Directory.Delete(_root, true); }

        [Fact]
        public void InitialLicencesAreRefusedAndNothingIsWritten()
        {
            Assert.False(InitialLicenseRetrieval.ChooseFirmForInitialLicenses(_info, "F1", "12345", new StringBuilder(), new StringBuilder(), "en"));
            Assert.False(InitialLicenseRetrieval.GetInitialLicenses(_info, "F1", "12345", "F1", "12345", new List<string> { "PCS:2024.1.0" }, "en"));

            // Even after the download call, the lic folder stays empty and no connection method or
            // downloadable version is reported.
            Connect.DownloadInitialLicenses(_info, "F1", "12345", new[] { "PCS" }, false, "en");

            Assert.Empty(Directory.GetFiles(_info.LicenseDirectory));
            Assert.Equal(LocalCSConnect.NoConnectionMethod, Connect.GetConnectionMethod(_info));
            Assert.Empty(Connect.GetProductVersionsAvailableForDownload(_info, new[] { "PCS" }));
        }

        [Fact]
        public void UpdateArchivesCountOnlyWhenNewerThanTheInstalledVersion()
        {
            var session = new CSConnectSession(_info);
            // The version comes from the file name: PCS2024-2-0 gives 2024.2.0, with the hyphens
            // read as dots.
            Assert.Equal("2024.2.0", CSConnectSession.GetVersionFromUpdateName(@"C:\App\updates\PCS2024-2-0.zpd"));
            // An "L" prefix names the licence product, and underscores separate its version just
            // as hyphens do.
            Assert.Equal("License", CSConnectSession.GetProductCodeFromUpdateName(@"C:\App\updates\L2024_1_1.zpd"));
            // 2024.2.0 is newer than the installed 2024.1.0 and counts. The same version does not
            // count, nor does a product outside the list, while a licence update counts even with
            // an empty product list.
            Assert.True(session.IsUnappliedUpdate(@"C:\App\updates\PCS2024-2-0.zpd", new[] { "PCS" }));
            Assert.False(session.IsUnappliedUpdate(@"C:\App\updates\PCS2024-1-0.zpd", new[] { "PCS" }));
            Assert.False(session.IsUnappliedUpdate(@"C:\App\updates\PCS2024-2-0.zpd", new[] { "ACS" }));
            Assert.True(session.IsUnappliedUpdate(@"C:\App\updates\L2024-1-1.zpd", new string[0]));
            // ACS has no installed version in PCSvers.dat, so only PCS is listed.
            Assert.Equal(new List<string> { "PCS:2024.1.0" }, session.GetProductCodeVersions(new[] { "PCS", "ACS" }));
        }

        [Fact]
        public void TheConnectDialogForATrialOffersNoApplyChoiceUntilShown()
        {
            // Kept so the finally block can put the previous brand back for later tests.
            ResourceManager brand = BrandManager.ResourceManager;
            BrandManager.Register("CS", new NamedBrand()); // forms take their title from the brand
            try
            {
                using (var form = new TelveTro.Common.CSConnectMui.Presentation.CSConnectForm(_info, "F1", new[] { "PCS" }, true))
                {
                    Assert.NotNull(form.Icon);
                    Assert.Equal("Product", LocalCSConnect.ProductName);
                    // Before the dialog is shown, none of its choices is set.
                    Assert.False(form.ApplyUpdate || form.ConnectNow || form.Licenses);
                    form.HideLicenseUi();
                }
            }
            finally
            {
                BrandManager.Register("CS", brand);
            }
        }

        [Fact]
        public void ApplyUpdatesStartsTheShutdownProgramOnlyWhenAnUpdaterIsInstalled()
        {
            // Guards against a real shutdown program beside the test runner being launched by the
            // second ApplyUpdates call.
            string shutdown = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "TelveTro.Common.Shutdown.exe");
            Assert.False(File.Exists(shutdown), "the test must not start a real shutdown next to the runner");
            var session = new CSConnectSession(_info);

            // With no csiupd.exe in the application directory, ApplyUpdates returns without
            // starting anything.
            session.ApplyUpdates("fr-CA"); // no updater: nothing is started

            // An empty csiupd.exe is enough to count as an installed updater. The shutdown program
            // it then goes for is absent, so the start fails.
            File.WriteAllText(Path.Combine(_root, "csiupd.exe"), string.Empty);
            Assert.Throws<Win32Exception>(() => session.ApplyUpdates("en")); // it goes for the shutdown program beside the running one
        }
    }
}
