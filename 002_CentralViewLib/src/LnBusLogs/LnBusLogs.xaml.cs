using System.Windows;
using System.Windows.Controls;

using AppLib.ModalDialogs;
using SharedStrings;
using AppLib;

namespace CentralViewLib.LnBusLogs
{
    /// <summary>
    /// Page for Line B logs browsing.
    /// </summary>
    public partial class LnBusLogs : Page
    {
        /// <summary>
        /// Code-behind for the Line B logs page; it only loads the XAML.
        /// </summary>
        public LnBusLogs()
        {
            InitializeComponent();
        }
    }

}
