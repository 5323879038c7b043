/*
 * Writes or removes product-statistics configuration files in a folder under the machine-wide
 * application data directory. Main accepts "-install <folder> <flag>" or "-uninstall <folder>",
 * stores the folder on a StatsHelper, then calls Install or Uninstall. Install creates the folder
 * and has AppLib.ProductStatistics write the config and server URL. Uninstall deletes three files
 * whose paths that class computes.
 */
using System;

namespace ProductStatisticsHelper
{
	public static class Program
	{
		public static void Main(string[] Args)
		{
            Console.WriteLine("ProductStatisticsHelper started.");
			// For example, "-install MyApp 1" passes, but "-install MyApp" prints Invalid params.
			if (Args.Length < 2 ||
				(Args[0] != "-install" && Args[0] != "-uninstall") ||
				(Args[0] == "-install" && Args.Length != 3) || 
				((Args[0] == "-uninstall") && Args.Length != 2))
			{
				Console.WriteLine("Invalid params");
				return;
			}

			StatsHelper Stats = new StatsHelper();
			Stats.AppDataPath = Args[1];
			if (Args[0] == "-install")
			{
				// Only the exact string "1" enables statistics.
				Stats.TurnOn = (Args[2] == "1");
				Stats.Install();
			}
			else if (Args[0] == "-uninstall")
			{
				Stats.Uninstall();
			}

            // Both methods catch every exception, so Success and exit code 0 follow however they
            // ended.
            Console.WriteLine("Success");
            Environment.Exit(0);
		}
	}

	public class StatsHelper
	{
		public bool TurnOn = false;
		public string AppDataPath;

		public StatsHelper()
		{
		}

		public void Uninstall()
		{
			try
			{
				String AppName = AppDataPath;
				String PsConfig = AppLib.ProductStatistics.GetConfigFilePath(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), AppName));
				// Each file is deleted only if present, so a repeat uninstall does nothing more.
				if (System.IO.File.Exists(PsConfig))
				{
					System.IO.File.Delete(PsConfig);
				}

				PsConfig = AppLib.ProductStatistics.GetConfigUrlFilePath(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), AppName));
				if (System.IO.File.Exists(PsConfig))
				{
					System.IO.File.Delete(PsConfig);
				}

				PsConfig = AppLib.ProductStatistics.GetStatsConfig(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), AppName));
				if (System.IO.File.Exists(PsConfig))
				{
					System.IO.File.Delete(PsConfig);
				}
			}
			catch
			{
			}
		}

		public void Install()
		{
			try
			{
				String AppName = AppDataPath;
				AppName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), AppName);
				if (!System.IO.Directory.Exists(AppName))
				{
					System.IO.Directory.CreateDirectory(AppName);
				}

				AppLib.ProductStatistics.SerializeConfig(AppName, TurnOn);
				AppLib.ProductStatistics.SerializeServerUrl(AppName);
			}
			catch
			{
			}
		}
	}
}
