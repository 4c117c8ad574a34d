// Stand-in for Zaldaro.Controls.Api.EvidenceSource, from an assembly that cannot be had here.
using System;
using Zaldaro.Utilities.Helpers.FileRepresentations;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// Plain evidence source data.
    /// </summary>
    public class EvidenceSource : IEvidenceSource
    {
        public EvidenceSource(EvidenceSourceResultType type, string filePath, string folderPath, string searchPathWithinFile)
        {
            Type = type;
            FilePath = filePath;
            FolderPath = folderPath;
            SearchPathWithinFile = searchPathWithinFile ?? string.Empty;
        }

        public EvidenceSourceResultType Type { get; }

        public string FilePath { get; }

        public string FolderPath { get; }

        public string SearchPathWithinFile { get; }
    }
}
