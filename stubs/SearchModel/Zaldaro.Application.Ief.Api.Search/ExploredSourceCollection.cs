// Stand-in for the explored-source collection of Zaldaro.Application.Ief.Api.Search: a thread-safe map of source
// paths to sources, with lookups by source id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Application.Ief.Api.Search
{
    public class ExploredSourceCollection<T> : IExploredSourceCollection<T>
    {
        private readonly Func<T, SourceTypeId> _idOf;
        private readonly ConcurrentDictionary<string, T> _byPath = new ConcurrentDictionary<string, T>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<SourceTypeId, string> _pathById = new ConcurrentDictionary<SourceTypeId, string>();
        private readonly ConcurrentDictionary<SourceTypeId, T> _byId = new ConcurrentDictionary<SourceTypeId, T>();

        /// <param name="idOf">Gives a source's id (for sources of the case model, its SourceId).</param>
        public ExploredSourceCollection(Func<T, SourceTypeId> idOf)
        {
            _idOf = idOf ?? throw new ArgumentNullException(nameof(idOf));
        }

        public int Count => _byPath.Count;

        public bool Contains(string path)
        {
            return path != null && _byPath.ContainsKey(path);
        }

        public void AddSource(string path, T source)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            _byPath[path] = source;
            if (source != null)
            {
                var id = _idOf(source);
                _byId[id] = source;
                _pathById[id] = path;
            }
        }

        public T GetSourceByPath(string path)
        {
            if (path != null && _byPath.TryGetValue(path, out var source))
            {
                return source;
            }

            throw new KeyNotFoundException($"No explored source at '{path}'.");
        }

        public string GetPathBySource(T source)
        {
            if (source == null)
            {
                return null;
            }

            return _pathById.TryGetValue(_idOf(source), out var path) ? path : null;
        }

        public T GetBySourceId(SourceTypeId sourceId)
        {
            return _byId.TryGetValue(sourceId, out var source) ? source : default(T);
        }
    }
}
