// Stand-in for DiscUtils.Reporting.ActionStartedReport, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public class ActionStartedReport { }
}
