// Stand-in for DiscUtils.Reporting.DiscUtilsReporter, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public class DiscUtilsReporter { }
}
