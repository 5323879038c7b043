/*
 * Maps an AudioUnitType to a small integer index for a WPF binding. Four members share index 0,
 * the others get 1 to 6, and any other value gives -1. Converting back is not supported.
 */
using System;
using CentralViewModelLib.DeviceInfo;

namespace CentralViewLib.DeviceInfo
{
  public class EnumOrConverter : System.Windows.Data.IValueConverter
  {
    public Object Convert(object value, Type targetType,Object parameter, System.Globalization.CultureInfo culture)
    {
      // The value is unboxed straight to AudioUnitType, so a null or an object of another type
      // throws here instead of reaching the -1 fallback.
      switch(((AudioUnitType)value))
      {
        case AudioUnitType.ACUSTOMER:
        case AudioUnitType.AFLOOR:
        case AudioUnitType.APHYSICALDISABLED:
        case AudioUnitType.APMR:        return 0;
        case AudioUnitType.ANOT:        return 1;
        case AudioUnitType.APREGNANT:   return 2;
        case AudioUnitType.ASTRETCHER:  return 3;
        case AudioUnitType.AUNKNOWN:    return 4;
        case AudioUnitType.AVISUALDISABLED: return 5;
        case AudioUnitType.AWHEELCHAIR: return 6;
      }
      return -1;
    }
    public Object ConvertBack(object value, Type targetType,Object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
