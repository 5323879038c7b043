/*
 * Runs Restarter.exe with a process id and a program path, and checks that it starts the program
 * only after that process has ended. A non-numeric id must print usage instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class RestarterTests
    {
        [Fact]
        public void StartsTheProgramAfterTheProcessHasEnded()
        {
            string folder = Path.Combine(Path.GetTempPath(), "restart" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string marker = Path.Combine(folder, "started");
            string program = Path.Combine(folder, "program.sh");
            // The program is a shell script that touches a marker file, so its start can be
            // observed. The test needs sh, chmod and sleep.
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x '" + program + "'").WaitForExit();

            using (var running = Process.Start("sleep", "1"))
            {
                ProductStatisticsHelperTests.Run("Restarter.exe", running.Id.ToString(), "\"" + program + "\"");
                // Run returns only when Restarter has exited, so the sleep having ended shows that
                // Restarter waited for it.
                Assert.True(running.HasExited);
            }
            // The script runs on its own, so the test polls up to 10 seconds for the marker.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(marker), 10000));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WrongArgumentsStartNothing()
        {
            Assert.Contains("Usage", ProductStatisticsHelperTests.Run("Restarter.exe", "notapid", "x"));
        }
    }
}
