/*
 * Code-behind for a user control that exposes a bindable HwBlocks collection of hardware block
 * view models, and whose constructor only loads the control's XAML.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;
using SharedStyles;

namespace CentralViewLib.DeviceInfo
{
    /// <summary>
    /// Interaction logic for DevInfoSchemeViewer.xaml
    /// </summary>
    public partial class DevInfoSchemeViewer : UserControl
    {
        /// <summary>
        /// The default is null, so the control holds no blocks until a collection is bound or set.
        /// </summary>
        public static readonly DependencyProperty HwBlocksProperty = DependencyProperty.Register("HwBlocks", typeof(IEnumerable<HwBlocksViewModelBase>), typeof(DevInfoSchemeViewer), new UIPropertyMetadata(null));

        public IEnumerable<HwBlocksViewModelBase> HwBlocks
        {
            get { return (IEnumerable<HwBlocksViewModelBase>)GetValue(HwBlocksProperty); }
            set { SetValue(HwBlocksProperty, value); }
        }

        public DevInfoSchemeViewer()
        {
            InitializeComponent();
        }
    }
}
