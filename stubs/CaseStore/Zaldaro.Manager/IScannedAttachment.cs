// Stand-in for Zaldaro.Manager.IScannedAttachment, from an assembly that cannot be had here.
using System.IO;

namespace Zaldaro.Manager
{
    /// <summary>Content that goes with a hit fragment (a picture, a document...).</summary>
    public interface IScannedAttachment
    {
        string MimeType { get; }

        /// <summary>A new stream over the content, or null when there is none.</summary>
        Stream GetContentAsStream();
    }
}
