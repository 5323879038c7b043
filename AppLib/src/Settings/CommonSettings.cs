using System;
using System.IO;
using System.Reflection;

namespace AppLib.Settings
{
    /// <summary>
    /// Folders shared by the programs: the per-application config folder lies under the common
    /// application-data folder, by company, product and program name of the running program.
    /// </summary>
    public static class CommonSettings
    {
        /// <summary>The config folder of the running program, created when missing.</summary>
        public static string ProgramConfigCompanyAndProductAndAppPath
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                var company = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
                var product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.IsNullOrEmpty(company) ? "Common" : company,
                    string.IsNullOrEmpty(product) ? "Common" : product,
                    assembly.GetName().Name);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
