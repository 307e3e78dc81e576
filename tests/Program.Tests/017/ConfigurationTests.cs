/*
 * Writes a local ini and a network ini into a unique temporary folder, then reads the
 * configuration with an override dictionary. Each assertion shows which source wins for a setting:
 * overrides first, then the local ini, then the network ini, then the caller's default.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using TelveTro.Common;
using Xunit;

namespace Program.Tests.P017
{
    [Collection("P017 statics")]
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsAreReadFromOverridesThenTheLocalIniThenTheNetworkIni()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "net"));
            // The value 1 sits under [other], so only the [appSettings] value of 90 counts, spaces
            // around = included. The relative folder net is resolved against the installation
            // folder.
            File.WriteAllText(Path.Combine(folder, "Local.ini"),
                "; local installation\r\n[other]\r\nSqlCommandTimeoutSeconds=1\r\n[appSettings]\r\nSqlCommandTimeoutSeconds = 90\r\nKeepAlive=false\r\nNetworkInstallationFolder=net\r\n");
            File.WriteAllText(Path.Combine(folder, "net", "NetworkInstallation.ini"),
                "[appSettings]\r\nSqlCommandTimeoutSeconds=45\r\nSqlConnectionTimeoutSeconds=30\r\nMaxEmailsToSearch=12a\r\n");
            var overrides = new StringDictionarySettingReader(folder, new StringDictionary { { "LocalInstallationIni", "Local.ini" }, { "KeepAlive", "TRUE" } });

            AppConfigFile.ReadConfiguration("Company", "Product", overrides, null);

            // KeepAlive is false in the local ini but TRUE in the overrides, and the override
            // wins.
            Assert.True(AppConfigFile.KeepAlive);
            Assert.Equal(90, AppConfigFile.SqlCommandTimeoutSeconds);
            // Only the network ini sets this value, so it comes through; its 45 for the command
            // timeout loses to the local 90.
            Assert.Equal(30, AppConfigFile.SqlConnectionTimeoutSeconds);
            Assert.Equal(Path.Combine(folder, "net"), AppConfigFile.NetworkInstallationFolder);
            Assert.Equal("fallback", AppConfigFile.GetKeyData("NotSetAnywhere", "fallback"));
            // The network value 12a does not parse as a number, and the result is 0.
            Assert.Equal(0, AppConfigFile.MaxEmailsToSearch);
        }
    }
}
