using System.Resources;

namespace SharedStrings
{
    /// <summary>
    /// Resource manager over the shared strings, handed to the code that looks texts up by key
    /// (menu header keys, control localization).
    /// </summary>
    public class LocalizationResourceManager : ResourceManager
    {
        public static LocalizationResourceManager Manager { get; } = new LocalizationResourceManager();

        private LocalizationResourceManager()
            : base("SharedStrings.Resources", typeof(Resources).Assembly)
        {
        }
    }
}
