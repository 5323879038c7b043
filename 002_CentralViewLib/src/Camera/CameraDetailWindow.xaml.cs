/*
 * Hosts a camera detail view in a window whose view model wraps the given camera module. The
 * window logs its show and close events, and calls the view model's Back only when it was closed
 * some other way than through the button handler.
 */
using System;
using System.Windows;
using CentralViewModelLib;

namespace CentralViewLib.Camera
{
	public partial class CameraDetailWindow : Window
	{
		public CameraDetailWindow( object camera )
		{
			this.InitializeComponent();
			// Starts true so that any close not routed through Button_Click, such as the title-bar
			// close, leads to Back in OnClosed.
			btnClose = true;
			this.vm = new CameraDetailViewModel( camera as CameraModule );
			CameraDetail.DataContext = this.vm;
			this.DataContext = this.vm;
		}

		private void Button_Click( object sender, RoutedEventArgs e )
		{
			this.btnClose = false;
			Close();
		}

		protected override void OnClosed( EventArgs e )
		{
			base.OnClosed(e);
			AppLib.ProductStatistics.LogWindowClose( "CameraDetailWindow" );
			if ( btnClose )
			{
				this.vm.Back();
			}
		}

		protected override void OnContentRendered( EventArgs e )
		{
			base.OnContentRendered(e);
			AppLib.ProductStatistics.LogWindowShow( "CameraDetailWindow" );
		}
		private CameraDetailViewModel vm;
		bool btnClose;
	}
}
