/*
 * Code-behind for a frame player whose slider and the view model's Frame property feed each other.
 * FrameChanged from the view model moves the slider. Slider changes write Frame back, but during a
 * drag only the final value is sent.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CentralViewModelLib.Camera;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Windows;

namespace CentralViewLib.Camera
{
	public partial class CameraImagePlayer
	{
		public CameraImagePlayer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only the view model passed here gets FrameChanged wired. Setting DataContext any other
		/// way leaves the slider unsynchronised.
		/// </summary>
		public void SetDataContext( object dataContext )
		{
			DataContext = dataContext;

			if ( DataContext != null )
			{
				(DataContext as CameraImagePlayerViewModel).FrameChanged += CameraImagePlayer_FrameChanged;
			}
		}

		void CameraImagePlayer_FrameChanged( int obj )
		{
			sliderPico.Value = obj;
		}

		/// <summary>
		/// Reacts only when the click came from a Border or TextBlock, so double-clicks on other
		/// elements inside the content are ignored.
		/// </summary>
		private void ContentControl_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			if ( e.OriginalSource is Border || e.OriginalSource is TextBlock )
			{
				(DataContext as CameraImagePlayerViewModel).PlaySelectedItem();
			}
		}

		/// <summary>
		/// True between DragStarted and DragCompleted. It stops every intermediate value from
		/// reaching the view model.
		/// </summary>
		private bool _draging;
		private void RadSlider_DragCompleted( object sender, DragCompletedEventArgs e )
		{
			_draging = false;
			var slider = sender as RadSlider;
			(DataContext as CameraImagePlayerViewModel).Frame = (int)slider.Value;
		}

		private void RadSlider_DragStarted( object sender, DragStartedEventArgs e )
		{
			_draging = true;
		}

		/// <summary>
		/// Handles clicks and key steps outside a drag. During a drag it does nothing, and
		/// DragCompleted sends the value instead.
		/// </summary>
		private void RadSlider_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
		{
			if ( _draging == false )
			{
				var slider = sender as RadSlider;
				(DataContext as CameraImagePlayerViewModel).Frame = (int)slider.Value;
			}
		}
	}
}
