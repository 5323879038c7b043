/*
 * Page that lists IO modules and their actions, and wires mouse input, a routed command and
 * keyboard shortcuts to an IOModulesViewModel taken from the DataContext. The view model is cached
 * in iomv when the DataContext changes; the shortcut handlers use that cache, and each can-execute
 * check returns false until it is set. The shortcuts are exposed through IKeyCommandList and are
 * enabled only while the tab at index 1 is selected. The routed command selects and focuses an IO
 * module in the list, then opens a modal detail window for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SharedStyles;
using CentralViewModelLib;

namespace CentralViewLib.IO
{
    /// <summary>
    /// Interaction logic for IOModulesConfigurationView.xaml
    /// </summary>
    public partial class IOModulesConfigurationView : Page, IKeyCommandList
    {
        /// <summary>
        /// Stays null until a DataContext of the matching type arrives, and keeps its last value if
        /// the DataContext later changes to something else.
        /// </summary>
        IOModulesViewModel iomv = null;

        public IOModulesConfigurationView()
        {
            InitializeComponent();
        }

        #region Window and CommandBinding
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Selects the module passed as the command parameter and focuses its list item before
            // the modal dialog opens.
            ioList.SelectedItem = e.Parameter;
            (ioList.ItemContainerGenerator.ContainerFromItem(ioList.SelectedItem) as ListBoxItem).Focus();
            IOModuleDetailWindow dlg = new IOModuleDetailWindow((IOModule)e.Parameter);
            // The dialog is owned by the main window, and ShowDialog blocks until the dialog
            // closes.
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; the parameter is not checked here.
            e.CanExecute = true;
        }
        #endregion

        #region IKeyCommandList implementation

        public IEnumerable<IKeyCommand> Collection
        {
            get
            {
                // A new list is built on every read, and each shortcut pairs one of the
                // can-execute checks below with its action.
                return new List<IKeyCommand>()
                {
                    new KeyCommand("ALT+T", Key.T , ModifierKeys.Alt,
                    new Func<bool>(CanExecuteCreateAction),
                    new Action(ExecuteCreateAction)),
                    new KeyCommand("Del", Key.Delete, ModifierKeys.None,
                    new Func<bool>(CanExecuteDelete),
                    new Action(ExecuteDelete)),
                    new KeyCommand("ALT+B", Key.B , ModifierKeys.Alt,
                    new Func<bool>(CanExecuteCreateBehavior),
                    new Action(ExecuteCreateBehavior))
                };
            }
        }

        public bool CanExecuteCreateAction()
        {
            // The shortcuts are enabled only while the tab at index 1 is selected.
            if (tab.SelectedIndex == 1)
            {
                if (iomv == null)
                    return false;
                return iomv.AddActionCmd.CanExecute(null);
            }
            return false;
        }

        public void ExecuteCreateAction()
        {
            // Relies on the can-execute check having passed first, since iomv is used here without
            // a null check.
            iomv.AddActionCmd.Execute(null);
        }

        public bool CanExecuteCreateBehavior()
        {
            // Also needs a selected action, because the behavior is added to that action.
            return tab.SelectedIndex == 1 && iomv != null && iomv.SelectedIOAction != null && iomv.SelectedIOAction.AddBehaviorCmd.CanExecute(null);
        }

        public void ExecuteCreateBehavior()
        {
            iomv.SelectedIOAction.AddBehaviorCmd.Execute(null);
        }

        public bool CanExecuteDelete()
        {
            if (tab.SelectedIndex == 1)
            {
                if (iomv == null)
                    return false;
                return iomv.DeleteActionCmd.CanExecute(null);
            }
            return false;
        }

        public void ExecuteDelete()
        {
            // A selected behavior is deleted in preference to its action; the action itself is
            // deleted only when no behavior is selected.
            if (iomv.SelectedIOAction.SelectedBehavior != null)
                iomv.SelectedIOAction.DeleteBehaviorCmd.Execute(null);
            else
                iomv.DeleteActionCmd.Execute(null);
        }
        #endregion

        private void Page_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext of any other type leaves iomv unchanged.
            if(DataContext is IOModulesViewModel)
            {
                iomv = DataContext as IOModulesViewModel;
            }
        }

        private void lbActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lb = sender as ListBox;
            // On each change, copies the whole multi-selection into the view model as a new list
            // of actions.
            iomv.SelectedIOActions = lb.SelectedItems.Cast<IOAction>().ToList();
        }

        private void ScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click inside a module's scroll area selects that module, which is found through
            // the scroll viewer's DataContext.
            ioList.SelectedItem = (sender as ScrollViewer).DataContext;
            // Focus is posted at SystemIdle, the lowest dispatcher priority, so it runs after the
            // pending input and layout work already queued on the dispatcher.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    ListBoxItem item = ioList.ItemContainerGenerator.ContainerFromItem(ioList.SelectedItem) as ListBoxItem;
                    item.Focus();
                }), System.Windows.Threading.DispatcherPriority.SystemIdle);
        }
    }
}
