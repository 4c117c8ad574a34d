// Stand-in for Zaldaro.Artifacts.Api.Properties.HuntStatus, from an assembly that cannot be had here.
// The hunt statuses the engine reports.
using System;
using Zaldaro.Artifacts.Api.Metadata.Ids;

namespace Zaldaro.Artifacts.Api.Properties
{
    public static class HuntStatus
    {
        /// <summary>A parser recognised the whole file, so carving it adds nothing.</summary>
        public static readonly HuntStatusId SkipCarvingCompletely = new HuntStatusId(new Guid("7d0c5a52-4f1e-4b43-9a63-2f0d8a4c1e01"), nameof(SkipCarvingCompletely));

        /// <summary>At least one hit was found while parsing.</summary>
        public static readonly HuntStatusId HitsFound = new HuntStatusId(new Guid("7d0c5a52-4f1e-4b43-9a63-2f0d8a4c1e02"), nameof(HitsFound));
    }
}
