/*
 * Shows a group header only while at least one of its ConfigurationItemViewModel items is visible.
 * A group with no items, or with all of them hidden, is collapsed, and any value that is not such
 * a grouping stays visible. It converts one way only, so ConvertBack always throws
 * NotSupportedException.
 */
namespace CentralViewLib.Cfg
{
	using CentralModelLib.Model;
	using CentralViewModelLib;
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Data;
	using System.Windows;
	using Telerik.Windows.Data;

	public class GroupHeaderVisibilityConverter : IValueConverter
	{

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      GroupingImpl<string, ConfigurationItemViewModel> group = value as GroupingImpl<string, ConfigurationItemViewModel>;

      if (group != null)
      {
        bool visible = group.Any(c => c.IsVisible);

        if (visible)
        {
          return Visibility.Visible;
        }
         
        return Visibility.Collapsed;      
      }

      return Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
