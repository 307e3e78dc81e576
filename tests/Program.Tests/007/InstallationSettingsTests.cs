/*
 * Reads the built program's configuration inside a separate AppDomain whose ConfigurationFile is
 * the exe's .config, so it reads the same settings the program reads at start. The callback stores
 * the installation folder and the data source count as domain data. The test reads that data back
 * after DoCallBack and before the domain is unloaded.
 */
using System;
using System.IO;
using TelveTro.Common;
using TelveTro.PracticeSchema.Online;
using Xunit;

namespace Program.Tests.P007
{
    public class InstallationSettingsTests
    {
        /// <summary>Run in a domain whose configuration file is the built exe's, as the start's own domain is.</summary>
        private static void ReadAsTheStart()
        {
            AppConfigFile.ReadConfiguration("TelveTro", "Practice CS", null, null);
            // Only the row count leaves the domain; SetData carries the int and the folder string,
            // which can cross domain boundaries.
            var sources = new ConnectionManager().OpenDataSourceList().Tables["Data_Source"];
            AppDomain.CurrentDomain.SetData("installation", AppConfigFile.NetworkInstallationFolder);
            AppDomain.CurrentDomain.SetData("sources", sources.Rows.Count);
        }

        [Fact]
        public void TheBuiltExesFolderHoldsTheInstallationSettingsAndDataSourcesTheStartReads()
        {
            string exe = StartTests.Exe();
            // ApplicationBase stays the test's own folder, so the test assembly and its references
            // can load in the new domain.
            var domain = AppDomain.CreateDomain("start", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = exe + ".config" });
            try
            {
                domain.DoCallBack(ReadAsTheStart);

                // Both paths go through GetFullPath, so a relative form or a trailing separator
                // does not make the comparison fail.
                Assert.Equal(Path.GetFullPath(Path.GetDirectoryName(exe)), Path.GetFullPath((string)domain.GetData("installation")));
                Assert.Equal(1, domain.GetData("sources"));
            }
            finally
            {
                // Unloaded in finally, so the domain goes away even when an assertion throws.
                AppDomain.Unload(domain);
            }
        }
    }
}
