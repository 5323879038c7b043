// STAND-IN for Telerik UI for WPF (a commercial control suite that no registry serves). It holds
// only the types and members this solution's code and XAML use, each derived from the nearest
// plain WPF control, so that the pages show and edit their data. It is not the suite.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Data")]

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Data
{
    public interface IGroup
    {
        object Key { get; }
    }

    /// <summary>A group of items under one key.</summary>
    public class GroupingImpl<TKey, TItem> : IGroup, IEnumerable<TItem>
    {
        private readonly List<TItem> _items;

        public GroupingImpl(TKey key, IEnumerable<TItem> items)
        {
            Key = key;
            _items = items.ToList();
        }

        public TKey Key { get; private set; }
        object IGroup.Key { get { return Key; } }
        public IEnumerator<TItem> GetEnumerator() { return _items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Values a column is filtered to.</summary>
    public class DistinctFilter : ObservableCollection<object>
    {
        public void AddDistinctValue(object value) { Add(value); }
    }

    public class ColumnFilterDescriptor
    {
        public DistinctFilter DistinctFilter { get; } = new DistinctFilter();
    }
}

namespace Telerik.Windows.Controls
{
    public class Theme
    {
    }

    public class Windows8Theme : Theme
    {
    }

    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }

    /// <summary>Where the controls take their strings from.</summary>
    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; }
        public ResourceManager ResourceManager { get; set; }
    }

    /// <summary>A column width; converts to the width of a plain grid column.</summary>
    public struct GridViewLength
    {
        private readonly DataGridLength _length;

        public GridViewLength(double pixels) { _length = new DataGridLength(pixels); }
        private GridViewLength(DataGridLength length) { _length = length; }

        public static GridViewLength Auto { get { return new GridViewLength(DataGridLength.Auto); } }
        public static implicit operator DataGridLength(GridViewLength length) { return length._length; }
    }

    public class GridViewCellValidatingEventArgs : RadRoutedEventArgs
    {
        public GridViewCell Cell { get; set; }
        public object NewValue { get; set; }
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public FrameworkElement Row { get; set; }
    }

    public class GroupRowEventArgs : EventArgs
    {
        public GridViewGroupRow Row { get; set; }
    }

    public class GridViewCurrentCellChangedEventArgs : EventArgs
    {
        public GridViewCell OldCell { get; set; }
        public GridViewCell NewCell { get; set; }
    }

    /// <summary>Keyboard commands of the grid; the grid moves its current cell on them.</summary>
    public static class RadGridViewCommands
    {
        public static readonly ICommand MoveLeft = new RoutedUICommand("MoveLeft", "MoveLeft", typeof(RadGridView));
        public static readonly ICommand MoveRight = new RoutedUICommand("MoveRight", "MoveRight", typeof(RadGridView));
        public static readonly ICommand MoveUp = new RoutedUICommand("MoveUp", "MoveUp", typeof(RadGridView));
        public static readonly ICommand MoveDown = new RoutedUICommand("MoveDown", "MoveDown", typeof(RadGridView));
        public static readonly ICommand SelectCurrentUnit = new RoutedUICommand("SelectCurrentUnit", "SelectCurrentUnit", typeof(RadGridView));
        public static readonly ICommand BeginEdit = new RoutedUICommand("BeginEdit", "BeginEdit", typeof(RadGridView));
    }

    /// <summary>
    /// The data grid: a DataGrid that raises the grid events the pages handle (rows loaded, data
    /// loaded, cell validation) and answers the keyboard commands.
    /// </summary>
    public class RadGridView : DataGrid
    {
        static RadGridView()
        {
            Register(RadGridViewCommands.MoveLeft, g => g.Move(-1, 0));
            Register(RadGridViewCommands.MoveRight, g => g.Move(1, 0));
            Register(RadGridViewCommands.MoveUp, g => g.Move(0, -1));
            Register(RadGridViewCommands.MoveDown, g => g.Move(0, 1));
            Register(RadGridViewCommands.SelectCurrentUnit, g => g.SelectedItem = g.CurrentItem);
            Register(RadGridViewCommands.BeginEdit, g => g.BeginEdit());
        }

        public RadGridView()
        {
            LoadingRow += (s, e) => RowLoaded?.Invoke(this, new RowLoadedEventArgs { Row = e.Row });
            CellEditEnding += OnCellEditEnding;
        }

        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<EventArgs> DataLoaded;
        public event EventHandler<GroupRowEventArgs> GroupRowIsExpandedChanged;
        public new event EventHandler<GridViewCurrentCellChangedEventArgs> CurrentCellChanged;

        public new IList<Controls.GridViewColumn> Columns { get { return base.Columns.OfType<Controls.GridViewColumn>().ToList(); } }
        public ObservableCollection<object> FilterDescriptors { get; } = new ObservableCollection<object>();
        /// <summary>The cell being edited with its editor; this grid has no such cell object.</summary>
        public new GridViewCell CurrentCell { get { return null; } }
        public GridViewCellInfo CurrentCellInfo { get; set; }

        public void ExpandGroup(IGroup group)
        {
        }

        public void CollapseGroup(IGroup group)
        {
        }

        public void ScrollIndexIntoViewAsync(int index, Action<FrameworkElement> scrollFinished, Action scrollFailed, object argument)
        {
            if (index >= 0 && index < Items.Count)
                ScrollIntoView(Items[index]);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var editor = FindTextBox(e.EditingElement);
            if (editor == null || e.EditAction != DataGridEditAction.Commit || CellValidating == null)
                return;
            var args = new GridViewCellValidatingEventArgs { Cell = new GridViewCell { DataContext = e.Row.Item }, NewValue = editor.Text };
            CellValidating(this, args);
            editor.ToolTip = args.IsValid ? null : args.ErrorMessage;
            e.Cancel = !args.IsValid;
        }

        private static TextBox FindTextBox(DependencyObject element)
        {
            if (element is TextBox)
                return (TextBox)element;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var found = FindTextBox(System.Windows.Media.VisualTreeHelper.GetChild(element, i));
                if (found != null)
                    return found;
            }
            return null;
        }

        private void Move(int columns, int rows)
        {
            int row = Items.IndexOf(CurrentItem) + rows;
            int column = (base.CurrentCell.Column?.DisplayIndex ?? 0) + columns;
            if (row < 0 || row >= Items.Count || column < 0 || column >= base.Columns.Count)
                return;
            base.CurrentCell = new DataGridCellInfo(Items[row], base.Columns.First(c => c.DisplayIndex == column));
            ScrollIntoView(Items[row]);
        }

        private static void Register(ICommand command, Action<RadGridView> action)
        {
            CommandManager.RegisterClassCommandBinding(typeof(RadGridView), new CommandBinding(command, (s, e) => action((RadGridView)s)));
        }
    }

    /// <summary>A text column with the grid's filter members.</summary>
    public class GridViewColumn : DataGridTextColumn
    {
        public GridView.IFilteringControl FilteringControl { get; set; }
        public bool IsFilterable { get; set; } = true;
        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();
    }

    public class RadListBox : ListBox
    {
    }

    public class RadComboBox : ComboBox
    {
    }

    public class RadSlider : Slider
    {
    }

    public class RadDateTimePicker : DatePicker
    {
        public CultureInfo Culture { get; set; }
    }

    public class RadRangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        public double? OldValue { get; set; }
        public double? NewValue { get; set; }
    }

    /// <summary>A value within a range, changed in steps.</summary>
    public class RadRangeBase : RangeBase
    {
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            OnValueChanged(new RadRangeBaseValueChangedEventArgs { OldValue = oldValue, NewValue = newValue });
        }

        protected virtual void OnValueChanged(RadRangeBaseValueChangedEventArgs e)
        {
        }

        /// <summary>Changes the value by delta.</summary>
        protected void ChangeValue(double delta)
        {
            Value += delta;
        }
    }

    /// <summary>A number box with up and down buttons (template parts "increase" and "decrease").</summary>
    public class RadNumericUpDown : RadRangeBase
    {
        public RadNumericUpDown()
        {
            Maximum = double.MaxValue;
            Minimum = double.MinValue;
            SmallChange = 1;
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            foreach (var name in new[] { "increase", "decrease" })
            {
                var button = new FrameworkElementFactory(typeof(RepeatButton), name);
                button.SetValue(DockPanel.DockProperty, Dock.Right);
                button.SetValue(ContentControl.ContentProperty, name == "increase" ? "+" : "-");
                button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => ((RadNumericUpDown)((FrameworkElement)s).TemplatedParent).ChangeValue(name == "increase" ? SmallChange : -SmallChange)));
                panel.AppendChild(button);
            }
            var text = new FrameworkElementFactory(typeof(TextBox));
            text.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding("Value") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent, Mode = System.Windows.Data.BindingMode.TwoWay });
            panel.AppendChild(text);
            Template = new ControlTemplate(typeof(RadNumericUpDown)) { VisualTree = panel };
        }

        public NumberFormatInfo NumberFormatInfo { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public interface IFilteringControl
    {
        void Prepare(Controls.GridViewColumn column);
    }

    public class GridViewRow : DataGridRow
    {
        private List<GridViewCell> _cells;

        /// <summary>One cell per column of the grid.</summary>
        public IList<GridViewCell> Cells
        {
            get
            {
                var grid = ItemsControl.ItemsControlFromItemContainer(this) as DataGrid;
                return _cells ?? (_cells = grid == null ? new List<GridViewCell>()
                    : grid.Columns.Select(c => new GridViewCell { Column = c as Controls.GridViewColumn, ParentRow = this, DataContext = Item }).ToList());
            }
        }

        public bool IsInEditMode { get { return IsEditing; } }

        public void BeginEdit()
        {
            var grid = ItemsControl.ItemsControlFromItemContainer(this) as DataGrid;
            if (grid == null)
                return;
            grid.CurrentItem = Item;
            grid.BeginEdit();
        }
    }

    public class GridViewCell : DataGridCell
    {
        public new Controls.GridViewColumn Column { get; set; }
        public GridViewRow ParentRow { get; set; }
        public object Value { get; set; }
        public bool IsInEditMode { get { return IsEditing; } }

        public void BeginEdit()
        {
            ParentRow?.BeginEdit();
        }

        public object GetEditingElement()
        {
            return Content;
        }
    }

    public class GridViewCellInfo
    {
        public GridViewCellInfo(GridViewCell cell)
        {
            Cell = cell;
        }

        public GridViewCell Cell { get; private set; }
    }

    public class GridViewGroupRow : Control
    {
        public IGroup Group { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class GridViewScrollViewer : ScrollViewer
    {
    }
}
