using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using pclibCS;

namespace AppLib
{
    /// <summary>
    /// Base of the programs' Application: holds the session with the server (LnMain), the
    /// connection defaults, the culture and the product statistics.
    /// </summary>
    public class LnApp : Application
    {
        public static LnMain LnMain { get; private set; }
        public static string AppName { get; private set; }

        public LnApp()
        {
            LnMain = new LnMain(GetTimerFactory());
        }

        public int DefaultHostPort
        {
            get { return LnMain.DefaultHostPort; }
            set { LnMain.DefaultHostPort = value; }
        }

        public string RemoteHostSupportedDescription
        {
            get { return LnMain.RemoteHostSupportedDescription; }
            set { LnMain.RemoteHostSupportedDescription = value; }
        }

        public string LocalClientDescription
        {
            get { return LnMain.LocalClientDescription; }
            set { LnMain.LocalClientDescription = value; }
        }

        public void StartProductStatistics(string appName, string appIdKey, string configPath)
        {
            AppName = appName;
            ProductStatistics.Start(appName, appIdKey, configPath);
        }

        /// <summary>Sets the culture of every thread and of the WPF elements.</summary>
        public void SetCultureInfo(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(culture.IetfLanguageTag)));
        }

        /// <summary>The timers of the session; a program may make them tick on its UI thread.</summary>
        protected virtual ILnTimerFactory GetTimerFactory()
        {
            return new LnTimerFactory();
        }
    }
}
