/*
 * Code-behind for a notifications page that exposes Del and ALT+B shortcuts, wired to the
 * NotificationsViewModel's delete-behaviour and add-behaviour commands. The view model is cached
 * in vm when the DataContext changes to a NotificationsViewModel; any other DataContext leaves the
 * previous vm in place. Both CanExecute methods return false until vm is set. The Execute methods
 * call vm directly and rely on their CanExecute having passed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CentralViewModelLib.LnLogs;
using CentralViewLib.LnLogs;
using System.Windows.Interactivity;
using CentralViewModelLib.Notifications.ViewModels;

namespace CentralViewLib.Notifications
{
    public partial class NotificationsView : Page, IKeyCommandList
    {
        NotificationsViewModel vm;
        public NotificationsView()
        {
            InitializeComponent();
        }

        private void Page_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is NotificationsViewModel)
            {
                vm = this.DataContext as NotificationsViewModel;
             }
        }

        /// <summary>
        /// Create requires a selected notification even before the command's own CanExecute check.
        /// </summary>
        public bool CanExecuteCreateBehavior()
        {
            if (vm == null || vm.SelectedNotification == null)
                return false;
            return vm.AddBehaviourCmd.CanExecute(null);
        }
        public void ExecuteCreateBehavior()
        {
            vm.AddBehaviourCmd.Execute(null);

        }

        public bool CanExecuteDelete()
        {
            if (vm == null)
                return false;
            return vm.DeleteBehaviourCmd.CanExecute(null);

        }
        public void ExecuteDelete()
        {
            vm.DeleteBehaviourCmd.Execute(null);

        }

        #region IKeyCommandList Members

        /// <summary>
        /// A new list is built on every read. Del deletes a behaviour and ALT+B creates one.
        /// </summary>
        public IEnumerable<IKeyCommand> Collection
        {
            get
            {
                return new List<IKeyCommand>() {

                    new KeyCommand("Del", Key.Delete, ModifierKeys.None, CanExecuteDelete, ExecuteDelete),
                    new KeyCommand("ALT+B", Key.B, ModifierKeys.Alt, CanExecuteCreateBehavior, ExecuteCreateBehavior)

                                   
                };
            }
        }
        
        #endregion
    }
}
