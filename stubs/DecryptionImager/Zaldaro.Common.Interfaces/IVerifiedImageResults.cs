// Stand-in for Zaldaro.Common.Interfaces.IVerifiedImageResults, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// The hash results of one file of an image.
    /// </summary>
    public interface IVerifiedImageResults
    {
        string FileName { get; }

        IReadOnlyCollection<IVerifiedImageHashResult> HashResults { get; }
    }
}
