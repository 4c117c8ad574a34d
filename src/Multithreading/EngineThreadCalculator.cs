/*
 * Picks a worker thread count from the preferred number, the logical processor count and physical
 * memory, never below one.
 */
using System;
using Microsoft.VisualBasic.Devices;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class EngineThreadCalculator
    {
        protected EngineThreadCalculator()
        {
        }

        public static int CalculateNumThreads(int preferredNumberOfThreads)
        {
            var numLogicalProcessors = EnvironmentHelper.NumberOfLogicalProcessors;
            Logger.Info("Number of logical CPUs: " + numLogicalProcessors);

            // Zero or negative means use every logical processor; a positive preference is capped
            // by the processor count, so 32 on an 8-CPU machine gives 8.
            var numThreads = preferredNumberOfThreads <= 0
                ? numLogicalProcessors
                : Math.Min(preferredNumberOfThreads, numLogicalProcessors);

            try
            {
                var ci = new ComputerInfo();

                var ram = ci.TotalPhysicalMemory;
                Logger.Info("Memory available on the system: " + ram + " bytes");

                // Make sure that the amount of memory we will take will definitely be available: give a 8MB per thread
                numThreads = Math.Min(numThreads, (int) (ram/(4ul*(1ul << 21))));
            }
            catch (Exception ex)
            {
                // Without memory data, the processor-based count is used unchanged.
                Logger.Info("Could not retrieve amount of memory available on the system", ex);
            }

            numThreads = Math.Max(numThreads, 1);
            return numThreads;
        }
    }
}
