/*
 * Code-behind for a page whose hyperlink opens fw_license.txt, taken from the executing assembly's
 * folder, in Notepad.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace CentralViewLib
{
    public partial class UpgradeFwView : Page
    {
        public UpgradeFwView()
        {
            InitializeComponent();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from finding the folder or starting the process are swallowed, and the
            // click then has no effect.
            try
            {
                var current = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                Process.Start("notepad.exe", Path.Combine(current, "fw_license.txt"));
            }
            catch { }
        }
    }
}
