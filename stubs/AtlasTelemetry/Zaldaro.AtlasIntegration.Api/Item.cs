// Stand-in for Zaldaro.AtlasIntegration.Api.Item, from an assembly that cannot be had here.
// An evidence item of a server case; the server assigns Id and Title.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class Item
    {
        public Item(int caseId)
        {
            CaseId = caseId;
        }

        public int Id { get; set; }

        public int CaseId { get; }

        public string Title { get; set; }

        /// <summary>The metadata the server holds.</summary>
        public ItemMetadata Metadata { get; set; } = new ItemMetadata();

        /// <summary>The metadata to send on create or update; null leaves the stored metadata as it is.</summary>
        public ItemMetadata UpdatedMetadata { get; set; }

        public int? CreatedById { get; set; }
    }
}
