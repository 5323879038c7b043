using System;
using System.Windows;

namespace AppLib.Connect
{
    /// <summary>
    /// View model of the connect page: server address, user name and password, taken from and
    /// kept in the two connection-settings repositories; its command starts LnMain's connect.
    /// </summary>
    public class ConnectViewModel : ViewModelBase
    {
        private readonly Window _window;
        private readonly LnMain _lnMain;
        private readonly ConnectRepository _connectRepository;
        private readonly ConnectTcpRepository _tcpRepository;
        private string _headerString;

        public ConnectViewModel(Window window, LnMain lnMain, ConnectRepository connectRepository, ConnectTcpRepository connectTcpRepository)
        {
            _window = window;
            _lnMain = lnMain;
            _connectRepository = connectRepository;
            _tcpRepository = connectTcpRepository;
            ConnectCmd = new RelayCommand(p => Connect(), p => !_lnMain.IsConnected && !_lnMain.IsConnecting && !string.IsNullOrEmpty(Host), "ConnectToServer");
        }

        /// <summary>Asks the view to show a password (after the settings were loaded).</summary>
        public event Action<string> PasswordChanged;
        public event Action<string> UsbPasswordChanged;

        public RelayCommand ConnectCmd { get; private set; }

        public string HeaderString
        {
            get { return _headerString; }
            set { _headerString = value; OnPropertyChanged("HeaderString"); }
        }

        public string Host
        {
            get { return _tcpRepository.Host; }
            set { _tcpRepository.Host = value; OnPropertyChanged("Host"); }
        }

        public int Port
        {
            get { return _tcpRepository.Port > 0 ? _tcpRepository.Port : _lnMain.DefaultHostPort; }
            set { _tcpRepository.Port = value; OnPropertyChanged("Port"); }
        }

        public string Username
        {
            get { return _connectRepository.Username; }
            set { _connectRepository.Username = value; OnPropertyChanged("Username"); }
        }

        /// <summary>Follows the repositories while the connect page is shown.</summary>
        public void SetEvents()
        {
            _connectRepository.Loaded += OnLoaded;
            _tcpRepository.Loaded += OnLoaded;
        }

        public void DisposeEvents()
        {
            _connectRepository.Loaded -= OnLoaded;
            _tcpRepository.Loaded -= OnLoaded;
        }

        private void OnLoaded()
        {
            OnPropertyChanged("Host");
            OnPropertyChanged("Port");
            OnPropertyChanged("Username");
            PasswordChanged?.Invoke(_connectRepository.Password);
            UsbPasswordChanged?.Invoke(_connectRepository.UsbPassword);
        }

        public void SetPassword(string password)
        {
            _connectRepository.Password = password;
        }

        public void SetUsbPassword(string password)
        {
            _connectRepository.UsbPassword = password;
        }

        private void Connect()
        {
            _window.Cursor = System.Windows.Input.Cursors.AppStarting;
            _lnMain.ConnectingCompleted += OnConnectingCompleted;
            _lnMain.Connect(Host, Port, Username, _connectRepository.Password);
        }

        private void OnConnectingCompleted(LnMain.MainState state, string error)
        {
            _lnMain.ConnectingCompleted -= OnConnectingCompleted;
            _window.Cursor = null;
        }
    }
}
