using System;
using System.Collections;
using System.Windows.Controls;

namespace SharedStyles
{
    /// <summary>
    /// Tab control that tells every listener in the program of each selection, with the newly
    /// selected items (menu items, tab items, context menu items).
    /// </summary>
    public class TabControl2N : TabControl
    {
        public static event Action<TabControl2N, IList> SelectedItemChangedStatic;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedItemChangedStatic?.Invoke(this, e.AddedItems);
        }
    }

    /// <summary>Tab item with the key of its header text in the shared strings.</summary>
    public class TabItem2N : TabItem
    {
        public string HeaderKey { get; set; }
    }

    /// <summary>A column filter that can be cleared or set to one value.</summary>
    public interface IFilterValue
    {
        void ClearFilter();
        void SetFilter(object value);
    }
}
