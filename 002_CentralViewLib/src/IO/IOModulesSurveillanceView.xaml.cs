using System.Windows;
using System.Windows.Controls;

namespace CentralViewLib.IO
{
  /// <summary>
  /// Interaction logic for IOModulesSurveillanceView.xaml
  /// </summary>
  public partial class IOModulesSurveillanceView : Page
  {
    /// <summary>
    /// The code-behind only loads the markup; the page declares no content itself.
    /// </summary>
    public IOModulesSurveillanceView()
    {
      InitializeComponent();
    }
  }
}
