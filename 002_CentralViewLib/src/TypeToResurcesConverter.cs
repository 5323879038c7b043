/*
 * Maps an IO behavior's type name to a localized label for display. The value can be an
 * IOBehavior, whose Type string is used, or a string.
 */
using System;
using System.Windows.Data;
using SharedStrings;
using CentralViewModelLib;
using CentralModelLib.Model;

namespace CentralViewLib
{
    public class TypeToResurcesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null input gives null rather than the Unknown text.
            if (value == null)
                return null;
            // Any other non-null type makes the string cast throw.
            string strRet = value is IOBehavior ? (value as IOBehavior).Type : (string)value;
            // Matching is exact and case-sensitive, and names not listed give the Unknown text.
            switch (strRet)
            {
                case "Activation":
                    return Resources.Activation;
                case "Deactivation":
                    return Resources.Deactivation;
                case "SendSMS":
                    return Resources.SendSMS;
                case "RescueEnd":
                    return Resources.RescueEnd;
                case "IoOutGet":
                    return Resources.OutGet;
                case "StatusCall":
                    return Resources.StatusCall;
                case "SendSysMsg":
                    return Resources.SendSysMsg;
                default:
                    return Resources.Unknown;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
