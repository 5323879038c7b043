/*
 * Code-behind for the device info page, whose constructor only loads the page's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;
using SharedStyles;

namespace CentralViewLib.DeviceInfo
{
    /// <summary>
    /// Interaction logic for DeviceInfoView.xaml
    /// </summary>
    public partial class DeviceInfoView : Page
    {
        public DeviceInfoView()
        {
            InitializeComponent();
        }
    }
}
