/*
 * Tests for LicenseService, each opened on a new empty temporary folder with one product, PRAC.
 * The helper Open collects every message the service reports into a list, so each test can check
 * both what is thrown and what was reported. The tests cover three cases: a missing licence file,
 * a licence file that no key signed, and what a trial retriever changes. A last test covers the
 * arguments the service turns down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Common.Services;
using Xunit;

namespace Program.Tests.P002
{
    public class LicenseServiceTests
    {
        private static readonly sbyte[] Key = { 1, 2, 3, 4, 5, 6, 7 };
        private static readonly ProductInformation[] Practice = { new ProductInformation("PRAC", "Practice", Key, true, null) };

        private static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static LicenseService Open(string dir, List<string> messages, LicenseService.TrialLicenseRetriever trials = null,
            IEnumerable<ProductInformation> products = null)
        {
            // BrandManager is static, so a brand is registered only when none is yet, and later
            // tests reuse it.
            if (BrandManager.ResourceManager == null) BrandManager.Register("CS", CommonStrings.ResourceManager);
            return new LicenseService(dir, "DAT", products ?? Practice, p => new CommonLicenseData(p), found => "PRAC", trials,
                (s, e) => messages.Add(e.Data), () => CultureInfo.InvariantCulture, () => CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AnAbsentOrExpiredLicenceIsRefused()
        {
            var messages = new List<string>();
            var absent = Assert.Throws<LicensingException>(() => Open(NewFolder(), messages));
            Assert.Contains("No valid licenses were found.", absent.Message);
            // With no trial retriever, a missing licence gives exactly one message as well as the
            // exception.
            Assert.Single(messages);

            // A licence file that expired in 2020 and that no key signed.
            var dir = NewFolder();
            // A 512-byte record filled with spaces, with the firm name at offset 0, a date at 298
            // and a number at 308; the second message shows this file was read and refused.
            var data = new byte[512];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)' ';
            Encoding.ASCII.GetBytes("SAMPLE FIRM").CopyTo(data, 0);
            Encoding.ASCII.GetBytes("010120").CopyTo(data, 298);
            Encoding.ASCII.GetBytes("  1234").CopyTo(data, 308);
            File.WriteAllBytes(Path.Combine(dir, "PRACNAME.DAT"), data);
            messages.Clear();
            Assert.Throws<LicensingException>(() => Open(dir, messages));
            Assert.EndsWith(" license is invalid.", messages[0]);
            Assert.StartsWith("No valid licenses were found.", messages[1]);
        }

        [Fact]
        public void WithoutALicenceOnlyATrialRemains()
        {
            var messages = new List<string>();
            // The retriever gives null for every code, yet the service still opens and offers only
            // a trial.
            var service = Open(NewFolder(), messages, code => null);

            Assert.EndsWith(" license is invalid.", Assert.Single(messages));
            Assert.False(service.DoesLicenseExist("PRAC"));
            Assert.True(service.GetLicense().IsProductTrial("PRAC"));
            Assert.Equal(new[] { LicenseService.DemoFirmId }, service.GetFirmIds());
        }

        [Fact]
        public void ItRejectsWhatItDoesNotKnow()
        {
            var messages = new List<string>();
            var service = Open(NewFolder(), messages, code => null);
            Assert.Throws<ArgumentException>(() => service.DoesLicenseExist("XYZ"));
            Assert.Throws<KeyNotFoundException>(() => service.FirmId = 5);
            // A folder that does not exist is refused when the service is built.
            Assert.Throws<ArgumentException>(() => Open(Path.Combine(NewFolder(), "missing"), messages));
            // The same product with its fourth argument set to false is refused when the service
            // is built.
            Assert.Throws<ArgumentException>(() => Open(NewFolder(), messages, null,
                new[] { new ProductInformation("PRAC", "Practice", Key, false, null) }));
        }
    }
}
