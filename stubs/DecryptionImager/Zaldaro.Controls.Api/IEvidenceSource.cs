// Stand-in for Zaldaro.Controls.Api.IEvidenceSource, from an assembly that cannot be had here.
using System;
using Zaldaro.Utilities.Helpers.FileRepresentations;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// One acquired piece of evidence: an image file or a folder, and the path to search inside it.
    /// </summary>
    public interface IEvidenceSource
    {
        EvidenceSourceResultType Type { get; }

        string FilePath { get; }

        string FolderPath { get; }

        string SearchPathWithinFile { get; }
    }
}
