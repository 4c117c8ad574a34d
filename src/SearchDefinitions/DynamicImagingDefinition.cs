using Zaldaro.Imager.Application.ActivityLogging;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Controls.Api;
using System;
using Zaldaro.AtlasIntegration.Api;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Represents an evidence source that needs to be acquired
    /// </summary>
    public sealed class DynamicImagingDefinition
    {
        /// <summary>
        /// Convenience overload for sources that have no associated Atlas item.
        /// </summary>
        public DynamicImagingDefinition(Guid id, IEvidenceSourceController controller, Axiom.Platform.Api.Platform platform,
            string evidenceNumber)
            : this(id, controller, platform, evidenceNumber, null)
        {
        }

        public DynamicImagingDefinition(Guid id, IEvidenceSourceController controller, Axiom.Platform.Api.Platform platform,
            string evidenceNumber, Item locationAtlasItem)
        {
            Id = id;
            Controller = controller;
            Platform = platform;
            // Only the evidence number is set; the other metadata fields remain empty until filled
            // in elsewhere.
            MetaData = new ImageMetadata { EvidenceNumber = evidenceNumber };
            AtlasItem = locationAtlasItem;
        }

        public Guid Id { get; }

        public IEvidenceSourceController Controller { get; }

        public Axiom.Platform.Api.Platform Platform { get; }

        public ImageMetadata MetaData { get; }

        public Item AtlasItem { get; }
    }
}
