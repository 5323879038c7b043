/*
 * Turns a settings entry's SettingsType into what the settings grid shows for it:
 * TypeToStringConverter gives a localized type label, and ValueCellTemplateSelector picks the
 * editor template for the value cell from the item's Type. Both switch on the same enum but group
 * its members differently, so a new SettingsType needs a case in each. Neither writes values back,
 * because ConvertBack throws, so bindings that use the converter must be one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using SharedStrings;
using CentralModelLib.Model;
using CentralViewModelLib;

namespace CentralViewLib.Cfg
{
    public class TypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast yields null for null or for any value that is not a boxed SettingsType,
            // so such input returns null instead of throwing.
            SettingsType? type = value as SettingsType?;
            if (!type.HasValue)
                return null;
            switch (type.Value)
            {
                case SettingsType.DateTime:
                    return Resources.DateTimeType;
                case SettingsType.Time:
                    return Resources.TimeType;
                case SettingsType.Date:
                    return Resources.DateType;
                case SettingsType.TimeInterval:
                    return Resources.TimeIntervalType;
                case SettingsType.Integer:
                    return Resources.IntegerType;
                case SettingsType.LongInt:
                    return Resources.LongIntegerType;
                case SettingsType.Ipv4:
                    return Resources.Ipv4Type;
                case SettingsType.Ipv6:
                    return Resources.Ipv6Type;
                // String and LongString share one label.
                case SettingsType.String:
                case SettingsType.LongString:
                    return Resources.StringType; 
                case SettingsType.Password:
                    return Resources.PasswordType;
                case SettingsType.Telephone:
                    return Resources.TelephoneNrType;
            }

            // Reached for members with no case above, such as EnumItem, so the binding receives
            // null for them.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    public class ValueCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The templates are supplied through these properties; any left unset makes its types get
        /// a null template.
        /// </summary>
        public DataTemplate StringValue { get; set; }
        public DataTemplate IntValue { get; set; }
        public DataTemplate DateTimeValue { get; set; }
        public DataTemplate DateValue { get; set; }
        public DataTemplate TimeValue { get; set; }
        public DataTemplate TimeIntervalValue { get; set; }
        public DataTemplate PasswordValue { get; set; }
        public DataTemplate EnumValue { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not ConfigurationItemViewModel get a null template.
            ConfigurationItemViewModel component = item as ConfigurationItemViewModel;

            if (component == null)
                return null;
            switch (component.Type)
            {
                case SettingsType.Integer:
                case SettingsType.LongInt:
                    return IntValue;
                case SettingsType.DateTime:
                    return DateTimeValue;
                case SettingsType.Date:
                    return DateValue;
                case SettingsType.Time:
                    return TimeValue;
                case SettingsType.TimeInterval:
                    return TimeIntervalValue;
                case SettingsType.Password:
                // LongString uses the password template here, while the label converter above
                // groups it with String.
                case SettingsType.LongString:
                    return PasswordValue;
                case SettingsType.EnumItem:
                    return EnumValue;
                // Covers String, Ipv4, Ipv6, Telephone and any other member without its own case.
                default:
                    return StringValue;
            }
        }
    }
}
