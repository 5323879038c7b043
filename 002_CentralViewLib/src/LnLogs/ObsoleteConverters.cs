/*
 * WPF converters for log view settings. TimestampFormatConverter maps a TimestampFormat to a bool
 * for a control chosen by the parameter "system" or "custom", and maps the bool back.
 * StartEndTimeConverter takes a time, a start date and an end date, and returns either the full
 * time or only its time of day.
 */
using System;
using System.Windows.Data;
using CentralModelLib.Model;
using System.Globalization;


namespace CentralViewLib.LnLogs
{
    public class TimestampFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unset value, or a parameter that is not a string, gives false, so the control
            // shows as unchecked.
            if (System.Windows.DependencyProperty.UnsetValue == value ||
                !(parameter is string)) return false;
            if ((string)parameter == "system")
                return (TimestampFormat)value == TimestampFormat.System;
            if ((string)parameter == "custom")
                return (TimestampFormat)value == TimestampFormat.Custom;
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (System.Windows.DependencyProperty.UnsetValue == value ||
                !(parameter is string)) return false;
            // Checked "system" gives System and unchecked gives Custom; "custom" works the other
            // way round.
            if ((string)parameter == "system")
                return (bool)value ? TimestampFormat.System : TimestampFormat.Custom;
            if ((string)parameter == "custom")
                return (bool)value ? TimestampFormat.Custom : TimestampFormat.System;
            return false;
        }
    }

    public class StartEndTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects values ordered time, start, end; if any of them is unset it returns the
            // current time.
            if (System.Windows.DependencyProperty.UnsetValue == values[0] ||
                System.Windows.DependencyProperty.UnsetValue == values[1] ||
                System.Windows.DependencyProperty.UnsetValue == values[2])
                return DateTime.Now;
            var startDate = (DateTime)values[1];
            var endDate = (DateTime)values[2];
            var time = (DateTime)values[0];
            // Same start and end calendar day returns the full DateTime. Otherwise only the time
            // of day comes back: 14:05:30 on any date gives TimeSpan 14:05:30.
            if (startDate.Date == endDate.Date &&
                startDate.Date == endDate.Date &&
                startDate.Date == endDate.Date)
                return time;
            return (new TimeSpan(time.Hour, time.Minute, time.Second));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The conversion only runs from source to target.
            throw new NotSupportedException();
        }
    }

}
