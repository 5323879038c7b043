/*
 * Splash and about window showing the product version. One link opens license.txt, found next to
 * the executing assembly, in Notepad, and the other opens a web page. If starting either process
 * fails, the exception is swallowed.
 */
using System.Windows;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace ControlPanel
{
    public partial class SplashScreen : System.Windows.Window 
    {
        public SplashScreen()
            : base()
        {
            InitializeComponent();
            labelVersion.Text = L8Version.L8Version.Version5;
        }


        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The licence file is found beside the assembly's location rather than the current
                // directory.
                string strExeFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Process.Start("notepad.exe", Path.Combine(strExeFilePath, "license.txt"));
            }
            catch
            {
            }
        }

        private void Hyperlink_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("https://www.2n.cz/en_GB/eula");
            }
            catch
            {
            }
        }

    }
}
