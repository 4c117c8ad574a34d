/*
 * Creates named threads with the invariant current culture, either as a plain Thread, which
 * WorkerThread uses, or wrapped in a ThreadWrapper. Neither method starts the thread.
 */
using System;
using System.Globalization;
using System.Threading;

namespace Zaldaro.Engine.Common.Multithreading
{
    public sealed class WorkerThreadFactory : IWorkerThreadFactory
    {
        public Thread CreateThread(Action work, string name)
        {
            return new Thread(() => work()) { Name = name, CurrentCulture = CultureInfo.InvariantCulture };
        }

        public IThreadWrapper CreateThreadWrapper(Action work, string name)
        {
            var thread = new Thread(() => work()) { Name = name, CurrentCulture = CultureInfo.InvariantCulture };
            return new ThreadWrapper(thread);
        }
    }
}
