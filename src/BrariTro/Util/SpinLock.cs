using System;
using System.Threading;

namespace BrariTro.Util
{
    /// <summary>
    /// Waits by sleeping WaitTicks between checks instead of spinning. Unlock just clears the flag,
    /// so each Lock must be paired with one Unlock.
    /// </summary>
    public class SpinLock
    {
        private TimeSpan waitInterval;
        public long WaitTicks
        {
            get
            {
                return waitInterval.Ticks;
            }
            set
            {
                waitInterval = TimeSpan.FromTicks(value);
            }
        }

        private volatile bool locked;

        public SpinLock(long ticks)
        {
            WaitTicks = ticks;
            locked = false;
        }

        public void Lock()
        {
            while (locked)
            {
                Thread.Sleep(waitInterval);
            }
            locked = true;
        }

        public void Unlock()
        {
            locked = false;
        }


    }
}
