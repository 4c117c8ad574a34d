// Stand-in for Zaldaro.AtlasIntegration.Api.Case, from an assembly that cannot be had here.
// A server case: the server assigns Id, Title and Url; UpdatedMetadata carries the changes sent to it.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class Case
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        /// <summary>The metadata the server holds.</summary>
        public CaseMetadata Metadata { get; set; } = new CaseMetadata();

        /// <summary>The metadata to send on create or update; null leaves the stored metadata as it is.</summary>
        public CaseMetadata UpdatedMetadata { get; set; }

        public int? CreatedById { get; set; }
    }
}
