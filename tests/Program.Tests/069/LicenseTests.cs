/*
 * Checks licence files and the licence registry using a 512-byte file filled with spaces, with a
 * firm name and an expiration field written in but no signature. Such a licence is not valid, but
 * its expiration is still read. The registry ties licences to known product codes and treats a
 * product with no licence as a trial.
 */
using System;
using System.IO;
using System.Text;
using TelveTro.Common.License;
using Xunit;

namespace Program.Tests.P069
{
    public class LicenseTests
    {
        /// <summary>
        /// Passed both to each licence and to the product information.
        /// </summary>
        private static readonly sbyte[] Key = { 1, 2, 3, 4, 5, 6, 7 };

        /// <summary>A 512-byte licence file whose fields are filled but which no key signed.</summary>
        private static string WriteUnsignedLicenseFile(string expiration)
        {
            var data = new byte[512];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)' ';
            Encoding.ASCII.GetBytes("SAMPLE FIRM").CopyTo(data, 0);
            // The expiration text goes at offset 298, where the licence reads it, as the
            // ExpirationDate check shows.
            Encoding.ASCII.GetBytes(expiration).CopyTo(data, 298);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllBytes(file, data);
            return file;
        }

        [Fact]
        public void AnExpiredLicenseFileIsRefused()
        {
            var license = new ZenlelixLicense(WriteUnsignedLicenseFile("010120"), Key);
            var data = new CommonLicenseData(new[] { new ProductInformation("PRAC", "Practice", Key, true, null) });
            // Added under lower-case "prac" yet found below under "PRAC", and adding "PRAC" again
            // is refused, so product codes match regardless of case.
            data.AddLicense("prac", license);

            Assert.False(license.Valid);
            Assert.Equal(new DateTime(2020, 1, 1), license.ExpirationDate);
            Assert.True(license.Expired);
            Assert.True(data.IsExpired("PRAC"));
            Assert.Throws<InvalidOperationException>(() => data.AddLicense("PRAC", license));
            // A code that is not among the registry's products is refused.
            Assert.Throws<InvalidOperationException>(() => data.AddLicense("OTHER", license));
        }

        [Fact]
        public void AProductWithoutALicenseCountsAsATrial()
        {
            var data = new CommonLicenseData(new[] { new ProductInformation("PRAC", "Practice", Key, true, null) });
            // This overload takes the file's bytes rather than its path.
            var noExpiry = new ZenlelixLicense(File.ReadAllBytes(WriteUnsignedLicenseFile("999999")), Key);

            // With no licence added, the product counts as a trial and not as expired.
            Assert.True(data.IsProductTrial("PRAC"));
            Assert.False(data.IsExpired("PRAC"));
            Assert.False(noExpiry.IsExpiring);
            // A registry needs at least one product.
            Assert.Throws<ArgumentException>(() => new CommonLicenseData(new ProductInformation[0]));
        }
    }
}
