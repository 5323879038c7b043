using System;
using System.Windows.Threading;
using pclibCS;

namespace ControlPanel
{
    /// <summary>Timers of the session that tick on the UI thread.</summary>
    public class ControlPanelTimerFactory : ILnTimerFactory
    {
        public ILnTimer CreateTimer(int intervalMs, Action tick)
        {
            return new Timer(intervalMs, tick);
        }

        private class Timer : ILnTimer
        {
            private readonly DispatcherTimer _timer;

            public Timer(int intervalMs, Action tick)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(intervalMs) };
                _timer.Tick += (s, e) => tick();
            }

            public void Start() { _timer.Start(); }
            public void Stop() { _timer.Stop(); }
            public void Dispose() { _timer.Stop(); }
        }
    }
}
