// Stand-in for Zaldaro.Artifacts.Api.Hunters.IHunter, from an assembly that cannot be had here.
// Finds an artifact's hits in what a context offers.
using System;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Artifacts.Searching;

namespace Zaldaro.Artifacts.Api.Hunters
{
    public interface IHunter
    {
        PlatformIds Platform { get; }

        void Register(IRegistrar registrar);

        void Hunt(IContext context, CancellationToken cancellationToken);
    }
}
