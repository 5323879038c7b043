using System;
using System.ComponentModel;

namespace AppLib
{
    /// <summary>
    /// State of the busy overlay of the main window, bound statically; its interrupt button stops a
    /// connecting attempt of LnMain.
    /// </summary>
    public static class IsBusyWindow
    {
        private static bool _isBusy;
        private static bool _isInterruptButtonVisible;

        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        public static LnMain LnMain { private get; set; }

        public static RelayCommand InterruptCmd { get; } = new RelayCommand(p => LnMain?.InterruptConnecting(), "InterruptConnecting");

        public static bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs("IsBusy")); }
        }

        public static bool IsInterruptButtonVisible
        {
            get { return _isInterruptButtonVisible; }
            set { _isInterruptButtonVisible = value; StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs("IsInterruptButtonVisible")); }
        }
    }
}
