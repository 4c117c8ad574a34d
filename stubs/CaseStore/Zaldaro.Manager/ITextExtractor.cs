// Stand-in for Zaldaro.Manager.ITextExtractor, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Manager
{
    /// <summary>Extracts the indexable text of content of the MIME types it supports.</summary>
    public interface ITextExtractor
    {
        IEnumerable<string> SupportedMimeTypes { get; }

        string ParseFileContents(Stream stream, string mimeType);
    }
}
