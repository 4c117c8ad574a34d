// Stand-in for DiscUtils.Sources.Attributes.DiscUtilsSourceAttribute, from an assembly that cannot be had here.
// An attribute a file system gives one of its entries (its size, attributes, times...), its value as text
// (times in ISO 8601, UTC). It is not stored yet, so its source id is the empty id.
using System;
using System.Globalization;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace DiscUtils.Sources.Attributes
{
    public sealed class DiscUtilsSourceAttribute : ISourceAttribute
    {
        public DiscUtilsSourceAttribute(ISourceAttributeType type, string value)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Value = value;
        }

        public SourceTypeId SourceId => SourceTypeId.Empty;

        public ISourceAttributeType Type { get; }

        public string Name => Type.ToString();

        public string Value { get; }

        public static DiscUtilsSourceAttribute Of(ISourceAttributeType type, DateTime value)
        {
            return new DiscUtilsSourceAttribute(type, value.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));
        }

        public static DiscUtilsSourceAttribute Of(ISourceAttributeType type, long value)
        {
            return new DiscUtilsSourceAttribute(type, value.ToString(CultureInfo.InvariantCulture));
        }

        public override string ToString() => Name + "=" + Value;
    }
}
