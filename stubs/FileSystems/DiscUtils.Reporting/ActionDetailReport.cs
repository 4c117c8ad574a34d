// Stand-in for DiscUtils.Reporting.ActionDetailReport, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public class ActionDetailReport { }
}
