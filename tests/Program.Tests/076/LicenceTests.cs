/*
 * Opens the practice licence service over a temporary directory to check how it handles a missing
 * licence file and an expired one. Open builds the internal override type by reflection with the
 * practice data creator, product selector, trial retriever and a delegate that collects error
 * messages. This lets each test read what would be shown to the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Common.Services;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema.License;
using Xunit;

namespace Program.Tests.P076
{
    public class LicenceTests
    {
        private static LicenseService Open(string dir, List<string> messages)
        {
            // Registers the brand resources only if none are registered yet, so repeated opens in
            // one process skip it.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", CommonStrings.ResourceManager);
            var code = PracticeProductInformation.PracticeProductCode;
            // The part's own licence service (internal), with its real data creator, selector and trial fallback.
            var type = typeof(PracticeLicenseService).Assembly.GetType("TelveTro.Practice.Presentation.PracticeLicenseServiceOverride", true);
            // Arguments follow the order of the override's constructor: the directory, "DAT", the
            // product list, the three practice callbacks, then the error sink.
            return (LicenseService)Activator.CreateInstance(type, dir, "DAT",
                new[] { new ProductInformation(code, "Practice", new sbyte[] { 1, 2, 3, 4, 5, 6, 7 }, true, null) },
                (LicenseService.LicenseDataCreator)PracticeLicenseData.CreateCommonLicenseData,
                (LicenseService.PrimaryProductCodeSelector)PracticeLicenseData.SelectPrimaryProductCode,
                (LicenseService.TrialLicenseRetriever)PracticeLicenseData.RetrieveTrialLicense,
                (DisplayLicenseErrorMessageDelegate)((s, e) => messages.Add(e.Data)));
        }

        [Fact]
        public void AnAbsentLicenceLeavesOnlyTheTrialAndAnExpiredOneIsReported()
        {
            var code = PracticeProductInformation.PracticeProductCode;
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var messages = new List<string>();

            var absent = Open(dir, messages);
            Assert.False(absent.DoesLicenseExist(code));
            Assert.True(absent.GetLicense().IsProductTrial(code));
            // With no licence file, the demo firm id is the only one offered.
            Assert.Equal(new[] { LicenseService.DemoFirmId }, absent.GetFirmIds());

            // An unsigned licence file that expired in 2020.
            var data = new byte[512];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)' ';
            System.Text.Encoding.ASCII.GetBytes("SAMPLE FIRM").CopyTo(data, 0);
            System.Text.Encoding.ASCII.GetBytes("010120").CopyTo(data, 298);
            System.Text.Encoding.ASCII.GetBytes("  1234").CopyTo(data, 308);
            File.WriteAllBytes(Path.Combine(dir, code + "NAME.DAT"), data);
            // Messages from the first open are cleared so that messages[0] comes from reading this
            // file.
            messages.Clear();
            var expired = Open(dir, messages);
            Assert.EndsWith(" license is invalid.", messages[0]);
            // FirmId is set to the id written into the file before the expiry check.
            expired.FirmId = 1234;
            Assert.True(expired.GetLicense().IsExpired(code));
        }
    }
}
