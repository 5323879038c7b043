using System.Windows.Input;

namespace CentralViewLib
{
    /// <summary>The commands the pages' command bindings handle.</summary>
    public static class ViewCommands
    {
        /// <summary>Filters a grid column to the value of the cell given as parameter.</summary>
        public static readonly RoutedUICommand SetFilter = new RoutedUICommand("SetFilter", "SetFilter", typeof(ViewCommands));
        public static readonly RoutedUICommand ResetFilter = new RoutedUICommand("ResetFilter", "ResetFilter", typeof(ViewCommands));
        /// <summary>Opens the image window of the camera given as parameter.</summary>
        public static readonly RoutedUICommand DownloadImage = new RoutedUICommand("DownloadImage", "DownloadImage", typeof(ViewCommands));
        /// <summary>Opens the detail window of the camera given as parameter.</summary>
        public static readonly RoutedUICommand EditCamera = new RoutedUICommand("EditCamera", "EditCamera", typeof(ViewCommands));
        /// <summary>Opens the detail window of the IO module given as parameter.</summary>
        public static readonly RoutedUICommand OpenIOModule = new RoutedUICommand("OpenIOModule", "OpenIOModule", typeof(ViewCommands));
    }
}
