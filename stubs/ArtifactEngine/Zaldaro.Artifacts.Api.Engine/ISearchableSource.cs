// Stand-in for Zaldaro.Artifacts.Api.Engine.ISearchableSource, from an assembly that cannot be had here.
// What a hunter searches: a named source of a search type and platform.
using System;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Artifacts.Api.Engine
{
    public interface ISearchableSource
    {
        Guid Id { get; }

        /// <summary>The source's path or name.</summary>
        string Value { get; }

        string ParentSourceValue { get; }

        SearchType SearchType { get; }

        PlatformIds Platform { get; }

        bool DeletedSource { get; }

        DateTime? ModifiedTime { get; }

        DateTime? AccessTime { get; }

        DateTime? CreationTime { get; }

        IEnumerable<ISourceAttribute<TValue>> GetSourceAttribute<TValue>(ISourceAttributeType<TValue> sourceAttributeType);
    }
}
