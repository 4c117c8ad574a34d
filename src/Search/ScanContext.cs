/*
 * Holds a scan's start time and output folder as values fixed at construction.
 */
using System;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class ScanContext : IScanContext
    {
        public ScanContext(DateTime startTime, string outputFolder)
        {
            StartTime = startTime;
            OutputFolder = outputFolder;
        }

        public DateTime StartTime { get; }

        public string OutputFolder { get; }
    }
}
