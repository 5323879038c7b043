/*
 * Turns an integer of system error flags into display text for a WPF binding. Convert passes only
 * non-negative ints to the static GetError and shows a generic unknown text for anything else.
 * GetError tests each mask in the errors table against the flags and joins the matching localized
 * messages, one per line. Converting back is not supported.
 */
using System;
using System.Text;
using CentralModelLib.Model.RealTime;

namespace CentralViewLib.DeviceInfo
{
  public class SysErrorFlagsConverter : System.Windows.Data.IValueConverter
  {
    /// <summary>
    /// The order of the entries sets the order of the messages in the result.
    /// </summary>
    private static ErrorDef[] errors = new ErrorDef[]
    {
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_SYS_FILES_MISSING, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_SYS_FILES_MISSING },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_CONFIG, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_CONFIGURATION },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_CHCK_CALL_NOT_RUN, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_UNIT_MISSING, 
                       error = SharedStrings.Resources.L8_LN_SYS_ERROR_FLAG_UNIT_MISSING },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_AUDIO_SELFTEST, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_AUDIO_SELFTEST },
      new ErrorDef() { flag =  RealTimeData.SYS_ERROR_FLAGS_L8.SYSERR_ALARM_BUTTON_STUCK, 
                       error = SharedStrings.Resources.LN_SYS_ERROR_FLAG_ALARM_BUTTON_STUCK },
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
      // Convert never passes -1, so this branch is reached only when GetError is called directly.
      if (flag == -1) return SharedStrings.Resources.LiftsSurveillanceHintUnknown;
      foreach (ErrorDef def in errors)
      {
        // Any shared bit counts as a match. A value whose set bits match no entry yields an empty
        // string.
        if ((flag & (int)def.flag) > 0)
        {
          sb.AppendLine(def.error + ",");
        }
      }
      string r = sb.ToString();
      if (r.Length > 0)
      {
        // Each match appends its message, a comma and a line break. Cutting three characters
        // removes the last comma and the two-character Windows line break, so matches A and B give
        // "A,\r\nB".
        r = r.Substring(0, r.Length-3);
      }
      return r;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    private class ErrorDef
    {
      public RealTimeData.SYS_ERROR_FLAGS_L8 flag;
      public string error;
    }

  }
}
