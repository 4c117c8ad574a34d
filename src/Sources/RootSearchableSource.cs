/*
 * Represents the root of a search as an ISearchableSource with fixed, mostly empty data. Every
 * instance shares one Id, has no timestamps and no source attributes, and takes its Value from the
 * search definition's parent source. Two instances are equal when their search definitions are
 * equal, and the static GetSource returns the search's original source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Engine.SourceAttributes;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using SourceAttributeType = Zaldaro.Artifacts.Api.Engine.SourceAttributes.SourceAttributeType;

namespace Zaldaro.Engine.Common.Sources
{
    public class RootSearchableSource : ISearchableSource, IEquatable<ISearchableSource>
    {
        private readonly ISearchDefinition _searchDefinition;

        /// <summary>
        /// Shared by all instances, so Id cannot tell two roots apart; Equals compares search
        /// definitions instead.
        /// </summary>
        public static readonly Guid RootSearchableSourceId = Guid.Parse("4B82FF2A-DBEC-43AD-89D0-5C10CDC6E533");
        public Guid Id { get; } = RootSearchableSourceId;
        public RootSearchableSource(SearchType type, PlatformIds platform, ISearchDefinition searchDefinition)
        {
            SearchType = type;
            Platform = platform;
            _searchDefinition = searchDefinition;
        }

        /// <summary>
        /// Null when the search definition has no parent source; the definition itself must be
        /// non-null.
        /// </summary>
        public string Value => _searchDefinition.ParentSource?.FriendlyValue;
        public SearchType SearchType { get; }
        public PlatformIds Platform { get; }
        public string ParentSourceValue { get; }
        public bool DeletedSource { get; }

        public DateTime? ModifiedTime => null;
        public DateTime? AccessTime => null;
        public DateTime? CreationTime => null;

        public static ISource GetSource(ISearchInformation searchInfo)
        {
            return searchInfo.OriginalSource;
        }

        // SEE: this should be enough for reliably remove from a lists, enumerable collection
        // https://msdn.microsoft.com/en-us/library/vstudio/ms133007
        public bool Equals(ISearchableSource other)
        {
            var o = other as RootSearchableSource;
            if (o == null)
            {
                return false;
            }
            // The two-argument call is the static object.Equals, so two null definitions count as
            // equal; otherwise the definition's own Equals decides.
            return Equals(o._searchDefinition, _searchDefinition);
        }


        public IEnumerable<ISourceAttribute<TValue>> GetSourceAttribute<TValue>(ISourceAttributeType<TValue> sourceAttributeType)
        {
            return Enumerable.Empty<ISourceAttribute<TValue>>();
        }


    }
}
