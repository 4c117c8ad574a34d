// Stand-in for DiscUtils.Reporting.ActionProgressReport, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public class ActionProgressReport { }
}
