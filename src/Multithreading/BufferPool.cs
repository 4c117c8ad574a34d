/*
 * Recycles fixed-size byte arrays under one lock so callers can take a buffer with Get and hand it
 * back with Free instead of allocating each time. Get reuses a queued array or allocates a new one
 * when the queue is empty, so it never waits, and the cap only limits how many spare arrays are
 * kept.
 */
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class BufferPool
    {
        private int _maxNumBuffers;
        private int _bufferSize;

        private Queue<byte[]> _pool = new Queue<byte[]>();
        private object _lock = new object();

        public BufferPool(int maxNum, int bufSize, bool preallocate = false)
        {
            _maxNumBuffers = maxNum;
            _bufferSize = bufSize;

            if (preallocate)
            {
                // Preallocation fills the pool up to the cap; for example, maxNum 4 and bufSize
                // 4096 queue four 4096-byte arrays at once.
                for (var i = 0; i < _maxNumBuffers; i++)
                {
                    _pool.Enqueue(new byte[_bufferSize]);
                }
            }
        }

        internal int BufferSize => _bufferSize;

        internal int MaxNumBuffers
        {
            get
            {
                lock (_lock)
                {
                    return _maxNumBuffers;
                }
            }
            set
            {
                lock (_lock)
                {
                    // Lowering the cap does not trim arrays already queued; it only stops Free
                    // from adding more until the count drops below the new value.
                    _maxNumBuffers = value;
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _pool.Clear();
            }
        }

        public byte[] Get()
        {
            lock (_lock)
            {
                if(_pool.Count > 0)
                {
                    return _pool.Dequeue();
                }
                else
                {
                    return new byte[_bufferSize];
                }
            }
        }

        public void Free(byte[] buffer)
        {
            lock (_lock)
            {
                //We only add the buffer to the pool if certain conditions apply
                if (_pool.Count < _maxNumBuffers && buffer != null && buffer.Length == _bufferSize)
                {
                    // Reached only for a non-null array of exactly BufferSize while fewer than
                    // MaxNumBuffers are queued; anything else is left for the garbage collector,
                    // so queued arrays always have the pool's size.
                    _pool.Enqueue(buffer);
                }
            }
        }
    }
}
