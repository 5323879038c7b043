/*
 * A date-time picker that uses the UI thread's culture, with its long and short time patterns
 * replaced by the shared resource formats.
 */
namespace CentralViewLib.Cfg
{
  using AppLib;
  using AppLib.Settings;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls.Primitives;
  using Telerik.Windows.Controls;
  using Telerik.Windows.Controls.GridView;

  public class CustomRadDateTimePicker : RadDateTimePicker
  {
    public CustomRadDateTimePicker()
    {
      this.Culture =  Thread.CurrentThread.CurrentUICulture;
      this.Culture.DateTimeFormat.LongTimePattern = SharedStrings.Resources.LongTimeFormat;
      this.Culture.DateTimeFormat.ShortTimePattern = SharedStrings.Resources.ShortTimeFormat;
    }
  }
}
