// Stand-in for Zaldaro.Artifacts.Api.Hits.HitStatus, from an assembly that cannot be had here.
// The state of a queued engine hit.
using System;

namespace Zaldaro.Artifacts.Api.Hits
{
    public enum HitStatus
    {
        Ok = 0,
        SourceMissing,
        Requeued,
    }
}
