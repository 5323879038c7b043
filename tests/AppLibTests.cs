/*
 * Tests AppLib's XML settings provider, the main window's repository of connection settings and
 * culture, the shared localized strings, statistics logging that depends on consent, and the
 * one-shot SynchCommand. Each test gets its own temporary folder, created in the constructor and
 * deleted in Dispose. The statistics test points ProductStatistics at that folder, and Dispose
 * calls Start again with nulls before the folder is removed.
 */
using System;
using System.Globalization;
using System.IO;
using AppLib;
using AppLib.Connect;
using AppLib.Settings;
using ControlPanel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A settings type with one known default. The provider test expects Name to stay "default"
    /// when the stored file is unreadable, and expects the saved file to be named TestSettings.xml
    /// after this type.
    /// </summary>
    public class TestSettings
    {
        public string Name { get; set; } = "default";
    }

    /// <summary>Settings, connection settings, language and statistics as the programs keep them.</summary>
    public class AppLibTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so each test gets a fresh folder
        /// with a unique name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "applib" + Guid.NewGuid().ToString("N"));

        public AppLibTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            ProductStatistics.Start(null, null, null);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void AppConfigProviderKeepsSettingsInTheConfigFolder()
        {
            // The first folder of the config path that is missing now is the one this test creates.
            string created = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Walks CommonApplicationData, then LiftIntercom, LiftIntercom and AppLib, stopping at
            // the first level that does not exist. If only LiftIntercom exists, created ends as
            // that path plus a second LiftIntercom. If every level exists, created is the full
            // path.
            foreach (string part in new[] { "LiftIntercom", "LiftIntercom", "AppLib" })
                if (!Directory.Exists(created = Path.Combine(created, part)))
                    break;
            // False only when some level of the path was missing before this test, so the finally
            // block deletes only folders the test itself caused.
            bool existed = Directory.Exists(created);
            // Reading this property is expected to create the folder, as the next assertion
            // checks.
            string folder = CommonSettings.ProgramConfigCompanyAndProductAndAppPath;
            Assert.True(Directory.Exists(folder));
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), folder);
            // Puts text that is not XML into the settings file, so the next read must fall back to
            // the defaults rather than fail.
            File.WriteAllText(AppConfigProvider<TestSettings>.FilePath, "not xml");
            try
            {
                Assert.Equal("default", AppConfigProvider<TestSettings>.GetConfigData.Name);
                AppConfigProvider<TestSettings>.GetConfigData.Name = "changed";
                AppConfigProvider<TestSettings>.SaveConfigData();
                // Reads the saved file back by its own path. This checks that the provider's
                // FilePath is TestSettings.xml inside the config folder.
                Assert.Equal("changed", XmlFile.Load<TestSettings>(Path.Combine(folder, "TestSettings.xml")).Name);
            }
            finally
            {
                File.Delete(AppConfigProvider<TestSettings>.FilePath);
                if (!existed)
                    Directory.Delete(created, true);
            }
        }

        [Fact]
        public void ConnectionSettingsAndCultureAreKeptAcrossRuns()
        {
            string config = Path.Combine(_folder, "mainWindow.config");
            var repository = new MainWindowRepository(config);
            Assert.Equal("en-US", repository.MainWindow.CultureInfo);
            Assert.Equal("localhost", repository.ConnectTcpRepository.Host);
            repository.MainWindow.CultureInfo = "cs-CZ";
            repository.ConnectTcpRepository.Host = "server1";
            repository.ConnectTcpRepository.Port = 7100;
            repository.ConnectRepository.Username = "admin";
            repository.ConnectRepository.Password = "secret";
            // Only the two connection repositories are saved explicitly. The culture is expected
            // to survive through Dispose, since the new repository reads cs-CZ.
            repository.ConnectTcpRepository.SaveToFile();
            repository.ConnectRepository.SaveToFile();
            repository.Dispose();

            var next = new MainWindowRepository(config);
            // The new repository's connection settings hold their defaults until LoadFromFile is
            // called.
            next.ConnectTcpRepository.LoadFromFile();
            next.ConnectRepository.LoadFromFile();
            Assert.Equal("cs-CZ", next.MainWindow.CultureInfo);
            Assert.Equal("server1", next.ConnectTcpRepository.Host);
            Assert.Equal(7100, next.ConnectTcpRepository.Port);
            Assert.Equal("admin", next.ConnectRepository.Username);
            // The user name survives the round trip but the password comes back empty, and the
            // word "secret" appears nowhere in connect.config.
            Assert.Equal("", next.ConnectRepository.Password);
            Assert.DoesNotContain("secret", File.ReadAllText(Path.Combine(_folder, "connect.config")));

            // Looks up the same resource key under the reloaded culture and under en-US, so the
            // lookup is shown to follow the culture.
            Assert.Equal("Odhlásit", SharedStrings.LocalizationResourceManager.Manager.GetString("Logout", new CultureInfo(next.MainWindow.CultureInfo)));
            Assert.Equal("Logout", SharedStrings.LocalizationResourceManager.Manager.GetString("Logout", new CultureInfo("en-US")));
        }

        [Fact]
        public void StatisticsAreRecordedOnlyWhileConsentIsOn()
        {
            ProductStatistics.Start("TestApp", "KEY", _folder);
            string stats = ProductStatistics.GetStatsConfig(_folder);

            // Consent has not been written yet, so no statistics file may appear.
            ProductStatistics.LogWindowShow("NoConsent");
            Assert.False(File.Exists(stats));

            // Consent is turned on for exactly the three log calls that follow. Each is expected
            // to become one line ending in tab-separated app name, event kind and name.
            ProductStatistics.SerializeConfig(_folder, true);
            ProductStatistics.LogWindowShow("Window1");
            ProductStatistics.LogViewShow("MainMenuConfiguration");
            ProductStatistics.LogWindowClose("Window1");
            // With consent off again, Window2 is not recorded, which leaves three lines.
            ProductStatistics.SerializeConfig(_folder, false);
            ProductStatistics.LogWindowShow("Window2");

            var lines = File.ReadAllLines(stats);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith("\tTestApp\tWindowShow\tWindow1", lines[0]);
            Assert.EndsWith("\tTestApp\tViewShow\tMainMenuConfiguration", lines[1]);
            Assert.EndsWith("\tTestApp\tWindowClose\tWindow1", lines[2]);
        }

        [Fact]
        public void SynchCommandRunsOnceUntilReset()
        {
            int runs = 0;
            // The predicate always allows execution, so any refusal afterwards must come from the
            // command itself.
            var command = new SynchCommand(p => runs++, p => true, "Refresh");
            command.Execute(null);
            // After one Execute the command reports it cannot run, and the second Execute is
            // ignored (runs stays 1) until Reset re-enables it.
            Assert.False(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
            command.Reset();
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(2, runs);
        }
    }
}
