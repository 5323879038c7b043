// STAND-IN for the lift server's management libraries (serverModelLib, ServerViewModelLib), which
// are not part of this project: the model, the logged user and licence (filled from what the
// server answered at login), the menu navigation and plain view models with the commands the
// ControlPanel menu names. The management pages themselves are not rebuilt.
using System;
using System.Threading;
using System.Windows;
using AppLib;
using pclibCS.Database.Model;
using serverModelLib;

namespace serverModelLib
{
    /// <summary>An entity of the server's database.</summary>
    public interface IEntityBase
    {
    }

    /// <summary>The server's entity model of this session, reached through the mapper.</summary>
    public class ServerModel
    {
        public ServerModel(ModelMapper mapper)
        {
            Mapper = mapper;
        }

        public ModelMapper Mapper { get; private set; }
        public bool IsInitialized { get; private set; }

        public void Init() { IsInitialized = true; }
        public void Reset() { IsInitialized = false; }

        /// <summary>Drops local entity changes; this stand-in keeps none.</summary>
        public void UndoAll() { }

        public bool CanUndoAll() { return false; }
    }
}

namespace ServerViewModelLib
{
    public enum MenuType
    {
        IncomingCalls,
        StorageManager,
        Emails
    }

    /// <summary>The rights a role gives; named as the server names them at login.</summary>
    public class UserRights
    {
        public bool UserManagement { get; set; }
        public bool RoleManagement { get; set; }
        public bool GroupManagement { get; set; }
        public bool LiftManagement { get; set; }
        public bool ExportLifts { get; set; }
        public bool ExportUsers { get; set; }
        public bool CheckingCallsSettings { get; set; }
        public bool EmailServer { get; set; }
        public bool Plans { get; set; }
        public bool Storages { get; set; }
        public bool LogsAlarmCalls { get; set; }
        public bool LogsCheckingCalls { get; set; }
        public bool LogsOutgoingCalls { get; set; }
        public bool LogsErrorCalls { get; set; }
        public bool SurveillanceGlobalMap { get; set; }
    }

    public class User
    {
        public string Name { get; set; }
        public bool IsAdmin { get; set; }
        public UserRights Rights { get; set; } = new UserRights();
    }

    /// <summary>The user of this session, taken from the login answer.</summary>
    public class LoggedUser
    {
        public static User User { get; private set; }
        public static event Action LogoutUser;
        public static event Action UserIsReady;

        /// <summary>
        /// Takes the user, rights and licence counts from the login; UserIsReady follows on the
        /// caller's synchronization context, once the caller has finished its own set-up.
        /// </summary>
        public void Init(LoginContext context)
        {
            var user = new User { Name = context.Username, IsAdmin = context.IsAdmin };
            foreach (var right in typeof(UserRights).GetProperties())
                right.SetValue(user.Rights, context.Rights.Contains(right.Name));
            User = user;
            License.Set(context.Users, context.UsersUsed, context.Intercoms, context.IntercomsUsed);
            var sync = SynchronizationContext.Current;
            if (sync != null)
                sync.Post(s => UserIsReady?.Invoke(), null);
            else
                UserIsReady?.Invoke();
        }

        public void ClearUser()
        {
            User = null;
        }

        /// <summary>Asks the program to log the user out.</summary>
        public static void Logout()
        {
            LogoutUser?.Invoke();
        }
    }

    /// <summary>The licence counts the server reported; each instance tells of their changes.</summary>
    public class License : IDisposable
    {
        private static event Action Changed;

        public static int Users { get; private set; }
        public static int UsersUsed { get; private set; }
        public static int Intercoms { get; private set; }
        public static int IntercomsUsed { get; private set; }

        public static License Instance { get { return new License(); } }

        private License()
        {
            Changed += OnChanged;
        }

        public event Action LicenseChanged;

        internal static void Set(int users, int usersUsed, int intercoms, int intercomsUsed)
        {
            Users = users;
            UsersUsed = usersUsed;
            Intercoms = intercoms;
            IntercomsUsed = intercomsUsed;
            Changed?.Invoke();
        }

        private void OnChanged() { LicenseChanged?.Invoke(); }

        public void Dispose() { Changed -= OnChanged; }
    }

    public static class EntityManagerProxy
    {
        public static ServerModel Manager { get; set; }
    }

    /// <summary>A folder of files on the server (plans, firmware).</summary>
    public class Storage
    {
        public Storage(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public static class Storages
    {
        public static Storage PlansStorage { get; set; }
        public static Storage FirmwareStorage { get; set; }

        public static void InitStorages()
        {
            PlansStorage = new Storage("plans");
            FirmwareStorage = new Storage("firmware");
        }
    }

    /// <summary>Lets any page ask the main menu to show the page of an entity.</summary>
    public static class MenuNavigator
    {
        public static event Action<IEntityBase, MenuType> NavigatingMenu;
        public static event Action<IEntityBase> NavigatingEntity;

        public static void Navigate(IEntityBase entity, MenuType menuType)
        {
            NavigatingMenu?.Invoke(entity, menuType);
        }

        public static void NavigateConcreteEntity(IEntityBase entity)
        {
            NavigatingEntity?.Invoke(entity);
        }
    }

    /// <summary>Base of the stand-in view models: a command that does nothing of its own.</summary>
    public class StandInViewModel : ViewModelBase
    {
        protected static RelayCommand Command(string name)
        {
            return new RelayCommand(p => { }, name);
        }
    }

    public class LiftsViewModel : StandInViewModel
    {
        public RelayCommand CreateLiftRootCmd { get; } = Command("CreateLift");
        public RelayCommand DeleteCmd { get; } = Command("DeleteLift");
        public RelayCommand ImportCmd { get; } = Command("ImportLifts");
        public RelayCommand ConnectAllLiftsCmd { get; } = Command("ConnectAllLifts");
        public RelayCommand DisconnectAllLiftsCmd { get; } = Command("DisconnectAllLifts");
        public RelayCommand ZoomInCmd { get; } = Command("ZoomIn");
        public RelayCommand ZoomOutCmd { get; } = Command("ZoomOut");
        public object ExportContextContent { get; set; }
    }

    public class UsersViewModel : StandInViewModel
    {
        public RelayCommand CreateUserRootCmd { get; } = Command("CreateUser");
        public RelayCommand DeleteCmd { get; } = Command("DeleteUser");
        public RelayCommand ImportCmd { get; } = Command("ImportUsers");
        public object ExportContextContent { get; set; }
    }

    public class RolesViewModel : StandInViewModel
    {
        public RelayCommand CreateRoleCmd { get; } = Command("CreateRole");
        public RelayCommand DeleteCmd { get; } = Command("DeleteRole");
    }

    public class GroupsViewModel : StandInViewModel
    {
        public RelayCommand CreateGroupCmd { get; } = Command("CreateGroup");
        public RelayCommand DeleteCmd { get; } = Command("DeleteGroup");
    }

    public class PlansManagerViewModel : StandInViewModel
    {
        public RelayCommand AddPlanCmd { get; } = Command("AddPlan");
        public RelayCommand DeleteCmd { get; } = Command("DeletePlan");
        public RelayCommand ChangePlanCmd { get; } = Command("ChangePlan");
        public RelayCommand DownloadPlanCmd { get; } = Command("DownloadPlan");
    }

    public class GlobalMapViewModel : StandInViewModel
    {
        public RelayCommand RefreshCmd { get; } = Command("RefreshMap");
        public RelayCommand ResetCmd { get; } = Command("ResetMap");
    }

    /// <summary>Calls of one kind; the archived ones are loaded once, on request.</summary>
    public class CallsViewModel : StandInViewModel
    {
        private bool _archivedCallsLoaded;

        public CallsViewModel()
        {
            LoadArchivedCallsCmd = new RelayCommand(p => LoadArchivedCalls(true), p => CanLoadArchivedCalls(), "LoadArchivedCalls");
        }

        public RelayCommand LoadArchivedCallsCmd { get; private set; }

        public bool CanLoadArchivedCalls() { return !_archivedCallsLoaded; }

        public void LoadArchivedCalls(bool ask) { _archivedCallsLoaded = true; }
    }

    public class AlarmCallViewModel : CallsViewModel
    {
    }

    public class CheckingCallViewModel : CallsViewModel
    {
    }
}

namespace ServerViewModelLib.Configuration.Reporting
{
    public class ReportingViewModel : StandInViewModel
    {
        public ReportingViewModel(Window window)
        {
            SaveCmd = new RelayCommand(p => SaveDbRequest?.Invoke(), "ReportingSave");
        }

        /// <summary>Asks the program to save the database.</summary>
        public event Action SaveDbRequest;

        public RelayCommand SaveCmd { get; private set; }
    }
}

namespace ServerViewModelLib.Configuration.CallServer
{
    public class CallServerViewModel : StandInViewModel
    {
    }
}
