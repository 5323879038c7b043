/*
 * Runs ProductStatisticsHelper.exe as its own process, the way an installer would, and checks the
 * files it leaves under CommonApplicationData in a folder named after a unique app name. Dispose
 * removes that folder. Run is shared with the Restarter tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using AppLib;
using Xunit;

namespace Tests
{
    /// <summary>The installer's helper, run as the installer runs it.</summary>
    public class ProductStatisticsHelperTests : IDisposable
    {
        /// <summary>
        /// A unique app name, so the helper works in a folder no real product uses.
        /// </summary>
        private readonly string _app = "HelperTest" + Guid.NewGuid().ToString("N");
        private readonly string _folder;

        public ProductStatisticsHelperTests()
        {
            _folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _app);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Starts the program from the test output folder and returns everything it wrote to
        /// standard output. Under Mono the mono launcher runs it, with the path quoted. Arguments
        /// are joined with plain spaces, so callers must quote any that contain spaces.
        /// </summary>
        internal static string Run(string exe, params string[] args)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : path, (mono ? "\"" + path + "\" " : "") + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(info))
            {
                // Output is read to the end before WaitForExit, so a child that fills the output
                // pipe cannot block both processes.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Gives null when DeserializeConfig finds no config, otherwise the stored consent flag.
        /// </summary>
        private bool? Consent()
        {
            bool enabled = false;
            return ProductStatistics.DeserializeConfig(_folder, ref enabled) ? enabled : (bool?)null;
        }

        [Fact]
        public void InstallWritesConsentAndUrlAndUninstallDeletesThem()
        {
            string output = Run("ProductStatisticsHelper.exe", "-install", _app, "1");
            Assert.Contains("ProductStatisticsHelper started.", output);
            Assert.Contains("Success", output);
            Assert.True(Consent());
            Assert.Equal("http://localhost/", File.ReadAllText(ProductStatistics.GetConfigUrlFilePath(_folder)));

            Assert.Contains("Success", Run("ProductStatisticsHelper.exe", "-install", _app, "0"));
            Assert.False(Consent());

            // A stats file is added so that uninstall is shown to delete it along with the
            // helper's own files.
            File.WriteAllText(ProductStatistics.GetStatsConfig(_folder), "x");
            Assert.Contains("Success", Run("ProductStatisticsHelper.exe", "-uninstall", _app));
            Assert.Empty(Directory.GetFiles(_folder));
            // A second uninstall with nothing left to delete still reports Success.
            Assert.Contains("Success", Run("ProductStatisticsHelper.exe", "-uninstall", _app));
        }

        /// <summary>
        /// Covers a missing consent value, a missing app name and an unknown switch. {0} becomes
        /// the app name.
        /// </summary>
        [Theory]
        [InlineData("-install {0}")]
        [InlineData("-uninstall")]
        [InlineData("-frobnicate {0}")]
        public void WrongCallsChangeNothing(string args)
        {
            string output = Run("ProductStatisticsHelper.exe", string.Format(args, _app));
            Assert.Contains("Invalid params", output);
            Assert.DoesNotContain("Success", output);
            // A refused call must not even create the app's folder.
            Assert.False(Directory.Exists(_folder));
        }
    }
}
