/*
 * Modal window that shows a header, a message and a list of license lines, and returns whether the
 * user pressed yes. Opening and closing the window are logged to product statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SharedStyles;

namespace CentralViewLib
{
    /// <summary>
    /// Interaction logic for LicenseWindow.xaml
    /// </summary>
    public partial class LicenseWindow : Window
    {
        /// <summary>
        /// Stays false unless the yes button is pressed, so closing the window any other way
        /// returns false.
        /// </summary>
        private bool result = false;

        public LicenseWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            AppLib.ProductStatistics.LogWindowClose("LicenseWindow");
        }

        /// <summary>
        /// Hides the base ShowDialog with an overload that fills the window first; the value it
        /// returns is never null.
        /// </summary>
        public bool? ShowDialog(Window owner, string header, string message, string[] items)
        {
            List<string> s = new List<string>();
            Title = header;
            this.message.Content = message;
            Owner = owner;

            AppLib.ProductStatistics.LogWindowShow("LicenseWindow");

            // Each item is added as it is, except lines that are exactly features=, which are
            // dropped, and long allowed_imsi_numbers lines, which are split.
            foreach (string i in items)
            {
                if (i.Contains("allowed_imsi_numbers") && i.Length > 120)
                {
                    // Example: a 250-character line gives n = 3, with pieces at 0–119, 120–239 and
                    // 240–249, so the last piece is 10 characters long.
                    int n = i.Length / 120 + 1;
                    if (n == 1)
                    {
                        s.Add(i);
                        continue;
                    }
                    else
                        for (int j = 0; j < n; j++)
                            s.Add(i.Substring(j * 120, j == n - 1 ? i.Length - j * 120 : 120));
                }
                else if (i != "features=")
                    s.Add(i);
            }

            radListBox.ItemsSource = s;
            // Blocks until a button closes the window or the window is closed some other way.
            base.ShowDialog();

            return result;
        }

        #region Events
        private void noButton_Click(object sender, RoutedEventArgs e)
        {
            result = false;
            Close();
        }

        private void yesButton_Click(object sender, RoutedEventArgs e)
        {
            result = true;
            Close();
        }
        #endregion
    }
}
