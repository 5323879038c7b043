/*
 * Code-behind for the real-time data control; besides loading its XAML, it only registers a
 * bindable HideExpander flag.
 */
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;
using SharedStyles;

namespace CentralViewLib.DeviceInfo
{
    /// <summary>
    /// Interaction logic for RealTimeDataView.xaml
    /// </summary>
    public partial class RealTimeDataView : UserControl
    {
        /// <summary>
        /// Registered with a default of false, so HideExpander stays off unless a caller sets or
        /// binds it.
        /// </summary>
        public static readonly DependencyProperty HideExpanderProperty = DependencyProperty.Register("HideExpander", typeof(bool), typeof(RealTimeDataView), new UIPropertyMetadata(false));

        public bool HideExpander
        {
            get { return (bool)GetValue(HideExpanderProperty); }
            set { SetValue(HideExpanderProperty, value); }
        }


        public RealTimeDataView()
        {
            InitializeComponent();
        }
    }
}
