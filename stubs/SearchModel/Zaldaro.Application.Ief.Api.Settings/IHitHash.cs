// Stand-in for Zaldaro.Application.Ief.Api.Settings.IHitHash, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    /// <summary>A stored hit's deduplication hash.</summary>
    public interface IHitHash
    {
        string Hash { get; }
    }
}
