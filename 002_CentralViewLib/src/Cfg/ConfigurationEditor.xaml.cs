/*
 * Code-behind for a grid page that edits configuration items. It checks each edited value through
 * the item's own IsValid, and lets clicks and focus put rows into edit mode. It also filters by a
 * cell's value, clears filters with ALT+R, and opens a .cfg file dropped on the grid through the
 * view model. Group expand and collapse state is kept in the shared configuration data under en-US
 * group names. That state is written on every change and on Expand all or Collapse all, and read
 * back when the grid finishes loading data. SetDataContext must be called to attach the view model
 * before a drop or the button enabling can work.
 */
namespace CentralViewLib.Cfg
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using CentralModelLib.Model;
	using NLog;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;
	using System.Linq;
	using AppLib;
	using AppLib.Settings;
	using CentralViewModelLib;
	using Telerik.Windows.Data;
	using AppLib.Win32.View;
	using SharedStrings;
	using System.Windows.Threading;
	using SharedStyles;

	/// <summary>
	/// Interaction logic for ConfigurationEditor.xaml
	/// </summary>
	public partial class ConfigurationEditor : Page, IKeyCommandList
	{
		private ConfigurationViewModel vm;
		private static Logger logger = LogManager.GetCurrentClassLogger();


		public ConfigurationEditor()
		{
			this.InitializeComponent();

			// The expand, collapse and star buttons stay disabled until the view model's Loaded
			// event reports at least one option.
			this.ExpandAllButton.IsEnabled = false;
			this.CollapseAllButton.IsEnabled = false;
			this.StarButton.IsEnabled = false;
		}

		public void SetDataContext(ConfigurationViewModel vm)
		{
			this.vm = vm;
			this.DataContext = vm;

			// The handler posts to this page's dispatcher, so the buttons are changed on the UI
			// thread whichever thread raises Loaded; with zero options all three stay disabled.
			vm.Loaded += () => {
				logger.Info("Configuration editor - loaded start.");
				this.Dispatcher.BeginInvoke(new Action(() => {
					this.ExpandAllButton.IsEnabled = vm.Options.Count > 0;
					this.CollapseAllButton.IsEnabled = vm.Options.Count > 0;
					this.StarButton.IsEnabled = vm.Options.Count > 0;
				}));
			};
		}

		private void radGridView_CellValidating(object sender, GridViewCellValidatingEventArgs e)
		{
			ConfigurationItem item = ((FrameworkElement)e.Cell).DataContext as ConfigurationItem;

			// Returning here leaves IsValid and ErrorMessage as the grid set them, so cells whose
			// data item is not a ConfigurationItem are not checked.
			if (item == null)
			{
				return;
			}

			string message;
			e.IsValid = item.IsValid(e.NewValue,out message);
			e.ErrorMessage = message;
		}

		private void radGridView_RowLoaded(object sender, RowLoadedEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;

			if (row == null)
			{
				return;
			}

			// Each row gets a tooltip that shows its own data item through the grid resource keyed
			// toolTipTemplate.
			ToolTip toolTip = new ToolTip() { Content = row.DataContext, ContentTemplate = (DataTemplate)((RadGridView)sender).Resources["toolTipTemplate"] };

			ToolTipService.SetToolTip(row, toolTip);
		}

		/// <summary>
		/// Starts editing the third cell of the given row; a null row is ignored and any exception
		/// from the cell lookup or BeginEdit is swallowed.
		/// </summary>
		private void SetCellEditMode(GridViewRow row)
		{
			if (row != null)
			{
				try
				{
					GridViewCell cell = (GridViewCell)row.Cells[2];
					cell.BeginEdit();
				}
				catch { }
			}
		}

		private void RadGridView_RowLoaded(object sender, RowLoadedEventArgs e)
		{
			var row = e.Row as GridViewRow;

			if (row != null)
			{
				// The handlers are added with handledEventsToo set, so they still run when the
				// grid has already marked the event handled. The row's GotFocus goes to the
				// row-editing handler, and clicks on cells 2 and 7 select the row.
				row.AddHandler(GridViewRow.GotFocusEvent, new RoutedEventHandler(AGridViewRow_MouseLeftButtonDown), true);
				row.Cells[2].AddHandler(GridViewRow.MouseLeftButtonDownEvent, new MouseButtonEventHandler(GridViewRow_MouseLeftButtonDown), true);
				row.Cells[7].AddHandler(GridViewRow.MouseLeftButtonDownEvent, new MouseButtonEventHandler(GridViewRow_MouseLeftButtonDown2), true);
			}
		}

		/// <summary>
		/// Runs on GotFocus of a row. It finds the row holding the focused element and flips a
		/// focused CheckBox while the row is not yet editing (false or null become true, true
		/// becomes false). It then selects the row and starts editing it.
		/// </summary>
		private void AGridViewRow_MouseLeftButtonDown(object sender, RoutedEventArgs e)
		{
			UIElement source = e.OriginalSource as UIElement;

			if (source == null)
			{
				return;
			}

			GridViewRow row = FindParent<GridViewRow>(source);

			if (row == null)
			{
				return;
			}

			if (source is CheckBox && row.IsInEditMode == false) {

				CheckBox checkBox = source as CheckBox;
				checkBox.IsChecked = (source as CheckBox).IsChecked != true;
			}

			row.IsSelected = true;

			row.BeginEdit();
		}

		/// <summary>
		/// Walks up the visual tree from the child's parent, so the child itself never matches, and
		/// returns the nearest ancestor of type T or null once the root is passed.
		/// </summary>
		public static T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			//get parent item
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parentObject == null) return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;

			if (parent != null)
			{
				return parent;
			}
			else
			{
				//use recursion to proceed with next level
				return FindParent<T>(parentObject);
			}
		}

		private void GridViewCell_KeyDown(object sender, KeyEventArgs e)
		{
			// Any key down in a cell drops the grid's current edit without committing it.
			this.radGridView.CancelEdit();
		}

		private void GridViewRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The handler is attached to a cell, so sender is that cell; selecting its row is all
			// this does.
			GridViewCell cell = sender as GridViewCell;
			cell.ParentRow.IsSelected = true;
		}

		private void GridViewRow_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
		{
			GridViewCell cell = sender as GridViewCell;
			cell.ParentRow.IsSelected = true;
		}

		private void ExpandAllButton_Click(object sender, RoutedEventArgs e)
		{
			// Queued at ApplicationIdle so it runs after pending input and layout work. The groups
			// are copied to a list first, and each group's expanded state is saved under its en-US
			// key before the group is expanded.
			Application.Current.Dispatcher.BeginInvoke(new Action(() => {
				var groups = this.radGridView.Items.Groups.OfType<IGroup>().ToList();

				foreach (IGroup group in groups)
				{
					AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>.GetConfigData.GroupsDictionary.AddOrUpdate(GetCorectKey(group.Key.ToString()), true);

					this.radGridView.ExpandGroup(group);
				}
			}), DispatcherPriority.ApplicationIdle);
		}


		private void CollapseAllButton_Click(object sender, RoutedEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() => {
				var groups = this.radGridView.Items.Groups.OfType<IGroup>().ToList();

				foreach (IGroup group in groups)
				{
					AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>.GetConfigData.GroupsDictionary.AddOrUpdate( GetCorectKey(group.Key.ToString()),false);
					this.radGridView.CollapseGroup(group);
				}
			}), DispatcherPriority.ApplicationIdle);
		}

		private void SetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			GridViewCell cell = e.Parameter as GridViewCell;
			cell.Column.FilteringControl.Prepare(cell.Column);
			(cell.Column.FilteringControl as IFilterValue).ClearFilter();
			(cell.Column.FilteringControl as IFilterValue).SetFilter(cell.Value);

		}

		private void SetFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			GridViewCell cell = e.Parameter as GridViewCell;
			e.CanExecute = cell != null && cell.Column.FilteringControl != null;
		}

		private void radGridView_GroupRowIsExpandedChanged(object sender, GroupRowEventArgs e)
		{
			// Each expand or collapse the grid reports is saved under the group's en-US key, so
			// the dictionary holds the last known state per group.
			AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>.GetConfigData.GroupsDictionary.AddOrUpdate(GetCorectKey(e.Row.Group.Key.ToString()), e.Row.IsExpanded);
		}

		/// <summary>
		/// Maps a group name shown in the current culture to its en-US text, so stored keys match
		/// across languages. Outside en-US it finds the resource entry whose value, cut at the
		/// first '|', equals the key. It then reads the en-US value under that same resource name
		/// and cuts it the same way.
		/// </summary>
		private string GetCorectKey(string key)
		{
			string groupKey = null;
			if (System.Globalization.CultureInfo.CurrentCulture.Name != "en-US")
			{
				System.Collections.DictionaryEntry myKey = SharedStrings.Resources.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, false, false).OfType<System.Collections.DictionaryEntry>().FirstOrDefault(c => c.Value.ToString().Split('|')[0].Equals(key));
				groupKey = SharedStrings.Resources.ResourceManager.GetString(myKey.Key.ToString(), new System.Globalization.CultureInfo("en-US")).Split('|')[0];
			}
			else
			{
				groupKey = key;
			}
			return groupKey;
		}

		private void radGridView_DataLoaded(object sender, EventArgs e)
		{
			// Restores saved states by matching each stored key against the grid's groups through
			// GetCorectKey; stored groups that are no longer present are skipped.
			var groups = this.radGridView.Items.Groups;
			if (groups != null)
			{
				foreach (var item in AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>.GetConfigData.GroupsDictionary)
				{
					var myGroup = groups.OfType<IGroup>().FirstOrDefault(c => GetCorectKey((string)c.Key) == item.Key);

					if (myGroup != null)
					{
						if (item.Value)
						{
							this.radGridView.ExpandGroup(myGroup);
						}
						else
						{
							this.radGridView.CollapseGroup(myGroup);
						}
					}
				}
			}
		}

		private void CheckBox_GotFocus(object sender, RoutedEventArgs e)
		{
			try
			{
				// Commits any pending edit when a CheckBox takes focus; exceptions from the commit
				// are ignored.
				this.radGridView.CommitEdit();
			}
			catch (Exception)
			{
			}
		}

		private void ResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			this.ResetFilter();
		}
		public void ResetFilter()
		{
			this.radGridView.FilterDescriptors.Clear();
		}
		/// <summary>
		/// ALT+R maps to ResetFilter, which clears every filter descriptor; a new list is built on
		/// each read.
		/// </summary>
		public IEnumerable<IKeyCommand> Collection => new List<IKeyCommand>()
		{
		  new KeyCommand("ALT+R", Key.R,ModifierKeys.Alt,null,this.ResetFilter),
		};

		private void radGridView_Drop(object sender, DragEventArgs e)
		{
			// The drop is marked handled even when nothing opens. Only the first path is used, and
			// only when it ends in the case-sensitive suffix .cfg, so a.CFG is ignored.
			e.Handled = true;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);

				if (filePaths.Length > 0 && filePaths[0].EndsWith(".cfg"))
				{
					this.vm.OpenCfg(filePaths[0]);
				}
			}
		}
	}
}
