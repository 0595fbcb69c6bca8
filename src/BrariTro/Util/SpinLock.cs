/*
 * A lock that polls a flag, sleeping a fixed interval between tries instead of blocking in the
 * kernel. The flag has no owner, so any thread's Unlock releases it. A thread that calls Lock
 * again while holding it waits until some other thread unlocks.
 */
using System;
using System.Threading;

namespace BrariTro.Util
{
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

        /// <summary>
        /// 0 means free and 1 means held. It is an int because Interlocked works on int fields.
        /// </summary>
        private int locked;

        public SpinLock(long ticks)
        {
            WaitTicks = ticks;
            locked = 0;
        }

        public void Lock()
        {
            // Checks and sets the flag in one step, so only one waiting thread takes it.
            while (Interlocked.CompareExchange(ref locked, 1, 0) != 0)
            {
                // A zero interval only gives up the rest of the time slice, so waiting turns into
                // busy polling.
                Thread.Sleep(waitInterval);
            }
        }

        public void Unlock()
        {
            // Interlocked.Exchange is a full fence, so writes made while holding the lock are
            // visible to the next thread that takes it.
            Interlocked.Exchange(ref locked, 0);
        }


    }
}
