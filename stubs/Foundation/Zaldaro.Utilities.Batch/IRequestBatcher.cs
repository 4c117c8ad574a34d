// Stand-in for Zaldaro.Utilities.Batch.IRequestBatcher, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Batch
{
    public interface IRequestBatcher<T1, T2> { }
}
