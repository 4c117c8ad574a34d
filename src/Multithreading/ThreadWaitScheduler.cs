using System;

namespace Zaldaro.Engine.Common.Multithreading
{
    /// <summary>
    /// Spreads thread wake-ups so that they are at least _staggerSize milliseconds apart.
    /// </summary>
    internal sealed class ThreadWaitScheduler
    {
        private readonly object _lock;
        private readonly double _staggerSize;
        private DateTime _lastSet;

        public ThreadWaitScheduler(double staggerSize)
        {
            _lastSet = DateTime.UtcNow;
            _staggerSize = staggerSize;
            _lock = new object();
        }

        /// <summary>
        /// Returns the wait in milliseconds. With a 100ms stagger, three calls at once return 100,
        /// about 200 and about 300.
        /// </summary>
        public int Get()
        {
            lock (_lock)
            {
                //If we have passed the last scheduling time, we schedule the next scheduling time and return the stagger size in ms
                if (DateTime.UtcNow >= _lastSet)
                {
                    _lastSet = DateTime.UtcNow.AddMilliseconds(_staggerSize);
                    return (int) _staggerSize;
                }

                //Increment the next scheduling time by the stagger size so the same thread won't schedule ahead
                _lastSet = _lastSet.AddMilliseconds(_staggerSize);
                //The thread can wait the difference in ms between the last recorded scheduling time and now
                return (int) (_lastSet - DateTime.UtcNow).TotalMilliseconds;
            }
        }
    }
}
