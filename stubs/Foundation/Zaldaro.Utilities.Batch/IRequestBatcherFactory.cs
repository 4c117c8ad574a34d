// Stand-in for Zaldaro.Utilities.Batch.IRequestBatcherFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Batch
{
    public interface IRequestBatcherFactory { }
}
