using System.Windows;
using System.Windows.Controls;

namespace CentralViewLib.Camera
{
	/// <summary>
	/// Interaction logic for CameraDetailView.xaml
	/// </summary>
	public partial class CameraDetailView : UserControl
	{
		/// <summary>
		/// View for a camera's network settings; the owning window sets its DataContext.
		/// </summary>
		public CameraDetailView()
		{
			this.InitializeComponent();
		}
	}
}
