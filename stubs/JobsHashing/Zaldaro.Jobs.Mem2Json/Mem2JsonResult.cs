// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonResult, from an assembly that cannot be had here.
// The outcome of converting one memory dump.
using System;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonResult
    {
        public string DumpFilePath { get; set; }

        public TimeSpan ExecutableDuration { get; set; }

        public string JsonArchivePath { get; set; }

        public string LogFilePath { get; set; }

        public bool Success { get; set; }
    }
}
