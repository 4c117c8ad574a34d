/*
 * Converts legacy source types. Clone becomes DigitalClone, and the other four mapped types stay
 * the same. Any unmapped type becomes Unknown; for example, File and Directory give Unknown.
 */
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class SourceTypeHelper : ISourceTypeHelper
    {
        private static readonly IReadOnlyDictionary<SourceType, SourceType> LegacyToNewSourceTypes = new Dictionary<SourceType, SourceType>
        {
            { SourceType.RootContainer, SourceType.RootContainer },
            { SourceType.RemoteImage, SourceType.RemoteImage },
            { SourceType.Clone, SourceType.DigitalClone },
            { SourceType.Image, SourceType.Image },
            { SourceType.PhysicalDisk, SourceType.PhysicalDisk },
        };

        public SourceType ConvertSourceType(SourceType legacySourceType)
        {
            if (LegacyToNewSourceTypes.ContainsKey(legacySourceType))
            {
                return LegacyToNewSourceTypes[legacySourceType];
            }

            return SourceType.Unknown;
        }
    }
}
