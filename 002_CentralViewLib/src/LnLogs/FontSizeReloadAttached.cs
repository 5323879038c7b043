/*
 * An attached double property whose only effect is its change callback: when the value changes on
 * a RadGridView, every column is set to a fixed width and then back to Auto. On any other element
 * the value is stored but has no effect.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace CentralViewLib.LnLogs
{
    public class FontSizeReloadAttached
    {
        /// <summary>
        /// The default is 0.0. The callback runs only when the value actually changes, so setting
        /// the same value again does not reset the columns.
        /// </summary>
        public static readonly DependencyProperty FontSizeReloadProperty = DependencyProperty.RegisterAttached("FontSizeReload", typeof(double), typeof(FontSizeReloadAttached), new PropertyMetadata(0.0, new PropertyChangedCallback(FontSizeReloadChanged)));

        public static double GetFontSizeReload(UIElement element)
        {
            return (double)element.GetValue(FontSizeReloadProperty);
        }
        public static void SetFontSizeReload(UIElement element, double value)
        {
            element.SetValue(FontSizeReloadProperty, value);
        }

        public static void FontSizeReloadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadGridView grid = d as RadGridView;
            if (grid != null)
            {
                foreach (var c in grid.Columns)
                {
                    // The fixed width comes first so that the following Auto assignment is a real
                    // change of value, and the grid works out each column's width again.
                    c.Width = new GridViewLength(1000);
                    c.Width = GridViewLength.Auto;
                }
            }
        }
    }
}
