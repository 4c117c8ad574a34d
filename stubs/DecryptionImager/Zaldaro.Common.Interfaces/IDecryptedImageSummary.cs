// Stand-in for Zaldaro.Common.Interfaces.IDecryptedImageSummary, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// A decrypted source for the case report: what was decrypted, where the result is, the
    /// passwords or keys used, and the encryption type.
    /// </summary>
    public interface IDecryptedImageSummary
    {
        string Input { get; }

        string OutputPath { get; }

        IReadOnlyCollection<string> Details { get; }

        string Type { get; }
    }
}
