/*
 * Maps an AudioUnitType to a localized unit type name for display; unmatched values give the
 * Unknown text, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using CentralViewModelLib.DeviceInfo;
using SharedStrings;

namespace CentralViewLib.DeviceInfo
{
    public class TypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws when value is null or is not an AudioUnitType, so bindings
            // must feed this converter only that enum.
            AudioUnitType type = (AudioUnitType)value;
            switch (type)
            {
                case AudioUnitType.Camera: return Resources.Camera;
                case AudioUnitType.Compact: return Resources.Compact;
                case AudioUnitType.Intercom: return Resources.Intercom;
                case AudioUnitType.Fireman: return Resources.Fireman;
                case AudioUnitType.FiremanCar: return Resources.FiremanCar;
                case AudioUnitType.MachineRoom: return Resources.MachineRoom;
                case AudioUnitType.Shaft: return Resources.Shaft;
                case AudioUnitType.ShaftAntivandal: return Resources.ShaftAntivandal;
                case AudioUnitType.Car: return Resources.Car;
                // Catches any other member and any undefined numeric value cast to the enum.
                default: return Resources.Unknown;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
