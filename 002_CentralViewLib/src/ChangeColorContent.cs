/*
 * Content control that colours the template element named "path" from its IsActive property,
 * yellow gradient when true and grey gradient when false. The change callback recolours an
 * existing template. OnApplyTemplate handles the initial state, because the callback does not fire
 * for the default value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace CentralViewLib
{
	public class ChangeColorContent : ContentControl
	{
		/// <summary>
		/// Vertical gradient from light grey at the top (y 0.056) to DimGray at the bottom (y
		/// 1.003). It is static so all instances share one brush.
		/// </summary>
		private static readonly LinearGradientBrush brushGrey =
			new LinearGradientBrush
			{
				EndPoint = new Point( 0.5, 1.003 ),
				StartPoint = new Point( 0.5, 0.056 ),
				GradientStops =
					{
						new GradientStop( Color.FromRgb( 177, 177, 177 ), 0.0 ),
						new GradientStop( Colors.DimGray, 1.0 ),
					}
			};

		private static readonly LinearGradientBrush brushYellow =
		new LinearGradientBrush
		{
			EndPoint = new Point( 0.5, 1.003 ),
			StartPoint = new Point( 0.5, 0.056 ),
			GradientStops =
					{
						new GradientStop( Color.FromRgb( 253, 221, 0 ), 0.0 ),
						new GradientStop( Color.FromRgb( 249, 178, 51), 1.0 ),
					}
		};
		
		public bool IsActive
		{
			get { return (bool)GetValue( IsActiveProperty ); }
			set { SetValue( IsActiveProperty, value ); }
		}

		private static void OnIsActiveChanged( DependencyObject d,
											 DependencyPropertyChangedEventArgs e )
		{
			ChangeColorContent control = d as ChangeColorContent;
			// Before a template is applied there is nothing to colour. OnApplyTemplate applies the
			// colour later.
			if ( control.Template != null )
			{
				Path path = control.Template.FindName( "path", control ) as Path;
				
				if ( path != null )
				{
					if ( (bool)e.NewValue )
					{
						path.Fill = brushYellow;
					}
					else
					{
						path.Fill = brushGrey;
					}
				}
			}
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			Path path = this.Template.FindName( "path", this ) as Path;
			if ( path != null )
			{
				// Only the inactive case is set here. An active control keeps whatever fill its
				// template defines until IsActive changes.
				if ( !IsActive )
				{
					path.Fill = brushGrey;
				}
			}
		}

		/// <summary>
		/// Default true, so the change callback runs only when the value moves away from or back to
		/// true.
		/// </summary>
		public static readonly DependencyProperty IsActiveProperty = DependencyProperty.RegisterAttached( "IsActive",
			typeof( bool ), typeof( ChangeColorContent ), new PropertyMetadata( true, OnIsActiveChanged ) );
	}
}
