// Stand-in for Zaldaro.Utilities.Helpers.FileRepresentations.EvidenceSourceResultType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Helpers.FileRepresentations
{
    /// <summary>What an evidence source turned out to be.</summary>
    public enum EvidenceSourceResultType
    {
        Image,
        EncryptedImage,
        Folder,
        VMImageFile
    }
}
