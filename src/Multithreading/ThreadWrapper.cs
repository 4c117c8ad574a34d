/*
 * Forwards start, join, abort and state queries to a single Thread so callers can work through
 * IThreadWrapper. WorkerThreadFactory.CreateThreadWrapper builds one around a new, unstarted
 * thread.
 */
using System;
using System.Threading;

namespace Zaldaro.Engine.Common.Multithreading
{
    public sealed class ThreadWrapper : IThreadWrapper
    {
        private readonly Thread _thread;

        public ThreadWrapper(Thread thread)
        {
            _thread = thread;
        }

        public bool IsAlive => _thread.IsAlive;

        public ThreadState ThreadState => _thread.ThreadState;

        public void Abort()
        {
            _thread.Abort();
        }

        public void Start()
        {
            _thread.Start();
        }

        public bool Join(TimeSpan timeout)
        {
            return _thread.Join(timeout);
        }

        public bool Join(int timeoutMilliseconds)
        {
            return _thread.Join(timeoutMilliseconds);
        }
    }
}
