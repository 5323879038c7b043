using System;
using System.Configuration;
using System.IO;

namespace AppLib
{
    /// <summary>
    /// Product statistics: the user's consent, the address of the statistics server, and a file
    /// of the windows and views shown. Events are recorded only while the consent is on.
    /// </summary>
    public static class ProductStatistics
    {
        private const string ConfigFileName = "ProductStatistics.config";
        private const string UrlFileName = "ProductStatisticsUrl.config";
        private const string StatsFileName = "ProductStatistics.log";

        /// <summary>appSettings key of the statistics server address; localhost when not set.</summary>
        public const string ServerUrlSetting = "ProductStatisticsServerUrl";

        private static string _appName;
        private static string _configPath;

        public static string GetConfigFilePath(string folder)
        {
            return Path.Combine(folder, ConfigFileName);
        }

        public static string GetConfigUrlFilePath(string folder)
        {
            return Path.Combine(folder, UrlFileName);
        }

        public static string GetStatsConfig(string folder)
        {
            return Path.Combine(folder, StatsFileName);
        }

        /// <summary>Writes the consent (on or off) into the folder.</summary>
        public static void SerializeConfig(string folder, bool enabled)
        {
            File.WriteAllText(GetConfigFilePath(folder), enabled ? "1" : "0");
        }

        /// <summary>
        /// Reads the consent from the folder into enabled; returns false and leaves enabled as it is
        /// when there is none.
        /// </summary>
        public static bool DeserializeConfig(string folder, ref bool enabled)
        {
            string path = GetConfigFilePath(folder);
            if (!File.Exists(path))
                return false;
            enabled = File.ReadAllText(path).Trim() == "1";
            return true;
        }

        /// <summary>Writes the address of the statistics server into the folder.</summary>
        public static void SerializeServerUrl(string folder)
        {
            File.WriteAllText(GetConfigUrlFilePath(folder), ConfigurationManager.AppSettings[ServerUrlSetting] ?? "http://localhost/");
        }

        /// <summary>Sets the application whose events are recorded and its config folder.</summary>
        public static void Start(string appName, string appIdKey, string configPath)
        {
            _appName = appName;
            _configPath = configPath;
        }

        public static void LogWindowShow(string name)
        {
            Log("WindowShow", name);
        }

        public static void LogWindowClose(string name)
        {
            Log("WindowClose", name);
        }

        public static void LogViewShow(string name)
        {
            Log("ViewShow", name);
        }

        private static void Log(string eventName, string name)
        {
            bool enabled = false;
            if (_configPath == null || !DeserializeConfig(_configPath, ref enabled) || !enabled)
                return;
            try
            {
                File.AppendAllText(GetStatsConfig(_configPath), string.Format("{0:o}\t{1}\t{2}\t{3}{4}", DateTime.UtcNow, _appName, eventName, name, Environment.NewLine));
            }
            catch (IOException)
            {
            }
        }
    }
}
