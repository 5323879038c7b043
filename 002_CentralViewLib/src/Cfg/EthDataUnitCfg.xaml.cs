/*
 * Configuration page code-behind that only loads its XAML-defined component tree.
 */
using System.Windows;
using System.Windows.Controls;

using CentralModelLib;
using AppLib;
using CentralViewModelLib;
using Telerik.Windows.Controls;

namespace CentralViewLib.Cfg
{
	/// <summary>
	/// Interaction logic for EthDataUnitCfg.xaml
	/// </summary>
	public partial class EthDataUnitCfg : Page
	{
		public EthDataUnitCfg()
		{
			InitializeComponent();
		}
	}
}
