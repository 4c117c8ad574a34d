// Stand-in for Zaldaro.Imager.Application.ActivityLogging.ImageMetadata, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Application.ActivityLogging
{
    /// <summary>
    /// What the examiner records about an image.
    /// </summary>
    public class ImageMetadata
    {
        public string Description { get; set; }

        public string ExaminerName { get; set; }

        public string EvidenceNumber { get; set; }
    }
}
