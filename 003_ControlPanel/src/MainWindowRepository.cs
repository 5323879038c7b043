using System;
using System.IO;
using AppLib.Connect;
using AppLib.Settings;

namespace ControlPanel
{
    /// <summary>Settings of the main window, kept in mainWindow.config.</summary>
    public class MainWindowSettings
    {
        public string CultureInfo { get; set; } = "en-US";
    }

    /// <summary>
    /// The main window's settings and the connection settings, kept in the config folder. The
    /// main window's settings are saved on Dispose.
    /// </summary>
    public class MainWindowRepository : IDisposable
    {
        private readonly string _configPath;

        public MainWindowRepository(string configPath)
        {
            _configPath = configPath;
            MainWindow = XmlFile.Load<MainWindowSettings>(configPath) ?? new MainWindowSettings();
            string folder = Path.GetDirectoryName(configPath);
            ConnectRepository = new ConnectRepository(Path.Combine(folder, "connect.config"));
            ConnectTcpRepository = new ConnectTcpRepository(Path.Combine(folder, "connectTcp.config"));
        }

        public MainWindowSettings MainWindow { get; private set; }
        public ConnectRepository ConnectRepository { get; private set; }
        public ConnectTcpRepository ConnectTcpRepository { get; private set; }

        public void Dispose()
        {
            XmlFile.Save(_configPath, MainWindow);
        }
    }
}
