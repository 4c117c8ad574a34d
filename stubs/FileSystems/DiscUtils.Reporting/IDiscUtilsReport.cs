// Stand-in for DiscUtils.Reporting.IDiscUtilsReport, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public interface IDiscUtilsReport { }
}
