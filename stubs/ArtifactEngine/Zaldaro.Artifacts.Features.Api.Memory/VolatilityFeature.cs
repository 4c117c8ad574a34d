// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.VolatilityFeature, from an assembly that cannot be had here.
// Runs plugins (the memory hunters' scans) over a memory image in a bounded set of instance slots, each with a time limit.
using System;
using System.IO;
using System.Threading;
using Zaldaro.Volatility.Models;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public class VolatilityFeature : IVolatilityFeature
    {
        private readonly bool[] _slots;
        private readonly SemaphoreSlim _free;
        private readonly TimeSpan _timeout;

        /// <param name="profile">The memory profile chosen for the image (kept for the plugins; may be null).</param>
        /// <param name="numberOfResolutions">How many plugins (selected memory artifacts) will run.</param>
        /// <param name="timeoutSeconds">Time limit of one plugin run.</param>
        public VolatilityFeature(IMemoryProfile profile, int numberOfResolutions, int timeoutSeconds)
        {
            if (timeoutSeconds <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(timeoutSeconds), "The plugin timeout must be positive.");
            }

            Profile = profile;
            MaxInstances = Math.Max(1, Math.Min(Math.Max(1, numberOfResolutions), Environment.ProcessorCount));
            _slots = new bool[MaxInstances];
            _free = new SemaphoreSlim(MaxInstances, MaxInstances);
            _timeout = TimeSpan.FromSeconds(Math.Min(timeoutSeconds, int.MaxValue / 1000));
        }

        public event EventHandler<VolatilityInstanceEventArgs> OnStarted;

        public event EventHandler<VolatilityInstanceEventArgs> OnDone;

        public IMemoryProfile Profile { get; }

        public int MaxInstances { get; }

        public void RunPlugin(string pluginName, string imagePath, Action<Stream, CancellationToken> plugin, CancellationToken cancellationToken)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }

            if (!File.Exists(imagePath))
            {
                throw new FileNotFoundException("The memory image does not exist.", imagePath);
            }

            _free.Wait(cancellationToken);
            int slot = TakeSlot();
            try
            {
                OnStarted?.Invoke(this, new VolatilityInstanceEventArgs(slot, pluginName));
                using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                using (var image = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    timeout.CancelAfter(_timeout);
                    plugin(image, timeout.Token);
                }
            }
            finally
            {
                ReleaseSlot(slot);
                _free.Release();
                OnDone?.Invoke(this, new VolatilityInstanceEventArgs(slot, pluginName));
            }
        }

        private int TakeSlot()
        {
            lock (_slots)
            {
                for (int i = 0; i < _slots.Length; i++)
                {
                    if (!_slots[i])
                    {
                        _slots[i] = true;
                        return i;
                    }
                }
            }

            throw new InvalidOperationException("No free plugin instance slot although the semaphore granted one.");
        }

        private void ReleaseSlot(int slot)
        {
            lock (_slots)
            {
                _slots[slot] = false;
            }
        }
    }
}
