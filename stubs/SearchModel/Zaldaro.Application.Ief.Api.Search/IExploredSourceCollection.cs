// Stand-in for Zaldaro.Application.Ief.Api.Search.IExploredSourceCollection, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Application.Ief.Api.Search
{
    /// <summary>The sources a scan has explored, keyed by their source path.</summary>
    public interface IExploredSourceCollection<T>
    {
        bool Contains(string path);

        /// <summary>Adds or replaces the source of a path.</summary>
        void AddSource(string path, T source);

        /// <summary>The source of a path; throws KeyNotFoundException for an unknown path.</summary>
        T GetSourceByPath(string path);

        /// <summary>The path a source was added under, or null.</summary>
        string GetPathBySource(T source);

        /// <summary>The source with this id, or the default (null) when none was added.</summary>
        T GetBySourceId(SourceTypeId sourceId);
    }
}
