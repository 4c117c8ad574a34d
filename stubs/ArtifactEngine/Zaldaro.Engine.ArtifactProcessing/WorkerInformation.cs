// Stand-in for Zaldaro.Engine.ArtifactProcessing.WorkerInformation, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class WorkerInformation { }
}
