/*
 * A page whose handler copies the scheme viewer's rendered size into the view model whenever that
 * size changes.
 */
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;
using CentralViewLib.DeviceInfo;

namespace CentralViewLib
{
  public partial class HwSetupView : Page
  {
    public HwSetupView()
    {
      InitializeComponent();
    }

    // needed to affect scrolling
    private void Scheme_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (this.DataContext != null)
      {
        HwSetupViewModel vm = this.DataContext as HwSetupViewModel;
        // The as casts assume the DataContext is an HwSetupViewModel and that the sender is a
        // DevInfoSchemeViewer.
        vm.SizeVisual = (sender as DevInfoSchemeViewer).RenderSize;
      }
    }
  }
}
