// Stand-in for DiscUtils.Sources.Attributes.DiscUtilsSourceAttributeType, from an assembly that cannot be had here.
// One kind of attribute a file system gives its entries: a name, a stable id, and its categories.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils.Sources.Attributes
{
    public sealed class DiscUtilsSourceAttributeType : ISourceAttributeType
    {
        public DiscUtilsSourceAttributeType(string name, Guid id, params SourceAttributeCategories[] categories)
        {
            Name = name;
            Id = id;
            Categories = categories.ToList();
        }

        public string Name { get; }

        public Guid Id { get; }

        public IReadOnlyCollection<SourceAttributeCategories> Categories { get; }

        public override bool Equals(object obj) => obj is DiscUtilsSourceAttributeType other && other.Id == Id;

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;

        /// <summary>An attribute type whose id derives from its name (so that it is the same in every run).</summary>
        internal static DiscUtilsSourceAttributeType Create(string name, params SourceAttributeCategories[] categories)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var bytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("DiscUtils.SourceAttribute." + name));
                return new DiscUtilsSourceAttributeType(name, new Guid(bytes), categories);
            }
        }
    }
}
