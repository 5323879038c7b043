using System;
using System.ComponentModel;

namespace AppLib
{
    /// <summary>
    /// Base of the view models: property change notification and disposal. Dispose runs OnDispose
    /// on every call, so a view model that is reused after a logout can be disposed again.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
    }
}
