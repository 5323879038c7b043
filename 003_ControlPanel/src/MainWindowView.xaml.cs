using System;
using System.Windows;

namespace ControlPanel
{
    /// <summary>
    /// The main window: menus bound to MainWindowViewModel, the connect page or main menu in
    /// frame1, and the busy overlay.
    /// </summary>
    public partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            InitializeComponent();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            AppLib.ProductStatistics.LogWindowShow("MainWindowView");
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            AppLib.ProductStatistics.LogWindowClose("MainWindowView");
        }
    }
}
