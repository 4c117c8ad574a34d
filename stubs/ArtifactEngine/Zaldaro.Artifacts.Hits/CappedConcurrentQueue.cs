// Stand-in for Zaldaro.Artifacts.Hits.CappedConcurrentQueue, from an assembly that cannot be had here.
// A concurrent FIFO queue that refuses new items while it holds its capacity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Zaldaro.Artifacts.Hits
{
    public class CappedConcurrentQueue<T> : IProducerConsumerCollection<T>
    {
        private readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
        private readonly int _capacity;
        private int _count;

        public CappedConcurrentQueue(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity), "The capacity must be positive.");
            }

            _capacity = capacity;
        }

        public int Capacity => _capacity;

        public int Count => Volatile.Read(ref _count);

        public bool IsSynchronized => false;

        public object SyncRoot => throw new NotSupportedException("A concurrent queue has no sync root.");

        /// <summary>False while the queue is full.</summary>
        public bool TryAdd(T item)
        {
            while (true)
            {
                int count = Volatile.Read(ref _count);
                if (count >= _capacity)
                {
                    return false;
                }

                if (Interlocked.CompareExchange(ref _count, count + 1, count) == count)
                {
                    _queue.Enqueue(item);
                    return true;
                }
            }
        }

        public bool TryTake(out T item)
        {
            if (_queue.TryDequeue(out item))
            {
                Interlocked.Decrement(ref _count);
                return true;
            }

            return false;
        }

        public T[] ToArray() => _queue.ToArray();

        public void CopyTo(T[] array, int index) => _queue.CopyTo(array, index);

        void ICollection.CopyTo(Array array, int index) => ((ICollection)_queue).CopyTo(array, index);

        public IEnumerator<T> GetEnumerator() => _queue.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
