/*
 * Window showing images from a camera module. It closes itself when the module's main link reports
 * a disconnect by host or by user. Both events share one handler, which unsubscribes before
 * closing, and OnClosed unsubscribes again to cover closes that no disconnect caused.
 */
using System;
using System.Windows;
using CentralViewModelLib;
using CentralViewModelLib.Camera;

namespace CentralViewLib.Camera
{
	public partial class CameraImageWindow : Window
	{
		private CameraModule module;
		public CameraImageWindow( object cameraModule )
		{
			InitializeComponent();
			module = cameraModule as CameraModule;
			// A null or non-CameraModule argument makes module null, and this line then throws.
			module.LnMain.DisconnectedByHost += LnMain_DisconnectedByHost;
			module.LnMain.DisconnectedByUser += LnMain_DisconnectedByHost;
			this.DataContext = new CameraImageViewModel( module );
		}

		private void LnMain_DisconnectedByHost()
		{
			module.LnMain.DisconnectedByHost -= LnMain_DisconnectedByHost;
			module.LnMain.DisconnectedByUser -= LnMain_DisconnectedByHost;
			Close();
		}

		protected override void OnClosed( EventArgs e )
		{
			base.OnClosed( e );
			// Detaches on every close, so that after an ordinary close the module's events no
			// longer point at this window.
			module.LnMain.DisconnectedByHost -= LnMain_DisconnectedByHost;
			module.LnMain.DisconnectedByUser -= LnMain_DisconnectedByHost;
			AppLib.ProductStatistics.LogWindowClose( "CameraImageWindow" );
		}

		protected override void OnContentRendered( EventArgs e )
		{
			base.OnContentRendered( e );
			AppLib.ProductStatistics.LogWindowShow( "CameraImageWindow" );
		}
	}
}
