/*
 * Runs the built program under mono as a child process with a fresh XDG_DATA_HOME. It expects the
 * process to end by itself within a minute, with exit code 0 and a log holding one info line and
 * no error. Exe walks up from the test's base directory to find the build output, and the
 * installation-settings test reuses it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests.P007
{
    public class StartTests
    {
        /// <summary>The built program beside the test's own build (NNN_Name/bin/Debug/net48 under the tree's root).</summary>
        internal static string Exe()
        {
            // Checks each ancestor folder in turn, nearest first, so the closest match wins.
            // Reaching the root without a match throws FileNotFoundException.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string exe = Path.Combine(dir.FullName, "007_TelveTroPractice", "bin", "Debug", "net48", "TelveTro.Practice.exe");
                if (File.Exists(exe)) return exe;
            }
            throw new FileNotFoundException("007 is not built.");
        }

        [Fact]
        public void AnUnlicensedCopyStopsAtTheLicenceCheckBeforeAnyWindow()
        {
            string home = Path.Combine(Path.GetTempPath(), "t007-" + Guid.NewGuid().ToString("N"));
            // The path is quoted so that spaces in it reach mono as one argument. Redirecting
            // output requires UseShellExecute to be false.
            var info = new ProcessStartInfo("mono", "\"" + Exe() + "\"") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            // Lets mono resolve Windows-style paths, including backslashes and differences in
            // case.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["XDG_DATA_HOME"] = home;   // the program's log folder
            try
            {
                using (var start = Process.Start(info))
                {
                    // Both streams are drained without waiting, so a full pipe buffer cannot stall
                    // the child until the timeout. The text is discarded.
                    start.StandardOutput.ReadToEndAsync();
                    start.StandardError.ReadToEndAsync();
                    // 60000 ms is one minute.
                    bool ended = start.WaitForExit(60000);
                    // Kills a process that is still running, so it does not outlive the test.
                    if (!ended) start.Kill();
                    Assert.True(ended, "the program kept running: something opened past the licence check");
                    // Refused licence: PracticeStart ends the program quietly (no dialog, no error in the log).
                    Assert.Equal(0, start.ExitCode);
                }
                // The log sits under the temporary XDG_DATA_HOME, so it holds only this run's
                // lines.
                string log = File.ReadAllText(Path.Combine(home, "TelveTro", "Practice CS", "log.txt"));
                Assert.Contains("INFO: Practice Started", log);
                Assert.DoesNotContain("ERROR", log);
                // Exactly one non-empty line, so the start message is the only entry written.
                Assert.Single(log.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                // Removes the temporary log folder whether or not the assertions passed.
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }
    }
}
