// Stand-in for DiscUtils.Reporting.IDiscUtilsReporter, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public interface IDiscUtilsReporter { }
}
