// Stand-in for Zaldaro.Features.IFeatureManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Features
{
    public interface IFeatureManager
    {
        /// <summary>The feature flag with the id; an unknown id gives a disabled flag, never null.</summary>
        IFeatureFlag this[Guid featureId] { get; }

        bool IsOpen { get; }

        /// <summary>Reads the flags from their source.</summary>
        void Open();
    }
}
