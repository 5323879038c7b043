/*
 * Camera list view whose edit and download commands first select and focus the camera passed as
 * the command parameter. They then open a modal detail or image window owned by the main window.
 * Downloading is allowed only for certain values of the camera's first config entry.
 */
using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib;
using System.Windows.Input;
namespace CentralViewLib.Camera
{
	public partial class CameraView
	{
		public CameraView()
		{
			this.InitializeComponent();
		}

		private void EditCamera_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			this.camList.SelectedItem = e.Parameter;
			(this.camList.ItemContainerGenerator.ContainerFromItem( this.camList.SelectedItem ) as ListBoxItem).Focus();
			System.Windows.Window detialWindow = new CameraDetailWindow( e.Parameter );
			detialWindow.Owner = Application.Current.MainWindow;
			// ShowDialog blocks until the detail window closes.
			detialWindow.ShowDialog();
		}

		private void DownloadImage_Executed( object sender, ExecutedRoutedEventArgs e )
		{
			this.camList.SelectedItem = e.Parameter;
			(this.camList.ItemContainerGenerator.ContainerFromItem( this.camList.SelectedItem ) as ListBoxItem).Focus();
			System.Windows.Window detialWindow = new CameraImageWindow( e.Parameter );
			detialWindow.Owner = Application.Current.MainWindow;
			detialWindow.ShowDialog();
		}

		private void DownloadImage_CanExecuted( object sender, CanExecuteRoutedEventArgs e )
		{
			CameraModule camera = e.Parameter as CameraModule;
			if ( camera == null )
			{
				e.CanExecute = false;
				return;
			}

			// The first config entry's value must parse as an integer. A non-numeric value throws
			// here.
			long type = long.Parse( camera.Config[0].Value.ToString() );

			// Example: a value of "2" enables the command, while "0" or "4" disables it.
			e.CanExecute = (type >= 1 && type <= 3) ? true : false;
		}
	}
}
