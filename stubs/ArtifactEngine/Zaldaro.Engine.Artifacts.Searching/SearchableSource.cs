// Stand-in for Zaldaro.Engine.Artifacts.Searching.SearchableSource, from an assembly that cannot be had here.
// A searchable source: a path, optionally the file behind it, its search type, platform and parent source.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public class SearchableSource : ISearchableSource, IEquatable<ISearchableSource>
    {
        public SearchableSource(string value, SearchType searchType, PlatformIds platform)
            : this(value, null, searchType, platform, null)
        {
        }

        public SearchableSource(string value, SearchType searchType, PlatformIds platform, string parentSourceValue)
            : this(value, null, searchType, platform, parentSourceValue)
        {
        }

        public SearchableSource(string value, DiscUtils.IFile file, SearchType searchType, PlatformIds platform, string parentSourceValue)
        {
            Value = value;
            File = file;
            SearchType = searchType;
            Platform = platform;
            ParentSourceValue = parentSourceValue;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; }

        public string Value { get; }

        /// <summary>The file the source was made from, or null.</summary>
        public DiscUtils.IFile File { get; }

        public string ParentSourceValue { get; }

        public SearchType SearchType { get; }

        public PlatformIds Platform { get; }

        public bool DeletedSource { get; set; }

        public DateTime? ModifiedTime { get; set; }

        public DateTime? AccessTime { get; set; }

        public DateTime? CreationTime { get; set; }

        /// <summary>This source carries no attributes.</summary>
        public IEnumerable<ISourceAttribute<TValue>> GetSourceAttribute<TValue>(ISourceAttributeType<TValue> sourceAttributeType)
        {
            return Enumerable.Empty<ISourceAttribute<TValue>>();
        }

        /// <summary>Two sources are equal when value, parent, search type and platform agree.</summary>
        public bool Equals(ISearchableSource other)
        {
            return other != null
                && string.Equals(other.Value, Value, StringComparison.Ordinal)
                && string.Equals(other.ParentSourceValue, ParentSourceValue, StringComparison.Ordinal)
                && other.SearchType == SearchType
                && other.Platform == Platform;
        }

        public override bool Equals(object obj) => Equals(obj as ISearchableSource);

        public override int GetHashCode()
        {
            unchecked
            {
                return ((Value?.GetHashCode() ?? 0) * 397) ^ (ParentSourceValue?.GetHashCode() ?? 0) ^ ((int)SearchType << 8);
            }
        }

        public override string ToString() => Value;
    }
}
