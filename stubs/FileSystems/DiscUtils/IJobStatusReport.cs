// Stand-in for DiscUtils.IJobStatusReport, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IJobStatusReport { }
}
