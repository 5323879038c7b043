using System;
using System.Windows;

namespace ControlPanel
{
    /// <summary>
    /// The intercom surveillance page pinned in its own window, with the surveillance commands
    /// of its view model in ButtonPanel.
    /// </summary>
    public partial class LiftsPinView : Window
    {
        public LiftsPinView()
        {
            InitializeComponent();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            AppLib.ProductStatistics.LogWindowShow("LiftsPinView");
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            AppLib.ProductStatistics.LogWindowClose("LiftsPinView");
        }
    }
}
