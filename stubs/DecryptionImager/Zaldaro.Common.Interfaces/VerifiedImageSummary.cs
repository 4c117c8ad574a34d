// Stand-in for Zaldaro.Common.Interfaces.VerifiedImageSummary, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// The verification of an image; verified when every hash of every file matches.
    /// </summary>
    public class VerifiedImageSummary : IVerifiedImageSummary
    {
        public VerifiedImageSummary(string imagePath, DateTime startDateTime, DateTime endDateTime, IEnumerable<IVerifiedImageResults> imageResults)
        {
            ImagePath = imagePath;
            StartDateTime = startDateTime;
            EndDateTime = endDateTime;
            ImageResults = imageResults.ToList();
        }

        public string EvidenceNumber { get; set; }

        public string ImagePath { get; }

        public DateTime StartDateTime { get; }

        public DateTime EndDateTime { get; }

        public IReadOnlyCollection<IVerifiedImageResults> ImageResults { get; }

        public bool Verified => ImageResults.Count > 0
            && ImageResults.All(r => r.HashResults.Count > 0 && r.HashResults.All(h => h.Verified));
    }
}
