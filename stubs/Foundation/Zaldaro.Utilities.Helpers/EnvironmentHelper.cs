// Stand-in for Zaldaro.Utilities.Helpers.EnvironmentHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Helpers
{
    public static class EnvironmentHelper
    {
        /// <summary>The number of logical processors of this machine.</summary>
        public static int NumberOfLogicalProcessors => Environment.ProcessorCount;
    }
}
