// Stand-in for Zaldaro.Artifacts.Hits.CappedConcurrentQueue, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Hits
{
    public class CappedConcurrentQueue<T> { }
}
