using System;
using System.Windows;
using System.Windows.Controls;
using AppLib;
using CentralModelLib.Repository;
using CentralViewLib.LnLogs;

namespace LogViewer
{
    /// <summary>
    /// Example caller of CentralViewLib: shows the logs viewer over the log file given on the
    /// command line ("LogViewer.exe unit.log").
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var app = new Application();
            var window = new Window { Title = "Logs", Width = 1000, Height = 700 };
            var viewModel = new LnAllLogsViewModel(new LnMain(null), window, new LnLogsSettingsRepository(), new LnLogsRepository());
            window.Content = new Frame { Content = new LogView { DataContext = viewModel } };
            if (args.Length > 0)
                viewModel.OpenLogs(args[0]);
            app.Run(window);
        }
    }
}
