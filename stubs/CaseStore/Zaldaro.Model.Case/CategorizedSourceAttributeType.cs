// Stand-in for Zaldaro.Model.Case.CategorizedSourceAttributeType, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Model.Case
{
    public class CategorizedSourceAttributeType : ICategorizedSourceAttributeType
    {
        public CategorizedSourceAttributeType(SourceAttributeType type, SourceAttributeCategories category, string value)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Category = category;
            Value = value;
        }

        public CategorizedSourceAttributeType(SourceAttributeType type, SourceAttributeCategories category, byte[] value)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Category = category;
            Value = value;
        }

        public SourceAttributeType Type { get; }

        public SourceAttributeCategories Category { get; }

        public object Value { get; }
    }
}
