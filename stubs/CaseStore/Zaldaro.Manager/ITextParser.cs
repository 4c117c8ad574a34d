// Stand-in for Zaldaro.Manager.ITextParser, from an assembly that cannot be had here.
using System.IO;

namespace Zaldaro.Manager
{
    public interface ITextParser
    {
        string ParseFileContents(Stream stream, string mimeType);
    }
}
