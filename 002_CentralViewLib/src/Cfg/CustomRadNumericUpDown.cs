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
      // A fresh NumberFormatInfo with an empty group separator, so values like 12345 show with no
      // thousands separator.
      this.NumberFormatInfo = new System.Globalization.NumberFormatInfo();
      this.NumberFormatInfo.NumberGroupSeparator = "";
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      this.up = this.GetTemplateChild("increase") as RepeatButton;
      this.dw = this.GetTemplateChild("decrease") as RepeatButton;


      this.row = GetControl<GridViewRow>();
      this.grid = GetControl<RadGridView>();
       
      // Watching IsMouseOver on the spin buttons puts the row into edit mode as soon as the
      // pointer reaches them, so the first click changes the value.
      var d =  DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(RepeatButton));

      if (d != null)
      {
        d.AddValueChanged(this.up, (sender, args) => { this.SetFocus(); });
        d.AddValueChanged(this.dw, (sender, args) => { this.SetFocus(); });
      }
    }


    private void SetFocus()
    {
      if (this.row != null && this.grid != null)
      {
        // Commits any other open edit before starting one on this control's row.
        if (row.IsInEditMode==false) {
          this.grid.CommitEdit();
          row.BeginEdit();
        }
      }
    }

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
      // Runs after every value change.
      base.ChangeValue(0);
    }

    /// <summary>
    /// Left empty so scrolling over the control scrolls the grid and never changes the value.
    /// </summary>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {

    }
  }
}
