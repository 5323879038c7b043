/*
 * Behavior that selects all of a TextBox's text whenever it gains focus. It keeps the attached box
 * so it can unhook the handler when detached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace CentralViewLib.Camera
{
	public class SelectAllBehavior : Behavior<TextBox>
	{
		TextBox textbox;
		protected override void OnAttached()
		{
			textbox = this.AssociatedObject;
			textbox.GotFocus += OnGotFocus;
			base.OnAttached();
		}

		void OnGotFocus( object sender, RoutedEventArgs e )
		{
			textbox.SelectAll();
		}

		protected override void OnDetaching()
		{
			textbox.GotFocus -= OnGotFocus;
			base.OnDetaching();
		}
	}
}
