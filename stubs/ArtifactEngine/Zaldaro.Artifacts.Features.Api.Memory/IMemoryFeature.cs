// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.IMemoryFeature, from an assembly that cannot be had here.
// Runs memory-analysis plugins over a memory image, a bounded number at a time.
using System;
using System.IO;
using System.Threading;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public interface IMemoryFeature
    {
        /// <summary>How many plugins may run at once.</summary>
        int MaxInstances { get; }

        /// <summary>Opens the image read-only and runs the plugin on it in a free instance slot.</summary>
        void RunPlugin(string pluginName, string imagePath, Action<Stream, CancellationToken> plugin, CancellationToken cancellationToken);
    }
}
