// STAND-IN for ServerViewLib, the lift server's management pages (not part of this project):
// plain pages that show their name and hold the view model the ControlPanel menu uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ServerViewLib.Utils;
using ServerViewModelLib;

namespace ServerViewLib.Utils
{
    /// <summary>A page whose content can be exported by a key gesture.</summary>
    public interface IExport
    {
        Key ExportKey { get; }
        ModifierKeys ExportModifierKeys { get; }
        bool CanExecuteExport();
        void ExecuteExport();
    }

    /// <summary>A page whose filters can be reset by a key gesture.</summary>
    public interface IResetFilter
    {
        Key ResetFilterKey { get; }
        ModifierKeys ResetFilterModifierKeys { get; }
        void ResetFilter();
    }
}

namespace ServerViewLib
{
    /// <summary>A stand-in page: its name as content.</summary>
    public class StandInPage : Page
    {
        public StandInPage()
        {
            Content = new TextBlock { Text = GetType().Name, Margin = new Thickness(8) };
        }
    }

    /// <summary>A stand-in page that creates its view model.</summary>
    public class StandInPage<TViewModel> : StandInPage where TViewModel : new()
    {
        public StandInPage()
        {
            DataContext = new TViewModel();
        }
    }

    /// <summary>A call list: exports with Ctrl+E, resets its filters with Alt+R.</summary>
    public class CallsPage<TViewModel> : StandInPage<TViewModel>, IExport, IResetFilter where TViewModel : new()
    {
        public Key ExportKey { get { return Key.E; } }
        public ModifierKeys ExportModifierKeys { get { return ModifierKeys.Control; } }
        public Key ResetFilterKey { get { return Key.R; } }
        public ModifierKeys ResetFilterModifierKeys { get { return ModifierKeys.Alt; } }
        public bool CanExecuteExport() { return true; }
        public void ExecuteExport() { }
        public void ResetFilter() { }
    }

    public class UsersView : StandInPage<UsersViewModel> { }
    public class RolesView : StandInPage<RolesViewModel> { }
    public class PlansManagerView : StandInPage<PlansManagerViewModel> { }
    public class StorageManagerView : StandInPage { }
    public class GlobalMapView : StandInPage<GlobalMapViewModel> { }
    public class AlarmCallView : CallsPage<AlarmCallViewModel> { }
    public class CheckingCallView : CallsPage<CheckingCallViewModel> { }
    public class OutgoingCallView : CallsPage<CallsViewModel> { }
    public class ErrorCallsView : CallsPage<CallsViewModel> { }

    public class GroupsView : StandInPage<GroupsViewModel>
    {
        public Window MainWindow { get; set; }
    }

    /// <summary>The intercoms page; the menu hands in its view model.</summary>
    public class LiftsView : StandInPage
    {
        public LiftsViewModel VM
        {
            get { return (LiftsViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}

namespace ServerViewLib.Configuration.CallServer
{
    public class CallServerView : StandInPage<ServerViewModelLib.Configuration.CallServer.CallServerViewModel> { }
}

namespace ServerViewLib.Configuration.Reporting
{
    public class ReportingView : StandInPage
    {
        public Window MainWindow { get; set; }
    }
}

namespace ServerViewLib.Configuration.Lifts
{
    /// <summary>Shown in the menu while the surveillance page is pinned in its own window.</summary>
    public class LiftsNoView : StandInPage { }
}

namespace ServerViewLib.Surveillance.Intercoms
{
    public class IntercomsSurveillance : StandInPage { }
}
