// Stand-in for the stopwatch of Zaldaro.Engine.Profiling, from an assembly that cannot be had here.
// Wall-clock time comes from System.Diagnostics.Stopwatch. Thread time is the CPU time of the calling thread, read
// with clock_gettime(CLOCK_THREAD_CPUTIME_ID) on Linux; where that call is missing, or when a measurement is stopped
// on another thread than the one that started it, the segment's wall-clock time stands in for it.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace Zaldaro.Engine.Profiling
{
    public sealed class ExecutionStopwatch : IExecutionStopwatch
    {
        private readonly object _lock = new object();
        private readonly Stopwatch _wallClock = new Stopwatch();
        private TimeSpan _threadTime;
        private TimeSpan _segmentStartWall;
        private TimeSpan? _segmentStartThreadTime;
        private int _segmentThreadId;

        public TimeSpan ElapsedWallClockTimeSpan
        {
            get { lock (_lock) { return _wallClock.Elapsed; } }
        }

        /// <summary>The thread time of the finished segments, plus the running one when read on its own thread.</summary>
        public TimeSpan ElapsedThreadExecutionTimeSpan
        {
            get
            {
                lock (_lock)
                {
                    return _wallClock.IsRunning ? _threadTime + CurrentSegmentThreadTime() : _threadTime;
                }
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_wallClock.IsRunning)
                {
                    return;
                }
                _wallClock.Start();
                BeginSegment();
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (!_wallClock.IsRunning)
                {
                    return;
                }
                _threadTime += CurrentSegmentThreadTime();
                _wallClock.Stop();
            }
        }

        public void Restart()
        {
            lock (_lock)
            {
                _wallClock.Reset();
                _threadTime = TimeSpan.Zero;
                _wallClock.Start();
                BeginSegment();
            }
        }

        private void BeginSegment()
        {
            _segmentStartWall = _wallClock.Elapsed;
            _segmentThreadId = Thread.CurrentThread.ManagedThreadId;
            _segmentStartThreadTime = ThreadCpuTime.TryGetCurrent();
        }

        private TimeSpan CurrentSegmentThreadTime()
        {
            if (_segmentStartThreadTime.HasValue && _segmentThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                var now = ThreadCpuTime.TryGetCurrent();
                if (now.HasValue && now.Value >= _segmentStartThreadTime.Value)
                {
                    return now.Value - _segmentStartThreadTime.Value;
                }
            }
            return _wallClock.Elapsed - _segmentStartWall;
        }

        /// <summary>The CPU time of the calling thread, where the system tells it.</summary>
        private static class ThreadCpuTime
        {
            private const int ClockThreadCpuTimeId = 3;
            private static bool _unavailable = Environment.OSVersion.Platform != PlatformID.Unix;

            [StructLayout(LayoutKind.Sequential)]
            private struct Timespec
            {
                public IntPtr Seconds;
                public IntPtr Nanoseconds;
            }

            [DllImport("libc", EntryPoint = "clock_gettime")]
            private static extern int ClockGetTime(int clockId, out Timespec time);

            public static TimeSpan? TryGetCurrent()
            {
                if (_unavailable)
                {
                    return null;
                }
                try
                {
                    if (ClockGetTime(ClockThreadCpuTimeId, out var time) != 0)
                    {
                        return null;
                    }
                    var ticks = (long)time.Seconds * TimeSpan.TicksPerSecond + (long)time.Nanoseconds / 100;
                    return TimeSpan.FromTicks(ticks);
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    _unavailable = true;
                    return null;
                }
            }
        }
    }
}
