// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonJobParameters, from an assembly that cannot be had here.
// One memory dump to convert: where it is, where the output and temporary files go, and the options.
using Zaldaro.Logging;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonJobParameters
    {
        public string OutputDirectory { get; set; }

        public string TemporaryFileDirectory { get; set; }

        public string DumpFilePath { get; set; }

        /// <summary>The search definition the dump belongs to.</summary>
        public string ParentGuid { get; set; }

        public ILogger Logger { get; set; }

        public string[] YaraRuleFiles { get; set; }

        /// <summary>Whether the MFT is extracted as well.</summary>
        public bool Mft { get; set; }
    }
}
