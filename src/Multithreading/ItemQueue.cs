/*
 * A Queue guarded by one monitor on the instance for producers and consumers. Enqueue blocks while
 * a bounded queue is full, and Dequeue or Peek block while it is empty; they wait without spinning
 * and log each hour they keep waiting. Stop wakes every waiter and makes later calls return at
 * once, with default(T) from Dequeue and Peek, until Resume. The explicit IItemQueue methods call
 * the base Queue directly, without the lock or any waiting.
 */
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Multithreading
{
    /// <summary>
    /// This class represents a queue with associated locks and 
    /// synchronization management
    /// 
    /// This class blocks the thread when provided with negative values 
    /// so that threads are kept in sleep rather than busy waiting
    /// </summary>
    public class ItemQueue<T> : Queue<T>, IItemQueue<T>
    {
        /// <summary>
        /// A queue size of INF disables the capacity check in Enqueue.
        /// </summary>
        internal const int INF = -1;
        /// <summary>
        /// The Monitor.Wait timeout; on expiry the thread only logs and waits again.
        /// </summary>
        private const int TIMEOUT = 3600000; // Wake up after every hour
        private readonly string _name;
        private readonly int _size;

        /// <summary>
        /// Counts threads blocked in Dequeue only; Peek waiters are not included.
        /// </summary>
        private int _numWaitingThreads;
        private bool _stopped;

        /// <summary>
        /// The consructor
        /// </summary>
        /// <param name="queueName">the queue name</param>
        /// <param name="queueSize">the size of the queue</param>
        internal ItemQueue(string queueName, int queueSize)
        {
            _name = queueName;
            _size = queueSize;
        }

        /// <summary>
        /// Hides Queue.Count to read it under the lock; the monitor is re-entrant, so calls from
        /// inside the locked methods do not deadlock.
        /// </summary>
        internal int Count
        {
            get
            {
                lock (this) { return base.Count; }
            }
        }

        internal int NumWaitingThreads
        {
            get
            {
                lock (this) { return _numWaitingThreads; }
            }
        }

        internal void Enqueue(T item)
        {
            // An item offered after Stop is dropped, not kept for later.
            if (_stopped)
            {
                Logger.Debug("The item will not be enqueued because the item queue has been stopped.");
                return;
            }

            lock (this)
            {
                if (_size != INF)
                {
                    // Loops because a wake-up does not guarantee space; another producer may have
                    // filled the slot first.
                    while (Count >= _size)
                    {
                        while (!Monitor.Wait(this, TIMEOUT))
                        {
                            var thread = Thread.CurrentThread.Name;
                            Logger.Debug(thread + " timed out waiting for enqueuing an item in " + _name + " Current queue size: " + _size);
                        }
                        
                        // A Stop during the wait drops the item.
                        if (_stopped)
                        {
                            return;
                        }
                    }
                }

                base.Enqueue(item);
                // Wakes one thread waiting on the monitor.
                Monitor.Pulse(this);
            }
        }

        internal void EnqueueNonBlocking(T item)
        {
            if (_stopped)
            {
                Logger.Debug("The item will not be enqueued because the item queue has been stopped.");
                return;
            }

            lock (this)
            {
                // Ignores the size limit, so the queue can grow past _size.
                base.Enqueue(item);
                Monitor.Pulse(this);
            }
        }

        internal T Dequeue()
        {
            var item = default(T);
            if (_stopped)
            {
                return item;
            }

            lock (this)
            {
                while (Count == 0)
                {
                    _numWaitingThreads++;
                    while (!Monitor.Wait(this, TIMEOUT))
                    {
                        var thread = Thread.CurrentThread.Name;
                        Logger.Debug(thread + " timed out waiting for dequeuing an item from " + _name);
                    }

                    _numWaitingThreads--;
                    
                    // Stop during the wait makes Dequeue return default(T), so callers must treat
                    // that as no item.
                    if (_stopped)
                    {
                        return item;
                    }
                }

                item = base.Dequeue();
                // Only the dequeue that takes the queue from full to one below full wakes
                // everyone. With _size 4, going from 4 to 3 releases producers blocked in Enqueue;
                // with INF, _size - 1 is -2 and never matches.
                if (Count == (_size - 1))
                {
                    Monitor.PulseAll(this);
                }
            }
            return item;
        }

    
        internal T Peek()
        {
            var item = default(T);
            if (_stopped)
            {
                return item;
            }

            lock (this)
            {
                while (Count == 0)
                {
                    while (!Monitor.Wait(this, TIMEOUT))
                    {
                        var thread = Thread.CurrentThread.Name;
                        Logger.Debug(thread + " timed out waiting for peeking an item from " + _name);
                    }

                    if (_stopped)
                    {
                        return item;
                    }

                    if (Count == (_size - 1))
                    {
                        Monitor.Pulse(this);
                    }
                }

                // Returns the head without removing it.
                item = base.Peek();
                Monitor.Pulse(this);
            }
            return item;
        }

        internal void Stop()
        {
            lock (this)
            {
                _stopped = true;
                // Releases every thread waiting in Enqueue, Dequeue or Peek; each then sees
                // _stopped and returns.
                Monitor.PulseAll(this);
            }
        }

        internal void Resume()
        {
            lock (this)
            {
                // Does not pulse; it only lets later calls proceed normally.
                _stopped = false;
            }
        }

        void IItemQueue<T>.Clear()
        {
            Clear();
        }

        void IItemQueue<T>.CopyTo(T[] array, int arrayIndex)
        {
            base.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Unlike the internal Enqueue, this neither locks, blocks on a full queue nor pulses
        /// waiters.
        /// </summary>
        void IItemQueue<T>.Enqueue(T item)
        {
            base.Enqueue(item);
        }

        T IItemQueue<T>.Dequeue()
        {
            return base.Dequeue();
        }

        T IItemQueue<T>.Peek()
        {
            return base.Peek();
        }

        bool IItemQueue<T>.Contains(T item)
        {
            return base.Contains(item);
        }

        /// <summary>
        /// Obtains a snapshot of the queue and return it as an array
        /// </summary>
        /// <returns></returns>
        T[] IItemQueue<T>.ToArray()
        {
            return ToArray();
        }

        void IItemQueue<T>.TrimExcess()
        {
            TrimExcess();
        }
    }
}
