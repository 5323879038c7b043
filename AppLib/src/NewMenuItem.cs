using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace AppLib
{
    /// <summary>
    /// An item of the main menu: a section with sub-items, or a page. The page is created from
    /// ViewType or handed in; HeaderKey names the header text in the shared strings.
    /// </summary>
    public class NewMenuItem : ViewModelBase
    {
        private Page _page;

        public NewMenuItem(string header, string headerKey, Type viewType)
        {
            Header = header;
            HeaderKey = headerKey;
            ViewType = viewType;
            if (viewType != null)
                _page = (Page)Activator.CreateInstance(viewType);
        }

        public NewMenuItem(string header, string headerKey, Page page)
        {
            Header = header;
            HeaderKey = headerKey;
            _page = page;
            ViewType = page?.GetType();
        }

        public string Header { get; private set; }
        public string HeaderKey { get; private set; }
        public Type ViewType { get; private set; }
        public bool IsPinViewVisible { get; set; }
        public ObservableCollection<NewMenuItem> Items { get; } = new ObservableCollection<NewMenuItem>();
        public ObservableCollection<ContextMenuItem> ContextMenuItems { get; } = new ObservableCollection<ContextMenuItem>();

        public Page Page
        {
            get { return _page; }
            set { _page = value; OnPropertyChanged("Page"); }
        }

        /// <summary>Disposes the page's view model and every sub-item.</summary>
        protected override void OnDispose()
        {
            (_page?.DataContext as IDisposable)?.Dispose();
            foreach (var item in Items)
                item.Dispose();
        }
    }
}
