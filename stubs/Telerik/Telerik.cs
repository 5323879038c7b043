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
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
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

    /// <summary>A filter of the grid's rows: keeps the items that its predicate accepts.</summary>
    public class FilterDescriptor
    {
        private readonly Predicate<object> _predicate;

        public FilterDescriptor(Predicate<object> predicate)
        {
            _predicate = predicate;
        }

        public bool SatisfiesFilter(object item)
        {
            return _predicate(item);
        }
    }

    /// <summary>The grid's items, with its groups as IGroup.</summary>
    public class DataItemCollection
    {
        private readonly ItemCollection _items;

        public DataItemCollection(ItemCollection items)
        {
            _items = items;
        }

        public int Count { get { return _items.Count; } }
        public object this[int index] { get { return _items[index]; } }

        /// <summary>The top-level groups, or null when the items are not grouped.</summary>
        public IList<IGroup> Groups
        {
            get { return _items.Groups?.OfType<CollectionViewGroup>().Select(ToGroup).ToList(); }
        }

        /// <summary>A group of the items' view as IGroup, its name the key.</summary>
        internal static IGroup ToGroup(CollectionViewGroup group)
        {
            return new GroupingImpl<object, object>(group.Name, group.Items);
        }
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
    /// loaded, cell validation, current cell, group rows expanded or collapsed), answers the
    /// keyboard commands, shows its groups in rows that expand and collapse, and filters its rows
    /// by its FilterDescriptors and by the distinct values of its columns. Its Items hide the
    /// DataGrid's, so the XAML content of the grid is its filter descriptors.
    /// </summary>
    [ContentProperty("FilterDescriptors")]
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

        private readonly Dictionary<object, bool> _expandedGroups = new Dictionary<object, bool>();
        private Predicate<object> _sourceFilter;
        private bool _filtering;
        private GridViewCell _currentCell;

        public RadGridView()
        {
            LoadingRow += (s, e) => RowLoaded?.Invoke(this, new RowLoadedEventArgs { Row = e.Row });
            CellEditEnding += OnCellEditEnding;
            HeadersVisibility = DataGridHeadersVisibility.Column;
            var groupRow = new FrameworkElementFactory(typeof(GridViewGroupRow));
            groupRow.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Name"));
            groupRow.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            var groupStyle = new Style(typeof(GroupItem));
            groupStyle.Setters.Add(new Setter(TemplateProperty, new ControlTemplate(typeof(GroupItem)) { VisualTree = groupRow }));
            GroupStyle.Add(new System.Windows.Controls.GroupStyle { ContainerStyle = groupStyle });
            AddHandler(Expander.ExpandedEvent, new RoutedEventHandler(OnGroupRowToggled));
            AddHandler(Expander.CollapsedEvent, new RoutedEventHandler(OnGroupRowToggled));
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilters();
            base.Columns.CollectionChanged += (s, e) =>
            {
                foreach (var column in (e.NewItems ?? new object[0]).OfType<Controls.GridViewColumn>())
                {
                    column.DataControl = this;
                    column.ColumnFilterDescriptor.DistinctFilter.CollectionChanged += (c, a) => ApplyFilters();
                }
            };
        }

        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<EventArgs> DataLoaded;
        public event EventHandler<GroupRowEventArgs> GroupRowIsExpandedChanged;
        public new event EventHandler<GridViewCurrentCellChangedEventArgs> CurrentCellChanged;

        public new IList<Controls.GridViewColumn> Columns { get { return base.Columns.OfType<Controls.GridViewColumn>().ToList(); } }
        public new DataItemCollection Items { get { return new DataItemCollection(base.Items); } }
        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<FilterDescriptor>();

        /// <summary>The current cell, or null while its row is not shown.</summary>
        public new GridViewCell CurrentCell
        {
            get { return base.CurrentCell.Column?.GetCellContent(base.CurrentCell.Item)?.Parent as GridViewCell; }
        }

        /// <summary>The current cell; setting it moves the current cell there.</summary>
        public GridViewCellInfo CurrentCellInfo
        {
            get { return new GridViewCellInfo(CurrentCell); }
            set { base.CurrentCell = new DataGridCellInfo(value.Cell); }
        }

        public void ExpandGroup(IGroup group)
        {
            SetGroupExpanded(group, true);
        }

        public void CollapseGroup(IGroup group)
        {
            SetGroupExpanded(group, false);
        }

        /// <summary>The group's state is kept, so that a group row shown later takes it too.</summary>
        private void SetGroupExpanded(IGroup group, bool expanded)
        {
            _expandedGroups[group.Key] = expanded;
            foreach (var row in FindChildren<GridViewGroupRow>(this).Where(r => Equals(r.Group?.Key, group.Key)))
                row.IsExpanded = expanded;
        }

        internal void RestoreGroupRow(GridViewGroupRow row)
        {
            bool expanded;
            if (row.Group != null && _expandedGroups.TryGetValue(row.Group.Key, out expanded))
                row.IsExpanded = expanded;
        }

        private void OnGroupRowToggled(object sender, RoutedEventArgs e)
        {
            var row = e.OriginalSource as GridViewGroupRow;
            if (row?.Group == null)
                return;
            _expandedGroups[row.Group.Key] = row.IsExpanded;
            GroupRowIsExpandedChanged?.Invoke(this, new GroupRowEventArgs { Row = row });
        }

        /// <summary>
        /// Shows only the rows that every filter descriptor and every column's distinct values
        /// accept, besides the filter of the source's own view.
        /// </summary>
        private void ApplyFilters()
        {
            var distinct = Columns.Where(c => c.ColumnFilterDescriptor.DistinctFilter.Count > 0).ToList();
            // A view cannot be filtered while one of its items is edited.
            if (!CommitEdit(DataGridEditingUnit.Row, true))
                CancelEdit(DataGridEditingUnit.Row);
            if (!_filtering)
                _sourceFilter = base.Items.Filter;
            _filtering = FilterDescriptors.Count > 0 || distinct.Count > 0;
            var source = _sourceFilter;
            var filters = FilterDescriptors.ToList();
            base.Items.Filter = !_filtering ? source : item => (source == null || source(item))
                && filters.All(f => f.SatisfiesFilter(item))
                && distinct.All(c => c.ColumnFilterDescriptor.DistinctFilter.Contains(c.GetValueForItem(item)));
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // The new view has its own filter, which the grid's filters are applied on top of again.
            if (_filtering)
            {
                _filtering = false;
                ApplyFilters();
            }
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            var oldCell = _currentCell;
            _currentCell = CurrentCell;
            CurrentCellChanged?.Invoke(this, new GridViewCurrentCellChangedEventArgs { OldCell = oldCell, NewCell = _currentCell });
        }

        public void ScrollIndexIntoViewAsync(int index, Action<FrameworkElement> scrollFinished, Action scrollFailed, object argument)
        {
            if (index >= 0 && index < base.Items.Count)
                ScrollIntoView(base.Items[index]);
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

        /// <summary>
        /// A committed text is validated first; only a valid one is written to the edited item
        /// (the editor's binding may wait for this with UpdateSourceTrigger=Explicit).
        /// </summary>
        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var editor = FindChildren<TextBox>(e.EditingElement).FirstOrDefault();
            if (editor == null || e.EditAction != DataGridEditAction.Commit)
                return;
            var args = new GridViewCellValidatingEventArgs { Cell = new GridViewCell { DataContext = e.Row.Item }, NewValue = editor.Text };
            CellValidating?.Invoke(this, args);
            editor.ToolTip = args.IsValid ? null : args.ErrorMessage;
            e.Cancel = !args.IsValid;
            if (args.IsValid)
                editor.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        /// <summary>The element and its visual descendants of type T.</summary>
        internal static IEnumerable<T> FindChildren<T>(DependencyObject element) where T : DependencyObject
        {
            if (element is T)
                yield return (T)element;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                foreach (var child in FindChildren<T>(VisualTreeHelper.GetChild(element, i)))
                    yield return child;
        }

        private void Move(int columns, int rows)
        {
            int row = base.Items.IndexOf(CurrentItem) + rows;
            int column = (base.CurrentCell.Column?.DisplayIndex ?? 0) + columns;
            if (row < 0 || row >= base.Items.Count || column < 0 || column >= base.Columns.Count)
                return;
            base.CurrentCell = new DataGridCellInfo(base.Items[row], base.Columns.First(c => c.DisplayIndex == column));
            ScrollIntoView(base.Items[row]);
        }

        private static void Register(ICommand command, Action<RadGridView> action)
        {
            CommandManager.RegisterClassCommandBinding(typeof(RadGridView), new CommandBinding(command, (s, e) => action((RadGridView)s)));
        }
    }

    /// <summary>
    /// A grid column: its cell templates, or else its Binding shown as text (edited in a text box),
    /// with the grid's filter members.
    /// </summary>
    public class GridViewColumn : DataGridTemplateColumn
    {
        private BindingBase _binding;

        public BindingBase Binding
        {
            get { return _binding; }
            set { _binding = value; SortMemberPath = (value as Binding)?.Path?.Path; }
        }

        public GridView.IFilteringControl FilteringControl { get; set; }
        public bool IsFilterable { get; set; } = true;
        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();
        /// <summary>The grid of the column.</summary>
        public RadGridView DataControl { get; internal set; }

        /// <summary>The value of the item's property that Binding names.</summary>
        public object GetValueForItem(object item)
        {
            string path = (Binding as Binding)?.Path?.Path;
            return path == null || item == null ? null : item.GetType().GetProperty(path)?.GetValue(item);
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (Binding == null || CellTemplate != null || CellTemplateSelector != null)
                return base.GenerateElement(cell, dataItem);
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, Binding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (Binding == null || CellEditingTemplate != null || CellEditingTemplateSelector != null)
                return base.GenerateEditingElement(cell, dataItem);
            var text = new TextBox();
            text.SetBinding(TextBox.TextProperty, Binding);
            return text;
        }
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

    /// <summary>Presents the cells of a row as GridViewCells.</summary>
    public class GridViewCellsPresenter : DataGridCellsPresenter
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewCell();
        }
    }

    /// <summary>A row of the grid; its cells are GridViewCells.</summary>
    public class GridViewRow : DataGridRow
    {
        private static readonly ControlTemplate RowTemplate = CreateTemplate();

        public GridViewRow()
        {
            Template = RowTemplate;
        }

        private static ControlTemplate CreateTemplate()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            var cells = new FrameworkElementFactory(typeof(GridViewCellsPresenter));
            cells.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(new FrameworkElementFactory(typeof(DataGridCellsPanel))));
            border.AppendChild(cells);
            return new ControlTemplate(typeof(GridViewRow)) { VisualTree = border };
        }

        /// <summary>The cells of the row that are shown, one per column.</summary>
        public IList<GridViewCell> Cells
        {
            get { return Controls.RadGridView.FindChildren<GridViewCell>(this).ToList(); }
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
        public new Controls.GridViewColumn Column { get { return base.Column as Controls.GridViewColumn; } }
        public GridViewRow ParentRow { get { return DataGridRow.GetRowContainingElement(this) as GridViewRow; } }
        /// <summary>The value of the cell's item that its column shows.</summary>
        public object Value { get { return Column?.GetValueForItem(DataContext); } }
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

    /// <summary>The row of a group of the grid (a group of its items' view); expanded at first.</summary>
    public class GridViewGroupRow : Expander
    {
        static GridViewGroupRow()
        {
            IsExpandedProperty.OverrideMetadata(typeof(GridViewGroupRow), new FrameworkPropertyMetadata(true));
        }

        public GridViewGroupRow()
        {
            Loaded += (s, e) =>
            {
                DependencyObject grid = this;
                while (grid != null && !(grid is Controls.RadGridView))
                    grid = VisualTreeHelper.GetParent(grid);
                (grid as Controls.RadGridView)?.RestoreGroupRow(this);
            };
        }

        public IGroup Group
        {
            get
            {
                var group = DataContext as CollectionViewGroup;
                return group == null ? null : DataItemCollection.ToGroup(group);
            }
        }
    }

    public class GridViewScrollViewer : ScrollViewer
    {
    }
}
