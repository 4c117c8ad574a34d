// Stand-in for Zaldaro.Artifacts.Hits.ScanArtifactRecord, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Hits
{
    public class ScanArtifactRecord { }
}
