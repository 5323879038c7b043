/*
 * Maps an AudioUnitState to a localized status text for display, in one direction only. Several
 * states collapse onto one text, and any state without a case gets the Unknown text.
 */
using System;
using System.Windows.Data;
using CentralViewModelLib.DeviceInfo;
using SharedStrings;

namespace CentralViewLib.DeviceInfo
{
    public class StateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed AudioUnitState, because the unboxing cast throws on null
            // or on any other type.
            AudioUnitState state = (AudioUnitState)value;
            switch (state)
            {
                // No connection and missing both show the required-and-missing text.
                case AudioUnitState.NoConnectionWithRequired:
                case AudioUnitState.MISSING: return Resources.ReqAndMissing;
                case AudioUnitState.OK: return Resources.Ok;
                case AudioUnitState.ConnectedWithRequired: return Resources.ReqAndOk;
                // Both in-call states with a required unit read as required and in call, whether
                // or not an upgrade is running.
                case AudioUnitState.InCallConnectedWithRequired:
                case AudioUnitState.InCallUpgradingWithRequired: return Resources.RequiredAndInCall;
                case AudioUnitState.UpgradingWithRequired:
                case AudioUnitState.UpgradingBootWithRequired: return Resources.RequiredAndUpgradin;
                // The boot-version and upgrading-version states with a required unit both read as
                // required and connected.
                case AudioUnitState.BootVersionWithRequired:
                case AudioUnitState.UpgradingVersionWithRequired: return Resources.RequiredAndConnected;
                case AudioUnitState.Connected: return Resources.Connected;
                case AudioUnitState.Upgrading: return Resources.Upgrading;
                case AudioUnitState.Ready: return Resources.Ready;
                case AudioUnitState.InCall: return Resources.InCall;
                case AudioUnitState.ReadyWithRequired: return Resources.RequiredAndReady;
                default: return Resources.Unknown;
            }
        }
        /// <summary>
        /// Not supported, so bindings must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
