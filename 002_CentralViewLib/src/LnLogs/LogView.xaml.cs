/*
 * Code-behind for a log page bound to an LnAllLogsViewModel, together with the IKeyCommand and
 * IKeyCommandList contracts that pages use to publish keyboard shortcuts. The page passes its
 * EnsureVisible method to the view model so that find results scroll into view. It turns the view
 * model's reloading on when the page loads and off when it unloads. Find and FindNext shortcuts
 * are forwarded to the view model's commands. The filter commands act on radTreeListView1, and
 * dropping a .log file asks the view model to open it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls.GridView;
using CentralViewModelLib;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;
using CentralViewModelLib.LnLogs;
using Telerik.Windows.Data;
using SharedStyles;
using Telerik.Windows;

namespace CentralViewLib
{
    /// <summary>
    /// A shortcut is identified by Key plus ModifierKeys, and DisplayString is the text shown for
    /// it.
    /// </summary>
    public interface IKeyCommand
    {
        bool CanExecute();
        void Execute();

        string DisplayString { get; }
        Key Key { get; }
        ModifierKeys ModifierKeys { get; }

    }

    /// <summary>
    /// Pages implement this interface to publish the shortcuts they support.
    /// </summary>
    public interface IKeyCommandList
    {
        IEnumerable<IKeyCommand> Collection { get; }
    }
}

namespace CentralViewLib.LnLogs
{

    public partial class LogView : Page, IKeyCommandList
    {
        public LogView()
        {
            InitializeComponent();
            // The view model's find scrolls the found record into view through this page.
            DataContextChanged += (s, e) => { if (e.NewValue is LnAllLogsViewModel vm) vm.EnsureVisible = EnsureVisible; };
        }

        public void EnsureVisible(LnLogRecordViewModel record)
        {
            radTreeListView1.ScrollIntoView(record);
        }

        /// <summary>
        /// If the grid is empty, nothing happens. With autoscroll checked, the grid scrolls
        /// asynchronously to the last item and the method returns. Otherwise the view stays on the
        /// view model's CurrentItem, or on the first item when none is current; if the DataContext
        /// is not an LnAllLogsViewModel, the method does nothing.
        /// </summary>
        void SetLastRowFocused(object sender, EventArgs e)
        {
            if (radTreeListView1.Items.Count > 0)
            {
                var arg = this.DataContext as LnAllLogsViewModel;

                if (checkBoxAutoscrollLogs.IsChecked == true)
                {
                    radTreeListView1.ScrollIndexIntoViewAsync(radTreeListView1.Items.Count - 1, null, null, null);
                    return;
                }
                if (arg != null)
                {
                    if (arg.CurrentItem == null)
                        radTreeListView1.ScrollIntoView(radTreeListView1.Items[0]);
                    else
                        radTreeListView1.ScrollIntoView(arg.CurrentItem);
                }
            }
        }
        /// <summary>
        /// The walk starts at the parent, not at source itself, and climbs the visual tree until it
        /// finds a GridViewScrollViewer. It returns null when source is null or no such ancestor
        /// exists.
        /// </summary>
        GridViewScrollViewer GetScrolViewer(DependencyObject source)
        {
            if (source == null)
                return null;
            DependencyObject parent = VisualTreeHelper.GetParent(source);
            while (parent != null && !(parent is GridViewScrollViewer))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as GridViewScrollViewer;
        }
        /// <summary>
        /// The DataContext is expected to be an LnAllLogsViewModel here, so reloading runs only
        /// while the page is loaded.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as LnAllLogsViewModel).DisableReloading();
        }

        /// <summary>
        /// This pairs with Page_Unloaded to switch reloading back on each time the page enters the
        /// tree.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as LnAllLogsViewModel).EnableReloading();

        }


        private void ResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ResetFilter();
        }

        /// <summary>
        /// Clearing FilterDescriptors does not reset the distinct values picked on the column at
        /// index 1, so those are cleared separately. ResetFilter is also bound to ALT+R.
        /// </summary>
        public void ResetFilter()
        {
            radTreeListView1.FilterDescriptors.Clear();
            radTreeListView1.Columns[1].ColumnFilterDescriptor.DistinctFilter.Clear();
        }

        /// <summary>
        /// The parameter is the clicked GridViewCell; SetFilter_CanExecute has already checked that
        /// it is non-null and its column is filterable. A column with a custom filtering control
        /// has its filter replaced by the cell's value. Otherwise the column's distinct filter is
        /// replaced by the LevelProp of the cell's record.
        /// </summary>
        private void SetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var arg = e.Parameter as GridViewCell;
            if (arg.Column.FilteringControl != null)
            {
                // Prepare binds the control to the column before the control's filter is cleared
                // and set.
                arg.Column.FilteringControl.Prepare(arg.Column);
                ((arg.Column.FilteringControl as SharedStyles.IFilterValue)).ClearFilter();
                ((arg.Column.FilteringControl as SharedStyles.IFilterValue)).SetFilter(arg.Value);
            }
            else
            {
                arg.Column.ColumnFilterDescriptor.DistinctFilter.Clear();
                var r = arg.DataContext as CentralViewModelLib.LnLogs.LnLogRecordViewModel;
                arg.Column.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(r.LevelProp);
            }
        }

        private void SetFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var arg = e.Parameter as GridViewCell;
            e.CanExecute = arg != null && arg.Column.IsFilterable;
        }

        /// <summary>
        /// This is the ALT+F handler and forwards to the view model's FindCommand with a null
        /// parameter.
        /// </summary>
        private void Find_Executed()
        {
            LnAllLogsViewModel vm = (this.DataContext as LnAllLogsViewModel);

            vm.FindCommand.Execute(null);
        }


        private bool Find_CanExecute()
        {
            LnAllLogsViewModel vm = (this.DataContext as LnAllLogsViewModel);
            return vm.FindCommand.CanExecute(null);
        }

        /// <summary>
        /// This is the F3 handler and goes through FindNextCommand the same way.
        /// </summary>
        private void FindNext_Executed()
        {
            LnAllLogsViewModel vm = (this.DataContext as LnAllLogsViewModel);
            vm.FindNextCommand.Execute(null);
        }


        private bool FindNext_CanExecute()
        {
            LnAllLogsViewModel vm = (this.DataContext as LnAllLogsViewModel);

            return vm.FindNextCommand.CanExecute(null);
        }

        #region IKeyCommandList Members

        /// <summary>
        /// A new list is built on every read. ALT+R passes null as its can-execute delegate.
        /// </summary>
        public IEnumerable<IKeyCommand> Collection
        {
            get
            {
                return new List<IKeyCommand>() {
                    new KeyCommand("ALT+F", Key.F,ModifierKeys.Alt, Find_CanExecute,Find_Executed),
                    new KeyCommand("F3", Key.F3,ModifierKeys.None, FindNext_CanExecute, FindNext_Executed),
                    new KeyCommand("ALT+R", Key.R, ModifierKeys.Alt, null, ResetFilter)
                };
            }
        }

        #endregion

        /// <summary>
        /// The event is marked handled before any checks. Only the first dropped file is looked at,
        /// and EndsWith is case-sensitive, so "a.log" opens but "a.LOG" is ignored.
        /// </summary>
        private void radTreeListView1_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] droppedFileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
                if ((droppedFileNames.Length > 0) && droppedFileNames[0].EndsWith(".log"))
                {

                    LnAllLogsViewModel vm = this.DataContext as LnAllLogsViewModel;
                    vm.OpenLogs(droppedFileNames[0]);
                }
            }
        }

    }

}
