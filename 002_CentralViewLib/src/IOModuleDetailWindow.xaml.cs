/*
 * A window that shows one I/O module through a view model and logs when it is shown and closed.
 * The view model's Back is called on close unless the window's button closed it.
 */
using System.Windows;
using CentralViewModelLib;

namespace CentralViewLib
{
  /// <summary>
  /// Interaction logic for IOModuleDetailWindow.xaml
  /// </summary>
  public partial class IOModuleDetailWindow : Window
  {
    private IOModuleDetailViewModel vm;
    private bool btnClose;

    public IOModuleDetailWindow(IOModule IOModule)
    {
      btnClose = true;
      InitializeComponent();
      // The module is initialized before the view model is built around it.
      IOModule.InitIO();
      vm = new IOModuleDetailViewModel(this, IOModule);
      IOModuleDetail.DataContext = vm;
    }

    protected override void OnContentRendered(System.EventArgs e)
    {
      base.OnContentRendered(e);
      AppLib.ProductStatistics.LogWindowShow("IOModuleDetailWindow");
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // Clearing the flag first means OnClosed skips vm.Back() when the window is closed through
      // this button.
      btnClose = false;
      this.Close();
    }

    protected override void OnClosed(System.EventArgs e)
    {
      base.OnClosed(e);
      AppLib.ProductStatistics.LogWindowClose("IOModuleDetailWindow");
      if(btnClose) vm.Back();
    }
  }
}
