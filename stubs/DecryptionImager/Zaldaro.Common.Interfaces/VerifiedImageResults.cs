// Stand-in for Zaldaro.Common.Interfaces.VerifiedImageResults, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// The hash results of one image file.
    /// </summary>
    public class VerifiedImageResults : IVerifiedImageResults
    {
        public VerifiedImageResults(string fileName, IEnumerable<IVerifiedImageHashResult> hashResults)
        {
            FileName = fileName;
            HashResults = hashResults.ToList();
        }

        public string FileName { get; }

        public IReadOnlyCollection<IVerifiedImageHashResult> HashResults { get; }
    }
}
