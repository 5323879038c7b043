/*
 * Attached to a RadGridView, this behavior turns Up, Down and plain Enter into moves that skip
 * disabled or read-only cells. It then selects the cell reached, begins editing it and focuses its
 * editor. When the editor is not loaded yet, a one-shot GotFocus handler on the current cell
 * focuses it later and selects a TextBox's text. OnCurrentCellChanged moves that handler to the
 * new current cell. Grid handlers are added in OnAttached and removed in OnDetaching.
 */
namespace GridKeyboardNavigation
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;
	using System.Windows.Interactivity;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;

	public class GridViewNavigationBehavior : Behavior<RadGridView>
	{
		private RadGridView GridView
		{
			get
			{
				return base.AssociatedObject;
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			this.GridView.PreviewKeyDown += this.OnGridPreviewKeyDown;

			this.GridView.CurrentCellChanged += this.OnCurrentCellChanged;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			this.GridView.PreviewKeyDown -= this.OnGridPreviewKeyDown;
			this.GridView.CurrentCellChanged -= this.OnCurrentCellChanged;
		}

		private void OnGridPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// HandleKeyDown and HandleKeyUp are named for the Down and Up keys. Both check every
			// key press in the preview phase, before the grid handles it.
			this.HandleKeyDown(e);
			this.HandleKeyUp(e);
		}

		private void OnCurrentCellChanged(object sender, GridViewCurrentCellChangedEventArgs e)
		{
			if (e.OldCell != null)
			{
				e.OldCell.GotFocus -= this.OnCurrentCellGotFocus;
			}

			if (e.NewCell != null)
			{
				// Removing before adding keeps at most one subscription on the new cell.
				e.NewCell.GotFocus -= this.OnCurrentCellGotFocus;
				e.NewCell.GotFocus += this.OnCurrentCellGotFocus;
			}
		}

		/// <summary>
		/// Runs the move once, then repeats it while the current cell is disabled or in a read-only
		/// column, stopping when a move leaves the current cell unchanged. For example, moving down
		/// from row 1 when rows 2 and 3 are disabled steps to 2, then 3, then 4 if that cell is
		/// usable.
		/// </summary>
		private void HandleMove(ICommand moveCommand)
		{
			GridViewCell oldCurrentCell = this.AssociatedObject.CurrentCell;

			moveCommand.Execute(null);

			GridViewCell initialCell = this.AssociatedObject.CurrentCell;

			while (this.AssociatedObject.CurrentCell != null && (this.AssociatedObject.CurrentCell.IsEnabled == false || this.AssociatedObject.CurrentCell.Column.IsReadOnly == true))
			{
				moveCommand.Execute(null);

				if (initialCell == this.AssociatedObject.CurrentCell)
				{
					break;
				}

				initialCell = this.AssociatedObject.CurrentCell;
			}

			//Refocus old cell if we could not move somewhere else
			if (this.AssociatedObject.CurrentCell != null)
			{
				// Still on a non-editable cell means there was nowhere editable to go, so focus
				// returns to where it started, if there was a current cell then.
				if (oldCurrentCell != null && (this.AssociatedObject.CurrentCell.IsEnabled == false || this.AssociatedObject.CurrentCell.Column.IsReadOnly == true))
				{
					this.AssociatedObject.CurrentCellInfo = new GridViewCellInfo(oldCurrentCell);
					oldCurrentCell.Focus();
				}
			}

			// This overload posts at Normal priority, which ranks above Input, so the current unit
			// is selected before the BeginEdit posted below runs.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				RadGridViewCommands.SelectCurrentUnit.Execute(null);
				
			}), null);

			Dispatcher.BeginInvoke(new Action(() =>
			{
				RadGridViewCommands.BeginEdit.Execute(null);
			}), DispatcherPriority.Input, null);
		}

		private void HandleKeyRight(KeyEventArgs e)
		{
			if (e.Key == Key.Right)
			{
				this.HandleMove(RadGridViewCommands.MoveRight);
				e.Handled = true;
			}
		}

		private void HandleKeyLeft(KeyEventArgs e)
		{
			if (e.Key == Key.Left)
			{
				this.HandleMove(RadGridViewCommands.MoveLeft);
				e.Handled = true;
			}
		}

		private void HandleKeyUp(KeyEventArgs e)
		{
			if (e.Key == Key.Up)
			{
				this.HandleMove(RadGridViewCommands.MoveUp);
				this.FocusEditTextBox();
				e.Handled = true;
			}
		}

		private void HandleKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Down
				|| e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				this.HandleMove(RadGridViewCommands.MoveDown);
				this.FocusEditTextBox();
				e.Handled = true;
			}
		}

		private void FocusEditTextBox()
		{
			// Posted at Normal priority, this runs after the queued selection but before the
			// Input-priority BeginEdit. The editor may therefore not be loaded yet, and the
			// GotFocus fallback covers that case.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (this.AssociatedObject.CurrentCell == null)
				{
					return;
				}

				var tb = this.AssociatedObject.CurrentCell.GetEditingElement() as FrameworkElement;

				if (tb != null && tb.IsLoaded)
				{
					tb.Focus();
				}
				else
				{
					this.AssociatedObject.CurrentCell.GotFocus -= this.OnCurrentCellGotFocus;
					this.AssociatedObject.CurrentCell.GotFocus += this.OnCurrentCellGotFocus;
				}
			}), null);
		}

		/// <summary>
		/// Runs at most once per subscription because it unsubscribes itself from the current cell.
		/// The posted work focuses the editor only if the cell is then in edit mode, selecting all
		/// text first when the editor is a TextBox.
		/// </summary>
		private void OnCurrentCellGotFocus(object sender, RoutedEventArgs e)
		{
			if (this.AssociatedObject.CurrentCell == null)
			{
				return;
			}
			(Application.Current).Dispatcher.BeginInvoke(new Action(() => {

				if (this.AssociatedObject.CurrentCell != null && this.AssociatedObject.CurrentCell.IsInEditMode)
				{
					System.Windows.FrameworkElement editingElement = this.AssociatedObject.CurrentCell.GetEditingElement() as FrameworkElement;
					if (editingElement != null)
					{
						var tB = editingElement as System.Windows.Controls.TextBox;

						if (tB != null)
						{
							tB.SelectAll();
						}

						editingElement.Focus();
					}
				}
			}), DispatcherPriority.Input, null);

			this.AssociatedObject.CurrentCell.GotFocus -= this.OnCurrentCellGotFocus;
		}
	}
}
