/*
 * Code-behind for a page whose only logic is loading its XAML content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using CentralViewModelLib;


namespace CentralViewLib
{
    public partial class SmallStudio : Page
    {
        public SmallStudio()
        {
            InitializeComponent();
        }
    }
}
