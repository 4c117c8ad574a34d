// Stand-in for DiscUtils.Reporting.MathHelper, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Reporting
{
    public static class MathHelper { }
}
