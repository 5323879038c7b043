using System;
using System.Threading;

namespace pclibCS
{
    /// <summary>
    /// A periodic timer the protocol layer uses (keep-alive); Start and Stop may be called repeatedly.
    /// </summary>
    public interface ILnTimer : IDisposable
    {
        void Start();
        void Stop();
    }

    /// <summary>
    /// Creates the timers of the protocol layer, so that a program can make them tick on its own
    /// thread (a WPF program on its dispatcher).
    /// </summary>
    public interface ILnTimerFactory
    {
        ILnTimer CreateTimer(int intervalMs, Action tick);
    }

    /// <summary>
    /// Default factory: timers that tick on the thread pool.
    /// </summary>
    public class LnTimerFactory : ILnTimerFactory
    {
        public ILnTimer CreateTimer(int intervalMs, Action tick)
        {
            return new PoolTimer(intervalMs, tick);
        }

        private class PoolTimer : ILnTimer
        {
            private readonly Timer _timer;
            private readonly int _interval;

            public PoolTimer(int interval, Action tick)
            {
                _interval = interval;
                _timer = new Timer(state => tick(), null, Timeout.Infinite, Timeout.Infinite);
            }

            public void Start() { _timer.Change(_interval, _interval); }
            public void Stop() { _timer.Change(Timeout.Infinite, Timeout.Infinite); }
            public void Dispose() { _timer.Dispose(); }
        }
    }
}
