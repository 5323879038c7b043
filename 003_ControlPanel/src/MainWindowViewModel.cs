/*
 * Drives the control panel's main window. It listens to the LnMain connection object and switches
 * the window's page between a connect view and a main menu view as the connection state changes. A
 * finished connection starts a download of the device's version file. Only when the version
 * matches are the shared entity manager, license and logged user set up; disconnecting resets them
 * and returns to the connect page. Pinned windows owned by the main window are saved to and
 * restored from an XML layout file in the program configuration folder, and the commands bound by
 * the UI for language, help, database save and undo and product statistics are built here.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using AppLib;
using AppLib.Connect;
using AppLib.ModalDialogs;
using CentralViewModelLib;
using L8Version;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using SharedStrings;
using SharedStyles;
using ServerViewLib;
using ServerViewLib.Configuration.CallServer;
using ServerViewLib.Configuration.Lifts;
using ServerViewLib.Surveillance.Intercoms;
using ServerViewModelLib;
using Application = System.Windows.Application;
using ContextMenuItem = AppLib.ContextMenuItem;
using MessageBox = System.Windows.MessageBox;
using serverModelLib;
using Settings = AppLib.Settings;

namespace ControlPanel
{
    public class MainWindowViewModel : ViewModelBase
    {
        private MainWindowRepository _repository;
        /// <summary>
        /// Main window and owner of every pinned window, so its OwnedWindows collection is what
        /// SaveLayout records and ClearOwnedWindows closes.
        /// </summary>
        private Window _window;
        private readonly ConnectView _connectView;
        /// <summary>
        /// Callback from the caller that displays a page; SetState passes it either the connect
        /// view or the main menu view.
        /// </summary>
        private Action<Page> _OnNavigate;
        private MainMenuView _mainMenuView;
        private LoggedUser _loggedUser;
        private License _license;
        /// <summary>
        /// Last state passed to SetState; the connect command compares against it to decide whether
        /// the connect page needs to be shown again.
        /// </summary>
        private MainWindowState _state;
        /// <summary>
        /// Set once a restart for a language change has been launched, so the closing handler skips
        /// its logout question.
        /// </summary>
        private bool _langChanged;
        /// <summary>
        /// Created on the first SetConnectView and reused on every later return to the connect
        /// page.
        /// </summary>
        private ConnectViewModel _connectViewModel;
        private LnMain _lnMain;

        private RelayCommand _CzechCmd;
        private RelayCommand _EnglishCmd;
        private RelayCommand _HelpCmd;
        private RelayCommand _AboutCmd;
        private RelayCommand _generalCmd;
        private RelayCommand _usersCmd;
        private RelayCommand _liftsCmd;
        private RelayCommand _ConnectCmd;
        private RelayCommand _DisconnectCmd;
        private RelayCommand _ExitCmd;
        private RelayCommand _SaveDbCmd;
        private RelayCommand _UndoAllCmd;
        private RelayCommand _EnableProductStatistics;

        public string FwVersion { get; set; }
        public LnMain LnMain { get { return _lnMain; } }

        #region Public Properties
        /// <summary>
        /// Null while the login context has no user name; otherwise the name is placed in the
        /// localized template. Bindings are refreshed after a matched login and on each return to
        /// the connect page.
        /// </summary>
        public string CurrentUser
        {
            get
            {
                if (LnMain.LoginContext.Username == null)
                    return null;
                return string.Format(SharedStrings.Resources.CurrentUser, LnMain.LoginContext.Username);
            }
        }

        /// <summary>
        /// Culture code kept in the repository, set by SetLang to cs-CZ or en-US.
        /// </summary>
        public string CurrentCulture
        {
            get { return _repository.MainWindow.CultureInfo; }
        }

        public RelayCommand CzechCmd { get { return _CzechCmd; } }
        public RelayCommand EnglishCmd { get { return _EnglishCmd; } }
        public RelayCommand HelpCmd { get { return _HelpCmd; } }
        public RelayCommand AboutCmd { get { return _AboutCmd; } }
        public RelayCommand GeneralCmd { get { return _generalCmd; } }
        public RelayCommand UsersCmd { get { return _usersCmd; } }
        public RelayCommand LiftsCmd { get { return _liftsCmd; } }

        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Text for the busy display, fed by LnMain's BusyStringChanged event and set by SaveDb and
        /// UndoAll before their long operations.
        /// </summary>
        private string _BusyString;
        public string BusyString
        {
            get
            {
                return _BusyString;
            }
            private set
            {
                _BusyString = value;
                OnPropertyChanged("BusyString");
            }
        }

        public string Header
        {
            get { return SharedStrings.Resources.AppNameControlPanel; }
        }


        /// <summary>
        /// Only an admin user gets the summary: licensed and used counts of users and intercoms,
        /// read from static members of the license class. Otherwise null. LoggedUser_UserIsReady,
        /// _license_LicenseChanged and ClearLicense raise its change notification.
        /// </summary>
        public string License
        {
            get
            {
                if (LoggedUser.User != null && LoggedUser.User.IsAdmin)
                {
                    return string.Format(SharedStrings.Resources.Server_MainWindowViewModel_License, ServerViewModelLib.License.Users, ServerViewModelLib.License.UsersUsed, ServerViewModelLib.License.Intercoms, ServerViewModelLib.License.IntercomsUsed);
                }
                return null;
            }
        }

        /// <summary>
        /// Not cached: each get reads the flag from the config in the program configuration path,
        /// starting from false, and each set writes it there before notifying bindings.
        /// </summary>
        public bool ProductStatisticsEnabled
        {
            get
            {
                bool isEnabled = false;
                ProductStatistics.DeserializeConfig(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, ref isEnabled);
                return isEnabled;
            }
            set
            {
                ProductStatistics.SerializeConfig(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath, value);
                OnPropertyChanged("ProductStatisticsEnabled");
            }
        }

        #endregion

        #region Public Commands
        public RelayCommand ConnectCmd { get { return _ConnectCmd; } }
        public RelayCommand DisconnectCmd { get { return _DisconnectCmd; } }
        public RelayCommand ExitCmd { get { return _ExitCmd; } }
        public RelayCommand SaveDbCmd { get { return _SaveDbCmd; } }
        public RelayCommand UndoAllCmd { get { return _UndoAllCmd; } }

        public RelayCommand EnableProductStatisticsCmd { get { return _EnableProductStatistics; } }
        #endregion

        /// <summary>
        /// repository, window and onNavigate must not be null. Order matters below: _OnNavigate and
        /// the connect view have to exist before SetState navigates, and the commands before the
        /// main menu view model receives them.
        /// </summary>
        public MainWindowViewModel(Window window, MainWindowRepository repository, LnMain lnMain, Action<Page> onNavigate)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            if (onNavigate == null)
            {
                throw new ArgumentNullException("onNavigate");
            }

            _lnMain = lnMain;

            // Shares the connection with the static busy window, whose IsBusy flag several
            // handlers below switch on and off.
            AppLib.IsBusyWindow.LnMain = lnMain;

            _window = window;
            _window.Closing += _window_Closing;

            _repository = repository;

            _OnNavigate = onNavigate;

            // These four events drive the connection flow handled by the _lnMain_ methods further
            // down.
            _lnMain.ConnectingCompleted += _lnMain_ConnectingCompleted;
            _lnMain.DisconnectedByHost += _lnMain_DisconnectedByHost;
            _lnMain.DisconnectedByUser += _lnMain_DisconnectedByUser;
            _lnMain.ConnectingStarted += _lnMain_ConnectingStarted;

            _connectView = new ConnectView();
            _connectView.Type = ConnectView.ViewType.DigitalPanel;

            // Must run before the main menu view model is built, because that receives _SaveDbCmd,
            // _UndoAllCmd and _DisconnectCmd, which are still null until this call.
            SetCommands();

            _mainMenuView = new MainMenuView();
            var mainMenuVM = new MainMenuViewModel(_lnMain, _SaveDbCmd, _UndoAllCmd, _DisconnectCmd, _window);
            mainMenuVM.OpenNewWindowHandler += OpenNewWindow;
            mainMenuVM.SaveLayoutHandler += SaveLayout;
            mainMenuVM.LoadLayoutHandler += LoadLayout;
            _mainMenuView.DataContext = mainMenuVM;

            _loggedUser = new LoggedUser();
            // Starts on the connect page; through SetConnectView this also creates the connect
            // view model and loads the saved connection settings.
            SetState(MainWindowState.Connect);
            lnMain.SetKeepAliveSendingPeriod(10000);
            lnMain.SetKeepAliveTimeout(1800000);

            _lnMain.IsBusyChanged += _lnMain_IsBusyChanged;
            _lnMain.BusyStringChanged += _lnMain_BusyStringChanged;
            // A change in database state can change CanSaveDb and CanUndoAll, so WPF is asked to
            // query every command's CanExecute again.
            _lnMain.DbStateChanged += CommandManager.InvalidateRequerySuggested;

            // Static event raised by any TabControl2N; it is used here only to log which views are
            // shown.
            TabControl2N.SelectedItemChangedStatic += TabControl2N_SelectedItemChangedStatic;

            _langChanged = false;
        }

        /// <summary>
        /// Connection settings and the layout are written before the question is asked, so they are
        /// saved even when closing is then cancelled. The question appears only while connected and
        /// not during a language restart; answering no cancels the close.
        /// </summary>
        void _window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _repository.ConnectTcpRepository.SaveToFile();
            SaveLayout();

            if (!_langChanged && _lnMain.IsConnected)
            {
                if (new ConfirmWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.CloseApp, SharedStrings.Resources.CloseAppQuestion, SharedStrings.Resources.LogoutAlert).Value == false)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Layout file name, joined to the program configuration folder by both LoadLayout and
        /// SaveLayout.
        /// </summary>
        private const string _layoutXmlFileName = "layout.xml";

        /// <summary>
        /// Replaces all owned windows with those listed in the layout file. Each becomes a PinView
        /// that hosts a new page of the saved type, at the saved position and size and titled from
        /// its header key. Windows the user may not open are skipped; for example a saved
        /// AlarmCallView needs an admin with the LogsAlarmCalls right. Any exception ends the loop
        /// silently, and windows already shown stay open.
        /// </summary>
        private void LoadLayout()
        {
            // Closing the current windows first keeps restored windows from appearing twice
            // alongside ones already open.
            ClearOwnedWindows();

            try
            {
                string fileName = Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath + "\\" + _layoutXmlFileName;
                if (File.Exists(fileName))
                {
                    using (FileStream fs = File.OpenRead(fileName))
                    {
                        var xml = new XmlSerializer(typeof(Layout));
                        var layout = (Layout)xml.Deserialize(fs);

                        foreach (var item in layout.Windows)
                        {
                            // The saved assembly-qualified name lets Type.GetType find types in
                            // other assemblies. An unknown name gives null, so the Equals call
                            // throws and control lands in the catch below.
                            Type winType = Type.GetType(item.WindowType);
                            // Each check needs both IsAdmin and the specific right, so a user who
                            // lacks either never gets that window restored.
                            if (winType.Equals(typeof(UsersView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.UserManagement))
                                continue;
                            if (winType.Equals(typeof(RolesView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.RoleManagement))
                                continue;
                            if (winType.Equals(typeof(CallServerView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.CheckingCallsSettings))
                                continue;
                            if (winType.Equals(typeof(AlarmCallView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.LogsAlarmCalls))
                                continue;
                            if (winType.Equals(typeof(CheckingCallView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.LogsCheckingCalls))
                                continue;
                            if (winType.Equals(typeof(ErrorCallsView)) && !(LoggedUser.User.IsAdmin && LoggedUser.User.Rights.LogsErrorCalls))
                                continue;

                            // The header key goes into Tag so SaveLayout can write it back; Title
                            // is that key's text in the current culture.
                            var win = new PinView()
                            {
                                Content = (Page)Activator.CreateInstance(winType),
                                Owner = _window,
                                Top = item.PositionTop,
                                Left = item.PositionLeft,
                                Height = item.Size.Height,
                                Width = item.Size.Width,
                                Title = LocalizationResourceManager.Manager.GetString(item.HeaderKey),
                                Tag = item.HeaderKey,
                                Background = _window.Background
                            };

                            win.Show();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the position and size of owned windows to the layout file, but only for alarm
        /// call, checking call and outgoing call views; other pinned windows are not recorded.
        /// Nothing happens while disconnected, so the previous file stays in place. File.Create
        /// overwrites the file, and IO or serialization errors are swallowed.
        /// </summary>
        private void SaveLayout()
        {
            if (!_lnMain.IsConnected)
            {
                return;
            }

            var layout = new Layout();

            foreach (Window window in _window.OwnedWindows)
            {
                // Tag holds the header key set by OpenNewWindow or LoadLayout. RenderSize is the
                // laid-out size, which LoadLayout applies as Height and Width.
                if (window.Content is AlarmCallView || window.Content is CheckingCallView || window.Content is OutgoingCallView)
                {
                    layout.Windows.Add(new LayoutItem()
                    {
                        HeaderKey = window.Tag.ToString(),
                        WindowType = window.Content.GetType().AssemblyQualifiedName,
                        Size = window.RenderSize,
                        PositionTop = window.Top,
                        PositionLeft = window.Left
                    });
                }
            }

            try
            {
                using (FileStream fs = File.Create(Settings.CommonSettings.ProgramConfigCompanyAndProductAndAppPath + "\\" + _layoutXmlFileName))
                {
                    var xml = new XmlSerializer(typeof(Layout));
                    xml.Serialize(fs, layout);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Moves the menu item's current page into its own owned window and gives the menu item a
        /// fresh page, so the menu still has a page while the original lives on in the pinned
        /// window. Intercom surveillance is a special case: the page goes into a LiftsPinView
        /// frame, the menu shows a LiftsNoView placeholder meanwhile, and the page returns to the
        /// menu item when that window closes. Any other page moves into a PinView, and the menu
        /// item gets a new instance of its ViewType.
        /// </summary>
        private void OpenNewWindow(NewMenuItem menuItem)
        {
            if (menuItem.Page is IntercomsSurveillance)
            {
                var win = new LiftsPinView();

                win.frame1.Content = menuItem.Page;
                // The button panel shares the moved page's data context, so its buttons act on
                // that page.
                win.ButtonPanel.DataContext = menuItem.Page.DataContext;

                menuItem.Page = (Page) Activator.CreateInstance(typeof(LiftsNoView));
                win.Owner = _window;
                win.Title = menuItem.Header;
                win.Tag = menuItem.HeaderKey;
                win.Background = _window.Background;
                // Show is run through the current dispatcher at Loaded priority; Invoke waits
                // until it has run.
                Dispatcher.CurrentDispatcher.Invoke((System.Action) (() => win.Show()), DispatcherPriority.Loaded, null);

                // Giving the page back and clearing the frame returns it to the menu item and
                // detaches it from the closed window, so it can be hosted again.
                win.Closed += (x, y) =>
                {
                    menuItem.Page = win.frame1.Content as Page;
                    win.frame1.Content = null;
                };

                return;
            }

            {
                var win = new PinView();

                // The moved page is kept here so its view model can still be queried after
                // menuItem.Page has been replaced.
                var page = menuItem.Page;
                win.Content = menuItem.Page;
                menuItem.Page = (Page) Activator.CreateInstance(menuItem.ViewType);
                // For call views the context menu is rebuilt so its archive command targets the
                // new page's view model instead of the one that moved into the window.
                if (menuItem.Page is AlarmCallView)
                {
                    menuItem.ContextMenuItems.Clear();
                    menuItem.ContextMenuItems.Add(new ContextMenuItem()
                        {
                            Command = ((AlarmCallViewModel) menuItem.Page.DataContext).LoadArchivedCallsCmd,
                            Content = SharedStrings.Resources.MainMenu_LoadCallsFromArchive,
                            StringIcon = "\uE118"
                        });

                    // The moved page's CanLoadArchivedCalls result decides whether the new page
                    // loads archived calls straight away.
                    if (!((AlarmCallViewModel) page.DataContext).CanLoadArchivedCalls())
                    {
                        ((AlarmCallViewModel) menuItem.Page.DataContext).LoadArchivedCalls(false);
                    }
                }
                else if (menuItem.Page is CheckingCallView)
                {
                    menuItem.ContextMenuItems.Clear();
                    menuItem.ContextMenuItems.Add(new ContextMenuItem()
                        {
                            Command = ((CheckingCallViewModel) menuItem.Page.DataContext).LoadArchivedCallsCmd,
                            Content = SharedStrings.Resources.MainMenu_LoadCallsFromArchive,
                            StringIcon = "\uE118"
                        });

                    // Same rebuild and archive check as above, for checking calls.
                    if (!((CheckingCallViewModel) page.DataContext).CanLoadArchivedCalls())
                    {
                        ((CheckingCallViewModel) menuItem.Page.DataContext).LoadArchivedCalls(false);
                    }
                }

                win.Owner = _window;
                win.Title = menuItem.Header;
                win.Tag = menuItem.HeaderKey;
                win.Background = _window.Background;
                Dispatcher.CurrentDispatcher.Invoke((System.Action) (() => win.Show()), DispatcherPriority.Loaded, null);
            }
        }

        private void _lnMain_BusyStringChanged(string busyString)
        {
            BusyString = busyString;
        }

        /// <summary>
        /// Passes the connection's busy state to the shared busy window, not to this class's IsBusy
        /// property.
        /// </summary>
        private void _lnMain_IsBusyChanged(bool value)
        {
            IsBusyWindow.IsBusy = value;
        }

        /// <summary>
        /// The mapper handlers are detached here and attached again only after a version-matched
        /// login, so repeated logins do not stack them. The entity manager is reset, the layout
        /// saved and the connect page shown.
        /// </summary>
        private void _lnMain_DisconnectedByHost()
        {
            NLog.LogManager.GetCurrentClassLogger().Error("Disconnected by the host");

            LnMain.Mapper.BusyChanged -= Mapper_BusyChanged;
            LnMain.Mapper.ProgressChanged -= Mapper_ProgressChanged;
            if (EntityManagerProxy.Manager != null)
            {
                EntityManagerProxy.Manager.Reset();
            }

            SaveLayout();

            SetState(MainWindowState.Connect);
        }

        /// <summary>
        /// Unlike the host handler, this neither logs nor changes the page; for a user logout,
        /// CheckIfDisconnect switches to the connect page itself.
        /// </summary>
        private void _lnMain_DisconnectedByUser()
        {
            LnMain.Mapper.BusyChanged -= Mapper_BusyChanged;
            LnMain.Mapper.ProgressChanged -= Mapper_ProgressChanged;
            if (EntityManagerProxy.Manager != null)
            {
                EntityManagerProxy.Manager.Reset();
            }

            SaveLayout();
        }

        /// <summary>
        /// Handles each outcome of a connection attempt. NotConnected and NotAutenticated show an
        /// error and stay on the connect page, WrongProtocolVersion shows a protocol error, and
        /// Connected moves to the main menu and starts the version check. The interrupt button is
        /// hidden first because the attempt is over.
        /// </summary>
        void _lnMain_ConnectingCompleted(LnMain.MainState state, string errorString)
        {
            IsBusyWindow.IsInterruptButtonVisible = false;

            if (state == LnMain.MainState.NotConnected)
            {
                // An attempt the user interrupted also ends as NotConnected; no error is shown for
                // it.
                if (!LnMain.ConnectionWasInterrupted)
                {
                    NLog.LogManager.GetCurrentClassLogger().Error("Not connected to the device");
                    var winError = new ErrorWindow();
                    winError.ShowDialog(_window, LnApp.AppName, string.Format(SharedStrings.Resources.ConnectingToError, LnApp.LnMain.FormatHostString()), SharedStrings.Resources.ConnectingToSuggestion.Replace("\\n", "\n"));

                    if (_window != null)
                    {
                        _window.Focus();
                    }
                }

                return;
            }

            if (state == LnMain.MainState.NotAutenticated)
            {
                NLog.LogManager.GetCurrentClassLogger().Error(string.Format("Not authenticated to the device, reason '{0}'", errorString));
                var winError = new ErrorWindow();
                // The error string selects the message: the host authorization text, the literal
                // license for a license refusal, or a generic authorization failure for anything
                // else.
                if (errorString == SharedStrings.Resources.AuthorizationHostError)
                    winError.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.AuthorizationError, SharedStrings.Resources.AuthorizationHostError);
                else if (errorString == "license")
                    winError.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.AuthorizationLicError, SharedStrings.Resources.AuthorizationLicSuggestion);
                else
                    winError.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.AuthorizationError, SharedStrings.Resources.AuthorizationSuggestion);
                if (_window != null)
                {
                    _window.Focus();
                }

                return;
            }

            if (state == LnMain.MainState.Connected)
            {
                NLog.LogManager.GetCurrentClassLogger().Info("Authenticated to the device.");
                // The main menu is shown before the version is known; if the check below fails,
                // the session is logged out again.
                SetState(MainWindowState.Authenticated);
                IsBusyWindow.IsBusy = false;

                // Temporary file that receives the device's version file; every branch of the
                // callback deletes it.
                string tmp = Path.GetTempFileName();

                // Runs when the sequence completes. The first line of the received file must equal
                // Version5 for the session to continue. An empty file or a failed transfer leaves
                // the version as the Unknown text, which the error message then shows.
                var seq = new Sequence(true, delegate(TransactionCollBase a)
                    {
                        string otherVersion = SharedStrings.Resources.Unknown;
                        if (a.Success)
                        {
                            var lines = File.ReadAllLines(tmp);
                            if (lines.Length > 0)
                                otherVersion = lines[0];

                            if (otherVersion == L8Version.L8Version.Version5)
                            {
                                // Version matched: the protocol is told, the shared entity manager
                                // is created once, reused across later logins and given Init on
                                // each, and the mapper, license and user handlers are attached.
                                // ClearLicense, ClearMainMenuComponents and the disconnect
                                // handlers detach them again.
                                DpProtocol.GetInstance().DbVersionMatched();

                                if (EntityManagerProxy.Manager == null)
                                {
                                    EntityManagerProxy.Manager = new ServerModel(LnApp.LnMain.Mapper);
                                }
                                EntityManagerProxy.Manager.Init();

                                LnMain.Mapper.BusyChanged += Mapper_BusyChanged;
                                LnMain.Mapper.ProgressChanged += Mapper_ProgressChanged;

                                _license = ServerViewModelLib.License.Instance;
                                _license.LicenseChanged += _license_LicenseChanged;

                                _loggedUser.Init(LnApp.LnMain.LoginContext);
                                // Static events; ClearMainMenuComponents removes these handlers on
                                // the return to the connect page, so a later login does not add
                                // them twice.
                                LoggedUser.LogoutUser += LoggedUser_LogoutUser;
                                LoggedUser.UserIsReady += LoggedUser_UserIsReady;

                                OnPropertyChanged("CurrentUser");

                                File.Delete(tmp);

                                return;
                            }
                            else
                            {
                                File.Delete(tmp);
                            }
                        }
                        else
                        {
                            File.Delete(tmp);
                        }

                        // Mismatch or failed transfer. ForcedLogout makes CheckIfDisconnect skip
                        // its confirmation, so the session is dropped before the incompatibility
                        // error appears.
                        _lnMain.ForcedLogout = true;
                        CheckIfDisconnect(true);
                        var win = new ErrorWindow();
                        win.ShowDialog(_window, SharedStrings.Resources.AppNameControlPanel, SharedStrings.Resources.IncompatibleOpponentVersion, string.Format(SharedStrings.Resources.IncompatibleOpponentVersionSuggestion, otherVersion, L8Version.L8Version.Version5));
                        Application.Current.MainWindow.Activate();
                    }, null, null, null);

                // act_version.ver is fetched from the device into the temporary file, and the
                // callback above handles the result.
                seq.Add(new RecvFile("act_version.ver", tmp));
                seq.Start();
                return;
            }

            if (state == LnMain.MainState.WrongProtocolVersion)
            {
                var win = new ErrorWindow();
                win.ShowDialog(_window, LnApp.AppName, SharedStrings.Resources.ProtocolVersionError, SharedStrings.Resources.ProtocolVersionErrorSugg);
                if (_window != null)
                {
                    _window.Focus();
                }
            }
        }

        /// <summary>
        /// Shows the interrupt button while the attempt runs; ConnectingCompleted hides it again.
        /// </summary>
        void _lnMain_ConnectingStarted()
        {
            IsBusyWindow.IsInterruptButtonVisible = true;
        }

        void LoggedUser_UserIsReady()
        {
            OnPropertyChanged("License");
        }

        private void _license_LicenseChanged()
        {
            OnPropertyChanged("License");
        }

        private void Mapper_ProgressChanged(int obj)
        {
        }

        private void Mapper_BusyChanged(bool obj)
        {
            IsBusyWindow.IsBusy = obj;
        }

        /// <summary>
        /// Raised through LoggedUser's static event. It takes the confirmation path, which a set
        /// ForcedLogout lets it bypass.
        /// </summary>
        void LoggedUser_LogoutUser()
        {
            if (CanDisconnect())
            {
                CheckIfDisconnect(true);
            }
        }

        /// <summary>
        /// Called once from the constructor to build every command exposed by the properties above.
        /// The string passed last to each RelayCommand is its name.
        /// </summary>
        void SetCommands()
        {
            _ConnectCmd = new RelayCommand(
                (param) =>
                {
                    // The connect page is already shown while not connected; showing it again
                    // would attach its handlers twice and reload the settings over the user's entries.
                    if (_state != MainWindowState.Connect)
                        SetState(MainWindowState.Connect);
                },
                (param) => CanConnect(),
                "Connect");

            _DisconnectCmd = new RelayCommand(
                (param) =>
                {
                    // A bool parameter chooses whether to ask for confirmation; a missing or
                    // non-bool parameter means ask.
                    CheckIfDisconnect(param is bool ? (bool)param : true);
                },
                (param) => CanDisconnect(),
                "Disconnect");

            _ExitCmd = new RelayCommand(
                param =>
                {
                    CheckIfExit();
                },
                "Exit");

            // Enabled only while connected with a database that can be saved. It is re-evaluated
            // when DbStateChanged fires or a save or undo callback invalidates the commands.
            _SaveDbCmd = new RelayCommand(
               (param) =>
               {
                   SaveDb();
               },
               (param) => CanSaveDb(), "SaveDb");

            _UndoAllCmd = new RelayCommand(
              (param) =>
              {
                  UndoAll();
              },
              (param) => CanUndoAll(), "UndoAllDb");


            _CzechCmd = new RelayCommand(
                (param) => SetLang("cs-CZ"), "LangCz");

            _EnglishCmd = new RelayCommand(
                (param) => SetLang("en-US"), "LangEn");

            _AboutCmd = new RelayCommand(
                (param) => ShowAbout(), "About");

            _HelpCmd = new RelayCommand(
                 (param) => ShowHelp(), "Help");

            _usersCmd = new RelayCommand(
                (param) =>
                {
                    // Opens users.csv, located in the calling assembly's directory, with its
                    // associated program. Any failure, such as a missing file, is ignored.
                    string fpath = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), _USERS_CSV);
                    try
                    {
                        System.Diagnostics.Process.Start(fpath);
                    }
                    catch { }
                }, "Users");

            _liftsCmd = new RelayCommand(
                (param) =>
                {
                    // Same pattern for intercoms.csv.
                    string fpath = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), _LIFTS_CSV);
                    try
                    {
                        System.Diagnostics.Process.Start(fpath);
                    }
                    catch { }
                }, "Lifts");

            _generalCmd = new RelayCommand(
                (param) =>
                {
                    // Same pattern for general.xls.
                    string fpath = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), _GENERAL_XLS);
                    try
                    {
                        System.Diagnostics.Process.Start(fpath);
                    }
                    catch { }
                }, "General");

            // The dialog starts from the stored flag, and the flag is written back only when the
            // dialog returns true; cancelling leaves the config file as it was.
            _EnableProductStatistics = new RelayCommand(
               (a) =>
               {
                   var EnableProductStatistics = new EnableProductStatistics(SharedStrings.Resources.ProductStatisticsWindowTitle);
                   EnableProductStatistics.Owner = _window;
                   EnableProductStatistics.StatsEnabled = ProductStatisticsEnabled;

                   bool? showDialog = EnableProductStatistics.ShowDialog();
                   if (showDialog.HasValue && showDialog.Value)
                   {
                       ProductStatisticsEnabled = EnableProductStatistics.StatsEnabled;
                   }
               }, "EnableProductStatistics");
        }

        /// <summary>
        /// Reuses the startup splash screen as an about box: a bordered modal window centered on
        /// the main window, with its close button and license links made visible.
        /// </summary>
        void ShowAbout()
        {
            var splash = new SplashScreen();

            splash.WindowStyle = WindowStyle.SingleBorderWindow;
            splash.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            splash.CloseButton.Visibility = Visibility.Visible;
            splash.eulaLink.Visibility = Visibility.Visible;
            splash.licenseLink.Visibility = Visibility.Visible;

            splash.Owner = _window;

            splash.ShowDialog();
        }

        /// <summary>
        /// Does nothing when the requested culture is already current. Otherwise it stores the
        /// culture, and if the user agrees to restart it launches the restarter next to the
        /// application and closes the window. When there are valid unsaved changes the user may
        /// save first; the close is then passed to SaveDb as its completion action and runs after
        /// the save callback. If the restart is declined, the new culture is still stored.
        /// </summary>
        void SetLang(object val)
        {
            if (val != null && _repository.MainWindow.CultureInfo != val.ToString())
            {
                _repository.MainWindow.CultureInfo = val.ToString();
                OnPropertyChanged("CurrentCulture");

                if (new ConfirmWindow().ShowDialog(_window, SharedStrings.Resources.AppNameControlPanel, SharedStrings.Resources.LanguageChangeTitle, SharedStrings.Resources.LanguageChangeMessage + "\n" + SharedStrings.Resources.LanguageChangeSolution).Value)
                {
                    try
                    {
                        // Arguments are the current process id followed by the quoted application
                        // path; for process 1234 they start with 1234 and a space.
                        var startInfo = new System.Diagnostics.ProcessStartInfo(Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"\Restarter.exe",
                            System.Diagnostics.Process.GetCurrentProcess().Id + " \"" + Application.ResourceAssembly.Location + "\"");
                        startInfo.UseShellExecute = false;
                        startInfo.CreateNoWindow = true;
                        System.Diagnostics.Process.Start(startInfo);

                        // ForcedLogout lets a later CheckIfDisconnect skip its confirmation, and
                        // _langChanged makes _window_Closing skip its own.
                        _lnMain.ForcedLogout = true;
                        _langChanged = true;

                        if (!_lnMain.IsConnected || !_lnMain.DbIsDirty())
                        {
                            _window.Close();
                        }
                        else
                        {
                            // Saving is offered only when every change is valid; with invalid
                            // changes the window closes without saving.
                            if (_lnMain.DbAreAllChangesOk())
                            {
                                var win = new ConfirmWindow();
                                var res = win.ShowDialog(System.Windows.Application.Current.MainWindow, LnApp.AppName, SharedStrings.Resources.SaveDataConfirmation, SharedStrings.Resources.SaveDataConfirmationSugg);

                                if (res.HasValue && res.Value)
                                {
                                    Action action = new Action(() => { _window.Close(); });
                                    SaveDb(action);
                                }
                                else
                                {
                                    _window.Close();
                                }
                            }
                            else
                            {
                                _window.Close();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        void ShowHelp()
        {
            // Czech help for cs-CZ; every other culture gets the English help.
            if (_repository.MainWindow.CultureInfo == "cs-CZ")
                Utils.ShowHelp("ControlPanel", "Cz");
            else
                Utils.ShowHelp("ControlPanel", "En");
        }

        bool CanConnect()
        {
            // Connect is disabled while connected and while an attempt is still running.
            return (_lnMain.IsConnected == false) && (_lnMain.IsConnecting == false);
        }

        bool CanDisconnect()
        {
            return _lnMain.IsConnected;
        }

        /// <summary>
        /// The window is closed even if the user answers no to the logout question; the closing
        /// handler then asks again only if the session is still connected.
        /// </summary>
        void CheckIfExit()
        {
            CheckIfDisconnect(true);
            _window.Close();
        }

        /// <summary>
        /// Does nothing unless connected. When confirmation is requested, the dialog is shown
        /// unless ForcedLogout is set, and a no answer keeps the session. ForcedLogout is cleared
        /// afterwards so it covers only one logout. Dispose then ends the session and the page
        /// returns to connect. Passing false skips both the dialog and the ForcedLogout reset.
        /// </summary>
        void CheckIfDisconnect(bool showConfirmationDialog)
        {
            if (_lnMain.IsConnected)
            {
                if (showConfirmationDialog)
                {
                    if (!_lnMain.ForcedLogout)
                    {
                        var win = new ConfirmWindow();
                        if (win.ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.Logout, SharedStrings.Resources.LogoutQuestion, SharedStrings.Resources.LogoutAlert).Value == false)
                        {
                            return;
                        }
                    }

                    _lnMain.ForcedLogout = false;
                }

                Dispose();

                SetState(MainWindowState.Connect);
            }
        }

        /// <summary>
        /// Returns at once while the busy window is busy, so saves cannot overlap; in that case
        /// done is never called. The callback ignores success: the busy flag is cleared, commands
        /// are queried again and done runs either way.
        /// </summary>
        public void SaveDb(Action done)
        {
            if (IsBusyWindow.IsBusy)
                return;

            IsBusyWindow.IsBusy = true;
            BusyString = SharedStrings.Resources.SavingDb;
            _lnMain.DbSave((success) =>
                {
                    IsBusyWindow.IsBusy = false;
                    CommandManager.InvalidateRequerySuggested();
                    if (done != null)
                    {
                        done();
                    }
                });
        }

        public void SaveDb()
        {
            SaveDb(null);
        }

        bool CanSaveDb()
        {
            return _lnMain.IsConnected && _lnMain.DbCanSave();
        }

        /// <summary>
        /// After confirmation two undo layers run. The entity manager's own changes are undone
        /// first, then the database undo, when possible, runs with the busy window shown until its
        /// callback.
        /// </summary>
        void UndoAll()
        {
            if (new ConfirmWindow().ShowDialog(System.Windows.Application.Current.MainWindow, SharedStrings.Resources.UndoAll, SharedStrings.Resources.UndoAllConfirm).Value == true)
            {
                // The manager is null until the first login whose version matches.
                if (ServerViewModelLib.EntityManagerProxy.Manager != null)
                    ServerViewModelLib.EntityManagerProxy.Manager.UndoAll();
                if (_lnMain.DbCanUndoAll())
                {
                    IsBusyWindow.IsBusy = true;
                    BusyString = SharedStrings.Resources.UndoAllProgress;
                    _lnMain.DbUndoAll(() =>
                        {
                            IsBusyWindow.IsBusy = false;
                            CommandManager.InvalidateRequerySuggested();
                        });
                }
            }
        }

        bool CanUndoAll()
        {
            // EntityManagerProxy.Manager is null until the first login whose version matches.
            return _lnMain.DbCanUndoAll() || (ServerViewModelLib.EntityManagerProxy.Manager != null && ServerViewModelLib.EntityManagerProxy.Manager.CanUndoAll());
        }

        /// <summary>
        /// File names resolved against the calling assembly's directory by the users, lifts and
        /// general commands.
        /// </summary>
        const string _USERS_CSV = "users.csv";
        const string _LIFTS_CSV = "intercoms.csv";
        const string _GENERAL_XLS = "general.xls";

        /// <summary>
        /// Connect clears the menu, user and owned windows, attaches the connect view and releases
        /// the license. Every other state detaches the connect view, shows the main menu and clears
        /// the plan and firmware storages. UnsetConnectView needs the connect view model, which
        /// exists because the constructor's first SetState is Connect.
        /// </summary>
        void SetState(MainWindowState state)
        {
            _state = state;
            switch (state)
            {
                case MainWindowState.Connect:
                    ClearMainMenuComponents();
                    SetConnectView();
                    _OnNavigate(_connectView);
                    ClearLicense();
                    OnPropertyChanged("CurrentUser");
                    break;
                default:
                    UnsetConnectView();
                    _OnNavigate(_mainMenuView);
                    ResetStorages();
                    break;
            }
        }

        /// <summary>
        /// Detaches, disposes and nulls the license so the next matched login takes a fresh
        /// instance. The notification is raised even when there was no license, so the License
        /// binding shows null.
        /// </summary>
        void ClearLicense()
        {
            if (_license != null)
            {
                _license.LicenseChanged -= _license_LicenseChanged;
                _license.Dispose();
                _license = null;
            }
            OnPropertyChanged("License");
        }

        /// <summary>
        /// Nulls the shared plan and firmware storages whenever the main menu is shown.
        /// </summary>
        void ResetStorages()
        {
            Storages.PlansStorage = null;
            Storages.FirmwareStorage = null;
        }

        /// <summary>
        /// Clears the menu and the user, closes owned windows and detaches the static LoggedUser
        /// handlers, which the version check attaches again on the next matched login.
        /// </summary>
        void ClearMainMenuComponents()
        {
            ((MainMenuViewModel)_mainMenuView.DataContext).ClearMainMenu();
            _loggedUser.ClearUser();
            ClearOwnedWindows();
            LoggedUser.LogoutUser -= LoggedUser_LogoutUser;
            LoggedUser.UserIsReady -= LoggedUser_UserIsReady;
        }

        void ClearOwnedWindows()
        {
            // remove windows with opened configurations
            foreach (Window window in _window.OwnedWindows)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Attaches the connect view model's events and the password relays, then reloads the saved
        /// TCP and other connection settings from file. UnsetConnectView reverses each step and
        /// saves the settings, so every attach here has a matching detach there.
        /// </summary>
        void SetConnectView()
        {
            if (_connectViewModel == null)
            {
                _connectViewModel = new ConnectViewModel(_window, _lnMain, _repository.ConnectRepository,
                    _repository.ConnectTcpRepository);
                _connectViewModel.HeaderString = SharedStrings.Resources.ConnectToServer;
            }
            _connectViewModel.SetEvents();
            SetConnectEvents(_connectView);
            _repository.ConnectTcpRepository.LoadFromFile();
            _repository.ConnectRepository.LoadFromFile();
            _connectView.DataContext = _connectViewModel;
        }

        void UnsetConnectView()
        {
            _repository.ConnectTcpRepository.SaveToFile();
            _repository.ConnectRepository.SaveToFile();
            _connectViewModel.DisposeEvents();
            _connectView.PasswordChanged -= w_PasswordChanged;
            _connectView.UsbPasswordChanged -= view_UsbPasswordChanged;
            _connectViewModel.PasswordChanged -= _connectViewModel_PasswordSet;
            _connectViewModel.UsbPasswordChanged -= _connectViewModel_UsbPasswordSet;
        }

        void SetConnectEvents(ConnectView view)
        {
            // Passwords are relayed both ways: the view reports typed passwords to the view model,
            // and the view model sends passwords it sets back to the view.
            view.PasswordChanged += w_PasswordChanged;
            view.UsbPasswordChanged += view_UsbPasswordChanged;
            _connectViewModel.PasswordChanged += _connectViewModel_PasswordSet;
            _connectViewModel.UsbPasswordChanged += _connectViewModel_UsbPasswordSet;
        }

        void view_UsbPasswordChanged(string obj)
        {
            _connectViewModel.SetUsbPassword(obj);
        }

        void _connectViewModel_UsbPasswordSet(string obj)
        {
            _connectView.SetUsbPassword(obj);
        }

        void _connectViewModel_Canceled()
        {
        }

        void _connectViewModel_PasswordSet(string obj)
        {
            _connectView.SetPassword(obj);
        }

        void w_PasswordChanged(string obj)
        {
            _connectViewModel.SetPassword(obj);
        }

        /// <summary>
        /// Ends an open connection and resets the shared entity manager; CheckIfDisconnect calls
        /// Dispose before switching to the connect page.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            if (_lnMain.IsConnected)
            {
                _lnMain.Disconnect();
            }

            if (EntityManagerProxy.Manager != null)
            {
                EntityManagerProxy.Manager.Reset();
            }
        }

        /// <summary>
        /// Logs each newly selected item to product statistics by its header key, or by Content for
        /// a context menu item. A null list is ignored and other item types are skipped.
        /// </summary>
        private void TabControl2N_SelectedItemChangedStatic(TabControl2N arg1, System.Collections.IList arg2)
        {
            if (arg2 != null)
            {
                foreach (var item in arg2)
                {
                    if (item is NewMenuItem)
                        ProductStatistics.LogViewShow(((NewMenuItem) item).HeaderKey);
                    if (item is TabItem2N)
                        ProductStatistics.LogViewShow(((TabItem2N) item).HeaderKey);
                    if (item is ContextMenuItem)
                        ProductStatistics.LogViewShow(((ContextMenuItem) item).Content);
                }
            }
        }
    }
}
