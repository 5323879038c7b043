/*
 * Builds display text from the system error flags of a different device family, using its own
 * nine-entry table of masks and localized messages. Convert accepts only non-negative ints and
 * otherwise shows the generic unknown text. GetError returns "Ok" for 0 and the unknown hint for
 * -1. Otherwise it lists every matching message on its own line, and a value that matches none
 * gives an empty string.
 */
using System;
using CentralModelLib.Model.RealTime;
using System.Text;

namespace CentralViewLib.DeviceInfo
{
  public class SysErrorFlagsConverterIP : System.Windows.Data.IValueConverter
  {
    /// <summary>
    /// The table is shared and static, and its order is the order in which messages appear. Each
    /// flag is tested as a bit mask.
    /// </summary>
    static ErrorDef[] errors = new ErrorDef[]
    {
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_SYS_FILES_MISSING,
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_SYS_FILES_MISSING },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_CONFIG,
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_CONFIGURATION },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_LINK_DOWN,
                       error = SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_LINK_DOWN },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_IP_UNAVAILABLE,
                       error = SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_IP_UNAVAILABLE },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_AUDIO_SELFTEST,
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_AUDIO_SELFTEST },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_ALARM_BUTTON_STUCK, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_ALARM_BUTTON_STUCK },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_SIP_REGISTATION, 
                       error = SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_SIP_REGISTATION },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_CHCK_CALL_NOT_RUN, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYSERR_LIFT_SERVER_CONNECTION, 
                       error = SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION },
    };

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // numerical DeviceInfo are not initialized on first call so initially a value of -1 is returned...
      if ((value is int) && ((int)value > -1))
      {
        int flag = (int)value;
        return GetError(flag);
      }
      else return SharedStrings.Resources.DB_UNKNOWN;
    }

    public static string GetError(int flag)
    {
      StringBuilder sb = new StringBuilder();
      if (flag == 0) return SharedStrings.Resources.Ok;
      // This branch is reachable only from direct callers, because Convert sends negative values
      // to the unknown text.
      if (flag == -1) return SharedStrings.Resources.LiftsSurveillanceHintUnknown;
      foreach (ErrorDef def in errors)
      {
        // A mask matches if it shares at least one bit with the value, so several messages can
        // appear for one value.
        if ((flag & (int)def.flag) > 0)
        {
          // Every appended entry ends with a comma followed by the line break that AppendLine
          // adds.
          sb.AppendLine(def.error + ",");
        }
      }
      string r = sb.ToString();
      if (r.Length > 0)
      {
        // This drops the final comma and the trailing Windows line break of three characters, so a
        // value matching two entries reads "A,\r\nB".
        r = r.Substring(0, r.Length - 3);
      }
      return r;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    private class ErrorDef
    {
      public RealTimeData.SYS_ERROR_FLAGS_LIP flag;
      public string error;
    }

  }
}
