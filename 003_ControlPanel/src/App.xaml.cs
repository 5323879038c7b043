/*
 * Runs the WPF application for the control panel. The constructor applies the Telerik theme,
 * registers the database model mapper, sets connection defaults on the LnApp base and starts
 * product statistics. OnStartup shows a centred splash screen, loads window settings from
 * mainWindow.config and applies their culture, then builds the main window and its view model,
 * handing the view model a Navigate callback that drives the window's frame. Once the main window
 * is shown the splash closes. OnExit disposes the view model and then the repository.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using NLog;
using AppLib;
using AppLib.Connect;


namespace ControlPanel
{
    public enum MainWindowState
    {
        Connect,
        Authenticated
    }

	
    public partial class App : AppLib.LnApp
    {
		internal const string ProductDevelName = "ControlPanel";

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private MainWindowViewModel _mainWindowViewModel;
        private MainWindowRepository _mainWindowRepository;

        SplashScreen _scr;
        ConnectView _connectView;

        public App()
            : base()
        {
            logger.Info("Constructor of the main App class.");

            // Only the constructor's side effect is needed: it sets the application-wide Telerik
            // theme, and the instance itself is discarded.
            new TelerikThemeManager();

            LnMain.UseDatabase(new pclibCS.Database.Model.ModelMapper());

            // Connection defaults kept on the LnApp base: the default port and the descriptions
            // for the remote side and this client.
            DefaultHostPort = 7008;
            RemoteHostSupportedDescription = "SERVER";
            LocalClientDescription = "CONTROL_PANEL";

            StartProductStatistics("LiftControlPanelSec", "PRODUCT_STATISTICS_APP_ID", AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            _scr = new SplashScreen();
            _connectView = new ConnectView();

            Telerik.Windows.Controls.LocalizationManager.Manager = new Telerik.Windows.Controls.LocalizationManager()
            {
                ResourceManager = SharedStrings.LocalizationResourceManager.Manager
            };

            SetPosition(_scr);
            _scr.Show();
            
            logger.Info("Startup of the main App class.");
            base.OnStartup(e);

            logger.Info("Creation of the MainWindowRepository class");
            // The repository reads and writes mainWindow.config in the program configuration
            // folder, and the culture and view model below both depend on it.
            _mainWindowRepository = new MainWindowRepository(Path.Combine(AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "mainWindow.config"));

            logger.Info("Setting of the current culture.");
            // This is set before the main window is created, so the window is built under the
            // stored culture.
            SetCultureInfo(new System.Globalization.CultureInfo(_mainWindowRepository.MainWindow.CultureInfo));
            
            logger.Info("Creation of the MainWindowView");
            MainWindow = new MainWindowView();
            
            logger.Info("Creation of the MainWindowViewModel class");
            // Navigate is passed as a delegate, so the view model can change pages without a
            // reference to the frame.
            _mainWindowViewModel = new MainWindowViewModel(MainWindow, _mainWindowRepository, LnApp.LnMain, Navigate);
            MainWindow.DataContext = _mainWindowViewModel;

            // From here on, relative paths resolve against the configuration folder.
            Directory.SetCurrentDirectory(AppLib.Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath);

            logger.Info("Show of the main window.");
            if (Environment.GetCommandLineArgs().Length > 0
                && Environment.GetCommandLineArgs().FirstOrDefault(x => x == "/BringTop") != null)
            {
                // Turning Topmost on and straight off brings the window to the front without
                // pinning it above other windows.
                MainWindow.Topmost = true;
                MainWindow.Show();
                MainWindow.Topmost = false;
            }
            else
            {
                MainWindow.Show();
            }
            _scr.Close();
        }

        private void SetPosition(Window window)
        {
            // Centres the window on the primary screen. For example, a screen height of 1080 and a
            // window height of 300 give Top = 390. This needs Height and Width to be set
            // explicitly.
            window.Top = (SystemParameters.PrimaryScreenHeight - window.Height) / 2;
            window.Left = (SystemParameters.PrimaryScreenWidth - window.Width) / 2;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            logger.Info("Disposing of the MainWindowRepository instance.");
            // The view model is only created partway through OnStartup, so it may still be null at
            // exit. It is disposed while the repository it was given is still open.
            if (_mainWindowViewModel != null)
                _mainWindowViewModel.Dispose();

            _mainWindowRepository.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Casts MainWindow to MainWindowView to reach its frame1. This is the callback handed to
        /// the view model.
        /// </summary>
        private void Navigate(System.Windows.Controls.Page page)
        {
            ((MainWindowView)MainWindow).frame1.Navigate(page);
        }

        /// <summary>
        /// Overrides the base factory so the control panel supplies its own timers.
        /// </summary>
        protected override pclibCS.ILnTimerFactory GetTimerFactory()
        {
            return new ControlPanelTimerFactory();
        }

    }
}
