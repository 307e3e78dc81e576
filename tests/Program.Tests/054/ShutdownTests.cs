/*
 * Runs the shutdown program's entry point in-process with the given arguments and checks its exit
 * code. The first test writes an executable shell script that records its arguments, names a
 * process that cannot be running, and then waits up to ten seconds (100 × 100 ms) for the marker
 * file.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Program.Tests.P054
{
    public class ShutdownTests
    {
        private static int Run(params string[] args) => (int)EntryPoint.Run("TelveTro.Common.Shutdown", args);

        [Fact]
        public void WithNoSuchProcessRunningItStartsTheGivenProgramWithItsArguments()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "start.sh");
            string marker = Path.Combine(folder, "started.txt");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + marker + "\n");
            File.SetAttributes(script, FileAttributes.Normal);
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();

            // The "w=1" option is not passed to the started program, so the marker holds just "a
            // b".
            Assert.Equal(0, Run("noSuchProcess" + Guid.NewGuid().ToString("N"), script, "a", "w=1", "b"));
            for (int i = 0; i < 100 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.Equal("a b", File.ReadAllText(marker).Trim());
        }

        [Fact]
        public void BadArgumentsGiveTheirExitCodes()
        {
            // No arguments, or only a w= option, give 1. An empty or non-numeric w= gives 4, and a
            // program file that does not exist gives 2.
            Assert.Equal(1, Run());
            Assert.Equal(1, Run("w=5"));
            Assert.Equal(4, Run("someProcess", "w="));
            Assert.Equal(4, Run("someProcess", "w=soon"));
            Assert.Equal(2, Run("noSuchProcess" + Guid.NewGuid().ToString("N"), "/no/such/file.exe"));
        }
    }
}
