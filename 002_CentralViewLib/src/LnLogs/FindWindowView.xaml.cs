/*
 * A find dialog whose bound properties read and write straight through to a FindWindow object, so
 * search text, direction and case setting live on that object rather than on the view. The window
 * is its own DataContext. OkCmd is enabled when Text is non-empty; running it adds new text to the
 * shared history and passes text, direction and case flag to the supplied callback.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

using AppLib;

using CentralModelLib.Model;

namespace CentralViewLib.LnLogs
{
    /// <summary>
    /// Interaction logic for FindWindowView.xaml
    /// </summary>
    public partial class FindWindowView : Window, INotifyPropertyChanged
    {
        private FindWindow _window;
        private Action<string, bool, bool> _Find;

        #region Constructors and Destructors

        public FindWindowView(FindWindow window, Action<string, bool, bool> Find)
        {
            _window = window;
            _Find = Find;
            InitializeComponent();
            this.DataContext = this;
            this.comboBox1.ItemsSource = _window.TextHistory;
            // RelayCommand asks CanOk for its enabled state, so the Ok button stays disabled while
            // the search box is empty.
            OkCmd = new RelayCommand((param) => Ok(), (param) => CanOk(), "Ok");
            comboBox1.DataContext = this;
            button1.DataContext = this;
            button2.DataContext = this;
        }

        #endregion

        private bool CanOk()
        {
            return !string.IsNullOrEmpty(Text);
        }

        private void Ok()
        {
            // IndexOf compares strings exactly, so "abc" and "ABC" are both kept as separate
            // history entries.
            if (_window.TextHistory.IndexOf(Text) == -1)
            {
                _window.TextHistory.Add(Text);
            }
            // With a null callback, Ok only updates the history.
            if (_Find != null)
            {
                _Find(Text, Down, IsCaseSensitive);
            }
        }

        #region Public Properties
        public bool IsCaseSensitive
        {
            get { return _window.IsCaseSensitive; }
            set
            {
                _window.IsCaseSensitive = value;
                OnProperty("IsCaseSensitive");
            }
        }
        public bool Down
        {
            get { return _window.Down; }
            set { _window.Down = value; OnProperty("Down"); }
        }
        public string Text { get { return _window.Text; } set { _window.Text = value; OnProperty("Text"); } }
        public ObservableCollection<String> FindHistory { get { return _window.TextHistory; } }
        public RelayCommand OkCmd { get; set; }

        /// <summary>Gets or sets a value indicating whether Find.</summary>
        public bool Find { get; set; }

        #endregion

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Hiding instead of closing keeps this instance and its state usable for the next
            // search.
            Hide();
        }

        #region notifications

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnProperty(string prop)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #endregion

        private void Window_Activated(object sender, EventArgs e)
        {
            // Focus returns to the search box on each activation so the user can type at once.
            comboBox1.Focus();
        }
    }
}
