using System;
using System.IO;
using System.Xml.Serialization;

namespace AppLib.Settings
{
    /// <summary>
    /// The program's settings of type T, kept as XML (T's name + ".xml") in the config folder.
    /// They are read on first use; missing or unreadable settings start as new T().
    /// </summary>
    public static class AppConfigProvider<T> where T : class, new()
    {
        private static T _data;

        public static string FilePath
        {
            get { return Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, typeof(T).Name + ".xml"); }
        }

        public static T GetConfigData
        {
            get { return _data ?? (_data = XmlFile.Load<T>(FilePath) ?? new T()); }
        }

        public static void SaveConfigData()
        {
            XmlFile.Save(FilePath, GetConfigData);
        }
    }

    /// <summary>Reads and writes objects as XML files.</summary>
    public static class XmlFile
    {
        /// <summary>The object in the file, or null when it is missing or unreadable.</summary>
        public static T Load<T>(string path) where T : class
        {
            try
            {
                using (var stream = File.OpenRead(path))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void Save<T>(string path, T data)
        {
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, data);
        }
    }
}
