using System;
using System.Windows;
using System.Windows.Controls;

namespace AppLib.Connect
{
    /// <summary>
    /// The connect page. Password boxes cannot be bound, so the passwords travel through events
    /// and setters.
    /// </summary>
    public partial class ConnectView : Page
    {
        public enum ViewType
        {
            DigitalPanel
        }

        private ViewType _type;
        private bool _settingPassword;

        public ConnectView()
        {
            InitializeComponent();
        }

        public event Action<string> PasswordChanged;
        public event Action<string> UsbPasswordChanged;

        /// <summary>A digital panel is reached over the network only, so it needs no USB password.</summary>
        public ViewType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                usbPanel.Visibility = value == ViewType.DigitalPanel ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public void SetPassword(string password)
        {
            _settingPassword = true;
            passwordBox.Password = password;
            _settingPassword = false;
        }

        public void SetUsbPassword(string password)
        {
            _settingPassword = true;
            usbPasswordBox.Password = password;
            _settingPassword = false;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!_settingPassword)
                PasswordChanged?.Invoke(passwordBox.Password);
        }

        private void UsbPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!_settingPassword)
                UsbPasswordChanged?.Invoke(usbPasswordBox.Password);
        }
    }
}
