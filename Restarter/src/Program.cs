using System;
using System.Diagnostics;
using System.Threading;

namespace Restarter
{
    /// <summary>
    /// Restarts a program: "Restarter &lt;process id&gt; &lt;executable&gt;" waits until the process
    /// has ended, then starts the executable.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int processId;
            if (args.Length != 2 || !int.TryParse(args[0], out processId))
            {
                Console.WriteLine("Usage: Restarter <process id> <executable>");
                return 1;
            }

            // Polled: a process that is not this one's child cannot be waited for everywhere.
            while (IsRunning(processId))
                Thread.Sleep(100);

            Process.Start(args[1]);
            return 0;
        }

        private static bool IsRunning(int processId)
        {
            try
            {
                using (var process = Process.GetProcessById(processId))
                    return !process.HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
