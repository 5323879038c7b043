/*
 * A numeric spinner for grid cells that shows values with no group separator and ignores the mouse
 * wheel. When the pointer enters or leaves either spin button, it commits the grid's pending edit
 * and puts its enclosing row into edit mode, if the row is not already editing. The template parts
 * and the enclosing row and grid are looked up on each template application. The button watchers
 * follow Loaded, Unloaded and template changes.
 */
namespace CentralViewLib.Cfg
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Media;
  using Telerik.Windows.Controls;
  using Telerik.Windows.Controls.GridView;

  public class CustomRadNumericUpDown : RadNumericUpDown
  {
    private RepeatButton up =null;
    private RepeatButton dw =null;

    private GridViewRow row;
    private RadGridView grid;

    public CustomRadNumericUpDown()
    {
      // A copy of the user's number format with an empty group separator, so values like 12345
      // show with no thousands separator.
      this.NumberFormatInfo = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
      this.NumberFormatInfo.NumberGroupSeparator = "";
      // The spin buttons are watched through a static table that holds them and this control,
      // so they are released while the control is unloaded.
      this.Loaded += (sender, args) => this.WatchSpinButtons(true);
      this.Unloaded += (sender, args) => this.WatchSpinButtons(false);
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Unhooks the previous template's buttons before the fields are overwritten; the new ones
      // are hooked once found.
      this.WatchSpinButtons(false);

      this.up = this.GetTemplateChild("increase") as RepeatButton;
      this.dw = this.GetTemplateChild("decrease") as RepeatButton;


      // The enclosing row and grid are the nearest such ancestors; either may be null outside a
      // grid, and then SetFocus does nothing.
      this.row = GetControl<GridViewRow>();
      this.grid = GetControl<RadGridView>();
       
      this.WatchSpinButtons(true);
    }

    private void WatchSpinButtons(bool watch)
    {
      var d =  DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(RepeatButton));

      // Nothing is hooked or unhooked unless both the increase and decrease parts were found in
      // the template.
      if (d != null && this.up != null && this.dw != null)
      {
        // Removed first so a handler is never added twice.
        d.RemoveValueChanged(this.up, this.SpinButtonMouseOverChanged);
        d.RemoveValueChanged(this.dw, this.SpinButtonMouseOverChanged);
        if (watch)
        {
          d.AddValueChanged(this.up, this.SpinButtonMouseOverChanged);
          d.AddValueChanged(this.dw, this.SpinButtonMouseOverChanged);
        }
      }
    }

    private void SpinButtonMouseOverChanged(object sender, System.EventArgs args)
    {
      this.SetFocus();
    }


    private void SetFocus()
    {
      if (this.row != null && this.grid != null)
      {
        // Acts only when the row is not editing, so further hover changes do not restart an edit
        // in progress.
        if (row.IsInEditMode==false) {
          this.grid.CommitEdit();
          row.BeginEdit();
        }
      }
    }

    /// <summary>
    /// Walks up from this control and returns the first ancestor of type T, or null at the root.
    /// </summary>
    private T GetControl<T>() where T : DependencyObject
    {
      DependencyObject parent = this;

      do
      {
        parent = VisualTreeHelper.GetParent(parent);

      } while (parent != null && !(parent is T));

      return parent as T;
    }

    protected override void OnValueChanged(RadRangeBaseValueChangedEventArgs e)
    {
      base.OnValueChanged(e);
      base.ChangeValue(0);
    }

    /// <summary>
    /// The override leaves out the base call, so wheel input never reaches RadNumericUpDown's own
    /// wheel handling.
    /// </summary>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {

    }
  }
}
