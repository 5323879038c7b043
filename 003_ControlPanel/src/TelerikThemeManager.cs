namespace ControlPanel
{
    using Telerik.Windows.Controls;

    /// <summary>
	/// Provides functionality for managing the theme of the application.
	/// </summary>
    public class TelerikThemeManager
	{
        /// <summary>
        /// Creating an instance sets the Windows8 theme as the application-wide Telerik theme.
        /// </summary>
        public TelerikThemeManager()
        {
            StyleManager.ApplicationTheme = new Telerik.Windows.Controls.Windows8Theme();
        }
    }
}
