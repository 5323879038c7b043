using System.Windows.Controls;

namespace ControlPanel
{
    /// <summary>
    /// The main menu: sections as tabs, their items as side tabs showing the item's page under its
    /// context menu; its DataContext is MainMenuViewModel.
    /// </summary>
    public partial class MainMenuView : Page
    {
        public MainMenuView()
        {
            InitializeComponent();
        }
    }
}
