// Stand-in for Zaldaro.Data.DataStoreUsageHint, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Data
{
    public enum DataStoreUsageHint { }
}
