/*
 * Builds and runs a two-level main menu for a WPF control panel: top-level groups of NewMenuItem
 * entries, each sub item holding a page and a set of context-menu commands. The menu is built when
 * LoggedUser raises UserIsReady, and after that the layout is loaded. Entries appear only when the
 * user is an admin or holds the matching right. Navigation requests from MenuNavigator select a
 * group and a sub item by page type. Save, undo and logout commands come from the caller, while
 * the open-new-window command is built here. ClearMainMenu disposes all items and empties the
 * collection.
 */
using AppLib;
using AppLib.ModalDialogs;
using ServerViewLib;
using ServerViewModelLib;
using ServerViewModelLib.Configuration.Reporting;
using SharedStrings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ServerViewModelLib.Configuration.CallServer;
using ServerViewLib.Configuration.CallServer;
using ServerViewLib.Configuration.Reporting;
using serverModelLib;

namespace ControlPanel
{
    /// <summary>
    /// View model bound by the main window. Selection properties are plain auto-properties, so code
    /// that changes them must raise PropertyChanged itself, as the navigation handler does.
    /// </summary>
    public class MainMenuViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Source of connection state, save operations and the DbHasErrorsChanged event that feeds
        /// HasDbErrors.
        /// </summary>
        private LnMain _lnMain;
        private bool _hasDbErrors;
        /// <summary>
        /// Owner window handed to GroupsView, ReportingView, ReportingViewModel and the no-rights
        /// dialog.
        /// </summary>
        private Window _window;

        /// <summary>
        /// Top-level groups. Only BuildMainMenu fills it, and only ClearMainMenu empties it.
        /// </summary>
        ObservableCollection<NewMenuItem> _menuItems;
        /// <summary>
        /// Three of these commands come from the constructor. _openNewWindowCmd is created in
        /// SetCommands.
        /// </summary>
        RelayCommand _saveDbCmd, _undoAllCmd, _openNewWindowCmd, _logoutCmd;
        #endregion

        #region Events
        /// <summary>
        /// Raised by OpenNewWindow with the currently selected sub item.
        /// </summary>
        public event Action<NewMenuItem> OpenNewWindowHandler;
        public event Action SaveLayoutHandler;
        /// <summary>
        /// Raised right after BuildMainMenu, so a saved layout is applied against the freshly built
        /// items.
        /// </summary>
        public event Action LoadLayoutHandler;
        #endregion

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool HasDbErrors
        {
            get { return _hasDbErrors; }
            set { _hasDbErrors = value; OnPropertyChanged("HasDbErrors"); }
        }

        #region Ctor, Metody
        /// <summary>
        /// Stores the injected commands and subscribes to user-ready, navigation and database-error
        /// events. No menu items exist until UserIsReady fires.
        /// </summary>
        public MainMenuViewModel(LnMain lnMain, RelayCommand saveDbCmd, RelayCommand undoAllCmd, RelayCommand logout, Window window)
        {
            _lnMain = lnMain;
            _window = window;
            _saveDbCmd = saveDbCmd;
            _undoAllCmd = undoAllCmd;
            _logoutCmd = logout;

            // The menu depends on the logged user's rights, so it is built from this event rather
            // than in the constructor.
            LoggedUser.UserIsReady += LoggedUser_UserIsReadyEvent;
            MenuNavigator.NavigatingMenu += MenuNavigator_Navigating;

            _menuItems = new ObservableCollection<NewMenuItem>();

            _lnMain.DbHasErrorsChanged += DbCache_HasErrorsChanged;

            // Must run in the constructor so OpenNewWindowCmd is non-null before the view binds to
            // it.
            SetCommands();
        }

        /// <summary>
        /// Handles three menu types in the same way. It selects the group keyed
        /// "MainMenuConfiguration", then that group's first sub item whose page is a given view
        /// type, and shows an access error dialog if no such sub item exists. Other menu types are
        /// ignored.
        /// </summary>
        private void MenuNavigator_Navigating(IEntityBase arg1, MenuType arg2)
        {
            //liftViewModel
            if (arg2 == MenuType.IncomingCalls)
            {
                // If the user had no configuration rights, this group was never added, so the
                // lookup returns null. SelectedMenuItem then keeps its previous value. For
                // example, with the Calls group selected, the search below finds no LiftsView and
                // the error dialog appears.
                NewMenuItem incomingcalls = MenuItems.FirstOrDefault(x => x.HeaderKey == "MainMenuConfiguration");
                if (incomingcalls != null)
                {
                    SelectedMenuItem = incomingcalls;
                    // SelectedMenuItem does not notify on its own, so the binding is told
                    // explicitly.
                    OnPropertyChanged("SelectedMenuItem");
                }

                if (SelectedMenuItem != null)
                {
                    NewMenuItem SortedMenuItem = SelectedMenuItem.Items.FirstOrDefault(x => x.Page is LiftsView);
                    if (SortedMenuItem != null)
                    {
                        SelectedSubMenuItem = SortedMenuItem;
                        OnPropertyChanged("SelectedSubMenuItem");
                        // Passes the requested entity on once the target page is selected. The
                        // StorageManager branch below selects its page without this call.
                        MenuNavigator.NavigateConcreteEntity(arg1);
                    }
                    else new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.MainMenuViewModel_Navigator_AccessErrorTitle, Resources.MainMenuViewModel_Navigator_AccessErrorMessage, Resources.MainMenuViewModel_Navigator_AccessErrorSolution);
                }
            }

            //StorageView
            if (arg2 == MenuType.StorageManager)
            {
                NewMenuItem incomingcalls = MenuItems.FirstOrDefault(x => x.HeaderKey == "MainMenuConfiguration");
                if (incomingcalls != null)
                {
                    SelectedMenuItem = incomingcalls;
                    OnPropertyChanged("SelectedMenuItem");
                }

                if (SelectedMenuItem != null)
                {
                    NewMenuItem SortedMenuItem = SelectedMenuItem.Items.FirstOrDefault(x => x.Page is StorageManagerView);
                    if (SortedMenuItem != null)
                    {
                        SelectedSubMenuItem = SortedMenuItem;
                        OnPropertyChanged("SelectedSubMenuItem");
                    }
                    else new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.MainMenuViewModel_Navigator_AccessErrorTitle, Resources.MainMenuViewModel_Navigator_AccessErrorMessage, Resources.MainMenuViewModel_Navigator_AccessErrorSolution);
                }
            }

            //Emails
            if (arg2 == MenuType.Emails)
            {
                NewMenuItem incomingcalls = MenuItems.FirstOrDefault(x => x.HeaderKey == "MainMenuConfiguration");
                if (incomingcalls != null)
                {
                    SelectedMenuItem = incomingcalls;
                    OnPropertyChanged("SelectedMenuItem");
                }

                if (SelectedMenuItem != null)
                {
                    // The Emails request selects the sub item whose page is a UsersView.
                    NewMenuItem SortedMenuItem = SelectedMenuItem.Items.FirstOrDefault(x => x.Page is UsersView);
                    if (SortedMenuItem != null)
                    {
                        SelectedSubMenuItem = SortedMenuItem;
                        OnPropertyChanged("SelectedSubMenuItem");
                        MenuNavigator.NavigateConcreteEntity(arg1);
                    }
                    else new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.MainMenuViewModel_Navigator_AccessErrorTitle, Resources.MainMenuViewModel_Navigator_AccessErrorMessage, Resources.MainMenuViewModel_Navigator_AccessErrorSolution);
                }
            }
        }

        /// <summary>
        /// Mirrors the database error flag into the bindable HasDbErrors property.
        /// </summary>
        private void DbCache_HasErrorsChanged(bool obj)
        {
            HasDbErrors = obj;
        }

        /// <summary>
        /// Builds the command with an execute action, a can-execute predicate and a name string.
        /// </summary>
        private void SetCommands()
        {
            _openNewWindowCmd = new RelayCommand(
                (object param) => {
                    OpenNewWindow();
                }, 
                (object param) => {
                    return CanOpenNewWindow();
                }, 
                "OpenNewWindow");
        }

        /// <summary>
        /// Returns true only when the selected sub item's page is an AlarmCallView,
        /// CheckingCallView, OutgoingCallView or IntercomsSurveillance, and no window owned by the
        /// application's main window already shows content of that same type. For example, if
        /// AlarmCallView is selected and an owned window already shows an AlarmCallView, the result
        /// is false. Any other page type, such as ErrorCallsView, also gives false.
        /// </summary>
        private bool CanOpenNewWindow()
        {
            if (SelectedSubMenuItem != null)
                if ((SelectedSubMenuItem.Page is AlarmCallView && !Application.Current.MainWindow.OwnedWindows.Cast<Window>().Any(x => x.Content is AlarmCallView))
                    || (SelectedSubMenuItem.Page is CheckingCallView && !Application.Current.MainWindow.OwnedWindows.Cast<Window>().Any(x => x.Content is CheckingCallView))
                    || (SelectedSubMenuItem.Page is OutgoingCallView 
                        && !Application.Current.MainWindow.OwnedWindows.Cast<Window>().Any(x => x.Content is OutgoingCallView))
                    || (SelectedSubMenuItem.Page is ServerViewLib.Surveillance.Intercoms.IntercomsSurveillance
                        && !Application.Current.MainWindow.OwnedWindows.Cast<Window>().Any(x => x.Content is ServerViewLib.Surveillance.Intercoms.IntercomsSurveillance)))
                    return true;
            return false;
        }

        /// <summary>
        /// Does nothing if no handler is attached or no sub item is selected.
        /// </summary>
        private void OpenNewWindow()
        {
            if (OpenNewWindowHandler != null && SelectedSubMenuItem != null)
                OpenNewWindowHandler(SelectedSubMenuItem);
        }

        /// <summary>
        /// The non-short-circuit &amp; means DbCanSave is called even when IsConnected is false.
        /// </summary>
        private bool CanSaveDb() { return _lnMain.IsConnected & _lnMain.DbCanSave(); }

        /// <summary>
        /// Saving completes through the SaveDbDone callback rather than a return value.
        /// </summary>
        private void SaveDb() { _lnMain.DbSave(SaveDbDone); }
        private void SaveDbDone(bool saved)
        {
            // Makes WPF re-query CanExecute on all commands so save and undo buttons refresh. The
            // saved flag is not examined.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private void SaveLayout()
        {
            if (SaveLayoutHandler != null)
                SaveLayoutHandler();
        }
        private void LoadLayout()
        {
            if (LoadLayoutHandler != null)
                LoadLayoutHandler();
        }

        /// <summary>
        /// The order matters: the layout can only be applied once the menu items it refers to
        /// exist.
        /// </summary>
        void LoggedUser_UserIsReadyEvent()
        {
            BuildMainMenu();
            LoadLayout();
        }

        /// <summary>
        /// Adds up to four groups: configuration, calls, map and surveillance. Each child is gated
        /// by IsAdmin or a specific right, and a group is added only if it received at least one
        /// child. The method appends to _menuItems without clearing it; ClearMainMenu is what
        /// empties it.
        /// </summary>
        private void BuildMainMenu()
        {
            NewMenuItem mcItem = new NewMenuItem(Resources.MainMenuConfiguration, "MainMenuConfiguration", (Type)null);
            // Shared between the intercom management page and the intercom surveillance page. Both
            // blocks test the same LiftManagement condition, so the variable is assigned whenever
            // the surveillance block uses it.
            LiftsViewModel liftsViewModel = null;

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagement)
            {
                /* Intercomy/Interkomy */
                NewMenuItem liftManagementItem = new NewMenuItem(Resources.Intercoms, "Intercoms", typeof(LiftsView)) { IsPinViewVisible = false };

                mcItem.Items.Add(liftManagementItem);
                ((LiftsView)liftManagementItem.Page).VM = liftsViewModel = new LiftsViewModel();

                liftManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)liftManagementItem.Page.DataContext).CreateLiftRootCmd, Content = Resources.CreateLift, StringIcon = "\xE109" });
                liftManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)liftManagementItem.Page.DataContext).DeleteCmd, Content = Resources.DeleteLift, StringIcon = "\xE108" });
                // The export entry opens a submenu (ContextContent) instead of running a command,
                // and is enabled only with the ExportLifts right.
                liftManagementItem.ContextMenuItems.Add(new ContextMenuItem() { IsEnabled = LoggedUser.User.Rights.ExportLifts, HasContextMenu = true, ContextContent = ((LiftsViewModel)liftManagementItem.Page.DataContext).ExportContextContent, Content = Resources.ExportUnderlineE, StringIcon = "\xE15E" });
                liftManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)liftManagementItem.Page.DataContext).ImportCmd, Content = Resources.ImportUnderlineM, StringIcon = "\xE15E" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.UserManagement)
            {
                NewMenuItem userManagementItem = new NewMenuItem(Resources.Users, "Users", typeof(UsersView));

                mcItem.Items.Add(userManagementItem);
                // The page is created from its type, and the casts assume its DataContext is a
                // UsersViewModel.
                userManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((UsersViewModel)userManagementItem.Page.DataContext).CreateUserRootCmd, Content = Resources.CreateUser, StringIcon = "\xE109" });
                userManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((UsersViewModel)userManagementItem.Page.DataContext).DeleteCmd, Content = Resources.DeleteUser, StringIcon = "\xE108" });
                userManagementItem.ContextMenuItems.Add(new ContextMenuItem() { IsEnabled = LoggedUser.User.Rights.ExportUsers, HasContextMenu = true, ContextContent = ((UsersViewModel)userManagementItem.Page.DataContext).ExportContextContent, Content = Resources.ExportUnderlineE, StringIcon = "\xE15E" });
                userManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((UsersViewModel)userManagementItem.Page.DataContext).ImportCmd, Content = Resources.ImportUnderlineM, StringIcon = "\xE15E" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.RoleManagement)
            {
                NewMenuItem roleManagementItem = new NewMenuItem(Resources.Roles, "Roles", typeof(RolesView));

                mcItem.Items.Add(roleManagementItem);
                roleManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((RolesViewModel)roleManagementItem.Page.DataContext).CreateRoleCmd, Content = Resources.CreateRole, StringIcon = "\xE109" });
                roleManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((RolesViewModel)roleManagementItem.Page.DataContext).DeleteCmd, Content = Resources.DeleteRole, StringIcon = "\xE108" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.GroupManagement)
            {
                // Passes a ready-made page instance rather than a type, so its MainWindow can be
                // set first.
                NewMenuItem groupManagementItem = new NewMenuItem(Resources.Groups, "Groups", new GroupsView() { MainWindow = _window });

                mcItem.Items.Add(groupManagementItem);
                groupManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((GroupsViewModel)groupManagementItem.Page.DataContext).CreateGroupCmd, Content = Resources.CreateGroup, StringIcon = "\xE109" });
                groupManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((GroupsViewModel)groupManagementItem.Page.DataContext).DeleteCmd, Content = Resources.DeleteGroup, StringIcon = "\xE108" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.CheckingCallsSettings)
            {
                NewMenuItem sipCallsManagementItem = new NewMenuItem(Resources.Server_RoleDetailView_CallServer, "Server_RoleDetailView_CallServer", typeof(CallServerView));
                
                mcItem.Items.Add(sipCallsManagementItem);
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.EmailServer)
            {
                ReportingViewModel reportingViewModelItem = new ReportingViewModel(_window);
                // Routes the reporting view model's save request to the shared save command
                // through model_SaveDbRequest.
                reportingViewModelItem.SaveDbRequest += model_SaveDbRequest;

                NewMenuItem reportingViewItem = new NewMenuItem(Resources.EmailServerMenu, "EmailServerMenu", new ReportingView() { DataContext = reportingViewModelItem, MainWindow = _window });
                mcItem.Items.Add(reportingViewItem);
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.Plans)
            {
                NewMenuItem plansManagementItem = new NewMenuItem(Resources.Server_PlansManagerView_PlansManager, "Server_PlansManagerView_PlansManager", typeof(PlansManagerView));

                mcItem.Items.Add(plansManagementItem);
                plansManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((PlansManagerViewModel)plansManagementItem.Page.DataContext).AddPlanCmd, Content = Resources.Server_PlansManagerView_AddPlan, StringIcon = "\xE109" });
                plansManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((PlansManagerViewModel)plansManagementItem.Page.DataContext).DeleteCmd, Content = Resources.Server_PlansManagerView_DeletePlan, StringIcon = "\xE108" });
                plansManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((PlansManagerViewModel)plansManagementItem.Page.DataContext).ChangePlanCmd, Content = Resources.Server_PlansManagerView_ChangePlan, StringIcon = "\xE13C" });
                plansManagementItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((PlansManagerViewModel)plansManagementItem.Page.DataContext).DownloadPlanCmd, Content = Resources.Server_PlansManagerView_SaveOnDisk, StringIcon = "\xE118" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.Storages)
            {
                mcItem.Items.Add(new NewMenuItem(Resources.Server_StorageManagerView_Storagemanager, "Server_StorageManagerView_Storagemanager", typeof(StorageManagerView)));
            }
            else Storages.InitStorages();

            // An empty configuration group is left out. That makes the "MainMenuConfiguration"
            // lookup in the navigation handler return null.
            if (mcItem.Items.Count > 0) _menuItems.Add(mcItem);

            #region Calls
            /* Hovory/Hovory */

            NewMenuItem callsItem = new NewMenuItem(Resources.Calls, "Calls", (Type)null);

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LogsAlarmCalls)
            {
                // Call-log pages show the pin view, and their types are among those
                // CanOpenNewWindow checks, except ErrorCallsView.
                NewMenuItem alarmCallsItem = new NewMenuItem(Resources.Server_RoleDetailView_LogsAlarmCalls, "Server_RoleDetailView_LogsAlarmCalls", typeof(AlarmCallView)) { IsPinViewVisible = true };
                callsItem.Items.Add(alarmCallsItem);
                alarmCallsItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((AlarmCallViewModel)alarmCallsItem.Page.DataContext).LoadArchivedCallsCmd, Content = Resources.MainMenu_LoadCallsFromArchive, StringIcon = "\xE118" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LogsCheckingCalls)
            {
                NewMenuItem checkingCallsItem = new NewMenuItem(Resources.Server_RoleDetailView_LogsCheckingCalls, "Server_RoleDetailView_LogsCheckingCalls", typeof(CheckingCallView)) { IsPinViewVisible = true };
                callsItem.Items.Add(checkingCallsItem);
                checkingCallsItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((CheckingCallViewModel)checkingCallsItem.Page.DataContext).LoadArchivedCallsCmd, Content = Resources.MainMenu_LoadCallsFromArchive, StringIcon = "\xE118" });
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LogsOutgoingCalls)
            {
                NewMenuItem outgoingCallsItem = new NewMenuItem(Resources.Server_RoleDetailView_LogsOutgoingCalls, "Server_RoleDetailView_LogsOutgoingCalls", typeof(OutgoingCallView)) { IsPinViewVisible = true };
                callsItem.Items.Add(outgoingCallsItem);
            }

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LogsErrorCalls)
            {
                NewMenuItem errorCallsItem = new NewMenuItem(Resources.Server_RoleDetailView_LogsErrorCalls, "Server_RoleDetailView_LogsErrorCalls", typeof(ErrorCallsView)) { IsPinViewVisible = true };
                callsItem.Items.Add(errorCallsItem);
            }
            // Same rule as the other groups: added only if at least one call page passed its
            // rights check.
            if (callsItem.Items.Count > 0) _menuItems.Add(callsItem);

            #endregion

            #region Map

            /* Map/Mapa */
            NewMenuItem mapItem = new NewMenuItem(Resources.Map, "Map", (Type)null);

            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.SurveillanceGlobalMap)
            {
                NewMenuItem globalMapItem = new NewMenuItem(Resources.Server_SurveillanceView_GlobalMapSurveillance, "Server_SurveillanceView_GlobalMapSurveillance", typeof(GlobalMapView));
                mapItem.Items.Add(globalMapItem);
                // Refresh and reset commands come from the GlobalMapViewModel that the page
                // created as its DataContext.
                globalMapItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((GlobalMapViewModel)globalMapItem.Page.DataContext).RefreshCmd, Content = Resources.Server_SurveillanceView_RefreshLifts, StringIcon = "\xE117" });
                globalMapItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((GlobalMapViewModel)globalMapItem.Page.DataContext).ResetCmd, Content = Resources.ResetFilters, StringIcon = "\xE10A" });
            }

            if (mapItem.Items.Count > 0) _menuItems.Add(mapItem);

            #endregion

            #region Surveillance
            /* Surveillance/Dohled */
            NewMenuItem surveillanceItem = new NewMenuItem(Resources.Surveillance, "Surveillance", (Type)null);

            // Lifts Surveillance
            if (LoggedUser.User.IsAdmin || LoggedUser.User.Rights.LiftManagement)
            {
                // Guarded by the same LiftManagement condition as the intercom management page
                // above.
                NewMenuItem intercomsSurveillanceItem = new NewMenuItem(Resources.Server_SurveillanceView_IntercomSurveillance, "Server_SurveillanceView_IntercomSurveillance", typeof(ServerViewLib.Surveillance.Intercoms.IntercomsSurveillance)) { IsPinViewVisible = true };
                surveillanceItem.Items.Add(intercomsSurveillanceItem);
                // Overrides the page's DataContext with the view model already created for the
                // management page, so both pages work on one LiftsViewModel instance.
                intercomsSurveillanceItem.Page.DataContext = liftsViewModel;
                intercomsSurveillanceItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)intercomsSurveillanceItem.Page.DataContext).ConnectAllLiftsCmd, Content = Resources.LiftsSurveillanceStart, StringIcon = "\xE111" });
                intercomsSurveillanceItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)intercomsSurveillanceItem.Page.DataContext).DisconnectAllLiftsCmd, Content = Resources.LiftsSurveillanceEnd, StringIcon = "\xE10A" });
                intercomsSurveillanceItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)intercomsSurveillanceItem.Page.DataContext).ZoomInCmd, Content = Resources.ZoomIn, StringIcon = "\xE109" });
                intercomsSurveillanceItem.ContextMenuItems.Add(new ContextMenuItem() { Command = ((LiftsViewModel)intercomsSurveillanceItem.Page.DataContext).ZoomOutCmd, Content = Resources.ZoomOut, StringIcon = "\xE108" });
            }

            // Like the other groups, the surveillance group is added only when it has at least one
            // child.
            if (surveillanceItem.Items.Count > 0) _menuItems.Add(surveillanceItem);

            #endregion

            // If no group survived the rights checks, the user is logged out by executing
            // LogoutCmd with false, and an information dialog explains that the user has no
            // rights.
            if (_menuItems.Count == 0)
            {
                LogoutCmd.Execute(false);
                InformationWindow.ShowDialogStaticAsync(_window, LnApp.AppName, Resources.ControlPanelNoRights, Resources.ControlPanelNoRightsSugg);
            }
        }

        /// <summary>
        /// Disposes every item before clearing, because after Clear the items can no longer be
        /// reached through _menuItems.
        /// </summary>
        public void ClearMainMenu()
        {
            DisposeAllObjects();
            _menuItems.Clear();
        }
        /// <summary>
        /// Disposes only the top-level items held in _menuItems.
        /// </summary>
        private void DisposeAllObjects()
        {
            foreach (NewMenuItem menuItem in _menuItems)
            {
                menuItem.Dispose();
            }
        }

        #endregion

        #region Commands, Properties

        /// <summary>
        /// Exposes the same collection instance for the whole lifetime, so bindings see Add and
        /// Clear through ObservableCollection notifications.
        /// </summary>
        public ObservableCollection<NewMenuItem> MenuItems
        {
            get
            {
                return _menuItems;
            }
        }

        public RelayCommand SaveDbCmd { get { return _saveDbCmd; } }
        public RelayCommand UndoAllCmd { get { return _undoAllCmd; } }
        public RelayCommand OpenNewWindowCmd { get { return _openNewWindowCmd; } }
        public RelayCommand LogoutCmd { get { return _logoutCmd; } }

        /// <summary>
        /// Set by the view through bindings or by the navigation handler. It is what
        /// CanOpenNewWindow and OpenNewWindow read.
        /// </summary>
        public NewMenuItem SelectedSubMenuItem { get; set; }
        public NewMenuItem SelectedMenuItem { get; set; }

        #endregion

        /// <summary>
        /// Lets the reporting page trigger the same save path as the toolbar save command.
        /// </summary>
        private void model_SaveDbRequest()
        {
            _saveDbCmd.Execute(null);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Checks the event for null, so raising it with no subscribers is harmless.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
