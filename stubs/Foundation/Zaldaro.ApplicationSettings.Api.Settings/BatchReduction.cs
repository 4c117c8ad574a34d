// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.BatchReduction, from an assembly that cannot be had here.
using System;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public class BatchReduction<T1, T2> { }
}
