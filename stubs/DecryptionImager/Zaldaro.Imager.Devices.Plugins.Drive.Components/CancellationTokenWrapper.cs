// Stand-in for Zaldaro.Imager.Devices.Plugins.Drive.Components.CancellationTokenWrapper, from an assembly that cannot be had here.
using System;
using System.Threading;
using Zaldaro.Threading.Tasks;

namespace Zaldaro.Imager.Devices.Plugins.Drive.Components
{
    /// <summary>
    /// An ICancellationToken over a framework CancellationToken.
    /// </summary>
    public sealed class CancellationTokenWrapper : ICancellationToken
    {
        public CancellationTokenWrapper(CancellationToken token)
        {
            Token = token;
        }

        public CancellationToken Token { get; }

        public bool IsCancellationRequested => Token.IsCancellationRequested;

        public void ThrowIfCancellationRequested() => Token.ThrowIfCancellationRequested();
    }
}
